// Stand-in for the game server, rooms area: the league rooms players sponsor (roomLoadOpen,
// roomLoadSelf, roomLoadBySn, roomCreate, roomSignIn, roomCancel, roomReady, roomCancelReady and the
// roomMatch pushes, turn by turn to the final), the fame hall (loadFamous, loadFamousBySn, famousSignIn,
// famousCutIn, famousCancel, famousReject, famousSetCard, famousAccept), the races (roomSignIn2 ...
// getCardSetByRoom2, below), who the players on a map are (qryPlayersInfo) and the fight logs others
// watch (loadLog, loadReview, addReview). The fights are the battle area's (SoloFight, started as the
// modes area starts them); while a room's, race's or the hall's fight runs its packets are recorded
// as the fight's log.
using System;
using System.Collections.Generic;
using System.Linq;
using GalaxyNet;
using GalaxyUtility;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // Battle.ModeId of the fights
        public const int LeagueMode = DefineValue.BattleModeLeague;
        public const int FameMode = DefineValue.BattleModeFame;
        // roomSignIn codes (NetProtocol.Client.roomSignIn)
        public const int RoomOk = 0;
        public const int RoomInvalid = 1;
        public const int RoomAlready = 2;
        public const int RoomClosed = 3;
        // roomReady: no opponent in this turn, or not the player's room
        public const int RoomNoOpponent = 1;
        // a league room's title at most this long (SponsorMatchPanel, 21023)
        public const int RoomTitleMax = 10;
        // the countries whose sets a room takes, a decimal digit each (LeagueRoom.CheckCountry): the
        // sponsor panel picks none, so every room takes sets of all four (1111, the rows' "any country")
        public const int RoomCountries = 1111;
        // a turn of a room: [fight sn, pid, pid, phase (-1 waiting, 1 fighting, 0 over: LeagueRoom.turn,
        // the map's live or replay watch), ready or winner pid]
        public const int TurnWaiting = -1;
        public const int TurnFighting = 1;
        public const int TurnOver = 0;
        // a fame queue place: 0 pays coin, 1 pays ingot (FameRequestPanel)
        public const int FamePlaceCoin = 200;
        public const int FamePlaceIngot = 50;
        // jumping ahead of a coin place or an ingot place in a fame queue (ExpendBox 11603)
        public const int FameCutInCoinPlace = 30;
        public const int FameCutInIngotPlace = 200;
        // famousSignIn / famousCancel codes
        public const int FameOk = 0;
        public const int FameNotFamous = 1;
        public const int FameQueued = 2;
        // a player's challenges a day (FameRequestPanel: Label_475 when none are left); what a challenge
        // won earns: the famous player's set 3 fame points, this week's and in all, the challenger 30
        // ingot (FameVitoryPanel); the hall holds ten
        public const int FameTries = 3;
        public const int FameWinPoints = 3;
        public const int FameWinIngot = 30;
        public const int FameHallSize = 10;
        // a barrage: 5 ingot once the free ones are used, 15 for each style (BarrageSetupPanel)
        public const int ReviewPrice = 5;
        public const int ReviewStylePrice = 15;
        // log lines a loadLog answers at most at once
        public const int LogPage = 200;
        // rooms a roomLoadOpen / roomLoadSelf page holds
        public const int RoomPage = 10;

        public class LeagueRoomRow
        {
            public int Id;
            public string Title;
            public int Reward;
            public int Pay;
            public int Start;
            public string Pasw;
            public int Pid;
            public string Name;
            public List<int> Pids = new List<int>();
            // the set and leader card each ready player fights with
            public Dictionary<int, int[]> Ready = new Dictionary<int, int[]>();
            public List<int[]> Turns = new List<int[]>();
        }

        public class FightLog
        {
            public int Sn;
            public int Pid;                       // whose side the log shows
            public List<byte[]> Lines = new List<byte[]>();
            public List<KeyValuePair<int, string>> Reviews = new List<KeyValuePair<int, string>>();
        }

        public class FameEntry
        {
            public Account Account;
            public int Xcard;
            public int CardSet;
            public int Place;
            public int Pay;
        }

        public readonly Dictionary<int, LeagueRoomRow> Rooms = new Dictionary<int, LeagueRoomRow>();
        public readonly Dictionary<int, FightLog> FightLogs = new Dictionary<int, FightLog>();
        // fame hall: queue at each famous player (by pid), the set a famous player defends with, videos
        public readonly Dictionary<int, List<FameEntry>> FameQueues = new Dictionary<int, List<FameEntry>>();
        public readonly Dictionary<int, int[]> FameSets = new Dictionary<int, int[]>();
        public readonly Dictionary<int, List<int[]>> FameVideos = new Dictionary<int, List<int[]>>();
        List<Account> famous;
        int famousHour = -1;
        int nextRoomId = 1001;
        int nextFightSn = 5001;

        // ---------------------------------------------------------------- league rooms

        static string RoomJson(LeagueRoomRow r)
        {
            return JsonMapper.ToJson(RoomObject(r));
        }

        static Dictionary<string, object> RoomObject(LeagueRoomRow r)
        {
            if (RoomState(r) > 0)
            {
                Draw(r);
            }
            return new Dictionary<string, object> {
                { "id", r.Id }, { "title", r.Title }, { "reward", r.Reward }, { "pay", r.Pay }, { "start", r.Start },
                { "pasw", r.Pasw }, { "pid", r.Pid }, { "name", r.Name }, { "state", RoomState(r) }, { "win", 0 }, { "country", RoomCountries },
                { "pids", r.Pids.ToArray() }, { "ready", r.Ready.Keys.ToArray() }, { "turns", r.Turns.ToArray() },
            };
        }

        // LeagueRoom.State by the clock: 0 sign-up, 1 drawn (10 min before the start), 2 fighting, 3 over
        static int RoomState(LeagueRoomRow r)
        {
            int now = RoomClock();
            return now < r.Start - 600 ? 0 : now < r.Start ? 1 : now <= r.Start + 1200 * 3 ? 2 : 3;
        }

        static int RoomClock()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        void SendRooms(Session s, string reply, IEnumerable<LeagueRoomRow> rooms)
        {
            List<LeagueRoomRow> list = rooms.ToList();
            for (int i = 0; i < list.Count; i += RoomPage)
            {
                s.Send(reply, s.Account.Pid, JsonMapper.ToJson(list.Skip(i).Take(RoomPage).Select(RoomObject).ToArray()));
            }
            s.Send(reply, s.Account.Pid, "[]");
        }

        bool RoomOver(LeagueRoomRow r)
        {
            return RoomClock() > r.Start + 1200 * 3;
        }

        // qryPlayersInfo(json pids): who they are (the league and race maps' portraits, the fame hall).
        [Request("qryPlayersInfo")]
        private void QryPlayersInfoRequest(Session s, Packet p)
        {
            List<int> pids = JsonMapper.ToObject<List<int>>(p.ReadString());
            if (s.Account == null) return;
            var infos = State.All.Where(x => pids.Contains(x.Pid)).Select(x => new Dictionary<string, object> {
                { "Pid", x.Pid }, { "Name", x.Str("Name") }, { "Photo", x.Int("Photo") }, { "Level", x.Int("Level") } });
            s.Send("qryPlayersInfo", s.Account.Pid, JsonMapper.ToJson(infos.ToArray()));
        }

        [Request("roomLoadOpen")]
        private void RoomLoadOpenRequest(Session s, Packet p)
        {
            if (s.Account == null) return;
            SendRooms(s, "roomLoadOpen", Rooms.Values.Where(r => !RoomOver(r)));
        }

        [Request("roomLoadSelf")]
        private void RoomLoadSelfRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            SendRooms(s, "roomLoadSelf", Rooms.Values.Where(r => r.Pid == a.Pid || r.Pids.Contains(a.Pid)));
        }

        [Request("roomLoadBySn")]
        private void RoomLoadBySnRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            LeagueRoomRow r;
            if (s.Account != null && Rooms.TryGetValue(sn, out r))
            {
                s.Send("roomLoadBySn", s.Account.Pid, RoomJson(r));
            }
        }

        // roomCreate(reward, pay, startTm, password, title): the sponsor pays the reward; id 0 refuses.
        [Request("roomCreate")]
        private void RoomCreateRequest(Session s, Packet p)
        {
            int reward = p.ReadInt();
            int pay = p.ReadInt();
            int start = p.ReadInt();
            string pasw = p.ReadString();
            string title = p.ReadString();
            Account a = s.Account;
            if (a == null) return;
            bool hosting = Rooms.Values.Any(r => r.Pid == a.Pid && !RoomOver(r));
            if (hosting || string.IsNullOrEmpty((title ?? string.Empty).Trim()) || title.Length > RoomTitleMax
                || reward <= 0 || a.Int("Coin") < reward)
            {
                s.Send("roomCreate", a.Pid, 0);
                return;
            }
            AddValue(s, a, "Coin", -reward);
            LeagueRoomRow room = new LeagueRoomRow {
                Id = nextRoomId++, Title = title, Reward = reward, Pay = pay, Start = start, Pasw = pasw ?? string.Empty,
                Pid = a.Pid, Name = a.Str("Name") };
            Rooms[room.Id] = room;
            s.Send("roomCreate", a.Pid, room.Id);
        }

        // roomSignIn(sn, password): the entry fee is paid; wrong password, full, late or short of coin refused.
        [Request("roomSignIn")]
        private void RoomSignInRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            string pasw = p.ReadString();
            Account a = s.Account;
            if (a == null) return;
            LeagueRoomRow r;
            int code = RoomOk;
            if (!Rooms.TryGetValue(sn, out r) || (r.Pasw.Length > 0 && r.Pasw != pasw) || a.Int("Coin") < r.Pay)
            {
                code = RoomInvalid;
            }
            else if (r.Pids.Contains(a.Pid))
            {
                code = RoomAlready;
            }
            else if (r.Pids.Count >= 8 || RoomClock() >= r.Start - 600)
            {
                code = RoomClosed;
            }
            if (code == RoomOk)
            {
                AddValue(s, a, "Coin", -r.Pay);
                r.Pids.Add(a.Pid);
            }
            s.Send("roomSignIn", a.Pid, code);
        }

        // roomCancel(sn): a player leaves before the draw and has the fee back.
        [Request("roomCancel")]
        private void RoomCancelRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            LeagueRoomRow r;
            if (!Rooms.TryGetValue(sn, out r) || !r.Pids.Contains(a.Pid) || RoomClock() >= r.Start - 600)
            {
                s.Send("roomCancel", a.Pid, RoomInvalid, sn);
                return;
            }
            r.Pids.Remove(a.Pid);
            r.Ready.Remove(a.Pid);
            AddValue(s, a, "Coin", r.Pay);
            s.Send("roomCancel", a.Pid, RoomOk, sn);
        }

        // The turns of a room as LeagueRoom lays them out: 0-3 the first turn (sign-up pairs), 4-5 the
        // second (winners of 0-1 and 2-3), 6 the final; a turn no one has reached yet is a blank.
        // The turn a player plays now: the first, or the next after each turn he won (-1: out, or the
        // champion).
        static int RoomTurnIndex(LeagueRoomRow r, int pid)
        {
            int i = r.Pids.IndexOf(pid);
            if (i < 0) return -1;
            int[] path = { i / 2, 4 + i / 4, 6 };
            foreach (int idx in path)
            {
                if (idx >= r.Turns.Count || r.Turns[idx][3] != TurnOver) return idx;
                if (r.Turns[idx][4] != pid) return -1;
            }
            return -1;
        }

        // who a player meets in his turn now: his sign-up partner, then the winner of the neighbouring
        // turn once it is over (0: none yet)
        static int RoomOpponent(LeagueRoomRow r, int pid)
        {
            int idx = RoomTurnIndex(r, pid);
            if (idx < 0) return 0;
            if (idx < 4)
            {
                int j = r.Pids.IndexOf(pid) ^ 1;
                return j < r.Pids.Count ? r.Pids[j] : 0;
            }
            int own = idx < 6 ? r.Pids.IndexOf(pid) / 2 : 4 + r.Pids.IndexOf(pid) / 4;
            int other = own ^ 1;
            return other < r.Turns.Count && r.Turns[other][3] == TurnOver ? r.Turns[other][4] : 0;
        }

        // the two meet in a league room's turn now
        bool RoomOpponents(int pid, int other)
        {
            return Rooms.Values.Any(r => r.Pids.Contains(pid) && RoomOpponent(r, pid) == other);
        }

        // The draw (sign-up over): the room's seven rows, the first turn's four a sign-up pair each
        // (blank where none; LeagueRoom.turn looks for the next turn's row).
        static void Draw(LeagueRoomRow r)
        {
            for (int k = 0; k < 7; ++k)
            {
                if (r.Turns.Count <= k)
                {
                    r.Turns.Add(new[] { 0, 0, 0, TurnWaiting, 0 });
                }
                if (k < 4 && r.Turns[k][1] == 0 && 2 * k < r.Pids.Count)
                {
                    r.Turns[k][1] = r.Pids[2 * k];
                    r.Turns[k][2] = 2 * k + 1 < r.Pids.Count ? r.Pids[2 * k + 1] : 0;
                }
            }
        }

        int[] TurnOf(LeagueRoomRow r, int pid)
        {
            int idx = RoomTurnIndex(r, pid);
            while (r.Turns.Count <= idx)
            {
                r.Turns.Add(new[] { 0, 0, 0, TurnWaiting, 0 });
            }
            int[] turn = r.Turns[idx];
            if (turn[1] == 0)
            {
                int opp = RoomOpponent(r, pid);
                bool first = idx < 4 ? r.Pids.IndexOf(pid) % 2 == 0
                    : (idx < 6 ? r.Pids.IndexOf(pid) / 2 : 4 + r.Pids.IndexOf(pid) / 4) % 2 == 0;
                turn[1] = first ? pid : opp;
                turn[2] = first ? opp : pid;
            }
            return turn;
        }

        void PushTurn(LeagueRoomRow r, int[] turn)
        {
            foreach (int pid in new[] { turn[1], turn[2] })
            {
                Account x = State.All.FirstOrDefault(acc => acc.Pid == pid);
                if (x != null)
                {
                    SendTo(x, "roomMatch", pid, r.Id, JsonMapper.ToJson(turn));
                }
            }
        }

        // roomReady(sn, set, leader): ready for the turn's fight; when the opponent is ready too the
        // first one ready fights the other's set (played by the server), recorded for watchers.
        [Request("roomReady")]
        private void RoomReadyRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int setSn = p.ReadInt();
            int leader = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            LeagueRoomRow r;
            CardSetRow own = OwnSet(a, setSn);
            int oppPid = Rooms.TryGetValue(sn, out r) ? RoomOpponent(r, a.Pid) : 0;
            if (oppPid == 0 || own == null || Busy(a))
            {
                s.Send("roomReady", a.Pid, RoomNoOpponent);
                return;
            }
            r.Ready[a.Pid] = new[] { setSn, leader };
            s.Send("roomReady", a.Pid, RoomOk);
            int[] turn = TurnOf(r, a.Pid);
            if (!r.Ready.ContainsKey(oppPid))
            {
                turn[4] = a.Pid;
                PushTurn(r, turn);
                return;
            }
            // the first one ready (waiting for the fight) plays it against the later one's set
            Account first = State.All.First(acc => acc.Pid == oppPid);
            Session fs;
            lock (sessions)
            {
                fs = sessions.FirstOrDefault(x => x.Account == first);
            }
            CardSetRow firstSet = OwnSet(first, r.Ready[oppPid][0]);
            if (fs == null || firstSet == null || Busy(first))
            {
                return;
            }
            // the fight's sn; the row reads as waiting until the fight is over (LeagueRoom.turn takes a
            // row in fight as the turn after it, where the over push would find no row)
            turn[0] = nextFightSn++;
            turn[4] = 0;
            RecordFight(fs, turn[0], first.Pid, ownStatus => {
                turn[3] = TurnOver;
                turn[4] = ownStatus == FightWon ? first.Pid : a.Pid;
                r.Ready.Remove(a.Pid);
                r.Ready.Remove(first.Pid);
                PushTurn(r, turn);
                // the later one's set fought too: the fight counts for his league tasks (the first one's
                // counts where the modes area ends it)
                CountTask(a, LeagueMode, own.Country);
            });
            StartModeFight(fs, first, firstSet, LeagueMode, sn, a.Pid, a.Str("Name"), a.Int("Level"), a.Int("Photo"),
                own.Cards, own.Name, own.Country);
        }

        [Request("roomCancelReady")]
        private void RoomCancelReadyRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            LeagueRoomRow r;
            if (s.Account != null && Rooms.TryGetValue(sn, out r) && r.Ready.Remove(s.Account.Pid))
            {
                s.Send("roomCancelReady", s.Account.Pid);
            }
        }

        // ---------------------------------------------------------------- fight logs

        // The fight's own packets (the battle area's pushes to the client's battle handlers); what else
        // the player gets meanwhile (race and room pushes, replies to his other requests) is no part of its log.
        static readonly HashSet<int> FightPackets = new HashSet<int>(new[] { "enterBattle", "playerInfo", "enemyInfo",
            "FightStart", "getCard", "waitSwap", "handToRemain", "roundStart", "handToOff", "waitDrop", "waitPut", "waitPutOther",
            "waitRound", "handToDesk", "attack", "setHp", "deskToOff", "accompleteReason", "ackFightStatus", "quitBattle",
            "accomplete" }.Select(StrUtility.HashString));

        // Records the fight's packets the session gets from now to its accomplete as fight sn's log;
        // then `over` runs with the recorded side's status.
        void RecordFight(Session s, int sn, int pid, Action<int> over)
        {
            FightLog log = new FightLog { Sn = sn, Pid = pid };
            FightLogs[sn] = log;
            int accomplete = StrUtility.HashString("accomplete");
            s.Tap = packet => {
                if (!FightPackets.Contains(packet.Type))
                {
                    return;
                }
                log.Lines.Add(packet.GetBytes());
                if (packet.Type != accomplete)
                {
                    return;
                }
                s.Tap = null;
                byte[] b = packet.GetBytes();
                Packet copy = new Packet();
                copy.Set(b.Length, b, 0);
                copy.ReadInt();
                int ownPid = copy.ReadInt();
                int ownStatus = copy.ReadInt();
                over(ownPid == pid ? ownStatus : -ownStatus);
            };
        }

        // loadLog(sn, step): the log's lines from that step on, each with the step after it; -1 for
        // a fight with no log.
        [Request("loadLog")]
        private void LoadLogRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int step = p.ReadInt();
            if (s.Account == null) return;
            FightLog log;
            if (!FightLogs.TryGetValue(sn, out log))
            {
                SendLogLine(s, -1, 0, new byte[0]);
                return;
            }
            for (int i = Math.Max(0, step); i < log.Lines.Count && i < step + LogPage; ++i)
            {
                SendLogLine(s, i + 1, log.Pid, log.Lines[i]);
            }
        }

        static void SendLogLine(Session s, int step, int toPid, byte[] line)
        {
            Packet pkt = new Packet(StrUtility.HashString("loadLog"));
            pkt.WriteInt(step);
            pkt.WriteInt(toPid);
            pkt.WriteBytes(line);
            lock (s.Stream)
            {
                Connector.WriteFrame(s.Stream, pkt);
            }
        }

        // loadReview(sn, round): the barrages of that round on.
        [Request("loadReview")]
        private void LoadReviewRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int round = p.ReadInt();
            FightLog log;
            if (s.Account == null || !FightLogs.TryGetValue(sn, out log)) return;
            var list = log.Reviews.Where(r => r.Key >= round).Select(r => new Dictionary<string, object> { { "Round", r.Key }, { "Saying", r.Value } });
            s.Send("loadReview", s.Account.Pid, JsonMapper.ToJson(list.ToArray()));
        }

        // addReview(styles, sn, round, saying): a free barrage while ReviewCount lasts, else 5 ingot;
        // 15 more for each style; 10009 when the ingot is short.
        [Request("addReview")]
        private void AddReviewRequest(Session s, Packet p)
        {
            int styles = p.ReadInt();
            int sn = p.ReadInt();
            int round = p.ReadInt();
            string saying = p.ReadString();
            Account a = s.Account;
            FightLog log;
            if (a == null || !FightLogs.TryGetValue(sn, out log)) return;
            bool free = a.Int("ReviewCount") > 0;
            int price = (free ? 0 : ReviewPrice) + ReviewStylePrice * Math.Max(0, Math.Min(3, styles));
            if (a.Int("Ingot") < price)
            {
                s.Send("addReview", a.Pid, DefineValue.MSG_YUAN_BAO_BU_ZU, saying);
                return;
            }
            AddValue(s, a, "Ingot", -price);
            if (free)
            {
                a.Player["ReviewCount"] = a.Int("ReviewCount") - 1;
                s.Send("valReviewCount", a.Pid, a.Int("ReviewCount"));
            }
            log.Reviews.Add(new KeyValuePair<int, string>(round, saying));
            s.Send("addReview", a.Pid, 0, saying);
        }

        // ---------------------------------------------------------------- fame hall

        // The famous, most fame points first: the first ten of the contest ranking (the hall's Rank
        // button shows it) who have climbed in the contest, chosen anew at each refreshFamous (propCron 30,
        // every hour at its minute). One famous has no points yet: he refuses no one (Label_479) until
        // his set has won a challenge.
        IEnumerable<Account> Famous()
        {
            int hour = (RoomClock() - int.Parse(Prop.propCron.Get(DefineValue.Cron_RefreshFamous).Min) * 60) / 3600;
            if (hour != famousHour)
            {
                famousHour = hour;
                famous = Ranking(false).Where(x => x.Int("ContestLevel") > 0 || x.Int("ContestPoint") > 0).Take(FameHallSize).ToList();
            }
            return famous.OrderByDescending(x => x.Int("FamousPointTotal"));
        }

        // A new day (the daily reset, propCron 16) gives the day's challenges; a new week (from Monday)
        // starts this week's points at none.
        void FameDay(Account a)
        {
            int day = DayOf(DateTime.UtcNow);
            if (a.Int("FameDay") != day)
            {
                if ((a.Int("FameDay") + 5) / 7 != (day + 5) / 7)
                {
                    a.Player["FamousPointWeek"] = 0;
                }
                a.Player["FameDay"] = day;
                a.Player["FamousCount"] = FameTries;
            }
        }

        static Dictionary<string, object> FameBaseObject(Account x, bool online)
        {
            return new Dictionary<string, object> { { "name", x.Str("Name") }, { "photo", x.Int("Photo") }, { "pid", x.Pid }, { "online", online ? 1 : 0 } };
        }

        bool FameOnline(Account x)
        {
            lock (sessions)
            {
                return sessions.Any(se => se.Account == x);
            }
        }

        List<FameEntry> QueueOf(int pid)
        {
            List<FameEntry> q;
            if (!FameQueues.TryGetValue(pid, out q))
            {
                q = FameQueues[pid] = new List<FameEntry>();
            }
            return q;
        }

        Dictionary<string, object> FameObject(Account x)
        {
            Dictionary<string, object> o = FameBaseObject(x, FameOnline(x));
            o["pointTotal"] = x.Int("FamousPointTotal");
            o["pointWeek"] = x.Int("FamousPointWeek");
            o["queueNum"] = QueueOf(x.Pid).Count;
            return o;
        }

        // queryFamous (at log-in): the player's tries and fame points.
        [Request("queryFamous")]
        private void QueryFamousRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            FameDay(a);
            s.Send("valFamousCount", a.Pid, a.Int("FamousCount"));
            s.Send("valFamousPointTotal", a.Pid, a.Int("FamousPointTotal"));
            s.Send("valFamousPointWeek", a.Pid, a.Int("FamousPointWeek"));
        }

        [Request("loadFamous")]
        private void LoadFamousRequest(Session s, Packet p)
        {
            if (s.Account == null) return;
            s.Send("loadFamous", s.Account.Pid, JsonMapper.ToJson(Famous().Select(FameObject).ToArray()));
        }

        void SendFameMsg(Session s, Account famous)
        {
            var queue = QueueOf(famous.Pid).Select(e => {
                Dictionary<string, object> o = FameBaseObject(e.Account, FameOnline(e.Account));
                o["place"] = e.Place;
                o["arg"] = new Dictionary<string, object> { { "pay", e.Pay }, { "pid", e.Account.Pid }, { "sn", e.CardSet }, { "xcard", e.Xcard } };
                return o;
            }).ToArray();
            List<int[]> videos;
            FameVideos.TryGetValue(famous.Pid, out videos);
            var fights = (videos ?? new List<int[]>()).Select(v => {
                Account x = State.All.First(acc => acc.Pid == v[1]);
                Dictionary<string, object> o = FameBaseObject(x, FameOnline(x));
                o["fsn"] = v[0];
                o["win"] = v[2];
                o["tm"] = v[3];
                return o;
            }).ToArray();
            Dictionary<string, object> msg = new Dictionary<string, object> { { "anode", FameObject(famous) }, { "queue", queue }, { "fights", fights } };
            s.Send("loadFamousBySn", s.Account.Pid, JsonMapper.ToJson(msg));
        }

        Account FamousByPid(int pid)
        {
            return Famous().FirstOrDefault(x => x.Pid == pid);
        }

        FameEntry QueuedAnywhere(Account a, out int famousPid)
        {
            foreach (KeyValuePair<int, List<FameEntry>> q in FameQueues)
            {
                FameEntry e = q.Value.FirstOrDefault(x => x.Account == a);
                if (e != null)
                {
                    famousPid = q.Key;
                    return e;
                }
            }
            famousPid = 0;
            return null;
        }

        [Request("loadFamousBySn")]
        private void LoadFamousBySnRequest(Session s, Packet p)
        {
            int pid = p.ReadInt();
            Account famous = FamousByPid(pid);
            if (s.Account != null && famous != null)
            {
                SendFameMsg(s, famous);
            }
        }

        // famousSignIn(aid, xcard, set, place): a place in the famous player's queue, 200 coin (place 0)
        // or 50 ingot (place 1).
        [Request("famousSignIn")]
        private void FamousSignInRequest(Session s, Packet p)
        {
            int aid = p.ReadInt();
            int xcard = p.ReadInt();
            int setSn = p.ReadInt();
            int place = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            int queuedAt;
            Account famous = FamousByPid(aid);
            FameDay(a);
            if (famous == null || famous == a || OwnSet(a, setSn) == null || a.Int("FamousCount") <= 0)
            {
                s.Send("famousSignIn", a.Pid, FameNotFamous);
                return;
            }
            if (QueuedAnywhere(a, out queuedAt) != null)
            {
                s.Send("famousSignIn", a.Pid, FameQueued);
                return;
            }
            string field = place == 0 ? "Coin" : "Ingot";
            int price = place == 0 ? FamePlaceCoin : FamePlaceIngot;
            if (a.Int(field) < price)
            {
                s.Send("famousSignIn", a.Pid, place == 0 ? DefineValue.MSG_JIN_BI_BU_ZU : DefineValue.MSG_YUAN_BAO_BU_ZU);
                return;
            }
            AddValue(s, a, field, -price);
            a.Player["FamousCount"] = a.Int("FamousCount") - 1;
            s.Send("valFamousCount", a.Pid, a.Int("FamousCount"));
            QueueOf(aid).Add(new FameEntry { Account = a, Xcard = xcard, CardSet = setSn, Place = place, Pay = price });
            s.Send("famousSignIn", a.Pid, FameOk);
            SendFameMsg(s, famous);
        }

        // famousCancel(pid): leave the queue at that famous player.
        [Request("famousCancel")]
        private void FamousCancelRequest(Session s, Packet p)
        {
            int pid = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            int removed = QueueOf(pid).RemoveAll(e => e.Account == a);
            s.Send("famousCancel", a.Pid, removed > 0 ? FameOk : FameNotFamous);
        }

        // famousCutIn(pid): ahead of the one before in the famous player's queue, paying the ingot of
        // that one's place (FameMain.GetRejectPlacePay); both are told.
        [Request("famousCutIn")]
        private void FamousCutInRequest(Session s, Packet p)
        {
            int pid = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            List<FameEntry> q = QueueOf(pid);
            int i = q.FindIndex(x => x.Account == a);
            if (i <= 0)
            {
                return;
            }
            FameEntry ahead = q[i - 1];
            int price = ahead.Place == 0 ? FameCutInCoinPlace : FameCutInIngotPlace;
            if (a.Int("Ingot") < price)
            {
                return;
            }
            AddValue(s, a, "Ingot", -price);
            q[i - 1] = q[i];
            q[i] = ahead;
            s.Send("famousCutIn", a.Pid, a.Pid, ahead.Account.Pid);
            SendTo(ahead.Account, "famousCutIn", ahead.Account.Pid, a.Pid, ahead.Account.Pid);
        }

        // famousReject(bid): the famous player sends the queued player away (one weekly point).
        [Request("famousReject")]
        private void FamousRejectRequest(Session s, Packet p)
        {
            int bid = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            FameDay(a);
            FameEntry e = QueueOf(a.Pid).FirstOrDefault(x => x.Account.Pid == bid);
            if (e == null || a.Int("FamousPointWeek") <= 0)
            {
                s.Send("famousReject", a.Pid, 0);
                return;
            }
            QueueOf(a.Pid).Remove(e);
            a.Player["FamousPointWeek"] = a.Int("FamousPointWeek") - 1;
            s.Send("valFamousPointWeek", a.Pid, a.Int("FamousPointWeek"));
            s.Send("famousReject", a.Pid, bid);
            SendTo(e.Account, "famousBeReject", bid, a.Pid);
        }

        // famousSetCard(0, famousPid, xcard, set): the set the famous player defends with.
        [Request("famousSetCard")]
        private void FamousSetCardRequest(Session s, Packet p)
        {
            p.ReadInt();
            p.ReadInt();
            int xcard = p.ReadInt();
            int setSn = p.ReadInt();
            if (s.Account == null) return;
            FameSets[s.Account.Pid] = new[] { setSn, xcard };
            s.Send("famousSetCard", s.Account.Pid, OwnSet(s.Account, setSn) == null ? 1 : 0);
        }

        // famousAccept(): the famous player takes the head of the queue: both are told, and the
        // challenger fights the famous player's set (played by the server); the fight becomes a video.
        [Request("famousAccept")]
        private void FamousAcceptRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            List<FameEntry> q = QueueOf(a.Pid);
            int[] defend;
            if (q.Count == 0 || !FameSets.TryGetValue(a.Pid, out defend) || OwnSet(a, defend[0]) == null)
            {
                return;
            }
            FameEntry e = q[0];
            q.RemoveAt(0);
            Session cs;
            lock (sessions)
            {
                cs = sessions.FirstOrDefault(x => x.Account == e.Account);
            }
            CardSetRow own = OwnSet(e.Account, e.CardSet);
            if (cs == null || own == null || Busy(e.Account))
            {
                // no challenger to fight (the client's famousAccept for neither side closes the panels);
                // an online challenger gets the queue he has left
                s.Send("famousAccept", a.Pid, 0, 0);
                if (cs != null) SendFameMsg(cs, a);
                return;
            }
            s.Send("famousAccept", a.Pid, a.Pid, e.Account.Pid);
            cs.Send("famousAccept", e.Account.Pid, a.Pid, e.Account.Pid);
            CardSetRow famousSet = OwnSet(a, defend[0]);
            int fsn = nextFightSn++;
            RecordFight(cs, fsn, e.Account.Pid, ownStatus => {
                List<int[]> videos;
                if (!FameVideos.TryGetValue(a.Pid, out videos))
                {
                    videos = FameVideos[a.Pid] = new List<int[]>();
                }
                videos.Insert(0, new[] { fsn, e.Account.Pid, ownStatus == FightWon ? 1 : 0, RoomClock() });
                // the famous player's wait for the challenge ends with it; the challenger's client
                // gets the queue he has left (FameMgr.CheckIsSignIn)
                SendTo(a, "famousAccept", a.Pid, 0, 0);
                SendFameMsg(cs, a);
                if (ownStatus == FightWon)
                {
                    AddValue(cs, e.Account, "Ingot", FameWinIngot);
                    return;
                }
                FameDay(a);
                a.Player["FamousPointTotal"] = a.Int("FamousPointTotal") + FameWinPoints;
                a.Player["FamousPointWeek"] = a.Int("FamousPointWeek") + FameWinPoints;
                SendTo(a, "valFamousPointTotal", a.Pid, a.Int("FamousPointTotal"));
                SendTo(a, "valFamousPointWeek", a.Pid, a.Int("FamousPointWeek"));
            });
            StartModeFight(cs, e.Account, own, FameMode, a.Pid, a.Pid, a.Str("Name"), a.Int("Level"), a.Int("Photo"),
                famousSet.Cards, famousSet.Name, famousSet.Country);
        }
    
        // ---------------------------------------------------------------- race

        public const int RaceSize = 8;
        public const int RaceYellIngot = 20;
        // roomSignIn2 codes: 1 no valid set, 2 short of the entry fee, 3 coin outside the field's range
        // (Label_445), 4 in a started race
        public const int RaceNoSet = 1;
        public const int RaceShort = 2;
        public const int RaceRange = 3;
        public const int RaceJoined = 4;

        public const int RaceModeId = DefineValue.BattleModeRace;
        // the wait before each round's fights (ms), told as roomFight2's seconds: the wait panel's start
        // animation, and a winner's way back to the race (his victory panel counts 10 s)
        public int RaceWaitMs = 20000;

        public class RaceRow
        {
            public int Id;
            public int Mode;
            public int Start;
            public int Over;
            public List<int> Pids = new List<int>();
            // [fight sn, pid, pid, phase, winner (-1 until over)]: 0-3 the first round (sign-up pairs),
            // 4-5 the second (winners of 0-1, 2-3), 6 the final (RaceMapContainer's rounds)
            public List<int[]> Turns = new List<int[]>();
            // pids by the turns each won, as RaceLog reads the rows (3 the champion); a pid whose reward
            // was taken is negative
            public List<int>[] Places = { new List<int>(), new List<int>(), new List<int>(), new List<int>() };
            // the cards each player attended with (by pid)
            public Dictionary<int, int[]> Cards = new Dictionary<int, int[]>();
        }

        public readonly Dictionary<int, RaceRow> Races = new Dictionary<int, RaceRow>();
        int nextRaceId = 2001;

        static string RaceJson(RaceRow r)
        {
            return JsonMapper.ToJson(RaceObject(r));
        }

        static Dictionary<string, object> RaceObject(RaceRow r)
        {
            return new Dictionary<string, object> {
                { "id", r.Id }, { "mode", r.Mode }, { "pids", r.Pids.ToArray() }, { "state", r.Over > 0 ? 2 : r.Start > 0 ? 1 : 0 },
                { "start", r.Start }, { "over", r.Over }, { "win", r.Places[3].Count > 0 ? Math.Abs(r.Places[3][0]) : 0 },
                { "turns", r.Turns.ToArray() }, { "reward", r.Over > 0 ? r.Places.Select(l => l.ToArray()).ToArray() : new int[0][] },
            };
        }

        RaceRow RaceOf(Account a)
        {
            return Races.Values.FirstOrDefault(r => r.Over == 0 && r.Pids.Contains(a.Pid));
        }

        // roomSignIn2(mode, xcard, set): the field's fee paid, the player waits in its open race; a
        // full race starts (roomStart2 to each). One back (restarted) in that field's waiting race is told its id.
        [Request("roomSignIn2")]
        private void RoomSignIn2Request(Session s, Packet p)
        {
            int mode = p.ReadInt();
            p.ReadInt();
            int setSn = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            RaceData field = Prop.propRoom2.Get(mode);
            RaceRow waiting = RaceOf(a);
            if (waiting != null && waiting.Start == 0 && waiting.Mode == mode)
            {
                s.Send("roomSignIn2", a.Pid, 0, waiting.Id);
                return;
            }
            int code = 0;
            int coin = a.Int("Coin");
            if (field == null || OwnSet(a, setSn) == null)
            {
                code = RaceNoSet;
            }
            else if (RaceOf(a) != null)
            {
                code = RaceJoined;
            }
            else if (coin < field.Range[0] || coin >= field.Range[1])
            {
                code = RaceRange;
            }
            else if (coin < field.Entry)
            {
                code = RaceShort;
            }
            if (code != 0)
            {
                s.Send("roomSignIn2", a.Pid, code, 0);
                return;
            }
            AddValue(s, a, "Coin", -field.Entry);
            RaceRow race = Races.Values.FirstOrDefault(r => r.Mode == mode && r.Start == 0);
            if (race == null)
            {
                race = new RaceRow { Id = nextRaceId++, Mode = mode };
                Races[race.Id] = race;
            }
            race.Pids.Add(a.Pid);
            race.Cards[a.Pid] = OwnSet(a, setSn).Cards.ToArray();
            RaceSets[a] = setSn;
            s.Send("roomSignIn2", a.Pid, 0, race.Id);
            if (race.Pids.Count == RaceSize)
            {
                race.Start = RoomClock();
                foreach (int pid in race.Pids)
                {
                    Account x = State.All.First(acc => acc.Pid == pid);
                    SendTo(x, "roomStart2", pid, race.Id);
                }
                for (int k = 0; k < RaceSize - 1; ++k)
                {
                    race.Turns.Add(new[] { 0, 0, 0, TurnWaiting, -1 });
                }
                for (int k = 0; k < RaceSize / 2; ++k)
                {
                    RaceTurn(race, k, race.Pids[2 * k], race.Pids[2 * k + 1]);
                }
            }
        }

        void RaceUpdate(RaceRow race)
        {
            foreach (int pid in race.Pids)
            {
                SendTo(State.All.First(acc => acc.Pid == pid), "roomUpdate", pid, RaceJson(race));
            }
        }

        // Turn idx of the race: the first of the pair plays it against the other's set (the set each
        // signed in with), recorded; the winners of two neighbouring turns meet in the next round.
        void RaceTurn(RaceRow race, int idx, int aPid, int bPid)
        {
            Account a = State.All.First(acc => acc.Pid == aPid);
            Account b = State.All.First(acc => acc.Pid == bPid);
            int[] turn = { nextFightSn++, aPid, bPid, TurnFighting, -1 };
            race.Turns[idx] = turn;
            SendTo(a, "roomFight2", aPid, bPid, RaceWaitMs / 1000);
            SendTo(b, "roomFight2", bPid, aPid, RaceWaitMs / 1000);
            RaceUpdate(race);
            AfterPairWait(() => RaceFight(race, turn, a, b), RaceWaitMs);
        }

        // The turn's fight, once the wait is over: one not on line or in another fight loses it.
        void RaceFight(RaceRow race, int[] turn, Account a, Account b)
        {
            int aPid = a.Pid;
            int bPid = b.Pid;
            Session sa;
            lock (sessions)
            {
                sa = sessions.FirstOrDefault(x => x.Account == a);
            }
            CardSetRow own = OwnSet(a, RaceSets[a]);
            CardSetRow opp = OwnSet(b, RaceSets[b]);
            if (sa == null || Busy(a))
            {
                RaceTurnOver(race, turn, bPid, aPid);
                return;
            }
            RecordFight(sa, turn[0], aPid, ownStatus => {
                if (ownStatus == FightWon) RaceTurnOver(race, turn, aPid, bPid);
                else RaceTurnOver(race, turn, bPid, aPid);
            });
            StartModeFight(sa, a, own, RaceModeId, race.Id, bPid, b.Str("Name"), b.Int("Level"), b.Int("Photo"), opp.Cards, opp.Name, opp.Country);
        }

        void RaceTurnOver(RaceRow race, int[] turn, int winner, int loser)
        {
            turn[3] = TurnOver;
            turn[4] = winner;
            int idx = race.Turns.IndexOf(turn);
            race.Places[idx < 4 ? 0 : idx < 6 ? 1 : 2].Add(loser);
            if (idx == 6)
            {
                race.Places[3].Add(winner);
                race.Over = RoomClock();
            }
            RaceUpdate(race);
            if (idx < 6 && race.Turns[idx ^ 1][3] == TurnOver)
            {
                RaceTurn(race, 4 + idx / 2, race.Turns[idx & ~1][4], race.Turns[idx | 1][4]);
            }
        }

        // the set each player attends a race with
        public readonly Dictionary<Account, int> RaceSets = new Dictionary<Account, int>();

        // getRoomReward2(id): the reward of the player's place in a race over, once.
        [Request("getRoomReward2")]
        private void GetRoomReward2Request(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            RaceRow r;
            if (a == null || !Races.TryGetValue(id, out r) || r.Over == 0) return;
            for (int place = 0; place < r.Places.Length; ++place)
            {
                int i = r.Places[place].IndexOf(a.Pid);
                if (i < 0) continue;
                r.Places[place][i] = -a.Pid;
                RaceData field = Prop.propRoom2.Get(r.Mode);
                StageDataReward reward = new[] { field.Reward0, field.Reward1, field.Reward2, field.Reward3 }[place];
                AddValue(s, a, "Coin", reward.Coin);
                AddValue(s, a, "Ingot", reward.Ingot);
                s.Send("getRoomReward2", a.Pid, id);
                s.Send("roomUpdate", a.Pid, RaceJson(r));
                return;
            }
        }

        // roomCancel2(id): out of a race not started, the fee back.
        [Request("roomCancel2")]
        private void RoomCancel2Request(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            RaceRow r;
            if (!Races.TryGetValue(id, out r) || r.Start > 0 || !r.Pids.Remove(a.Pid))
            {
                s.Send("roomCancel2", a.Pid, 1);
                return;
            }
            AddValue(s, a, "Coin", Prop.propRoom2.Get(r.Mode).Entry);
            r.Cards.Remove(a.Pid);
            if (r.Pids.Count == 0)
            {
                Races.Remove(id);
            }
            s.Send("roomCancel2", a.Pid, 0);
        }

        // getCardSetByRoom2(id): the cards each player of a started race attended with.
        [Request("getCardSetByRoom2")]
        private void GetCardSetByRoom2Request(Session s, Packet p)
        {
            int id = p.ReadInt();
            RaceRow r;
            if (s.Account == null) return;
            var sets = Races.TryGetValue(id, out r) && r.Start > 0
                ? r.Cards.Select(c => new Dictionary<string, object> { { "Pid", c.Key }, { "Cards", c.Value } }).ToArray()
                : new Dictionary<string, object>[0];
            s.Send("getCardSetByRoom2", s.Account.Pid, JsonMapper.ToJson(sets));
        }

        // roomLoadBySn2(id): the race; one over before the player came back is gone ("[]").
        [Request("roomLoadBySn2")]
        private void RoomLoadBySn2Request(Session s, Packet p)
        {
            int id = p.ReadInt();
            if (s.Account == null) return;
            RaceRow r;
            s.Send("roomLoadBySn2", s.Account.Pid, Races.TryGetValue(id, out r) && (r.Over == 0 || r.Over > s.Opened) ? RaceJson(r) : "[]");
        }

        [Request("roomLoad2")]
        private void RoomLoad2Request(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            List<RaceRow> list = Races.Values.Where(r => r.Start > 0 && !r.Pids.Contains(a.Pid)).ToList();
            if (list.Count > 0)
            {
                s.Send("roomLoad2", a.Pid, JsonMapper.ToJson(list.Select(RaceObject).ToArray()));
            }
            s.Send("roomLoad2", a.Pid, "[]");
        }

        [Request("roomLoadSelf2")]
        private void RoomLoadSelf2Request(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            List<RaceRow> list = Races.Values.Where(r => r.Pids.Contains(a.Pid)).ToList();
            if (list.Count > 0)
            {
                s.Send("roomLoadSelf2", a.Pid, JsonMapper.ToJson(list.Select(RaceObject).ToArray()));
            }
            s.Send("roomLoadSelf2", a.Pid, "[]");
        }

        // roomYell(mode): 20 ingot; every player on line hears the call.
        [Request("roomYell")]
        private void RoomYellRequest(Session s, Packet p)
        {
            int mode = p.ReadInt();
            Account a = s.Account;
            if (a == null || a.Int("Ingot") < RaceYellIngot) return;
            AddValue(s, a, "Ingot", -RaceYellIngot);
            List<Session> all;
            lock (sessions)
            {
                all = sessions.Where(x => x.Account != null).ToList();
            }
            foreach (Session x in all)
            {
                x.Send("roomYell", x.Account.Pid, a.Str("Name"), mode);
            }
        }

        // roomInviteFriend(pid, mode): the friend is asked to join that field's race.
        [Request("roomInviteFriend")]
        private void RoomInviteFriendRequest(Session s, Packet p)
        {
            int pid = p.ReadInt();
            int mode = p.ReadInt();
            Account a = s.Account;
            Account friend = State.All.FirstOrDefault(x => x.Pid == pid);
            if (a == null || friend == null) return;
            SendTo(friend, "roomInviteFriend", pid, mode, a.Pid);
        }

        // roomAckInvite(result, pid): the inviter hears the answer.
        [Request("roomAckInvite")]
        private void RoomAckInviteRequest(Session s, Packet p)
        {
            int result = p.ReadInt();
            int pid = p.ReadInt();
            Account a = s.Account;
            Account inviter = State.All.FirstOrDefault(x => x.Pid == pid);
            if (a == null || inviter == null) return;
            SendTo(inviter, "roomAckInvite", pid, result, a.Pid);
        }
    }
}
