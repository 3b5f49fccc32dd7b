// Stand-in for the game server: the shop area. Shops (getGoods, buyGoods, refreshGoods) over the
// goods tables (propGoods normal, propGoodsX mystery, propGoodsNew activity), buying coin
// (buyCoin), recharge (getGoods(2) lists propRecharge; appleBuy credits a store receipt) and the
// month card's daily take (getMonthCardGift), and the Profitter: card pieces (makeCardChip), charge
// (makeCardBuy), make a card (makeCard), change the card a country makes (makeCardChange) and the
// lottery (buyLottery). Prices come from the tables and DefineValue, as the client shows them.
//
// What no table names, the server's own settings: the coin a buyCoin purchase gives, the make
// points of a new player and of a charge, the mystery shop's size, the lottery prizes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaxyNet;
using GameConfig;
using LitJson;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // shop types (ShopType, and 2 for recharge)
        public const int GoodsNormal = DefineValue.ShopNormal;
        public const int GoodsMystery = DefineValue.ShopMystery;
        public const int GoodsRecharge = DefineValue.ShopRecharge;
        public const int GoodsActivity = DefineValue.ShopActivity;

        // ackBuyGoods codes: 1 not on offer (sold), 2 sold already, 3 not enough money
        public const int BuyNotOffered = 1;
        public const int BuySold = 2;
        public const int BuyNoMoney = 3;

        public const int MysteryGoodsCount = 4;
        public const int BuyCoinAmount = 500;
        public const int StartMakeCardPoint = 5;
        public const int MakeCardPointPerBuy = 5;
        public const int StartLottery = 1;

        // the achievements a purchase counts (propAchievement): first mystery buy (the refresh needs
        // it), first normal buy, first mystery buy shown by the result; a recharge counts on its
        // row's Achievement
        public const int AcheBuyGoods = (int)AchievementID.BuyGoods;
        public const int AcheBuyNormal = 2011;
        public const int AcheBuyMystery = 2021;

        // Lottery prizes, one per draw: RewardType (0 coin, 1 ingot, 4 card, 7 skill point) and amount
        // (for a card: its colour, a card of that colour is drawn).
        public static readonly int[,] LotteryPrizes = { { 0, 100 }, { 0, 200 }, { 0, 300 }, { 1, 10 }, { 7, 1 }, { 4, 2 } };

        public class ShopAccount
        {
            public List<int> Mystery = new List<int>();     // propGoodsX ids; -id once sold
            public int Day = -1;                            // the day the DayCounts count for (-1: none yet)
            public readonly HashSet<string> Receipts = new HashSet<string>();
            public readonly Dictionary<int, int> Ache = new Dictionary<int, int>();     // purchases counted (AcheOf reads them)
            public Random Rolls;
        }

        public readonly Dictionary<Account, ShopAccount> Shops = new Dictionary<Account, ShopAccount>();

        // The recharge rows the server offers (the client has none of its own: it takes them from
        // getGoods(2)); read from the data script's Data.propRecharge.
        private PropRecharge recharges;

        public PropRecharge Recharges
        {
            get
            {
                if (recharges == null)
                {
                    EnsureTables();
                    PropRecharge table = new PropRecharge();
                    SLua.LuaState lua = SLua.LuaState.main;
                    LuaInterface.LuaDLL.lua_getglobal(lua.L, "Data");
                    table.Load(lua);
                    LuaInterface.LuaDLL.lua_pop(lua.L, 1);
                    recharges = table;
                }
                return recharges;
            }
        }

        public ShopAccount ShopOf(Account a)
        {
            ShopAccount sh;
            if (!Shops.TryGetValue(a, out sh))
            {
                EnsureTables();
                sh = new ShopAccount { Rolls = new Random(a.Pid * 7 + 1) };
                sh.Mystery = RollMystery(sh.Rolls);
                Shops[a] = sh;
            }
            return sh;
        }

        // The player's fields of this area, sent with onLogin (Handlers.Login calls it).
        partial void ShopPlayerFields(Account a)
        {
            EnsureTables();
            // the recharge rows are read now, while the data script is not otherwise in use
            _ = Recharges;
            if (!a.Player.ContainsKey("MakeCard"))
            {
                List<int> makes = new List<int>();
                for (int country = 1; country <= 4; ++country)
                {
                    makes.Add(MakeCardsOf(country).FirstOrDefault());
                }
                a.Player["MakeCard"] = JsonMapper.ToJson(makes);
            }
            if (!a.Player.ContainsKey("MakeCardChip"))
            {
                a.Player["MakeCardChip"] = JsonMapper.ToJson(MakeList(a, "MakeCard").Select(m => 0).ToList());
            }
            SetDefault(a, "MakeCardPoint", StartMakeCardPoint);
            SetDefault(a, "Lottery", StartLottery);
            NewDay(a);
        }

        partial void ShopPlayerFields(Account a);

        // A config table's ids in order (the tables enumerate their rows as DictionaryEntry).
        static List<int> Ids(object table)
        {
            List<int> ids = new List<int>();
            IEnumerator rows = (IEnumerator)table.GetType().GetMethod("GetEnumerator", Type.EmptyTypes).Invoke(table, null);
            while (rows.MoveNext())
            {
                ids.Add(Convert.ToInt32(((DictionaryEntry)rows.Current).Key));
            }
            ids.Sort();
            return ids;
        }

        static List<int> MakeCardsOf(int country)
        {
            return Ids(Prop.propMakeCard).Where(id =>
            {
                CardData c = Prop.propCard.Get(Prop.propMakeCard.Get(id).CardID);
                return c != null && c.Args.Country == country;
            }).ToList();
        }

        // MysteryGoodsCount rows of propGoodsX, drawn by their Rate.
        static List<int> RollMystery(Random rolls)
        {
            List<int> pool = Ids(Prop.propGoodsX);
            List<int> picked = new List<int>();
            while (picked.Count < MysteryGoodsCount && pool.Count > 0)
            {
                int total = pool.Sum(id => Math.Max(1, Prop.propGoodsX.Get(id).Rate));
                int r = rolls.Next(total);
                foreach (int id in pool)
                {
                    r -= Math.Max(1, Prop.propGoodsX.Get(id).Rate);
                    if (r < 0)
                    {
                        picked.Add(id);
                        pool.Remove(id);
                        break;
                    }
                }
            }
            return picked;
        }

        // The day number after the daily reset hour (propCron 16), as the client counts days.
        static int DayOf(DateTime utc)
        {
            CronData cron = Prop.propCron.Get(DefineValue.Cron_SetDayStart);
            int hour = cron == null ? 0 : int.Parse(cron.Hour);
            DateTime local = utc.ToLocalTime().AddHours(-hour);
            return (int)(local.Date - new DateTime(2000, 1, 1)).TotalDays;
        }

        static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // The day's purchase counts and free mine searches, which the client reads as today's.
        static readonly string[] DayCounts = { "BuyCoinNum", "BuyCoinTm", "RefreshBuyGoods", "MakeCardBuy", "ElitePointBuy",
            "MinePowerBuy", "BuyContestLockNum", "TrainBuy", "MineQueryNum" };

        // Daily counters start again each day; a player on line is told (valueInt: the client's val<Field>).
        void NewDay(Account a)
        {
            ShopAccount sh = ShopOf(a);
            int today = DayOf(DateTime.UtcNow);
            // (an account's first day here: its counts stand as they were made)
            if (sh.Day >= 0 && sh.Day != today)
            {
                foreach (string field in DayCounts)
                {
                    a.Player[field] = 0;
                    SendTo(a, "valueInt", a.Pid, field, 0);
                }
                RefreshElite(a);
            }
            sh.Day = today;
        }

        void Push(Session s, string field, int value)
        {
            SetValue(s, s.Account, field, value);
        }

        void PushStr(Session s, string field, string value)
        {
            s.Account.Player[field] = value;
            s.Send("valueStr", s.Account.Pid, field, value);
        }

        // A purchase counts on an achievement (kept with the rewards area's achievements, AcheOf).
        void CountAche(Session s, int aid, int add)
        {
            ShopAccount sh = ShopOf(s.Account);
            sh.Ache[aid] = AcheOf(s.Account, aid).Num + add;
            AcheRow row = AcheOf(s.Account, aid);
            s.Send("updAche", s.Account.Pid, aid, row.Num, row.Flag);
        }

        void GiveItem(Session s, int id, int num)
        {
            if (id <= 0 || num <= 0)
            {
                return;
            }
            AddItem(s.Account, id, num);
            int have;
            StockOf(s.Account).Items.TryGetValue(id, out have);
            s.Send("itemNum", s.Account.Pid, id, have);
        }

        void GiveCard(Session s, int cid, int num)
        {
            if (cid <= 0 || num <= 0)
            {
                return;
            }
            AddCards(s.Account, cid, num);
            s.Send("addCard", s.Account.Pid, CardsJson(new[] { new KeyValuePair<int, int>(cid, num) }));
        }

        // ---------- shops ----------

        [Request("getGoods")]
        private void GetGoods(Session s, Packet p)
        {
            int type = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            switch (type)
            {
            case GoodsNormal:
                s.Send("getGoods", a.Pid, type, JsonMapper.ToJson(Ids(Prop.propGoods)));
                break;
            case GoodsMystery:
                s.Send("getGoods", a.Pid, type, JsonMapper.ToJson(ShopOf(a).Mystery));
                break;
            case GoodsActivity:
                s.Send("getGoods", a.Pid, type, JsonMapper.ToJson(Ids(Prop.propGoodsNew)));
                break;
            case GoodsRecharge:
                RechargeData[] rows = Ids(Recharges).Select(id => Recharges.Get(id)).ToArray();
                s.Send("getGoods", a.Pid, type, JsonMapper.ToJson(rows));
                break;
            }
        }

        // buyGoods(type, id): the price the row names (coin and ingot), then the goods.
        [Request("buyGoods")]
        private void BuyGoodsRequest(Session s, Packet p)
        {
            int type = p.ReadInt();
            int id = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            if (type == GoodsNormal || type == GoodsActivity)
            {
                GoodsData g = type == GoodsNormal ? Prop.propGoods.Get(id) : Prop.propGoodsNew.Get(id);
                if (g == null)
                {
                    s.Send("ackBuyGoods", a.Pid, type, id, BuyNotOffered);
                    return;
                }
                if (a.Int("Coin") < g.Coin || a.Int("Ingot") < g.Ingot)
                {
                    s.Send("ackBuyGoods", a.Pid, type, id, BuyNoMoney);
                    return;
                }
                Pay(s, g.Coin, g.Ingot);
                foreach (GoodsDataGoods item in g.Goods ?? new GoodsDataGoods[0])
                {
                    GiveItem(s, item.Id, item.Num);
                }
                if (type == GoodsNormal)
                {
                    CountAche(s, AcheBuyNormal, 1);
                }
                s.Send("buyGoods", a.Pid, type, id);
            }
            else if (type == GoodsMystery)
            {
                ShopAccount sh = ShopOf(a);
                GoodsDataX g = Prop.propGoodsX.Get(id);
                int index = sh.Mystery.IndexOf(id);
                if (g == null || index < 0)
                {
                    s.Send("ackBuyGoods", a.Pid, type, id, sh.Mystery.Contains(-id) ? BuySold : BuyNotOffered);
                    return;
                }
                // coin if there is enough, else ingot (as ShopMain offers it)
                if (a.Int("Coin") >= g.Coin)
                {
                    Pay(s, g.Coin, 0);
                }
                else if (g.Ingot > 0 && a.Int("Ingot") >= g.Ingot)
                {
                    Pay(s, 0, g.Ingot);
                }
                else
                {
                    s.Send("ackBuyGoods", a.Pid, type, id, BuyNoMoney);
                    return;
                }
                sh.Mystery[index] = -id;
                if (g.Item != null)
                {
                    GiveItem(s, g.Item.Id, g.Item.Num);
                }
                if (g.Card != null)
                {
                    GiveCard(s, g.Card.Id, g.Card.Num);
                }
                CountAche(s, AcheBuyGoods, 1);
                CountAche(s, AcheBuyMystery, 1);
                s.Send("buyGoods", a.Pid, type, id);
            }
            else if (type == GoodsBlackCard)
            {
                BuyBlackCardGoods(s, a, id);
            }
            else
            {
                // recharge goods are bought through the store (appleBuy), not here
                s.Send("ackBuyGoods", a.Pid, type, id, BuyNotOffered);
            }
        }

        void Pay(Session s, int coin, int ingot)
        {
            if (coin > 0)
            {
                Push(s, "Coin", s.Account.Int("Coin") - coin);
            }
            if (ingot > 0)
            {
                Push(s, "Ingot", s.Account.Int("Ingot") - ingot);
            }
        }

        // refreshGoods: new mystery goods for the ingot price of the day's next refresh.
        [Request("refreshGoods")]
        private void RefreshGoods(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            NewDay(a);
            ShopAccount sh = ShopOf(a);
            int n = a.Int("RefreshBuyGoods");
            int[] costs = DefineValue.RefreshGoodsXCost;
            if (AcheOf(a, AcheBuyGoods).Num == 0 || n >= costs.Length || a.Int("Ingot") < costs[n])
            {
                s.Send("getGoods", a.Pid, GoodsMystery, JsonMapper.ToJson(sh.Mystery));
                return;
            }
            Pay(s, 0, costs[n]);
            sh.Mystery = RollMystery(sh.Rolls);
            a.Player["RefreshBuyGoods"] = n + 1;
            s.Send("valRefreshBuyGoods", a.Pid, n + 1);
            s.Send("getGoods", a.Pid, GoodsMystery, JsonMapper.ToJson(sh.Mystery));
        }

        // buyCoin(count): count purchases of BuyCoinAmount coin, each 50 + 20 * (the day's number so
        // far) ingot, capped at DefineValue.MaxBuyCoinCost.
        [Request("buyCoin")]
        private void BuyCoin(Session s, Packet p)
        {
            int count = p.ReadInt();
            Account a = s.Account;
            if (a == null || count <= 0)
            {
                return;
            }
            NewDay(a);
            int done = a.Int("BuyCoinNum");
            int cost = 0;
            for (int i = done; i < done + count; ++i)
            {
                cost += Math.Min(DefineValue.MaxBuyCoinCost, 50 + i * 20);
            }
            if (a.Int("Ingot") < cost)
            {
                return;
            }
            Pay(s, 0, cost);
            Push(s, "BuyCoinTm", Now());
            Push(s, "Coin", a.Int("Coin") + BuyCoinAmount * count);
            Push(s, "BuyCoinNum", done + count);
        }

        // ---------- recharge (store receipts) and month card ----------

        // A store receipt as the store stand-in hands it over: base64 of
        // {"ProductId": "...", "TransactionId": "..."}.
        public class StoreReceipt
        {
            public string ProductId { get; set; }
            public string TransactionId { get; set; }
        }

        // appleBuy(receipt): a paid store purchase. Credits the recharge row's goods once per
        // transaction; the reply confirms the transaction to the store.
        [Request("appleBuy")]
        private void AppleBuy(Session s, Packet p)
        {
            string base64 = p.ReadString();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            StoreReceipt receipt;
            try
            {
                receipt = JsonMapper.ToObject<StoreReceipt>(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
            }
            catch (Exception)
            {
                Log("appleBuy: not a receipt");
                return;
            }
            RechargeData row = receipt == null ? null : Recharges.GetByProductId(receipt.ProductId);
            ShopAccount sh = ShopOf(a);
            if (row == null || string.IsNullOrEmpty(receipt.TransactionId) || !sh.Receipts.Add(receipt.TransactionId))
            {
                Log("appleBuy: refused");
                return;
            }
            s.Send("appleBuy", a.Pid, receipt.TransactionId);

            int ingot = row.Extra == null ? 0 : row.Extra.Ingot;
            int coin = 0, vip = 0, monthDays = 0;
            foreach (RechargeDataGoods g in row.Goods ?? new RechargeDataGoods[0])
            {
                ingot += g.Ingot;
                coin += g.Coin;
                vip += g.VipPoint;
                monthDays += g.MonthCard;
                GiveItem(s, g.ItemID, g.ItemCount);
            }
            if (ingot > 0)
            {
                Push(s, "Ingot", a.Int("Ingot") + ingot);
            }
            if (coin > 0)
            {
                Push(s, "Coin", a.Int("Coin") + coin);
            }
            if (vip > 0)
            {
                AddVipPoint(s, vip);
            }
            if (monthDays > 0)
            {
                int start = Math.Max(Now(), a.Int("MonthCardEnd"));
                Push(s, "MonthCardEnd", start + monthDays * 24 * 3600);
            }
            if (row.Achievement > 0)
            {
                CountAche(s, row.Achievement, 1);
            }
            s.Send("buyGoods", a.Pid, GoodsRecharge, row.Id);
        }

        // getMonthCardGift: once a day while the month card runs, DefineValue.MonthCardSignInReward ingot.
        [Request("getMonthCardGift")]
        private void GetMonthCardGift(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            EnsureTables();
            int now = Now();
            bool takenToday = a.Int("MonthCardTm") > 0
                && DayOf(DateTimeOffset.FromUnixTimeSeconds(a.Int("MonthCardTm")).UtcDateTime) >= DayOf(DateTime.UtcNow);
            if (a.Int("MonthCardEnd") <= now || takenToday)
            {
                return;
            }
            Push(s, "Ingot", a.Int("Ingot") + DefineValue.MonthCardSignInReward);
            Push(s, "MonthCardTm", now);
        }

        // ---------- Profitter: make cards ----------

        static List<int> MakeList(Account a, string field)
        {
            return JsonMapper.ToObject<List<int>>(a.Str(field)) ?? new List<int>();
        }

        // makeCardChip(cid, country): one owned card and a make point become pieces for that country
        // (the card's decomposeToPiece, 1.5 times for a card of that country, as the client shows).
        [Request("makeCardChip")]
        private void MakeCardChip(Session s, Packet p)
        {
            int cid = p.ReadInt();
            int country = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            ShopPlayerFields(a);
            List<int> chips = MakeList(a, "MakeCardChip");
            CardData card = Prop.propCard.Get(cid);
            if (card == null || country < 1 || country > chips.Count || StockOf(a).Num(cid) <= 0 || a.Int("MakeCardPoint") <= 0)
            {
                // the client counts its answers: an unchanged value still ends its wait
                PushStr(s, "MakeCardChip", a.Str("MakeCardChip"));
                return;
            }
            AddCards(a, cid, -1);
            // the card leaves the client's book as a decomposed one does
            s.Send("decompose", a.Pid, cid);
            chips[country - 1] += (int)(card.decomposeToPiece * (card.Args.Country == country ? 1.5 : 1));
            Push(s, "MakeCardPoint", a.Int("MakeCardPoint") - 1);
            PushStr(s, "MakeCardChip", JsonMapper.ToJson(chips));
        }

        // makeCardBuy: MakeCardPointPerBuy make points for the day's next price (DefineValue.BuyMakeCardPoint).
        [Request("makeCardBuy")]
        private void MakeCardBuy(Session s, Packet p)
        {
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            ShopPlayerFields(a);
            int n = a.Int("MakeCardBuy");
            int[] costs = DefineValue.BuyMakeCardPoint;
            if (n >= costs.Length || a.Int("Ingot") < costs[n])
            {
                return;
            }
            Pay(s, 0, costs[n]);
            Push(s, "MakeCardBuy", n + 1);
            Push(s, "MakeCardPoint", a.Int("MakeCardPoint") + MakeCardPointPerBuy);
        }

        // makeCard(country): the country's card for its pieces (propMakeCard NeedsPiece).
        [Request("makeCard")]
        private void MakeCard(Session s, Packet p)
        {
            int country = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            ShopPlayerFields(a);
            List<int> makes = MakeList(a, "MakeCard");
            List<int> chips = MakeList(a, "MakeCardChip");
            MakeCardData make = country >= 1 && country <= makes.Count ? Prop.propMakeCard.Get(makes[country - 1]) : null;
            if (make == null || chips[country - 1] < make.NeedsPiece)
            {
                PushStr(s, "MakeCard", a.Str("MakeCard"));
                return;
            }
            chips[country - 1] -= make.NeedsPiece;
            PushStr(s, "MakeCardChip", JsonMapper.ToJson(chips));
            GiveCard(s, make.CardID, 1);
            s.Send("makeCard", a.Pid, country);
        }

        // makeCardChange(country): the country's next card to make, for DefineValue.MakeCardChangeCost coin.
        [Request("makeCardChange")]
        private void MakeCardChange(Session s, Packet p)
        {
            int country = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            ShopPlayerFields(a);
            List<int> makes = MakeList(a, "MakeCard");
            List<int> choices = MakeCardsOf(country);
            if (country < 1 || country > makes.Count || choices.Count < 2 || a.Int("Coin") < DefineValue.MakeCardChangeCost)
            {
                PushStr(s, "MakeCard", a.Str("MakeCard"));
                return;
            }
            Pay(s, DefineValue.MakeCardChangeCost, 0);
            int at = choices.IndexOf(makes[country - 1]);
            makes[country - 1] = choices[(at + 1) % choices.Count];
            PushStr(s, "MakeCard", JsonMapper.ToJson(makes));
        }

        // buyLottery(mode): 0 a free draw (Lottery), 1 and 2 the draws of DefineValue.LotteryList[mode - 1]
        // for DefineValue.LotteryCost[mode - 1] coin; each draw is one prize.
        [Request("buyLottery")]
        private void BuyLottery(Session s, Packet p)
        {
            int mode = p.ReadInt();
            Account a = s.Account;
            if (a == null)
            {
                return;
            }
            ShopPlayerFields(a);
            int draws;
            if (mode == 0)
            {
                if (a.Int("Lottery") <= 0)
                {
                    return;
                }
                draws = DefineValue.LotteryList[0];
                Push(s, "Lottery", a.Int("Lottery") - 1);
            }
            else if (mode >= 1 && mode <= DefineValue.LotteryList.Length)
            {
                int cost = DefineValue.LotteryCost[mode - 1];
                if (a.Int("Coin") < cost)
                {
                    return;
                }
                draws = DefineValue.LotteryList[mode - 1];
                Pay(s, cost, 0);
            }
            else
            {
                return;
            }
            Random rolls = ShopOf(a).Rolls;
            for (int i = 0; i < draws; ++i)
            {
                int k = rolls.Next(LotteryPrizes.GetLength(0));
                int kind = LotteryPrizes[k, 0], amount = LotteryPrizes[k, 1];
                switch (kind)
                {
                case 0: Push(s, "Coin", a.Int("Coin") + amount); break;
                case 1: Push(s, "Ingot", a.Int("Ingot") + amount); break;
                case 7: Push(s, "SkillPoint", a.Int("SkillPoint") + amount); break;
                case 4:
                    List<int> cards = Ids(Prop.propCard).Where(id =>
                    {
                        CardData c = Prop.propCard.Get(id);
                        return !c.IsHide() && c.Args.Color == amount;
                    }).ToList();
                    GiveCard(s, cards[rolls.Next(cards.Count)], 1);
                    break;
                }
            }
        }
    }
}
