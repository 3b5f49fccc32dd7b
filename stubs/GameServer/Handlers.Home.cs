// Stand-in for the game server: the Home screen's area. The lazy loads Home sends on entering
// (loadMail, loadExtraTab, getAllOpenedCards, getTaskList, getItem, getXcards, loadAche,
// roomLoadSelf2, mineLoadSelf, mineLog) are answered here only as fallbacks, with what a player who
// has none of those things gets (an empty list); an area that keeps that state answers them instead
// (see RequestAttribute.Fallback). Also here: gift codes (useCode), the online-time gift
// (getOnlineGiftProp, getOnlineGift), the world battle broadcast (getWorldBattleBroadCast), and the
// server's own pushes an operator starts from the server console (notify, roomBroadcast, addMsg,
// valBlock).
using System;
using System.Collections.Generic;
using System.IO;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // ---------- lazy loads of the Home screen (fallbacks) ----------

        private const string NoRows = "[]";

        [Request("loadMail", Fallback = true)]
        private void HomeLoadMail(Session s, Packet p) { s.Send("loadMail", Pid(s), NoRows); }

        // No table rows are patched by the server.
        [Request("loadExtraTab", Fallback = true)]
        private void HomeLoadExtraTab(Session s, Packet p) { s.Send("loadExtraTab", Pid(s), NoRows); }

        // finish = 1: this is the last (only) part of the list.
        [Request("getAllOpenedCards", Fallback = true)]
        private void HomeGetAllOpenedCards(Session s, Packet p) { s.Send("getAllOpenedCards", Pid(s), 1, NoRows); }

        [Request("getTaskList", Fallback = true)]
        private void HomeGetTaskList(Session s, Packet p) { s.Send("getTaskList", Pid(s), NoRows); }

        [Request("getItem", Fallback = true)]
        private void HomeGetItem(Session s, Packet p) { s.Send("getItem", Pid(s), NoRows); }

        [Request("getXcards", Fallback = true)]
        private void HomeGetXcards(Session s, Packet p) { s.Send("getXcards", Pid(s), NoRows); }

        [Request("loadAche", Fallback = true)]
        private void HomeLoadAche(Session s, Packet p) { s.Send("loadAche", Pid(s), NoRows); }

        // "[]" also ends the list.
        [Request("roomLoadSelf2", Fallback = true)]
        private void HomeRoomLoadSelf2(Session s, Packet p) { s.Send("roomLoadSelf2", Pid(s), NoRows); }

        [Request("mineLoadSelf", Fallback = true)]
        private void HomeMineLoadSelf(Session s, Packet p) { s.Send("mineLoadSelf", Pid(s), NoRows); }

        [Request("mineLog", Fallback = true)]
        private void HomeMineLog(Session s, Packet p) { s.Send("mineLog", Pid(s), NoRows); }

        // ---------- gift codes ----------

        // useCode reply codes (MainContainer.OnGiftPackageInputBack).
        public const int CodeInvalid = -101;
        public const int CodeUsed = -102;
        public const int CodeExpired = -109;
        public const int CodeGiftTaken = -110;
        public const int CodeTooManyTries = -113;

        // Wrong codes in a row that lock the input, and for how long (the client's text says 20 minutes).
        public const int CodeMaxTries = 5;
        public static readonly TimeSpan CodeLockTime = TimeSpan.FromMinutes(20);

        public class GiftCode
        {
            public int GiftId;                          // a propGift row
            public DateTime Expires = DateTime.MaxValue;
            public Account UsedBy;
        }

        // The codes the server hands out: code -> gift. Each code can be used once.
        public readonly Dictionary<string, GiftCode> GiftCodes = new Dictionary<string, GiftCode>(StringComparer.OrdinalIgnoreCase)
        {
            { "WELCOME", new GiftCode { GiftId = 1 } },
            { "CARDS", new GiftCode { GiftId = 2 } },
            { "WELCOME2", new GiftCode { GiftId = 1 } },
            { "SPRING", new GiftCode { GiftId = 2, Expires = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc) } },
        };

        private class HomeAccount
        {
            public readonly HashSet<int> GiftsTaken = new HashSet<int>();
            public int WrongCodes;
            public DateTime CodesLockedUntil;
            public DateTime OnlineSince;
        }

        private readonly Dictionary<Account, HomeAccount> home = new Dictionary<Account, HomeAccount>();

        private HomeAccount HomeOf(Account a)
        {
            HomeAccount h;
            if (!home.TryGetValue(a, out h))
            {
                h = new HomeAccount { OnlineSince = DateTime.UtcNow };
                home[a] = h;
            }
            return h;
        }

        [Request("useCode")]
        private void UseCode(Session s, Packet p)
        {
            string text = (p.ReadString() ?? string.Empty).Trim();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            HomeAccount h = HomeOf(a);
            DateTime now = DateTime.UtcNow;
            if (h.CodesLockedUntil > now)
            {
                s.Send("useCode", a.Pid, CodeTooManyTries, 0);
                return;
            }
            GiftCode code;
            if (!GiftCodes.TryGetValue(text, out code) || Prop.propGift.Get(code.GiftId) == null)
            {
                if (++h.WrongCodes >= CodeMaxTries)
                {
                    h.WrongCodes = 0;
                    h.CodesLockedUntil = now + CodeLockTime;
                }
                s.Send("useCode", a.Pid, CodeInvalid, 0);
                return;
            }
            h.WrongCodes = 0;
            if (code.UsedBy != null)
            {
                s.Send("useCode", a.Pid, CodeUsed, code.GiftId);
                return;
            }
            if (code.Expires <= now)
            {
                s.Send("useCode", a.Pid, CodeExpired, code.GiftId);
                return;
            }
            if (h.GiftsTaken.Contains(code.GiftId))
            {
                s.Send("useCode", a.Pid, CodeGiftTaken, code.GiftId);
                return;
            }
            code.UsedBy = a;
            h.GiftsTaken.Add(code.GiftId);
            GiveTableReward(s, Prop.propGift.Get(code.GiftId).Reward);
            s.Send("useCode", a.Pid, 0, code.GiftId);
        }

        private static void AddHomeValue(Session s, Account a, string field, int add)
        {
            if (add == 0)
            {
                return;
            }
            int value = a.Int(field) + add;
            a.Player[field] = value;
            s.Send("valueInt", a.Pid, field, value);
        }

        // ---------- online-time gift ----------

        // The server's online gifts, in order: each is taken after `second` seconds online since the
        // last one. An empty list turns the feature off.
        public readonly List<OnlineGiftData> OnlineGifts = new List<OnlineGiftData>
        {
            new OnlineGiftData { Id = 1, second = 60, reward = new RewardData { Coin = 100 } },
            new OnlineGiftData { Id = 2, second = 300, reward = new RewardData { Ingot = 10 } },
            new OnlineGiftData { Id = 3, second = 900, reward = new RewardData { Soul = 50 } },
        };

        private int OnlineDura(HomeAccount h)
        {
            return (int)(DateTime.UtcNow - h.OnlineSince).TotalSeconds;
        }

        // getOnlineGiftProp(version): the gift list, then the player's time online and gifts taken.
        [Request("getOnlineGiftProp")]
        private void GetOnlineGiftProp(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            HomeAccount h = HomeOf(a);
            s.Send("refreshOnlineGiftProp", a.Pid, OnlineGifts.Count == 0 ? NoRows : JsonMapper.ToJson(OnlineGifts.ToArray()));
            a.Player["OnlineGiftDura"] = OnlineDura(h);
            s.Send("valOnlineGiftDura", a.Pid, a.Int("OnlineGiftDura"));
            s.Send("valOnlineGiftNum", a.Pid, a.Int("OnlineGiftNum"));
        }

        // getOnlineGift: the next gift, if its time online has passed; otherwise the time so far.
        [Request("getOnlineGift")]
        private void GetOnlineGift(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            HomeAccount h = HomeOf(a);
            int num = a.Int("OnlineGiftNum");
            int dura = OnlineDura(h);
            if (num >= OnlineGifts.Count || dura < OnlineGifts[num].second)
            {
                a.Player["OnlineGiftDura"] = dura;
                s.Send("valOnlineGiftDura", a.Pid, dura);
                return;
            }
            RewardData reward = OnlineGifts[num].reward;
            if (reward != null)
            {
                AddHomeValue(s, a, "Coin", reward.Coin);
                AddHomeValue(s, a, "Ingot", reward.Ingot);
                AddHomeValue(s, a, "Soul", reward.Soul);
                AddHomeValue(s, a, "Iron", reward.Iron);
                AddHomeValue(s, a, "Fragment", reward.Fragment);
            }
            h.OnlineSince = DateTime.UtcNow;
            a.Player["OnlineGiftDura"] = 0;
            a.Player["OnlineGiftNum"] = num + 1;
            s.Send("valOnlineGiftDura", a.Pid, 0);
            s.Send("valOnlineGiftNum", a.Pid, num + 1);
        }

        // ---------- broadcasts and messages ----------

        // A line of the world battle broadcast (BroadcastContainer.BattleLog).
        public class WorldBattleLog
        {
            public string content { get; set; }
            public int time { get; set; }
        }

        public readonly List<WorldBattleLog> WorldBattleLogs = new List<WorldBattleLog>();

        // type 0: the world battle log.
        [Request("getWorldBattleBroadCast")]
        private void GetWorldBattleBroadCast(Session s, Packet p)
        {
            s.Send("loadBroadCast", Pid(s), 0, JsonMapper.ToJson(WorldBattleLogs.ToArray()));
        }

        // A line of the world battle log, pushed to everyone on line (shown while waiting for a match).
        public void AddWorldBattleLog(string text)
        {
            WorldBattleLogs.Add(new WorldBattleLog { content = text, time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
            string json = JsonMapper.ToJson(WorldBattleLogs.ToArray());
            foreach (Session s in LoggedIn())
            {
                s.Send("loadBroadCast", s.Account.Pid, 0, json);
            }
        }

        private List<Session> LoggedIn()
        {
            List<Session> list = new List<Session>();
            lock (sessions)
            {
                foreach (Session s in sessions)
                {
                    if (s.Account != null)
                    {
                        list.Add(s);
                    }
                }
            }
            return list;
        }

        // A system announcement to every player on line (BroadcastContainer.Type: 1 System).
        public void Notify(int type, string text)
        {
            foreach (Session s in LoggedIn())
            {
                s.Send("notify", s.Account.Pid, type, text);
            }
        }

        // A race field's call for players (propRoom2 row `mode`, `num` places left) to everyone on line.
        public void RoomBroadcast(int mode, int num)
        {
            foreach (Session s in LoggedIn())
            {
                s.Send("roomBroadcast", s.Account.Pid, mode, num);
            }
        }

        // A message box (propText id) with its arguments, to one player.
        public void AddMsg(Account a, int msgId, params object[] args)
        {
            SendTo(a, "addMsg", a.Pid, msgId, JsonMapper.ToJson(args));
        }

        // Blocks the account: it is logged out now and refused at its next log-in.
        public void Block(Account a)
        {
            a.Frozen = true;
            SendTo(a, "valBlock", a.Pid, 1);
        }

        // The operator's console (the server's standard input), one command a line:
        //   notify TEXT | roomBroadcast MODE NUM | msg ACCOUNT TEXTID [ARG...] | block ACCOUNT | world TEXT
        //   | mail ACCOUNT TEXT [COIN] [INGOT]
        public void RunConsole(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string reply;
                lock (Sync)
                {
                    reply = Command(line);
                }
                if (reply.Length > 0)
                {
                    Log(reply);
                }
            }
        }

        public string Command(string line)
        {
            string[] w = (line ?? string.Empty).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return string.Empty;
            }
            string rest = line.Trim().Substring(w[0].Length).Trim();
            int n1, n2;
            switch (w[0])
            {
            case "notify":
                Notify(1, rest);
                return "notified";
            case "world":
                AddWorldBattleLog(rest);
                return "world battle log added";
            case "roomBroadcast":
                if (w.Length == 3 && int.TryParse(w[1], out n1) && int.TryParse(w[2], out n2))
                {
                    RoomBroadcast(n1, n2);
                    return "broadcast";
                }
                break;
            case "msg":
                if (w.Length >= 3 && State.Find(w[1]) != null && int.TryParse(w[2], out n1))
                {
                    object[] args = new object[w.Length - 3];
                    Array.Copy(w, 3, args, 0, args.Length);
                    AddMsg(State.Find(w[1]), n1, args);
                    return "sent";
                }
                break;
            case "mail":
                if (w.Length >= 3 && State.Find(w[1]) != null)
                {
                    // the text (its title and content), then up to two numbers: coin, ingot
                    int end = w.Length, coin = 0, ingot = 0;
                    while (end > 3 && w.Length - end < 2 && int.TryParse(w[end - 1], out n1))
                    {
                        end--;
                    }
                    if (end < w.Length)
                    {
                        coin = int.Parse(w[end]);
                        ingot = end + 1 < w.Length ? int.Parse(w[end + 1]) : 0;
                    }
                    string text = string.Join(" ", w, 2, end - 2);
                    SendMail(State.Find(w[1]), text, text, coin > 0 || ingot > 0 ? JsonMapper.ToJson(new EmailReward { Coin = coin, Ingot = ingot }) : null);
                    return "mailed";
                }
                break;
            case "block":
                if (w.Length == 2 && State.Find(w[1]) != null)
                {
                    Block(State.Find(w[1]));
                    return "blocked";
                }
                break;
            }
            return "commands: notify TEXT | world TEXT | roomBroadcast MODE NUM | msg ACCOUNT TEXTID [ARG...] | block ACCOUNT | mail ACCOUNT TEXT [COIN] [INGOT]";
        }
    }
}
