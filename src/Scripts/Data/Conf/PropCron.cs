/*
 * Loads cron-style schedule rows whose date and time fields are strings, where "*" or empty means
 * any value. It also offers static helpers that format such rows or timestamps for display and
 * that classify a moment against a window. Each Check method returns an E_Compare value cast to
 * int: FUTURE before the window, HISORY after it, NOW inside it. Wildcard fields are filled from
 * the current minute, so a row with only Hour and Min set describes that time today.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    /// <summary>
    /// The fields stay strings so that "*" can be kept; numeric fields go through int.Parse, which
    /// throws on any other non-empty text.
    /// </summary>
    public class CronData
    {
        public int Id { get; set; }
        public string Year { get; set; }
        public string Month { get; set; }
        public string Day { get; set; }
        public string Hour { get; set; }
        public string Min { get; set; }
        public string Wday { get; set; }
        public string Action { get; set; }
        public int[] Arg { get; set; }
    }

    public class PropCron : ConfigProp<CronData>
    {
        private const string name = "propCron";

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            CronData[] values = JsonMapper.ToObject<CronData[]>(jsonText);
            foreach (CronData item in values)
            {
                // Add throws on a repeated Id in the JSON; AddItem below overwrites instead.
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            CronData cron = (CronData)GenerateNode(lua, typeof(CronData), true);
            data[cron.Id] = cron;
        }

        /// <summary>
        /// Formats both ends and joins them with "~"; an end that is all wildcards formats as an
        /// empty side.
        /// </summary>
        public static string GetChineseString(CronData startCron, CronData endCron)
        {
            string str = string.Empty;
            str += GetChineseString(startCron) + "~" + GetChineseString(endCron);
            return str;
        }

        /// <summary>
        /// Appends only the fields that are set, each paired with its ChineseTime unit: index 0
        /// follows the year, 1 the month and 2 the day, while index 3 goes before the weekday. Hour
        /// and minute are zero-padded and joined by ":", so Hour "8" with Min "5" gives "08:05". A
        /// set Hour with a wildcard Min leaves a trailing ":".
        /// </summary>
        public static string GetChineseString(CronData cronData)
        {
            string[] arry = Prop.stringTable.ChineseTime;
            string str = string.Empty;
            if (cronData.Year != "*" && string.IsNullOrEmpty(cronData.Year) == false)
            {
                str += cronData.Year + arry[0];
            }
            if (cronData.Month != "*" && string.IsNullOrEmpty(cronData.Month) == false)
            {
                str += cronData.Month + arry[1];
            }
            if (cronData.Day != "*" && string.IsNullOrEmpty(cronData.Day) == false)
            {
                str += cronData.Day + arry[2];
            }
            if (cronData.Wday != "*" && string.IsNullOrEmpty(cronData.Wday) == false)
            {
                // Weekday 0 is named by the day unit arry[2]; any other weekday indexes
                // ChineseNumber, so Wday must parse to a valid index there.
                str += arry[3] + (int.Parse(cronData.Wday) == 0 ? arry[2] : Prop.stringTable.ChineseNumber[int.Parse(cronData.Wday)]);
            }
            if (cronData.Hour != "*" && string.IsNullOrEmpty(cronData.Hour) == false)
            {
                int hour = int.Parse(cronData.Hour);
                // A value of 10 or more keeps the original text instead of the parsed number.
                str += hour < 10 ? string.Format("0{0}", hour) : cronData.Hour;
                str += ":";
            }
            if (cronData.Min != "*" && string.IsNullOrEmpty(cronData.Min) == false)
            {
                int min = int.Parse(cronData.Min);
                str += min < 10 ? string.Format("0{0}", min) : cronData.Min;
            }
            return str;
        }

        /// <summary>
        /// Shows month, day and zero-padded HH:mm of the converted timestamp, with no year. A time
        /// of 7:03 on the 5th of March gives "3", unit, "5", unit, "07:03".
        /// </summary>
        public static string GetChineseString(int timeStamp)
        {
            System.DateTime dt = GalaxyUtility.SysUtility.TimeStampToDateTime(timeStamp);
            string str = string.Empty;
            string[] arry = Prop.stringTable.ChineseTime;
            str += dt.Month + arry[1];
            str += dt.Day + arry[2];
            str += dt.Hour < 10 ? string.Format("0{0}", dt.Hour) : dt.Hour.ToString();
            str += ":";
            str += dt.Minute < 10 ? string.Format("0{0}", dt.Minute) : dt.Minute.ToString();
            return str;
        }

        /// <summary>
        /// Builds a target time from cron, filling wildcards from now, and classifies the hour
        /// count that GetHoursCount returns for now and the target against a limit of day*24. With
        /// day 3 the limit is 72: a count of 80 is FUTURE, a count of 10 is NOW, and 0 or below is
        /// HISORY.
        /// </summary>
        public static int CheckDay(int day, System.DateTime now, CronData cron)
        {
            //取小于分钟的数 秒(类似服务器下发的时间 8:0:5)
            System.DateTime nowDt = new System.DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            int _year = cron.Year == "*" || string.IsNullOrEmpty(cron.Year) ? nowDt.Year : int.Parse(cron.Year);
            int _month = cron.Month == "*" || string.IsNullOrEmpty(cron.Month) ? nowDt.Month : int.Parse(cron.Month);
            int _day = cron.Day == "*" || string.IsNullOrEmpty(cron.Day) ? nowDt.Day : int.Parse(cron.Day);
            int _hour = cron.Hour == "*" || string.IsNullOrEmpty(cron.Hour) ? nowDt.Hour : int.Parse(cron.Hour);
            int _min = cron.Min == "*" || string.IsNullOrEmpty(cron.Min) ? nowDt.Minute : int.Parse(cron.Min);
            // The DateTime constructor throws when the filled values form no valid date, such as
            // Day 31 in a 30-day month.
            System.DateTime futurnDt = new System.DateTime(_year, _month, _day, _hour, _min, 0);

            int totalHours = GalaxyUtility.SysUtility.GetHoursCount(nowDt, futurnDt);
            if (totalHours > day * 24)
            {
                return (int)DefineType.E_Compare.FUTURE;
            }
            else if (totalHours <= 0)
            {
                return (int)DefineType.E_Compare.HISORY;
            }

            //在范围内
            return (int)DefineType.E_Compare.NOW;
        }

        /// <summary>
        /// Converts the end timestamp and defers to the DateTime overload.
        /// </summary>
        public static int CheckOpenByHours(int hours, System.DateTime startDt, int endStamp)
        {
            System.DateTime endDt = GalaxyUtility.SysUtility.TimeStampToDateTime(endStamp);
            return CheckOpenByHours(hours, startDt, endDt);
        }

        /// <summary>
        /// Unlike CheckDay, a count equal to the limit already counts as FUTURE: with hours 24, a
        /// count of 24 is FUTURE and 23 is NOW.
        /// </summary>
        public static int CheckOpenByHours(int hours, System.DateTime startDt, System.DateTime endDt)
        {
            int totalHours = GalaxyUtility.SysUtility.GetHoursCount(startDt, endDt);
            if (totalHours >= hours)
            {
                return (int)DefineType.E_Compare.FUTURE;
            }
            else if (totalHours <= 0)
            {
                return (int)DefineType.E_Compare.HISORY;
            }

            //在范围内
            return (int)DefineType.E_Compare.NOW;
        }

        /// <summary>
        /// Fills the wildcards of both ends from the current minute, then compares. Without a start
        /// weekday, the window is one continuous span from startDt to endDt, inclusive at both
        /// ends. With a weekday it becomes a repeating daily window: the year and month must fall
        /// in range, the weekday must lie between start.Wday and end.Wday, and the hour and minute
        /// must lie between the two times of day.
        /// </summary>
        public static int CheckTime(System.DateTime now, CronData start, CronData end)
        {
            //取小于分钟的数 秒(类似服务器下发的时间 8:0:5)
            System.DateTime nowDt = new System.DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            int wdayOpen = 0;
            int compare = 0;
            // A set start.Wday switches on the weekday branch, which then also parses end.Wday, so
            // both must be numeric.
            if (start.Wday == "*" || string.IsNullOrEmpty(start.Wday))
            {
                wdayOpen = 1;
            }

            int _year;
            int _month;
            int _day;
            int _hour;
            int _min;

            _year = start.Year == "*" || string.IsNullOrEmpty(start.Year) ? nowDt.Year : int.Parse(start.Year);
            _month = start.Month == "*" || string.IsNullOrEmpty(start.Month) ? nowDt.Month : int.Parse(start.Month);
            _day = start.Day == "*" || string.IsNullOrEmpty(start.Day) ? nowDt.Day : int.Parse(start.Day);
            _hour = start.Hour == "*" || string.IsNullOrEmpty(start.Hour) ? nowDt.Hour : int.Parse(start.Hour);
            _min = start.Min == "*" || string.IsNullOrEmpty(start.Min) ? nowDt.Minute : int.Parse(start.Min);
            System.DateTime startDt = new System.DateTime(_year, _month, _day, _hour, _min, 0);

            _year = end.Year == "*" || string.IsNullOrEmpty(end.Year) ? nowDt.Year : int.Parse(end.Year);
            _month = end.Month == "*" || string.IsNullOrEmpty(end.Month) ? nowDt.Month : int.Parse(end.Month);
            _day = end.Day == "*" || string.IsNullOrEmpty(end.Day) ? nowDt.Day : int.Parse(end.Day);
            _hour = end.Hour == "*" || string.IsNullOrEmpty(end.Hour) ? nowDt.Hour : int.Parse(end.Hour);
            _min = end.Min == "*" || string.IsNullOrEmpty(end.Min) ? nowDt.Minute : int.Parse(end.Min);
            System.DateTime endDt = new System.DateTime(_year, _month, _day, _hour, _min, 0);

            if (wdayOpen == 0)
            {
                // Setting the day to 1 compares only year and month, so the cron Day fields play
                // no part in this branch.
                System.DateTime nowDayDt = new System.DateTime(nowDt.Year, nowDt.Month, 1, 0, 0, 0);
                System.DateTime startDayDt = new System.DateTime(startDt.Year, startDt.Month, 1, 0, 0, 0);
                System.DateTime endDayDt = new System.DateTime(endDt.Year, endDt.Month, 1, 0, 0, 0);

                if (nowDayDt.Ticks - startDayDt.Ticks < 0)
                {
                    compare = (int)DefineType.E_Compare.FUTURE;
                }
                else if (nowDayDt.Ticks - endDayDt.Ticks > 0)
                {
                    compare = (int)DefineType.E_Compare.HISORY;
                }
                //日期相同 比较星期
                else if ((int)now.DayOfWeek < int.Parse(start.Wday))
                {
                    compare = (int)DefineType.E_Compare.FUTURE;
                }
                else if ((int)now.DayOfWeek > int.Parse(end.Wday))
                {
                    compare = (int)DefineType.E_Compare.HISORY;
                }
                //星期相同 时间比较
                else
                {
                    // Only the time of day is left to compare, so each time is placed on a fixed
                    // date. With start Wday 1 at 9:00 and end Wday 5 at 18:00, a Wednesday
                    // (DayOfWeek 3) at 12:30 is NOW, a Tuesday at 20:00 is HISORY, a Saturday (6)
                    // is HISORY and a Sunday (0) is FUTURE.
                    nowDayDt = new System.DateTime(1, 1, 1, nowDt.Hour, nowDt.Minute, 0);
                    startDayDt = new System.DateTime(1, 1, 1, startDt.Hour, startDt.Minute, 0);
                    endDayDt = new System.DateTime(1, 1, 1, endDt.Hour, endDt.Minute, 0);

                    if (nowDayDt.Ticks - startDayDt.Ticks < 0)
                    {
                        compare = (int)DefineType.E_Compare.FUTURE;
                    }
                    else if (nowDayDt.Ticks - endDayDt.Ticks > 0)
                    {
                        compare = (int)DefineType.E_Compare.HISORY;
                    }
                    else
                    {
                        compare = (int)DefineType.E_Compare.NOW;
                    }
                }
            }
            //比较时间
            else
            {
                // Equal ticks count as NOW at both bounds.
                if (nowDt.Ticks - startDt.Ticks < 0)
                {
                    compare = (int)DefineType.E_Compare.FUTURE;
                }
                else if (nowDt.Ticks - endDt.Ticks > 0)
                {
                    compare = (int)DefineType.E_Compare.HISORY;
                }
                else
                {
                    compare = (int)DefineType.E_Compare.NOW;
                }
            }
            return compare;
        }

        /// <summary>
        /// The same classification on raw timestamps; a now equal to either bound is NOW.
        /// </summary>
        public static int CheckTime(int now, int startStamp, int endStamp)
        {
            if (now < startStamp)
            {
                return (int)DefineType.E_Compare.FUTURE;
            }
            if (now > endStamp)
            {
                return (int)DefineType.E_Compare.HISORY;
            }
            return (int)DefineType.E_Compare.NOW;
        }


    }
}
