using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The tutorial: the feature locks of BootcampMgr over the propBootcamp rows, and the
// guided steps of BootcampStepMgr over the propBootcampStep rows (the Home chain 101..105 after the
// first battle, i.e. at stage 1: 103 is a pause point shown under a cover without a skip button, 104 is
// omitted on a restart, 105 has a cover with a skip button); then both from the Player start with
// the server stand-in in this process.
public class TutorialTests : GameRun
{
    // the player data the unit tests change (a log-in sets only the fields the server sends)
    readonly int[] saved = { PlayerData.Stage, PlayerData.Level, PlayerData.VipLevel, PlayerData.ContestLevel, PlayerData.BootcampStep };

    public TutorialTests()
    {
        LuaDataLoader.Load();
    }

    public override void Dispose()
    {
        Player(saved[0], saved[1], saved[2], saved[3], saved[4]);
        base.Dispose();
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

        Player(1, 1, 0, 0);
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
        Player(2, 1, 0, 0);
        steps.Init();
        Assert.False(steps.GetItemById(101).IsActive);
    }

    [Fact]
    public void InitRestoresTheProgressAfterTheLastPausePointPassingOverOmittedSteps()
    {
        BootcampStepMgr steps = BootcampStepMgr.Instance;
        // saved at the pause point 103: 104 is omitted, 105 follows
        Player(1, 1, 0, 0, 103);
        steps.Init();
        Assert.Equal(new[] { false, false, false, false, true }, Active());

        // saved after the pause point (104): the same
        Player(1, 1, 0, 0, 104);
        steps.Init();
        Assert.Equal(new[] { false, false, false, false, true }, Active());

        // saved before any pause point: the chain starts again
        Player(1, 1, 0, 0, 102);
        steps.Init();
        Assert.Equal(new[] { true, false, false, false, false }, Active());

        // the last step done: nothing left
        Player(1, 1, 0, 0, 105);
        steps.Init();
        Assert.Equal(new[] { false, false, false, false, false }, Active());
    }

    // ---------- from the Player start ----------

    [Fact]
    public void ALockedButtonOnHomeShowsItsBlockMessageAndOpensOnceTheLevelIsReached()
    {
        StartAtHome("lena");

        host.Execute("click MainContainer/MiddleContainer/ButtonDrill");
        Shows("Reach level 5 to unlock.", 5);
        host.Run(1);
        Assert.Equal("Home", Application.loadedLevelName);

        // the level reached (as a won fight's reply sets it)
        server.SendTo(account, "valLevel", account.Int("Pid"), 5);
        Until(() => PlayerData.Level == 5);
        host.Execute("click MainContainer/MiddleContainer/ButtonDrill");
        Until(() => Application.loadedLevelName == "Drill");
    }

    [Fact]
    public void TheFirstBattleWonTheGuideWaitsOnHome()
    {
        // a new player who has made the character: the log-in goes straight into the first fight
        lock (server.Sync)
        {
            account = server.State.Create("tess");
            account.Player["Name"] = "tess";
            account.Player["Photo"] = 1;
        }
        BattleStep before = Battle.Instance.GetCurrentStep();
        Boot("tess");
        Until(() => Host.Find(Notice) != null, 30);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => Battle.Instance.GetCurrentStep() != null && Battle.Instance.GetCurrentStep() != before, 30);
        seen = 0;
        Assert.Equal(1, FightToTheEnd());
        Until(() => PlayerData.Stage == 1);

        // on the way Home (the PVE screen's Home button) the first guided step shows
        UIWindowManager.LoadScene("Home");
        BootcampStep first = BootcampStepMgr.Instance.GetItemById(101);
        Until(() => first.Executed);
        Shows("Your daily tasks are here.", 5);
    }

    const string Cover = "UI Root/Focus_Cover_Container(Clone)";

    [Fact]
    public void AfterTheFirstBattleHomeGuidesStepByStepARestartGoesOnAfterThePausePointAndASkipEndsTheGuide()
    {
        StartAtHome("nina");
        BootcampStepMgr steps = BootcampStepMgr.Instance;
        const string recruit = "UI Root/Recruit_Main(Clone)";
        string[] targets = { "MainContainer/MiddleContainer/ButtonQuest", "MainContainer/FloatContainer/ButtonActivity", "MainContainer/FloatContainer/ButtonRecruit", recruit + "/MainContainer/BtnClose" };
        string[] hints = { "Your daily tasks are here.", "See the activities here.", "Recruit friends here.", "Close the panel." };
        for (int i = 0; i < targets.Length; ++i)
        {
            BootcampStep step = steps.GetItemById(101 + i);
            // the finger on the target, the hint by it
            Until(() => step.Executed);
            Assert.Same(Host.Find(targets[i]), step.FoundTarget);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<FingerPoint>());
            Shows(hints[i], 5);
            if (i == 2)
            {
                // 103 is shown under the cover, and it may not be skipped
                Assert.NotNull(Host.Find(Cover));
                Assert.Null(Host.Find(Cover + "/BtnSkip"));
            }
            // a tap on it finishes it (104's: the recruit panel it opened closes)
            host.Execute("click " + targets[i]);
            Until(() => !step.IsActive);
        }
        Until(() => Host.Find(recruit) == null, 2);
        // 105 follows in the same session
        BootcampStep next = steps.GetItemById(105);
        Until(() => next.Executed);
        Assert.Same(Host.Find("MainContainer/FloatContainer/ButtonAchievement"), next.FoundTarget);
        Shows("Your achievements are here.", 5);
        // 103 is a pause point: the server keeps it
        Until(() => Field("BootcampStep") == 103);

        // a restart goes on after it, passing over 104 (the recruit panel is not open now)
        StartAtHome("nina");
        Assert.Equal(103, PlayerData.BootcampStep);
        next = steps.GetItemById(105);
        Until(() => next.Executed);
        Assert.Same(Host.Find("MainContainer/FloatContainer/ButtonAchievement"), next.FoundTarget);
        Shows("Your achievements are here.", 5);
        Assert.False(steps.GetItemById(101).IsActive);

        // 105 may be skipped: the cover, the finger and the hint go, the step is over
        host.Execute("click " + Cover + "/BtnSkip");
        Until(() => Host.Find(Cover) == null, 2);
        Assert.False(next.IsActive);
        Assert.DoesNotContain("Your achievements are here.", Host.Show());
        Assert.Empty(EngineHost.Errors);
    }
}
