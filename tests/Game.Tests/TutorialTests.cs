using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The tutorial (issue 16): the feature locks of BootcampMgr over the propBootcamp rows, and the
// guided steps of BootcampStepMgr over the propBootcampStep rows (the Home chain 101..105 after
// stage 2: 103 is a pause point, 104 is omitted on a restart); then both from the Player start with
// the server stand-in in this process.
[Collection("Lua")]
public class TutorialTests : IDisposable
{
    const string Notice = "UI Root/Web_Notice(Clone)/MainContainer/BtnCommit";

    readonly GameServer server = new GameServer { Log = _ => { } };
    readonly string data = Path.Combine(Path.GetTempPath(), "tutorialtests-" + Guid.NewGuid().ToString("N"));
    Host host;

    // the player data the unit tests change (a log-in sets only the fields the server sends)
    readonly int[] saved = { PlayerData.Stage, PlayerData.Level, PlayerData.VipLevel, PlayerData.ContestLevel, PlayerData.BootcampStep };

    public TutorialTests()
    {
        LuaDataLoader.Load();
    }

    public void Dispose()
    {
        Player(saved[0], saved[1], saved[2], saved[3], saved[4]);
        if (host != null)
        {
            Server.Disconnect();
            EngineHost.Reset();
            server.Stop();
        }
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

    static void Player(int stage, int level, int vip, int contest, int step = 0)
    {
        PlayerData.Stage = stage;
        PlayerData.Level = level;
        PlayerData.VipLevel = vip;
        PlayerData.ContestLevel = contest;
        PlayerData.BootcampStep = step;
    }

    // ---------- feature locks ----------

    [Fact]
    public void AFeatureIsBlockedUntilItsStageLevelVipOrContestLevelIsReached()
    {
        BootcampMgr locks = BootcampMgr.Instance;
        // 10010 arena: stage 1; 10059 drill: level 5; 10061 make points: VIP 1; 10047 contest level lock: contest level 3
        Player(0, 4, 0, 2);
        Assert.True(locks.CheckBlockById(10010, false));
        Assert.True(locks.CheckBlockById(10059, false));
        Assert.True(locks.CheckBlockById(10061, false));
        Assert.True(locks.CheckBlockById(10047, false));
        // a feature with no row is never blocked
        Assert.False(locks.CheckBlockById(99999, false));

        Player(1, 5, 1, 3);
        Assert.False(locks.CheckBlockById(10010, false));
        Assert.False(locks.CheckBlockById(10059, false));
        Assert.False(locks.CheckBlockById(10061, false));
        Assert.False(locks.CheckBlockById(10047, false));

        // the swap rows: the more levels, the more unlocked
        Player(1, 3, 0, 0);
        Assert.Equal(new[] { 2, 3 }, new[] { 10019, 10020, 10021 }.Where(id => locks.GetItemById(id).Executed)
            .Select(id => locks.GetItemById(id).Value));
    }

    // ---------- guided steps ----------

    static bool[] Active()
    {
        return new[] { 101, 102, 103, 104, 105 }.Select(id => BootcampStepMgr.Instance.GetItemById(id).IsActive).ToArray();
    }

    [Fact]
    public void StepsRunInIdOrderAndFinishingOneActivatesItsChild()
    {
        BootcampStepMgr steps = BootcampStepMgr.Instance;
        List<int> ids = steps.Data.Select(s => s.Id).ToList();
        Assert.Equal(ids.OrderBy(i => i), ids);

        Player(2, 1, 0, 0);
        steps.Init();
        // only the chain's first step waits; the others wait for the step before them
        Assert.Equal(new[] { true, false, false, false, false }, Active());
        Assert.Equal(102, steps.FindChild(101).Id);
        Assert.Equal(101, steps.FindParent(steps.GetItemById(105), false).Id);
        // the nearest pause point above
        Assert.Equal(103, steps.FindParent(steps.GetItemById(105)).Id);

        steps.FinishById(101);
        Assert.True(steps.GetItemById(102).IsActive);
        Assert.False(steps.GetItemById(103).IsActive);

        // past its stage the chain does not start
        Player(3, 1, 0, 0);
        steps.Init();
        Assert.False(steps.GetItemById(101).IsActive);
    }

    [Fact]
    public void InitRestoresTheProgressAfterTheLastPausePointPassingOverOmittedSteps()
    {
        BootcampStepMgr steps = BootcampStepMgr.Instance;
        // saved at the pause point 103: 104 is omitted, 105 follows
        Player(2, 1, 0, 0, 103);
        steps.Init();
        Assert.Equal(new[] { false, false, false, false, true }, Active());

        // saved after the pause point (104): the same
        Player(2, 1, 0, 0, 104);
        steps.Init();
        Assert.Equal(new[] { false, false, false, false, true }, Active());

        // saved before any pause point: the chain starts again
        Player(2, 1, 0, 0, 102);
        steps.Init();
        Assert.Equal(new[] { true, false, false, false, false }, Active());

        // the last step done: nothing left
        Player(2, 1, 0, 0, 105);
        steps.Init();
        Assert.Equal(new[] { false, false, false, false, false }, Active());
    }

    // ---------- from the Player start ----------

    void Until(Func<bool> done, float seconds = 10)
    {
        if (!host.RunUntil(done, seconds))
        {
            Assert.Fail("scene " + Application.loadedLevelName + "\n" + Host.Show() + "\nerrors:\n" + string.Join("\n", EngineHost.Errors));
        }
    }

    void Shows(string text, float seconds = 5)
    {
        Until(() => Host.Show().Contains(text), seconds);
    }

    // A start of the game for the account, past its second stage, to Home.
    void Home(string name)
    {
        if (host != null)
        {
            Server.Disconnect();
        }
        EngineHost.Reset();
        // as in a new process
        PlayerData.Token = string.Empty;
        PlayerData.firstLogin = true;
        host = new Host("127.0.0.1", server.Port, name, data) { FrameSleepMs = 1 };
        host.Boot();
        Until(() => Host.Find(Notice) != null, 20);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => Application.loadedLevelName == "Home", 10);
        host.Run(1);
    }

