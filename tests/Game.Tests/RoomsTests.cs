using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaxyNet;
using GalaxyUtility;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The league rooms, the fame hall and watching fights with barrages from the Player start,
// the server stand-in in this process; the other player is a plain client of the server (Peer).
[Collection("Lua")]
public class RoomsTests : IDisposable
{
    const string Notice = "UI Root/Web_Notice(Clone)/MainContainer/BtnCommit";

    readonly GameServer server;
    readonly List<string> serverLog = new List<string>();
    readonly string data = Path.Combine(Path.GetTempPath(), "roomstests-" + Guid.NewGuid().ToString("N"));
    Host host;

    public RoomsTests()
    {
        // a race's rounds start at once (the wait before them is for the animations of a game on a clock)
        server = new GameServer { Log = line => { lock (serverLog) serverLog.Add(line); }, RaceWaitMs = 0 };
        server.Start(0);
    }

    public void Dispose()
    {
        Server.Disconnect();
        EngineHost.Reset();
        // the game's static state these screens leave behind (a watched log, a league or race wait)
        BattleLog.Instance.Terminate();
        MainContainer.pvpMatching = false;
        MainContainer.pvpMatchingTrigger = false;
        MainContainer.pvpMatchingMode = -1;
        MainContainer.playOpenDoorAnim = false;
        RaceMapContainer.isFighting = false;
        RaceMain.raceState = RaceMain.RaceState.RaceMain;
        RaceRoomMgr.Instance.Init();
        LeagueRoomMgr.Instance.Init();
        FameMgr.Instance.Init();
        FameMain.fameState = FameMain.FameState.FameMain;
        FameMain.iBtnState = 0;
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
            Assert.Fail("scene " + Application.loadedLevelName + "\n" + Host.Show() + "\nerrors:\n" + string.Join("\n", EngineHost.Errors)
                + "\nserver:\n" + string.Join("\n", serverLog) + "\nunhandled: " + string.Join(" ", server.Unhandled));
        }
    }

    void Shows(string text, float seconds = 5)
    {
        Until(() => Host.Show().Contains(text), seconds);
    }

    // A player with a card set of the starter cards (set 2), who has played the first fight.
    Account Make(string name, params (string, object)[] fields)
    {
        lock (server.Sync)
        {
            Account a = server.State.Create(name);
            a.Player["Name"] = name;
            a.Player["Stage"] = 1;
            a.Player["Level"] = 5;
            a.Player["Photo"] = 1;
            a.Player["Photos"] = "[1]";
            foreach ((string field, object value) in fields)
            {
                a.Player[field] = value;
            }
            server.StockOf(a).CardSets[2] = new GameServer.CardSetRow { Sn = 2, Country = 1, Name = name + " set", Cards = new List<int> { 101, 102, 103, 104, 105, 106 } };
            return a;
        }
    }

    // That player logged in through the Player start, in Home (as a new process: no race fight on), or
    // in the scene the start takes him to.
    void Home(Account a, string scene = "Home")
    {
        Server.Disconnect();
        RaceMapContainer.isFighting = false;
        RaceMain.raceState = RaceMain.RaceState.RaceMain;
        FameMain.fameState = FameMain.FameState.FameMain;
        FameMain.iBtnState = 0;
        PlayerData.Token = string.Empty;
        PlayerData.firstLogin = true;
        UIWindowManager.homeRedirect = string.Empty;
        LeagueRoomMgr.Instance.Init();
        EngineHost.Reset();
        host = new Host("127.0.0.1", server.Port, a.Name, data) { FrameSleepMs = 1 };
        host.Boot();
        Until(() => Host.Find(Notice) != null, 20);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => Application.loadedLevelName == scene, 10);
        host.Run(1);
    }

    void Click(string path)
    {
        string said = host.Execute("click " + path);
        Assert.DoesNotContain("error:", said);
    }

    // The host's `type` for a path under "UI Root" (with a space), as the host does it.
    void Type(string path, string text)
    {
        GameObject input = Host.Find(path);
        Assert.True(input != null, "no active object " + path + "\n" + Host.Show());
        UICamera.Type(input, text);
        host.Run(host.SettleSeconds);
    }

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

    string Find(string suffix, float seconds = 3)
    {
        string path = null;
        Until(() => (path = PathEnding(suffix)) != null, seconds);
        return path;
    }

    int Field(Account a, string field)
    {
        lock (server.Sync)
        {
            return a.Int(field);
        }
    }

    static int Code(Packet p)
    {
        return p.ReadInt();
    }

    static int Clock()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    [Fact]
    public void LeagueRoomFoundSignedUpWithItsPasswordCancelledThenReadyIntoTheTurnsFight()
    {
        Account bobAccount = Make("bob");
        Account amy = Make("amy", ("Xcard", 1), ("CardSet", 1));
        using (Peer bob = new Peer(server.Port, "bob"))
        {
            // the server refuses a room with no title, one over 10 characters, or a reward beyond the purse
            bob.Send(NetProtocol.Server.roomCreate(400, 100, Clock() + 3600, "pw", " "));
            Assert.Equal(0, Code(bob.Wait("roomCreate")));
            bob.Send(NetProtocol.Server.roomCreate(400, 100, Clock() + 3600, "pw", "Bob's Great Cup"));
            Assert.Equal(0, Code(bob.Wait("roomCreate")));
            bob.Send(NetProtocol.Server.roomCreate(4000, 1000, Clock() + 3600, "pw", "Bob Cup"));
            Assert.Equal(0, Code(bob.Wait("roomCreate")));
            // bob sponsors a room with a password: he pays its reward
            bob.Send(NetProtocol.Server.roomCreate(400, 100, Clock() + 3600, "pw", "Bob Cup"));
            int sn = Code(bob.Wait("roomCreate"));
            Assert.True(sn > 0);
            Assert.Equal(ServerState.StartCoin - 400, Field(bobAccount, "Coin"));

            // the Home "Room" button lists the open rooms and opens League
            Home(amy);
            Click("MainContainer/FloatContainer/ButtonRoom");
            Until(() => Application.loadedLevelName == "League", 10);
            Shows("Bob Cup");

            // search by number: not a number, no such room
            Click("LeagueMain/BtnSearch");
            Type(Find("Input_Box(Clone)/MainContainer/Input"), "x1");
            Click(Find("Input_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11709, "x1"));
            Click("LeagueMain/BtnSearch");
            Type(Find("Input_Box(Clone)/MainContainer/Input"), "9999");
            Click(Find("Input_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11709, 9999));
            // found: the result box shows the room; a tap on it before the draw: 11714; closed
            Click("LeagueMain/BtnSearch");
            Type(Find("Input_Box(Clone)/MainContainer/Input"), sn.ToString());
            Click(Find("Input_Box(Clone)/MainContainer/BtnCommit"));
            string result = Find("Search_Result_Box(Clone)");
            string found = null;
            Until(() => (found = EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy).Select(o => EngineHost.PathOf(o))
                .FirstOrDefault(path => path.StartsWith(result + "/") && path.EndsWith("League_Room(Clone)"))) != null);
            Shows(found + "/Title label=\"Bob Cup\"");
            Assert.Empty(Host.Find(found + "/Sponsor").GetComponent<UILabel>().text);   // any country: no list
            Click(found);
            Shows(Prop.GetText(11714));
            Click(result + "/MainContainer/BtnCommit");
            Until(() => PathEnding("Search_Result_Box(Clone)") == null);

            // sign up: a wrong password is refused, the right one pays the fee
            string row = Find("ButtonSignin");
            Click(row);
            Type(Find("Confirm_Input_Box(Clone)/MainContainer/Input"), "no");
            Click(Find("Confirm_Input_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11703));
            Type(Find("Confirm_Input_Box(Clone)/MainContainer/Input"), "pw");
            Click(Find("Confirm_Input_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11721, 100));
            Assert.Equal(ServerState.StartCoin - 100, Field(amy, "Coin"));

            // cancel: the fee comes back; then signed up again
            Click(Find("League_Room(Clone)/ButtonCancelSignin"));
            Click(Find("Confirm_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11722));
            Assert.Equal(ServerState.StartCoin, Field(amy, "Coin"));
            // bob signs up first (amy's opponent in the first turn), amy after him
            bob.Send(NetProtocol.Server.roomSignIn(sn, "pw"));
            Assert.Equal(GameServer.RoomOk, Code(bob.Wait("roomSignIn")));
            Click(Find("League_Room(Clone)/ButtonSignin"));
            Type(Find("Confirm_Input_Box(Clone)/MainContainer/Input"), "pw");
            Click(Find("Confirm_Input_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11721, 100));
            // a full room or a second sign-up is refused by the server too
            bob.Send(NetProtocol.Server.roomSignIn(sn, "pw"));
            Assert.Equal(GameServer.RoomAlready, Code(bob.Wait("roomSignIn")));

            // the draw: sign-up is over, the first turn is in 5 minutes (the time reached on the server);
            // Fresh reloads the rooms, a tap on the room opens its map with the players
            int start = Clock() + 300;
            lock (server.Sync)
            {
                server.Rooms[sn].Start = start;
            }
            Click("LeagueMain/BtnFresh");
            Shows("League_Room(Clone)/StartTime label=\"" + SysUtility.TimeStampToDateTime(start).ToString("HH:mm") + "\"");
            Click(Find("League_Room(Clone)"));
            string map = Find("League_Map_Container(Clone)/MainContainer");
            Shows(map + "/Round0/Player_1/Name label=\"bob\"");
            Shows(map + "/Round0/Player_2/Name label=\"amy\"");

            // ready: amy first, with her set and leader in the prepare panel; she waits for the fight at
            // Home; bob's ready starts it
            Click(map + "/BtnOpera");
            Click(Find("Prepare_Match_Panel(Clone)/btnBegin"));
            Packet waiting = bob.Wait("roomMatch");
            Assert.Equal(sn, waiting.ReadInt());
            int[] turn = LitJson.JsonMapper.ToObject<int[]>(waiting.ReadString());
            Assert.Equal(new[] { 0, bobAccount.Pid, amy.Pid, GameServer.TurnWaiting, amy.Pid }, turn);
            // her client tells bob, not her friend, she is ready
            Packet said = bob.Wait("say");
            Assert.Equal(amy.Pid, said.ReadInt());
            said.ReadInt();
            Assert.Equal("[ROOM_READY]amy", said.ReadString());
            // she stops waiting (the match panel's Quit): not ready any more; ready again from Home
            Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
            Click(Find("ButtonQuitMatch"));
            Until(() => !MainContainer.pvpMatching);
            lock (server.Sync)
            {
                Assert.False(server.Rooms[sn].Ready.ContainsKey(amy.Pid));
            }
            host.Run(1);
            ReadyOnTheMap();
            Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
            bob.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            Assert.Equal(GameServer.RoomOk, Code(bob.Wait("roomReady")));
            bob.Send(NetProtocol.Server.say(amy.Pid, Clock(), "[ROOM_READY]bob"));
            Shows(Prop.GetText(11728, "bob"), 10);
            Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.IsLeague, 15);
            Assert.Equal(bobAccount.Pid, Battle.Instance.oppInfo.Pid);

            // amy gives up: the turn is over, bob won, and the fight's log is kept for watchers
            GiveUp();
            int[] over = null;
            for (int i = 0; i < 3 && (over == null || over[3] != GameServer.TurnOver); ++i)
            {
                Packet m = bob.Wait("roomMatch");
                m.ReadInt();
                over = LitJson.JsonMapper.ToObject<int[]>(m.ReadString());
            }
            Assert.Equal(GameServer.TurnOver, over[3]);
            Assert.Equal(bobAccount.Pid, over[4]);
            lock (server.Sync)
            {
                Assert.True(server.FightLogs[over[0]].Lines.Count > 5);
            }
            // fought on its field; the defeat panel leads back to League, Home's Solo works at once
            Click(Find("DefeatPanel(Clone)/ClickToContinue", 30).Replace("ClickToContinue", "BluredBg"));
            Until(() => Application.loadedLevelName == "League", 20);
            Click("LeagueMain/BtnHome");
            Until(() => Application.loadedLevelName == "Home", 20);
            host.Run(1);
            Click("MainContainer/MiddleContainer/ButtonSolo");
            Until(() => Application.loadedLevelName == "PVE", 10);
            Assert.Empty(EngineHost.Errors);
        }
    }

    // In a fight: the Surrender button, and yes.
    void GiveUp()
    {
        Click(Find("BattleMain/AnchorTopLeft/BtnSurrender"));
        Click(Find("Confirm_Box(Clone)/MainContainer/BtnCommit"));
    }

    // From Home: the League screen, the (only) room's map, Ready and Begin in the prepare panel.
    string ReadyOnTheMap()
    {
        Click("MainContainer/FloatContainer/ButtonRoom");
        Until(() => Application.loadedLevelName == "League", 10);
        host.Run(2);
        Click(Find("League_Room(Clone)"));
        string map = Find("League_Map_Container(Clone)/MainContainer");
        Shows(map + "/BtnOpera");
        Click(map + "/BtnOpera");
        Click(Find("Prepare_Match_Panel(Clone)/btnBegin"));
        return map;
    }

    [Fact]
    public void LeagueSecondTurnPairsTheWinnersOfTheFirst()
    {
        Account amy = Make("amy", ("Xcard", 1), ("CardSet", 1));
        Account eve = Make("eve");
        Make("cat");
        Make("dan");
        using (Peer bob = new Peer(server.Port, "bob"))
        using (Peer cat = new Peer(server.Port, "cat"))
        using (Peer dan = new Peer(server.Port, "dan"))
        using (Peer evePeer = new Peer(server.Port, "eve"))
        {
            // bob's room: cat and amy, dan and eve are the first turn's pairs; the draw is over (the
            // first turn's fights at the start, in 5 minutes)
            bob.Send(NetProtocol.Server.roomCreate(400, 100, Clock() + 3600, string.Empty, "Bob Cup"));
            int sn = Code(bob.Wait("roomCreate"));
            using (Peer amySignUp = new Peer(server.Port, "amy"))
            {
                foreach (Peer p in new[] { cat, amySignUp, dan, evePeer })
                {
                    p.Send(NetProtocol.Server.roomSignIn(sn, string.Empty));
                    Assert.Equal(GameServer.RoomOk, Code(p.Wait("roomSignIn")));
                }
            }
            lock (server.Sync)
            {
                server.Rooms[sn].Start = Clock() + 300;
            }
            // cat is ready first; amy readies on the map: cat plays it and gives up, amy has won
            cat.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            cat.Wait("roomReady");
            Home(amy);
            ReadyOnTheMap();
            Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
            cat.Wait("waitSwap");
            cat.Send(NetProtocol.Server.quitBattle(0));
            cat.Wait("accomplete");
            Until(() => Application.loadedLevelName == "Home" && !MainContainer.pvpMatching);

            // her next opponent is not known while dan and eve have not fought: 11715
            Click("MainContainer/FloatContainer/ButtonRoom");
            Until(() => Application.loadedLevelName == "League", 10);
            host.Run(2);
            Click(Find("League_Room(Clone)"));
            string map0 = Find("League_Map_Container(Clone)/MainContainer");
            Shows(map0 + "/BtnOpera");
            Click(map0 + "/BtnOpera");
            Shows(Prop.GetText(11715));
            Click("LeagueMain/BtnHome");
            Until(() => Application.loadedLevelName == "Home", 10);
            host.Run(2);

            // dan and eve: dan, ready first, plays it and gives up
            dan.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            dan.Wait("roomReady");
            evePeer.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            dan.Wait("waitSwap");
            dan.Send(NetProtocol.Server.quitBattle(0));
            dan.Wait("accomplete");
            host.Run(1);

            // the second turn: the map shows both winners; amy readies first and waits, eve's ready
            // starts amy's fight against eve's set
            string map = ReadyOnTheMap();
            int[] turn = null;
            for (int i = 0; i < 5 && (turn == null || turn[1] != amy.Pid); ++i)
            {
                Packet m = evePeer.Wait("roomMatch");
                Assert.Equal(sn, m.ReadInt());
                turn = LitJson.JsonMapper.ToObject<int[]>(m.ReadString());
            }
            Assert.Equal(new[] { 0, amy.Pid, eve.Pid, GameServer.TurnWaiting, amy.Pid }, turn);
            evePeer.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.IsLeague, 15);
            Assert.Equal(eve.Pid, Battle.Instance.oppInfo.Pid);
            lock (server.Sync)
            {
                Assert.Equal(new[] { amy.Pid, eve.Pid }, server.Rooms[sn].Turns[4].Skip(1).Take(2));
            }
        }
        Assert.Empty(EngineHost.Errors);
    }

    // A league turn fought between two plain clients (cat readies first and plays it: he swaps and puts
    // nothing, and gives up when the first round is fought) in bob's room, which has started since: the
    // fight's sn, its log kept by the server.
    int LoggedLeagueFight()
    {
        Make("cat");
        Make("dan");
        using (Peer bob = new Peer(server.Port, "bob"))
        using (Peer cat = new Peer(server.Port, "cat"))
        using (Peer dan = new Peer(server.Port, "dan"))
        {
            bob.Send(NetProtocol.Server.roomCreate(400, 100, Clock() + 3600, string.Empty, "Bob Cup"));
            int sn = Code(bob.Wait("roomCreate"));
            cat.Send(NetProtocol.Server.roomSignIn(sn, string.Empty));
            cat.Wait("roomSignIn");
            dan.Send(NetProtocol.Server.roomSignIn(sn, string.Empty));
            dan.Wait("roomSignIn");
            cat.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            cat.Wait("roomReady");
            dan.Send(NetProtocol.Server.roomReady(sn, 2, 0));
            cat.Wait("waitSwap");
            cat.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
            cat.Wait("waitPut");
            cat.Send(NetProtocol.Server.putCard(0, 0, 0, 0));
            cat.Wait("waitRound");
            cat.Send(NetProtocol.Server.quitBattle(0));
            cat.Wait("accomplete");
            lock (server.Sync)
            {
                server.Rooms[sn].Start = Clock() - 5;
                return server.FightLogs.Keys.Max();
            }
        }
    }

    [Fact]
    public void ALoggedFightIsWatchedAndABarrageSentFreeThenPaidShowsToLaterWatchers()
    {
        int fsn = LoggedLeagueFight();
        Account amy = Make("amy", ("ReviewCount", 1), ("Ingot", 24));
        Home(amy);

        // watch it: the room's map shows the first turn's winner (cat gave up to dan); a tap on him asks
        // to watch that fight
        Click("MainContainer/FloatContainer/ButtonRoom");
        Until(() => Application.loadedLevelName == "League", 10);
        // its sign-up is over: 11717
        Click(Find("League_Room(Clone)/ButtonSignin"));
        Shows(Prop.GetText(11717));
        Click(Find("League_Room(Clone)"));
        string map = Find("League_Map_Container(Clone)/MainContainer");
        Shows(map + "/Round1/Player_1/Name label=\"dan\"");
        Click(map + "/Round1/Player_1");
        Click(Find("Confirm_Box(Clone)/MainContainer/BtnCommit"));
        Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.watchMode && Battle.Instance.IsLeague, 15);
        Assert.Equal(server.State.Find("dan").Pid, Battle.Instance.oppInfo.Pid);

        // a barrage (the fight's Barrage button): free while ReviewCount lasts, shown at once
        const string Setup = "Barrage_Setup_Panel(Clone)/MainContainer";
        host.Run(2);
        Click(Find("btnBarrage"));
        Type(Find(Setup + "/Input"), "go cat");
        Click(Find(Setup + "/ElseArea/ButtonSend"));
        Shows("amy:go cat");
        Until(() => PathEnding(Setup) == null);
        Assert.Equal(0, Field(amy, "ReviewCount"));
        Assert.Equal(24, Field(amy, "Ingot"));
        // a red one: 5 ingot, 15 more for the colour
        Click(Find("btnBarrage"));
        Type(Find(Setup + "/Input"), "in red");
        Click(Find(Setup + "/CheckBox/bg"));
        Click(Find(Setup + "/CheckArea/Color/Type_2"));
        Shows(Setup + "/ElseArea/Pay label=\"20\"");
        Click(Find(Setup + "/ElseArea/ButtonSend"));
        Shows("amy:in red");
        Until(() => PathEnding(Setup) == null);
        Assert.Equal(4, Field(amy, "Ingot"));
        // the next costs 5 ingot: 4 is short
        Click(Find("btnBarrage"));
        Type(Find(Setup + "/Input"), "again");
        Click(Find(Setup + "/ElseArea/ButtonSend"));
        Shows(Prop.GetText(10009));
        Assert.Equal(4, Field(amy, "Ingot"));
        // the panel closes by its background; the replay plays on to its end (the first round)
        Click(Find("Barrage_Setup_Panel(Clone)/Background"));
        Until(() => PathEnding(Setup) == null);
        Find("Battle_Watch_Result(Clone)", 60);
        Assert.Equal(1, Battle.Instance.Round);
        // once its show is over, a tap on the result's background leaves the fight
        host.Run(2);
        Click(Find("Battle_Watch_Result(Clone)/BluredBg"));
        Until(() => Application.loadedLevelName == "League", 20);

        // the server prices the styles too (5 + 15 each) and refuses a short purse with 10009;
        // a later watcher gets the barrage of its round
        Make("eve", ("Ingot", 40));
        using (Peer eve = new Peer(server.Port, "eve"))
        {
            eve.Send(NetProtocol.Server.addReview(3, fsn, 0, "{\"Content\":\"x\"}"));
            Assert.Equal(10009, Code(eve.Wait("addReview")));
            eve.Send(NetProtocol.Server.addReview(2, fsn, 0, "{\"Content\":\"y\"}"));
            Assert.Equal(0, Code(eve.Wait("addReview")));
            Assert.Equal(5, Field(server.State.Find("eve"), "Ingot"));
            eve.Send(NetProtocol.Server.loadReview(fsn, 0));
            Assert.Contains("go cat", eve.Wait("loadReview").ReadString());
        }
        // a fight with no log
        Battle.Instance.QueryViewBattle(99);
        Shows(Localization.Get("Label_482"));
        // (no field for a league fight yet)
        Assert.DoesNotContain(EngineHost.Errors, e => !e.ToString().Contains("BattleField.LoadField") && !e.ToString().Contains("BattleField.DarkField"));
    }

    [Fact]
    public void FameHallQueuePaidJumpedLeftThenAcceptedIntoAFightThatBecomesAVideo()
    {
        // zed has won in the contest: the hall's hourly choice makes him famous
        Account zedAccount = Make("zed", ("ContestPoint", 1));
        Account amy = Make("amy", ("Xcard", 1), ("CardSet", 1));
        Make("bea");
        using (Peer zed = new Peer(server.Port, "zed"))
        using (Peer bea = new Peer(server.Port, "bea"))
        {
            zed.Send(NetProtocol.Server.famousSetCard(0, zedAccount.Pid, 0, 2));
            Assert.Equal(0, Code(zed.Wait("famousSetCard")));
            // bea challenges him and gives up: his set's win earns him fame points; she queues again
            bea.Send(NetProtocol.Server.famousSignIn(zedAccount.Pid, 0, 2, 0));
            Assert.Equal(GameServer.FameOk, Code(bea.Wait("famousSignIn")));
            zed.Send(NetProtocol.Server.famousAccept());
            bea.Wait("waitSwap");
            bea.Send(NetProtocol.Server.quitBattle(0));
            Assert.Equal(GameServer.FameWinPoints, zed.Wait("valFamousPointWeek").ReadInt());
            bea.Send(NetProtocol.Server.famousSignIn(zedAccount.Pid, 0, 2, 0));
            Assert.Equal(GameServer.FameOk, Code(bea.Wait("famousSignIn")));

            // the Home "Fame" button lists the famous; a row's Queue shows his queue
            Home(amy);
            Click("MainContainer/MiddleContainer/ButtonFame");
            Until(() => Application.loadedLevelName == "Fame", 10);
            Shows("label=\"zed\"");
            Click(Find("Fame_Item01/BtnQueue"));
            Find("DescArea/BtnAttend");

            // attend with her own set and leader: a place must be picked; place 0 costs 200 coin
            Click(Find("DescArea/BtnAttend"));
            string request = Find("Fame_Request_Panel/MainContainer");
            Click(request + "/ElseArea/ButtonSure");
            Shows(Localization.Get("Label_472"));
            Click(request + "/TypeArea/Type_1");
            Click(request + "/ElseArea/ButtonSure");
            Until(() => Field(amy, "Coin") == ServerState.StartCoin - GameServer.FamePlaceCoin);
            // behind bea: jump the queue for ingot; zed is told
            Shows("DescArea/desc label=\"" + string.Format(Localization.Get("Label_470"), 2));
            Click(Find("DescArea/BtnJump"));
            Click(Find("Expend_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(11601));
            Packet cut = bea.Wait("famousCutIn");
            Assert.Equal(amy.Pid, cut.ReadInt());
            Assert.Equal(ServerState.StartIngot - GameServer.FameCutInCoinPlace, Field(amy, "Ingot"));

            // leave, queue again (ingot place), zed refuses: amy is told; again, zed accepts: her fight
            Click(Find("DescArea/BtnExit"));
            Until(() => { lock (server.Sync) return server.FameQueues[zedAccount.Pid].Count == 1; });
            bea.Send(NetProtocol.Server.famousCancel(zedAccount.Pid));
            Assert.Equal(GameServer.FameOk, Code(bea.Wait("famousCancel")));
            Click(Find("DescArea/BtnAttend"));
            Click(request + "/TypeArea/Type_2");
            Click(request + "/ElseArea/ButtonSure");
            Until(() => Field(amy, "Ingot") == ServerState.StartIngot - GameServer.FameCutInCoinPlace - GameServer.FamePlaceIngot);
            zed.Send(NetProtocol.Server.famousReject(amy.Pid));
            Assert.Equal(amy.Pid, zed.Wait("famousReject").ReadInt());
            Shows(string.Format(Localization.Get("Label_478"), "zed"));
            Assert.Equal(GameServer.FameWinPoints - 1, Field(zedAccount, "FamousPointWeek"));

            Click(Find("DescArea/BtnAttend"));
            Click(request + "/TypeArea/Type_1");
            Click(request + "/ElseArea/ButtonSure");
            Until(() => Field(amy, "Coin") == ServerState.StartCoin - 2 * GameServer.FamePlaceCoin);
            zed.Send(NetProtocol.Server.famousAccept());
            Assert.Equal(zedAccount.Pid, zed.Wait("famousAccept").ReadInt());
            Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.IsFame, 15);
            GiveUp();
            Until(() => { lock (server.Sync) return server.FameVideos.ContainsKey(zedAccount.Pid); });
            zed.Send(NetProtocol.Server.loadFamousBySn(zedAccount.Pid));
            FameMSG msg = LitJson.JsonMapper.ToObject<FameMSG>(zed.Wait("loadFamousBySn").ReadString());
            Assert.Equal(amy.Pid, msg.fights[0].pid);
            Assert.Equal(0, msg.fights[0].win);
            // the challenge over, she is queued nowhere: back to Fame and Home, the arena takes her at once
            server.PairWaitMs = System.Threading.Timeout.Infinite;
            Click(Find("DefeatPanel(Clone)/ClickToContinue", 30).Replace("ClickToContinue", "BluredBg"));
            Until(() => Application.loadedLevelName == "Fame", 20);
            Click(Find("ButtonHome"));
            Until(() => Application.loadedLevelName == "Home", 20);
            Click("MainContainer/ButtonMatch");
            Click(Find("PVPMain/PVPPanel/ScrollView/Grid/PVP_Site(Clone)", 10));
            Click("PVPMain/MainPanel/Container/ButtonPlay");
            Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
            Click(Find("ButtonQuitMatch"));
            Until(() => !MainContainer.pvpMatching);

            // later: zed's videos in the hall list amy's challenge; a tap on it watches it
            Home(amy);
            Click("MainContainer/MiddleContainer/ButtonFame");
            Until(() => Application.loadedLevelName == "Fame", 10);
            Click(Find("Fame_Item01/BtnVideo"));
            string video = Find("Fame_Video_Panel/MainContainer/ScrollView/Grid/FameVideoItem(Clone)");
            Shows(video + "/RightName label=\"amy\"");
            Click(video);
            Click(Find("Confirm_Box(Clone)/MainContainer/BtnCommit"));
            Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.watchMode && Battle.Instance.IsFame, 15);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FameQueueSwitchedToAnotherFamousPlayerAfterTheConfirmBox()
    {
        Account zed = Make("zed", ("ContestPoint", 2));
        Account yan = Make("yan", ("ContestPoint", 1));
        Account amy = Make("amy", ("Xcard", 1), ("CardSet", 1));
        Home(amy);
        Click("MainContainer/MiddleContainer/ButtonFame");
        Until(() => Application.loadedLevelName == "Fame", 10);
        Shows("Fame_Item02/Name label=\"yan\"");

        // in zed's queue (a coin place)
        Click(Find("Fame_Item01/BtnQueue"));
        Click(Find("DescArea/BtnAttend"));
        string request = Find("Fame_Request_Panel/MainContainer");
        Click(request + "/TypeArea/Type_1");
        Click(request + "/ElseArea/ButtonSure");
        Until(() => { lock (server.Sync) return server.FameQueues.ContainsKey(zed.Pid) && server.FameQueues[zed.Pid].Count == 1; });

        // attending at yan asks first (11609): yes leaves zed's queue for yan's
        Click(Find("Fame_Item02/BtnQueue"));
        Shows("DescArea/BtnAttend");
        host.Run(1);
        Click(Find("DescArea/BtnAttend"));
        Shows(Prop.GetText(11609, "zed", 1, "yan"));
        Click(Find("Confirm_Box(Clone)/MainContainer/BtnCommit"));
        Click(request + "/TypeArea/Type_1");
        Click(request + "/ElseArea/ButtonSure");
        Until(() => { lock (server.Sync) return server.FameQueues.ContainsKey(yan.Pid) && server.FameQueues[yan.Pid].Count == 1; });
        lock (server.Sync)
        {
            Assert.Empty(server.FameQueues[zed.Pid]);
            Assert.Same(amy, server.FameQueues[yan.Pid][0].Account);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FamousByTheContestRefusesNoOneUntilHisSetWinsAChallengeThenRefusesTheNext()
    {
        // amy has won in the contest: the hall's hourly choice makes her famous, with no points yet
        Account amy = Make("amy", ("ContestPoint", 1), ("Xcard", 1), ("CardSet", 1));
        Make("bea");
        Make("cid");
        using (Peer beaPeer = new Peer(server.Port, "bea"))
        using (Peer cidPeer = new Peer(server.Port, "cid"))
        {
            // bea, then cid queue at amy
            beaPeer.Send(NetProtocol.Server.famousSignIn(amy.Pid, 0, 2, 0));
            Assert.Equal(GameServer.FameOk, Code(beaPeer.Wait("famousSignIn")));
            cidPeer.Send(NetProtocol.Server.famousSignIn(amy.Pid, 0, 2, 0));
            Assert.Equal(GameServer.FameOk, Code(cidPeer.Wait("famousSignIn")));
            Assert.Equal(GameServer.FameTries - 1, Field(server.State.Find("cid"), "FamousCount"));

            // amy's hall: Accept Battle shows her first challenger; with no points she cannot refuse
            // her: she accepts with her own set and leader, bea's fight against it begins
            Home(amy);
            Click("MainContainer/MiddleContainer/ButtonFame");
            Until(() => Application.loadedLevelName == "Fame", 10);
            Click(Find("ButtonAcceptBattle"));
            string accept = Find("Fame_Accept_Panel/MainContainer");
            Shows(accept + "/Name label=\"bea\"");
            Click(accept + "/BtnGrid/ButtonRefuse");
            Shows(Localization.Get("Label_479"));
            Click(accept + "/BtnGrid/ButtonAccept");
            Click(Find("Fame_Accept_Select_Panel/MainContainer/ElseArea/ButtonSure"));
            Assert.Equal(amy.Pid, beaPeer.Wait("famousAccept").ReadInt());
            lock (server.Sync)
            {
                Assert.Equal(1, server.FameSets[amy.Pid][0]);
            }
            // bea gives up: amy's set has won, fame points for amy
            beaPeer.Wait("waitSwap");
            beaPeer.Send(NetProtocol.Server.quitBattle(0));
            Until(() => PlayerData.FamousPointWeek == GameServer.FameWinPoints && PlayerData.FamousPointTotal == GameServer.FameWinPoints);
            // the challenge over, her accept panels close
            Until(() => Host.Find("FameMain/Fame_Accept_Select_Panel") == null && Host.Find("FameMain/Fame_Accept_Panel") == null);

            // cid is next: she refuses him (a point goes), he is told
            Until(() => Host.Show().Contains("ButtonAcceptBattle button\n"));
            Click(Find("ButtonAcceptBattle"));
            Shows(accept + "/Name label=\"cid\"");
            Click(accept + "/BtnGrid/ButtonRefuse");
            Assert.Equal(amy.Pid, cidPeer.Wait("famousBeReject").ReadInt());
            Shows(string.Format(Localization.Get("Label_477"), "cid"));
            Assert.Equal(GameServer.FameWinPoints - 1, Field(amy, "FamousPointWeek"));
        }
        Assert.Empty(EngineHost.Errors);
    }

    // Attend, the copper field, and attend with the set and leader the setup panel picked.
    void AttendCopperRace()
    {
        Click("RaceMain/BtnAttendRace");
        Click(Find("Race_Select_Field_Panel(Clone)/MainContainer/ScrollView/Grid/Field_1"));
        Click(Find("Race_Setup_Panel(Clone)/MainContainer/ElseArea/ButtonAtten"));
    }

    [Fact]
    public void RaceFieldRefusedWhenItsFeeIsBeyondThePurse()
    {
        // 50 coin: inside the copper field's range, short of its 100 fee
        Account amy = Make("amy", ("Coin", 50));
        Home(amy);
        Click("MainContainer/MiddleContainer/ButtonLeague");
        Until(() => Application.loadedLevelName == "Race", 10);
        Click("RaceMain/BtnAttendRace");
        Click(Find("Race_Select_Field_Panel(Clone)/MainContainer/ScrollView/Grid/Field_1"));
        Shows(Prop.GetText(10008));
        Assert.Null(PathEnding("Race_Setup_Panel(Clone)"));
    }

    [Fact]
    public void RaceFieldPickedByCoinRangeAttendedFilledAndStartedQuitWithTheFeeBackYellAndInvite()
    {
        // 600 coin: the copper field (0-5000, fee 100) is shown, the silver one (1000-50000) is not
        Account amy = Make("amy", ("Coin", 600), ("Xcard", 1), ("CardSet", 1));
        Account bobAccount = Make("bob");
        // amy and bob are friends (bob asked, amy agreed)
        using (Peer amyFriend = new Peer(server.Port, "amy"))
        using (Peer bobFriend = new Peer(server.Port, "bob"))
        {
            bobFriend.Send("inviteFriend", "amy", 0);
            bobFriend.Wait("inviteFriend");
            amyFriend.Send(NetProtocol.Server.ackInviteFriend(bobAccount.Pid, GameServer.FriendAgree));
            bobFriend.Wait("addFriend");
        }
        Home(amy);
        Click("MainContainer/MiddleContainer/ButtonLeague");
        Until(() => Application.loadedLevelName == "Race", 10);
        Click("RaceMain/BtnAttendRace");
        Assert.Null(Host.Find("UI Root/Race_Select_Field_Panel(Clone)/MainContainer/ScrollView/Grid/Field_2"));
        Click(Find("Race_Select_Field_Panel(Clone)/MainContainer/ScrollView/Grid/Field_1"));
        // attend with the set and leader the setup panel picked (her own): the fee paid; quit from the
        // wait panel: the fee back; attend again
        string atten = Find("Race_Setup_Panel(Clone)/MainContainer/ElseArea/ButtonAtten");
        Click(atten);
        Until(() => Field(amy, "Coin") == 500);
        host.Run(2.5f);
        Click("RaceWaitPanel/MainContainer/ButtonQuit");
        Shows(Prop.GetText(11774));
        Assert.Equal(600, Field(amy, "Coin"));
        Shows(atten + " button\n");
        Click(atten);
        Until(() => Field(amy, "Coin") == 500);
        foreach (string name in new[] { "cat", "dan", "eve", "fay", "gus", "hal" })
        {
            Make(name);
        }
        using (Peer bob = new Peer(server.Port, "bob"))
        using (Peer cat = new Peer(server.Port, "cat"))
        using (Peer dan = new Peer(server.Port, "dan"))
        using (Peer eve = new Peer(server.Port, "eve"))
        using (Peer fay = new Peer(server.Port, "fay"))
        using (Peer gus = new Peer(server.Port, "gus"))
        using (Peer hal = new Peer(server.Port, "hal"))
        {
            bob.Send(NetProtocol.Server.roomSignIn2(1, 0, 2));
            int raceId = bob.Wait("roomSignIn2").ReadInt() == 0 ? 0 : -1;
            lock (server.Sync) raceId = server.Races.Keys.Max();
            // amy back in the game (restarted) attends again: her wait panel counts the two, no fee again
            Home(amy);
            Click("MainContainer/MiddleContainer/ButtonLeague");
            Until(() => Application.loadedLevelName == "Race", 10);
            AttendCopperRace();
            Shows("RaceWaitPanel/MainContainer/PeppleNum label=\"2/8\"");
            Assert.Equal(500, Field(amy, "Coin"));
            // outside the field's coin range; without that set
            lock (server.Sync) server.State.Find("dan").Player["Coin"] = 6000;
            dan.Send(NetProtocol.Server.roomSignIn2(1, 0, 2));
            Assert.Equal(GameServer.RaceRange, Code(dan.Wait("roomSignIn2")));
            lock (server.Sync) server.State.Find("dan").Player["Coin"] = 1000;
            dan.Send(NetProtocol.Server.roomSignIn2(1, 0, 9));
            Assert.Equal(GameServer.RaceNoSet, Code(dan.Wait("roomSignIn2")));

            // amy yells from the wait panel for 20 ingot: everyone on line hears it
            Click(Find("MainContainer/BtnYell"));
            Click(Find("Expend_Box(Clone)/MainContainer/BtnCommit"));
            Assert.Equal("amy", cat.Wait("roomYell").ReadString());
            Assert.Equal(ServerState.StartIngot - GameServer.RaceYellIngot, Field(amy, "Ingot"));
            Shows(Prop.GetText(11795, "amy", Prop.propRoom2.Get(1).Name));

            // amy invites her friend bob from the wait panel; bob declines: amy is told; another
            // invite at once is too soon (30 s)
            Click("RaceWaitPanel/MainContainer/BtnInvite");
            string friend = Find("RaceFriendInvitePanel/MainContainer/ScrollView/Grid/Race_Friend_Item(Clone)");
            Shows(friend + "/Name label=\"bob\"");
            Click(friend + "/Check");
            Click("RaceFriendInvitePanel/MainContainer/BtnInvite");
            Packet invite = bob.Wait("roomInviteFriend");
            Assert.Equal(1, invite.ReadInt());
            Assert.Equal(amy.Pid, invite.ReadInt());
            bob.Send(NetProtocol.Server.roomAckInvite(1, amy.Pid));
            Shows(Prop.GetText(11792, "bob"));
            Click("RaceWaitPanel/MainContainer/BtnInvite");
            Click(friend + "/Check");
            Click("RaceFriendInvitePanel/MainContainer/BtnInvite");
            Shows(Localization.Get("Label_491"));

            // bob quits before the start and has his fee back
            bob.Send(NetProtocol.Server.roomCancel2(raceId));
            Assert.Equal(0, Code(bob.Wait("roomCancel2")));
            Assert.Equal(ServerState.StartCoin, Field(server.State.Find("bob"), "Coin"));

            // cat, dan, eve, fay, gus, hal and bob again fill it (8 players): it starts for each
            foreach (Peer p in new[] { cat, dan, eve, fay, gus, hal, bob })
            {
                p.Send(NetProtocol.Server.roomSignIn2(1, 0, 2));
                Assert.Equal(0, Code(p.Wait("roomSignIn2")));
            }
            Assert.Equal(raceId, bob.Wait("roomStart2").ReadInt());
            Assert.Equal(raceId, cat.Wait("roomStart2").ReadInt());

            // the first round (amy against cat, dan eve, fay gus, hal bob; the first of each pair plays
            // it): amy gives up, her defeat panel leads back to the race
            Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.IsRace, 15);
            GiveUp();
            Click(Find("Race_Defeat_Panel(Clone)/ClickToContinue", 30).Replace("ClickToContinue", "BluredBg"));
            Until(() => Application.loadedLevelName == "Race", 20);
            // the others give up in turn: eve and bob win the second round, bob the final
            foreach (Peer p in new[] { dan, fay, hal, cat, gus, eve })
            {
                p.Wait("waitSwap");
                p.Send(NetProtocol.Server.quitBattle(0));
            }
            Until(() => { lock (server.Sync) return server.Races[raceId].Over > 0; });

            // she stays on the Race screen: it shows the race's finished map (bob its champion); closed
            // by its background, she attends the field's next race without a restart and pays its fee
            Shows("Race_Map_Container(Clone)/MainContainer/Round3/Player_1/Name label=\"bob\"");
            Click(Find("Race_Map_Container(Clone)/bluredBg"));
            Until(() => PathEnding("Race_Map_Container(Clone)") == null);
            AttendCopperRace();
            Shows("RaceWaitPanel/MainContainer/PeppleNum label=\"1/8\"");
            Assert.Equal(400, Field(amy, "Coin"));

            // back in the game later, her client remembering the race (as one waiting on its map at the
            // start does): the start takes her to the race, over, and her attend finds the one she waits in
            PlayerPrefs.SetInt("RaceJoiningRoomId", raceId);
            Home(amy, "Race");
            AttendCopperRace();
            Shows("RaceWaitPanel/MainContainer/PeppleNum label=\"1/8\"");
            // her races list it, marked lost in the first round; a tap on it takes that place's reward, once
            Click("RaceMain/BtnMyRace");
            string log = Find("Race_Log_ShowMy_Panel(Clone)/MainContainer/ScrollView/Grid/SelfLog_" + raceId);
            Shows(log + "/WinMark sprite=race_mark_lose");
            Click(log);
            Until(() => Field(amy, "Coin") == 400 + Prop.propRoom2.Get(1).Reward0.Coin);
            Click(Find("Popularl_Get_Reward_New(Clone)/MainContainer/ButtonConfirm"));
            Server.Send(NetProtocol.Server.getRoomReward2(raceId));
            host.Run(1);
            Assert.Equal(400 + Prop.propRoom2.Get(1).Reward0.Coin, Field(amy, "Coin"));

            // its map: the players, the winners of rounds 1-3; bob's card set of that race
            Click(log);
            string map = Find("Race_Map_Container(Clone)/MainContainer");
            Shows(map + "/Round0/Player_8/Name label=\"bob\"");
            Shows(map + "/Round1/Player_1/Name label=\"cat\"");
            Shows(map + "/Round2/Player_1/Name label=\"eve\"");
            Shows(map + "/Round3/Player_1/Name label=\"bob\"");
            Click(map + "/Round0/Player_8");
            Click(Find("Popular_Two_Select_One_Panel(Clone)/MainContainer/BtnTwo"));
            Shows("Popular_Show_CardSet_Panel(Clone)/MainContainer/Info/Name label=\"bob\"");
            // the first semi-final (cat won it) watched from the map
            Click(map + "/Round1/Player_1");
            Click(Find("Confirm_Box(Clone)/MainContainer/BtnCommit"));
            Until(() => Application.loadedLevelName == "Battle" && Battle.Instance.watchMode && Battle.Instance.IsRace, 15);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RaceOverOnItsMapClosedAndASecondRaceAttendedWithoutARestart()
    {
        // seven in the copper field's race, amy the eighth: the other of every pair she is in, her set
        // played while she sits on the race's map; each of the others gives up in turn
        Account amy = Make("amy", ("Coin", 600), ("Xcard", 1), ("CardSet", 1));
        string[] names = { "bob", "cat", "dan", "eve", "fay", "gus", "hal" };
        Peer[] peers = names.Select(name => { Make(name); return new Peer(server.Port, name); }).ToArray();
        try
        {
            foreach (Peer p in peers)
            {
                p.Send(NetProtocol.Server.roomSignIn2(1, 0, 2));
                Assert.Equal(0, Code(p.Wait("roomSignIn2")));
            }
            Home(amy);
            Click("MainContainer/MiddleContainer/ButtonLeague");
            Until(() => Application.loadedLevelName == "Race", 10);
            AttendCopperRace();
            string map = Find("Race_Map_Container(Clone)");
            Shows(map + "/MainContainer/Round0/Player_8/Name label=\"amy\"");
            // (over a second after her connection opened: the stand-in tells her of a race over before it as gone)
            System.Threading.Thread.Sleep(1000);
            foreach (int k in new[] { 0, 2, 4, 6, 1, 5, 3 })
            {
                peers[k].Wait("waitSwap");
                peers[k].Send(NetProtocol.Server.quitBattle(0));
            }
            // the race is over, amy its champion (the map's minutely update shows it): a tap on the map's
            // background closes it; she attends the field's next race, pays its fee and waits in it
            Until(() => { lock (server.Sync) return server.Races.Values.Single().Over > 0; });
            Shows(map + "/MainContainer/Round3/Player_1/Name label=\"amy\"", 70);
            Click(map + "/bluredBg");
            Until(() => PathEnding("Race_Map_Container(Clone)") == null);
            AttendCopperRace();
            Shows("RaceWaitPanel/MainContainer/PeppleNum label=\"1/8\"");
            Assert.Equal(400, Field(amy, "Coin"));
        }
        finally
        {
            foreach (Peer p in peers) p.Dispose();
        }
        Assert.Empty(EngineHost.Errors);
    }

    // The sponsor panel's widgets under the UI root.
    const string Sponsor = "UI Root/Sponsor_Match_Panel(Clone)/";

    [Fact]
    public void LeagueRoomSponsoredThroughThePanelAfterItsNameAndCoinChecks()
    {
        Account amy = Make("amy");
        Home(amy);
        Click("MainContainer/FloatContainer/ButtonRoom");
        Until(() => Application.loadedLevelName == "League", 10);
        Click("LeagueMain/BtnSponsor");
        Find("Sponsor_Match_Panel(Clone)/btnCreateMatch");

        // the title: empty or over 10 characters
        host.Execute("type " + Sponsor + "matchName");
        Click(Sponsor + "btnCreateMatch");
        Shows(Prop.GetText(21023, 10));
        host.Run(3);
        host.Execute("type " + Sponsor + "matchName Amy's Great Cup");
        Click(Sponsor + "btnCreateMatch");
        Shows(Prop.GetText(21023, 10));
        host.Execute("type " + Sponsor + "matchName Amy Cup");

        // a reward beyond the purse (4000 of 1000 coin), then the smallest (400)
        Click(Sponsor + "selectReward");
        Click(Find("Select_Money_Panel(Clone)/MainContainer/Grid/Reward_3/Button"));
        Shows(Sponsor + "showReward label=\"4000\"");
        Click(Sponsor + "btnCreateMatch");
        Shows(Prop.GetText(11704));
        Click(Sponsor + "selectReward");
        Click(Find("Select_Money_Panel(Clone)/MainContainer/Grid/Reward_1/Button"));
        Shows(Sponsor + "showReward label=\"400\"");

        // the start: the last hour the list offers (the panel offers hours from the next one to 23:00)
        Click(Sponsor + "beginTime");
        int hours = Host.Find(Sponsor + "selectTime/Grid").transform.childCount;
        if (hours == 0)
        {
            // outside the hours rooms may start (the server clock late in the day): no room
            Click(Sponsor + "btnCreateMatch");
            Shows(Prop.GetText(11701));
            return;
        }
        Click(Sponsor + "selectTime/Grid/selectPrefab(Clone)#" + hours);
        Shows(Sponsor + "beginTime/LabelTime label=\"23\"");

        // hosting it costs its reward
        Click(Sponsor + "btnCreateMatch");
        Click(Find("Expend_Box(Clone)/MainContainer/BtnCommit"));
        Until(() => Field(amy, "Coin") == ServerState.StartCoin - 400);
        Shows("label=\"Amy Cup\"");
        Until(() => Host.Find(Sponsor.TrimEnd('/')) == null);
        lock (server.Sync)
        {
            GameServer.LeagueRoomRow room = server.Rooms.Values.Single();
            Assert.Equal(23, SysUtility.TimeStampToDateTime(room.Start).Hour);
            Assert.Equal(100, room.Pay);
        }
        // her own rooms list it
        Click("LeagueMain/BtnMine");
        Shows("League_Own_Container(Clone)/MainContainer/ScrollView/Grid/League_Room(Clone)/Title label=\"Amy Cup\"");
        // a second room while hosting one
        Click("LeagueMain/BtnSponsor");
        Shows(Prop.GetText(11705));
        Assert.Empty(EngineHost.Errors);
    }
}
