using System;
using System.IO;
using System.Linq;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The country mines (issue 13) from the Player start, the server stand-in in this process: extract,
// speed up, finish and reap one's own mines; search, look at and raid another player's mine (the
// raid's fight played by the moves the battle panels make); the defence log and mine power.
[Collection("Lua")]
public class MineTests : IDisposable
{
    const string Notice = "UI Root/Web_Notice(Clone)/MainContainer/BtnCommit";

    readonly GameServer server = new GameServer { Log = _ => { } };
    readonly string data = Path.Combine(Path.GetTempPath(), "minetests-" + Guid.NewGuid().ToString("N"));
    Host host;
    Account account;

    public MineTests()
    {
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

    void Home(string name, params (string, object)[] fields)
    {
        lock (server.Sync)
        {
            account = server.State.Create(name);
            account.Player["Name"] = name;
            account.Player["Photo"] = 1;
            account.Player["Stage"] = 1;
            account.Player["Level"] = 5;
            foreach ((string field, object value) in fields)
            {
                account.Player[field] = value;
            }
        }
        EngineHost.Reset();
        PlayerData.Token = string.Empty;
        host = new Host("127.0.0.1", server.Port, name, data) { FrameSleepMs = 1 };
        host.Boot();
        Until(() => Host.Find(Notice) != null, 20);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => Application.loadedLevelName == "Home", 10);
        host.Run(1);
    }

    void Click(string path)
    {
        string said = host.Execute("click " + path);
        Assert.DoesNotContain("error:", said);
    }

    // The path of the active object whose path ends with the suffix.
    static string PathEnding(string suffix)
    {
        foreach (GameObject go in EngineHost.AllObjects)
        {
            if (go != null && go.activeInHierarchy && EngineHost.PathOf(go).EndsWith(suffix))
            {
                return EngineHost.PathOf(go);
            }
        }
        return null;
    }

    void Commit(string box)
    {
        string path = null;
        Until(() => (path = PathEnding(box + "(Clone)/MainContainer/BtnCommit") ?? PathEnding(box + "/MainContainer/BtnCommit")) != null, 3);
        Click(path);
    }

    int Field(string field)
    {
        lock (server.Sync)
        {
            return account.Int(field);
        }
    }

    const string Mines = "UIWindowManager/Mine/MineContainer/Container/";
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

    // Wei's idle mine: Extract asks for gold or iron (11921), then the hours (11922), then the mine runs.
    void ExtractIron()
    {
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
        ExtractIron();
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
        host.Run(1.5f);
        Until(() => mine.CheckTime() == 1);
        Click(Mines + "Mine_Wei");
        Until(() => PlayerData.Iron == GameServer.StarterIron + yield);
        Assert.Equal(GameServer.StarterIron + yield, Field("Iron"));
        host.Run(4);
        Assert.Null(CountryMineMgr.Instance.GetMineByCountry((int)CountryType.Wei));
        Assert.Equal(Localization.Get("Label_367"), Host.Find(Mines + "Mine_Wei/Desc/Label").GetComponent<UILabel>().text);
        Assert.DoesNotContain(EngineHost.Errors, e => e.StackTrace.Contains("Mine"));
    }
}
