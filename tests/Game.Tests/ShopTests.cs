using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaxyUtility;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The shop jobs from the Player start, the server stand-in in this process: shops and
// buy coin, recharge through the store stand-in (unpaid; paid only by the test's own call
// StoreManager.PayForTest), the month card, and the Profitter's card workshop and lottery. Each
// step is a typed command (click/drag PATH) on what the screen shows; goods and purses are tapped
// on the colliders their prefabs held (Player/Prefabs.cs).
public class ShopTests : GameRun
{
    // A player past the first fight, logged in to Home; fields set on the server before.
    void Home(string name, params (string, object)[] fields)
    {
        // the server's recharge rows are read from the data script before the client shares it
        Assert.NotNull(server.Recharges.GetByProductId("MonthCard"));
        // the shop opens on its first page
        ShopMain.shopType = (int)ShopType.Mystery;
        StartAtHome(name, fields);
    }

    // no game exception was logged during a job's frames
    public override void Dispose()
    {
        List<Exception> errors = new List<Exception>(EngineHost.Errors);
        base.Dispose();
        Assert.Empty(errors);
    }

    static List<T> Goods<T>() where T : Component
    {
        // (the activity goods are normal goods too: of that type only)
        return UnityEngine.Object.FindObjectsOfType<T>().Where(g => g.gameObject.activeInHierarchy && g.GetType() == typeof(T))
            .OrderBy(g => IndexInParent(g.transform)).ToList();
    }

    static int IndexInParent(Transform t)
    {
        for (int i = 0; t.parent != null && i < t.parent.childCount; ++i)
        {
            if (t.parent.GetChild(i) == t)
            {
                return i;
            }
        }
        return 0;
    }

    static string Typed(Component c)
    {
        return TypedPath(c.transform);
    }

    // A tap on the goods' collider, typed.
    void Tap(Component goods)
    {
        Click(Typed(goods));
    }

    // ---------- shop ----------

    // The shop opens on the mystery page; its tabs list what the server offers for each shop.
    void Shop()
    {
        Click("MainContainer/BottomContainer/ButtonShop");
        Until(() => Application.loadedLevelName == "Shop" && Goods<GoodsMystery>().Count > 0);
    }

    void Tab(string tab)
    {
        Click("ShopMain/Toggle/" + tab);
    }

    [Fact]
    public void TabsListEachShopAndANormalBuyTakesItsIngotForTheGoods()
    {
        Home("ann");
        Shop();
        lock (server.Sync)
        {
            Assert.Equal(server.ShopOf(account).Mystery, Goods<GoodsMystery>().Select(g => g.GoodsId));
        }
        Tab("Activity");
        Until(() => ShopMain.shopType == (int)ShopType.Activity && Goods<GoodsActivity>().Count == Prop.propGoodsNew.Count);
        Tab("Normal");
        Until(() => ShopMain.shopType == (int)ShopType.Normal && Goods<GoodsNormal>().Count == Prop.propGoods.Count);

        // goods of two items ask ExpendBox 10204 (cancelled here), of one item 10203
        GoodsData five = Prop.propGoods.Get(5);
        Tap(Goods<GoodsNormal>().Single(g => g.GoodsId == 5));
        Shows(Prop.GetText(10204, five.Goods[0].Num, Prop.propItem.Get(five.Goods[0].Id).ColoredName,
            five.Goods[1].Num, Prop.propItem.Get(five.Goods[1].Id).ColoredName));
        Click("UI Root/Expend_Box(Clone)/MainContainer/BtnCancel");
        Until(() => PathEnding("Expend_Box(Clone)") == null);

        GoodsNormal six = Goods<GoodsNormal>().Single(g => g.GoodsId == 6);
        Tap(six);
        GoodsData row = Prop.propGoods.Get(6);
        Shows(Prop.GetText(10203, row.Goods[0].Num, Prop.propItem.Get(row.Goods[0].Id).ColoredName));
        Commit("Expend_Box");

        Until(() => PlayerData.Ingot == ServerState.StartIngot - row.Ingot);
        Assert.Equal(ServerState.StartIngot - row.Ingot, Field("Ingot"));
        lock (server.Sync)
        {
            Assert.Equal(1, server.StockOf(account).Items[row.Goods[0].Id]);
        }
        // the result shows the goods going to the bag; once played, a tap on its background ends it
        Until(() => PathEnding("Shop_Result_Container(Clone)/ButtonBag") != null);
        host.Run(2);
        Click("UI Root/Shop_Result_Container(Clone)/Background");
        Until(() => PathEnding("Shop_Result_Container(Clone)") == null);

        // a goods refresh hour passing on the Normal tab takes its goods away and lists them anew
        List<GoodsNormal> listed = Goods<GoodsNormal>();
        DateTime now = GApplication.ServerDateTime;
        GApplication.SyncTimeFromServer(SysUtility.DateTimeToTimeStamp(now.Date.AddHours(now.Hour < 12 ? 15 : 10)));
        Until(() => Goods<GoodsNormal>().Except(listed).Count() == Prop.propGoods.Count);

        Click("ShopMain/BtnTopLeft");
        Until(() => Application.loadedLevelName == "Home");
    }

