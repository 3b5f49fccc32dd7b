using System;
using System.Linq;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The Home screen through the Player host, with the server stand-in in-process: the lazy loads and
// badges, locked and open mode buttons, gift codes, the online-time gift, the server's broadcasts and
// messages, the block that logs the player out, the system menu and its settings, and the GM console.
public class HomeTests : GameRun
{
    const string Menu = "MainContainer/SystemPanel/MainContainer/";

    // A player who has made a character and won the first fight, logged in at Home.
    void Home(params (string, object)[] fields)
    {
        StartAtHome("tester", fields);
        host.SettleSeconds = 0.2f;
    }

    static MainContainer MainOf()
    {
        return UnityEngine.Object.FindObjectOfType<MainContainer>();
    }

    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    static string[] Hints()
    {
        return UnityEngine.Object.FindObjectsOfType<HintNode>()
            .Select(node => node.transform.Find("Label").GetComponent<UILabel>().text).ToArray();
    }

    // A hint with that text shows within a few seconds (hints go away after two seconds of game time).
    void ShowsHint(int id, params object[] args)
    {
        string text = Text(id, args);
        Until(() => Hints().Contains(text), 3);
    }

    static string Text(int id, params object[] args)
    {
        return GameConfig.Prop.GetText(id, args);
    }

    void Click(Component c, string child = null)
    {
        Click(EngineHost.PathOf((child == null ? c.transform : c.transform.Find(child)).gameObject));
    }

    void Type(Component c, string text)
    {
        Assert.DoesNotContain("error:", host.Execute("type " + EngineHost.PathOf(c.gameObject) + " " + text));
    }

    static string MessageOf(Component box)
    {
        return box.transform.Find("MainContainer/Message").GetComponent<UILabel>().text;
    }

    // System menu -> Package -> the input box -> the code, committed.
    void EnterCode(string code)
    {
        Click(Menu + "ButtonSystem");
        Click(Menu + "Menu/Grid/ButtonPackage");
        InputBox box = Find<InputBox>();
        Assert.NotNull(box);
        Type(box.Input, code);
        Click(box, "MainContainer/BtnCommit");
    }

    [Fact]
    public void EnteringHomeAnswersItsLazyLoadsAndBadgesShowTheServersCounts()
    {
        Home();

        string[] loads = { "loadMail", "loadExtraTab", "getAllOpenedCards", "getTaskList", "getItem", "getXcards", "loadAche", "roomLoadSelf2", "mineLoadSelf", "mineLog" };
        Assert.Empty(server.Unhandled.Intersect(loads));
        Assert.True(EmailMgr.Instance.IsLoaded);
        Assert.True(ExtendBagMgr.Instance.IsLoaded);
        Assert.True(LeaderCardMgr.Instance.IsLoaded);
        Assert.True(OpenedCardMgr.Instance.IsLoaded);
        Assert.True(AchievementMgr.Instance.IsLoaded);
        Assert.True(RaceRoomMgr.Instance.IsLoadSelf);

        // the server's state changes: two new packs in the bag, an unread mail
        server.SendTo(account, "getItem", account.Pid, "[{\"Tid\":1,\"Num\":2}]");
        server.SendTo(account, "loadMail", account.Pid, "[{\"Sn\":7,\"Title\":\"Hi\",\"ReadTm\":0}]");
        host.Run(0.5f);

        GameObject bagNew = Host.Find("MainContainer/BottomContainer/ButtonBag/New");
        Assert.NotNull(bagNew);
        Assert.Equal(ExtendBagMgr.Instance.GetNewNum().ToString(), bagNew.GetComponent<UILabel>().text);
        Assert.Contains(Menu + "ButtonSystem/New sprite=", host.Execute("show"));
        Assert.True(MainOf().transform.Find("SystemPanel/MainContainer/ButtonSystem/New").GetComponent<UISprite>().enabled);
    }

