// Stand-in for the game server: the country mines. Each player has at most one mine per country
// (1-4), worked with a card set and a leader card in a mode of propMineral (id = mode*10 + hours:
// gold 1-3 pays coin, iron 11-13 pays iron), from its start for the row's hours on the server's
// clock. Requests: mineLoadSelf, mineLog, mineAction, mineChangeCard, mineSpeed, mineSpeedAll,
// mineFinish, mineReap, mineLoadOther, mineLoad, mineQueryXcard, mineRape (a fight through the
// battle area's fight), mineDefReward and minePowerBuy. Prices come from propMineral, propVip and
// propAnyTime; the amounts the client's code names (search 5 coin, look 3 coin, a raid 2 mine power,
// mine power up to 30) are its own.
//
// What a mine yields (the client's MineContainer and TreasureShowPanel show the same): speed =
// OperatorOfSpeed1 + card set score / OperatorOfSpeed2 an hour, times the speed-up rate, for the
// row's hours less 0.8 hour for each raid it lost. A raider who wins takes one hour's yield (the
// mine's speed, as MineVictoryPanel shows it).
using System;
using System.Collections.Generic;
using System.Linq;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const int MineCountries = 4;
        // battle mode of a mine raid (Battle.ModeId 6)
        public const int MineMode = DefineValue.BattleModeMine;
        // mine power: a new player's, the cap (DefenseRecordPanel, CountryMineMgr.CheckGrabNew),
        // a raid's cost and the highest a purchase is sold at (GrabTreasurePanel, OwnMinePower)
        public const int StartMinePower = 10;
        public const int MinePowerMax = DefineValue.MaxMinePower;
        public const int RaidMinePower = 2;
        public const int MinePowerBuyBelow = 20;
        // mine power a purchase gives, and a defence record's reward (one flies to the purse)
        public const int MinePowerBought = 10;
        public const int DefenceRewardPower = 1;
        // coin of a search past the free ones (SpoliateMineContainer) and of a look at the owner's
        // leader card (GrabTreasurePanel)
        public const int MineSearchCoin = 5;
        public const int MineLookCoin = 3;
        // a found mine is held for the one who found it this long (the client counts its minutes)
        public const int MineLockSeconds = 600;
        // hours of yield a lost raid takes from the mine (CountryMine.Income)
        public const float RaidLossHours = 0.8f;
        // mineSpeed modes
        public const int SpeedByCoin = 0;
        public const int SpeedByIngot = 1;
        // Another player's leader card is named to others by owner pid * this + its number (the
        // numbers are per player and would clash with the viewer's own leader cards).
        public const int OtherXcardBase = 100;

        // One mine, with the fields of the client's CountryMine.
        public class MineRow
        {
            public int Sn;
            public int Pid;
            public int Country;
            public int Mode;
            public int Xcard;
            public int CardSet;
            public int Speed;
            public double SpeedRate = 1.0;
            public int TmStart;
            public int TmEnd;
            public int TmProtect;
            public int TmLock;
            public int TmLockBy;
            public int TmReap;
            public int AttackCount;
            public int Query;
        }

        // One raid on a player's mine, with the fields of the client's CountryMineLogData: Aid the
        // owner, Bid/Bname the raider, Win 0 held / 1 lost, Count what was lost.
        public class MineLogRow
        {
            public int Sn;
            public int Minsn;
            public int Aid;
            public int Country;
            public int Mode;
            public int Count;
            public int Bid;
            public string Bname = string.Empty;
            public int TmAtk;
            public int Win;
            public int TmReward;
        }

        public class MineAccount
        {
            public readonly SortedDictionary<int, MineRow> Mines = new SortedDictionary<int, MineRow>();   // by country
            public readonly List<MineLogRow> Logs = new List<MineLogRow>();
            public int RaidSn;   // the mine this player is raiding now (its fight is on)
        }

        public readonly Dictionary<Account, MineAccount> MineAccounts = new Dictionary<Account, MineAccount>();
        private int nextMineSn = 1;
        private int nextMineLogSn = 1;

        public static int MineNow()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // The player's mines, made with the player's starting mine power on first use.
        public MineAccount MinesOf(Account a)
        {
            MineAccount m;
            if (!MineAccounts.TryGetValue(a, out m))
            {
                m = new MineAccount();
                MineAccounts[a] = m;
                SetDefault(a, "MinePower", StartMinePower);
            }
            return m;
        }

        public MineRow FindMine(int sn, out Account owner)
        {
            foreach (KeyValuePair<Account, MineAccount> e in MineAccounts)
            {
                foreach (MineRow m in e.Value.Mines.Values)
                {
                    if (m.Sn == sn)
                    {
                        owner = e.Key;
                        return m;
                    }
                }
            }
            owner = null;
            return null;
        }

        MineRow OwnMine(Account a, int sn)
        {
            return MinesOf(a).Mines.Values.FirstOrDefault(m => m.Sn == sn);
        }

        // Moves the account's mines that many seconds into the past (their time passes at once).
        public void AgeMines(Account a, int seconds)
        {
            foreach (MineRow m in MinesOf(a).Mines.Values)
            {
                m.TmStart -= seconds;
                m.TmEnd -= seconds;
            }
        }

        static bool MineRunning(MineRow m, int now)
        {
            return now >= m.TmStart && now <= m.TmEnd;
        }

        // The card set's score as the client's CardSet.GetScore counts it.
        static int MineCardScore(IEnumerable<int> cards)
        {
            int score = 0;
            foreach (int id in cards)
            {
                CardData d = Prop.propCard.Get(id);
                if (d == null)
                {
                    continue;
                }
                score += d.Args.Color == 8 ? 3 * d.Args.Cost : Math.Min(d.Args.Color - 1, 4) * d.Args.Cost;
            }
            return score;
        }

        static int MineSpeedOf(MineralDate row, IEnumerable<int> cards)
        {
            return row.OperatorOfSpeed1 + MineCardScore(cards) / row.OperatorOfSpeed2;
        }

        static int MineIncome(MineRow m)
        {
            MineralDate row = Prop.propMineral.Get(m.Mode);
            return Math.Max(0, (int)(m.Speed * m.SpeedRate * (row.Hour - m.AttackCount * RaidLossHours)));
        }

        // Gold mines pay coin, iron mines iron.
        static string MinePurse(MineRow m)
        {
            return Prop.propMineral.Get(m.Mode).Mode == 0 ? "Coin" : "Iron";
        }

        // Ingot to finish a mine now: a minute or part of one left costs one (CountryMine.FinshPay).
        public static int MineFinishPay(MineRow m, int now)
        {
            int left = Math.Max(0, m.TmEnd - now);
            return left / 60 + (left % 60 > 0 ? 1 : 0);
        }

        static Dictionary<string, object> MineJson(MineRow m, int xcard)
        {
            return new Dictionary<string, object> {
                { "Sn", m.Sn }, { "Pid", m.Pid }, { "Country", m.Country }, { "Mode", m.Mode }, { "Xcard", xcard },
                { "Speed", m.Speed }, { "SpeedRate", m.SpeedRate }, { "TmStart", m.TmStart }, { "TmEnd", m.TmEnd },
                { "TmProtect", m.TmProtect }, { "TmLock", m.TmLock }, { "TmLockBy", m.TmLockBy }, { "TmReap", m.TmReap },
                { "AttackCount", m.AttackCount }, { "Query", m.Query }, { "CardSet", m.CardSet } };
        }

        // Another player's mine as a raider sees it.
        static string OtherMinesJson(MineRow m)
        {
            if (m == null)
            {
                return NoMines;
            }
            return JsonMapper.ToJson(new List<Dictionary<string, object>> { MineJson(m, m.Pid * OtherXcardBase + m.Xcard) });
        }

        const string NoMines = "[]";

        static string MineLogsJson(IEnumerable<MineLogRow> logs)
        {
            return JsonMapper.ToJson(logs.Select(l => new Dictionary<string, object> {
                { "Sn", l.Sn }, { "Minsn", l.Minsn }, { "Aid", l.Aid }, { "Country", l.Country }, { "Mode", l.Mode },
                { "Count", l.Count }, { "Bid", l.Bid }, { "Bname", l.Bname }, { "TmAtk", l.TmAtk }, { "Win", l.Win },
                { "TmReward", l.TmReward }, { "IsGetReward", l.TmReward > 0 } }).ToList());
        }

        // ---------- own mines ----------

        [Request("mineLoadSelf")]
        private void MineLoadSelf(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            MineAccount ma = MinesOf(a);
            s.Send("valueInt", a.Pid, "MinePower", a.Int("MinePower"));
            s.Send("mineLoadSelf", a.Pid, JsonMapper.ToJson(ma.Mines.Values.Select(m => MineJson(m, m.Xcard)).ToList()));
        }

        [Request("mineLog")]
        private void MineLog(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            s.Send("mineLog", a.Pid, MineLogsJson(MinesOf(a).Logs));
        }

        // Starts a mine of the player; null when the request is not valid.
        public MineRow StartMine(Account a, int country, int modeId, int xcard, int cardSetSn)
        {
            EnsureTables();
            MineAccount ma = MinesOf(a);
            MineralDate row = Prop.propMineral.Get(modeId);
            CardStock st = StockOf(a);
            CardSetRow set;
            if (country < 1 || country > MineCountries || ma.Mines.ContainsKey(country) || row == null
                || !st.LeaderCards.ContainsKey(xcard) || !st.CardSets.TryGetValue(cardSetSn, out set) || set.Cards.Count == 0)
            {
                return null;
            }
            int now = MineNow();
            MineRow m = new MineRow {
                Sn = nextMineSn++, Pid = a.Pid, Country = country, Mode = modeId, Xcard = xcard, CardSet = cardSetSn,
                Speed = MineSpeedOf(row, set.Cards), TmStart = now, TmEnd = now + (int)(row.Hour * 3600) };
            ma.Mines[country] = m;
            return m;
        }

        // mineAction(country, mode*10+hours, xcard, set)
        [Request("mineAction")]
        private void MineAction(Session s, Packet p)
        {
            int country = p.ReadInt();
            int mode = p.ReadInt();
            int xcard = p.ReadInt();
            int set = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MineRow m = StartMine(a, country, mode, xcard, set);
            if (m != null)
            {
                s.Send("mineAction", a.Pid, JsonMapper.ToJson(MineJson(m, m.Xcard)));
                // a mine worked counts for the daily task of mode 6 (propTask "Miner": "Work a mine once.")
                CountTask(a, MineMode, m.Country);
            }
        }

        // mineChangeCard(sn, xcard, set): the mine goes on with another leader card or card set (a set
        // of the mine's country, as the client offers them).
        [Request("mineChangeCard")]
        private void MineChangeCard(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int xcard = p.ReadInt();
            int setSn = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MineRow m = OwnMine(a, sn);
            CardStock st = StockOf(a);
            CardSetRow set;
            if (m == null || !st.LeaderCards.ContainsKey(xcard) || !st.CardSets.TryGetValue(setSn, out set) || set.Cards.Count == 0
                || set.Country != m.Country)
            {
                return;
            }
            m.Xcard = xcard;
            m.CardSet = setSn;
            m.Speed = MineSpeedOf(Prop.propMineral.Get(m.Mode), set.Cards);
            s.Send("mineChangeCard", a.Pid, m.Sn, m.Xcard, m.CardSet, m.Speed);
        }

        // The speed-up's price and purse; false when the mine cannot be sped up.
        static bool SpeedPrice(MineRow m, int mode, int now, out int price, out string purse, out double rate)
        {
            MineralDate row = Prop.propMineral.Get(m.Mode);
            price = mode == SpeedByCoin ? row.SpeedUpByCoin : row.SpeedUpByIngot;
            purse = mode == SpeedByCoin ? "Coin" : "Ingot";
            // in tenths, as mineSpeed carries it
            rate = Math.Round((mode == SpeedByCoin ? row.SpeedUpByCoinRate : row.SpeedUpByIngotRate) * 10) / 10;
            return (mode == SpeedByCoin || mode == SpeedByIngot) && MineRunning(m, now) && m.SpeedRate <= 1.0;
        }

        // mineSpeed(sn, mode): coin or ingot for a higher yield (rate sent in tenths).
        [Request("mineSpeed")]
        private void MineSpeed(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int mode = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MineRow m = OwnMine(a, sn);
            int price;
            string purse;
            double rate;
            if (m == null || !SpeedPrice(m, mode, MineNow(), out price, out purse, out rate) || a.Int(purse) < price)
            {
                return;
            }
            SetValue(s, a, purse, a.Int(purse) - price);
            m.SpeedRate = rate;
            s.Send("mineSpeed", a.Pid, m.Sn, (int)Math.Round(rate * 10));
        }

        // mineSpeedAll(mode): every running mine not sped up yet, for the sum of their prices.
        [Request("mineSpeedAll")]
        private void MineSpeedAll(Session s, Packet p)
        {
            int mode = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            int now = MineNow();
            List<MineRow> sped = new List<MineRow>();
            int total = 0;
            string purse = "Coin";
            double rate = 1.0;
            foreach (MineRow m in MinesOf(a).Mines.Values)
            {
                int price;
                if (SpeedPrice(m, mode, now, out price, out purse, out rate))
                {
                    sped.Add(m);
                    total += price;
                }
            }
            if (sped.Count > 0 && a.Int(purse) >= total)
            {
                SetValue(s, a, purse, a.Int(purse) - total);
                foreach (MineRow m in sped)
                {
                    int price;
                    SpeedPrice(m, mode, now, out price, out purse, out rate);
                    m.SpeedRate = rate;
                    s.Send("mineSpeed", a.Pid, m.Sn, (int)Math.Round(rate * 10));
                }
            }
            s.Send("mineSpeedOver", a.Pid);
        }

        // mineFinish(sn): ends a running mine now, for its minutes left in ingot.
        [Request("mineFinish")]
        private void MineFinish(Session s, Packet p)
        {
            int sn = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MineRow m = OwnMine(a, sn);
            int now = MineNow();
            if (m == null || !MineRunning(m, now))
            {
                return;
            }
            int pay = MineFinishPay(m, now);
            if (a.Int("Ingot") < pay)
            {
                return;
            }
            SetValue(s, a, "Ingot", a.Int("Ingot") - pay);
            m.TmEnd = now;
            s.Send("mineFinish", a.Pid, m.Sn);
        }

        // mineReap(sn): a mine whose time is over pays its yield and is free again.
        [Request("mineReap")]
        private void MineReap(Session s, Packet p)
        {
            int sn = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MineRow m = OwnMine(a, sn);
            if (m == null || MineNow() < m.TmEnd)
            {
                return;
            }
            string purse = MinePurse(m);
            SetValue(s, a, purse, a.Int(purse) + MineIncome(m));
            MinesOf(a).Mines.Remove(m.Country);
            s.Send("mineReap", a.Pid, m.Sn);
        }

        // ---------- other players' mines ----------

        // mineLoadOther(): a running mine of another player, held for this one a while; the free
        // searches of the player's VIP level, then MineSearchCoin each.
        [Request("mineLoadOther")]
        private void MineLoadOther(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            VipData vip = Prop.propVip.Get(a.Int("VipLevel"));
            int free = vip == null ? 0 : vip.FreeMineQueryNum;
            int searched = a.Int("MineQueryNum");
            if (searched >= free)
            {
                if (a.Int("Coin") < MineSearchCoin)
                {
                    return;
                }
                SetValue(s, a, "Coin", a.Int("Coin") - MineSearchCoin);
            }
            SetValue(s, a, "MineQueryNum", searched + 1);

            int now = MineNow();
            MineRow found = null;
            MineRow before = null;
            Account owner;
            if (a.Int("MineQuery") != 0)
            {
                before = FindMine(a.Int("MineQuery"), out owner);
            }
            foreach (KeyValuePair<Account, MineAccount> e in MineAccounts.OrderBy(e => e.Key.Pid))
            {
                if (e.Key == a)
                {
                    continue;
                }
                foreach (MineRow m in e.Value.Mines.Values)
                {
                    bool unlocked = m.TmLock <= now || m.TmLockBy == a.Pid;
                    if (MineRunning(m, now) && unlocked && (found == null || found == before))
                    {
                        found = m;
                    }
                }
            }
            if (before != null && before.TmLockBy == a.Pid)
            {
                before.TmLock = 0;
                before.TmLockBy = 0;
            }
            if (found != null)
            {
                found.TmLock = now + MineLockSeconds;
                found.TmLockBy = a.Pid;
                if (found != before)
                {
                    found.Query = 0;
                }
            }
            SetValue(s, a, "MineQuery", found == null ? 0 : found.Sn);
            s.Send("mineLoadOther", a.Pid, OtherMinesJson(found));
        }

        // The mine this player found and still holds, or null.
        MineRow HeldMine(Account a, out Account owner)
        {
            owner = null;
            int sn = a.Int("MineQuery");
            MineRow m = sn == 0 ? null : FindMine(sn, out owner);
            if (m == null || m.TmLockBy != a.Pid || m.TmLock <= MineNow())
            {
                return null;
            }
            return m;
        }

        // mineLoad(sn): the mine this player found before, if still held for it.
        [Request("mineLoad")]
        private void MineLoad(Session s, Packet p)
        {
            p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            Account owner;
            s.Send("mineLoad", a.Pid, OtherMinesJson(HeldMine(a, out owner)));
        }

        // mineQueryXcard(): the found mine's leader card, for MineLookCoin (free once looked at).
        [Request("mineQueryXcard")]
        private void MineQueryXcard(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            Account owner;
            MineRow m = HeldMine(a, out owner);
            LeaderCardRow card;
            if (m == null || !StockOf(owner).LeaderCards.TryGetValue(m.Xcard, out card))
            {
                return;
            }
            if (m.Query != a.Pid)
            {
                if (a.Int("Coin") < MineLookCoin)
                {
                    return;
                }
                SetValue(s, a, "Coin", a.Int("Coin") - MineLookCoin);
                m.Query = a.Pid;
            }
            LeaderCardRow shown = new LeaderCardRow {
                Id = m.Pid * OtherXcardBase + m.Xcard, Hp = card.Hp, Sex = card.Sex, Mode = card.Mode, Icon = card.Icon, Name = card.Name, Genius = card.Genius };
            s.Send("mineQueryXcard", a.Pid, LeaderCardRowJson(shown));
        }

        // mineRape(sn, xcard): a raid on the found mine for RaidMinePower, fought with the raider's
        // card set of the mine's country (else its first) against the mine's card set.
        [Request("mineRape")]
        private void MineRape(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int xcard = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            Account owner;
            MineRow m = HeldMine(a, out owner);
            CardStock st = StockOf(a);
            if (m == null || m.Sn != sn || !MineRunning(m, MineNow()) || a.Int("MinePower") < RaidMinePower || !st.LeaderCards.ContainsKey(xcard))
            {
                return;
            }
            CardSetRow own = st.CardSets.Values.FirstOrDefault(c => c.Country == m.Country && c.Cards.Count > 0)
                ?? st.CardSets.Values.FirstOrDefault(c => c.Cards.Count > 0);
            CardSetRow opp;
            if (own == null || !StockOf(owner).CardSets.TryGetValue(m.CardSet, out opp))
            {
                return;
            }
            SetValue(s, a, "MinePower", a.Int("MinePower") - RaidMinePower);
            MinesOf(a).RaidSn = m.Sn;

            SoloFight f = new SoloFight { Account = a };
            f.Own.Pid = a.Pid;
            f.Own.Deck.AddRange(own.Cards);
            f.Own.Info = new PlayerInfo {
                Pid = a.Pid, Name = a.Str("Name"), Photo = a.Int("Photo"), Level = a.Int("Level"),
                CardSetName = own.Name, CardSetCountry = own.Country, CardSetCost = Cost(own.Cards), CardSetSn = own.Sn };
            f.Opp.Pid = owner.Pid;
            f.Opp.Deck.AddRange(opp.Cards);
            f.Opp.Info = new PlayerInfo {
                Pid = owner.Pid, Name = owner.Str("Name"), Photo = owner.Int("Photo"), Level = owner.Int("Level"),
                CardSetName = opp.Name, CardSetCountry = opp.Country, CardSetCost = Cost(opp.Cards), CardSetSn = opp.Sn };
            Fights[a] = f;

            s.Send("enterBattle", a.Pid, f.Opp.Pid, MineMode, m.Country);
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

        // The end of a fight (called by the battle area): a raid's spoils and the owner's record.
        partial void MineFightOver(Session s, SoloFight f, int ownStatus);

        partial void MineFightOver(Session s, SoloFight f, int ownStatus)
        {
            Account a = f.Account;
            MineAccount ma;
            if (!MineAccounts.TryGetValue(a, out ma) || ma.RaidSn == 0)
            {
                return;
            }
            Account owner;
            MineRow m = FindMine(ma.RaidSn, out owner);
            ma.RaidSn = 0;
            if (m == null)
            {
                return;
            }
            bool won = ownStatus == FightWon;
            MineLogRow log = new MineLogRow {
                Sn = nextMineLogSn++, Minsn = m.Sn, Aid = owner.Pid, Country = m.Country, Mode = m.Mode,
                Bid = a.Pid, Bname = a.Str("Name"), TmAtk = MineNow(), Win = won ? 1 : 0, Count = won ? m.Speed : 0 };
            MinesOf(owner).Logs.Add(log);
            if (won)
            {
                m.AttackCount++;
                string purse = MinePurse(m);
                SetValue(s, a, purse, a.Int(purse) + m.Speed);
            }
            m.TmLock = 0;
            m.TmLockBy = 0;
        }

        // mineDefReward(logSn): a defence record's mine power, once, up to the cap.
        [Request("mineDefReward")]
        private void MineDefReward(Session s, Packet p)
        {
            int logSn = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MineLogRow log = MinesOf(a).Logs.FirstOrDefault(l => l.Sn == logSn);
            if (log == null || log.TmReward > 0 || a.Int("MinePower") >= MinePowerMax)
            {
                return;
            }
            log.TmReward = MineNow();
            SetValue(s, a, "MinePower", Math.Min(MinePowerMax, a.Int("MinePower") + DefenceRewardPower));
        }

        // minePowerBuy(): MinePowerBought mine power for the ingot of the day's next purchase
        // (propAnyTime.BuyMinePower; -1: no more).
        [Request("minePowerBuy")]
        private void MinePowerBuy(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            EnsureTables();
            MinesOf(a);
            int n = a.Int("MinePowerBuy") + 1;
            AnyTimeData row = Prop.propAnyTime.Get(n);
            if (row == null || row.BuyMinePower < 0 || a.Int("MinePower") >= MinePowerBuyBelow || a.Int("Ingot") < row.BuyMinePower)
            {
                return;
            }
            SetValue(s, a, "Ingot", a.Int("Ingot") - row.BuyMinePower);
            SetValue(s, a, "MinePowerBuy", n);
            SetValue(s, a, "MinePower", Math.Min(MinePowerMax, a.Int("MinePower") + MinePowerBought));
        }
    }
}
