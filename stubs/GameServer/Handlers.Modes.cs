// Stand-in for the game server, fight modes area: the PVP arena (match, nomatch, the treasure box
// openBox), the contest ladder (signIn mode 3, addContestLock, getContestGift), the friend challenge
// (queryFriendMatch, ackFriendQuery, friendMatch, cancelFriendMatch), the drill grounds (buyTrain,
// signIn mode 5, fastTrain) and the train minigame (training). The fights are the battle area's
// (SoloFight, played by its rule); this file starts them with the mode's opponent and pays the
// mode's rewards when the battle area ends them (ModesFightOver).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // Battle.ModeId of the fights
        public const int PvpMode = DefineValue.BattleModePVP;
        public const int FriendMode = DefineValue.BattleModeFriend;
        public const int ContestMode = DefineValue.BattleModeContest;
        public const int DrillMode = DefineValue.BattleModeDrill;
        // signIn codes
        public const int SignInOk = 0;
        public const int SignInInvalid = 1;
        public const int SignInNoCardSet = 2;
        // ackQueryFriendMatch codes
        public const int ChallengeAgree = 0;
        public const int ChallengeRefuse = 1;
        public const int ChallengeOffline = 3;
        public const int ChallengeBusy = 4;
        // gems a treasure box takes (TreasureBox shines at 5)
        public const int BoxStones = 5;
        // coin a training costs (TrainMain asks for more than this)
        public const int TrainCost = 200;
        // soul a training pays by its result (lose, draw, win; no table of the game names it): TrainMain
        // counts the win's in at 0.1 s a soul and the lose's and draw's in 0.3 and 0.5 s
        public static readonly int[] TrainSoul = { 3, 5, 10 };

        // The time the arena takes to pair a waiting player with a stand-in opponent, and a friend
        // fight to start once both have chosen (ms; Timeout.Infinite: only when PairNow is called).
        public int PairWaitMs = 5000;

        public class ModeFight
        {
            public int Mode;
            public int Field;           // match site, contest level, drill id, friend pid
            public int CardSet;
            public Session Session;
        }

        // Players waiting for their match, and the mode of each player's fight.
        public readonly Dictionary<Account, ModeFight> Waiting = new Dictionary<Account, ModeFight>();
        public readonly Dictionary<Account, ModeFight> ModeFights = new Dictionary<Account, ModeFight>();
        // friend challenges asked (challenger -> friend) and friends who accepted (friend -> challenger)
        public readonly Dictionary<Account, Account> FriendQueries = new Dictionary<Account, Account>();
        // the last training results (-1, 0, 1) sent
        public readonly Dictionary<Account, int> TrainResults = new Dictionary<Account, int>();
        // fights that start when the wait is over, each with its timer
        readonly Dictionary<Action, System.Threading.Timer> pairings = new Dictionary<Action, System.Threading.Timer>();
        readonly Dictionary<Account, Random> modeRolls = new Dictionary<Account, Random>();

        partial void ModesFightOver(Session s, SoloFight f, int ownStatus);
        partial void BuyBlackCardGoods(Session s, Account a, int id);
        // buyGoods type of the black-card shop (BlackCardGoodsContainer.shopType)
        public const int GoodsBlackCard = DefineValue.ShopBlackCard;

        Random RollsOf(Account a)
        {
            Random r;
            if (!modeRolls.TryGetValue(a, out r))
            {
                r = modeRolls[a] = new Random(a.Pid);
            }
            return r;
        }

        static int Digit(int value, int country)
        {
            return value / (int)Math.Pow(10, country - 1) % 10;
        }

        static int WithDigit(int value, int country, int digit)
        {
            int unit = (int)Math.Pow(10, country - 1);
            return value - Digit(value, country) * unit + Math.Max(0, Math.Min(9, digit)) * unit;
        }

        void SetModeValue(Session s, Account a, string field, int value)
        {
            SetValue(s, a, field, value);
            FieldAche(a, field);
        }

        CardSetRow OwnSet(Account a, int sn)
        {
            CardSetRow set;
            return StockOf(a).CardSets.TryGetValue(sn, out set) && set.Cards.Count > 0 ? set : null;
        }

        bool Busy(Account a)
        {
            return Waiting.ContainsKey(a) || Fights.ContainsKey(a);
        }

        // The fight of the player's card set against a side the server plays (a table's set or
        // another player's), as the battle area starts its fights.
        void StartModeFight(Session s, Account a, CardSetRow own, int mode, int field, int oppPid, string oppName, int oppLevel, int oppPhoto, IList<int> oppCards, string oppSetName, int oppCountry)
        {
            SoloFight f = new SoloFight { Account = a };
            f.Own.Pid = a.Pid;
            f.Own.Deck.AddRange(own.Cards);
            f.Own.Info = new PlayerInfo {
                Pid = a.Pid, Name = a.Str("Name"), Photo = a.Int("Photo"), Level = a.Int("Level"),
                CardSetName = own.Name, CardSetCountry = own.Country, CardSetCost = Cost(own.Cards), CardSetSn = own.Sn };
            f.Opp.Pid = oppPid;
            f.Opp.Deck.AddRange(oppCards);
            f.Opp.Info = new PlayerInfo {
                Pid = oppPid, Name = oppName, Photo = oppPhoto, Level = oppLevel,
                CardSetName = oppSetName, CardSetCountry = oppCountry, CardSetCost = Cost(oppCards) };
            Fights[a] = f;
            ModeFights[a] = new ModeFight { Mode = mode, Field = field, CardSet = own.Sn, Session = s };

            // a player matched from a wait leaves it (signOut closes Home's match wait panel)
            if (mode == PvpMode || mode == ContestMode || mode == FriendMode || mode == LeagueMode)
            {
                s.Send("signOut", a.Pid, 0);
            }
            // contest, friend and league fights are fought on a match site's field (BattleField and
            // the defeat panels read propMatch for them): the first site's
            s.Send("enterBattle", a.Pid, f.Opp.Pid, mode, mode == ContestMode || mode == FriendMode || mode == LeagueMode ? 1 : field);
            s.Send("playerInfo", a.Pid, InfoJson(f.Own.Info));
            s.Send("enemyInfo", a.Pid, InfoJson(f.Opp.Info));
            s.Send("FightStart", a.Pid, f.Own.Deck.Count, f.Opp.Deck.Count);
            for (int i = 0; i < FirstHand; ++i)
            {
                DrawCard(s, f, f.Own);
                DrawCard(s, f, f.Opp);
            }
            s.Send("waitSwap", a.Pid);
        }

        // A fight against a table card set (the arena's or the contest's stand-in opponent, a drill).
        void StartTableFight(Session s, Account a, CardSetRow own, int mode, int field, int tableSet, string name)
        {
            CardSetData opp = Prop.propCardSet.Get(tableSet);
            StartModeFight(s, a, own, mode, field, NpcPid, name, a.Int("Level"), 1, opp.Cards, opp.Name, opp.Country);
        }

        // After the wait, the arena or the ladder pairs the player with a stand-in opponent.
        void WaitForMatch(Session s, Account a, int mode, int field, CardSetRow own)
        {
            ModeFight w = new ModeFight { Mode = mode, Field = field, CardSet = own.Sn, Session = s };
            Waiting[a] = w;
            s.Send("signIn", a.Pid, SignInOk, mode);
            AfterPairWait(() => {
                ModeFight still;
                if (!Waiting.TryGetValue(a, out still) || still != w)
                {
                    return;
                }
                Waiting.Remove(a);
                // the opponent plays the starter set of the country after the player's own
                int oppSet = StarterCardSets[own.Country % StarterCardSets.Length];
                string name = mode == PvpMode ? Prop.propMatch.Get(field).Title : Prop.propContest.Get(field).Title;
                StartTableFight(s, a, own, mode, field, oppSet, name);
            }, PairWaitMs);
        }

        // The start runs (under Sync) once ms (PairWaitMs, RaceWaitMs) have passed, or at PairNow.
        void AfterPairWait(Action start, int ms)
        {
            pairings[start] = ms == Timeout.Infinite ? null
                : new System.Threading.Timer(_ => RunPairing(start), null, ms, Timeout.Infinite);
        }

        void RunPairing(Action start)
        {
            lock (Sync)
            {
                System.Threading.Timer timer;
                if (!pairings.TryGetValue(start, out timer))
                {
                    return;
                }
                pairings.Remove(start);
                if (timer != null)
                {
                    timer.Dispose();
                }
                start();
            }
        }

        // Ends every wait now: the waiting players are paired, the friend fights start.
        public void PairNow()
        {
            List<Action> due;
            lock (Sync)
            {
                due = pairings.Keys.ToList();
            }
            foreach (Action start in due)
            {
                RunPairing(start);
            }
        }

        // match(cardSetSn, site, leaderCard): the site's coin is paid, then the wait for a match.
        [Request("match")]
        private void MatchRequest(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int site = p.ReadInt();
            int leader = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            MatchData m = Prop.propMatch.Get(site);
            CardSetRow own = OwnSet(a, sn);
            if (m == null || Busy(a) || a.Int("Coin") < m.CostCoin || (m.CoinLimit != 0 && a.Int("Coin") > m.CoinLimit))
            {
                s.Send("signIn", a.Pid, SignInInvalid, PvpMode);
                return;
            }
            if (own == null)
            {
                s.Send("signIn", a.Pid, SignInNoCardSet, PvpMode);
                return;
            }
            SignedInWith(s, sn, leader);
            SetModeValue(s, a, "Coin", a.Int("Coin") - m.CostCoin);
            WaitForMatch(s, a, PvpMode, site, own);
        }

        // nomatch(): leaves the wait (an arena's coin is given back).
        [Request("nomatch")]
        private void NoMatchRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            ModeFight w;
            if (!Waiting.TryGetValue(a, out w))
            {
                s.Send("nomatch", a.Pid, 1);
                return;
            }
            Waiting.Remove(a);
            if (w.Mode == PvpMode)
            {
                SetModeValue(s, a, "Coin", a.Int("Coin") + Prop.propMatch.Get(w.Field).CostCoin);
            }
            s.Send("nomatch", a.Pid, 0);
            s.Send("signOut", a.Pid, 0);
        }

        // openBox(): five gems open the box; its reward is one propBox row by rate.
        [Request("openBox")]
        private void OpenBoxRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            if (a.Int("Stone") < BoxStones)
            {
                return;
            }
            List<BoxData> rows = new List<BoxData>();
            for (int id = 1; Prop.propBox.Get(id) != null; ++id)
            {
                rows.Add(Prop.propBox.Get(id));
            }
            int roll = RollsOf(a).Next(rows.Sum(r => r.Rate));
            BoxData box = rows.Last();
            foreach (BoxData r in rows)
            {
                if (roll < r.Rate)
                {
                    box = r;
                    break;
                }
                roll -= r.Rate;
            }
            SetModeValue(s, a, "Stone", a.Int("Stone") - BoxStones);
            if (box.Reward.Coin > 0) SetModeValue(s, a, "Coin", a.Int("Coin") + box.Reward.Coin);
            if (box.Reward.Ingot > 0) SetModeValue(s, a, "Ingot", a.Int("Ingot") + box.Reward.Ingot);
            GiveItem(s, box.Reward.ItemID, box.Reward.ItemCount);
        }

        // signIn(mode, {sn, xcard, tid}): the contest ladder (3) and the drill grounds (5).
        [Request("signIn")]
        private void SignInRequest(Session s, Packet p)
        {
            int mode = p.ReadInt();
            Dictionary<string, int> json = JsonMapper.ToObject<Dictionary<string, int>>(p.ReadString());
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            int sn = json["sn"];
            CardSetRow own = OwnSet(a, sn);
            if (Busy(a))
            {
                s.Send("signIn", a.Pid, SignInInvalid, mode);
                return;
            }
            if (own == null)
            {
                s.Send("signIn", a.Pid, SignInNoCardSet, mode);
                return;
            }
            if (mode == ContestMode)
            {
                SignedInWith(s, sn, json["xcard"]);
                WaitForMatch(s, a, ContestMode, a.Int("ContestLevel"), own);
            }
            else if (mode == DrillMode)
            {
                DrillData d = Prop.propDrill.Get(json.ContainsKey("tid") ? json["tid"] : 0);
                if (d == null || Digit(a.Int("TrainNum"), d.Country) <= 0 || d.Level > Digit(a.Int("TrainLv"), d.Country) + 1 || own.Country != d.Country)
                {
                    s.Send("signIn", a.Pid, SignInInvalid, mode);
                    return;
                }
                SignedInWith(s, sn, json["xcard"]);
                s.Send("signIn", a.Pid, SignInOk, mode);
                StartTableFight(s, a, own, DrillMode, d.Id, d.Cardset, d.Name);
            }
            else
            {
                s.Send("signIn", a.Pid, SignInInvalid, mode);
            }
        }

        // The battle area ends a fight: the mode's rewards.
        partial void ModesFightOver(Session s, SoloFight f, int ownStatus)
        {
            Account a = f.Account;
            ModeFight m;
            if (!ModeFights.TryGetValue(a, out m))
            {
                return;
            }
            ModeFights.Remove(a);
            // the fight, won or lost, counts for the tasks of its mode (propTask: arena, contest, drill, league)
            CountTask(a, m.Mode, f.Own.Info.CardSetCountry);
            bool won = ownStatus == FightWon;
            if (m.Mode == PvpMode && won)
            {
                MatchData site = Prop.propMatch.Get(m.Field);
                AddValue(s, a, "Coin", site.Reward.Coin);
                AddValue(s, a, "Exp", site.Reward.Exp);
                // the most likely number of gems (Rate[i]: the chance of i + 1)
                int gems = Array.IndexOf(site.Rate, site.Rate.Max()) + 1;
                AddValue(s, a, "Stone", gems);
            }
            else if (m.Mode == ContestMode)
            {
                ContestData level = Prop.propContest.Get(a.Int("ContestLevel"));
                int point = a.Int("ContestPoint");
                if (won)
                {
                    point += level.WinExp;
                    if (level.LevelUp > 0 && point >= level.LevelUp)
                    {
                        SetModeValue(s, a, "ContestLevel", a.Int("ContestLevel") + 1);
                        point = 0;
                    }
                }
                else if (a.Int("ContestLevelLock") > 0)
                {
                    // a lock keeps the points of one lost fight
                    SetModeValue(s, a, "ContestLevelLock", a.Int("ContestLevelLock") - 1);
                }
                else
                {
                    point = Math.Max(0, point - level.LoseExp);
                }
                SetModeValue(s, a, "ContestPoint", point);
            }
            else if (m.Mode == DrillMode)
            {
                // the fight took one try, won or lost
                DrillData d = Prop.propDrill.Get(m.Field);
                SetModeValue(s, a, "TrainNum", WithDigit(a.Int("TrainNum"), d.Country, Digit(a.Int("TrainNum"), d.Country) - 1));
                if (won)
                {
                    if (d.Level > Digit(a.Int("TrainLv"), d.Country))
                    {
                        SetModeValue(s, a, "TrainLv", WithDigit(a.Int("TrainLv"), d.Country, d.Level));
                    }
                    // the drill's stars (its achievement keeps the best), as a won fight earns them
                    int stars = f.Stars = WinStars(f);
                    int had = AcheOf(a, d.ChgAche).Num;
                    if (stars > had)
                    {
                        AddAche(a, d.ChgAche, stars - had);
                    }
                    DrillRewards(s, a, d, 1);
                }
            }
        }

        void DrillRewards(Session s, Account a, DrillData d, int times)
        {
            AddValue(s, a, "Coin", d.Reward.Coin * times);
            AddValue(s, a, "Ingot", d.Reward.Ingot * times);
            AddValue(s, a, "SkillPoint", d.Reward.SkillPoint * times);
            GiveItem(s, d.Reward.ItemID, d.Reward.ItemCount * times);
        }

        // addContestLock(): one more lock for the ingot of the day's next purchase
        // (propAnyTime.ContestLvProtect; -1: no more).
        [Request("addContestLock")]
        private void AddContestLockRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            int n = a.Int("BuyContestLockNum") + 1;
            AnyTimeData row = Prop.propAnyTime.Get(n);
            if (row == null || row.ContestLvProtect < 0 || a.Int("Ingot") < row.ContestLvProtect)
            {
                return;
            }
            SetModeValue(s, a, "Ingot", a.Int("Ingot") - row.ContestLvProtect);
            SetModeValue(s, a, "BuyContestLockNum", n);
            SetModeValue(s, a, "ContestLevelLock", a.Int("ContestLevelLock") + 1);
        }

        // getContestGift(): the month's gift of the player's ladder level, once a month.
        [Request("getContestGift")]
        private void GetContestGiftRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            int month = ServerState.ThisMonth();
            if (a.Int("ContestGiftTm") >= month)
            {
                return;
            }
            ContestDataReward r = Prop.propContest.Get(a.Int("ContestLevel")).Reward;
            AddValue(s, a, "Coin", r.Coin);
            AddValue(s, a, "Ingot", r.Ingot);
            AddValue(s, a, "BlackDiamond", r.BlackDiamond);
            GiveItem(s, r.ItemID, r.ItemCount);
            GiveCard(s, r.CardID, r.CardCount);
            SetModeValue(s, a, "ContestGiftTm", month);
        }

        Account OnlineAccount(int pid)
        {
            Account b = State.All.FirstOrDefault(x => x.Pid == pid);
            if (b == null) return null;
            lock (sessions)
            {
                return sessions.Any(x => x.Account == b) ? b : null;
            }
        }

        // queryFriendMatch(pid): the friend is asked (friendQuery), unless offline or busy.
        [Request("queryFriendMatch")]
        private void QueryFriendMatchRequest(Session s, Packet p)
        {
            int pid = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            Account b = OnlineAccount(pid);
            if (b == null)
            {
                s.Send("ackQueryFriendMatch", a.Pid, pid, ChallengeOffline);
                return;
            }
            if (Busy(b) || FriendQueries.ContainsKey(b) || FriendQueries.ContainsValue(b))
            {
                s.Send("ackQueryFriendMatch", a.Pid, pid, ChallengeBusy);
                return;
            }
            FriendQueries[a] = b;
            SendTo(b, "friendQuery", b.Pid, a.Pid);
        }

        // ackFriendQuery(challengerPid, 0 agree / 1 refuse): the challenger hears; on agreement both
        // choose their card sets (friendMatch).
        [Request("ackFriendQuery")]
        private void AckFriendQueryRequest(Session s, Packet p)
        {
            int pid = p.ReadInt();
            int refuse = p.ReadInt();
            Account b = s.Account;
            if (b == null) return;
            Account a = FriendQueries.Keys.FirstOrDefault(x => x.Pid == pid && FriendQueries[x] == b);
            if (a == null) return;
            SendTo(a, "ackQueryFriendMatch", a.Pid, b.Pid, refuse == 0 ? ChallengeAgree : ChallengeRefuse);
            if (refuse != 0)
            {
                FriendQueries.Remove(a);
                return;
            }
            SendTo(a, "friendMatch", a.Pid, b.Pid);
            s.Send("friendMatch", b.Pid, a.Pid);
        }

        // friendMatch({sn, xcard, bid}): a side's card set; when both have chosen, the fight starts
        // for each, against the other's card set (the other side played by the battle area's rule).
        [Request("friendMatch")]
        private void FriendMatchRequest(Session s, Packet p)
        {
            NetProtocol.FriendMatchData json = JsonMapper.ToObject<NetProtocol.FriendMatchData>(p.ReadString());
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            Account b = State.All.FirstOrDefault(x => x.Pid == json.bid);
            bool asked = b != null && ((FriendQueries.ContainsKey(a) && FriendQueries[a] == b) || (FriendQueries.ContainsKey(b) && FriendQueries[b] == a));
            CardSetRow own = OwnSet(a, json.sn);
            if (!asked || own == null || Busy(a))
            {
                s.Send("signIn", a.Pid, own == null ? SignInNoCardSet : SignInInvalid, FriendMode);
                return;
            }
            SignedInWith(s, json.sn, json.xcard);
            Waiting[a] = new ModeFight { Mode = FriendMode, Field = b.Pid, CardSet = own.Sn, Session = s };
            s.Send("signIn", a.Pid, SignInOk, FriendMode);
            ModeFight other;
            if (!Waiting.TryGetValue(b, out other) || other.Mode != FriendMode || other.Field != a.Pid)
            {
                return;
            }
            Waiting.Remove(a);
            Waiting.Remove(b);
            FriendQueries.Remove(a);
            FriendQueries.Remove(b);
            CardSetRow bSet = OwnSet(b, other.CardSet);
            // the fight comes once both are at the match wait
            AfterPairWait(() => {
                StartModeFight(s, a, own, FriendMode, b.Pid, b.Pid, b.Str("Name"), b.Int("Level"), b.Int("Photo"), bSet.Cards, bSet.Name, bSet.Country);
                StartModeFight(other.Session, b, bSet, FriendMode, a.Pid, a.Pid, a.Str("Name"), a.Int("Level"), a.Int("Photo"), own.Cards, own.Name, own.Country);
            }, PairWaitMs);
        }

        // cancelFriendMatch(): the challenge is off for both; the other side hears who called it off.
        [Request("cancelFriendMatch")]
        private void CancelFriendMatchRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            Account b;
            if (!FriendQueries.TryGetValue(a, out b))
            {
                b = FriendQueries.Keys.FirstOrDefault(x => FriendQueries[x] == a);
            }
            if (b == null) return;
            FriendQueries.Remove(a);
            FriendQueries.Remove(b);
            Waiting.Remove(a);
            Waiting.Remove(b);
            SendTo(b, "cancelFriendMatch", b.Pid, a.Pid);
            s.Send("signOut", a.Pid, 0);
            SendTo(b, "signOut", b.Pid, 0);
        }

        // buyTrain(country): one more drill try for the ingot of the day's next purchase
        // (propAnyTime.DrillCostIngot; -1: no more).
        [Request("buyTrain")]
        private void BuyTrainRequest(Session s, Packet p)
        {
            int country = p.ReadInt();
            Account a = s.Account;
            if (a == null || country < 1 || country > 4) return;
            EnsureTables();
            int n = Digit(a.Int("TrainBuy"), country) + 1;
            AnyTimeData row = Prop.propAnyTime.Get(n);
            if (row == null || row.DrillCostIngot < 0 || a.Int("Ingot") < row.DrillCostIngot)
            {
                return;
            }
            SetModeValue(s, a, "Ingot", a.Int("Ingot") - row.DrillCostIngot);
            SetModeValue(s, a, "TrainBuy", WithDigit(a.Int("TrainBuy"), country, n));
            SetModeValue(s, a, "TrainNum", WithDigit(a.Int("TrainNum"), country, Digit(a.Int("TrainNum"), country) + 1));
        }

        // fastTrain(country, level, count): count tries of a drill won with 3 stars, its rewards at once.
        [Request("fastTrain")]
        private void FastTrainRequest(Session s, Packet p)
        {
            int country = p.ReadInt();
            int level = p.ReadInt();
            int count = p.ReadInt();
            Account a = s.Account;
            if (a == null || country < 1 || country > 4) return;
            EnsureTables();
            DrillData d = Prop.propDrill.Get(country * 10 + level);
            int tries = Digit(a.Int("TrainNum"), country);
            if (d == null || count <= 0 || count > tries || level > Digit(a.Int("TrainLv"), country) || AcheOf(a, d.ChgAche).Num < 3)
            {
                return;
            }
            DrillRewards(s, a, d, count);
            SetModeValue(s, a, "TrainNum", WithDigit(a.Int("TrainNum"), country, tries - count));
        }

        // buyGoods(3, id): the contest's black-card shop (propGoodsRank): the card for its black diamonds.
        partial void BuyBlackCardGoods(Session s, Account a, int id)
        {
            GoodsRankData g = Prop.propGoodsRank.Get(id);
            if (g == null || a.Int("BlackDiamond") < g.BlackDiamond)
            {
                s.Send("ackBuyGoods", a.Pid, GoodsBlackCard, id, g == null ? BuyNotOffered : BuyNoMoney);
                return;
            }
            SetModeValue(s, a, "BlackDiamond", a.Int("BlackDiamond") - g.BlackDiamond);
            GiveCard(s, g.Card.Id, g.Card.Num);
            s.Send("buyGoods", a.Pid, GoodsBlackCard, id);
        }

        // training(): the minigame costs TrainCost coin; the troops' clash is a roll (-1, 0, 1) that pays its TrainSoul.
        [Request("training")]
        private void TrainingRequest(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            if (a.Int("Coin") <= TrainCost)
            {
                return;
            }
            SetModeValue(s, a, "Coin", a.Int("Coin") - TrainCost);
            int result = RollsOf(a).Next(3) - 1;
            SetModeValue(s, a, "Soul", a.Int("Soul") + TrainSoul[result + 1]);
            TrainResults[a] = result;
            s.Send("training", a.Pid, result);
        }
    }
}
