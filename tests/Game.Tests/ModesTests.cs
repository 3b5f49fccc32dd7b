using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaxyNet;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The fight modes from the Player start, the server stand-in in this process: the PVP
// arena (match, the wait, the fight, quit-match, the treasure box), the contest ladder, the friend
// challenge (the friend a plain client of the server), the drill grounds and the train minigame.
public class ModesTests : FightRun
{
    // The server pairs the waiting players (and starts friend fights) when a test says the wait is
    // over (PairNow), not after a time of the clock that game frames do not keep to.
    public ModesTests()
    {
        server.PairWaitMs = System.Threading.Timeout.Infinite;
    }

    public override void Dispose()
    {
        base.Dispose();
        MainContainer.pvpMatching = MainContainer.pvpMatchingTrigger = false;
        Battle.requireEnterBattle = false;
    }

    // the tables, for a test that reads them before its first start
    static void Tables()
    {
        if (Prop.propMatch == null || Prop.propMatch.Get(1) == null)
        {
            LuaDataLoader.Load();
        }
    }

    // A player past the first stage, at Home (his card set and leader card are the server's: the starter ones).
    void Home(string name, params (string, object)[] fields)
    {
        StartAtHome(name, new[] { ("Level", (object)5) }.Concat(fields).ToArray());
    }

    const string Sites = "PVPMain/PVPPanel/ScrollView/Grid";
    const string Wait = "MainContainer/MiddleContainer/MatchWaitContainer";

    void Arena(string name, params (string, object)[] fields)
    {
        Home(name, fields);
        Click("MainContainer/ButtonMatch");
        Until(() => Application.loadedLevelName == "PVP" && Host.Find(Sites + "/PVP_Site(Clone)") != null, 10);
        host.Run(1);
    }

    [Fact]
    public void ArenaMatchWaitsThenFightsAStandInOpponent()
    {
        Arena("pia");
        lock (server.Sync)
        {
            server.StockOf(account).CardSets[1] = new GameServer.CardSetRow {
                Sn = 1, Country = 2, Name = "Shu Heroes", Cards = new List<int> { 206, 205, 204, 209, 203 } };
        }
        // the day's tasks (loaded at Home) hold propTask 2 "Arena", mode 1, its last fight to go
        Until(() => RoutineMgr.Instance.Data != null);
        GameServer.TaskRow arena = new GameServer.TaskRow { Tid = 2, Count = 1 };
        lock (server.Sync)
        {
            arena.Sn = server.RewardsOf(account).NextSn++;
            server.RewardsOf(account).Tasks.Add(arena);
        }
        int coin = PlayerData.Coin;
        MatchData site = Prop.propMatch.Get(1);
        Click(Sites + "/PVP_Site(Clone)");
        Click("PVPMain/MainPanel/Container/ButtonPlay");

        // the site's coin is paid, Home shows the wait, then the fight with the stand-in opponent
        Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
        Assert.Equal(coin - site.CostCoin, PlayerData.Coin);
        // its texts (11503/11504) fit the arena as well as the contest and the friend challenge
        Shows(Wait + "/LabelTitle label=\"Match\"");
        Shows(Wait + "/WaitTime/LabelTitle label=\"Waiting for an opponent...\"");
        server.PairNow();
        Until(() => Application.loadedLevelName == "Battle", 10);
        Assert.Equal(GameServer.PvpMode, Battle.Instance.ModeId);
        Assert.Equal(site.Title, Battle.Instance.oppInfo.Name);

        int won = FightByDrag() == GameServer.FightWon ? 1 : 0;
        Until(() => PlayerData.Coin == coin - site.CostCoin + won * site.Reward.Coin);
        Assert.Equal(won * (Array.IndexOf(site.Rate, site.Rate.Max()) + 1), Field("Stone"));
        // the fight, won or lost, did the arena task
        Until(() => RoutineMgr.Instance.GetItemBySn(arena.Sn) != null && RoutineMgr.Instance.GetItemBySn(arena.Sn).CanGetReward());
        // its result panels lead back to the arena; Home's Solo works at once
        LeaveFight();
        Until(() => Application.loadedLevelName == "PVP", 10);
        Click("PVPMain/PVPPanel/ButtonHome");
        SoloWorks();
    }

