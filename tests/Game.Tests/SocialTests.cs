using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GameConfig;
using GalaxyNet;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The social jobs: friends and chat, email, profile, recruit, rank lists, through the
// Player host with the server stand-in in this process. A second player is a plain client of the
// server (its own connection), or the server's state.
public class SocialTests : GameRun
{
    // A player who has played the first fight, logged in to Home.
    Account Home(string name, params (string, object)[] fields)
    {
        StartAtHome(name, fields.Append(("Level", 5)).ToArray());
        return account;
    }

    void Type(string path, string text)
    {
        Assert.DoesNotContain("error:", host.Execute("type " + path + " " + text));
    }

    const string Friends = "MainContainer/FloatContainer/ButtonFriends";
    const string FriendPanel = "MainContainer/friendPanel";
    const string InputBox = "UI Root/Input_Box(Clone)/MainContainer";
    const string FriendRow = FriendPanel + "/Friend_List_Info(Clone)";
    const string Chat = "UI Root/Chat_Container(Clone)/MainContainer";

    // An exception raised in the social screens (others' screens may log their own).
    static bool Mine(Exception e, params string[] words)
    {
        foreach (string w in words)
        {
            if (e.ToString().Contains(w))
            {
                return true;
            }
        }
        return false;
    }

    // The last int of a reply (its code), after the ints before it.
    static int Code(Packet p)
    {
        p.ReadInt();
        return p.ReadInt();
    }

