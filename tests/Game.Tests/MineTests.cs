using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The country mines from the Player start, the server stand-in in this process: extract,
// speed up, finish and reap one's own mines; search, look at and raid another player's mine (the
// raid's fight played by the moves the battle panels make); the defence log and mine power.
public class MineTests : GameRun
{
    public MineTests()
    {
        // the battle scene's field (it plays the fight's steps), as the battle tests have it
        string[] roots = Scenes.Roots["Battle"];
        if (!roots.Contains("BattleField"))
        {
            Scenes.Roots["Battle"] = new[] { "BattleField" }.Concat(roots).ToArray();
        }
    }

    void Home(string name, params (string, object)[] fields)
    {
        // a new start of the game: no screen to return to, no mine found
        UIWindowManager.homeRedirect = string.Empty;
        MineContainer.mineState = MineContainer.MineState.MineMain;
        CountryMineMgr.Instance.ClearOtherData();
        StartAtHome(name, new[] { ("Level", (object)5) }.Concat(fields).ToArray());
    }

    const string Mines = "UIWindowManager/Mine/MineContainer/Container/";
    // the mine power purse, tapped on its icon
    const string Power = "UIWindowManager/Mine/Power/Own_Power/Icon";
    const string Extract = "UI Root/Extract_Treasure_Panel(Clone)/MainContainer/";
    const string Show = "UI Root/MyTreasure_Show_Panel(Clone)/MainContainer/";
    const string SpeedUp = "UI Root/Extract_SpeedUp_Panel(Clone)/MainContainer/";

    void Mine(string name, params (string, object)[] fields)
    {
        Home(name, new[] { ("Xcard", (object)1) }.Concat(fields).ToArray());
        Click("MainContainer/MiddleContainer/ButtonMine");
        Until(() => Application.loadedLevelName == "Mine" && Host.Find(Mines + "Mine_Wei") != null, 10);
        host.Run(1);
    }

    void Work(string mine, string type, string time)
    {
        Click(Mines + mine);
        Click(Extract + "TypeArea/Grid/" + type);
        Click(Extract + "TimeArea/Grid/" + time);
        Click(Extract + "ElseArea/ButtonExtract");
        Until(() => Host.Find(Extract) == null);
        Working(mine);
    }

    // The client's clock may trail the server's by up to a second (its offset taken at log-in): a
    // mine just started is working for the client once its start second has come there too.
    void Working(string mine)
    {
        int country = (int)Enum.Parse(typeof(CountryType), mine.Substring("Mine_".Length));
        DateTime until = DateTime.UtcNow.AddSeconds(3);
        while (CountryMineMgr.Instance.CheckStateByCountry(country) != 1 && DateTime.UtcNow < until)
        {
            host.Run(0.1f);
        }
        Assert.Equal(1, CountryMineMgr.Instance.CheckStateByCountry(country));
    }

    // Wei's idle mine: Extract asks for gold or iron (11921), then the hours (11922), then the mine runs.
    void ExtractIron()
    {
        // (the panel closes by its button and opens again)
        Click(Mines + "Mine_Wei");
        Click(Extract + "BtnClose");
        Until(() => Host.Find(Extract) == null);
        Click(Mines + "Mine_Wei");
        Click(Extract + "ElseArea/ButtonExtract");
        Shows(Prop.GetText(11921));
        Click(Extract + "TypeArea/Grid/Type_2");
        Click(Extract + "ElseArea/ButtonExtract");
        Shows(Prop.GetText(11922));
        Click(Extract + "TimeArea/Grid/Time_1");
        Click(Extract + "ElseArea/ButtonExtract");
        Shows(Prop.GetText(11935));
        Until(() => Host.Find(Extract) == null);
        Working("Mine_Wei");
        Assert.Equal(Localization.Get("Label_380"), Host.Find(Mines + "Mine_Wei/Desc/Label").GetComponent<UILabel>().text);
    }

    // The yield of Wei's iron mine as the client reckons it (MineContainer.OnGetReward).
    static int Yield()
    {
        CountryMine m = CountryMineMgr.Instance.GetMineByCountry((int)CountryType.Wei);
        return (int)(m.Speed * m.SpeedRate * (Prop.propMineral.Get(m.Mode).Hour - m.AttackCount * 0.8f));
    }

