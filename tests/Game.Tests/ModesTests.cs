using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The fight modes (issue 8) from the Player start, the server stand-in in this process: the PVP
// arena (match, the wait, the fight, quit-match, the treasure box), the contest ladder, the friend
// challenge (the friend a plain client of the server), the drill grounds and the train minigame.
[Collection("Lua")]
public class ModesTests : IDisposable
{
    const string Notice = "UI Root/Web_Notice(Clone)/MainContainer/BtnCommit";

    readonly GameServer server = new GameServer { Log = _ => { } };
    readonly string data = Path.Combine(Path.GetTempPath(), "modestests-" + Guid.NewGuid().ToString("N"));
    Host host;
    Account account;

    public ModesTests()
    {
        server.Start(0);
    }

    public void Dispose()
    {
        Server.Disconnect();
        EngineHost.Reset();
        server.Stop();
        MainContainer.pvpMatching = MainContainer.pvpMatchingTrigger = false;
        Battle.requireEnterBattle = false;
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

    // A player past the first stage, with the starter card set and leader card, at Home.
    void Home(string name, params (string, object)[] fields)
    {
        lock (server.Sync)
        {
            account = server.State.Create(name);
            account.Player["Name"] = name;
            account.Player["Photo"] = 1;
            account.Player["Stage"] = 1;
            account.Player["Level"] = 5;
            account.Player["Xcard"] = 1;
            account.Player["CardSet"] = 1;
            foreach ((string field, object value) in fields)
            {
                account.Player[field] = value;
            }
        }
        EngineHost.Reset();
        // a new start of the game: no token of an earlier server, no screen to return to
        PlayerData.Token = string.Empty;
        PlayerData.firstLogin = true;
        UIWindowManager.homeRedirect = string.Empty;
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

    int Field(string field)
    {
        lock (server.Sync)
        {
            return account.Int(field);
        }
    }

    const string Sites = "PVPMain/PVPPanel/ScrollView/Grid";
    const string Wait = "MainContainer/MiddleContainer/MatchWaitContainer";

    static List<BattleStep> Steps()
    {
        List<BattleStep> steps = new List<BattleStep>();
        for (BattleStep s = Battle.Instance.GetCurrentStep(); s != null; s = Battle.Instance.GetNextStep(s))
        {
            steps.Add(s);
        }
        return steps;
    }

    int seen;

    // waits for a step not seen yet; returns the new steps up to it
    List<BattleStep> Next(params BattleStep.Step[] kinds)
    {
        Until(() => Steps().Skip(seen).Any(s => kinds.Contains(s.step)));
        List<BattleStep> all = Steps();
        List<BattleStep> fresh = all.Skip(seen).ToList();
        seen = all.Count;
        return fresh;
    }

    // Fights to the end: each round the strongest army card in hand goes to slot 2 when the own
    // hero is gone, the Begin button is pressed, and the round is played. Returns the own result.
    int FightToTheEnd()
    {
        List<int> hand = new List<int>();
        bool hero = false;
        bool equip = false;
        List<BattleStep> fresh = Next(BattleStep.Step.SWAPCARD);
        Assert.Equal(BattleStep.Step.FIGHTSTART, fresh[0].step);
        Server.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
        for (int round = 0; round < 30; ++round)
        {
            fresh.AddRange(Next(BattleStep.Step.WAITPUT, BattleStep.Step.ACCOMPLETE));
            foreach (BattleStep s in fresh)
            {
                if (s.step == BattleStep.Step.GETCARD && s.isActive) hand.Add(s.args[0]);
                if (s.step == BattleStep.Step.DELCARD && s.isActive && s.args[0] == 2) hero = false;
                if (s.step == BattleStep.Step.DELCARD && s.isActive && s.args[0] == 3) equip = false;
            }
            if (fresh.Any(s => s.step == BattleStep.Step.ACCOMPLETE))
            {
                return Battle.Instance.result;
            }
            int[] put = new int[5];
            if (!hero)
            {
                put[2] = hand.Where(c => Prop.propCard.Get(c).Args.Ctype == 1)
                    .OrderByDescending(c => Prop.propCard.Get(c).Args.Atk).FirstOrDefault();
                hand.Remove(put[2]);
                hero = put[2] != 0;
            }
            if (hero && !equip)
            {
                put[3] = hand.FirstOrDefault(c => Prop.propCard.Get(c).Args.Ctype == 3);
                hand.Remove(put[3]);
                equip = put[3] != 0;
            }
            Battle.Instance.FinishRound(put);
            Assert.False(Battle.Instance.waitPut);
            fresh = Next(BattleStep.Step.WAITROUND);
            foreach (BattleStep s in fresh)
            {
                if (s.step == BattleStep.Step.DELCARD && s.isActive && s.args[0] == 2) hero = false;
                if (s.step == BattleStep.Step.DELCARD && s.isActive && s.args[0] == 3) equip = false;
            }
            Until(() => Battle.Instance.battleField != null);
            if (put[2] != 0)
            {
                Assert.Contains(fresh, s => s.step == BattleStep.Step.PUTCARD && s.isActive && s.args[0] == 2 && s.args[1] == put[2]);
            }
            Battle.Instance.FinishRoundPlay();
        }
        Assert.Fail("the fight did not end");
        return 0;
    }

    void Arena(string name, params (string, object)[] fields)
    {
        Home(name, fields);
        Click("MainContainer/ButtonMatch");
        Until(() => Application.loadedLevelName == "PVP" && Host.Find(Sites + "/PVP_Site(Clone)") != null, 10);
        host.Run(1);
    }

    [Fact]
    public void ArenaMatchWaitsThenFightsAStandInOpponent()
    {
        Arena("pia");
        lock (server.Sync)
        {
            server.StockOf(account).CardSets[1] = new GameServer.CardSetRow {
                Sn = 1, Country = 2, Name = "Shu Heroes", Cards = new List<int> { 206, 205, 204, 209, 203 } };
        }
        int coin = PlayerData.Coin;
        MatchData site = Prop.propMatch.Get(1);
        Click(Sites + "/PVP_Site(Clone)");
        Click("PVPMain/MainPanel/Container/ButtonPlay");

        // the site's coin is paid, Home shows the wait, then the fight with the stand-in opponent
        Until(() => Application.loadedLevelName == "Home" && MainContainer.pvpMatching);
        Assert.Equal(coin - site.CostCoin, PlayerData.Coin);
        Assert.Equal(Prop.GetText(11503), Host.Find(Wait + "/LabelTitle").GetComponent<UILabel>().text);
        Until(() => Application.loadedLevelName == "Battle", 10);
        Assert.Equal(GameServer.PvpMode, Battle.Instance.ModeId);
        Assert.Equal(site.Title, Battle.Instance.oppInfo.Name);

        seen = 0;
        int won = FightToTheEnd() == GameServer.FightWon ? 1 : 0;
        Until(() => PlayerData.Coin == coin - site.CostCoin + won * site.Reward.Coin);
        Assert.Equal(won * (Array.IndexOf(site.Rate, site.Rate.Max()) + 1), Field("Stone"));
    }
}
