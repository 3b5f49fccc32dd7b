using System;
using System.IO;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// What the job tests share: the server stand-in in this process on a free loopback port, a start of
// the game through the Player host as in a new process, and the waits that fail with what the
// screen shows.
[Collection("Lua")]
public abstract class GameRun : IDisposable
{
    protected const string Notice = "UI Root/Web_Notice(Clone)/MainContainer/BtnCommit";

    protected readonly GameServer server = new GameServer { Log = _ => { } };
    protected readonly string data = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
    protected Host host;
    protected Account account;

    protected GameRun()
    {
        server.Start(0);
    }

    public virtual void Dispose()
    {
        Server.Disconnect();
        EngineHost.Reset();
        server.Stop();
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

    // A start of the game for the account, as in a new process: no token or login of an earlier
    // test's server, managers loaded afresh on log-in.
    protected void Boot(string name)
    {
        if (host != null)
        {
            Server.Disconnect();
        }
        EngineHost.Reset();
        PlayerData.Token = string.Empty;
        PlayerData.firstLogin = true;
        UIWindowManager.homeRedirect = string.Empty;
        Login.Instance.account = Login.Instance.sessionId = Login.Instance.nickname = string.Empty;
        host = new Host("127.0.0.1", server.Port, name, data) { FrameSleepMs = 1 };
        host.Boot();
    }

    // A player past the first fight (fields set on the server before), logged in at Home.
    protected void StartAtHome(string name, params (string, object)[] fields)
    {
        lock (server.Sync)
        {
            account = server.State.GetOrCreate(name);
            account.Player["Name"] = name;
            account.Player["Photo"] = 1;
            account.Player["Photos"] = "[1]";
            account.Player["Stage"] = 1;
            foreach ((string field, object value) in fields)
            {
                account.Player[field] = value;
            }
        }
        Boot(name);
        Until(() => Host.Find(Notice) != null, 30);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => Application.loadedLevelName == "Home", 30);
        host.Run(1);
    }

    // Runs frames until the condition holds; fails with what the screen shows.
    protected void Until(Func<bool> done, float seconds = 20)
    {
        if (!host.RunUntil(done, seconds))
        {
            Assert.Fail("scene " + Application.loadedLevelName + "\n" + Host.Show() + "\nerrors:\n" + string.Join("\n", EngineHost.Errors));
        }
    }

    protected void Shows(string text, float seconds = 20)
    {
        Until(() => Host.Show().Contains(text), seconds);
    }

    protected void Click(GameObject go)
    {
        UICamera.Click(go);
        host.Run(host.SettleSeconds);
    }

    protected void Click(string path)
    {
        string said = host.Execute("click " + path);
        Assert.DoesNotContain("error:", said);
    }

    // The path of the active object whose path ends with the suffix.
    protected static string PathEnding(string suffix)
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

    // Commits the box of that prefab name (a ConfirmBox, an ExpendBox...).
    protected void Commit(string box)
    {
        string path = null;
        Until(() => (path = PathEnding(box + "(Clone)/MainContainer/BtnCommit") ?? PathEnding(box + "/MainContainer/BtnCommit")) != null, 3);
        Click(path);
    }

    protected int Field(string field)
    {
        lock (server.Sync)
        {
            return account.Int(field);
        }
    }
}