    [Fact]
    public void FriendRequestAgreedChatBothWaysThenDelete()
    {
        Account bobAccount = Make("bob");
        using (Peer bob = new Peer(server.Port, "bob"))
        {
            Account amy = Home("amy");
            Click(Friends);

            // bob asks; amy sees the request and agrees
            bob.Send("inviteFriend", "amy", 0);
            Packet r = bob.Wait("inviteFriend");
            Assert.Equal("amy", r.ReadString());
            Assert.Equal(GameServer.InviteSent, r.ReadInt());
            Shows(Prop.GetText(14107, "bob"));
            Click(FriendPanel + "/Friend_List_Request(Clone)");
            Click(PathEnding("Confirm_Friend_Box(Clone)/MainContainer/BtnCommit"));
            Shows(Prop.GetText(14108, "bob"));
            Assert.Contains("amy", bob.Wait("addFriend").ReadString());

            // bob's line reaches amy: a new-message count on his row, the text in the chat
            bob.Send("say", amy.Pid, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), "hello amy");
            Assert.Equal(GameServer.SayDelivered, Code(bob.Wait("sayAck")));
            Shows(FriendRow + "/New label=\"1\"");
            Click(FriendRow);
            Shows("hello amy");

            // amy answers; an empty line is not sent, a blocked word is refused
            Type(Chat + "/Input", "");
            Click(Chat + "/ButtonSend");
            Type(Chat + "/Input", "you admin");
            Click(Chat + "/ButtonSend");
            Shows(Prop.GetText(21402));
            Type(Chat + "/Input", "hi bob");
            Click(Chat + "/ButtonSend");
            Packet said = bob.Wait("say");
            Assert.Equal(amy.Pid, said.ReadInt());
            said.ReadInt();
            Assert.Equal("hi bob", said.ReadString());
            Assert.Null(bob.Take("say"));
            Shows("Chat_Own_Msg(Clone)/SingleLine label=\"hi bob\"");
            Click(Chat + "/BtnClose");
            Until(() => Host.Find(Chat) == null);

            // amy deletes bob after the confirm box; both lists lose each other
            Click(FriendRow + "/Grid/BtnDelete");
            Shows(Prop.GetText(14111, "bob"));
            Click(PathEnding("Confirm_Box(Clone)/MainContainer/BtnCommit"));
            Assert.Equal(amy.Pid, bob.Wait("delFriend").ReadInt());
            Until(() => Host.Find(FriendRow) == null);
            Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "Friend", "Chat"));
        }
    }

    void Search(string text)
    {
        Click(FriendPanel + "/AnchorCenter/Title/BtnSearch");
        Type(InputBox + "/Input", text);
        Click(InputBox + "/BtnCommit");
    }

    [Fact]
    public void SearchInvitesByPidOrNameAndTheServerRefusesSelfUnknownRepeatAndFriends()
    {
        Account bobAccount = Make("bob");
        using (Peer bob = new Peer(server.Port, "bob"))
        {
            Account amy = Home("amy");
            Click(Friends);

            Search("amy");
            Shows(Prop.GetText(14122));
            Search("Nobody");
            Shows(Prop.GetText(14102));

            Search(bobAccount.Pid.ToString());
            Shows(Prop.GetText(14106, "bob"));
            Packet invited = bob.Wait("beInvited");
            Assert.Equal("amy", invited.ReadString());
            Assert.Equal(amy.Pid, invited.ReadInt());

            Search("bob");
            Shows(Prop.GetText(14103, "bob"));

            bob.Send("ackInviteFriend", amy.Pid, GameServer.FriendAgree);
            Shows(FriendRow + "/Name label=\"bob\"");
            Search("bob");
            Shows(Prop.GetText(14104, "bob"));
            Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "Friend"));
        }
    }

    const string SystemMenu = "MainContainer/SystemPanel/MainContainer";

    // Two mails from the server's console (mail ACCOUNT TEXT [COIN] [INGOT]), one before the log-in
    // and one while on line (announced): each read, its reward taken once, then deleted.
    [Fact]
    public void MailsFromTheConsoleListedReadRewardTakenOnceThenDeleted()
    {
        Account amy = Make("amy");
        lock (server.Sync)
        {
            Assert.Equal("mailed", server.Command("mail amy Coins for you 300"));
        }
        Home("amy");
        lock (server.Sync)
        {
            server.Command("mail amy Ingot too 0 20");
        }
        Shows(Prop.GetText(21301, 1));
        Click(SystemMenu + "/ButtonSystem");
        Click(SystemMenu + "/Menu/Grid/ButtonEmail");
        foreach ((string title, int coin, int ingot) in new[] { ("Coins for you", 300, 0), ("Ingot too", 0, 20) })
        {
            GameServer.Mail mail = server.MailsOf(amy).First(m => m.Title == title);
            Until(() => MailRow(mail.Sn) != null);

            // open: the mail shows and is read on the server
            Click(MailRow(mail.Sn));
            Shows(EmailBox + "/Title label=\"" + title + "\"");
            Shows(EmailBox + "/ScrollView/Content label=\"[ffd7a4]" + title + "[-]\"");
            Until(() => mail.ReadTm > 0);
            Shows(MailRow(mail.Sn) + "/Icon sprite=Email_Icon_Open");

            // its reward is credited once
            int coins = amy.Int("Coin"), ingots = amy.Int("Ingot");
            Click(EmailBox + "/ButtonReward");
            Until(() => PlayerData.Coin == coins + coin && PlayerData.Ingot == ingots + ingot);
            Assert.True(mail.FetchTm > 0);
            Server.Send(NetProtocol.Server.fetchMailReward(mail.Sn));
            host.Run(1);
            Assert.Equal(coins + coin, amy.Int("Coin"));
            Assert.Equal(ingots + ingot, amy.Int("Ingot"));

            // delete (after the reward's fly-in): gone from the list and the mailbox
            host.Execute("wait 4");
            Click(MailRow(mail.Sn) + "/Grid/BtnDelete");
            Until(() => MailRow(mail.Sn) == null);
            Assert.DoesNotContain(mail, server.MailsOf(amy));
        }
        Assert.Single(server.MailsOf(amy));
        // the mail box closes by its button
        Click(EmailBox + "/BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<EmailContainer>() == null);
        Assert.Empty(EngineHost.Errors);
    }

    const string EmailBox = "UI Root/Email_Container(Clone)/MainContainer";

    static string MailRow(int sn)
    {
        foreach (UIShortcutEmailListInfo row in UnityEngine.Object.FindObjectsOfType<UIShortcutEmailListInfo>())
        {
            if (row.Sn == sn && row.gameObject.activeInHierarchy)
            {
                return HostPath(row.transform);
            }
        }
        return null;
    }

    const string Profile = "UI Root/Character_Info_Panel(Clone)/ScaleContainer/MainContainer";
    const string NameBox = "UI Root/ChangName_Box(Clone)/MainContainer";

    void Rename(string name)
    {
        Click(Profile + "/MessageShowArea/PersonArea/ButtonName");
        Type(NameBox + "/Input", name);
        Click(NameBox + "/BtnCommit");
    }

    [Fact]
    public void ProfileRenameChecksThenPaysForTheNewName()
    {
        lock (server.Sync)
        {
            Make("bob");
        }
        Account amy = Home("amy");
        Click(Portrait);
        Click(Profile + "/MessageShowArea/PersonArea/ButtonName");
        Shows(Prop.GetText(14003, GameServer.RenameCost));

        lock (server.Sync)
        {
            amy.Player["Ingot"] = 1000;
            server.SendTo(amy, "valueInt", amy.Pid, "Ingot", 1000);
        }
        Until(() => PlayerData.Ingot == 1000);
        Rename("amy");
        Shows(Prop.GetText(14002));
        Rename("Abcdef");
        Shows(Prop.GetText(21023, 5));
        Rename("admin");
        Shows(Prop.GetText(14017));
        Rename("bob");
        Shows(Prop.GetText(14001));
        Assert.Equal(1000, amy.Int("Ingot"));

        Rename("Amy2");
        Shows(Prop.GetText(14004, "Amy2"));
        Shows(Profile + "/MessageShowArea/PersonArea/Name label=\"Amy2\"");
        Assert.Equal("Amy2", amy.Str("Name"));
        Assert.Equal(1000 - GameServer.RenameCost, amy.Int("Ingot"));
        Until(() => PlayerData.Ingot == 1000 - GameServer.RenameCost);
        Click(Profile + "/BtnClose");
        Until(() => Host.Find(Profile) == null);
        Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "CharacterInfo", "ChangeName"));
    }

    const string Portrait = "MainContainer/TopContainer/PlayerDataTitle/Profile/Portrait";

    const string Portraits = "UI Root/SelectPortraitPanel(Clone)";

    // The portrait row of that sprite in a grid of the portrait panel.
    static string PortraitRow(string grid, string sprite)
    {
        for (int i = 1; Host.Find(Portraits + "/" + grid + "/Portrait_Selection(Clone)#" + i) != null; ++i)
        {
            string row = Portraits + "/" + grid + "/Portrait_Selection(Clone)#" + i + "/Portrait";
            if (Host.Find(row).GetComponent<UISprite>().spriteName == sprite)
            {
                return row;
            }
        }
        return null;
    }

    [Fact]
    public void PortraitBoughtForItsCoinOnceAffordableThenWornOnTheTitle()
    {
        Home("amy", ("Coin", 300));
        Click(Portrait);
        Click(Profile + "/MessageShowArea/PersonArea/ButtonPortrait");
        Click(PortraitRow("buyGrid", "Photo_05"));
        Shows(Prop.GetText(10008));
        lock (server.Sync)
        {
            account.Player["Coin"] = 1000;
            server.SendTo(account, "valueInt", account.Pid, "Coin", 1000);
        }
        Until(() => PlayerData.Coin == 1000);

        Click(PortraitRow("buyGrid", "Photo_05"));
        Commit("Expend_Box");
        Until(() => PortraitRow("useGrid", "Photo_05") != null);
        Assert.Equal(500, Field("Coin"));
        Assert.Contains(5, PlayerData.CanUsePhotoList);

        Click(PortraitRow("useGrid", "Photo_05"));
        Shows(Prop.GetText(14016, "Guan Yu"));
        Shows(Portrait + " sprite=Photo_05");
        Assert.Equal(5, Field("Photo"));
        Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "Portrait", "CharacterInfo"));
    }

    // The profile's collect button opens the card collection window, a row per card colour with the
    // count of its cards opened; its close button closes it.
    [Fact]
    public void CardCollectionFromTheProfileShowsColourCountsAndClosesByItsButton()
    {
        const string Collect = "UI Root/Card_Collect_Container(Clone)/MainContainer";
        Account amy = Make("amy");
        lock (server.Sync)
        {
            server.AddCards(amy, 112, 1);
        }
        Home("amy");
        Click(Portrait);
        Click(Profile + "/MessageShowArea/CollectArea/ButtonCollect");
        Shows(Collect + "/Grid/Color8 label=\"1/" + PropCard.ColorCollector[8] + "\"");
        Click(Collect + "/BtnClose");
        Until(() => Host.Find(Collect) == null);
        Assert.Empty(EngineHost.Errors);
    }

    const string ShowCards = Profile + "/CardShowArea/Character_Show_Card(Clone)";

    [Fact]
    public void ShowCardSlotBoughtThenACardPutOnShow()
    {
        Account amy = Make("amy");
        lock (server.Sync)
        {
            server.AddCards(amy, 105, 1);
        }
        Home("amy", ("Ingot", 1000));
        Click(Portrait);
        Click(ShowCards + "#2");
        Shows(Prop.GetText(14010, 2));
        Commit("Expend_Box");
        Until(() => PlayerData.ShowCardNum == 2);
        Assert.Equal(950, Field("Ingot"));

        Click(ShowCards);
        Click("UI Root/Show_Card_Select_Container(Clone)/Show_Card_Grid_Page(Clone)/Grid/Card_1");
        Until(() => PlayerData.ShowCardList.Contains(105));
        Assert.Equal("[105]", amy.Str("ShowCard"));
        Shows(ShowCards + "/Card_Small/Cost label=\"5\"");
        Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "ShowCard", "CharacterInfo"));
    }

    [Fact]
    public void AnotherPlayersProfileFromTheFriendListShowsTheirNameAndShowCards()
    {
        Account amy = Make("amy");
        lock (server.Sync)
        {
            amy.Player["ShowCardNum"] = 2;
            amy.Player["ShowCard"] = "[105]";
            server.AddCards(amy, 112, 1);
        }
        using (Peer peer = new Peer(server.Port, "amy"))
        {
            Home("bob");
            Click(Friends);
            peer.Send("inviteFriend", "bob", 0);
            Shows(Prop.GetText(14107, "amy"));
            Click(FriendPanel + "/Friend_List_Request(Clone)");
            Commit("Confirm_Friend_Box");
            Click(FriendRow + "/Portrait");
            Shows(Profile + "/MessageShowArea/PersonArea/Name label=\"amy\"");
            Shows(Profile + "/Title sprite=CharacterInfo_OtherTitle");
            Shows(ShowCards + "/Card_Small/Cost label=\"5\"");
            Assert.Null(Host.Find(Profile + "/MessageShowArea/PersonArea/ButtonName"));
            Click(Profile + "/MessageShowArea/CollectArea/ButtonCollect");   // her colours, as the server counts them
            Shows("UI Root/Card_Collect_Container(Clone)/MainContainer/Grid/Color8 label=\"1/" + PropCard.ColorCollector[8] + "\"");
            Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "ShowCard", "CharacterInfo", "Friend"));
        }
    }

    const string RankList = "UI Root/Rank_List_Container(Clone)/MainContainer";

    // The rank list from the Contest screen's rank button, tapped once the screen has loaded both
    // ladders (the process-wide ladders of an earlier test's start are dropped, as in a new process).
    void OpenRankList()
    {
        RankContestMgr.Instance.Init();
        Click("MainContainer/ButtonContest");
        Until(() => Application.loadedLevelName == "Contest" && RankContestMgr.Instance.IsLoaded && RankContestMgr.Instance.IsLoadedNew, 10);
        Click(PathEnding("ButtonRankContest"));
        Until(() => Host.Find(RankList) != null);
        host.Run(0.5f);
    }

    [Fact]
    public void RankListsByContestPointsRewardOnceNewLadderOnlyForNewPlayers()
    {
        Account amy = Make("amy"), bob = Make("bob"), carl = Make("carl");
        lock (server.Sync)
        {
            amy.Player["ContestPoint"] = 50;
            bob.Player["ContestPoint"] = 80;
            carl.Player["ContestPoint"] = 100;
            carl.Player["CreateTime"] = (int)DateTimeOffset.UtcNow.AddDays(-30).ToUnixTimeSeconds();
        }
        Home("amy");
        OpenRankList();
        Assert.Equal(new[] { "carl", "bob", "amy" }, RankContestMgr.Instance.List.ConvertAll(r => r.Name));
        Assert.Equal(new[] { "bob", "amy" }, RankContestMgr.Instance.ListNew.ConvertAll(r => r.Name));
        // the ladder tab (on at first) shows its rows and amy's own; the new players' tab its own only
        // (made anew on each visit)
        const string rows = RankList + "/ScrollView/Table/Rank_List_Node0(Clone)";
        Shows(rows + "/Name label=\"carl\"");
        Shows(rows + "#2/Name label=\"bob\"");
        Shows(rows + "#3/Name label=\"amy\"");
        Shows(RankList + "/Rank_Self/Rank label=\"3\"");
        Assert.DoesNotContain(RankList + "/Rank_Self_New/", Host.Show());
        for (int visit = 0; visit < 2; ++visit)
        {
            Click(RankList + "/Toggles/LadderNew");
            Shows(RankList + "/ScrollView/TableNew/Rank_List_Node1(Clone)/Name label=\"amy\"");
            Shows(RankList + "/Rank_Self_New/Rank label=\"2\"");
            Assert.DoesNotContain(RankList + "/ScrollView/Table/", Host.Show());
            Assert.DoesNotContain(RankList + "/Rank_Self/", Host.Show());
            Assert.DoesNotContain("Rank_List_Node1(Clone)#2", Host.Show());
            // the skipped first row is not left in the scene
            Assert.DoesNotContain(Host.Show().Split('\n'), line => line.StartsWith("Rank_List_Node"));
            Click(RankList + "/Toggles/Ladder");
        }

        // amy's own row (3rd) offers the reward of places 2-10: 50 ingot and 50 black diamonds, once
        int ingot = amy.Int("Ingot");
        Click(RankList + "/Rank_Self");
        Click(PathEnding("MainContainer/Reward/BtnTakeReward"));
        Until(() => amy.Int("Ingot") == ingot + 50 && PlayerData.Ingot == ingot + 50);
        Assert.Equal(50, amy.Int("BlackDiamond"));
        Server.Send(NetProtocol.Server.getRankGift());
        host.Run(1);
        Assert.Equal(ingot + 50, amy.Int("Ingot"));
        // taken: her row then shows the places' more rewards, closed by a tap on their background
        Click(RankList + "/Rank_Self");
        Click("UI Root/Rank_Contest_More_Reward_Container(Clone)/bluredBg");
        Until(() => Host.Find("UI Root/Rank_Contest_More_Reward_Container(Clone)") == null);
        Click(RankList + "/BtnClose");
        Until(() => Host.Find(RankList) == null);

        // carl joined 30 days ago: the new-player ladder is closed to him
        Home("carl");
        OpenRankList();
        Click(RankList + "/Toggles/LadderNew");
        Click(RankList + "/Rank_Self_New");
        Shows(Prop.GetText(11130));
        Server.Send(NetProtocol.Server.getRankGiftNew());
        host.Run(1);
        Assert.Equal(ServerState.StartIngot, carl.Int("Ingot"));
        Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "Rank"));
    }

    void EnterRecruiter(string code)
    {
        Click(PathEnding("Recruit_Main(Clone)/btnRecruit"));
        Type(InputBox + "/Input", code);
        Click(InputBox + "/BtnCommit");
    }

    [Fact]
    public void RecruitCodeChecksThenTheRecruitersCode()
    {
        Account bob = Make("bob");
        Home("amy");
        Click("MainContainer/FloatContainer/ButtonRecruit");
        EnterRecruiter("");
        Shows(Prop.GetText(14203));
        EnterRecruiter("1234567");
        Shows(Prop.GetText(14204, 6));
        EnterRecruiter("zzz");
        Shows(Prop.GetText(14206));
        Assert.Equal(0, PlayerData.Recruiter);

        // bob's code (his pid in hex, as RecruitShare shows it); a second code is refused
        EnterRecruiter(bob.Pid.ToString("x6"));
        Until(() => PlayerData.Recruiter == bob.Pid);
        Click(PathEnding("Recruit_Main(Clone)/btnRecruit"));
        Shows(Prop.GetText(14202));
        Assert.Equal(bob.Pid, Field("Recruiter"));

        // once bob confirms, amy takes her own "Recruited" reward (500 coin) from its row
        using (Peer peer = new Peer(server.Port, "bob"))
        {
            peer.Send("recruitConfirm", account.Pid);
            Until(() => AchievementMgr.Instance.GetItemById(GameServer.RecruitedAche).Num == 1);
        }
        int coin = Field("Coin");
        Click(PathEnding("Recruit_Main(Clone)/mGrid/Reward_3002"));
        Click("UI Root/Achievement_List_Container(Clone)/MainContainer/ScrollView/Grid/Achievement_List_Info(Clone)/Highlight");
        Until(() => PlayerData.Coin == coin + 500);
        Assert.Equal(coin + 500, Field("Coin"));
        Click("UI Root/Achievement_List_Container(Clone)/MainContainer/BtnClose");
        Until(() => PathEnding("Achievement_List_Container(Clone)") == null);
        Click(PathEnding("Recruit_Main(Clone)/MainContainer/BtnClose"));
        Until(() => PathEnding("Recruit_Main(Clone)") == null);
        Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "Recruit"));
    }

    [Fact]
    public void RecruiterConfirmsTheRecruitOnceThenTakesTheRecruitRewardOnce()
    {
        Account bobAccount = Make("bob");
        using (Peer bob = new Peer(server.Port, "bob"))
        {
            Account amy = Home("amy");
            Click("MainContainer/FloatContainer/ButtonRecruit");
            bob.Send("recruit", amy.Pid.ToString("x6"));
            Shows(Prop.GetText(14207, "bob"));
            Commit("Confirm_Box");
            Until(() => AchievementMgr.Instance.CheckCruitNew());
            Assert.Equal(GameServer.RecruitedAche, bob.Wait("updAche").ReadInt());
            Server.Send(NetProtocol.Server.recruitConfirm(bobAccount.Pid));
            host.Run(1);
            lock (server.Sync)
            {
                Assert.Equal(1, server.AcheOf(amy, GameServer.RecruiterAche).Num);
                Assert.Equal(1, server.AcheOf(bobAccount, GameServer.RecruitedAche).Num);
            }

            // the recruit reward row of the list: 50 ingot and portrait 5, once
            int ingot = Field("Ingot");
            Click(PathEnding("Recruit_Main(Clone)/mGrid/Reward_3001"));
            Click("UI Root/Achievement_List_Container(Clone)/MainContainer/ScrollView/Grid/Achievement_List_Info(Clone)/Highlight");
            Until(() => PlayerData.Ingot == ingot + 50 && PlayerData.CanUsePhotoList.Contains(5));
            Server.Send(NetProtocol.Server.getAcheByNum(GameServer.RecruiterAche));
            host.Run(1);
            Assert.Equal(ingot + 50, Field("Ingot"));
            Assert.DoesNotContain(EngineHost.Errors, e => Mine(e, "Recruit", "Achievement"));
        }
    }

    // The path the host's commands take: names from the root, "#n" for the n-th of same-named
    // active siblings.
    static string HostPath(Transform t)
    {
        string name = t.name;
        if (t.parent != null)
        {
            int nth = 1;
            for (int i = 0; i < t.parent.childCount && t.parent.GetChild(i) != t; ++i)
            {
                Transform c = t.parent.GetChild(i);
                if (c.name == t.name && c.gameObject.activeInHierarchy)
                {
                    ++nth;
                }
            }
            name = nth > 1 ? name + "#" + nth : name;
            return HostPath(t.parent) + "/" + name;
        }
        return name;
    }
}