    [Fact]
    public void ExtractSpeedUpFinishAndReapBringTheIron()
    {
        Mine("mia", ("Ingot", 500));
        // the day's tasks (loaded at Home) hold propTask 5 "Miner", mode 6: work a mine once
        Until(() => RoutineMgr.Instance.Data != null);
        GameServer.TaskRow miner = new GameServer.TaskRow { Tid = 5, Count = 1 };
        lock (server.Sync)
        {
            miner.Sn = server.RewardsOf(account).NextSn++;
            server.RewardsOf(account).Tasks.Add(miner);
        }
        ExtractIron();
        Until(() => RoutineMgr.Instance.GetItemBySn(miner.Sn) != null && RoutineMgr.Instance.GetItemBySn(miner.Sn).CanGetReward());
        MineralDate row = Prop.propMineral.Get(11);
        CountryMine mine = CountryMineMgr.Instance.GetMineByCountry((int)CountryType.Wei);
        Assert.Equal(11, mine.Mode);
        // the speed the extract panel showed: the table's operators over the card set's score
        Assert.Equal(row.OperatorOfSpeed1 + CardSetMgr.Instance.GetItemBySn(1).GetScore() / row.OperatorOfSpeed2, mine.Speed);
        Assert.Equal(mine.TmStart + (int)(row.Hour * 3600), mine.TmEnd);

        // speed up: no way picked 11927, then the table's coin
        Click(Mines + "Mine_Wei");
        Click(Show + "ElseArea/ButtonSpeedUp");
        Click(SpeedUp + "ElseArea/ButtonSpeedUp");
        Shows(Prop.GetText(11927));
        // the speed-up and mine panels close by their buttons
        Click(SpeedUp + "BtnClose");
        Click(Show + "BtnClose");
        Until(() => Host.Find(SpeedUp) == null && Host.Find(Show) == null);
        Click(Mines + "Mine_Wei");
        Click(Show + "ElseArea/ButtonSpeedUp");
        Click(SpeedUp + "TypeArea/Grid/Type_1");
        Click(SpeedUp + "ElseArea/ButtonSpeedUp");
        Until(() => PlayerData.Coin == ServerState.StartCoin - row.SpeedUpByCoin);
        Until(() => mine.IsSpeedUp());
        Assert.Equal(row.SpeedUpByCoinRate, mine.SpeedRate, 3);
        Assert.Equal(ServerState.StartCoin - row.SpeedUpByCoin, Field("Coin"));

        // finish now: a minute of ingot for each minute left
        int pay = mine.FinshPay();
        Assert.InRange(pay, (int)(row.Hour * 60) - 1, (int)(row.Hour * 60));
        Click(Show + "ElseArea/ButtonFinish");
        Commit("Expend_Box");
        Until(() => PlayerData.Ingot == 500 - pay);
        Until(() => Host.Find(Show) == null);
        Assert.Equal(500 - pay, Field("Ingot"));

        // reap: the iron arrives
        int yield = Yield();
        // the end second itself still counts as working (PropCron.CheckTime): a real second on (two
        // on a client clock a second behind the server's)
        DateTime until = DateTime.UtcNow.AddSeconds(3);
        while (mine.CheckTime() != 1 && DateTime.UtcNow < until)
        {
            System.Threading.Thread.Sleep(100);
        }
        Assert.Equal(1, mine.CheckTime());
        Click(Mines + "Mine_Wei");
        Until(() => PlayerData.Iron == GameServer.StarterIron + yield);
        Assert.Equal(GameServer.StarterIron + yield, Field("Iron"));
        host.Run(4);
        Assert.Null(CountryMineMgr.Instance.GetMineByCountry((int)CountryType.Wei));
        Assert.Equal(Localization.Get("Label_367"), Host.Find(Mines + "Mine_Wei/Desc/Label").GetComponent<UILabel>().text);
        Assert.DoesNotContain(EngineHost.Errors, e => e.StackTrace.Contains("Mine"));
    }

    // The card set row of the choice the show panel opens.
    static string SetRow(int sn)
    {
        foreach (UIShortcutCardSetSelect r in UnityEngine.Object.FindObjectsOfType<UIShortcutCardSetSelect>())
        {
            if (r.Sn == sn && r.gameObject.activeInHierarchy)
            {
                return TypedPath(r.transform);
            }
        }
        return null;
    }