    // Taps through the fight's result panels till the fight is left: the coin bag and then a victory's
    // reward button once each, the other panels (level, level-up banner, result) while they wait for a
    // tap on their background; no engine error on the way.
    void LeaveFight()
    {
        HashSet<string> tapped = new HashSet<string>();
        Until(() => {
            List<string> paths = EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy).Select(o => EngineHost.PathOf(o)).ToList();
            BattleGambleCoinReward bag = UnityEngine.Object.FindObjectOfType<BattleGambleCoinReward>();
            UIBluredBackground blured = UnityEngine.Object.FindObjectsOfType<UIBluredBackground>().LastOrDefault(b => b.gameObject.activeInHierarchy && b.enabledClick && b.click.Count > 0);
            string next = blured != null ? EngineHost.PathOf(blured.bluredBg.gameObject) : null;
            tapped.Remove(next ?? "");
            if (next == null && bag != null && bag.transform.Find("WidgetCollider").GetComponent<UIWidgetBackground>().enabledClick)
            {
                next = EngineHost.PathOf(bag.transform.Find("WidgetCollider").gameObject);
                next = tapped.Contains(next) ? paths.FirstOrDefault(p => p.EndsWith("(Clone)/ButtonGetReward")) : next;
            }
            if (next != null && tapped.Add(next))
            {
                Click(next);
            }
            host.Run(0.5f);
            return Application.loadedLevelName != "Battle";
        }, 60);
        Assert.Empty(EngineHost.Errors);
    }

    // Home shows no match wait: Solo opens the stage map at once.
    void SoloWorks()
    {
        Until(() => Application.loadedLevelName == "Home", 10);
        host.Run(1);
        Assert.False(MainContainer.pvpMatching);
        Click("MainContainer/MiddleContainer/ButtonSolo");
        Until(() => Application.loadedLevelName == "PVE", 10);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ArenaRefusesARichPlayerAndAPoorOneAndQuitMatchGivesTheCoinBack()
    {
        Tables();
        MatchData site = Prop.propMatch.Get(1);
        Arena("rich", ("Coin", site.CoinLimit + 1));
        Click(Sites + "/PVP_Site(Clone)");
        Shows(Prop.GetText(11105, site.CoinLimit, site.Title));

        Arena("poor", ("Coin", site.CostCoin - 1));
        Click(Sites + "/PVP_Site(Clone)");
        Click("PVPMain/MainPanel/Container/ButtonPlay");
        Shows(Prop.GetText(10008));
        Assert.Equal(site.CostCoin - 1, Field("Coin"));

        // nobody is found before the player quits the wait: nomatch, then signOut closes it
        Arena("quitter");
        int coin = PlayerData.Coin;
        Click(Sites + "/PVP_Site(Clone)");
        Click("PVPMain/MainPanel/Container/ButtonPlay");
        Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
        Click(PathEnding("ButtonQuitMatch"));
        Until(() => !MainContainer.pvpMatching);
        Until(() => PlayerData.Coin == coin);
        Assert.Empty(server.Waiting);
        SoloWorks();
    }

    [Fact]
    public void TreasureBoxOpensWithFiveGemsForAPropBoxReward()
    {
        Arena("gemma");
        Click("PVPMain/PVPPanel/ButtonTreasureBox");
        const string Box = "UI Root/Treasure_Box_Panel(Clone)/MainContainer/Treasure_Box/Box";
        Until(() => Host.Find(Box) != null);
        Click(Box);
        Shows(Prop.GetText(11204));

        lock (server.Sync)
        {
            account.Player["Stone"] = GameServer.BoxStones;
        }
        Arena("gemma2", ("Stone", GameServer.BoxStones));
        int coin = PlayerData.Coin, ingot = PlayerData.Ingot;
        Click("PVPMain/PVPPanel/ButtonTreasureBox");
        Until(() => Host.Find(Box) != null);
        Click(Box);
        Until(() => PlayerData.Stone == 0);
        Until(() => PlayerData.Coin > coin || PlayerData.Ingot > ingot || Field("Coin") == coin && Field("Ingot") == ingot);
        BoxData[] rows = { Prop.propBox.Get(1), Prop.propBox.Get(2), Prop.propBox.Get(3) };
        Assert.Contains(rows, r => r.Reward.Coin == PlayerData.Coin - coin && r.Reward.Ingot == PlayerData.Ingot - ingot);
        // the box open, a tap on the panel's background closes it
        Until(() => UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>().GetComponent<UIBluredBackground>().enabledClick);
        Click("UI Root/Treasure_Box_Panel(Clone)/bluredBg");
        Until(() => UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>() == null);
    }

    [Fact]
    public void TrainFromTheSoulPanelAsksForCoinThenShowsTheClashResult()
    {
        Home("tom", ("Coin", GameServer.TrainCost));
        Click("MainContainer/MiddleContainer/ButtonTrain");
        Until(() => Application.loadedLevelName == "Train");
        host.Run(1);
        Click(PathEnding("ButtonPlay"));
        Shows(Prop.GetText(11704));

        lock (server.Sync)
        {
            account.Player["Coin"] = 1000;
        }
        PlayerData.Coin = 1000;
        int soul = PlayerData.Soul;
        Click(PathEnding("ButtonPlay"));
        host.Run(1);
        Click(PathEnding("Archer"));
        Until(() => server.TrainResults.ContainsKey(account));
        Until(() => PlayerData.Coin == 1000 - GameServer.TrainCost);
        // the clash's result plate shows the server's result
        string[] plates = { "DefeatPlate", "DrawPlate", "VictoryPlate" };
        Until(() => PathEnding("BattlePanel/BattleResult/" + plates[server.TrainResults[account] + 1]) != null);
        // and the soul it paid counts in
        Shows("BattlePanel/Soul/Own_Soul/Number label=\"" + (soul + GameServer.TrainSoul[server.TrainResults[account] + 1]) + "\"");
        Click(PathEnding("ButtonHome"));
        Until(() => Application.loadedLevelName == "Home");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ContestPlaysWithinItsHoursLocksALevelAndGivesTheMonthGift()
    {
        // a new account is given the month it begins in; turned back by one, its gift is offered
        int month;
        lock (server.Sync)
        {
            month = server.State.Create("cleo").Int("ContestGiftTm");
        }
        Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMM")), month);
        int last = int.Parse(DateTime.ParseExact(month.ToString(), "yyyyMM", null).AddMonths(-1).ToString("yyyyMM"));
        Home("cleo", ("ContestLevel", 7), ("ContestGiftTm", last));
        Click("MainContainer/ButtonContest");
        Until(() => Application.loadedLevelName == "Contest", 10);
        host.Run(1);
        Assert.Empty(EngineHost.Errors);

        // the month gift of the level (the panel shows when the last one is of an earlier month), with a card
        ContestDataReward gift = Prop.propContest.Get(7).Reward;
        int coin = PlayerData.Coin, cards = OpenedCardMgr.Instance.GetCardNumById(gift.CardID);
        string take = null;
        Until(() => (take = PathEnding("ContestMonthReward(Clone)/MainContainer/BtnOpera")) != null);
        // its black diamond purse says where they are won
        Click(PathEnding("ContestMonthReward(Clone)/Own_Black_Diamond/Icon"));
        Shows(Prop.GetText(10601));
        Click(take);
        Until(() => PlayerData.ContestGiftTm == month);
        Assert.Equal(coin + gift.Coin, Field("Coin"));
        Assert.Equal(gift.BlackDiamond, Field("BlackDiamond"));
        Until(() => OpenedCardMgr.Instance.GetCardNumById(gift.CardID) == cards + gift.CardCount);
        Assert.Empty(EngineHost.Errors);

        // the month after, the gift of a level with no black diamonds (its bag hidden): its coin and item.
        // The screen is left by its Home button and entered again once the server has sent the player the
        // level and gift month (its guide steps and month gift read them when it is entered)
        void Reenter(int level, int giftTm)
        {
            Click("ContestMain/ButtonHome");
            Until(() => Application.loadedLevelName == "Home", 10);
            lock (server.Sync)
            {
                account.Player["ContestLevel"] = level;
                account.Player["ContestGiftTm"] = giftTm;
                server.SendTo(account, "valueInt", account.Pid, "ContestLevel", level);
                server.SendTo(account, "valueInt", account.Pid, "ContestGiftTm", giftTm);
            }
            Until(() => PlayerData.ContestLevel == level && PlayerData.ContestGiftTm == giftTm);
            Click("MainContainer/ButtonContest");
            Until(() => Application.loadedLevelName == "Contest", 10);
        }
        ContestDataReward plain = Prop.propContest.Get(0).Reward;
        int items = ExtendBagMgr.Instance.GetItemNumById(plain.ItemID);
        coin = Field("Coin");
        Reenter(0, last);
        Until(() => (take = PathEnding("ContestMonthReward(Clone)/MainContainer/BtnOpera")) != null);
        Click(take);
        Until(() => ExtendBagMgr.Instance.GetItemNumById(plain.ItemID) == items + plain.ItemCount);
        Assert.Equal(coin + plain.Coin, Field("Coin"));
        host.Run(3);
        Assert.Empty(EngineHost.Errors);
        Reenter(7, month);

        // a level lock for the ingot of the first purchase
        int ingot = PlayerData.Ingot;
        Click("ContestMain/Level/Lock");
        Shows(Prop.GetText(11001, 0));
        Commit("Expend_Box");
        Until(() => PlayerData.ContestLevelLock == 1);
        Assert.Equal(ingot - Prop.propAnyTime.Get(1).ContestLvProtect, PlayerData.Ingot);

        // the card set and the leader card picked from the screen's pickers
        Click("ContestMain/ButtonCardSet");
        Click(Labelled("Card_Set_Item(Clone)", Prop.propCardSet.Get(1).Name));
        Click("ContestMain/ButtonLeaderCard");
        Click(Labelled("Leader_Card_Select(Clone)", "cleo"));
        Until(() => UnityEngine.Object.FindObjectOfType<CardSetSelectContainer>() == null && UnityEngine.Object.FindObjectOfType<LeaderCardSelectContainer>() == null);
        Click("ContestMain/ButtonPlay");
        if (!ContestMain.CheckOpen())
        {
            Shows(Prop.GetText(11010));
            return;
        }
        Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
        server.PairNow();
        Until(() => Application.loadedLevelName == "Battle", 10);
        Assert.Equal(GameServer.ContestMode, Battle.Instance.ModeId);
        // given up: lost, the lock kept the points
        Until(() => Host.Find(SwapCommit) != null);
        Click(SwapCommit);
        Until(() => Battle.Instance.waitPut, 30);
        Click("BattleMain/AnchorTopLeft/BtnSurrender");
        Commit("Confirm_Box");
        Until(() => PlayerData.ContestLevelLock == 0);
        // the fail tip's Try again: a new contest fight with the player's set and leader card
        Tap("ContestDefeatPanel(Clone)/FailTipContainer/Button1");
        Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
        server.PairNow();
        Until(() => Application.loadedLevelName == "Battle", 10);
        Assert.Equal(GameServer.ContestMode, Battle.Instance.ModeId);
        int result = FightByDrag();
        // the level box and the reward show the level the fight started from
        Assert.Equal(7, PlayerData.BeforeBattleContestLevel);
        if (result == GameServer.FightWon)
        {
            Until(() => PlayerData.ContestPoint == Prop.propContest.Get(7).WinExp);
        }
        LeaveFight();
        Until(() => Application.loadedLevelName == "Contest", 10);
    }

    // The contest's black-card shop: a card dearer than the player's black diamonds is refused
    // before it is asked for (10602); one he can pay is bought (buyGoods 3): the diamonds go, the card
    // comes (10604).
    [Fact]
    public void BlackCardShopRefusesShortDiamondsAndSellsACard()
    {
        Tables();
        GoodsRankData cheap = Prop.propGoodsRank.Get(1), dear = Prop.propGoodsRank.Get(3);
        Home("blake", ("BlackDiamond", cheap.BlackDiamond));
        Click("MainContainer/ButtonContest");
        Until(() => Application.loadedLevelName == "Contest", 10);
        host.Run(1);
        Assert.Empty(EngineHost.Errors);
        Click("ContestMain/ButtonBuyCard");
        string goods = null;
        Until(() => (goods = PathEnding("Black_Card_Goods_Page(Clone)/Grid/Goods_1")) != null);
        goods = goods.Substring(0, goods.Length - 1);

        Click(goods + "3");
        Commit("Expend_Card_Box");
        Shows(Prop.GetText(10602));
        Assert.Equal(cheap.BlackDiamond, Field("BlackDiamond"));

        int cards = OpenedCardMgr.Instance.GetCardNumById(cheap.Card.Id);
        Click(goods + "1");
        Commit("Expend_Card_Box");
        Until(() => PlayerData.BlackDiamond == 0);
        // the client holds the card at once
        Until(() => OpenedCardMgr.Instance.GetCardNumById(cheap.Card.Id) == cards + cheap.Card.Num);
        Assert.Empty(EngineHost.Errors);
        Shows(Prop.GetText(10604, cheap.BlackDiamond, Prop.propCard.Get(cheap.Card.Id).ColoredName));
        lock (server.Sync)
        {
            Assert.Contains(server.StockOf(account).Cards, c => c.Key == cheap.Card.Id && c.Value >= cheap.Card.Num);
        }
        Click(PathEnding("Black_Card_Goods_Container(Clone)/MainContainer/BtnClose"));
        Until(() => UnityEngine.Object.FindObjectOfType<BlackCardGoodsContainer>() == null);
    }

    const string Countries = "DrillMain/mCountryGrid/";
    const string Levels = "DrillMain/mDiffcultyGrid/Difficulty_";

    // (the drill's fields given at log-in: the client keeps an earlier log-in's where none come)
    void Drill(string name, params (string, object)[] fields)
    {
        Home(name, new[] { ("TrainNum", (object)0), ("TrainLv", 0), ("TrainBuy", 0) }.Concat(fields).ToArray());
        Click("MainContainer/MiddleContainer/ButtonDrill");
        Until(() => Application.loadedLevelName == "Drill" && Host.Find(Countries + "Wei") != null, 10);
        host.Run(1);
    }

    // The drill as the Player plays it: Wei, a level above the one open is refused (15102), no try
    // left: Begin refused (15103), a try bought (ExpendBox 15109, buyTrain), Begin with the Wei set:
    // the fight won, the try counted (valTrainNum), the victory panel's stars and reward, back to Drill.
    [Fact]
    public void DrillFromItsScreenBuysATryFightsAndCountsIt()
    {
        Drill("drew");
        Click(Countries + "Wei");
        Shows(Prop.GetText(15107, 0));
        Click(Levels + "2");
        Shows(Prop.GetText(15102));
        Click(Levels + "1");
        Until(() => Host.Find("DrillMain/oppName").GetComponent<UILabel>().text == Prop.propDrill.Get(11).Name);
        Click("DrillMain/btnPlay");
        Shows(Prop.GetText(15103));

        int ingot = PlayerData.Ingot;
        Click("DrillMain/btnFastBuy");
        Commit("Expend_Box");
        Until(() => DrillMain.GetNumByCountry(PlayerData.TrainNum, 1) == 1);
        Assert.Equal(ingot - Prop.propAnyTime.Get(1).DrillCostIngot, Field("Ingot"));

        Click("DrillMain/btnPlay");
        Until(() => Application.loadedLevelName == "Battle", 10);
        Assert.True(Battle.Instance.IsDrill);
        Assert.Equal(11, Battle.Instance.FieldId);
        Assert.Equal(GameServer.FightWon, FightByDrag());
        Until(() => PlayerData.TrainNum == 0);
        Assert.Equal(1, DrillMain.GetNumByCountry(PlayerData.TrainLv, 1));
        // the won drill's panel: the stars the server kept for it, its reward taken, then a tap on its
        // background leads back to the drill
        int stars;
        lock (server.Sync)
        {
            stars = server.AcheOf(account, Prop.propDrill.Get(11).ChgAche).Num;
        }
        const string panel = "Drill_Victory_Panel(Clone)";
        Shows(panel + "/Star/" + stars + " sprite=star", 30);
        Shows(panel + "/Reward/Coin label=\"" + Prop.propDrill.Get(11).Reward.Coin + "\"");
        Tap(panel + "/ButtonGetReward");
        Continue(panel);
        Until(() => Application.loadedLevelName == "Drill" && Host.Find(Countries + "Wei") != null, 10);
        Assert.Empty(EngineHost.Errors);
    }

    // The drill's checks: Qun opens on its propCron days only (15101), fast training needs the
    // drill's 3 stars (11106) and then gives its rewards at once (fastTrain, valTrainNum: the
    // fast-finish panel; the button busy till the answer), the day's buys run out (15108).
    [Fact]
    public void DrillQunDaysFastTrainAfterThreeStarsAndTheBuyLimit()
    {
        Tables();
        DrillData first = Prop.propDrill.Get(11);
        lock (server.Sync)
        {
            server.AddAche(server.State.GetOrCreate("dina"), first.ChgAche, 3);
        }
        Drill("dina", ("TrainNum", 1), ("TrainLv", 1), ("TrainBuy", 3));
        Click(Countries + "Qun");
        if (!DrillMain.CheckDrillOpen(11))
        {
            string days = Prop.GetText(15106, Prop.GetText(15104)) + Prop.GetText(15105, Prop.ChineseNumber(6));
            Shows(Prop.GetText(15101, Prop.GetText(10016), days, "05:00"));
        }
        Click(Countries + "Wei");
        // level 2, never won: no stars
        Click(Levels + "2");
        Click("DrillMain/btnFastOne");
        Shows(Prop.GetText(11106));

        // level 1, won with 3 stars
        Click(Levels + "1");
        int coin = PlayerData.Coin;
        GameObject fast = Host.Find("DrillMain/btnFastOne");
        UICamera.Click(fast);
        Assert.False(fast.GetComponent<UIButton>().isEnabled);
        Until(() => PlayerData.TrainNum == 0);
        Assert.Equal(coin + first.Reward.Coin, Field("Coin"));
        Shows(string.Format(Localization.Get("Label_352"), Prop.GetCountryName(1), 1));

        // no try left, and the day's fourth buy has no price
        Click("DrillMain/btnFastBuy");
        Shows(Prop.GetText(15108, 3));
    }

    // bob (a plain client of the server) and amy, at Home, made friends: bob asks, amy agrees.
    void Befriend(Peer bob, Account bobAccount)
    {
        Home("amy");
        bob.Send("inviteFriend", "amy", 0);
        bob.Wait("inviteFriend");
        Server.Send(NetProtocol.Server.ackInviteFriend(bobAccount.Pid, GameServer.FriendAgree));
        bob.Wait("addFriend");
        Server.Send(NetProtocol.Server.loadFriend());
        Until(() => FriendInfoMgr.Instance.GetItemByPid(bobAccount.Pid) != null);
    }

    [Fact]
    public void FriendChallengeAcceptedFightsBothRefusedOrOfflineShowTheirTexts()
    {
        Account bobAccount = Make("bob");
        using (Peer bob = new Peer(server.Port, "bob"))
        {
            Befriend(bob, bobAccount);

            // amy challenges; bob refuses: 14124
            Server.Send(NetProtocol.Server.queryFriendMatch(bobAccount.Pid));
            Assert.Equal(account.Pid, bob.Wait("friendQuery").ReadInt());
            bob.Send("ackFriendQuery", account.Pid, 1);
            Shows(Prop.GetText(14124, "bob"));

            // again; bob accepts: 14129, both choose their sets, the fight starts
            Server.Send(NetProtocol.Server.queryFriendMatch(bobAccount.Pid));
            bob.Wait("friendQuery");
            bob.Send("ackFriendQuery", account.Pid, 0);
            Shows(Prop.GetText(14129, "bob"));
            Until(() => PathEnding("Friend_Challenge_Container(Clone)/MainContainer/ButtonPlay") != null);
            bob.Wait("friendMatch");
            bob.Send("friendMatch", "{\"sn\":1,\"xcard\":1,\"bid\":" + account.Pid + "}");
            // the panel takes the player's set and leader card once their lists have come
            Until(() => CardSetMgr.Instance.IsLoaded && LeaderCardMgr.Instance.IsLoaded);
            Click(PathEnding("Friend_Challenge_Container(Clone)/MainContainer/ButtonPlay"));
            Shows(Prop.GetText(14132));
            Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
            server.PairNow();
            Until(() => Application.loadedLevelName == "Battle", 10);
            Assert.Equal(bobAccount.Pid, Battle.Instance.oppInfo.Pid);
            Packet fight = bob.Wait("enterBattle");
            Assert.Equal(account.Pid, fight.ReadInt());
            Assert.Equal(GameServer.FriendMode, fight.ReadInt());
            // fought on its field to the result panels, which lead back Home, where Solo works at once
            FightByDrag();
            LeaveFight();
            SoloWorks();
        }
        // bob gone: offline, 14125
        host.Run(1);
        Server.Send(NetProtocol.Server.queryFriendMatch(bobAccount.Pid));
        Shows(Prop.GetText(14125, "bob"));
    }

    [Fact]
    public void AChallengedFriendSees14128AndAcceptsThenChoosesACardSet()
    {
        Account bobAccount = Make("bob");
        using (Peer bob = new Peer(server.Port, "bob"))
        {
            Befriend(bob, bobAccount);

            bob.Send("queryFriendMatch", account.Pid);
            Shows(Prop.GetText(14128, "bob"));
            Commit("Confirm_Box");
            Packet answer = bob.Wait("ackQueryFriendMatch");
            Assert.Equal(account.Pid, answer.ReadInt());
            Assert.Equal(GameServer.ChallengeAgree, answer.ReadInt());
            Until(() => PathEnding("Friend_Challenge_Container(Clone)/MainContainer/ButtonPlay") != null);
            // the challenge window closes by its button, which calls the challenge off for both; the
            // canceller hears only his own hint (14134), bob that amy called it off
            Click(PathEnding("Friend_Challenge_Container(Clone)/MainContainer/BtnClose"));
            Until(() => UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>() == null);
            Assert.Equal(account.Pid, bob.Wait("cancelFriendMatch").ReadInt());
            bob.Wait("signOut");
            host.Run(0.5f);
            Assert.Contains(Prop.GetText(14134), Host.Show());
            Assert.DoesNotContain(Prop.GetText(14133, "bob"), Host.Show());
            Assert.Empty(EngineHost.Errors);
        }
    }
}