    [Fact]
    public void TooLittleIngotAsksConfirmBox13301SendsNothingAndGoesToRecharge()
    {
        Home("ben", ("Ingot", 0), ("Coin", 0));
        // no ingot for ten coin bags
        Click("MainContainer/TopContainer/PlayerDataTitle/Own_Coin/Icon");
        Click("UI Root/Achieve_Coin_Container(Clone)/MainContainer/AnchorCenter/BtnTen");
        Shows(Prop.GetText(13301, PlayerData.BuyCoinCost(10)));
        Click("UI Root/Confirm_Box(Clone)/MainContainer/BtnCancel");
        Until(() => PathEnding("Confirm_Box(Clone)") == null);

        Shop();
        // mystery goods short of coin offer ingot (13016); short of that too: the one box 13301, gone when cancelled
        GoodsMystery first = Goods<GoodsMystery>()[0];
        GoodsDataX x = Prop.propGoodsX.Get(first.GoodsId);
        Tap(first);
        Shows(x.Card.Id > 0 ? "Not enough coin; buy " + x.Card.Num + " x " + Prop.propCard.Get(x.Card.Id).ColoredName + " for ingot?"
            : "Not enough coin; buy " + x.Item.Num + " x " + Prop.propItem.Get(x.Item.Id).ColoredName + " for ingot?");
        Commit(x.Card.Id > 0 ? "Expend_Card_Box" : "Expend_Box");
        Shows(Prop.GetText(13301, x.Ingot));
        host.Run(1);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ConfirmBox>());
        Click("UI Root/Confirm_Box(Clone)/MainContainer/BtnCancel");
        Until(() => UnityEngine.Object.FindObjectsOfType<ConfirmBox>().Length == 0);

        Tab("Normal");
        Until(() => Goods<GoodsNormal>().Count == Prop.propGoods.Count);
        Tap(Goods<GoodsNormal>().Single(g => g.GoodsId == 5));     // 100 ingot
        Shows(Prop.GetText(13301, Prop.propGoods.Get(5).Ingot));
        Assert.Null(PathEnding("Expend_Box(Clone)"));
        host.Run(1);
        Assert.Equal(0, Field("Ingot"));
        Assert.Equal(0, Field("Coin"));