    [Fact]
    public void ModeButtonsOpenTheirScenesAndALockedOneShowsItsBlockMessage()
    {
        // level 0: the features that need level 1 are still locked
        Home(("Level", 0));

        Click("MainContainer/BottomContainer/ButtonBag");
        ShowsHint(10401, 1);
        Assert.Equal("Home", Application.loadedLevelName);

        Click("MainContainer/ButtonRecharge");
        Until(() => Application.loadedLevelName == "Recharge", 5);
    }

    [Fact]
    public void EachModeButtonOpensItsScene()
    {
        Home();
        string[][] buttons =
        {
            new[] { "MainContainer/BottomContainer/ButtonBag", "Bag" },
            new[] { "MainContainer/BottomContainer/ButtonShop", "Shop" },
            new[] { "MainContainer/BottomContainer/ButtonCardSet", "CardSet" },
            new[] { "MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard" },
            new[] { "MainContainer/BottomContainer/ButtonProfitter", "Profitter" },
            new[] { "MainContainer/MiddleContainer/ButtonLeague", "Race" },
            new[] { "MainContainer/MiddleContainer/ButtonFame", "Fame" },
            new[] { "MainContainer/MiddleContainer/ButtonMine", "Mine" },
        };
        foreach (string[] b in buttons)
        {
            Click(b[0]);
            Until(() => Application.loadedLevelName == b[1], 5);
            // back (what each screen's Home button does)
            UIWindowManager.LoadScene("Home");
            Until(() => Application.loadedLevelName == "Home" && MainOf() != null, 5);
            host.Run(0.3f);
        }
    }

    // The Reward, VIP and Friends buttons slide their panels in; another's tap or the same button's
    // slides the open one out.
    [Fact]
    public void SlideInPanelsOpenOnATapAndCloseOnTheNext()
    {
        Home();
        MainContainer main = MainOf();
        Func<bool>[] shown = { main.rewardPanel.IsShow, main.vipPanel.IsShow, main.friendPanel.IsShow };
        string[] buttons = { "MainContainer/TopContainer/ButtonReward", "MainContainer/TopContainer/PlayerDataTitle/Profile/Vip_Level",
            "MainContainer/FloatContainer/ButtonFriends" };
        Assert.DoesNotContain(shown, s => s());
        for (int i = 0; i < buttons.Length; i++)
        {
            Click(buttons[i]);
            Until(() => shown[i](), 2);
            Assert.Equal(1, shown.Count(s => s()));
        }
        Click(buttons[2]);
        Until(() => !shown.Any(s => s()), 2);
        Assert.Empty(EngineHost.Errors);
    }

