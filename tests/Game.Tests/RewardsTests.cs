using System;
using System.Linq;
using System.IO;
using GameConfig;
using System.Collections.Generic;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Rewards: daily tasks, activities, achievements, sign-in / VIP daily / month-card gifts,
// VIP info, each from the Home scene through the Player host with the server stand-in in-process.
public class RewardsTests : GameRun
{
    // A player past the prologue and first fight, logged in to the Home scene.
    Account Home(string name, Action<Account> seed = null)
    {
        lock (server.Sync)
        {
            seed?.Invoke(server.State.GetOrCreate(name));
        }
        StartAtHome(name, ("Level", 20));
        return account;
    }

    // A request as the game sends it, then frames until the condition holds.
    void Send(GalaxyNet.Packet request, Func<bool> done)
    {
        Server.Send(request);
        Until(done);
    }

    // A request the server ignores or refuses: nothing of the player's changes meanwhile.
    void SendRefused(GalaxyNet.Packet request)
    {
        Server.Send(request);
        host.Run(1);
    }

    static GameObject FindActive(string name, string under)
    {
        foreach (GameObject go in EngineHost.AllObjects)
        {
            if (go != null && go.name == name && go.activeInHierarchy && EngineHost.PathOf(go).Contains(under))
            {
                return go;
            }
        }
        return null;
    }

    int Coin(Account a) { lock (server.Sync) { return a.Int("Coin"); } }

    int Ingot(Account a) { lock (server.Sync) { return a.Int("Ingot"); } }

