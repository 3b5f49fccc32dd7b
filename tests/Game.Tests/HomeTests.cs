using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The Home screen through the Player host, with the server stand-in in-process: the lazy loads and
// badges, locked and open mode buttons, gift codes, the online-time gift, the server's broadcasts and
// messages, the block that logs the player out, and the GM console.
[Collection("Lua")]
public class HomeTests : IDisposable
{
    // A player who has made a character and won the first fight: the log-in goes to Home.
    sealed class HomeRun : IDisposable
    {
        public readonly GameServer Server;
        public readonly List<string> Logged = new List<string>();   // the server's log, shown on a failure
        public readonly Account Account;
        public readonly Player.Host Host;
        readonly string dir;

        public HomeRun(Action<Account> seed = null, Action<GameServer> setUp = null)
        {
            EngineHost.Reset();
            PlayerData.Token = string.Empty;   // as in a new process
            Server = new GameServer();
            Server.Log = s => { lock (Logged) Logged.Add(s); };
            if (setUp != null)
            {
                setUp(Server);
            }
            int port = Server.Start(0);
            string name = "home" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Account = Server.State.Create(name);
            Account.Player["Name"] = "Tester";
            Account.Player["Photo"] = 1;
            Account.Player["Photos"] = "[1]";
            Account.Player["Stage"] = 1;
            if (seed != null)
            {
                seed(Account);
            }
            dir = Path.Combine(Path.GetTempPath(), name);
            Host = new Player.Host("127.0.0.1", port, name, dir);
            Host.FrameSleepMs = 1;
            Host.SettleSeconds = 0.2f;
            Host.Boot();
            LogIn();
        }

        public void LogIn()
        {
            // the notice comes first; the log-in screen after it
            Assert.True(Until(() => Notice() != null || Player.Host.Find("LoaderMain/AnchorBottom/ClickLogin") != null, 20f), "no notice");
            if (Notice() != null)
            {
                UICamera.Click(Notice().transform.Find("MainContainer/BtnCommit").gameObject);
            }
            Assert.True(Until(() => Player.Host.Find("LoaderMain/AnchorBottom/ClickLogin") != null, 20f), "no log-in screen");
            Host.Execute("click LoaderMain");
            Assert.True(Until(() => Application.loadedLevelName == "Home" && MainOf() != null, 20f), "not at Home: " + State());
            Host.Run(1f);
        }

