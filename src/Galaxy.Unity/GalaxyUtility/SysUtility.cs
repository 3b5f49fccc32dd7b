using System;

namespace GalaxyUtility
{
    public static class SysUtility
    {
        static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // Server time stamps are Unix seconds; the game shows and compares them in local time.
        public static DateTime TimeStampToDateTime(int timeStamp)
        {
            return epoch.AddSeconds(timeStamp).ToLocalTime();
        }

        public static int DateTimeToTimeStamp(DateTime dateTime)
        {
            return (int)(dateTime.ToUniversalTime() - epoch).TotalSeconds;
        }

        // Calendar days from 'from' to 'to' (0 on the same day, negative when 'to' is earlier).
        public static int GetNaturalDaysCount(DateTime from, DateTime to)
        {
            return (to.Date - from.Date).Days;
        }

        // Whole hours from 'from' to 'to'.
        public static int GetHoursCount(DateTime from, DateTime to)
        {
            return (int)(to - from).TotalHours;
        }

        // Number of icons that fly to the counter for a reward of 'num' (at least one, at most 20).
        static int FlyNum(int num, int unit)
        {
            if (num <= 0)
            {
                return 0;
            }
            int count = (num + unit - 1) / unit;
            return count > 20 ? 20 : count;
        }

        public static int RewardFlyCoinNum(int num) { return FlyNum(num, 100); }
        public static int RewardFlyIngotNum(int num) { return FlyNum(num, 10); }
        public static int RewardFlyExpNum(int num) { return FlyNum(num, 10); }
        public static int RewardFlyScoreNum(int num) { return FlyNum(num, 10); }
        public static int RewardFlyBlackDiamondNum(int num) { return FlyNum(num, 1); }
        public static int RewardFlyIronNum(int num) { return FlyNum(num, 100); }
        public static int RewardFlyMinePowerNum(int num) { return FlyNum(num, 1); }
        public static int RewardFlyFragmentNum(int num) { return FlyNum(num, 10); }
        public static int RewardFlyBagNum(int num) { return FlyNum(num, 1); }
        public static int RewardFlyCardNum(int num) { return FlyNum(num, 1); }
    }

    public static class SysUtilityExtensions
    {
        public static DateTime TimeStampToDateTime(this int timeStamp)
        {
            return SysUtility.TimeStampToDateTime(timeStamp);
        }

        public static int GetNaturalDaysCount(this DateTime from, DateTime to)
        {
            return SysUtility.GetNaturalDaysCount(from, to);
        }
    }
}