    [Fact]
    public void ARunningMineChangesItsCardSetFromItsPanelAndYieldsAtTheNewSetsSpeed()
    {
        Mine("nia");
        lock (server.Sync)
        {
            server.StockOf(account).CardSets[2] = new GameServer.CardSetRow { Sn = 2, Country = 1, Name = "Wei Guard", Cards = new List<int> { 101, 102, 103 } };
            server.StockOf(account).CardSets[3] = new GameServer.CardSetRow { Sn = 3, Country = 2, Name = "Shu", Cards = new List<int> { 201, 202, 203 } };
        }
        Server.Send(NetProtocol.Server.getAllCardSetList());
        Until(() => CardSetMgr.Instance.IsLoaded && CardSetMgr.Instance.GetItemBySn(3) != null);
        ExtractIron();
        // one mine screen: the search panel's link to it is the screen itself
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MineContainer>());
        CountryMine mine = CountryMineMgr.Instance.GetMineByCountry((int)CountryType.Wei);
        int other = mine.CardSet == 1 ? 2 : 1;

        // the choice offers Wei's sets only; the other one is taken
        Click(Mines + "Mine_Wei");
        Click(Show + "ElseArea/ButtonCardSet");
        Until(() => SetRow(other) != null);
        Assert.NotNull(SetRow(mine.CardSet));
        Assert.Null(SetRow(3));
        Click(SetRow(other));
        Until(() => mine.CardSet == other);
        MineralDate row = Prop.propMineral.Get(mine.Mode);
        int speed = (int)(row.OperatorOfSpeed1 + CardSetMgr.Instance.GetItemBySn(other).GetScore() / row.OperatorOfSpeed2);
        Assert.Equal(speed, mine.Speed);
        Assert.Equal(CardSetMgr.Instance.GetItemBySn(other).GetScore().ToString(), Host.Find(Show + "ElseArea/Effective").GetComponent<UILabel>().text);
        lock (server.Sync)
        {
            GameServer.MineRow kept = server.MinesOf(account).Mines[(int)CountryType.Wei];
            Assert.Equal((other, speed), (kept.CardSet, kept.Speed));
        }
        // a set of another country is not taken for the mine
        Server.Send(NetProtocol.Server.mineChangeCard(mine.Sn, mine.Xcard, 3));
        host.Run(1);
        lock (server.Sync)
        {
            Assert.Equal(other, server.MinesOf(account).Mines[(int)CountryType.Wei].CardSet);
        }