        // the box's OK leaves the shop for Recharge
        Commit("Confirm_Box");
        Until(() => Application.loadedLevelName == "Recharge");
    }

    [Fact]
    public void MysteryBuyMarksTheGoodsSoldAndThenAllowsTheDaysPaidRefreshes()
    {
        Home("cleo", ("Coin", 5000), ("Ingot", 1000));
        List<int> offered;
        lock (server.Sync)
        {
            offered = new List<int>(server.ShopOf(account).Mystery);
        }
        Shop();

        // no refresh before the first mystery buy
        WaitOutTheHoursLastMinute();
        Click("ShopMain/Mystery/DelayPanel/BtnFresh");
        Shows(Prop.GetText(13019));

        GoodsMystery first = Goods<GoodsMystery>()[0];
        int id = first.GoodsId;
        Assert.Equal(offered[0], id);
        Tap(first);
        Commit(Prop.propGoodsX.Get(id).Card.Id > 0 ? "Expend_Card_Box" : "Expend_Box");
        Until(() => PlayerData.Coin == 5000 - Prop.propGoodsX.Get(id).Coin);
        lock (server.Sync)
        {
            Assert.Equal(-id, server.ShopOf(account).Mystery[0]);
        }

        WaitOutTheHoursLastMinute();
        // (the first-buy achievement comes in its own reply)
        Until(() => AchievementMgr.Instance.GetItemById((int)AchievementID.BuyGoods).Num > 0);
        Click("ShopMain/Mystery/DelayPanel/BtnFresh");
        Shows("Refresh the goods for ingot (0 refreshed today)?");
        // the n-th refresh of the day asks the n-th refreshGoodsX of propAnyTime (rising), which the server takes
        const string price = "Expend_Box(Clone)/MainContainer/Goods_Price/Number label=";
        Shows(price + "\"" + Prop.propAnyTime.Get(1).RefreshGoodsX + "\"");
        Commit("Expend_Box");
        Until(() => PlayerData.RefreshBuyGoods == 1);
        Assert.Equal(1000 - Prop.propAnyTime.Get(1).RefreshGoodsX, Field("Ingot"));
        lock (server.Sync)
        {
            Assert.DoesNotContain(-id, server.ShopOf(account).Mystery);
        }

        // the day's refreshes cost more each time; after the last one the button takes no tap
        for (int n = 1; n < DefineValue.RefreshGoodsXCost.Length; ++n)
        {
            WaitOutTheHoursLastMinute();
            Click("ShopMain/Mystery/DelayPanel/BtnFresh");
            Shows(Prop.GetText(13021, n));
            Shows(price + "\"" + Prop.propAnyTime.Get(n + 1).RefreshGoodsX + "\"");
            Commit("Expend_Box");
            Until(() => PlayerData.RefreshBuyGoods == n + 1);
        }
        Assert.Equal(1000 - DefineValue.RefreshGoodsXCost.Sum(), Field("Ingot"));
        Assert.Contains("ShopMain/Mystery/DelayPanel/BtnFresh button(disabled)", Host.Show());
    }

    [Fact]
    public void MysteryGoodsShortOfCoinOfferIngot13016AndGoneMeanwhileShow13020AndCostNothing()
    {
        Home("cory", ("Coin", 0));
        Shop();
        GoodsMystery first = Goods<GoodsMystery>()[0];
        GoodsDataX x = Prop.propGoodsX.Get(first.GoodsId);

        // the goods are sold on another device meanwhile
        lock (server.Sync)
        {
            List<int> offered = server.ShopOf(account).Mystery;
            offered[0] = -offered[0];
        }
        Tap(first);
        // no coin: the price in ingot
        Shows(x.Card.Id > 0 ? Prop.GetText(13016, x.Card.Num, Prop.propCard.Get(x.Card.Id).ColoredName)
            : Prop.GetText(13016, x.Item.Num, Prop.propItem.Get(x.Item.Id).ColoredName));
        Commit(x.Card.Id > 0 ? "Expend_Card_Box" : "Expend_Box");
        Shows(Prop.GetText(13020));
        Assert.Equal(0, Field("Coin"));
        Assert.Equal(ServerState.StartIngot, Field("Ingot"));
    }

    // ShopMain does not refresh in the last minute of an hour (the scheduled refresh comes then).
    static void WaitOutTheHoursLastMinute()
    {
        DateTime now = GApplication.ServerDateTime;
        if (now.Minute == 59)
        {
            System.Threading.Thread.Sleep((61 - now.Second) * 1000);
        }
    }

    [Fact]
    public void BuyCoinFromTheCoinPurseCostsFiftyPlusTwentyAPurchaseCappedAt150AndTheDaysCountsStartAgainNextDay()
    {
        // the day's other purchases and free mine searches used up
        (string, object)[] counts = { ("ElitePointBuy", 3), ("MinePowerBuy", 3), ("BuyContestLockNum", 2), ("TrainBuy", 3), ("MineQueryNum", 1) };
        Home("dora", new[] { ("Ingot", (object)2000) }.Concat(counts).ToArray());
        Click("MainContainer/TopContainer/PlayerDataTitle/Own_Coin/Icon");
        const string box = "UI Root/Achieve_Coin_Container(Clone)/MainContainer/AnchorCenter/";
        Assert.Contains(box + "PriceOne/Number label=\"50\"", host.Execute("show"));

        Click(box + "BtnOne");
        Until(() => PlayerData.BuyCoinNum == 1);
        Assert.Equal(2000 - 50, Field("Ingot"));
        Assert.Equal(ServerState.StartCoin + GameServer.BuyCoinAmount, Field("Coin"));

        // the coins fly from the box's bag; the box unlocks its buttons after the flight
        Assert.Contains(box + "Money_Reward/Label label=\"" + GameServer.BuyCoinAmount + "\"", host.Execute("show"));
        host.Run(3.5f);
        Assert.Contains(box + "BtnOne button\n", host.Execute("show"));
        Click(box + "BtnTen");
        Until(() => PlayerData.BuyCoinNum == 11);
        // purchases 2..11: 70 + 90 + 110 + 130 + 6 * 150
        Assert.Equal(2000 - 50 - 1300, Field("Ingot"));
        Assert.Equal(DefineValue.MaxBuyCoinCost, PlayerData.BuyCoinCost());
        Assert.Equal(ServerState.StartCoin + 11 * GameServer.BuyCoinAmount, PlayerData.Coin);

        // its close button closes the box
        Click("UI Root/Achieve_Coin_Container(Clone)/MainContainer/BtnClose");
        Until(() => PathEnding("Achieve_Coin_Container(Clone)") == null);

        // a new day: the next purchase is the day's first, and a player on line is told that the
        // day's counts start again
        lock (server.Sync)
        {
            server.ShopOf(account).Day -= 1;
        }
        Click("MainContainer/TopContainer/PlayerDataTitle/Own_Coin/Icon");
        Click(box + "BtnOne");
        Until(() => PlayerData.BuyCoinNum == 1 && PlayerData.ElitePointBuy == 0);
        Assert.Equal(2000 - 50 - 1300 - 50, Field("Ingot"));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { PlayerData.ElitePointBuy, PlayerData.MinePowerBuy, PlayerData.BuyContestLockNum, PlayerData.TrainBuy, PlayerData.MineQueryNum });
        Assert.All(counts, c => Assert.Equal(0, Field(c.Item1)));
    }

    // ---------- recharge and month card ----------

    void Recharge()
    {
        Click("MainContainer/ButtonRecharge");
        Until(() => Application.loadedLevelName == "Recharge" && Goods<GoodsRecharge>().Count == server.Recharges.Count);
    }

    [Fact]
    public void UnpaidPurchaseCreditsNothing()
    {
        Home("eve");
        Recharge();
        StoreManager.OpenTransactions.Clear();

        Tap(Goods<GoodsRecharge>()[0]);
        host.Run(1);
        Assert.Equal(server.Recharges.Get(Goods<GoodsRecharge>()[0].GoodsId).Id, StoreManager.PendingProduct.Id);
        // the store's spinner has ended
        Assert.DoesNotContain("Loading(Clone)/ani", Host.Show());

        // the month card bought from the reward panel's month card page at Home
        Click("RechargeMain/BtnTopLeft");
        Until(() => Application.loadedLevelName == "Home");
        Click("MainContainer/TopContainer/ButtonReward");
        Click("MainContainer/rewardPanel/Toggles/MonthCardSignin");
        Click("MainContainer/rewardPanel/Toggles/MonthCardSignin/activeSprite/Empty/BtnBuy");
        Assert.Equal("MonthCard", StoreManager.PendingProduct.ProductId);
        host.Run(1);

        Assert.Equal(ServerState.StartIngot, Field("Ingot"));
        Assert.Equal(ServerState.StartIngot, PlayerData.Ingot);
        Assert.Equal(0, Field("VipPoint"));
        Assert.Equal(0, Field("MonthCardEnd"));
        Assert.False(PlayerData.HasMonthCardReward());
        Assert.Empty(StoreManager.OpenTransactions);
    }

    [Fact]
    public void PaidPurchaseCreditsExactlyTheTablesIngotAndTheMonthCardGivesItsDailyGift()
    {
        Home("finn");
        Recharge();
        RechargeData ingot60 = server.Recharges.GetByProductId("Ingot60");
        int table = ingot60.Goods.Sum(g => g.Ingot) + ingot60.Extra.Ingot;

        string trans = StoreManager.PayForTest(ingot60);
        Until(() => PlayerData.Ingot == ServerState.StartIngot + table);
        Assert.Equal(ServerState.StartIngot + table, Field("Ingot"));
        Until(() => !StoreManager.OpenTransactions.Contains(trans));
        Assert.Equal(ingot60.Goods.Sum(g => g.VipPoint), PlayerData.VipPoint);
        Assert.Equal(1, PlayerData.VipLevel);

        // the month card runs for its days; its daily take is once a day, from the reward panel's
        // month card page at Home
        RechargeData month = server.Recharges.GetByProductId("MonthCard");
        StoreManager.PayForTest(month);
        Until(() => PlayerData.HasMonthCardReward());
        Click("RechargeMain/BtnTopLeft");
        Until(() => Application.loadedLevelName == "Home");
        int before = Field("Ingot");
        Click("MainContainer/TopContainer/ButtonReward");
        Click("MainContainer/rewardPanel/Toggles/MonthCardSignin");
        const string page = "MainContainer/rewardPanel/Toggles/MonthCardSignin/activeSprite/Info";
        Click(page + "/BtnTake");
        Until(() => PlayerData.MonthCardTm > 0 && Host.Find(page + "/BtnTake") == null);
        Assert.Equal(before + DefineValue.MonthCardSignInReward, Field("Ingot"));
        Assert.NotNull(Host.Find(page + "/Taken"));
        Server.Send(NetProtocol.Server.getMonthCardGift());
        host.Run(1);
        Assert.Equal(before + DefineValue.MonthCardSignInReward, Field("Ingot"));
    }

    // ---------- Profitter ----------

    void Profitter()
    {
        Click("MainContainer/BottomContainer/ButtonProfitter");
        Until(() => Application.loadedLevelName == "Profitter" && Goods<GoodsMakeCardItem>().Count == 4);
    }

    [Fact]
    public void ProfitterChargesPointsMakesACardFromItsPiecesAndChangesTheCard()
    {
        // charging make points needs VIP level 1 (bootcamp block 10061)
        Home("gus", ("VipLevel", 1), ("VipPoint", 60), ("MakeCardPoint", 0), ("MakeCard", "[104,204,304,404]"), ("MakeCardChip", "[20,0,0,0]"));
        Profitter();

        // charge: the day's first price in ingot
        Click("ProfitterMain/MakeCardList/BtnCharge");
        Shows(Prop.GetText(13403, 0));
        Commit("Expend_Box");
        Until(() => PlayerData.MakeCardPoint == GameServer.MakeCardPointPerBuy);
        Assert.Equal(ServerState.StartIngot - DefineValue.BuyMakeCardPoint[0], Field("Ingot"));

        // make the Wei card: 20 pieces make card 104
        GoodsMakeCardItem wei = Goods<GoodsMakeCardItem>()[0];
        Click(Typed(wei.BtnMake));
        Until(() => PlayerData.MakeCardChipList[0] == 0);
        lock (server.Sync)
        {
            Assert.Equal(1, server.StockOf(account).Num(104));
        }

        // change the Wei card for coin
        Click(Typed(wei.BtnChange));
        Commit("Expend_Box");
        Until(() => PlayerData.MakeCardList[0] != 104);
        Assert.Equal(105, PlayerData.MakeCardList[0]);
        Assert.Equal(ServerState.StartCoin - DefineValue.MakeCardChangeCost, Field("Coin"));

        // the top-left button leaves for Home once the list's return tween has played
        Click("ProfitterMain/BtnTopLeft");
        Until(() => Application.loadedLevelName == "Home");
    }

    [Fact]
    public void ProfitterMakesPiecesFromDroppedCardsAPurpleOneAfterConfirmBox13408()
    {
        const int purple = 104;     // Wei Pikeman
        lock (server.Sync)
        {
            server.AddCards(server.State.GetOrCreate("hal"), purple, 1);
        }
        Home("hal");
        Profitter();
        Tap(Goods<GoodsMakeCardItem>()[0]);
        Until(() => Goods<UIShortcutMakeCard>().Count > 0);
        host.Run(0.5f);

        // a Wei card below purple and the purple one dropped as material
        UIShortcutMakeCard card = Goods<UIShortcutMakeCard>().First(c => Prop.propCard.Get(c.CardId).Args.Country == 1
            && Prop.propCard.Get(c.CardId).Args.Color < DefineValue.CardColorPurple);
        int cid = card.CardId;
        Dictionary<int, int> owned = new Dictionary<int, int>();
        lock (server.Sync)
        {
            owned[cid] = server.StockOf(account).Num(cid);
            owned[purple] = server.StockOf(account).Num(purple);
        }
        string stuff = PathEnding("MainContainer/ContainerStuff");
        Assert.DoesNotContain("error:", host.Execute("drag " + Typed(card) + " " + stuff));
        UIShortcutMakeCard pikeman = Goods<UIShortcutMakeCard>().First(c => c.CardId == purple && c.transform.parent.name != "reparentTarget");
        Assert.DoesNotContain("error:", host.Execute("drag " + Typed(pikeman) + " " + stuff));
        Click(PathEnding("MainContainer/BtnMakePiece"));
        Shows(Prop.GetText(13408));
        Commit("Confirm_Box");

        int pieces = (int)(Prop.propCard.Get(cid).decomposeToPiece * 1.5) + (int)(Prop.propCard.Get(purple).decomposeToPiece * 1.5);
        Until(() => PlayerData.MakeCardChipList[0] == pieces);
        // the cards leave the client's book; the panel's piece counter shows the pieces
        Until(() => OpenedCardMgr.Instance.GetCardNumById(purple) == owned[purple] - 1);
        Assert.Equal(owned[cid] - 1, OpenedCardMgr.Instance.GetCardNumById(cid));
        Shows("Make_Card_Container(Clone)/MainContainer/Progress label=\"" + pieces + "/" + Prop.propMakeCard.Get(PlayerData.MakeCardList[0]).NeedsPiece + "\"");
        Click(PathEnding("Profitter_Make_Card_Container(Clone)/MainContainer/BtnClose"));
        Until(() => PathEnding("Profitter_Make_Card_Container(Clone)") == null);
        Assert.Equal(GameServer.StartMakeCardPoint - 2, PlayerData.MakeCardPoint);
        lock (server.Sync)
        {
            Assert.Equal(owned[cid] - 1, server.StockOf(account).Num(cid));
            Assert.Equal(owned[purple] - 1, server.StockOf(account).Num(purple));
        }
    }

    [Fact]
    public void ProfitterRefusesChargeBelowVip1PiecesWithoutPointsAndAChangeShortOfCoin()
    {
        Home("ivy", ("Coin", 100), ("MakeCardPoint", 0));
        Profitter();
        // charging make points is locked below VIP 1 (block 10061)
        Click("ProfitterMain/MakeCardList/BtnCharge");
        Shows(Prop.GetText(13113, 1));
        Assert.Null(PathEnding("Expend_Box(Clone)"));

        // no make points: a dropped card is refused (13406)
        Tap(Goods<GoodsMakeCardItem>()[0]);
        Until(() => Goods<UIShortcutMakeCard>().Count > 0);
        host.Run(0.5f);
        UIShortcutMakeCard card = Goods<UIShortcutMakeCard>()[0];
        Assert.DoesNotContain("error:", host.Execute("drag " + Typed(card) + " " + PathEnding("MainContainer/ContainerStuff")));
        Shows(Prop.GetText(13406));

        // changing the card costs 200 coin (10008)
        Click(Typed(Goods<GoodsMakeCardItem>()[0].BtnChange));
        Commit("Expend_Box");
        Shows(Prop.GetText(10008));
        host.Run(1);
        Assert.Equal(100, Field("Coin"));
        Assert.Equal(new List<int> { 0, 0, 0, 0 }, PlayerData.MakeCardChipList);
    }

    [Fact]
    public void LotteryFreeDrawIsOneDrawAndShortCoinShows10008()
    {
        Home("ida", ("Coin", 300));
        Profitter();
        List<ProfitterTreasureListItem> items = Goods<ProfitterTreasureListItem>();

        // five draws cost 550 coin
        Click(Typed(items[1]) + "/ButtonOpera");
        Shows(Prop.GetText(10008));
        Assert.Null(PathEnding("Profitter_Treasure_Result(Clone)"));

        int cards;
        lock (server.Sync)
        {
            cards = server.StockOf(account).Cards.Values.Sum();
        }
        int skillPoint = Field("SkillPoint");
        Click(Typed(items[0]) + "/ButtonOpera");
        Until(() => PlayerData.Lottery == 0);
        host.Run(1);

        // one draw: one prize
        lock (server.Sync)
        {
            int prizes = (Field("Coin") != 300 ? 1 : 0) + (Field("Ingot") != ServerState.StartIngot ? 1 : 0)
                + (Field("SkillPoint") != skillPoint ? 1 : 0) + server.StockOf(account).Cards.Values.Sum() - cards;
            Assert.Equal(1, prizes);
        }
        Assert.Equal(Field("Coin"), PlayerData.Coin);
        ShowsPrizeAndCloses();

        // a second draw in the same visit (paid in coin) is sent and shown again
        Click(Typed(items[0]) + "/ButtonOpera");
        ShowsPrizeAndCloses();
    }

    // the lottery result shows the prize in its slot; a tap on its background closes it
    void ShowsPrizeAndCloses()
    {
        Until(() => PathEnding("Profitter_Treasure_Result(Clone)/MainContainer/One/1/Profitter_Treasure(Clone)") != null);
        host.Run(1);
        Click(PathEnding("Profitter_Treasure_Result(Clone)/Background"));
        Until(() => PathEnding("Profitter_Treasure_Result(Clone)") == null);
    }
}
