// Stand-in for the game server: the PVE map's own requests (the fights themselves are Handlers.Battle.cs):
// elite points bought for the ingot propAnyTime names (buyElitePoint), an elite stage's tries bought
// back (resetEliteNum), elite stages finished at once (eliteQuickFinish), the stage rewards of the map
// taken one after the other (getStageReward) and the pass-level event bought or collected
// (updateEventStatus). The elite stages a player has played are kept here, per account; the hourly
// elite points and mine power, and the daily elite tries, are given here too.
//
// What no table names, the server's own settings: a purchase of elite points tops them up to
// ElitePointsBought (the client offers one only below that), an elite stage has MaxEliteNum tries.
using System;
using System.Collections.Generic;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const int ElitePointsBought = 10;

        public class EliteRow
        {
            public int Stage;
            public int Star;
            public int Num;
            public int Reset;
        }

        // The elite stages each account has played, by stage.
        public readonly Dictionary<Account, Dictionary<int, EliteRow>> Elites = new Dictionary<Account, Dictionary<int, EliteRow>>();

        public EliteRow EliteOf(Account a, int stage)
        {
            Dictionary<int, EliteRow> rows;
            if (!Elites.TryGetValue(a, out rows))
            {
                Elites[a] = rows = new Dictionary<int, EliteRow>();
            }
            EliteRow row;
            if (!rows.TryGetValue(stage, out row))
            {
                rows[stage] = row = new EliteRow { Stage = stage };
            }
            return row;
        }

        static string EliteJson(EliteRow row)
        {
            return JsonMapper.ToJson(new Dictionary<string, object> {
                { "Stage", row.Stage }, { "Star", row.Star }, { "Num", row.Num }, { "Reset", row.Reset },
            });
        }

        // An elite stage's fight (Handlers.Battle.cs ends it), won or lost, takes an elite point and a try;
        // a win earns its stars (the stage keeps the best).
        void EliteFightOver(Session s, SoloFight f, int ownStatus)
        {
            Account a = f.Account;
            a.Player["ElitePoint"] = a.Int("ElitePoint") - 1;
            s.Send("valElitePoint", a.Pid, a.Int("ElitePoint"));
            EliteRow elite = EliteOf(a, f.Stage);
            elite.Num++;
            if (ownStatus == FightWon)
            {
                f.Stars = WinStars(f);
                elite.Star = Math.Max(elite.Star, f.Stars);
            }
            s.Send("updateElite", a.Pid, EliteJson(elite));
        }

        // Each full hour of server time every account gets an elite point and mine power, capped, as the
        // client adds them on its side (PlayerData.AddHourRecoverTimer); a new day (NewDay) gives the
        // elite stages their tries back. GameServer.Start sets the clock going.
        void EachHour()
        {
            foreach (Account a in State.All)
            {
                a.Player["ElitePoint"] = Math.Min(DefineValue.MaxElitePoint, a.Int("ElitePoint") + DefineValue.ElitePointRecover);
                SetDefault(a, "MinePower", StartMinePower);
                a.Player["MinePower"] = Math.Min(MinePowerMax, a.Int("MinePower") + DefineValue.MinePowerRecover);
                NewDay(a);
            }
        }

        // The tries of every elite stage start again (refreshElite tells a player on line).
        void RefreshElite(Account a)
        {
            Dictionary<int, EliteRow> rows;
            if (Elites.TryGetValue(a, out rows))
            {
                foreach (EliteRow row in rows.Values)
                {
                    row.Num = 0;
                    row.Reset = 0;
                }
                SendTo(a, "refreshElite", a.Pid);
            }
        }

        // buyElitePoint(): the next purchase of the day at propAnyTime[n].BuyElitePoint ingot (-1: none left).
        [Request("buyElitePoint")]
        private void BuyElitePointRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            int n = a.Int("ElitePointBuy") + 1;
            AnyTimeData row = Prop.propAnyTime.Get(n);
            if (row == null || row.BuyElitePoint < 0 || a.Int("ElitePoint") >= ElitePointsBought || a.Int("Ingot") < row.BuyElitePoint)
            {
                Log("buyElitePoint refused: " + a.Name);
                return;
            }
            AddValue(s, a, "Ingot", -row.BuyElitePoint);
            a.Player["ElitePointBuy"] = n;
            s.Send("valElitePointBuy", a.Pid, n);
            a.Player["ElitePoint"] = ElitePointsBought;
            s.Send("valElitePoint", a.Pid, ElitePointsBought);
        }

        // resetEliteNum(stage): a stage whose tries are spent gets them back for propAnyTime[reset+1].BuyEliteNum.
        [Request("resetEliteNum")]
        private void ResetEliteNumRequest(Session s, Packet p)
        {
            int stage = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            EliteRow elite = EliteOf(a, stage);
            AnyTimeData row = Prop.propAnyTime.Get(elite.Reset + 1);
            if (elite.Num < DefineValue.MaxEliteNum || row == null || row.BuyEliteNum < 0 || a.Int("Ingot") < row.BuyEliteNum)
            {
                Log("resetEliteNum refused: " + a.Name + " stage " + stage);
                return;
            }
            AddValue(s, a, "Ingot", -row.BuyEliteNum);
            elite.Num = 0;
            elite.Reset++;
            s.Send("updateElite", a.Pid, EliteJson(elite));
        }

        // eliteQuickFinish(stage, num): a three-star elite stage done num times at once, a point and a try
        // each, the stage's repeat reward each time.
        [Request("eliteQuickFinish")]
        private void EliteQuickFinishRequest(Session s, Packet p)
        {
            int stage = p.ReadInt();
            int num = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            EliteRow elite = EliteOf(a, stage);
            StageData data = Prop.propStage.Get(stage);
            if (data == null || num < 1 || elite.Star < 3 || elite.Num + num > DefineValue.MaxEliteNum || a.Int("ElitePoint") < num)
            {
                Log("eliteQuickFinish refused: " + a.Name + " stage " + stage);
                return;
            }
            a.Player["ElitePoint"] = a.Int("ElitePoint") - num;
            s.Send("valElitePoint", a.Pid, a.Int("ElitePoint"));
            elite.Num += num;
            s.Send("updateElite", a.Pid, EliteJson(elite));
            for (int i = 0; i < num && data.Reward2 != null; ++i)
            {
                AddValue(s, a, "Coin", data.Reward2.Coin);
                AddValue(s, a, "Exp", data.Reward2.Exp);
            }
            s.Send("eliteQuickFinish", a.Pid, stage, num);
        }

        // getStageReward(id): the player's pending reward node (StageReward names the node to take next), once
        // its stage is cleared: its reward is credited and the node after it (by id) becomes the pending one.
        [Request("getStageReward")]
        private void GetStageRewardRequest(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            StageRewardData node = Prop.propStageReward.Get(id);
            bool elite = node != null && node.Elite > 0;
            string field = elite ? "EliteStageReward" : "StageReward";
            int stage = a.Int(elite ? "EliteStage" : "Stage");
            if (node == null || a.Int(field) != id || node.Stage > stage)
            {
                Log("getStageReward refused: " + a.Name + " " + id);
                return;
            }
            GiveTableReward(s, node.Reward);
            int next = NextStageReward(id, elite);
            a.Player[field] = next > 0 ? next : id;
            s.Send("getStageReward", a.Pid, a.Int(field));
        }

        // the node after this one among the stage rewards of the same kind (normal or elite), by id
        static int NextStageReward(int current, bool elite)
        {
            int next = 0;
            foreach (System.Collections.DictionaryEntry e in Prop.propStageReward)
            {
                StageRewardData node = (StageRewardData)e.Value;
                if ((node.Elite > 0) == elite && node.Id > current && (next == 0 || node.Id < next))
                {
                    next = node.Id;
                }
            }
            return next;
        }

        // The pass-level events each account has bought (1) or collected (2), by event.
        public readonly Dictionary<Account, Dictionary<int, int>> PassLevelEvents = new Dictionary<Account, Dictionary<int, int>>();

        // updateEventStatus(eventId): an event not bought yet is bought for its cost (propEvent); a bought
        // one is collected (its reward credited). The new status goes back as a syncEvent.
        [Request("updateEventStatus")]
        private void UpdateEventStatusRequest(Session s, Packet p)
        {
            int eventId = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            EventData row = Prop.propEvent.Get(eventId);
            Dictionary<int, int> events;
            if (!PassLevelEvents.TryGetValue(a, out events))
            {
                PassLevelEvents[a] = events = new Dictionary<int, int>();
            }
            int status;
            events.TryGetValue(eventId, out status);
            if (row == null || status >= 2 || (status == 0 && a.Int("Ingot") < row.Cost))
            {
                Log("updateEventStatus refused: " + a.Name + " " + eventId);
                return;
            }
            if (status == 0 && row.Cost > 0)
            {
                AddValue(s, a, "Ingot", -row.Cost);
                status = 1;
            }
            else
            {
                GiveTableReward(s, row.Reward);
                status = 2;
            }
            events[eventId] = status;
            s.Send("syncEvent", a.Pid, JsonMapper.ToJson(new Dictionary<string, object> {
                { "EventId", eventId }, { "Status", status }, { "RemainDura", 0 },
            }));
        }
    }
}