// The second player: a plain client of the server stand-in on its own connection (two Player hosts
// cannot share the engine). It signs in, sends requests by wire name and keeps the replies.
public class Peer : IDisposable
{
    static readonly Dictionary<int, string> replyNames = new Dictionary<int, string>();

    readonly TcpClient client = new TcpClient();
    readonly NetworkStream stream;
    readonly List<KeyValuePair<string, Packet>> got = new List<KeyValuePair<string, Packet>>();

    static Peer()
    {
        foreach (MethodInfo m in typeof(NetProtocol.Client).GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            replyNames[GalaxyUtility.StrUtility.HashString(m.Name)] = m.Name;
        }
    }

    public Peer(int port, string account)
    {
        client.Connect("127.0.0.1", port);
        stream = client.GetStream();
        new Thread(Read) { IsBackground = true }.Start();
        Send(NetProtocol.Server.XYLogin(account, "session", account, "", "", "", 0));
        Wait("onLogin");
    }

    public void Send(Packet packet)
    {
        lock (stream)
        {
            Connector.WriteFrame(stream, packet);
        }
    }

    public void Send(string name, params object[] args)
    {
        Send(NetProtocol.Utility.MakeProtocol(name, args));
    }

    void Read()
    {
        try
        {
            byte[] body;
            while ((body = Connector.ReadFrame(stream)) != null)
            {
                Packet p = new Packet();
                p.Set(body.Length, body, 0);
                string name;
                replyNames.TryGetValue(p.Type, out name);
                lock (got)
                {
                    got.Add(new KeyValuePair<string, Packet>(name ?? p.Type.ToString(), p));
                }
            }
        }
        catch (Exception)
        {
        }
    }

    // The first reply of that name not taken yet (its pid already read), or null.
    public Packet Take(string name)
    {
        lock (got)
        {
            for (int i = 0; i < got.Count; ++i)
            {
                if (got[i].Key == name)
                {
                    Packet p = got[i].Value;
                    got.RemoveAt(i);
                    p.ReadInt();
                    return p;
                }
            }
        }
        return null;
    }

    public Packet Wait(string name, int ms = 5000)
    {
        for (int t = 0; t < ms; t += 10)
        {
            Packet p = Take(name);
            if (p != null)
            {
                return p;
            }
            Thread.Sleep(10);
        }
        throw new TimeoutException("no " + name);
    }

    public void Dispose()
    {
        client.Close();
    }
}

// The same client under the name other areas' tests use.
public class SocialPeer : Peer
{
    public SocialPeer(int port, string account) : base(port, account)
    {
    }
}