    Account NewPlayer(string name)
    {
        server.Start(0);
        lock (server.Sync)
        {
            Account a = server.State.Create(name);
            a.Player["Name"] = name;
            a.Player["Photo"] = 1;
            a.Player["Stage"] = 2;
            return a;
        }
    }

    [Fact]
    public void ALockedButtonOnHomeShowsItsBlockMessageAndOpensOnceTheLevelIsReached()
    {
        Account a = NewPlayer("lena");
        Home("lena");

        host.Execute("click MainContainer/MiddleContainer/ButtonDrill");
        Shows("Reach level 5 to unlock.");
        host.Run(1);
        Assert.Equal("Home", Application.loadedLevelName);

        // the level reached (as a won fight's reply sets it)
        server.SendTo(a, "valLevel", a.Int("Pid"), 5);
        Until(() => PlayerData.Level == 5);
        host.Execute("click MainContainer/MiddleContainer/ButtonDrill");
        Until(() => Application.loadedLevelName == "Drill");
    }

    [Fact]
    public void AfterStageTwoHomeGuidesStepByStepAndARestartGoesOnAfterThePausePoint()
    {
        Account a = NewPlayer("nina");
        Home("nina");
        BootcampStepMgr steps = BootcampStepMgr.Instance;
        string[] targets = { "MainContainer/MiddleContainer/ButtonQuest", "MainContainer/FloatContainer/ButtonActivity", "MainContainer/FloatContainer/ButtonRecruit" };
        string[] hints = { "Your daily tasks are here.", "See the activities here.", "Recruit friends here." };
        for (int i = 0; i < targets.Length; ++i)
        {
            BootcampStep step = steps.GetItemById(101 + i);
            // the finger on the target, the hint by it
            Until(() => step.Executed);
            Assert.Same(Host.Find(targets[i]), step.FoundTarget);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<FingerPoint>());
            Shows(hints[i]);
            // a tap on it finishes it
            host.Execute("click " + targets[i]);
            Until(() => !step.IsActive);
        }
        // 103 is a pause point: the server keeps it
        Until(() => { lock (server.Sync) { return a.Int("BootcampStep") == 103; } });

        // a restart goes on after it, passing over 104 (the recruit panel is not open now)
        Home("nina");
        Assert.Equal(103, PlayerData.BootcampStep);
        BootcampStep next = steps.GetItemById(105);
        Until(() => next.Executed);
        Assert.Same(Host.Find("MainContainer/FloatContainer/ButtonAchievement"), next.FoundTarget);
        Shows("Your achievements are here.");
        Assert.False(steps.GetItemById(101).IsActive);
    }
}
