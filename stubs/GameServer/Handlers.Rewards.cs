// Stand-in for the game server: the rewards area. Daily tasks (getTaskList, getTaskReward, buyTask,
// buyTaskOver, getAllTaskReward) drawn from propTask, with propRoutine row 1 as the all-tasks bonus;
// achievements (loadAche, getAcheByNum, updAche) over propAchievement; the daily sign-in gift
// (getSignInGift, propLogin by day in a row), the VIP daily gift (getVipDayGift: the level's
// expPD VIP points and coinPD coin) and the VIP level gifts (getVipLevelGift: propVip reward, one
// level after the other); the activities' own requests (getChargeReward, getGiftPack1,
// giveElitePoint, limitSellInfo, buyLimitSell, buyDiscountGiftPack) and the operator's patches of
// config rows (loadExtraTab: ExtraTabs). Days begin at the daily reset
// hour (propCron 16). The month card's daily gift is the shop area's (getMonthCardGift).
//
// What no table names, the server's own settings: the number of tasks a day, the elite points
// stock of the limit sell.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const int TasksPerDay = 3;
        // Ingot to finish one task at once (the client's RoutineContainer asks 50 each).
        public const int TaskOverCost = 50;
        // propRoutine row whose reward (black diamond) is the bonus for all of a day's tasks.
        public const int RoutineAllTasks = 1;
        // The activities (propActivity ids) whose own requests are answered here; each one's rows are
        // the achievements its delAche lists. The limit sell's finish.Num is the most a player may buy,
        // finish.Ingot the price, finish.Args the card.
        public const int LimitSellActivity = 9;
        public const int SignInActivity = 1;
        public const int GiftPack1Activity = 7;
        public const int GiveElitePointActivity = 8;
        public const int LimitGiftActivity = 16;
        // The activities whose rows count the ingot spent, the equip cards and the support cards made.
        public const int SumCostActivity = 3;
        public const int MakeEquipActivity = 10;
        public const int MakeSupportActivity = 11;

        public class TaskRow
        {
            public int Sn { get; set; }
            public int Tid { get; set; }
            public int Count { get; set; }   // > 0 times left, 0 done (reward waiting), -1 reward taken
            public int Tick { get; set; }
        }

        public class AcheRow
        {
            public int Aid { get; set; }
            public int Num { get; set; }
            public int Flag { get; set; }    // 1: reward taken (finished)
        }

        public class RewardsAccount
        {
            public int TaskDay = int.MinValue;
            public int NextSn = 1;
            public readonly List<TaskRow> Tasks = new List<TaskRow>();
            public readonly Dictionary<int, AcheRow> Ache = new Dictionary<int, AcheRow>();
            public readonly Dictionary<int, int> ElitePointDay = new Dictionary<int, int>();   // aid -> day taken
            public Random Rolls;
        }

        public readonly Dictionary<Account, RewardsAccount> Rewards = new Dictionary<Account, RewardsAccount>();

        public RewardsAccount RewardsOf(Account a)
        {
            RewardsAccount r;
            if (!Rewards.TryGetValue(a, out r))
            {
                EnsureTables();
                r = new RewardsAccount { Rolls = new Random(a.Pid * 13 + 5) };
                Rewards[a] = r;
            }
            return r;
        }

        // ---------- rewards ----------

        static int RewardInt(object reward, string name)
        {
            if (reward == null)
            {
                return 0;
            }
            PropertyInfo p = reward.GetType().GetProperty(name);
            return p == null || p.PropertyType != typeof(int) ? 0 : (int)p.GetValue(reward);
        }

        // Credits any table's reward row (Coin, Ingot, ..., a portrait, ItemID/ItemCount, CardID/CardCount).
        void GiveTableReward(Session s, object reward)
        {
            if (reward == null)
            {
                return;
            }
            foreach (string field in new[] { "Coin", "Ingot", "Exp", "SkillPoint", "BlackDiamond", "Soul", "Fragment", "Iron", "ElitePoint" })
            {
                AddValue(s, s.Account, field, RewardInt(reward, field));
            }
            int photo = RewardInt(reward, "Photo");
            if (photo > 0)
            {
                string json = s.Account.Str("Photos");
                List<int> photos = string.IsNullOrEmpty(json) ? new List<int>() : JsonMapper.ToObject<List<int>>(json);
                if (!photos.Contains(photo))
                {
                    photos.Add(photo);
                    s.Account.Player["Photos"] = JsonMapper.ToJson(photos);
                    s.Send("valPhotos", s.Account.Pid, s.Account.Str("Photos"));
                }
            }
            GiveItem(s, RewardInt(reward, "ItemID"), Math.Max(1, RewardInt(reward, "ItemCount")));
            GiveCard(s, RewardInt(reward, "CardID"), Math.Max(1, RewardInt(reward, "CardCount")));
        }

        static int Today()
        {
            return DayOf(DateTime.UtcNow);
        }

        static bool SameDay(int stamp)
        {
            return stamp > 0 && DayOf(DateTimeOffset.FromUnixTimeSeconds(stamp).UtcDateTime) >= Today();
        }

        // ---------- daily tasks ----------

        // A new day brings a new set of tasks and no tasks bought yet.
        void TaskDay(Session s)
        {
            RewardsAccount r = RewardsOf(s.Account);
            int today = Today();
            if (r.TaskDay == today)
            {
                return;
            }
            r.TaskDay = today;
            DrawTasks(r);
            Push(s, "TaskNum", 0);
            Push(s, "TaskTime", 0);
        }

        // TasksPerDay different rows of propTask, drawn by their rate; each to be done conds.Times.
        void DrawTasks(RewardsAccount r)
        {
            r.Tasks.Clear();
            List<int> pool = Ids(Prop.propTask);
            while (r.Tasks.Count < TasksPerDay && pool.Count > 0)
            {
                int total = pool.Sum(id => Math.Max(1, Prop.propTask.Get(id).Rate));
                int roll = r.Rolls.Next(total);
                int pick = pool[pool.Count - 1];
                foreach (int id in pool)
                {
                    roll -= Math.Max(1, Prop.propTask.Get(id).Rate);
                    if (roll < 0)
                    {
                        pick = id;
                        break;
                    }
                }
                pool.Remove(pick);
                TaskData task = Prop.propTask.Get(pick);
                r.Tasks.Add(new TaskRow { Sn = r.NextSn++, Tid = pick, Count = Math.Max(1, task.Conds == null ? 1 : task.Conds.Times), Tick = Now() });
            }
        }

        void SendTaskList(Session s)
        {
            s.Send("getTaskList", s.Account.Pid, JsonMapper.ToJson(RewardsOf(s.Account).Tasks.ToArray()));
        }

        [Request("getTaskList")]
        private void GetTaskList(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            TaskDay(s);
            SendTaskList(s);
        }

        // A fight (or other deed) of a battle mode (propTask conds.Mode) with a card set of a country
        // counts for the player's tasks of that mode. For the areas that run those deeds.
        public void CountTask(Account a, int mode, int country)
        {
            RewardsAccount r = RewardsOf(a);
            foreach (TaskRow t in r.Tasks)
            {
                TaskData task = Prop.propTask.Get(t.Tid);
                if (t.Count > 0 && task.Conds.Mode == mode && (task.Conds.Country == 0 || task.Conds.Country == country))
                {
                    t.Count--;
                    SendTo(a, "getTask", a.Pid, JsonMapper.ToJson(t));
                }
            }
        }

        // getTaskReward(sn): a done task's reward, once.
        [Request("getTaskReward")]
        private void GetTaskReward(Session s, Packet p)
        {
            int sn = p.ReadInt();
            if (s.Account == null)
            {
                return;
            }
            TaskDay(s);
            TaskRow t = RewardsOf(s.Account).Tasks.FirstOrDefault(x => x.Sn == sn);
            if (t == null || t.Count != 0)
            {
                return;
            }
            t.Count = -1;
            t.Tick = Now();
            GiveTableReward(s, Prop.propTask.Get(t.Tid).Reward);
            s.Send("getTask", s.Account.Pid, JsonMapper.ToJson(t));
        }

        // buyTaskOver: every unfinished task done at once, TaskOverCost ingot each.
        [Request("buyTaskOver")]
        private void BuyTaskOver(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            TaskDay(s);
            List<TaskRow> open = RewardsOf(s.Account).Tasks.Where(t => t.Count > 0).ToList();
            int cost = open.Count * TaskOverCost;
            if (open.Count == 0 || s.Account.Int("Ingot") < cost)
            {
                s.Send("valTaskTime", s.Account.Pid, s.Account.Int("TaskTime"));
                return;
            }
            Push(s, "Ingot", s.Account.Int("Ingot") - cost);
            foreach (TaskRow t in open)
            {
                t.Count = 0;
                t.Tick = Now();
            }
            SendTaskList(s);
        }

        // getAllTaskReward: once all of the day's tasks are taken, the propRoutine bonus (black
        // diamond); TaskTime marks it taken.
        [Request("getAllTaskReward")]
        private void GetAllTaskReward(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            TaskDay(s);
            RewardsAccount r = RewardsOf(s.Account);
            if (s.Account.Int("TaskTime") != 0 || r.Tasks.Count == 0 || r.Tasks.Any(t => t.Count >= 0))
            {
                return;
            }
            RoutineData bonus = Prop.propRoutine.Get(RoutineAllTasks);
            if (bonus != null && bonus.Reward > 0)
            {
                Push(s, "BlackDiamond", s.Account.Int("BlackDiamond") + bonus.Reward);
            }
            Push(s, "TaskTime", Now());
        }

        // buyTask: a new set of tasks for today, at the price of DefineValue.QuestCreateCost[TaskNum].
        [Request("buyTask")]
        private void BuyTask(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            TaskDay(s);
            Account a = s.Account;
            int[] costs = DefineValue.QuestCreateCost;
            int bought = a.Int("TaskNum");
            if (bought >= costs.Length || a.Int("Ingot") < costs[bought] || a.Int("TaskTime") == 0)
            {
                return;
            }
            Push(s, "Ingot", a.Int("Ingot") - costs[bought]);
            DrawTasks(RewardsOf(a));
            Push(s, "TaskNum", bought + 1);
            Push(s, "TaskTime", 0);
            SendTaskList(s);
        }

        // ---------- achievements ----------

        // An achievement's progress: its own count, or what the shop area counted.
        public AcheRow AcheOf(Account a, int aid)
        {
            RewardsAccount r = RewardsOf(a);
            AcheRow row;
            if (!r.Ache.TryGetValue(aid, out row))
            {
                row = new AcheRow { Aid = aid };
                r.Ache[aid] = row;
            }
            ShopAccount sh;
            int shopNum;
            if (Shops.TryGetValue(a, out sh) && sh.Ache.TryGetValue(aid, out shopNum) && shopNum > row.Num)
            {
                row.Num = shopNum;
            }
            return row;
        }

        // Adds to an achievement's count (for the areas whose deeds count) and tells the player.
        public void AddAche(Account a, int aid, int add)
        {
            AcheRow row = AcheOf(a, aid);
            row.Num += add;
            SendTo(a, "updAche", a.Pid, aid, row.Num, row.Flag);
        }

        [Request("loadAche")]
        private void LoadAche(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            EnsureTables();
            List<AcheRow> rows = new List<AcheRow>();
            foreach (int aid in Ids(Prop.propAchievement))
            {
                AcheRow row = AcheOf(s.Account, aid);
                row.Num = Math.Max(row.Num, FieldNum(s.Account, Prop.propAchievement.Get(aid).Finish));
                if (row.Num != 0 || row.Flag != 0)
                {
                    rows.Add(row);
                }
            }
            s.Send("loadAche", s.Account.Pid, JsonMapper.ToJson(rows.ToArray()));
        }

        // The achievement's count, as the client counts it (a row of a chain counts on its root).
        int AcheNum(Account a, AchievementData data)
        {
            if (data.Root > 0 && data.Root != data.Id)
            {
                return AcheNum(a, Prop.propAchievement.Get(data.Root));
            }
            return Math.Max(AcheOf(a, data.Id).Num, FieldNum(a, data.Finish));
        }

        // The count of a row whose finish is one of the player's fields: that field.
        static int FieldNum(Account a, AchievementDataFinish f)
        {
            return FieldOf(f) == null ? 0 : a.Int(FieldOf(f));
        }

        static string FieldOf(AchievementDataFinish f)
        {
            return f == null ? null : f.Stage > 0 ? "Stage" : f.Level > 0 ? "Level"
                : f.ContestLevel > 0 ? "ContestLevel" : f.ContestWin > 0 ? "ContestWin" : null;
        }

        // A player's field raised mid-session raises the rows it counts and tells the player (updAche).
        void FieldAche(Account a, string field)
        {
            foreach (int aid in Ids(Prop.propAchievement))
            {
                if (FieldOf(Prop.propAchievement.Get(aid).Finish) == field && a.Int(field) > AcheOf(a, aid).Num)
                {
                    AddAche(a, aid, a.Int(field) - AcheOf(a, aid).Num);
                }
            }
        }

        // The finish conditions of propAchievement against the player's fields.
        bool AcheDone(Account a, AchievementData data)
        {
            AchievementDataFinish f = data.Finish;
            if (f == null)
            {
                return true;
            }
            return a.Int("Coin") >= f.Coin && a.Int("Ingot") >= f.Ingot && a.Int("Soul") >= f.Soul
                && a.Int("Stage") >= f.Stage && a.Int("Level") >= f.Level && a.Int("VipLevel") >= f.VipLevel
                && a.Int("ContestLevel") >= f.ContestLevel && a.Int("ContestWin") >= f.ContestWin
                && AcheNum(a, data) >= f.Num;
        }

        // getAcheByNum(aid): a finished achievement's (or activity row's) reward, once.
        [Request("getAcheByNum")]
        private void GetAcheByNum(Session s, Packet p)
        {
            int aid = p.ReadInt();
            if (s.Account == null)
            {
                return;
            }
            EnsureTables();
            AchievementData data = Prop.propAchievement.Get(aid);
            AcheRow row = AcheOf(s.Account, aid);
            if (data == null || row.Flag != 0 || !AcheDone(s.Account, data))
            {
                s.Send("updAche", s.Account.Pid, aid, row.Num, row.Flag);
                return;
            }
            row.Flag = 1;
            GiveTableReward(s, data.Reward);
            s.Send("updAche", s.Account.Pid, aid, row.Num, row.Flag);
        }

        // updAche(aid, num, flag): progress the client finishes (tutorial steps, battle counters).
        [Request("updAche")]
        private void UpdAche(Session s, Packet p)
        {
            int aid = p.ReadInt();
            int num = p.ReadInt();
            int flag = p.ReadInt();
            if (s.Account == null || Prop.propAchievement.Get(aid) == null)
            {
                return;
            }
            AcheRow row = AcheOf(s.Account, aid);
            row.Num = Math.Max(row.Num, num);
            row.Flag = Math.Max(row.Flag, flag);
            s.Send("updAche", s.Account.Pid, aid, row.Num, row.Flag);
        }

        // ---------- sign-in, VIP daily and VIP level gifts ----------

        // getSignInGift: once a day; a day after yesterday's counts on, any other starts at day 1.
        [Request("getSignInGift")]
        private void GetSignInGift(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            int last = a.Int("SignInTm");
            if (SameDay(last))
            {
                return;
            }
            bool inARow = last > 0 && DayOf(DateTimeOffset.FromUnixTimeSeconds(last).UtcDateTime) == Today() - 1;
            int num = inARow ? a.Int("SignInNum") + 1 : 1;
            int days = Math.Max(1, Prop.propLogin.Count);
            LoginData gift = Prop.propLogin.Get((num - 1) % days + 1);
            Push(s, "SignInTm", Now());
            if (gift != null)
            {
                GiveTableReward(s, gift.Reward);
            }
            Push(s, "SignInNum", num);
            // the sign-in activity's rows count the days signed in
            CountActivity(a, SignInActivity, 1);
        }

        // getVipDayGift: once a day, the VIP level's daily VIP points (expPD) and coin (coinPD).
        [Request("getVipDayGift")]
        private void GetVipDayGift(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            if (SameDay(a.Int("VipGiftTm")))
            {
                return;
            }
            VipData vip = Prop.propVip.Get(a.Int("VipLevel"));
            if (vip != null)
            {
                if (vip.CoinPD > 0)
                {
                    Push(s, "Coin", a.Int("Coin") + vip.CoinPD);
                }
                if (vip.ExpPD > 0)
                {
                    AddVipPoint(s, vip.ExpPD);
                }
            }
            Push(s, "VipGiftTm", Now());
        }

        // VIP points raise the VIP level to the highest propVip row whose exp they reach.
        void AddVipPoint(Session s, int add)
        {
            Account a = s.Account;
            int point = a.Int("VipPoint") + add;
            Push(s, "VipPoint", point);
            int level = a.Int("VipLevel");
            foreach (int id in Ids(Prop.propVip))
            {
                VipData v = Prop.propVip.Get(id);
                if (v.Exp <= point && v.Lv > level)
                {
                    level = v.Lv;
                }
            }
            if (level != a.Int("VipLevel"))
            {
                Push(s, "VipLevel", level);
            }
        }

        // getVipLevelGift: the next VIP level's gift (propVip reward), once the player has that level.
        [Request("getVipLevelGift")]
        private void GetVipLevelGift(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            int next = a.Int("VipGiftLevel") + 1;
            VipData vip = Prop.propVip.Get(next);
            if (vip == null || next > a.Int("VipLevel"))
            {
                s.Send("valueInt", a.Pid, "VipGiftLevel", a.Int("VipGiftLevel"));
                return;
            }
            GiveTableReward(s, vip.Reward);
            Push(s, "VipGiftLevel", next);
        }

        // ---------- activities ----------

        int[] ActivityRows(int activityId)
        {
            ActivityData act = Prop.propActivity.Get(activityId);
            return act == null || act.DelAche == null ? new int[0] : act.DelAche;
        }

        // A deed an activity counts adds to its rows' count (on their root) and tells the player.
        void CountActivity(Account a, int activityId, int add)
        {
            EnsureTables();
            int[] rows = ActivityRows(activityId);
            if (rows.Length > 0)
            {
                AddAche(a, Prop.propAchievement.Get(rows[0]).Root, add);
            }
        }

        // Ingot taken (the field set below what it was) counts on the spending activity; SetValue asks
        // before it sets the field.
        void CountSpent(Account a, string field, int value)
        {
            if (field == "Ingot" && value < a.Int("Ingot"))
            {
                CountActivity(a, SumCostActivity, a.Int("Ingot") - value);
            }
        }

        void SendAche(Session s, AcheRow row)
        {
            s.Send("updAche", s.Account.Pid, row.Aid, row.Num, row.Flag);
        }

        // getGiftPack1: the starter pack (activity 7's row), once per player.
        [Request("getGiftPack1")]
        private void GetGiftPack1(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            EnsureTables();
            foreach (int aid in ActivityRows(GiftPack1Activity))
            {
                AcheRow row = AcheOf(s.Account, aid);
                if (row.Flag == 0)
                {
                    row.Num = Math.Max(row.Num, 1);
                    row.Flag = 1;
                    GiveTableReward(s, Prop.propAchievement.Get(aid).Reward);
                }
                SendAche(s, row);
                return;
            }
        }

        // giveElitePoint(activityId): the free elite points of the day, one row of the activity a day
        // (the next one not taken today).
        [Request("giveElitePoint")]
        private void GiveElitePoint(Session s, Packet p)
        {
            int activityId = p.ReadInt();
            if (s.Account == null)
            {
                return;
            }
            EnsureTables();
            RewardsAccount r = RewardsOf(s.Account);
            int today = Today();
            foreach (int aid in ActivityRows(activityId))
            {
                AcheRow row = AcheOf(s.Account, aid);
                int day;
                if (r.ElitePointDay.TryGetValue(aid, out day) && day == today)
                {
                    continue;
                }
                r.ElitePointDay[aid] = today;
                row.Num = 1;
                row.Flag = 1;
                GiveTableReward(s, Prop.propAchievement.Get(aid).Reward);
                SendAche(s, row);
                return;
            }
        }

        AchievementData LimitSellRow()
        {
            foreach (int aid in ActivityRows(LimitSellActivity))
            {
                AchievementData data = Prop.propAchievement.Get(aid);
                if (data != null && data.Finish != null && data.Finish.Args != null && data.Finish.Args.Length > 0)
                {
                    return data;
                }
            }
            return null;
        }

        // limitSellInfo: the card on sale, how many the player may still buy, sold out (1), the price.
        [Request("limitSellInfo")]
        private void LimitSellInfo(Session s, Packet p)
        {
            if (s.Account == null)
            {
                return;
            }
            EnsureTables();
            AchievementData data = LimitSellRow();
            if (data == null)
            {
                return;
            }
            AcheRow row = AcheOf(s.Account, data.Id);
            int left = Math.Max(0, data.Finish.Num - row.Num);
            s.Send("limitSellInfo", s.Account.Pid, data.Finish.Args[0], left, left == 0 ? 1 : 0, data.Finish.Ingot);
        }

        // buyLimitSell(cid): one card on sale for its price while the player's stock lasts (0 bought,
        // 1 refused).
        [Request("buyLimitSell")]
        private void BuyLimitSell(Session s, Packet p)
        {
            int cid = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            AchievementData data = LimitSellRow();
            ActivityData act = Prop.propActivity.Get(LimitSellActivity);
            AcheRow row = data == null ? null : AcheOf(a, data.Id);
            if (data == null || data.Finish.Args[0] != cid || row.Num >= data.Finish.Num
                || a.Int("Ingot") < data.Finish.Ingot || act.StartTm > Now() || act.StopTm < Now())
            {
                s.Send("buyLimitSell", a.Pid, cid, 1);
                return;
            }
            Push(s, "Ingot", a.Int("Ingot") - data.Finish.Ingot);
            GiveCard(s, cid, 1);
            row.Num++;
            if (row.Num >= data.Finish.Num)
            {
                row.Flag = 1;
            }
            s.Send("buyLimitSell", a.Pid, cid, 0);
            SendAche(s, row);
        }

        // buyDiscountGiftPack(aid): a limited gift (activity 16's rows, one after the other) for
        // its price (finish.Ingot), once each; the first row counts the gifts bought.
        [Request("buyDiscountGiftPack")]
        private void BuyDiscountGiftPack(Session s, Packet p)
        {
            int aid = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            int[] rows = ActivityRows(LimitGiftActivity);
            AchievementData data = Prop.propAchievement.Get(aid);
            if (data == null || rows.Length == 0 || Array.IndexOf(rows, aid) < 0)
            {
                return;
            }
            AcheRow first = AcheOf(a, rows[0]);
            AcheRow row = AcheOf(a, aid);
            if (row.Flag != 0 || aid != rows[0] + first.Num || a.Int("Ingot") < data.Finish.Ingot)
            {
                SendAche(s, row);
                return;
            }
            Push(s, "Ingot", a.Int("Ingot") - data.Finish.Ingot);
            GiveTableReward(s, data.Reward);
            row.Flag = 1;
            first.Num++;
            if (row != first)
            {
                row.Num = 1;
                SendAche(s, first);
            }
            SendAche(s, row);
        }

        // getChargeReward(id): a single recharge's reward (propSingleRecharge), once the player made
        // that recharge: SingleRecharge lists the ids, negative once taken.
        [Request("getChargeReward")]
        private void GetChargeReward(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            string json = a.Str("SingleRecharge");
            List<int> list = string.IsNullOrEmpty(json) ? new List<int>() : JsonMapper.ToObject<List<int>>(json);
            int at = list.IndexOf(id);
            SingleRechargeData gift = Prop.propSingleRecharge.Get(id);
            if (at >= 0 && gift != null)
            {
                list[at] = -id;
                GiveTableReward(s, gift.Reward);
            }
            PushStr(s, "SingleRecharge", JsonMapper.ToJson(list));
        }

        // ---------- config rows patched by the operator ----------

        // Changes to config rows (table, row, field changes: reward, startTm, stopTm, finish, title,
        // comment, ruleDesc) that every client applies on loadExtraTab.
        public readonly List<ExtraTabData> ExtraTabs = new List<ExtraTabData>();

        [Request("loadExtraTab")]
        private void LoadExtraTab(Session s, Packet p)
        {
            s.Send("loadExtraTab", Pid(s), JsonMapper.ToJson(ExtraTabs.ToArray()));
        }
    }
}