        // Frames until the condition holds, at most that many real seconds (replies come over TCP).
        public bool Until(Func<bool> done, float seconds)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Host.Step();
            }
            return true;
        }

        public string State()
        {
            // what the screen shows, the game's errors, the hints and the server's log: a failure's message
            return Player.Host.Show() + "\nerrors " + string.Join(" | ", EngineHost.Errors.Select(e => e.Message).Take(5))
                + "\nhints " + string.Join(" | ", Hints()) + "\nserver " + string.Join("\n", Logged);
        }

        static GameObject Notice()
        {
            return Player.Host.Find("UI Root/Web_Notice(Clone)");
        }

        public string Click(string path)
        {
            return Host.Execute("click " + path);
        }

        public string Click(Component c, string child = null)
        {
            Transform t = child == null ? c.transform : c.transform.Find(child);
            return Click(EngineHost.PathOf(t.gameObject));
        }

        // What the host's "type PATH TEXT" does (its PATH cannot hold the space of "UI Root").
        public void Type(Component c, string text)
        {
            UICamera.Type(c.gameObject, text);
            Host.Run(Host.SettleSeconds);
        }

        // System menu -> Package -> the input box -> the code, committed.
        public void EnterCode(string code)
        {
            Click("MainContainer/SystemPanel/MainContainer/ButtonSystem");
            Click("MainContainer/SystemPanel/MainContainer/Menu/Grid/ButtonPackage");
            InputBox box = UnityEngine.Object.FindObjectOfType<InputBox>();
            Assert.NotNull(box);
            Type(box.Input, code);
            Click(box, "MainContainer/BtnCommit");
        }

        public void Dispose()
        {
            global::Server.Disconnect();
            Server.Stop();
            EngineHost.Reset();
            try
            {
                Directory.Delete(dir, true);
            }
            catch (Exception)
            {
            }
        }
    }

    HomeRun run;

    public void Dispose()
    {
        if (run != null)
        {
            run.Dispose();
        }
    }

    static MainContainer MainOf()
    {
        return UnityEngine.Object.FindObjectOfType<MainContainer>();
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
        Assert.True(run.Until(() => Hints().Contains(text), 3f), "no hint \"" + text + "\"\n" + run.State());
    }

    static string Text(int id, params object[] args)
    {
        return GameConfig.Prop.GetText(id, args);
    }

    [Fact]
    public void EnteringHomeAnswersItsLazyLoadsAndBadgesShowTheServersCounts()
    {
        run = new HomeRun();

        string[] loads = { "loadMail", "loadExtraTab", "getAllOpenedCards", "getTaskList", "getItem", "getXcards", "loadAche", "roomLoadSelf2", "mineLoadSelf", "mineLog" };
        Assert.Empty(run.Server.Unhandled.Intersect(loads));
        Assert.True(EmailMgr.Instance.IsLoaded);
        Assert.True(ExtendBagMgr.Instance.IsLoaded);
        Assert.True(LeaderCardMgr.Instance.IsLoaded);
        Assert.True(OpenedCardMgr.Instance.IsLoaded);
        Assert.True(AchievementMgr.Instance.IsLoaded);
        Assert.True(RaceRoomMgr.Instance.IsLoadSelf);

        // the server's state changes: two new packs in the bag, an unread mail
        run.Server.SendTo(run.Account, "getItem", run.Account.Pid, "[{\"Tid\":1,\"Num\":2}]");
        run.Server.SendTo(run.Account, "loadMail", run.Account.Pid,
            "[{\"Sn\":7,\"Title\":\"Hi\",\"ReadTm\":0}]");
        run.Host.Run(0.5f);

        GameObject bagNew = Player.Host.Find("MainContainer/BottomContainer/ButtonBag/New");
        Assert.NotNull(bagNew);
        Assert.Equal(ExtendBagMgr.Instance.GetNewNum().ToString(), bagNew.GetComponent<UILabel>().text);
        Assert.True(run.Host.Execute("show").Contains("MainContainer/SystemPanel/MainContainer/ButtonSystem/New sprite="));
        Assert.True(MainOf().transform.Find("SystemPanel/MainContainer/ButtonSystem/New").GetComponent<UISprite>().enabled);
    }

    [Fact]
    public void ModeButtonsOpenTheirScenesAndALockedOneShowsItsBlockMessage()
    {
        // level 0: the features that need level 1 are still locked
        run = new HomeRun(a => a.Player["Level"] = 0);

        run.Click("MainContainer/BottomContainer/ButtonBag");
        ShowsHint(10401, 1);
        Assert.Equal("Home", Application.loadedLevelName);

        run.Click("MainContainer/ButtonRecharge");
        Assert.True(run.Until(() => Application.loadedLevelName == "Recharge", 5f));
    }

    [Fact]
    public void EachModeButtonOpensItsScene()
    {
        run = new HomeRun();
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
            run.Click(b[0]);
            Assert.True(run.Until(() => Application.loadedLevelName == b[1], 5f), b[0] + " did not open " + b[1] + "\n" + run.State());
            // back (what each screen's Home button does)
            UIWindowManager.LoadScene("Home");
            Assert.True(run.Until(() => Application.loadedLevelName == "Home" && MainOf() != null, 5f), run.State());
            run.Host.Run(0.3f);
        }
    }

    [Fact]
    public void AKnownGiftCodeGivesItsGiftPackage()
    {
        run = new HomeRun();

        run.EnterCode("WELCOME");
        Assert.True(run.Until(() => UnityEngine.Object.FindObjectOfType<GetRewardPackageBox>() != null, 5f), run.State());
        GameConfig.StageDataReward reward = GameConfig.Prop.propGift.Get(1).Reward;
        Assert.True(run.Until(() => PlayerData.Coin == ServerState.StartCoin + reward.Coin, 5f));
        Assert.Equal(ServerState.StartIngot + reward.Ingot, PlayerData.Ingot);
    }

    [Fact]
    public void RefusedGiftCodesShowTheTextForTheServersCode()
    {
        run = new HomeRun();
        run.Server.GiftCodes["CARDS"].UsedBy = run.Server.State.Create("someone");

        run.EnterCode("NOSUCHCODE");
        ShowsHint(21103);
        run.EnterCode("CARDS");
        ShowsHint(21104);
        run.EnterCode("SPRING");
        ShowsHint(21105);
        run.EnterCode("WELCOME");
        run.EnterCode("WELCOME2");
        ShowsHint(21107);
        for (int i = 0; i < GameServer.CodeMaxTries; ++i)
        {
            run.EnterCode("WRONG" + i);
        }
        run.EnterCode("WELCOME2");
        ShowsHint(21106, 20);
    }

    [Fact]
    public void OnlineGiftIsTakenWhenItsTimeHasCome()
    {
        run = new HomeRun(null, server => server.OnlineGifts[0].second = 0);
        OnlineRewards button = UnityEngine.Object.FindObjectOfType<OnlineRewards>();
        Assert.NotNull(button);

        run.Click(button);
        OnlineRewardClone box = null;
        Assert.True(run.Until(() => (box = UnityEngine.Object.FindObjectOfType<OnlineRewardClone>()) != null, 5f));
        run.Click(box, "MainContainer/AnchorCenter/BtnOK");

        int coin = ServerState.StartCoin + run.Server.OnlineGifts[0].reward.Coin;
        Assert.True(run.Until(() => PlayerData.OnlineGiftNum == 1 && PlayerData.Coin == coin, 5f));

        // the next one needs five minutes on line
        run.Host.Run(1f);
        run.Click(button);
        ShowsHint(22301);
    }

    [Fact]
    public void OnlineGiftsAllTakenShowsSo()
    {
        run = new HomeRun(a => a.Player["OnlineGiftNum"] = 3);

        run.Click(UnityEngine.Object.FindObjectOfType<OnlineRewards>());
        ShowsHint(22302);
    }

    [Fact]
    public void ServerBroadcastsAndMessagesAppear()
    {
        run = new HomeRun();

        run.Server.Notify(1, "Servers restart at noon");
        run.Server.AddMsg(run.Account, 21103);
        run.Server.RoomBroadcast(1, 3);

        ShowsHint(21103);
        Func<string, bool> broadcast = text => UnityEngine.Object.FindObjectsOfType<BroadcastNode>()
            .Any(n => n.GetComponent<UILabel>().text.Contains(text));
        Assert.True(run.Until(() => broadcast("Servers restart at noon"), 3f), run.State());
        Assert.True(run.Until(() => broadcast(GameConfig.Prop.propRoom2.Get(1).Name), 3f), run.State());
    }

    [Fact]
    public void BlockLogsThePlayerOutAndKeepsHimOut()
    {
        run = new HomeRun();

        run.Server.Block(run.Account);
        NotifyBox box = null;
        Assert.True(run.Until(() => (box = UnityEngine.Object.FindObjectOfType<NotifyBox>()) != null, 5f));
        Assert.Contains(Text(21028), box.transform.Find("MainContainer/Message").GetComponent<UILabel>().text);
        run.Click(box, "MainContainer/BtnCommit");
        Assert.True(run.Until(() => Application.loadedLevelName == "Loader", 5f));

        // logging in again is refused with the same text
        Assert.True(run.Until(() => Player.Host.Find("LoaderMain/AnchorBottom/ClickLogin") != null
            || Player.Host.Find("UI Root/Web_Notice(Clone)") != null, 10f), run.State());
        if (Player.Host.Find("UI Root/Web_Notice(Clone)") != null)
        {
            run.Click("UI Root/Web_Notice(Clone)/MainContainer/BtnCommit");
        }
        run.Click("LoaderMain");
        Assert.True(run.Until(() => UnityEngine.Object.FindObjectsOfType<NotifyBox>().Any(b =>
            b.transform.Find("MainContainer/Message").GetComponent<UILabel>().text.Contains(Text(21028))), 5f), run.State());
        Assert.Equal("Loader", Application.loadedLevelName);
    }

    [Fact]
    public void SystemMenuSettingsPersistAndItsButtonsOpenRuleNoticeAndQuit()
    {
        run = new HomeRun(null, server => server.Notice = "Maintenance at six.");
        const string menu = "MainContainer/SystemPanel/MainContainer/";

        run.Click(menu + "ButtonSystem");
        run.Click(menu + "Menu/Grid/ButtonSetting");
        SettingPanel setting = UnityEngine.Object.FindObjectOfType<SettingPanel>();
        Assert.NotNull(setting);
        // what dragging the music slider's thumb does (the host has no slider command)
        setting.transform.Find("MainPanel/Music/Slider").GetComponent<UISlider>().value = 0.3f;
        Assert.Equal(0.3f, GameSetting.MusicVolume);
        Assert.Equal(0.3f, UnityEngine.Object.FindObjectOfType<BGMusic>().Volume);

        run.Click(menu + "ButtonSystem");
        run.Click(menu + "Menu/Grid/ButtonRule");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BattleRuleContainer>());

        run.Click(menu + "ButtonSystem");
        run.Click(menu + "Menu/Grid/ButtonNotice");
        Assert.True(run.Until(() => UnityEngine.Object.FindObjectsOfType<WebNotice>().Any(n =>
            n.transform.Find("MainContainer/Message").GetComponent<UILabel>().text == "Maintenance at six."), 3f), run.State());

        run.Click(EngineHost.PathOf(GameObject.Find("ButtonQuit")));
        Assert.True(run.Until(() => Application.loadedLevelName == "Loader", 3f), run.State());

        // a restart reads the setting back from the data folder
        EngineHost.Reset();
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Settings/MusicVolume", 0.75f));
    }

    [Fact]
    public void GmConsoleRunsKnownCommandsAndRefusesOthers()
    {
        run = new HomeRun();

        // what GmRoot does when Return is pressed (the host has no key command)
        GmConsole.Create();
        run.Host.Run(0.5f);
        GmConsole console = UnityEngine.Object.FindObjectOfType<GmConsole>();
        Assert.Equal("AnchorTopLeft", console.transform.parent.name);

        run.Type(console, "/Fly high");
        ConfirmBox box = UnityEngine.Object.FindObjectOfType<ConfirmBox>();
        Assert.Contains(Text(20000), box.transform.Find("MainContainer/Message").GetComponent<UILabel>().text);
        run.Click(box, "MainContainer/BtnCommit");

        // an empty line closes the console
        run.Type(console, "");
        Assert.Null(UnityEngine.Object.FindObjectOfType<GmConsole>());

        GmConsole.Create();
        run.Host.Run(0.5f);
        run.Type(UnityEngine.Object.FindObjectOfType<GmConsole>(), "/LoadScene Bag");
        Assert.True(run.Until(() => Application.loadedLevelName == "Bag", 3f), run.State());

        GmConsole.Create();
        run.Host.Run(0.5f);
        run.Type(UnityEngine.Object.FindObjectOfType<GmConsole>(), "/LogOut");
        Assert.True(run.Until(() => Application.loadedLevelName == "Loader", 3f), run.State());
    }
}
