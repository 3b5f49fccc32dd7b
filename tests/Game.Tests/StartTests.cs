using System;
using System.IO;
using GalaxyNet;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The start: log in from the Loader through the Player host to the First or Home scene, create a
// character, reconnect after the server went away; the server stand-in runs in this process on a
// free loopback port. Also the protocol's encoding round trip.
public class StartTests : FightRun
{
    // Close the notice, tap the screen.
    void LogIn()
    {
        Until(() => Host.Find(Notice) != null);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
    }

    void ReachFirst()
    {
        Until(() => Application.loadedLevelName == "First");
        host.Run(0.5f);
    }

    void CreateCharacter(string name)
    {
        host.Execute("type CreateCharacterContainer/Name " + name);
        host.Execute("click CreateCharacterContainer/Confirm");
    }

    [Fact]
    public void NewAccountGoesToFirstAndAfterItsFirstFightToHomeWithTheServersPlayer()
    {
        Boot("carol");
        LogIn();
        ReachFirst();

        CreateCharacter("Carol");
        // the first fight after the prologue, won (the battle job's path), leads Home; it made no
        // level, so no level-up banner showed
        WinFirstFightToHome();
        Assert.Equal(1, PlayerData.Level);
        Assert.False(leveledUp);

        Account a = server.State.Find("carol");
        lock (server.Sync)
        {
            Assert.Equal(1, a.Int("Stage"));
            a.Player["Level"] = 7;
            a.Player["Coin"] = 4321;
            a.Player["Ingot"] = 765;
        }

        // logged out by the settings panel's Quit and in again by a tap on the Loader: Home as on a
        // fresh start, with the server's player and the tutorial guide
        Click("MainContainer/SystemPanel/MainContainer/ButtonSystem");
        Click("MainContainer/SystemPanel/MainContainer/Menu/Grid/ButtonSetting");
        Click(EngineHost.PathOf(GameObject.Find("ButtonQuit")));
        LogIn();
        Until(() => Application.loadedLevelName == "Home");
        Shows("Your daily tasks are here.", 5);
        string shown = host.Execute("show");
        foreach (string value in new[] { "\"Carol\"", "\"4321\"", "\"765\"", "\"7\"" })
        {
            Assert.True(shown.Contains(value), value + " not in\n" + shown);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RefusedTokenShows21008()
    {
        Boot("frank");
        LogIn();
        ReachFirst();

        // The sign-in SDK switches to another account in game; the game goes back to the Loader
        // and logs in with the token it holds, which is not that account's.
        PlatformBinding.Account = "frank2";
        PlatformBinding.DoLogin();
        GApplication.BackToLoader(true);
        LogIn();

        Shows(Prop.GetText(21008));
        Assert.False(Server.Connected);
        // the login's spinner has ended: it does not block the Loader
        host.Run(1);
        Assert.DoesNotContain("Loading(Clone)/ani", Host.Show());
    }

    [Fact]
    public void FrozenAccountShowsNotifyBox21028()
    {
        server.State.Freeze("gina");
        Boot("gina");
        LogIn();

        Shows(Prop.GetText(21028));
        Assert.Contains("Notify_Box", host.Execute("show"));
        Assert.Equal("Loader", Application.loadedLevelName);
    }

    [Fact]
    public void CreateCharacterChecksTheNameThenGoesToThePrologue()
    {
        lock (server.Sync)
        {
            server.State.Create("holder").Player["Name"] = "Taken";
        }
        Boot("hugo");
        LogIn();
        ReachFirst();

        host.Execute("type CreateCharacterContainer/Name");
        host.Execute("click CreateCharacterContainer/Rand");
        Assert.DoesNotContain("input=\"\"", host.Execute("show"));

        CreateCharacter("");
        Shows(Prop.GetText(21005));
        CreateCharacter("Abcdef");
        Shows(Prop.GetText(21023, 5));
        CreateCharacter("1abc");
        Shows(Prop.GetText(21401));
        CreateCharacter("Taken");
        Shows(Prop.GetText(14001));
        Assert.Null(Host.Find("FirstEnterGame/ChapterPrologue"));

        CreateCharacter("Hugo");
        Until(() => Host.Find("FirstEnterGame/ChapterPrologue") != null);
        Assert.Equal("Hugo", server.State.Find("hugo").Str("Name"));
    }

    [Fact]
    public void ServerGoneShowsReconnectAndReconnectResumes()
    {
        Boot("ivan");
        LogIn();
        ReachFirst();
        string token = server.State.Find("ivan").Token;

        // The server stops answering: the keep-alive echo times out, reconnecting fails.
        server.Stop(dropConnections: false);
        Shows("Net_Reconnect", 60);
        Assert.False(Server.Connected);

        // a tap on Reconnect while the server is still down: the box stays for another try
        Tap("Net_Reconnect(Clone)/MainContainer/BtnCommit");
        host.Run(2);
        Assert.False(Server.Connected);
        Assert.NotNull(PathEnding("Net_Reconnect(Clone)/MainContainer/BtnCommit"));
        server.Start(server.Port);
        Tap("Net_Reconnect(Clone)/MainContainer/BtnCommit");
        Until(() => Server.Connected && PlayerData.Token == server.State.Find("ivan").Token && PlayerData.Token != token);
        Assert.Equal("First", Application.loadedLevelName);
    }

    [Fact]
    public void ServerDroppingTheConnectionIsReconnectedAtOnce()
    {
        Boot("jane");
        LogIn();
        ReachFirst();
        string token = server.State.Find("jane").Token;

        server.Stop();
        server.Start(server.Port);
        Until(() => Server.Connected && PlayerData.Token == server.State.Find("jane").Token && PlayerData.Token != token);
        Assert.Null(Host.Find("UI Root/Net_Reconnect(Clone)"));
    }

    [Fact]
    public void AResourcePatchIsDownloadedAndItsTablesAreUsed()
    {
        // the server announces the next sub-version and serves a Data.lua with another text
        string served = Path.Combine(data, "served");
        Directory.CreateDirectory(served);
        string script = File.ReadAllText(Path.Combine(EngineHost.ResourcesPath, "Data.lua"));
        File.WriteAllText(Path.Combine(served, "Data.lua"), script.Replace("\"Account: {0}\"", "\"Signed in as {0}\""));
        server.PatchFolder = served;

        Boot("kate");
        Until(() => Host.Find(Notice) != null);
        host.Execute("click " + Notice);
        Shows("label=\"Ver:1.00.1\"");
        Shows("label=\"Signed in as kate\"");
        Assert.Empty(EngineHost.Errors);
        Updater.version = new Updater.VersionInfo(GameVersion.code);
    }

    [Fact]
    public void EveryArgumentTypeCrossesTheWireAndRepliesReachTheirHandler()
    {
        Packet sent = NetProtocol.Utility.MakeProtocol("Hello", -5, "名字 x", 4000000000u, (short)-300, (ushort)65000, (byte)200, 'Z');
        byte[] body = sent.GetBytes();
        Packet got = new Packet();
        got.Set(body.Length, body, 0);

        Assert.Equal(GalaxyUtility.StrUtility.HashString("Hello"), got.Type);
        Assert.Equal(-5, got.ReadInt());
        Assert.Equal("名字 x", got.ReadString());
        Assert.Equal(4000000000u, got.ReadUInt());
        Assert.Equal((short)-300, got.ReadShort());
        Assert.Equal((ushort)65000, got.ReadUShort());
        Assert.Equal((byte)200, got.ReadByte());
        Assert.Equal('Z', got.ReadChar());

        Server.Instance.Start();
        int time = 1700000000;
        Assert.True(NetProtocol.Utility.CallClientMethod(NetProtocol.Utility.MakeProtocol("Hello", 1, 2, "three")));
        Packet getTime = NetProtocol.Utility.MakeProtocol("getTime", 1, time);
        NetProtocol.Utility.CallClientMethod(Reread(getTime));
        Assert.InRange(GApplication.ServerTime, time, time + 2);
    }

    static Packet Reread(Packet p)
    {
        byte[] body = p.GetBytes();
        Packet q = new Packet();
        q.Set(body.Length, body, 0);
        return q;
    }

    [Fact]
    public void UnknownPacketTypeIsReportedNotThrown()
    {
        Server.Instance.Start();
        Packet unknown = NetProtocol.Utility.MakeProtocol("noSuchReply", 1);

        Assert.False(NetProtocol.Utility.CallClientMethod(unknown));
        Assert.StartsWith("[", NetProtocol.Utility.translatePacketType(unknown.Type));
    }
}
