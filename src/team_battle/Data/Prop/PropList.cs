/*
 * Provides the generic id-keyed table that the configuration classes extend, and the static
 * registry that owns one instance of each. ConfigProp keeps records in a Hashtable keyed by int id
 * and enumerates them in ascending id order. Prop holds the instances and loads the tables from
 * the Lua global Data in ParseProp. It also offers text, date, rank and path helpers that read the
 * loaded tables. Loading advances Prop.JobFinished toward Prop.JobCount, which RegisterProp
 * raises.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GalaxyUtility;

namespace GameConfig
{
    public abstract class ConfigProp<T> : AbstractPropData
    {
        /// <summary>
        /// Records are stored as object under boxed int ids and cast back to T in Get.
        /// </summary>
        protected System.Collections.Hashtable data = new System.Collections.Hashtable();
        protected ConfigProp()
        {
        }

        /// <summary>
        /// An id with no record gives default(T), which is null for class record types, so callers
        /// must check before dereferencing.
        /// </summary>
        public virtual T Get(int id)
        {
            if(data.ContainsKey(id))
            {
                return (T)data[id];
            }
            return default(T);
        }

        public virtual bool Remove(int id)
        {
            if(data.ContainsKey(id))
            {
                data.Remove(id);
                return true;
            }
            return false;
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            // Copies the table into a SortedList and enumerates that copy, so foreach over the
            // table yields DictionaryEntry items in ascending id order. Calling Remove during the
            // loop does not disturb the copy, and each enumeration pays for a sort.
            return new System.Collections.SortedList(data).GetEnumerator();
        }

        public int Count
        {
            get
            {
                return data.Count;
            }
        }

        public abstract void Load(string jsonText);
    }

    public class Prop
    {
        public static string PatchDir = "patch";
        //加载Prop任务计数
        public static int JobCount = 1;
        /// <summary>
        /// JobCount starts at 1, matching the single Loading.Forward at the end of ParseProp. Each
        /// RegisterProp adds one step, which a later PropLoad of the same name completes.
        /// </summary>
        public static int JobFinished = 0;
        /// <summary>
        /// Null until the first RegisterProp call. A name registered twice appears twice and adds
        /// two steps, while each PropLoad call advances only one.
        /// </summary>
        public static List<string> registList = null;

        public static void RegisterProp(string propName)
        {
            if(registList == null)
            {
                registList = new List<string>();
            }
            registList.Add(propName);
            ++JobCount;
        }

        public static PropCard propCard = new PropCard();
        public static PropCardSet propCardSet = new PropCardSet();
        public static PropSkill propSkill = new PropSkill();
        public static PropGoods propGoods = new PropGoods();
        public static PropGoodsX propGoodsX = new PropGoodsX();
        public static PropGoodsNew propGoodsNew = new PropGoodsNew();
        public static PropItem propItem = new PropItem();
        public static PropText propText = new PropText();
        public static PropTask propTask = new PropTask();
        public static PropKeyword propKeyword = new PropKeyword();
        public static PropVip propVip = new PropVip();
        public static PropLogin propLogin = new PropLogin();
        public static PropRecast propRecast = new PropRecast();
        public static PropBox propBox = new PropBox();
        public static PropStage propStage = new PropStage();
        public static PropStageReward propStageReward = new PropStageReward();
        public static PropDialog propDialog = new PropDialog();
        public static PropBootcamp propBootcamp = new PropBootcamp();
        public static PropBootcampStep propBootcampStep = new PropBootcampStep();
        public static PropPortrait propPortrait = new PropPortrait();
        public static PropPhoto propPhoto = new PropPhoto();
        public static PropLeague propLeague = new PropLeague();
        public static PropCron propCron = new PropCron();
        public static PropDrill propDrill = new PropDrill();
        public static PropMineral propMineral = new PropMineral();
        public static PropRoom2 propRoom2 = new PropRoom2();
        public static RandName randName = new RandName();
        public static PropMatch propMatch = new PropMatch();
        public static PropGenius propGenius = new PropGenius();
        public static PropLevel propLevel = new PropLevel();
        public static PropRecharge propRecharge = new PropRecharge();
        public static PropContest propContest = new PropContest();
        public static PropPutCard propPutCard = new PropPutCard();
        public static PropAchievement propAchievement = new PropAchievement();
        public static PropAnyTime propAnyTime = new PropAnyTime();
        public static PropRule propRule = new PropRule();
        public static PropGift propGift = new PropGift();
        public static PropRankGift propRankGift = new PropRankGift();
        public static PropRankGiftNew propRankGiftNew = new PropRankGiftNew();
        public static PropGoodsRank propGoodsRank = new PropGoodsRank();
        public static PropRoutine propRoutine = new PropRoutine();
        public static PropActivity propActivity = new PropActivity();
        public static PropSingleRecharge propSingleRecharge = new PropSingleRecharge();
        public static PropMakeCard propMakeCard = new PropMakeCard();
        public static PropMakeEquip propMakeEquip = new PropMakeEquip();
        public static PropMakeTips propMakeTips = new PropMakeTips();
        public static PropLottery propLottery = new PropLottery();
        public static PropEvent propEvent = new PropEvent();

        public static StringTable stringTable = new StringTable();

        public static int GetLeaderCardMaterial(int level)
        {
            return 0;
        }


        /// <summary>
        /// Country codes 1 to 4 each map to a fixed text id, and any other code gives the empty
        /// string. GetCountryNameById below returns the same results.
        /// </summary>
        public static string GetCountryName(int country)
        {
            string countryName = string.Empty;
            switch(country)
            {
            case 1:
                countryName = Prop.GetText(10014);
                break;
            case 2:
                countryName = Prop.GetText(10013);
                break;
            case 3:
                countryName = Prop.GetText(10015);
                break;
            case 4:
                countryName = Prop.GetText(10016);
                break;
            }
            return countryName;
        }

        public static string GetMoneyNam(int moneyType)
        {
            string name = string.Empty;
            switch(moneyType)
            {
            case 0:
                name = Prop.GetText(10011);
                break;
            case 1:
                name = Prop.GetText(10010);
                break;
            }
            return name;
        }

        /// <summary>
        /// The text record's Msg is used as a composite format string, so {0}, {1} and so on are
        /// filled from args; Msg Lv.{0} with args 5 gives Lv.5. Every placeholder index must be
        /// below args.Length, or string.Format throws.
        /// </summary>
        public static string GetText(int id, params object[] args)
        {
            TextData data = Prop.propText.Get(id);
            return string.Format(data.Msg, args);
        }

        /// <summary>
        /// Walks gifts in ascending id order and returns the first whose inclusive range Rank[0] to
        /// Rank[1] contains rank; with ranges 1-3 and 4-10, rank 4 returns the second. Returns null
        /// when no range matches, and each record needs at least two Rank values.
        /// </summary>
        public static RankGiftData GetRankGift(int rank)
        {
            foreach (System.Collections.DictionaryEntry item in Prop.propRankGift)
            {
                RankGiftData giftData = item.Value as RankGiftData;
                int minRank = giftData.Rank[0];
                int maxRank = giftData.Rank[1];
                if(rank >= minRank && rank <= maxRank)
                {
                    return giftData;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search over the newer rank gift table.
        /// </summary>
        public static RankGiftDataNew GetRankGiftNew(int rank)
        {
            foreach (System.Collections.DictionaryEntry item in Prop.propRankGiftNew)
            {
                RankGiftDataNew giftData = item.Value as RankGiftDataNew;
                int minRank = giftData.Rank[0];
                int maxRank = giftData.Rank[1];
                if(rank >= minRank && rank <= maxRank)
                {
                    return giftData;
                }
            }
            return null;
        }

        /// <summary>
        /// Id 0 is rejected before any lookup. Otherwise the config card table is tried first and
        /// the leader card manager second, so an id in either counts as valid.
        /// </summary>
        public static bool IsValidCardId(int cardId)
        {
            if(cardId == 0)
            {
                return false;
            }

            if(Prop.propCard.Get(cardId) != null)
            {
                return true;
            }

            if(LeaderCardMgr.Instance.GetCardById(cardId) != null)
            {
                return true;
            }

            return false;
        }

        public static bool IsTimeStampSigned(int tm)
        {
            DateTime dt = SysUtility.TimeStampToDateTime(tm);
            DateTime dtNow = GApplication.ServerDateTime;
            // yyyyMMdd integers compare in calendar order and drop the time of day, so the result
            // is true when the stamp falls on the server's current day or later.
            int idt = int.Parse(dt.ToString("yyyyMMdd"));
            int idtNow = int.Parse(dtNow.ToString("yyyyMMdd"));
            return idt >= idtNow;
        }

        /// <summary>
        /// Like IsTimeStampSigned, but both times first move back by the Hour of cron record 16,
        /// which shifts the day boundary to that hour. With Hour 5, a stamp at 04:00 checked at
        /// 06:00 the same day lands on the previous day and gives false.
        /// </summary>
        public static bool IsTimeStampSingnedX(int tm)
        {
            CronData cron = Prop.propCron.Get(16);
            int hour = int.Parse(cron.Hour);
            DateTime dt = SysUtility.TimeStampToDateTime(tm);
            DateTime dtNow = GApplication.ServerDateTime;
            DateTime dtBase = dt.AddHours(-hour);
            DateTime dtNowBase = dtNow.AddHours(-hour);
            int idtBase = int.Parse(dtBase.ToString("yyyyMMdd"));
            int idtNowBase = int.Parse(dtNowBase.ToString("yyyyMMdd"));
            return idtBase >= idtNowBase;
        }

        /// <summary>
        /// Shifts dt back by the cron record's hour and minute, both stored as strings and parsed
        /// with int.Parse; with Hour 5 and Min 30, 06:00 becomes 00:30. A non-numeric field makes
        /// int.Parse throw.
        /// </summary>
        public static DateTime ParseDateTimeByCrontab(DateTime dt, int cronId)
        {
            CronData cron = Prop.propCron.Get(cronId);
            int hour = int.Parse(cron.Hour);
            int min = int.Parse(cron.Min);
            DateTime dtBase = dt.AddHours(-hour).AddMinutes(-min);
            return dtBase;
        }


        /// <summary>
        /// Indexes 0 to 9 of the table are digits, and index 10 is the symbol placed between tens
        /// and units. So 7 gives numbers[7], 10 gives numbers[10], 15 gives numbers[10] then
        /// numbers[5], and 40 gives numbers[4] then numbers[10].
        /// </summary>
        public static string ChineseNumber(int num)
        {
            string[] numbers = Prop.stringTable.ChineseNumber;
            string result = string.Empty;
            int tenDigit = num / 10;
            if(tenDigit > 0)
            {
                int digit = num % 10;
                if(tenDigit > 1)
                {
                    result = string.Format("{0}{1}{2}", numbers[tenDigit], numbers[10], digit > 0 ? numbers[digit] : string.Empty);
                }
                else
                {
                    result = string.Format("{0}{1}", numbers[10], digit > 0 ? numbers[digit] : string.Empty);
                }
            }
            else
            {
                result = numbers[num];
            }
            return result;
        }

        public static string GetCountryNameById(int country)
        {
            if(country == 1)
            {
                return Prop.GetText(10014);
            }
            else if(country == 2)
            {
                return Prop.GetText(10013);
            }
            else if(country == 3)
            {
                return Prop.GetText(10015);
            }
            else if(country == 4)
            {
                return Prop.GetText(10016);
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetPatchPath(string fileName)
        {
            // Uses the current PatchDir value, joined with forward slashes.
            return string.Format("{0}/{1}/{2}", UnityEngine.Application.persistentDataPath, PatchDir, fileName);
        }

        /// <summary>
        /// Removes the patch directory and everything under it, and does nothing if the directory
        /// does not exist.
        /// </summary>
        public static void DeleteLocalPatch()
        {
            string strPatchDir = Path.Combine(UnityEngine.Application.persistentDataPath, PatchDir);
            if(Directory.Exists(strPatchDir))
            {
                Directory.Delete(strPatchDir, true);
                GLog.Log("Delete local Patch Done.");
            }
        }

        /// <summary>
        /// filePath is relative to persistentDataPath, and FileMode.Create replaces any existing
        /// file. Any exception, such as a missing parent directory, is logged and reported as
        /// false.
        /// </summary>
        public static bool SaveDataToLocal(string filePath, byte[] data)
        {
            string strPath = Path.Combine(UnityEngine.Application.persistentDataPath, filePath);
            try
            {
                var binWriter = new BinaryWriter(File.Open(strPath, FileMode.Create));
                binWriter.Write(data);
                binWriter.Close();
            }
            catch (System.Exception e)
            {
                GLog.Exception(e);
                return false;
            }
            return true;
        }

        public static void ParseProp()
        {
            SLua.LuaState lua = SLua.LuaState.main;
            // Pushes the Lua global Data once so the Load calls below can read from it.
            LuaInterface.LuaDLL.lua_getglobal(lua.L, "Data");     //压入Data表
            Prop.propCard.Load(lua);
            Prop.propCardSet.Load(lua);
            Prop.propSkill.Load(lua);
            Prop.propGoods.Load(lua);
            Prop.propGoodsX.Load(lua);
            Prop.propGoodsNew.Load(lua);
            Prop.propItem.Load(lua);
            Prop.propText.Load(lua);
            Prop.propTask.Load(lua);
            Prop.propKeyword.Load(lua);
            Prop.propVip.Load(lua);
            Prop.propLogin.Load(lua);
            Prop.propRecast.Load(lua);
            Prop.propBox.Load(lua);
            Prop.propStage.Load(lua);
            Prop.propStageReward.Load(lua);
            Prop.propDialog.Load(lua);
            Prop.propGift.Load(lua);
            Prop.propBootcamp.Load(lua);
            Prop.propBootcampStep.Load(lua);
            Prop.propPortrait.Load(lua);
            Prop.propPhoto.Load(lua);
            Prop.propLeague.Load(lua);
            Prop.randName.Load(lua);
            Prop.propMatch.Load(lua);
            Prop.propGenius.Load(lua);
            Prop.propLevel.Load(lua);
            Prop.propContest.Load(lua);
            Prop.propPutCard.Load(lua);
            Prop.propAchievement.Load(lua);
            Prop.propAnyTime.Load(lua);
            Prop.propRule.Load(lua);
            Prop.propRankGift.Load(lua);
            Prop.propRankGiftNew.Load(lua);
            Prop.propGoodsRank.Load(lua);
            Prop.propRoutine.Load(lua);
            Prop.stringTable.Load(lua);
            Prop.propCron.Load(lua);
            Prop.propDrill.Load(lua);
            Prop.propMineral.Load(lua);
            Prop.propRoom2.Load(lua);
            Prop.propActivity.Load(lua);
            Prop.propSingleRecharge.Load(lua);
            Prop.propMakeCard.Load(lua);
            Prop.propMakeEquip.Load(lua);
            Prop.propMakeTips.Load(lua);
            Prop.propLottery.Load(lua);
            Prop.propEvent.Load(lua);
            GLog.Log("props LoadDone.");

            // Pops the Data table pushed at the start; this must come after every Load call that
            // uses it.
            LuaInterface.LuaDLL.lua_pop(lua.L, 1);
            Loading.Forward();
        }
    }

    /// <summary>
    /// Marked for SLua so Lua scripts can drive loading progress through these statics.
    /// </summary>
    [SLua.CustomLuaClass]
	public class Loading
    {
        /// <summary>
        /// Counts one finished job even when no LoaderMain is in the scene; a loader that is found
        /// is asked to refresh its progress.
        /// </summary>
        public static void Forward()
        {
            // 进度增加
            ++Prop.JobFinished;
            LoaderMain loader = UnityEngine.Object.FindObjectOfType<LoaderMain>();
            if (loader != null)
            {
                loader.UpdateProgressLoad();
            }
        }

        /// <summary>
        /// Advances progress only for names passed to RegisterProp; an unregistered name returns
        /// false and leaves the counters unchanged.
        /// </summary>
        public static bool PropLoad(string name)
        {
            if (Prop.registList.Contains(name))
            {
                Forward();
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void ParseProp()
        {
            Prop.ParseProp();
        }

        // Hides the global Loading spinner (Client calls it through this class).
        public static void End()
        {
            // global:: is required: inside this class the plain name Loading resolves to
            // GameConfig.Loading, so End would call itself.
            global::Loading.End();
        }
    }
}