    // The limited gift button of the flex container opens the offer now on sale with its gifts; its
    // close button closes it.
    [Fact]
    public void LimitGiftButtonShowsTheGiftsOnSale()
    {
        Home();
        Until(() => PathEnding("FlexContainer/ButtonLimitGift") != null, 3);
        Click("MainContainer/FlexContainer/ButtonLimitGift");
        LimitGiftContainer gift = null;
        Until(() => (gift = Find<LimitGiftContainer>()) != null, 2);
        GameConfig.StageDataReward reward = GameConfig.Prop.propAchievement.Get(20501).Reward;
        string shown = Host.Show();
        const string grid = "Limit_Gift_Container(Clone)/MainContainer/Limit_Gift_Panel/Grid/";
        Assert.Contains(grid + "Gift_1/Gift/Content/Content sprite=money_bag", shown);
        Assert.Contains(grid + "Gift_1/Gift/Content/Count label=\"" + reward.Coin + "\"", shown);
        Assert.Contains(grid + "Gift_2/Gift/Content/Count label=\"" + reward.ItemCount + "\"", shown);
        Assert.Contains("Limit_Gift_Panel/NowPrice label=\"" + GameConfig.Prop.propAchievement.Get(20501).Finish.Ingot + "\"", shown);
        Click(gift, "MainContainer/BtnClose");
        Until(() => Find<LimitGiftContainer>() == null, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AKnownGiftCodeGivesItsGiftPackage()
    {
        Home();

        EnterCode("WELCOME");
        GetRewardPackageBox box = null;
        Until(() => (box = Find<GetRewardPackageBox>()) != null, 5);
        GameConfig.StageDataReward reward = GameConfig.Prop.propGift.Get(1).Reward;
        Until(() => PlayerData.Coin == ServerState.StartCoin + reward.Coin, 5);
        Assert.Equal(ServerState.StartIngot + reward.Ingot, PlayerData.Ingot);
        // the box shows the gift's coin and ingot; its OK closes it and Home's purses count them
        string shown = Host.Show();
        Assert.Contains("Get_Reward_Package_Box(Clone)/MainContainer/Title label=\"" + GameConfig.Prop.propGift.Get(1).Title + "\"", shown);
        Assert.Contains("MainContainer/Grid/Reward_1/Money_Reward/Label label=\"" + reward.Coin + "\"", shown);
        Assert.Contains("MainContainer/Grid/Reward_2/Money_Reward/Label label=\"" + reward.Ingot + "\"", shown);
        Click(box, "MainContainer/BtnCommit");
        Until(() => Find<GetRewardPackageBox>() == null, 5);
        Shows("PlayerDataTitle/Own_Coin/Number label=\"" + PlayerData.Coin + "\"", 5);
        Shows("PlayerDataTitle/Own_Ingot/Number label=\"" + PlayerData.Ingot + "\"", 5);

        // a code of card packs puts them in the bag
        GameConfig.StageDataReward packs = GameConfig.Prop.propGift.Get(2).Reward;
        int had = ExtendBagMgr.Instance.GetItemNumById(packs.ItemID);
        EnterCode("CARDS");
        Until(() => (box = Find<GetRewardPackageBox>()) != null, 5);
        Assert.Contains("MainContainer/Grid/Reward_1/Reward_Prop/Number label=\"" + packs.ItemCount + "\"", Host.Show());
        Click(box, "MainContainer/BtnCommit");
        Until(() => Find<GetRewardPackageBox>() == null && ExtendBagMgr.Instance.GetItemNumById(packs.ItemID) == had + packs.ItemCount, 5);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RefusedGiftCodesShowTheTextForTheServersCode()
    {
        Home();
        lock (server.Sync)
        {
            server.GiftCodes["CARDS"].UsedBy = server.State.Create("someone");
        }

        EnterCode("NOSUCHCODE");
        ShowsHint(21103);
        EnterCode("CARDS");
        ShowsHint(21104);
        EnterCode("SPRING");
        ShowsHint(21105);
        EnterCode("WELCOME");
        EnterCode("WELCOME2");
        ShowsHint(21107);
        for (int i = 0; i < GameServer.CodeMaxTries; ++i)
        {
            EnterCode("WRONG" + i);
        }
        EnterCode("WELCOME2");
        ShowsHint(21106, 20);
    }

    [Fact]
    public void OnlineGiftIsTakenWhenItsTimeHasCome()
    {
        server.OnlineGifts[0].second = 0;
        Home();
        OnlineRewards button = Find<OnlineRewards>();
        Assert.NotNull(button);

        Shows("TopContainer/OnlineReward/TextPrompt label=\"Take your gift\"", 2);
        Click(button);
        OnlineRewardClone box = null;
        Until(() => (box = Find<OnlineRewardClone>()) != null, 5);
        Click(box, "MainContainer/AnchorCenter/BtnOK");

        int coin = ServerState.StartCoin + server.OnlineGifts[0].reward.Coin;
        Until(() => PlayerData.OnlineGiftNum == 1 && PlayerData.Coin == coin, 5);
        // the taken gift's box shows its greyed button and closes by its close button
        Until(() => !box.transform.Find("MainContainer/AnchorCenter/BtnOK").GetComponent<UIButton>().isEnabled, 5);
        Click(box, "MainContainer/BtnClose");
        Until(() => Find<OnlineRewardClone>() == null, 3);

        // the next one needs five minutes on line
        host.Run(1f);
        Click(button);
        ShowsHint(22301);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OnlineGiftsAllTakenShowsSo()
    {
        Home(("OnlineGiftNum", 3));

        Shows("TopContainer/OnlineReward/TextPrompt label=\"All gifts taken\"", 2);
        Click(Find<OnlineRewards>());
        ShowsHint(22302);
    }

    [Fact]
    public void ServerBroadcastsAndMessagesAppear()
    {
        Home();

        server.Notify(1, "Servers restart at noon");
        server.AddMsg(account, 21103);
        server.RoomBroadcast(1, 3);

        ShowsHint(21103);
        Func<string, bool> broadcast = text => UnityEngine.Object.FindObjectsOfType<BroadcastNode>()
            .Any(n => n.GetComponent<UILabel>().text.Contains(text));
        Until(() => broadcast("Servers restart at noon"), 3);
        Until(() => broadcast(GameConfig.Prop.propRoom2.Get(1).Name), 3);
    }

    [Fact]
    public void BlockLogsThePlayerOutAndKeepsHimOut()
    {
        Home();

        server.Block(account);
        NotifyBox box = null;
        Until(() => (box = Find<NotifyBox>()) != null, 5);
        Assert.Contains(Text(21028), MessageOf(box));
        Click(box, "MainContainer/BtnCommit");
        Until(() => Application.loadedLevelName == "Loader", 5);

        // logging in again is refused with the same text
        Until(() => Host.Find("LoaderMain/AnchorBottom/ClickLogin") != null || Host.Find(Notice) != null, 10);
        if (Host.Find(Notice) != null)
        {
            Click(Notice);
        }
        Click("LoaderMain");
        Until(() => UnityEngine.Object.FindObjectsOfType<NotifyBox>().Any(b => MessageOf(b).Contains(Text(21028))), 5);
        Assert.Equal("Loader", Application.loadedLevelName);
    }

    [Fact]
    public void SystemMenuSettingsPersistAndItsButtonsOpenRuleNoticeAndQuit()
    {
        server.Notice = "Maintenance at six.";
        Home();

        Click(Menu + "ButtonSystem");
        Click(Menu + "Menu/Grid/ButtonSetting");
        SettingPanel setting = Find<SettingPanel>();
        Assert.NotNull(setting);
        // the music slider moved to 0.3 by typed input
        Assert.DoesNotContain("error:", host.Execute("type " + EngineHost.PathOf(setting.gameObject) + "/MainPanel/Music/Slider 0.3"));
        Assert.Equal(0.3f, GameSetting.MusicVolume);
        Assert.Equal(0.3f, Find<BGMusic>().Volume);
        // the sound switch: a touch on it turns the sound off, another on again, a third off
        string sound = EngineHost.PathOf(setting.gameObject) + "/MainPanel/Sound/Toogle/LabelOff";
        try
        {
            foreach (bool on in new[] { false, true, false })
            {
                Assert.DoesNotContain("error:", host.Execute("touch " + sound));
                Assert.Equal(on, GameSetting.EnableAudio);
                Assert.Equal(on ? 1f : 0f, AudioListener.volume);
            }
            Click(EngineHost.PathOf(setting.gameObject) + "/MainPanel/BtnClose");
            Until(() => Find<SettingPanel>() == null, 3);

            Click(Menu + "ButtonSystem");
            Click(Menu + "Menu/Grid/ButtonRule");
            BattleRuleContainer rule = Find<BattleRuleContainer>();
            Assert.NotNull(rule);
            // the battle rules' tabs; each shows its page of rules (the first page is the table's type 1)
            Func<string, int, bool> page = (tab, id) => Host.Show().Split('\n').Any(l => l.Contains("/Tabs/" + tab + "/SubPanel/Table/Battle_Rule_Item(Clone)")
                && l.EndsWith("/Title label=\"" + GameConfig.Prop.propRule.Get(id).Title + "\""));
            // it opens on the first tab's page, no tap needed
            Until(() => page("Tab1", 1) && !page("Tab3", 4), 2);
            Click(rule, "MainContainer/LagPosition/Toggles/Toggle2");
            Until(() => page("Tab2", 5) && page("Tab2", 6) && !page("Tab1", 1), 2);
            Click(rule, "MainContainer/LagPosition/Toggles/Toggle3");
            Until(() => page("Tab3", 4) && !page("Tab2", 5), 2);
            Click(rule, "MainContainer/LagPosition/Toggles/Toggle1");
            Until(() => page("Tab1", 1) && page("Tab1", 2) && page("Tab1", 3) && !page("Tab3", 4), 2);
            Click(rule, "MainContainer/BtnClose");
            Until(() => Find<BattleRuleContainer>() == null, 3);
            Assert.Empty(EngineHost.Errors);

            Click(Menu + "ButtonSystem");
            Click(Menu + "Menu/Grid/ButtonNotice");
            Until(() => UnityEngine.Object.FindObjectsOfType<WebNotice>().Any(n => MessageOf(n) == "Maintenance at six."), 3);

            // the setting panel (closed by its button above) again, for its quit button
            Click(Menu + "ButtonSystem");
            Click(Menu + "Menu/Grid/ButtonSetting");
            Click(EngineHost.PathOf(GameObject.Find("ButtonQuit")));
            Until(() => Application.loadedLevelName == "Loader", 3);

            // a restart reads the settings back from the data folder
            EngineHost.Reset();
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("Settings/MusicVolume", 0.75f));
            Assert.Equal(0, PlayerPrefs.GetInt("Settings/Audio", 1));
        }
        finally
        {
            // the setting lives on in this process (the next test's player has the sound on)
            GameSetting.EnableAudio = true;
            AudioListener.volume = 1;
        }
    }

    [Fact]
    public void GmConsoleOpensOnReturnRunsKnownCommandsAndRefusesOthers()
    {
        Home();
        const string console = "GmRoot/AnchorTopLeft/Gm_Console(Clone)";

        // Return opens the console under the top left anchor
        Assert.Null(Host.Find(console));
        host.Execute("key Return");
        Assert.NotNull(Host.Find(console));

        host.Execute("type " + console + " /Fly high");
        ConfirmBox box = null;
        Until(() => (box = Find<ConfirmBox>()) != null, 2);
        Assert.Contains(Text(20000), MessageOf(box));
        Click(box, "MainContainer/BtnCommit");

        // an empty line closes it; the Return that sent it is let go (in Unity the same key press)
        // before the next Return opens it again
        host.Execute("type " + console);
        Assert.Null(Host.Find(console));
        host.Execute("key Return");
        Assert.Null(Host.Find(console));
        host.Execute("key Return");
        // a scene the game does not have: an error, Home stays
        host.Execute("type " + console + " /LoadScene Nowhere");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.NotNull(MainOf());
        host.Execute("type " + console + " /LoadScene Bag");
        Until(() => Application.loadedLevelName == "Bag", 3);
        UIWindowManager.LoadScene("Home");
        Until(() => Application.loadedLevelName == "Home" && MainOf() != null, 5);

        host.Execute("key Return");
        host.Execute("type " + console + " /LogOut");
        Until(() => Application.loadedLevelName == "Loader", 3);
    }

    [Fact]
    public void WhileWaitingForAnArenaMatchTheWorldBattleBroadcastRolls()
    {
        server.PairWaitMs = System.Threading.Timeout.Infinite;
        Home(("Level", 5), ("Xcard", 1), ("CardSet", 1));
        const string site = "PVPMain/PVPPanel/ScrollView/Grid/PVP_Site(Clone)";
        Click("MainContainer/ButtonMatch");
        Until(() => Application.loadedLevelName == "PVP" && Host.Find(site) != null, 10);
        host.Run(1);
        Click(site);
        Click("PVPMain/MainPanel/Container/ButtonPlay");
        Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);

        // a system broadcast before the first log: the log's rows stay still until it comes
        server.Notify(1, "Servers restart at noon");
        host.Run(3);
        server.AddWorldBattleLog("Ann beat Bob at the river.");
        Shows("Ann beat Bob at the river.", 5);
        Assert.Empty(EngineHost.Errors);

        Click(PathEnding("ButtonQuitMatch"));
        Until(() => !MainContainer.pvpMatching);
    }
}
