// Stand-in for the game server: the social area. Friends, friend requests and chat (loadFriend,
// inviteFriend, ackInviteFriend, delFriend, say), mails (loadMail, readMail, fetchMailReward,
// delMail), the player profile (chgName, chgPhoto, buyPhoto, buyShowCard, chgShowCard,
// qryOtherInfo), recruit codes (recruit, recruitConfirm) and the contest ranking
// (loadRankContest(New), getSelfRankContest(New), getRankGift(New)). State is kept per account here;
// the player's own fields (Name, Photo, Photos, Ingot, ShowCard...) in Account.Player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // inviteFriend reply codes (Client.inviteFriend).
        public const int InviteSent = 0;
        public const int InviteSelf = 1;
        public const int InviteNotFound = 2;
        public const int InviteAgain = 3;
        public const int InviteAlreadyFriend = 4;
        public const int InviteListFull = 5;

        // ackInviteFriend answers (NetProtocol.FriendInvite).
        public const int FriendAgree = (int)NetProtocol.FriendInvite.AGREE;

        // A friend list holds at most this many friends (FriendInfoMgr.CheckAddFriend).
        public const int MaxFriends = DefineValue.MaxFriendCount;

        // sayAck codes: 0 delivered, 1 the friend is off line.
        public const int SayDelivered = 0;
        public const int SayOffline = 1;

        // readMail / fetchMailReward / delMail codes.
        public const int MailOk = 0;
        public const int MailInvalid = 1;
        public const int MailFetched = 2;
        public const int MailExpired = 3;

        // chgName: 600 ingot (CharacterInfoPanel), 1 name taken.
        public const int RenameCost = 600;
        public const int RenameTaken = 1;

        // getRankGift(New) codes: 1 taken already, 2 no reward for this place (or not a new player).
        public const int RankGiftOk = 0;
        public const int RankGiftTaken = 1;
        public const int RankGiftNone = 2;

        // The new-player ladder counts accounts younger than this (PlayerData.CheckNovice).
        public static readonly TimeSpan NoviceAge = TimeSpan.FromDays(7);

        public class Mail
        {
            public int Sn { get; set; }
            public string Title { get; set; }
            public string Content { get; set; }
            public string Reward { get; set; }
            public int SendTm { get; set; }
            public int ReadTm { get; set; }
            public int FetchTm { get; set; }
            public int Deadline { get; set; }
        }

        private class SocialAccount
        {
            public readonly List<int> Friends = new List<int>();
            public readonly Dictionary<int, string> Requests = new Dictionary<int, string>();   // from pid -> name
            public readonly List<Mail> Mails = new List<Mail>();
            public bool Welcomed;
            public bool RankGiftTaken;
            public bool RankGiftNewTaken;
        }

        private readonly Dictionary<Account, SocialAccount> social = new Dictionary<Account, SocialAccount>();
        private int nextMailSn = 1;

        // The mail each new player finds in the mailbox.
        public string WelcomeTitle = "Welcome";
        public string WelcomeContent = "Welcome to the game. Here is a gift to start with.";
        public string WelcomeReward = "{\"Coin\":200,\"Ingot\":20}";

        private SocialAccount SocialOf(Account a)
        {
            SocialAccount s;
            if (!social.TryGetValue(a, out s))
            {
                s = new SocialAccount();
                social[a] = s;
            }
            if (!s.Welcomed)
            {
                s.Welcomed = true;
                AddMail(s, WelcomeTitle, WelcomeContent, WelcomeReward);
            }
            return s;
        }

        private static int SocialNow()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private Account FindByPid(int pid)
        {
            return State.All.FirstOrDefault(a => a.Pid == pid);
        }

        private bool Online(Account a)
        {
            return LoggedIn().Any(s => s.Account == a);
        }

        // ---------- friends and chat ----------

        private Dictionary<string, object> FriendRow(Account a)
        {
            return new Dictionary<string, object>
            {
                { "Pid", a.Pid }, { "Name", a.Str("Name") }, { "Photo", a.Int("Photo") },
                { "ContestLevel", a.Int("ContestLevel") }, { "ContestPoint", a.Int("ContestPoint") },
                { "ContestCount", a.Int("ContestCount") }, { "ContestCountWin", a.Int("ContestCountWin") },
                { "Online", Online(a) ? 1 : 0 }, { "Fighting", 0 },
            };
        }

        // The friend list, then the requests that wait for an answer.
        [Request("loadFriend")]
        private void LoadFriend(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            SocialAccount me = SocialOf(a);
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (int pid in me.Friends)
            {
                Account f = FindByPid(pid);
                if (f != null)
                {
                    rows.Add(FriendRow(f));
                }
            }
            s.Send("loadFriend", a.Pid, JsonMapper.ToJson(rows));
            foreach (KeyValuePair<int, string> r in me.Requests)
            {
                s.Send("beInvited", a.Pid, r.Value, r.Key);
            }
        }

        // inviteFriend(name, pid): by pid when pid is not 0, otherwise by name.
        [Request("inviteFriend")]
        private void InviteFriend(Session s, Packet p)
        {
            string name = p.ReadString();
            int pid = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Account to = pid != 0 ? FindByPid(pid) : State.FindByPlayerName(name);
            if (to == null || string.IsNullOrEmpty(to.Str("Name")))
            {
                s.Send("inviteFriend", a.Pid, name ?? string.Empty, InviteNotFound);
                return;
            }
            string toName = to.Str("Name");
            SocialAccount me = SocialOf(a);
            SocialAccount other = SocialOf(to);
            int code;
            if (to == a)
            {
                code = InviteSelf;
            }
            else if (me.Friends.Contains(to.Pid))
            {
                code = InviteAlreadyFriend;
            }
            else if (me.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends)
            {
                code = InviteListFull;
            }
            else if (other.Requests.ContainsKey(a.Pid))
            {
                code = InviteAgain;
            }
            else
            {
                code = InviteSent;
                other.Requests[a.Pid] = a.Str("Name");
                SendTo(to, "beInvited", to.Pid, a.Str("Name"), a.Pid);
            }
            s.Send("inviteFriend", a.Pid, toName, code);
        }

        // ackInviteFriend(pid, answer): agreeing makes both friends, each told with addFriend.
        [Request("ackInviteFriend")]
        private void AckInviteFriend(Session s, Packet p)
        {
            int pid = p.ReadInt();
            int answer = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            SocialAccount me = SocialOf(a);
            if (!me.Requests.Remove(pid))
            {
                return;
            }
            Account from = FindByPid(pid);
            if (from == null || answer != FriendAgree)
            {
                return;
            }
            SocialAccount other = SocialOf(from);
            if (me.Friends.Contains(pid))
            {
                return;
            }
            if (me.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends)
            {
                SendTo(from, "inviteFriend", from.Pid, a.Str("Name"), InviteListFull);
                return;
            }
            me.Friends.Add(pid);
            other.Friends.Add(a.Pid);
            other.Requests.Remove(a.Pid);
            s.Send("addFriend", a.Pid, JsonMapper.ToJson(FriendRow(from)));
            SendTo(from, "addFriend", from.Pid, JsonMapper.ToJson(FriendRow(a)));
        }

        // delFriend(pid): both lists lose each other.
        [Request("delFriend")]
        private void DelFriend(Session s, Packet p)
        {
            int pid = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            SocialAccount me = SocialOf(a);
            if (!me.Friends.Remove(pid))
            {
                return;
            }
            s.Send("delFriend", a.Pid, pid);
            Account other = FindByPid(pid);
            if (other != null && SocialOf(other).Friends.Remove(a.Pid))
            {
                SendTo(other, "delFriend", other.Pid, a.Pid);
            }
        }

        // say(pid, tm, text): to a friend, or to the league room opponent (roomReady's "[ROOM_READY]"),
        // on line; the sender gets sayAck.
        [Request("say")]
        private void Say(Session s, Packet p)
        {
            int pid = p.ReadInt();
            int tm = p.ReadInt();
            string text = p.ReadString();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Account to = FindByPid(pid);
            if (to == null || !(SocialOf(a).Friends.Contains(pid) || RoomOpponents(a.Pid, pid)) || !Online(to))
            {
                s.Send("sayAck", a.Pid, tm, SayOffline);
                return;
            }
            SendTo(to, "say", to.Pid, a.Pid, tm, text);
            s.Send("sayAck", a.Pid, tm, SayDelivered);
        }

        // ---------- mail ----------

        private Mail AddMail(SocialAccount box, string title, string content, string reward)
        {
            Mail m = new Mail { Sn = nextMailSn++, Title = title, Content = content, Reward = reward ?? string.Empty, SendTm = SocialNow() };
            box.Mails.Add(m);
            return m;
        }

        // A mail from the server (reward: a JSON EmailReward, or empty); the player on line is sent the box.
        public Mail SendMail(Account a, string title, string content, string reward = null)
        {
            SocialAccount box = SocialOf(a);
            Mail m = AddMail(box, title, content, reward);
            SendTo(a, "loadMail", a.Pid, JsonMapper.ToJson(box.Mails.ToArray()));
            return m;
        }

        public IList<Mail> MailsOf(Account a)
        {
            return SocialOf(a).Mails;
        }

        [Request("loadMail")]
        private void LoadMail(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            s.Send("loadMail", a.Pid, JsonMapper.ToJson(SocialOf(a).Mails.ToArray()));
        }

        private Mail MailOf(Account a, int sn)
        {
            return SocialOf(a).Mails.FirstOrDefault(m => m.Sn == sn);
        }

        private static bool Expired(Mail m)
        {
            return m.Deadline > 0 && m.Deadline < SocialNow();
        }

        [Request("readMail")]
        private void ReadMail(Session s, Packet p)
        {
            int sn = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Mail m = MailOf(a, sn);
            if (m == null)
            {
                s.Send("readMail", a.Pid, sn, MailInvalid);
                return;
            }
            if (m.ReadTm == 0)
            {
                m.ReadTm = SocialNow();
            }
            s.Send("readMail", a.Pid, sn, MailOk);
        }

        // The reward of a mail, credited once.
        [Request("fetchMailReward")]
        private void FetchMailReward(Session s, Packet p)
        {
            int sn = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Mail m = MailOf(a, sn);
            if (m == null || string.IsNullOrEmpty(m.Reward))
            {
                s.Send("fetchMailReward", a.Pid, sn, MailInvalid);
                return;
            }
            if (m.FetchTm > 0)
            {
                s.Send("fetchMailReward", a.Pid, sn, MailFetched);
                return;
            }
            if (Expired(m))
            {
                s.Send("fetchMailReward", a.Pid, sn, MailExpired);
                return;
            }
            EmailReward r = JsonMapper.ToObject<EmailReward>(m.Reward);
            m.FetchTm = SocialNow();
            if (m.ReadTm == 0)
            {
                m.ReadTm = m.FetchTm;
            }
            AddHomeValue(s, a, "Coin", r.Coin);
            AddHomeValue(s, a, "Ingot", r.Ingot);
            AddHomeValue(s, a, "SkillPoint", r.SkillPoint);
            AddHomeValue(s, a, "BlackDiamond", r.BlackDiamond);
            s.Send("fetchMailReward", a.Pid, sn, MailOk);
        }

        [Request("delMail")]
        private void DelMail(Session s, Packet p)
        {
            int sn = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Mail m = MailOf(a, sn);
            if (m == null)
            {
                s.Send("delMail", a.Pid, sn, MailInvalid);
                return;
            }
            SocialOf(a).Mails.Remove(m);
            s.Send("delMail", a.Pid, sn, MailOk);
        }

        // ---------- profile ----------

        [Request("chgName")]
        private void ChgName(Session s, Packet p)
        {
            string name = (p.ReadString() ?? string.Empty).Trim();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            Account holder = State.FindByPlayerName(name);
            if (name.Length == 0 || (holder != null && holder != a) || a.Int("Ingot") < RenameCost)
            {
                s.Send("chgName", a.Pid, RenameTaken, name);
                return;
            }
            a.Player["Name"] = name;
            AddHomeValue(s, a, "Ingot", -RenameCost);
            s.Send("chgName", a.Pid, 0, name);
        }

        private static List<int> IntList(string json)
        {
            return string.IsNullOrEmpty(json) ? new List<int>() : new List<int>(JsonMapper.ToObject<int[]>(json));
        }

        // chgPhoto(art): to a portrait the player has.
        [Request("chgPhoto")]
        private void ChgPhoto(Session s, Packet p)
        {
            int art = p.ReadInt();
            Account a = s.Account;
            if (a == null || !IntList(a.Str("Photos")).Contains(art))
            {
                return;
            }
            a.Player["Photo"] = art;
            s.Send("valPhoto", a.Pid, art);
        }

        // buyPhoto(art): the portrait's price in coin or ingot (propPortrait).
        [Request("buyPhoto")]
        private void BuyPhoto(Session s, Packet p)
        {
            int art = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            PortraitData portrait = Prop.propPortrait.Get(art);
            List<int> photos = IntList(a.Str("Photos"));
            if (portrait == null || photos.Contains(art))
            {
                return;
            }
            int coin = portrait.Price == null ? 0 : portrait.Price.Coin;
            int ingot = portrait.Price == null ? 0 : portrait.Price.Ingot;
            if (a.Int("Coin") < coin || a.Int("Ingot") < ingot)
            {
                return;
            }
            AddHomeValue(s, a, "Coin", -coin);
            AddHomeValue(s, a, "Ingot", -ingot);
            photos.Add(art);
            a.Player["Photos"] = JsonMapper.ToJson(photos);
            s.Send("buyPhoto", a.Pid, art, a.Str("Photos"));
        }

        // buyShowCard: the next show-card slot, for its ingot (DefineValue.ShowCardSlotCost).
        [Request("buyShowCard")]
        private void BuyShowCard(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            int slots = ShowCardNum(a);
            int[] costs = DefineValue.ShowCardSlotCost;
            if (slots >= costs.Length || a.Int("Ingot") < costs[slots])
            {
                return;
            }
            AddHomeValue(s, a, "Ingot", -costs[slots]);
            a.Player["ShowCardNum"] = slots + 1;
            s.Send("valShowCardNum", a.Pid, slots + 1);
        }

        private static int ShowCardNum(Account a)
        {
            return a.Player.ContainsKey("ShowCardNum") ? a.Int("ShowCardNum") : 1;
        }

        // chgShowCard(json int[]): the cards on show, at most one per slot.
        [Request("chgShowCard")]
        private void ChgShowCard(Session s, Packet p)
        {
            string json = p.ReadString();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            List<int> cards = IntList(json);
            if (cards.Count > ShowCardNum(a))
            {
                cards = cards.GetRange(0, ShowCardNum(a));
            }
            a.Player["ShowCard"] = JsonMapper.ToJson(cards);
            s.Send("chgShowCard", a.Pid, a.Str("ShowCard"));
        }

        // qryOtherInfo(pid): another player's show cards (and card colours).
        [Request("qryOtherInfo")]
        private void QryOtherInfo(Session s, Packet p)
        {
            int pid = p.ReadInt();
            Account a = s.Account;
            Account other = FindByPid(pid);
            if (a == null || other == null)
            {
                return;
            }
            int[] colors = new int[DefineValue.CardMaxColor];   // owned copies per colour, at most the set limit, as CharacterInfoPanel counts its own
            foreach (KeyValuePair<int, int> c in StockOf(other).Cards)
            {
                CardData d = Prop.propCard.Get(c.Key);
                if (d != null && !d.IsHide() && d.ShowColor())
                {
                    colors[d.Args.Color] += Math.Min(d.Count, c.Value);
                }
            }
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "Colors", colors },
                { "ShowCard", IntList(other.Str("ShowCard")).ToArray() },
                { "ShowCardNum", ShowCardNum(other) },
            };
            s.Send("ackOtherInfo", a.Pid, pid, JsonMapper.ToJson(info));
        }

        // ---------- recruit ----------

        // recruit(code): the code is the recruiter's pid in hex (RecruitShare). A good code records the
        // recruiter and asks the recruiter to confirm; a bad one answers 0.
        [Request("recruit")]
        private void Recruit(Session s, Packet p)
        {
            string code = (p.ReadString() ?? string.Empty).Trim();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            if (a.Int("Recruiter") != 0)
            {
                s.Send("recruit", a.Pid, a.Int("Recruiter"));
                return;
            }
            int pid;
            Account recruiter = null;
            if (int.TryParse(code, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid))
            {
                recruiter = FindByPid(pid);
            }
            if (recruiter == null || recruiter == a)
            {
                s.Send("recruit", a.Pid, 0);
                return;
            }
            a.Player["Recruiter"] = recruiter.Pid;
            s.Send("recruit", a.Pid, recruiter.Pid);
            SendTo(recruiter, "recruitConfirm", recruiter.Pid, a.Pid, a.Str("Name"));
        }

        // recruitConfirm(bid): the recruiter confirms the recruit; both recruit achievements advance.
        [Request("recruitConfirm")]
        private void RecruitConfirm(Session s, Packet p)
        {
            int bid = p.ReadInt();
            Account a = s.Account;
            Account recruit = FindByPid(bid);
            if (a == null || recruit == null || recruit.Int("Recruiter") != a.Pid || recruit.Int("RecruitConfirmed") != 0)
            {
                return;
            }
            recruit.Player["RecruitConfirmed"] = 1;
            AddAche(a, RecruiterAche, 1);
            AddAche(recruit, RecruitedAche, 1);
        }

        // The recruit achievements (propAchievement rows of the recruit list): a recruit confirmed, and
        // joined through a recruiter. Their rewards are taken with getAcheByNum.
        public const int RecruiterAche = 3001;
        public const int RecruitedAche = 3002;

        // ---------- contest ranking ----------

        private bool Novice(Account a)
        {
            DateTimeOffset created = DateTimeOffset.FromUnixTimeSeconds(a.Int("CreateTime"));
            return DateTimeOffset.UtcNow - created <= NoviceAge;
        }

        // Players with a name, by contest points (then level, then pid); new: the novices only.
        private List<Account> Ranking(bool novices)
        {
            return State.All
                .Where(a => !string.IsNullOrEmpty(a.Str("Name")) && (!novices || Novice(a)))
                .OrderByDescending(a => a.Int("ContestPoint"))
                .ThenByDescending(a => a.Int("ContestLevel"))
                .ThenBy(a => a.Pid)
                .ToList();
        }

        private Dictionary<string, object> RankRow(Account a, int rank, bool taken)
        {
            return new Dictionary<string, object>
            {
                { "Pid", a.Pid }, { "Rank", rank }, { "Name", a.Str("Name") }, { "Photo", a.Int("Photo") },
                { "ContestLevel", a.Int("ContestLevel") }, { "ContestPoint", a.Int("ContestPoint") },
                { "ContestCount", a.Int("ContestCount") }, { "ContestCountWin", a.Int("ContestCountWin") },
                { "FetchTm", taken ? SocialNow() : 0 },
            };
        }

        private string RankList(bool novices)
        {
            List<Account> ranking = Ranking(novices);
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int i = 0; i < ranking.Count; ++i)
            {
                if (RankGift(novices, i + 1))
                {
                    SocialAccount sa = SocialOf(ranking[i]);
                    rows.Add(RankRow(ranking[i], i + 1, novices ? sa.RankGiftNewTaken : sa.RankGiftTaken));
                }
            }
            return JsonMapper.ToJson(rows);
        }

        private static bool RankGift(bool novices, int rank)
        {
            return novices ? Prop.GetRankGiftNew(rank) != null : Prop.GetRankGift(rank) != null;
        }

        // The player's own row (and none when not ranked).
        private string SelfRank(Account a, bool novices)
        {
            int rank = Ranking(novices).IndexOf(a) + 1;
            if (rank == 0)
            {
                return NoRows;
            }
            SocialAccount sa = SocialOf(a);
            return JsonMapper.ToJson(new[] { RankRow(a, rank, novices ? sa.RankGiftNewTaken : sa.RankGiftTaken) });
        }

        [Request("loadRankContest")]
        private void LoadRankContest(Session s, Packet p)
        {
            if (s.Account != null)
            {
                s.Send("loadRankContest", s.Account.Pid, RankList(false));
            }
        }

        [Request("loadRankContestNew")]
        private void LoadRankContestNew(Session s, Packet p)
        {
            if (s.Account != null)
            {
                s.Send("loadRankContestNew", s.Account.Pid, RankList(true));
            }
        }

        [Request("getSelfRankContest")]
        private void GetSelfRankContest(Session s, Packet p)
        {
            if (s.Account != null)
            {
                s.Send("getSelfRankContest", s.Account.Pid, SelfRank(s.Account, false));
            }
        }

        [Request("getSelfRankContestNew")]
        private void GetSelfRankContestNew(Session s, Packet p)
        {
            if (s.Account != null)
            {
                s.Send("getSelfRankContestNew", s.Account.Pid, SelfRank(s.Account, true));
            }
        }

        [Request("getRankGift")]
        private void GetRankGift(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            SocialAccount sa = SocialOf(a);
            RankGiftData gift = Prop.GetRankGift(Ranking(false).IndexOf(a) + 1);
            if (sa.RankGiftTaken)
            {
                s.Send("getRankGift", a.Pid, RankGiftTaken);
                return;
            }
            if (gift == null || gift.Reward == null)
            {
                s.Send("getRankGift", a.Pid, RankGiftNone);
                return;
            }
            sa.RankGiftTaken = true;
            AddHomeValue(s, a, "Coin", gift.Reward.Coin);
            AddHomeValue(s, a, "Ingot", gift.Reward.Ingot);
            AddHomeValue(s, a, "SkillPoint", gift.Reward.SkillPoint);
            AddHomeValue(s, a, "BlackDiamond", gift.Reward.BlackDiamond);
            s.Send("getRankGift", a.Pid, RankGiftOk);
        }

        [Request("getRankGiftNew")]
        private void GetRankGiftNew(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            SocialAccount sa = SocialOf(a);
            RankGiftDataNew gift = Novice(a) ? Prop.GetRankGiftNew(Ranking(true).IndexOf(a) + 1) : null;
            if (sa.RankGiftNewTaken)
            {
                s.Send("getRankGiftNew", a.Pid, RankGiftTaken);
                return;
            }
            if (gift == null || gift.Reward == null)
            {
                s.Send("getRankGiftNew", a.Pid, RankGiftNone);
                return;
            }
            sa.RankGiftNewTaken = true;
            AddHomeValue(s, a, "Coin", gift.Reward.Coin);
            AddHomeValue(s, a, "Ingot", gift.Reward.Ingot);
            AddHomeValue(s, a, "SkillPoint", gift.Reward.SkillPoint);
            AddHomeValue(s, a, "BlackDiamond", gift.Reward.BlackDiamond);
            s.Send("getRankGiftNew", a.Pid, RankGiftOk);
        }
    }
}