    [Fact]
    public void AchievementRewardFromThePanelIsTakenOnce()
    {
        Account a = Home("anna", x => server.AcheOf(x, 7).Num = 1);
        host.Execute("click MainContainer/FloatContainer/ButtonAchievement");
        const string type = "UI Root/Achievement_Main(Clone)/MainContainer/ScrollView/Table/Type_1";
        Until(() => Host.Find(type) != null);
        host.Execute("click " + type);
        int coin = Coin(a);

        // an item of one entry takes its reward by its button, one of more opens its list (the
        // Campaign item 1001: stage 1, then 1002 stage 5)
        Shows(type + "/mGrid/Item_7/Main/Highlight sprite= label=\"Collect\"");
        Shows(type + "/mGrid/Item_7/progress label=\"1/1\"");
        host.Execute("click " + type + "/mGrid/Item_7/Main/Highlight");
        Until(() => PlayerData.Coin == coin + 100);
        Assert.True(AchievementMgr.Instance.GetItemById(7).IsFinished);
        host.Execute("wait 2");   // the coins' fly-in (the purse is the window's meanwhile)
        Shows(type + "/mGrid/Item_1001/Main/Highlight sprite= label=\"View all\"");
        host.Execute("click " + type + "/mGrid/Item_1001/Main/Highlight");
        const string list = "UI Root/Achievement_List_Container(Clone)/MainContainer/ScrollView/Grid/Achievement_List_Info(Clone)";
        Shows(list + "/Title label=\"First Victory\"");
        Shows(list + "#2/Title label=\"Veteran\"");
        host.Execute("click " + list + "/Highlight");
        Until(() => PlayerData.Coin == coin + 200 && AchievementMgr.Instance.GetItemById(1001).IsFinished);
        // the list and the achievement window close by their buttons (a row reached offers its reward,
        // 1005: level 5; one not reached nothing, 1201: contest level 3)
        host.Execute("click UI Root/Achievement_List_Container(Clone)/MainContainer/BtnClose");
        const string growth = "UI Root/Achievement_Main(Clone)/MainContainer/ScrollView/Table/Type_3";
        host.Execute("click " + growth);
        Shows(growth + "/mGrid/Item_1005/Main/Highlight sprite= label=\"Collect\"");
        Assert.Null(Host.Find(growth + "/mGrid/Item_1201/Main/Highlight"));
        host.Execute("click UI Root/Achievement_Main(Clone)/MainContainer/BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<AchievementMain>() == null && UnityEngine.Object.FindObjectOfType<AchievementListContainer>() == null);
        Assert.Empty(EngineHost.Errors);
        coin += 100;

        SendRefused(NetProtocol.Server.getAcheByNum(7));
        SendRefused(NetProtocol.Server.getAcheByNum(1002));   // stage 5 not reached
        Assert.Equal(coin + 100, Coin(a));
        Assert.Equal(coin + 100, PlayerData.Coin);
        Assert.False(AchievementMgr.Instance.GetItemById(1002).IsFinished);

        // a portrait reward (3001: 50 ingot and portrait 5)
        lock (server.Sync)
        {
            server.AcheOf(a, 3001).Num = 1;
        }
        int ingot = Ingot(a);
        Send(NetProtocol.Server.getAcheByNum(3001), () => PlayerData.Ingot == ingot + 50
            && LitJson.JsonMapper.ToObject<int[]>(PlayerData.Photos).Contains(5));
    }

    [Fact]
    public void ProgressTheClientFinishesIsKeptByTheServer()
    {
        Account a = Home("bert");
        Send(NetProtocol.Server.updAche(100, 1, 1), () => AchievementMgr.Instance.GetItemById(100).IsFinished);
        lock (server.Sync)
        {
            Assert.Equal(1, server.AcheOf(a, 100).Flag);
        }
    }

    // The reward panel's pages at Home: sign-in, VIP sign-in, month card (each tab's active page).
    const string Pages = "MainContainer/rewardPanel/Toggles/";

    void OpenPage(string tab)
    {
        Click("MainContainer/TopContainer/ButtonReward");
        Click(Pages + tab);
    }

    [Fact]
    public void SignInGiftFromThePanelOnceADayAndDaysInARowCountOn()
    {
        Account a = Home("sina");
        int coin = Coin(a);
        // the reward button opens the panel on its sign-in page
        Click("MainContainer/TopContainer/ButtonReward");
        Shows(Pages + "Signin toggle=on");
        const string page = Pages + "Signin/activeSprite/";
        Shows("label=\"" + Prop.GetText(13202, Prop.ChineseNumber(7)) + "\"");
        Click(page + "BtnSignIn");
        Until(() => PlayerData.SignInNum == 1 && PlayerData.Coin == coin + 100);
        // the day is marked signed, the button gives way to the count
        Until(() => Host.Find(page + "BtnSignIn") == null && Host.Find(page + "Grid/Day1/Signed") != null);
        Shows(Prop.GetText(13201, 1));
        Assert.True(PlayerData.IsTodaySigned());
        SendRefused(NetProtocol.Server.getSignInGift());
        Assert.Equal(coin + 100, Coin(a));
        Assert.Equal(1, PlayerData.SignInNum);

        // signed in yesterday for the third day in a row: today is day 4 (propLogin 4: 300 coin)
        Account b = Home("sven", x =>
        {
            x.Player["SignInNum"] = 3;
            x.Player["SignInTm"] = (int)DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds();
        });
        Assert.Equal(4, PlayerData.TodaySigninCount());
        coin = Coin(b);
        OpenPage("Signin");
        Click(page + "BtnSignIn");
        Until(() => PlayerData.SignInNum == 4 && PlayerData.Coin == coin + 300);
        Until(() => Host.Find(page + "Grid/Day4/Signed") != null);
        Assert.DoesNotContain(EngineHost.Errors, e => e.StackTrace.Contains("Reward"));
    }

    [Fact]
    public void VipInfoShowsLevelAndPointsAndTakesTheLevelGiftsInTurn()
    {
        Account a = Home("vera", x =>
        {
            x.Player["VipLevel"] = 2;
            x.Player["VipPoint"] = 400;
            server.AcheOf(x, 1100).Num = 1;
        });
        host.Execute("click MainContainer/TopContainer/PlayerDataTitle/Profile/Vip_Level");
        Shows(Prop.GetText(13106, 600, 3));
        Shows("sprite=VIP5");

        int ingot = Ingot(a);
        Assert.Contains("button(disabled)", Host.Show().Split('\n').First(l => l.StartsWith(VipRow(2) + "/ButtonGetReward")));
        host.Execute("click " + VipRow(1) + "/ButtonGetReward");
        Until(() => PlayerData.VipGiftLevel == 1 && PlayerData.Ingot == ingot + 10);
        Until(() => Host.Find(VipRow(1) + "/ButtonGetReward") == null && Host.Find(VipRow(1) + "/Taken") != null);
        // the next level's gift (the row's button is enabled when the list is next updated)
        Send(NetProtocol.Server.getVipLevelGift(), () => PlayerData.VipGiftLevel == 2 && PlayerData.Ingot == ingot + 30);

        // no level 3 yet
        SendRefused(NetProtocol.Server.getVipLevelGift());
        Assert.Equal(2, PlayerData.VipGiftLevel);
    }

    // The VIP info row of a level (the list renames its rows on each update: name + level).
    static string VipRow(int level)
    {
        foreach (GameObject go in EngineHost.AllObjects)
        {
            if (go != null && go.activeInHierarchy && go.name.StartsWith("Vip_Level_Info(Clone)" + level.ToString("00")) && EngineHost.PathOf(go).Contains("vipPanel"))
            {
                return EngineHost.PathOf(go);
            }
        }
        return "no row for VIP " + level;
    }

    [Fact]
    public void VipDailyGiftFromThePanelOnceADayGivesThePointsAndCoinOfTheLevel()
    {
        Account a = Home("vito", x => { x.Player["VipLevel"] = 0; x.Player["VipPoint"] = 59; });
        int coin = Coin(a);
        OpenPage("VipSignin");
        const string page = Pages + "VipSignin/activeSprite/";
        Shows(Prop.GetText(13205));
        Shows(Prop.GetText(13206, 1));
        // VIP 0: 1 point a day; 60 points make VIP 1, whose 1 point a day reaches VIP 2's 300 in 240 days
        Click(page + "BtnTakeReward");
        Until(() => PlayerData.VipLevel == 1 && PlayerData.VipPoint == 60);
        Until(() => Host.Find(page + "BtnTakeReward") == null && Host.Find(page + "Taken") != null);
        Shows(page + "Taken label=\"[523706]" + Prop.GetText(13105, 240, 2) + "[-]\"");
        Assert.True(PlayerData.IsTodayVipSigned());
        SendRefused(NetProtocol.Server.getVipDayGift());
        Assert.Equal(60, PlayerData.VipPoint);
        Assert.Equal(coin, Coin(a));
        Assert.DoesNotContain(EngineHost.Errors, e => e.StackTrace.Contains("Reward"));
    }

    const string Opera = "UI Root/Routine_Container(Clone)/MainContainer/ButtonOpera";

    void ExpendCommit()
    {
        Until(() => FindActive("BtnCommit", "Expend_Box") != null);
        host.Execute("click " + EngineHost.PathOf(FindActive("BtnCommit", "Expend_Box")));
    }

    // The list row (shortcut) of a task.
    static string TaskRow(int sn)
    {
        foreach (UIShortcutRoutine r in UnityEngine.Object.FindObjectsOfType<UIShortcutRoutine>())
        {
            if (r.Sn == sn)
            {
                return TypedPath(r.transform);
            }
        }
        return "no row for task " + sn;
    }

    [Fact]
    public void UnfinishedTaskRowJumpsToTheTasksScene()
    {
        Home("tim");
        host.Execute("click MainContainer/MiddleContainer/ButtonQuest");
        Until(() => RoutineMgr.Instance.Data != null && Host.Find(Opera) != null);
        string[] scenes = { "Match", "Contest", "Drill", "League", "SoloElite" };
        Routine task = RoutineMgr.Instance.Data.Values.First(r => scenes.Contains(r.Config.Scenes) && Host.Find(TaskRow(r.Sn)) != null);
        UIShortcutContainerRoutine list = UnityEngine.Object.FindObjectOfType<UIShortcutContainerRoutine>();
        host.Execute("click " + TaskRow(task.Sn));
        // the list closes and the battle door starts closing on that scene (the door's close
        // animation then loads it)
        Until(() => list.IsWillJumpThisScenes(task.Config.Scenes) && UnityEngine.Object.FindObjectOfType<BattleDoorPanel>() != null);
        Assert.Null(UnityEngine.Object.FindObjectOfType<RoutineContainer>());
    }

    [Fact]
    public void FinishingTasksWithIngotWaitsForVip2()
    {
        // (VIP 0 set on the account, so that log-in sends it over an earlier test's level)
        Account a = Home("toby", x => x.Player["VipLevel"] = 0);
        host.Execute("click MainContainer/MiddleContainer/ButtonQuest");
        Until(() => RoutineMgr.Instance.Data != null && RoutineMgr.Instance.Data.Count > 0 && Host.Find(Opera) != null);
        int ingot = Ingot(a);
        host.Execute("click " + Opera);
        Shows(Prop.GetText(13113, 2));
        Assert.Null(FindActive("BtnCommit", "Expend_Box"));
        Assert.True(RoutineMgr.Instance.Data.Values.All(r => r.NotFinished()));
        Assert.Equal(ingot, Ingot(a));
        // the task window closes by its button
        host.Execute("click UI Root/Routine_Container(Clone)/MainContainer/BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<RoutineContainer>() == null);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DailyTasksFinishWithIngotRewardsOnceAllTasksBonusThenNewTasksBought()
    {
        // finishing tasks with ingot is a VIP 2 privilege (lock 10062)
        Account a = Home("tom", x => { x.Player["VipLevel"] = 2; x.Player["Ingot"] = 1000; });
        host.Execute("click MainContainer/MiddleContainer/ButtonQuest");
        Until(() => RoutineMgr.Instance.Data != null && RoutineMgr.Instance.Data.Count == GameServer.TasksPerDay
            && Host.Find(Opera) != null);
        Shows(Prop.propTask.Get(RoutineMgr.Instance.Data.Values.First().Tid).Name);

        // unfinished tasks: finished with 50 ingot each (ExpendBox 15011)
        int ingot = Ingot(a);
        host.Execute("click " + Opera);
        Shows(Prop.GetText(15011, GameServer.TasksPerDay));
        ExpendCommit();
        Until(() => RoutineMgr.Instance.Data.Values.All(r => r.CanGetReward()));
        Assert.Equal(ingot - GameServer.TaskOverCost * GameServer.TasksPerDay, PlayerData.Ingot);

        // each task's reward once: the first by a tap on its row
        int coin = Coin(a);
        int sum = 0;
        Routine row = RoutineMgr.Instance.Data.Values.First();
        host.Execute("click " + TaskRow(row.Sn));
        Until(() => RoutineMgr.Instance.GetItemBySn(row.Sn).IsFinished());
        foreach (Routine r in RoutineMgr.Instance.Data.Values.ToList())
        {
            sum += r.Config.Reward.Coin;
            Send(NetProtocol.Server.getTaskReward(r.Sn), () => RoutineMgr.Instance.GetItemBySn(r.Sn).IsFinished());
        }
        Until(() => PlayerData.Coin == coin + sum);
        SendRefused(NetProtocol.Server.getTaskReward(RoutineMgr.Instance.Data.Keys.First()));
        Assert.Equal(coin + sum, Coin(a));

        // all taken: the day's bonus (propRoutine 1, black diamond), once (counted from the server's
        // value: a new account's zero is not sent, the client may still hold an earlier player's)
        int diamond = Field("BlackDiamond");
        host.Execute("click MainContainer/MiddleContainer/ButtonQuest");
        Until(() => Host.Find(Opera) != null);
        host.Execute("click " + Opera);
        Until(() => PlayerData.TaskTime > 0 && PlayerData.BlackDiamond == diamond + Prop.propRoutine.Get(1).Reward);
        SendRefused(NetProtocol.Server.getAllTaskReward());
        Assert.Equal(diamond + Prop.propRoutine.Get(1).Reward, PlayerData.BlackDiamond);

        // then new tasks for ingot (ExpendBox 15010, the first price of the day)
        ingot = PlayerData.Ingot;
        host.Execute("click " + Opera);
        Shows(Prop.GetText(15010, 0));
        ExpendCommit();
        Until(() => PlayerData.TaskNum == 1 && RoutineMgr.Instance.Data.Values.All(r => r.NotFinished()));
        Assert.Equal(ingot - DefineValue.QuestCreateCost[0], PlayerData.Ingot);
        Assert.Equal(0, PlayerData.TaskTime);
    }

    [Fact]
    public void DoneTasksCountedByTheirModeAndANewDayBringsNewTasks()
    {
        Account a = Home("tess");
        Send(NetProtocol.Server.getTaskList(), () => RoutineMgr.Instance.Data != null && RoutineMgr.Instance.Data.Count > 0);
        Routine first = RoutineMgr.Instance.Data.Values.First();
        TaskData task = first.Config;
        lock (server.Sync)
        {
            for (int i = 0; i < task.Conds.Times; ++i)
            {
                server.CountTask(a, task.Conds.Mode, task.Conds.Country);
            }
        }
        Until(() => RoutineMgr.Instance.GetItemBySn(first.Sn).CanGetReward());

        // the next day (after the reset hour) the list starts again
        lock (server.Sync)
        {
            server.RewardsOf(a).TaskDay -= 1;
        }
        Send(NetProtocol.Server.getTaskList(), () => RoutineMgr.Instance.GetItemBySn(first.Sn) == null
            && RoutineMgr.Instance.Data.Values.All(r => r.NotFinished()));
    }

    // The activity list's row of an activity.
    static string ActivityRow(int id)
    {
        foreach (UIShortcutActivity r in UnityEngine.Object.FindObjectsOfType<UIShortcutActivity>())
        {
            if (r.Id == id && r.gameObject.activeInHierarchy)
            {
                return TypedPath(r.transform);
            }
        }
        return "no row for activity " + id;
    }

    // A row of the open activity panel's reward list.
    static string RewardRow(int id)
    {
        return TypedPath(UnityEngine.Object.FindObjectsOfType<UIShortcutActivityGeneralReward>().First(r => r.Id == id).transform);
    }

    [Fact]
    public void ActivitiesStarterPackOnceLimitSellWhileStockLastsGiftsInTurnElitePointsAndRechargeRewards()
    {
        Account a = Home("ada", x => { x.Player["Ingot"] = 1000; x.Player["SingleRecharge"] = "[2]"; server.AcheOf(x, 2001).Num = 2; });
        host.Execute("click MainContainer/FloatContainer/ButtonActivity");
        Until(() => Host.Find("MainContainer/Activity_Container(Clone)") != null);

        // daily sign-in (activity 1): its button leads to the sign-in page; today's sign-in is the
        // third day of the event, so its three rows (2001-2003: 200 coin, 10 ingot, a pack) are taken
        // from its panel, which a tap on its background closes
        const string general = "MainContainer/General_Activity_Container(Clone)";
        Click(ActivityRow(1));
        Click(general + "/MainContainer/BtnCommit");
        Until(() => UnityEngine.Object.FindObjectOfType<RewardInfoContainer>().IsShow());
        Click(Pages + "Signin/activeSprite/BtnSignIn");
        Until(() => AchievementMgr.Instance.GetItemById(2003).Num == 3);
        host.Execute("click MainContainer/FloatContainer/ButtonActivity");
        Click(ActivityRow(1));
        int coin = Coin(a), ingot = Ingot(a);
        foreach (int id in new[] { 2001, 2002, 2003 })
        {
            Click(RewardRow(id));
            Until(() => AchievementMgr.Instance.GetItemById(id).IsFinished);
            host.Execute("wait 3");
        }
        Assert.Equal(coin + 200, PlayerData.Coin);
        Assert.Equal(ingot + 10, PlayerData.Ingot);
        Click(general + "/bluredBg");
        Until(() => Host.Find(general) == null);

        // starter pack (activity 7, row 2401: 1000 coin) from its panel, once; the panel closes
        coin = Coin(a);
        Click(ActivityRow(7));
        const string pack = "MainContainer/Activity_Give_IngotPoint_Container(Clone)/MainContainer/BtnCommit";
        Until(() => Host.Find(pack) != null);
        host.Execute("click " + pack);
        Until(() => AchievementMgr.Instance.GetItemById(2401).IsFinished && PlayerData.Coin == coin + 1000);
        host.Execute("wait 3");
        Click("MainContainer/Activity_Give_IngotPoint_Container(Clone)/bluredBg");
        SendRefused(NetProtocol.Server.getGiftPack1());
        Assert.Equal(coin + 1000, Coin(a));
        Assert.Empty(EngineHost.Errors);

        // limit sell (activity 9, row 2601: card 205 for 80 ingot, 5 a player); its panel asks the
        // offer (limitSellInfo) and buys one, the rest as the panel sends them
        ingot = PlayerData.Ingot;
        Click(ActivityRow(9));
        const string sell = "MainContainer/Activity_Limit_Sell_Container(Clone)/MainContainer/BtnCommit";
        Until(() => Host.Find(sell) != null && UnityEngine.Object.FindObjectOfType<LimitSellActivityContainer>()
            .transform.Find("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>().CardSmall.CardId == 205);
        host.Execute("click " + sell);
        Until(() => PlayerData.Ingot == ingot - 80);
        for (int i = 2; i <= 5; ++i)
        {
            int expected = ingot - 80 * i;
            Send(NetProtocol.Server.buyLimitSell(205), () => PlayerData.Ingot == expected);
        }
        Until(() => AchievementMgr.Instance.GetItemById(2601).IsFinished);
        SendRefused(NetProtocol.Server.buyLimitSell(205));
        Assert.Equal(ingot - 400, Ingot(a));

        // limited gifts one after the other (20501 for 30 ingot, then 20502 for 60)
        ingot = PlayerData.Ingot;
        SendRefused(NetProtocol.Server.buyDiscountGiftPack(20502));
        Assert.Equal(ingot, Ingot(a));
        Send(NetProtocol.Server.buyDiscountGiftPack(20501), () => AchievementMgr.Instance.GetItemById(20501).IsFinished && PlayerData.Ingot == ingot - 30);
        Send(NetProtocol.Server.buyDiscountGiftPack(20502), () => AchievementMgr.Instance.GetItemById(20502).IsFinished && PlayerData.Ingot == ingot - 30 - 60 + 100);

        // spending (activity 3): the 490 ingot spent above show on its panel's progress; its first
        // row (2201, 100 ingot: 500 coin) is taken once
        coin = PlayerData.Coin;
        Click(ActivityRow(3));
        Shows("490/500");
        Click(RewardRow(2201));
        Until(() => AchievementMgr.Instance.GetItemById(2201).IsFinished && PlayerData.Coin == coin + 500);
        SendRefused(NetProtocol.Server.getAcheByNum(2201));
        Assert.Equal(coin + 500, Coin(a));
        host.Execute("wait 3");
        Click(general + "/bluredBg");

        // making (activities 10, 11): an equip card made from Smith Week's panel, a support card as the
        // make panel sends it; each turns its activity's Make (Label_434) to take (15001)
        const string make = "MainContainer/Activity_Make_Equip_Container(Clone)";
        Func<string> commit = () => Host.Find(make + "/MainContainer/BtnCommit/Label").GetComponent<UILabel>().text;
        Click(ActivityRow(10));
        Until(() => Host.Find(make) != null && commit() == Localization.Get("Label_434"));
        Click(make + "/MainContainer/BtnCommit");
        PickCard(109);
        Click(MakePanel + "ButtonConfirm");
        Until(() => commit() == Prop.GetText(15001));
        Click(MakePanel + "BtnClose");
        // the made card finishes the row: its take pays the row's iron once (Label_435)
        int iron = PlayerData.Iron;
        Click(make + "/MainContainer/BtnCommit");
        Until(() => commit() == Localization.Get("Label_435") && PlayerData.Iron == iron + 50);
        Click(make + "/bluredBg");
        Until(() => Host.Find(make) == null);
        Click(ActivityRow(11));
        Until(() => Host.Find(make) != null && commit() == Localization.Get("Label_434"));
        Send(NetProtocol.Server.makeTips(1), () => commit() == Prop.GetText(15001));
        Click(make + "/bluredBg");

        // elite points (activity 8): its panel takes the first row (2 points), then the second; each
        // once a day
        int points = PlayerData.ElitePoint;
        Click(ActivityRow(8));
        const string elite = "MainContainer/Activity_Give_ElitePoint_Container(Clone)/MainContainer/BtnCommit";
        Until(() => Host.Find(elite) != null);
        host.Execute("click " + elite);
        Until(() => PlayerData.ElitePoint == points + 2 && AchievementMgr.Instance.GetItemById(2501).IsFinished);
        Send(NetProtocol.Server.giveElitePoint(8), () => PlayerData.ElitePoint == points + 4);
        SendRefused(NetProtocol.Server.giveElitePoint(8));
        Assert.Equal(points + 4, PlayerData.ElitePoint);
        Click("MainContainer/Activity_Give_ElitePoint_Container(Clone)/bluredBg");

        // a single recharge's reward (propSingleRecharge 2: 30 ingot), once
        ingot = PlayerData.Ingot;
        Send(NetProtocol.Server.getChargeReward(2), () => PlayerData.SingleRechargeList.Contains(-2) && PlayerData.Ingot == ingot + 30);
        SendRefused(NetProtocol.Server.getChargeReward(2));
        Assert.Equal(ingot + 30, Ingot(a));
        // (the limit sell's card fly-ins may log their own)
        Assert.DoesNotContain(EngineHost.Errors, e => e.ToString().Contains("ActivityContainer"));

        // first recharge (activity 5): its Recharge button opens the Recharge scene
        int errors = EngineHost.Errors.Count;
        Click(ActivityRow(5));
        Click("MainContainer/Activity_First_Recharge_Container(Clone)/MainContainer/BtnCommit");
        Until(() => Application.loadedLevelName == "Recharge");
        Assert.Equal(errors, EngineHost.Errors.Count);
    }

    [Fact]
    public void ExtraTabPatchesAnActivityRowOnEnteringHome()
    {
        if (Prop.propActivity == null || Prop.propActivity.Get(13) == null)
        {
            LuaDataLoader.Load();
        }
        string title = Prop.propActivity.Get(13).Title;
        server.ExtraTabs.Add(new ExtraTabData { tab = "propActivity", id = 13, chgs = new[] { new ExtraTabChgs { key = "title", vals = "Contest Fortnight" } } });
        try
        {
            Home("ella");
            Until(() => Prop.propActivity.Get(13).Title == "Contest Fortnight");
        }
        finally
        {
            Prop.propActivity.Get(13).Title = title;
        }
    }

    [Fact]
    public void EveryActivityOpensThePanelOfItsClass()
    {
        Home("abe");
        host.Execute("click MainContainer/FloatContainer/ButtonActivity");
        Until(() => Host.Find("MainContainer/Activity_Container(Clone)") != null);
        var panels = new Dictionary<int, Type>
        {
            { 1, typeof(GeneralActivityContainer) }, { 2, typeof(GeneralActivityContainer) },
            { 3, typeof(GeneralActivityContainer) }, { 4, typeof(GeneralActivityContainer) },
            { 5, typeof(FirstRechargeActivityContainer) }, { 6, typeof(SingleRechargeContainer) },
            { 7, typeof(GiftPack1ActivityContainer) }, { 8, typeof(GiveElitePointActivityContainer) },
            { 9, typeof(LimitSellActivityContainer) }, { 10, typeof(ActivityMakeEquipContainer) },
            { 11, typeof(ActivityMakeEquipContainer) }, { 12, typeof(ActivityInfoShowContainer) },
            { 13, typeof(ActivityInfoShowContainer) }, { 14, typeof(ActivityInfoShowContainer) },
        };
        foreach (KeyValuePair<int, Type> p in panels)
        {
            Activity activity = ActivityMgr.Instance.GetItemById(p.Key);
            Assert.Equal(Prop.propActivity.Get(p.Key).ClassName, activity.GetType().Name);
            activity.Opera();
            Until(() => UnityEngine.Object.FindObjectOfType(p.Value) != null);
        }
    }
}