        // finishing it now costs more ingot than the player has (10009): nothing is sent
        int pay = mine.FinshPay();
        Assert.True(pay > ServerState.StartIngot);
        Click(Show + "ElseArea/ButtonFinish");
        Commit("Expend_Box");
        Shows(Prop.GetText(10009));
        Assert.Equal(0, mine.CheckTime());
        Assert.Equal(ServerState.StartIngot, Field("Ingot"));
        Assert.DoesNotContain(EngineHost.Errors, e => e.StackTrace.Contains("Mine"));
    }

    const string Spoliate = "UIWindowManager/Mine/MineContainer/spoliateMineContainer/Container/";
    const string Grab = "UI Root/Grab_Treasure_Panel(Clone)/MainContainer/";

    // Another player with a gold mine running in Wei, worked with a card set of no army cards.
    Account Owner(string name)
    {
        lock (server.Sync)
        {
            Account owner = server.State.Create(name);
            owner.Player["Name"] = name;
            server.StockOf(owner).CardSets[2] = new GameServer.CardSetRow { Sn = 2, Country = 1, Name = "Wei Flags", Cards = new List<int> { 107, 108, 109 } };
            Assert.NotNull(server.StartMine(owner, (int)CountryType.Wei, 1, 1, 2));
            return owner;
        }
    }

    static List<BattleStep> Steps()
    {
        List<BattleStep> steps = new List<BattleStep>();
        for (BattleStep s = Battle.Instance.GetCurrentStep(); s != null; s = Battle.Instance.GetNextStep(s))
        {
            steps.Add(s);
        }
        return steps;
    }

    void Step(BattleStep.Step kind)
    {
        Until(() => Steps().Any(s => s.step == kind));
    }

    [Fact]
    public void SearchLookAndRaidAnotherPlayersMineThroughAFight()
    {
        Account owner = Owner("olga");
        GameServer.MineRow target;
        lock (server.Sync)
        {
            target = server.MinesOf(owner).Mines[(int)CountryType.Wei];
        }
        Mine("mia", ("MinePower", 1));
        int coin = PlayerData.Coin;

        // the free search of VIP 0, then a paid one
        Assert.Equal(1, Prop.propVip.Get(0).FreeMineQueryNum);
        Click(Mines + "Btn_Spoliate");
        Click(Spoliate + "Search/SearchMine");
        Shows(Prop.GetText(11951), 8);
        Assert.Equal(coin, PlayerData.Coin);
        Assert.Equal(target.Sn, CountryMineMgr.Instance.OtherData.Sn);
        Until(() => Host.Find(Spoliate + "Found/FoundMine") != null);
        Click(Spoliate + "Found/ButtonReSearch");
        Until(() => PlayerData.Coin == coin - 5, 8);
        Assert.Equal(coin - 5, Field("Coin"));

        // a look at the owner's leader card costs 3 coin
        host.Run(4);
        Click(Spoliate + "Found/FoundMine");
        Click(Grab + "BtnClose");
        Until(() => Host.Find(Grab) == null);
        Click(Spoliate + "Found/FoundMine");
        Click(Grab + "ButtonCheck");
        Until(() => PlayerData.Coin == coin - 8);
        Assert.NotNull(Prop.propCard.Get(-CountryMineMgr.Instance.OtherData.Xcard));
        // the owner's leader card shows, under the leaders' own country title
        Shows("Card_Display(Clone)/MainContainer/Card_Detail/NameHero label=\"olga\"");
        Shows("Card_Display(Clone)/MainContainer/Card_Detail/Country sprite=title_country_zhu");

        // a raid needs 2 mine power: 11942; bought for the table's ingot, then the fight
        Click(Grab + "ButtonGrab");
        Shows(Prop.GetText(11942));
        Click(Power);
        Commit("Expend_Box");
        Until(() => PlayerData.MinePower == 1 + GameServer.MinePowerBought);
        Assert.Equal(ServerState.StartIngot - Prop.propAnyTime.Get(1).BuyMinePower, Field("Ingot"));
        Click(Grab + "ButtonGrab");
        Until(() => Application.loadedLevelName == "Battle", 10);
        Assert.True(Battle.Instance.IsMine);
        Assert.Equal(owner.Pid, Battle.Instance.oppInfo.Pid);
        Assert.Equal(GameServer.MinePowerBought - 1, PlayerData.MinePower);

        Step(BattleStep.Step.SWAPCARD);
        Server.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
        Step(BattleStep.Step.WAITPUT);
        Battle.Instance.FinishRound(new int[5]);
        Step(BattleStep.Step.WAITROUND);
        Until(() => Battle.Instance.battleField != null);
        Battle.Instance.FinishRoundPlay();
        Step(BattleStep.Step.ACCOMPLETE);
        Assert.Equal(1, Battle.Instance.result);

        // a gold mine: the raider takes an hour's yield in coin; the owner's record of it
        Until(() => PlayerData.Coin == coin - 8 + target.Speed);
        lock (server.Sync)
        {
            GameServer.MineLogRow log = server.MinesOf(owner).Logs.Single();
            Assert.Equal((1, target.Speed, account.Pid), (log.Win, log.Count, log.Bid));
            Assert.Equal(1, target.AttackCount);
        }
    }

    [Fact]
    public void DefenceRecordGivesOneMinePowerOnce()
    {
        lock (server.Sync)
        {
            Account raider = server.State.Create("rob");
            raider.Player["Name"] = "rob";
        }
        // the day's mine power purchases used up
        Mine("olga", ("MinePowerBuy", 5));
        lock (server.Sync)
        {
            server.MinesOf(account).Logs.Add(new GameServer.MineLogRow {
                Sn = 7, Minsn = 1, Aid = account.Pid, Country = (int)CountryType.Wei, Mode = 11, Count = 6, Bid = 100001, Bname = "rob",
                TmAtk = GameServer.MineNow() - 150, Win = 1 });
        }
        Server.Send(NetProtocol.Server.mineLog());
        Until(() => CountryMineMgr.Instance.LogData.Count == 1);

        Click(Mines + "Btn_DefensiveLog");
        string record = null;
        Until(() => (record = PathEnding("Grid/Record7")) != null);
        // (two and a half minutes ago: "2 min" also on a client clock a second behind the server's)
        Shows(Prop.GetText(11911, "2" + Localization.Get("Label_354"), Prop.GetCountryName((int)CountryType.Wei), Prop.GetText(11914)));
        Shows(Prop.GetText(11912, 6));
        // it closes by its button; opened again, a tap on the record takes its reward
        Click(PathEnding("Defense_Record_Panel(Clone)/MainContainer/BtnClose"));
        Until(() => PathEnding("Defense_Record_Panel(Clone)") == null);
        Click(Mines + "Btn_DefensiveLog");
        Until(() => (record = PathEnding("Grid/Record7")) != null);
        Click(record);
        Until(() => PlayerData.MinePower == GameServer.StartMinePower + 1);
        Until(() => PathEnding("Defense_Record_Panel(Clone)") == null);

        // taken once: asked again, the server gives nothing
        Server.Send(NetProtocol.Server.mineDefReward(7));
        host.Run(1);
        Assert.Equal(GameServer.StartMinePower + 1, Field("MinePower"));
        Click(Mines + "Btn_DefensiveLog");
        Shows(Prop.GetText(11915));
        // below 20 mine power the purse offers no sixth purchase
        Click(Power);
        Shows(Prop.GetText(11944, 5));
    }

    [Fact]
    public void AMineWhoseTimeIsOverPaysItsWholeYieldAndEmptyOrFullStatesSayWhy()
    {
        Mine("ray", ("MinePower", 20));
        // nothing to speed up or finish, mine power too high to buy
        Click(Mines + "Btn_OneKeySpeedUp");
        Shows(Prop.GetText(11929));
        Click(Mines + "Btn_OneKeyFinish");
        Shows(Prop.GetText(11933));
        Click(Power);
        Shows(Prop.GetText(11945));

        ExtractIron();
        lock (server.Sync)
        {
            server.AgeMines(account, 2 * 3600 + 5);
        }
        // back on the mine screen the mine is done; a tap reaps it
        Click(Mines + "ButtonHome");
        Until(() => Application.loadedLevelName == "Home");
        host.Run(1);
        Click("MainContainer/MiddleContainer/ButtonMine");
        Until(() => Application.loadedLevelName == "Mine" && Host.Find(Mines + "Mine_Wei") != null, 10);
        host.Run(1);
        Assert.Equal(Localization.Get("Label_366"), Host.Find(Mines + "Mine_Wei/Desc/Label").GetComponent<UILabel>().text);
        int yield = Yield();
        Assert.Equal(Prop.propMineral.Get(11).Hour * CountryMineMgr.Instance.GetMineByCountry((int)CountryType.Wei).Speed, yield, 0);
        Click(Mines + "Mine_Wei");
        Until(() => PlayerData.Iron == GameServer.StarterIron + yield);
        Assert.Equal(GameServer.StarterIron + yield, Field("Iron"));
    }

    [Fact]
    public void AllMinesAreSpedUpForTheSumOfTheirPricesAndFinishedForTheirMinutesLeft()
    {
        Mine("una", ("Ingot", 800));
        lock (server.Sync)
        {
            server.StockOf(account).CardSets[2] = new GameServer.CardSetRow { Sn = 2, Country = 2, Name = "Shu", Cards = new List<int> { 201, 202, 203, 207, 209 } };
        }
        // the card sets as the card set screen loads them
        Server.Send(NetProtocol.Server.getAllCardSetList());
        Until(() => CardSetMgr.Instance.IsLoaded && CardSetMgr.Instance.GetItemBySn(2) != null);
        Work("Mine_Wei", "Type_2", "Time_1");
        Work("Mine_Shu", "Type_1", "Time_2");
        Assert.Equal(2, CountryMineMgr.Instance.Data.Values.Count(m => m != null && m.CheckTime() == 0));

        const string All = "UI Root/OneKey_Extract_SpeedUp_Panel(Clone)/MainContainer/";
        Click(Mines + "Btn_OneKeySpeedUp");
        Click(All + "ElseArea/ButtonSpeedUp");
        Shows(Prop.GetText(11927));
        Click(All + "BtnClose");
        Until(() => Host.Find(All) == null);
        Click(Mines + "Btn_OneKeySpeedUp");
        Click(All + "TypeArea/Grid/Type_2");
        int price = Prop.propMineral.Get(11).SpeedUpByIngot + Prop.propMineral.Get(2).SpeedUpByIngot;
        Assert.Equal(price.ToString(), Host.Find(All + "TypeArea/Pay/Num").GetComponent<UILabel>().text);
        Click(All + "ElseArea/ButtonSpeedUp");
        Until(() => PlayerData.Ingot == 800 - price && Host.Find(All) == null);
        Assert.All(CountryMineMgr.Instance.Data.Values, m => Assert.Equal(Prop.propMineral.Get(1).SpeedUpByIngotRate, m.SpeedRate, 3));

        int pay;
        CountryMineMgr.Instance.AllMineFinishCount(out pay);
        Assert.InRange(pay, 6 * 60 - 2, 6 * 60);
        Click(Mines + "Btn_OneKeyFinish");
        Shows(Prop.GetText(11934, 2));
        Commit("Expend_Box");
        Until(() => PlayerData.Ingot == 800 - price - pay);
        Assert.Equal(800 - price - pay, Field("Ingot"));
        lock (server.Sync)
        {
            Assert.All(server.MinesOf(account).Mines.Values, m => Assert.True(m.TmEnd <= GameServer.MineNow()));
        }
    }
}
