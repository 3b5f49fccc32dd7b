// Stand-in for the game server: the player's cards, card sets, items (card packs), soul, iron,
// fragments, make skills and leader cards (xcards), kept per account in memory, with the requests of
// the card screens: card sets (getAllCardSetList, createNewCardSet, saveCardSetData), card recast
// (compose, decompose, decomposeAll), make equip/tips (makeEquip, makeTips, learnSkillEquip,
// learnSkillTips), the bag (getItem, useItemOne, useItemAll) and leader cards (getXcards, makeXcard,
// updXcardMode, learn, buySkillPoint, resetXcard, updXcardName, updXcardIcon). Prices and rules come
// from the config tables (propCard, propAnyTime, propMakeEquip, propMakeTips, propItem, propGenius).
//
// A new player's stock (no table names it): the cards of the four starter card sets (propCardSet
// 1-4), the first of them as card set 1, two Wei packs and a Warlord pack, one leader card, and
// StarterSoul/Iron/Fragment/SkillPoint; it is given at the player's first card request.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const int StarterSoul = 100;
        public const int StarterIron = 50;
        public const int StarterFragment = 20;
        public const int StarterSkillPoint = 3;
        // the starter card sets (one per country) in propCardSet
        public static readonly int[] StarterCardSets = { 1, 2, 3, 4 };
        // item id -> count
        public static readonly int[,] StarterItems = { { 1, 2 }, { 5, 1 } };
        // packs 1-4 hold the cards of one country (Wei, Shu, Wu, Qun); the others any country's
        public const int CountryPacks = 4;
        // the leader cards' template row in propCard; a leader card n is the card -n
        public const int LeaderCardBase = DefineValue.LeaderCardBaseId;
        // buySkillPoint: ingot a point (Client.buySkillPoint shows num * 20)
        public const int SkillPointIngot = DefineValue.GeniusPointCost;
        // saveCardSetData codes: 0 refused, 1 saved
        public const int SaveRefused = 0;
        public const int SaveDone = 1;

        public class CardSetRow
        {
            public int Sn;
            public int Country;
            public string Name = string.Empty;
            public List<int> Cards = new List<int>();
        }

        public class LeaderCardRow
        {
            public int Id;
            public int Hp;
            public int Sex;
            public int Mode;
            public int Icon;
            public string Name = string.Empty;
            public List<int> Genius = new List<int>();
            public int Spent;           // the skill points its genius took (learn)
        }

        // One player's cards and what goes with them.
        public class CardStock
        {
            public readonly SortedDictionary<int, int> Cards = new SortedDictionary<int, int>();
            public readonly SortedDictionary<int, CardSetRow> CardSets = new SortedDictionary<int, CardSetRow>();
            public readonly SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
            public readonly SortedDictionary<int, LeaderCardRow> LeaderCards = new SortedDictionary<int, LeaderCardRow>();
            public Random Rolls;

            public int Num(int cid)
            {
                int n;
                return Cards.TryGetValue(cid, out n) ? n : 0;
            }
        }

        public readonly Dictionary<Account, CardStock> Stocks = new Dictionary<Account, CardStock>();

        // The account's stock, made with the starter stock on first use (the player's starter fields
        // then go to the session asking, if any).
        public CardStock StockOf(Account a, Session s = null)
        {
            CardStock st;
            if (Stocks.TryGetValue(a, out st))
            {
                return st;
            }
            EnsureTables();
            st = new CardStock { Rolls = new Random(a.Pid) };
            foreach (int id in StarterCardSets)
            {
                CardSetData row = Prop.propCardSet.Get(id);
                foreach (int cid in row.Cards)
                {
                    st.Cards[cid] = st.Num(cid) + 1;
                }
            }
            CardSetData first = Prop.propCardSet.Get(StarterCardSets[0]);
            st.CardSets[1] = new CardSetRow { Sn = 1, Country = first.Country, Name = first.Name, Cards = new List<int>(first.Cards) };
            for (int i = 0; i < StarterItems.GetLength(0); ++i)
            {
                st.Items[StarterItems[i, 0]] = StarterItems[i, 1];
            }
            st.LeaderCards[1] = NewLeaderCard(1, a.Str("Name"));
            SetDefault(a, "Soul", StarterSoul);
            SetDefault(a, "Iron", StarterIron);
            SetDefault(a, "Fragment", StarterFragment);
            SetDefault(a, "SkillPoint", StarterSkillPoint);
            // the player's current card set and leader card (PlayerData.CardSet, Xcard): the starter ones
            SetDefault(a, "CardSet", 1);
            SetDefault(a, "Xcard", 1);
            Stocks[a] = st;
            if (s != null)
            {
                foreach (string field in new[] { "Soul", "Iron", "Fragment", "SkillPoint", "CardSet", "Xcard" })
                {
                    s.Send("valueInt", a.Pid, field, a.Int(field));
                }
            }
            return st;
        }

        static void SetDefault(Account a, string field, int value)
        {
            if (!a.Player.ContainsKey(field))
            {
                a.Player[field] = value;
            }
        }

        // Adds cards (num < 0 takes them) and drops from the card sets the copies no longer owned.
        public void AddCards(Account a, int cid, int num)
        {
            CardStock st = StockOf(a);
            int n = Math.Max(0, st.Num(cid) + num);
            if (n == 0)
            {
                st.Cards.Remove(cid);
            }
            else
            {
                st.Cards[cid] = n;
            }
            foreach (CardSetRow set in st.CardSets.Values)
            {
                while (set.Cards.Count(c => c == cid) > n)
                {
                    set.Cards.Remove(cid);
                }
            }
        }

        public void AddItem(Account a, int id, int num)
        {
            CardStock st = StockOf(a);
            int have;
            st.Items.TryGetValue(id, out have);
            st.Items[id] = Math.Max(0, have + num);
        }

        // Sets a player field and sends it (valueInt -> Client.val<field>).
        void SetValue(Session s, string field, int value)
        {
            SetValue(s, s.Account, field, value);
        }

        // The one place a field is set and sent: ingot taken counts on the spending activity first.
        void SetValue(Session s, Account a, string field, int value)
        {
            CountSpent(a, field, value);
            a.Player[field] = value;
            s.Send("valueInt", a.Pid, field, value);
        }

        // A fight signed in with a card set and leader card: they are the player's current ones (the
        // client's pickers and the fail tip's retry take PlayerData.CardSet and Xcard).
        void SignedInWith(Session s, int cardSetSn, int leaderCard)
        {
            if (s.Account.Int("CardSet") != cardSetSn) SetValue(s, "CardSet", cardSetSn);
            if (s.Account.Int("Xcard") != leaderCard) SetValue(s, "Xcard", leaderCard);
        }

        static string CardsJson(IEnumerable<KeyValuePair<int, int>> cards)
        {
            return JsonMapper.ToJson(cards.Select(c => new Dictionary<string, int> { { "Cid", c.Key }, { "Num", c.Value } }).ToList());
        }

        partial void FindCardSet(Account account, int cardSetSn, ref int[] cards)
        {
            CardSetRow set;
            if (StockOf(account).CardSets.TryGetValue(cardSetSn, out set) && set.Country != 0)
            {
                cards = set.Cards.ToArray();
            }
        }

        // ---- cards and card sets -------------------------------------------------------------

        [Request("getAllOpenedCards")]
        private void GetAllOpenedCards(Session s, Packet p)
        {
            if (s.Account == null) return;
            CardStock st = StockOf(s.Account, s);
            s.Send("getAllOpenedCards", s.Account.Pid, 1, CardsJson(st.Cards));
        }

        [Request("getAllCardSetList")]
        private void GetAllCardSetList(Session s, Packet p)
        {
            if (s.Account == null) return;
            s.Send("getAllCardSetList", s.Account.Pid, CardSetsJson(StockOf(s.Account, s)));
        }

        static string CardSetsJson(CardStock st)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (CardSetRow set in st.CardSets.Values)
            {
                list.Add(new Dictionary<string, object> {
                    { "Sn", set.Sn }, { "Country", set.Country }, { "Name", set.Name }, { "Cards", set.Cards.ToArray() } });
            }
            return JsonMapper.ToJson(list);
        }

        // A new card set slot for the ingot price of the next slot (DefineValue.CardSetCreateCost).
        [Request("createNewCardSet")]
        private void CreateNewCardSet(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            CardStock st = StockOf(a);
            int[] costs = DefineValue.CardSetCreateCost;
            int n = st.CardSets.Count;
            if (n >= costs.Length || a.Int("Ingot") < costs[n])
            {
                Log("createNewCardSet refused: slot " + (n + 1));
                return;
            }
            int sn = st.CardSets.Count == 0 ? 1 : st.CardSets.Keys.Max() + 1;
            st.CardSets[sn] = new CardSetRow { Sn = sn };
            SetValue(s, "Ingot", a.Int("Ingot") - costs[n]);
            s.Send("createNewCardSet", a.Pid, sn);
        }

        // saveCardSetData(sn, country, name, cards JSON): country 0 and no name empties the slot.
        // Refused (code 0) for an unknown slot, a card not owned that often or of another country.
        [Request("saveCardSetData")]
        private void SaveCardSetData(Session s, Packet p)
        {
            int sn = p.ReadInt();
            int country = p.ReadInt();
            string name = p.ReadString();
            int[] cards = JsonMapper.ToObject<int[]>(p.ReadString()) ?? new int[0];
            Account a = s.Account;
            if (a == null) return;
            CardStock st = StockOf(a);
            CardSetRow set;
            bool ok = st.CardSets.TryGetValue(sn, out set);
            foreach (IGrouping<int, int> g in cards.GroupBy(c => c))
            {
                CardData d = Prop.propCard.Get(g.Key);
                if (!ok || d == null || g.Count() > st.Num(g.Key) || (d.Args.Country != 0 && d.Args.Country != country))
                {
                    ok = false;
                    break;
                }
            }
            if (!ok)
            {
                s.Send("saveCardSetData", a.Pid, SaveRefused, sn);
                return;
            }
            set.Country = country;
            set.Name = country == 0 ? string.Empty : name;
            set.Cards = country == 0 ? new List<int>() : new List<int>(cards);
            s.Send("saveCardSetData", a.Pid, SaveDone, sn);
        }

        // ---- recast --------------------------------------------------------------------------

        // compose(cid): a person card for the card's soul and coin (propCard compose/composeCostCoin).
        [Request("compose")]
        private void Compose(Session s, Packet p)
        {
            int cid = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            CardData d = Prop.propCard.Get(cid);
            if (d == null || d.IsHide() || d.compose <= 0 || d.Args.Ctype != 1
                || a.Int("Soul") < d.compose || a.Int("Coin") < d.composeCostCoin)
            {
                Log("compose refused: " + cid);
                return;
            }
            AddCards(a, cid, 1);
            SetValue(s, "Soul", a.Int("Soul") - d.compose);
            SetValue(s, "Coin", a.Int("Coin") - d.composeCostCoin);
            s.Send("compose", a.Pid, cid);
        }

        // decompose(cid): one owned copy for its soul, at its coin price.
        [Request("decompose")]
        private void Decompose(Session s, Packet p)
        {
            int cid = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            CardData d = Prop.propCard.Get(cid);
            if (d == null || StockOf(a).Num(cid) <= 0 || d.decomposeCostCoin <= 0 || a.Int("Coin") < d.decomposeCostCoin)
            {
                Log("decompose refused: " + cid);
                return;
            }
            AddCards(a, cid, -1);
            SetValue(s, "Coin", a.Int("Coin") - d.decomposeCostCoin);
            SetValue(s, "Soul", a.Int("Soul") + d.decompose);
            s.Send("decompose", a.Pid, cid);
        }

        // decomposeAll(colours JSON): of each soul card (resType 2) of those colours, the copies above the
        // card's set limit (propCard count), as CardOneClickSelectContainer counts them.
        [Request("decomposeAll")]
        private void DecomposeAll(Session s, Packet p)
        {
            int[] colors = JsonMapper.ToObject<int[]>(p.ReadString()) ?? new int[0];
            Account a = s.Account;
            if (a == null) return;
            CardStock st = StockOf(a);
            int coin = 0, soul = 0;
            List<KeyValuePair<int, int>> taken = new List<KeyValuePair<int, int>>();
            foreach (KeyValuePair<int, int> c in st.Cards)
            {
                CardData d = Prop.propCard.Get(c.Key);
                int extra = d == null ? 0 : c.Value - d.Count;
                if (d == null || d.Count <= 0 || extra <= 0 || d.decompose <= 0 || d.resType != 2 || !colors.Contains(d.Args.Color))
                {
                    continue;
                }
                coin += extra * d.decomposeCostCoin;
                soul += extra * d.decompose;
                taken.Add(new KeyValuePair<int, int>(c.Key, extra));
            }
            if (taken.Count == 0 || a.Int("Coin") < coin)
            {
                Log("decomposeAll refused");
                return;
            }
            foreach (KeyValuePair<int, int> c in taken)
            {
                AddCards(a, c.Key, -c.Value);
            }
            SetValue(s, "Coin", a.Int("Coin") - coin);
            SetValue(s, "Soul", a.Int("Soul") + soul);
            s.Send("decomposeAll", a.Pid);
        }

        // ---- make equip / tips ---------------------------------------------------------------

        static T RowById<T>(ConfigProp<T> table, Func<T, int> id, int value) where T : class
        {
            foreach (DictionaryEntry e in table)
            {
                T row = e.Value as T;
                if (row != null && id(row) == value)
                {
                    return row;
                }
            }
            return null;
        }

        // makeEquip(row id): the row's card for its iron, if the equip skill is high enough.
        [Request("makeEquip")]
        private void MakeEquip(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MakeEquipData row = RowById<MakeEquipData>(Prop.propMakeEquip, r => r.Id, id);
            if (row == null || row.NeedsSkill > a.Int("SkillEquip") || row.NeedsIron > a.Int("Iron"))
            {
                Log("makeEquip refused: " + id);
                return;
            }
            MadeCard(s, "Iron", row.NeedsIron, row.CardID);
            CountActivity(a, MakeEquipActivity, 1);
        }

        // makeTips(row id): the row's card for its fragments, if the tips skill is high enough.
        [Request("makeTips")]
        private void MakeTips(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            MakeTipsData row = RowById<MakeTipsData>(Prop.propMakeTips, r => r.Id, id);
            if (row == null || row.NeedsSkill > a.Int("SkillTips") || row.NeedsFragment > a.Int("Fragment"))
            {
                Log("makeTips refused: " + id);
                return;
            }
            MadeCard(s, "Fragment", row.NeedsFragment, row.CardID);
            CountActivity(a, MakeSupportActivity, 1);
        }

        void MadeCard(Session s, string resource, int cost, int cid)
        {
            Account a = s.Account;
            AddCards(a, cid, 1);
            SetValue(s, resource, a.Int(resource) - cost);
            s.Send("addCard", a.Pid, CardsJson(new[] { new KeyValuePair<int, int>(cid, 1) }));
        }

        // learnSkillEquip / learnSkillTips: the next level for its iron / fragment price (propAnyTime).
        [Request("learnSkillEquip")]
        private void LearnSkillEquip(Session s, Packet p)
        {
            LearnSkill(s, "SkillEquip", "Iron", d => d.UpgradeSkillEquip);
        }

        [Request("learnSkillTips")]
        private void LearnSkillTips(Session s, Packet p)
        {
            LearnSkill(s, "SkillTips", "Fragment", d => d.UpgradeSkillTips);
        }

        void LearnSkill(Session s, string skill, string resource, Func<AnyTimeData, int> price)
        {
            Account a = s.Account;
            if (a == null) return;
            AnyTimeData next = Prop.propAnyTime.Get(a.Int(skill) + 1);
            int cost = next == null ? -1 : price(next);
            if (cost < 0 || a.Int(resource) < cost)
            {
                Log(string.Format("{0} refused", skill));
                return;
            }
            SetValue(s, resource, a.Int(resource) - cost);
            SetValue(s, skill, a.Int(skill) + 1);
        }

        // ---- bag -----------------------------------------------------------------------------

        [Request("getItem")]
        private void GetItem(Session s, Packet p)
        {
            if (s.Account == null) return;
            s.Send("getItem", s.Account.Pid, ItemsJson(StockOf(s.Account, s)));
        }

        static string ItemsJson(CardStock st)
        {
            return JsonMapper.ToJson(st.Items.Where(i => i.Value > 0)
                .Select(i => new Dictionary<string, int> { { "Tid", i.Key }, { "Num", i.Value } }).ToList());
        }

        // useItemOne(id): opens one pack; its cards (propItem Total of them) come by addCard.
        [Request("useItemOne")]
        private void UseItemOne(Session s, Packet p)
        {
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null) return;
            SortedDictionary<int, int> rolled = new SortedDictionary<int, int>();
            if (!OpenPack(s, id, rolled))
            {
                Log("useItemOne refused: " + id);
                return;
            }
            s.Send("addCard", a.Pid, CardsJson(rolled));
        }

        // useItemAll: opens every card pack the player holds; all their cards in one addCard.
        [Request("useItemAll")]
        private void UseItemAll(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            CardStock st = StockOf(a);
            SortedDictionary<int, int> rolled = new SortedDictionary<int, int>();
            foreach (int id in st.Items.Keys.ToList())
            {
                while (OpenPack(s, id, rolled))
                {
                }
            }
            if (rolled.Count > 0)
            {
                s.Send("addCard", a.Pid, CardsJson(rolled));
            }
        }

        bool OpenPack(Session s, int id, SortedDictionary<int, int> rolled)
        {
            Account a = s.Account;
            CardStock st = StockOf(a);
            ItemData item = Prop.propItem.Get(id);
            int have;
            if (item == null || item.Colors == null || !st.Items.TryGetValue(id, out have) || have <= 0)
            {
                return false;
            }
            st.Items[id] = have - 1;
            s.Send("itemNum", a.Pid, id, have - 1);
            for (int i = 0; i < item.Total; ++i)
            {
                int cid = RollCard(st.Rolls, id, item.Colors);
                if (cid != 0)
                {
                    AddCards(a, cid, 1);
                    int n;
                    rolled.TryGetValue(cid, out n);
                    rolled[cid] = n + 1;
                }
            }
            return true;
        }

        // A card of the pack's country (packs 1-4) or any country, its colour drawn by the pack's
        // weights: Hong red (6), Cheng orange (5), Zi purple (4), Lan blue (3), Lv the lower ones.
        static int RollCard(Random rolls, int itemId, ItemDataColors w)
        {
            int[] weights = { w.Hong, w.Cheng, w.Zi, w.Lan, w.Lv };
            int total = weights.Sum();
            int color = 1;
            if (total > 0)
            {
                int r = rolls.Next(total);
                int i = 0;
                while (r >= weights[i])
                {
                    r -= weights[i++];
                }
                color = 6 - i;
            }
            List<int> all = new List<int>();
            List<int> ofColor = new List<int>();
            foreach (DictionaryEntry e in Prop.propCard)
            {
                CardData d = (CardData)e.Value;
                if (d.Id <= 0 || d.IsHide() || d.Args.Country == 0 || (itemId <= CountryPacks && d.Args.Country != itemId))
                {
                    continue;
                }
                all.Add(d.Id);
                if (d.Args.Color == color || (color == 1 && d.Args.Color <= 2))
                {
                    ofColor.Add(d.Id);
                }
            }
            List<int> from = ofColor.Count > 0 ? ofColor : all;
            from.Sort();
            return from.Count == 0 ? 0 : from[rolls.Next(from.Count)];
        }

        // ---- leader cards --------------------------------------------------------------------

        static LeaderCardRow NewLeaderCard(int id, string name)
        {
            CardData t = Prop.propCard.Get(LeaderCardBase);
            LeaderCardRow row = new LeaderCardRow { Id = id, Hp = t.Args.Hp, Sex = t.Args.Sex, Mode = t.Args.Mode, Name = name ?? string.Empty };
            row.Genius.Add(RootGenius());
            return row;
        }

        // The base genius node every leader card has and a reset keeps: the first with no prerequisite.
        static int RootGenius()
        {
            int root = 0;
            foreach (DictionaryEntry e in Prop.propGenius)
            {
                GeniusData g = (GeniusData)e.Value;
                if (g.CondOfGenius1 == null && g.CondOfGenius2 == null && (root == 0 || g.Id < root))
                {
                    root = g.Id;
                }
            }
            return root;
        }

        // The card's hp and skills: the template's with its learned genius nodes' added.
        static int LeaderHp(LeaderCardRow c)
        {
            return c.Hp + c.Genius.Sum(id => Prop.propGenius.Get(id).Args.Hp);
        }

        static CardDataSkills LeaderSkills(LeaderCardRow c)
        {
            CardDataSkills t = Prop.propCard.Get(LeaderCardBase).Skills;
            List<GeniusDataSkills> learned = c.Genius.Select(id => Prop.propGenius.Get(id).Skills).Where(k => k != null).ToList();
            int[] Join(int[] own, Func<GeniusDataSkills, int[]> of)
            {
                int[] ids = learned.Select(of).Prepend(own).Where(a => a != null).SelectMany(a => a).ToArray();
                return ids.Length == 0 ? null : ids;
            }
            return new CardDataSkills { Ready = Join(t.Ready, k => k.Ready), PreFight = Join(t.PreFight, k => k.PreFight),
                Fight = Join(t.Fight, k => k.Fight), Win = Join(t.Win, k => k.Win), Dead = Join(t.Dead, k => k.Dead) };
        }

        static Dictionary<string, object> LeaderCardJson(LeaderCardRow c)
        {
            return new Dictionary<string, object> {
                { "Id", c.Id }, { "Cid", -c.Id }, { "Hp", LeaderHp(c) }, { "Sex", c.Sex }, { "Mode", c.Mode }, { "Icon", c.Icon },
                { "Name", c.Name }, { "Skills", JsonMapper.ToJson(LeaderSkills(c)) }, { "Genius", JsonMapper.ToJson(c.Genius) } };
        }

        static string LeaderCardsJson(params LeaderCardRow[] cards)
        {
            return JsonMapper.ToJson(cards.Select(LeaderCardJson).ToList());
        }

        // The leader card's own card row (id -Id), from the template row, as addXcard reads it.
        static string LeaderCardRowJson(LeaderCardRow c)
        {
            CardData t = Prop.propCard.Get(LeaderCardBase);
            Dictionary<string, object> args = new Dictionary<string, object> {
                { "Cid", -c.Id }, { "Color", t.Args.Color }, { "Mode", c.Mode }, { "Country", t.Args.Country }, { "Sex", c.Sex },
                { "Title", t.Args.Title }, { "Hp", LeaderHp(c) }, { "Ctype", t.Args.Ctype }, { "Cost", t.Args.Cost }, { "Attr", t.Args.Attr },
                { "Support", t.Args.Support }, { "Atk", t.Args.Atk }, { "Def", t.Args.Def } };
            return JsonMapper.ToJson(new Dictionary<string, object> {
                { "id", -c.Id }, { "count", 0 }, { "hide", 1 }, { "name", c.Name }, { "args", args }, { "skills", LeaderSkills(c) },
                { "art", t.Art }, { "background", t.Background } });
        }

        [Request("getXcards")]
        private void GetXcards(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null) return;
            CardStock st = StockOf(a, s);
            foreach (LeaderCardRow c in st.LeaderCards.Values)
            {
                s.Send("addXcard", a.Pid, LeaderCardRowJson(c));
            }
            s.Send("getXcards", a.Pid, LeaderCardsJson(st.LeaderCards.Values.ToArray()));
        }

        // The sessions whose fight is over: the client dropped every negative card row (the player's leader
        // cards' among them, propCard.Reset) as it left the fight, but keeps its leader cards loaded and asks
        // no getXcards again; their rows come again before the answer to its first request out of the fight.
        readonly HashSet<Session> xcardRowsOwed = new HashSet<Session>();
        static readonly string[] FightMoves = { "putCard", "swapCard", "dropCard", "waitRound", "quitBattle", "talk", "Echo" };

        void SendOwedXcardRows(Session s, string request)
        {
            if (s.Account == null || FightMoves.Contains(request) || !xcardRowsOwed.Remove(s))
            {
                return;
            }
            foreach (LeaderCardRow c in StockOf(s.Account, s).LeaderCards.Values)
            {
                s.Send("addXcard", s.Account.Pid, LeaderCardRowJson(c));
            }
        }

        // makeXcard(name): a new leader card for the ingot price of the next one (LeaderCardCreateCost).
        [Request("makeXcard")]
        private void MakeXcard(Session s, Packet p)
        {
            string name = p.ReadString();
            Account a = s.Account;
            if (a == null) return;
            CardStock st = StockOf(a);
            int[] costs = DefineValue.LeaderCardCreateCost;
            int n = st.LeaderCards.Count;
            if (n >= costs.Length || a.Int("Ingot") < costs[n] || string.IsNullOrEmpty(name) || name.Length > DefineValue.LeaderCardNameLimit)
            {
                Log("makeXcard refused: " + name);
                return;
            }
            int id = st.LeaderCards.Count == 0 ? 1 : st.LeaderCards.Keys.Max() + 1;
            LeaderCardRow c = NewLeaderCard(id, name);
            st.LeaderCards[id] = c;
            SetValue(s, "Ingot", a.Int("Ingot") - costs[n]);
            s.Send("addXcard", a.Pid, LeaderCardRowJson(c));
            s.Send("getXcard", a.Pid, LeaderCardsJson(c));
        }

        LeaderCardRow LeaderCardOf(Session s, int id)
        {
            LeaderCardRow c;
            return s.Account != null && StockOf(s.Account).LeaderCards.TryGetValue(id, out c) ? c : null;
        }

        [Request("updXcardMode")]
        private void UpdXcardMode(Session s, Packet p)
        {
            int id = p.ReadInt();
            int mode = p.ReadInt();
            LeaderCardRow c = LeaderCardOf(s, id);
            if (c == null || mode <= 0 || mode >= Prop.stringTable.ArmyModeName.Length)
            {
                return;
            }
            c.Mode = mode;
            s.Send("updXcardMode", s.Account.Pid, id, mode);
        }

        [Request("updXcardName")]
        private void UpdXcardName(Session s, Packet p)
        {
            int id = p.ReadInt();
            string name = p.ReadString();
            LeaderCardRow c = LeaderCardOf(s, id);
            if (c == null || string.IsNullOrEmpty(name) || name.Length > DefineValue.LeaderCardNameLimit)
            {
                return;
            }
            c.Name = name;
            s.Send("updXcardName", s.Account.Pid, id, name);
        }

        [Request("updXcardIcon")]
        private void UpdXcardIcon(Session s, Packet p)
        {
            int id = p.ReadInt();
            int icon = p.ReadInt();
            LeaderCardRow c = LeaderCardOf(s, id);
            if (c == null || icon < 0)
            {
                return;
            }
            c.Icon = icon;
            s.Send("updXcardIcon", s.Account.Pid, id, icon);
        }

        // buySkillPoint(num): num skill points at SkillPointIngot each.
        [Request("buySkillPoint")]
        private void BuySkillPoint(Session s, Packet p)
        {
            int num = p.ReadInt();
            Account a = s.Account;
            if (a == null || num <= 0 || a.Int("Ingot") < num * SkillPointIngot)
            {
                return;
            }
            SetValue(s, "Ingot", a.Int("Ingot") - num * SkillPointIngot);
            SetValue(s, "SkillPoint", a.Int("SkillPoint") + num);
            s.Send("buySkillPoint", a.Pid, num);
        }

        // The refusal of learn(leader card, genius), or null: a node learned already, a prerequisite
        // (condOfGenius1: the parent node, condOfGenius2: the node's previous level) not learned, a
        // mutex node learned, the card's genius points (PlayerData.TotalGenius less the learned
        // nodes' cost) or the player's skill points short of the node's cost.
        public static string LearnRefusal(List<int> learned, int geniusId, int skillPoints)
        {
            GeniusData g = Prop.propGenius.Get(geniusId);
            if (g == null || learned.Contains(geniusId))
            {
                return "unknown or learned";
            }
            if (g.CondOfGenius1 != null && !g.CondOfGenius1.Any(learned.Contains))
            {
                return "prerequisite";
            }
            if (g.CondOfGenius2 != null && !g.CondOfGenius2.Any(learned.Contains))
            {
                return "previous level";
            }
            if (g.Mutex != null && g.Mutex.Any(learned.Contains))
            {
                return "mutex";
            }
            int used = learned.Sum(id => Prop.propGenius.Get(id) == null ? 0 : Prop.propGenius.Get(id).Cost);
            int replaced = g.CondOfGenius2 == null ? 0 : g.CondOfGenius2.Where(learned.Contains).Sum(id => Prop.propGenius.Get(id).Cost);
            if (PlayerData.TotalGenius - used + replaced < g.Cost)
            {
                return "genius points";
            }
            if (skillPoints < g.Cost)
            {
                return "skill points";
            }
            return null;
        }

        // learn(leader card, genius): the node for its cost in skill points; a node's next level
        // takes the place of the previous one.
        [Request("learn")]
        private void Learn(Session s, Packet p)
        {
            int id = p.ReadInt();
            int geniusId = p.ReadInt();
            LeaderCardRow c = LeaderCardOf(s, id);
            if (c == null)
            {
                return;
            }
            Account a = s.Account;
            string refusal = LearnRefusal(c.Genius, geniusId, a.Int("SkillPoint"));
            if (refusal != null)
            {
                Log(string.Format("learn {0} refused: {1}", geniusId, refusal));
                return;
            }
            GeniusData g = Prop.propGenius.Get(geniusId);
            if (g.CondOfGenius2 != null)
            {
                c.Genius.RemoveAll(g.CondOfGenius2.Contains);
            }
            c.Genius.Add(geniusId);
            SetValue(s, "SkillPoint", a.Int("SkillPoint") - g.Cost);
            c.Spent += g.Cost;
            s.Send("updXcardLearn", a.Pid, LeaderCardsJson(c));
        }

        // resetXcard(id): the card's genius back to its base node, its skill points given back.
        [Request("resetXcard")]
        private void ResetXcard(Session s, Packet p)
        {
            int id = p.ReadInt();
            LeaderCardRow c = LeaderCardOf(s, id);
            if (c == null)
            {
                return;
            }
            c.Genius.Clear();
            c.Genius.Add(RootGenius());
            SetValue(s, "SkillPoint", s.Account.Int("SkillPoint") + c.Spent);
            c.Spent = 0;
            SetValue(s, "ResetXcardCount", s.Account.Int("ResetXcardCount") + 1);
            s.Send("updXcard", s.Account.Pid, LeaderCardsJson(c));
        }
    }
}
