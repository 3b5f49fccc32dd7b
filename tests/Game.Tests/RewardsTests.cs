using System;
using System.Linq;
using System.IO;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Rewards (issue 15): daily tasks, activities, achievements, sign-in / VIP daily / month-card gifts,
// VIP info, each from the Home scene through the Player host with the server stand-in in-process.
[Collection("Lua")]
public class RewardsTests : IDisposable
{
    const string Notice = "UI Root/Web_Notice(Clone)/MainContainer/BtnCommit";

    readonly GameServer server = new GameServer { Log = _ => { } };
    readonly string data = Path.Combine(Path.GetTempPath(), "rewardstests-" + Guid.NewGuid().ToString("N"));
    readonly ITestOutputHelper output;
    Host host;

    public RewardsTests(ITestOutputHelper output)
    {
        this.output = output;
        server.Start(0);
    }

    public void Dispose()
    {
        Server.Disconnect();
        EngineHost.Reset();
        server.Stop();
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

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

    // A player past the prologue and first fight, logged in to the Home scene.
    Account Home(string account, Action<Account> seed = null)
    {
        Account a;
        lock (server.Sync)
        {
            a = server.State.GetOrCreate(account);
            a.Player["Name"] = account;
            a.Player["Photo"] = 1;
            a.Player["Stage"] = 1;
            a.Player["Level"] = 20;
            if (seed != null) seed(a);
        }
        // a new start of the game: no token nor managers' data of an earlier test's player
        Server.Disconnect();
        PlayerData.Token = string.Empty;
        PlayerData.firstLogin = true;
        EngineHost.Reset();
        host = new Host("127.0.0.1", server.Port, account, data) { FrameSleepMs = 1 };
        host.Boot();
        Until(() => Host.Find(Notice) != null, 20);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => Application.loadedLevelName == "Home", 10);
        host.Run(1);
        return a;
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

        host.Execute("click " + type + "/mGrid/Item_7/Main/Highlight");
        Until(() => PlayerData.Coin == coin + 100);
        Assert.True(AchievementMgr.Instance.GetItemById(7).IsFinished);

        SendRefused(NetProtocol.Server.getAcheByNum(7));
        SendRefused(NetProtocol.Server.getAcheByNum(1002));   // stage 5 not reached
        Assert.Equal(coin + 100, Coin(a));
        Assert.Equal(coin + 100, PlayerData.Coin);
        Assert.False(AchievementMgr.Instance.GetItemById(1002).IsFinished);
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

    [Fact]
    public void SignInGiftOnceADayAndDaysInARowCountOn()
    {
        Account a = Home("sina");
        int coin = Coin(a);
        Send(NetProtocol.Server.getSignInGift(), () => PlayerData.SignInNum == 1 && PlayerData.Coin == coin + 100);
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
        Send(NetProtocol.Server.getSignInGift(), () => PlayerData.SignInNum == 4 && PlayerData.Coin == coin + 300);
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
        host.Execute("click MainContainer/Profile/Vip_Level");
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
    public void VipDailyGiftOnceADayGivesThePointsAndCoinOfTheLevel()
    {
        Account a = Home("vito", x => { x.Player["VipLevel"] = 1; x.Player["VipPoint"] = 299; });
        int coin = Coin(a);
        // VIP 1: 1 point and 10 coin a day; 300 points make VIP 2
        Send(NetProtocol.Server.getVipDayGift(), () => PlayerData.VipLevel == 2 && PlayerData.VipPoint == 300 && PlayerData.Coin == coin + 10);
        Assert.True(PlayerData.IsTodayVipSigned());
        SendRefused(NetProtocol.Server.getVipDayGift());
        Assert.Equal(300, PlayerData.VipPoint);
        Assert.Equal(coin + 10, Coin(a));
    }
}
