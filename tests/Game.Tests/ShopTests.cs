using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The shop jobs (issue 11) from the Player start, the server stand-in in this process: shops and
// buy coin, recharge through the store stand-in (unpaid; paid only by the test's own call), the
// month card, and the Profitter's card workshop and lottery.
// A goods item or OwnCoin is tapped on its collider, which the missing prefab held: the tests call
// what the tap reaches (GoodsBase.OnClickGoods; for OwnCoin, AchieveCoinContainer.Instance.UpdateView
// as OwnCoin.OnClickItems does). The month card's daily take is sent as its button sends it (the
// reward panel's month card tab is prefab content too). A store purchase is paid only by the
// test's own call StoreManager.PayForTest.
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

    static List<T> Goods<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(g => g.gameObject.activeInHierarchy)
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

    void Tap(GoodsBase goods)
    {
        goods.OnClickGoods(goods.gameObject);
        host.Run(0.5f);
    }

    // ---------- shop ----------

    [Fact]
    public void NormalShopListsTheTableAndABuyTakesItsIngotForTheGoods()
    {
        Home("ann");
        Click("MainContainer/BottomContainer/ButtonBag");
        Click("BagMain/BtnTopRight");
        Until(() => Application.loadedLevelName == "Shop" && Goods<GoodsNormal>().Count == Prop.propGoods.Count);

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
    }

    [Fact]
    public void TooLittleIngotAsksConfirmBox13301AndSendsNothing()
    {
        Home("ben", ("Ingot", 40));
        Click("MainContainer/BottomContainer/ButtonBag");
        Click("BagMain/BtnTopRight");
        Until(() => Goods<GoodsNormal>().Count == Prop.propGoods.Count);

        Tap(Goods<GoodsNormal>().Single(g => g.GoodsId == 5));     // 100 ingot
        Shows(Prop.GetText(13301, Prop.propGoods.Get(5).Ingot));
        Assert.Null(PathEnding("Expend_Box(Clone)"));

        // buying ten coin bags costs more than 40 ingot too
        AchieveCoinContainer.Instance.UpdateView();
        host.Run(0.5f);
        Click(PathEnding("MainContainer/AnchorCenter/BtnTen"));
        host.Run(1);
        Assert.Equal(40, Field("Ingot"));
        Assert.Equal(ServerState.StartCoin, Field("Coin"));
    }

    [Fact]
    public void MysteryBuyMarksTheGoodsSoldAndThenAllowsAPaidRefresh()
    {
        Home("cleo", ("Coin", 5000));
        Click("MainContainer/BottomContainer/ButtonShop");
        List<int> offered;
        lock (server.Sync)
        {
            offered = new List<int>(server.ShopOf(account).Mystery);
        }
        Until(() => Application.loadedLevelName == "Shop" && Goods<GoodsMystery>().Count == offered.Count);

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
        Click("ShopMain/Mystery/DelayPanel/BtnFresh");
        Shows(Prop.GetText(13021, 0));
        Commit("Expend_Box");
        Until(() => PlayerData.RefreshBuyGoods == 1);
        Assert.Equal(ServerState.StartIngot - DefineValue.RefreshGoodsXCost[0], Field("Ingot"));
        lock (server.Sync)
        {
            Assert.DoesNotContain(-id, server.ShopOf(account).Mystery);
        }
    }

    [Fact]
    public void MysteryGoodsGoneMeanwhileShows13020AndCostNothing()
    {
        Home("cory", ("Coin", 5000));
        Click("MainContainer/BottomContainer/ButtonShop");
        Until(() => Application.loadedLevelName == "Shop" && Goods<GoodsMystery>().Count > 0);
        GoodsMystery first = Goods<GoodsMystery>()[0];

        // the goods are sold on another device meanwhile
        lock (server.Sync)
        {
            List<int> offered = server.ShopOf(account).Mystery;
            offered[0] = -offered[0];
        }
        Tap(first);
        Commit(Prop.propGoodsX.Get(first.GoodsId).Card.Id > 0 ? "Expend_Card_Box" : "Expend_Box");
        Shows(Prop.GetText(13020));
        Assert.Equal(5000, Field("Coin"));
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
    public void BuyCoinCostsFiftyPlusTwentyAPurchaseCappedAt150()
    {
        Home("dora", ("Ingot", 2000));
        Click("MainContainer/BottomContainer/ButtonShop");
        Until(() => Application.loadedLevelName == "Shop");
        AchieveCoinContainer.Instance.UpdateView();
        host.Run(0.5f);
        Assert.Contains("label=\"50\"", host.Execute("show"));

        Click(PathEnding("MainContainer/AnchorCenter/BtnOne"));
        Until(() => PlayerData.BuyCoinNum == 1);
        Assert.Equal(2000 - 50, Field("Ingot"));
        Assert.Equal(ServerState.StartCoin + GameServer.BuyCoinAmount, Field("Coin"));

        host.Run(3.5f);
        Click(PathEnding("MainContainer/AnchorCenter/BtnTen"));
        Until(() => PlayerData.BuyCoinNum == 11);
        // purchases 2..11: 70 + 90 + 110 + 130 + 6 * 150
        Assert.Equal(2000 - 50 - 1300, Field("Ingot"));
        Assert.Equal(PlayerData.BuyCoinCost(), DefineValue.MaxBuyCoinCost);
        Assert.Equal(ServerState.StartCoin + 11 * GameServer.BuyCoinAmount, PlayerData.Coin);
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
        Assert.Equal(ServerState.StartIngot, Field("Ingot"));
        Assert.Equal(ServerState.StartIngot, PlayerData.Ingot);
        Assert.Equal(0, Field("VipPoint"));
        // the store's spinner has ended
        Assert.DoesNotContain("Loading(Clone)/ani", Host.Show());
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

        // the month card runs for its days; its daily take is once a day
        RechargeData month = server.Recharges.GetByProductId("MonthCard");
        StoreManager.PayForTest(month);
        Until(() => PlayerData.HasMonthCardReward());
        int before = Field("Ingot");
        Server.Send(NetProtocol.Server.getMonthCardGift());
        Until(() => PlayerData.MonthCardTm > 0);
        Assert.Equal(before + DefineValue.MonthCardSignInReward, Field("Ingot"));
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
        Click(EngineHost.PathOf(wei.BtnMake.gameObject));
        Until(() => PlayerData.MakeCardChipList[0] == 0);
        lock (server.Sync)
        {
            Assert.Equal(1, server.StockOf(account).Num(104));
        }

        // change the Wei card for coin
        Click(EngineHost.PathOf(wei.BtnChange.gameObject));
        Commit("Expend_Box");
        Until(() => PlayerData.MakeCardList[0] != 104);
        Assert.Equal(105, PlayerData.MakeCardList[0]);
        Assert.Equal(ServerState.StartCoin - DefineValue.MakeCardChangeCost, Field("Coin"));
    }

    [Fact]
    public void ProfitterMakesPiecesFromADroppedCard()
    {
        Home("hal");
        Profitter();
        Tap(Goods<GoodsMakeCardItem>()[0]);
        Until(() => Goods<UIShortcutMakeCard>().Count > 0);

        // a Wei card below purple (a purple one asks ConfirmBox 13408 first)
        UIShortcutMakeCard card = Goods<UIShortcutMakeCard>().First(c => Prop.propCard.Get(c.CardId).Args.Country == 1
            && Prop.propCard.Get(c.CardId).Args.Color < DefineValue.CardColorPurple);
        int cid = card.CardId;
        int owned;
        lock (server.Sync)
        {
            owned = server.StockOf(account).Num(cid);
        }
        // (the path of the popup starts "UI Root", which a typed drag cannot name)
        UICamera.Drag(card.gameObject, Host.Find(PathEnding("MainContainer/ContainerStuff")));
        host.Run(host.SettleSeconds);
        Click(PathEnding("MainContainer/BtnMakePiece"));

        CardData d = Prop.propCard.Get(cid);
        int pieces = (int)(d.decomposeToPiece * 1.5);
        Until(() => PlayerData.MakeCardChipList[0] == pieces);
        Assert.Equal(GameServer.StartMakeCardPoint - 1, PlayerData.MakeCardPoint);
        lock (server.Sync)
        {
            Assert.Equal(owned - 1, server.StockOf(account).Num(cid));
        }
    }

    [Fact]
    public void LotteryFreeDrawIsOneDrawAndShortCoinShows10008()
    {
        Home("ida", ("Coin", 300));
        Profitter();
        List<ProfitterTreasureListItem> items = Goods<ProfitterTreasureListItem>();

        // five draws cost 550 coin
        Click(items[1].transform.Find("ButtonOpera").gameObject);
        Shows(Prop.GetText(10008));
        Assert.Null(PathEnding("Profitter_Treasure_Result(Clone)"));

        int cards;
        lock (server.Sync)
        {
            cards = server.StockOf(account).Cards.Values.Sum();
        }
        int skillPoint = Field("SkillPoint");
        Click(items[0].transform.Find("ButtonOpera").gameObject);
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
    }
}
