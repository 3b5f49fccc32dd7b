using System;
using System.Collections.Generic;
using System.Linq;
using GameConfig;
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
        PlayerData.SignInTm = 0;   // an earlier test's player's sign-in (a new account's login leaves it)
        PlayerData.CardSet = PlayerData.Xcard = 0;   // and his card set and leader card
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

    // Another player past the first fight, on the server only.
    protected Account Make(string name)
    {
        lock (server.Sync)
        {
            Account a = server.State.Create(name);
            a.Player["Name"] = name;
            a.Player["Stage"] = 1;
            a.Player["Level"] = 5;
            a.Player["Photo"] = 1;
            a.Player["Photos"] = "[1]";
            return a;
        }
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

    // The path as `show` writes it and `click` takes it: "Name#n" for the n-th of same-named siblings.
    protected static string TypedPath(Transform t)
    {
        if (t.parent == null)
        {
            return t.name;
        }
        int nth = Enumerable.Range(0, t.parent.childCount).Select(c => t.parent.GetChild(c))
            .Where(c => c.name == t.name && c.gameObject.activeInHierarchy).TakeWhile(c => c != t).Count() + 1;
        return TypedPath(t.parent) + "/" + (nth > 1 ? t.name + "#" + nth : t.name);
    }

    protected const string MakePanel = "UI Root/Make_Equip_Panel(Clone)/MainContainer/";

    // Opens the list of makeable cards and taps that card's slot in it.
    protected void PickCard(int cid)
    {
        host.Execute("click " + MakePanel + "Make/Card");
        GameObject slot = null;
        Until(() => (slot = UnityEngine.Object.FindObjectsOfType<UIShortcutMakeEquipSelect>().FirstOrDefault(c => c.CardId == cid)?.gameObject) != null);
        Click(EngineHost.PathOf(slot));
        // the pick closes the list (a tap on its background)
        Until(() => UnityEngine.Object.FindObjectOfType<MakeEquipSelectContainer>() == null);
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

    // The steps Battle has queued, the first not yet looked at, and a fight played by the moves the
    // battle panels make.
    protected int seen;

    protected static List<BattleStep> Steps()
    {
        List<BattleStep> steps = new List<BattleStep>();
        for (BattleStep s = Battle.Instance.GetCurrentStep(); s != null; s = Battle.Instance.GetNextStep(s))
        {
            steps.Add(s);
        }
        return steps;
    }

    // waits for a step not seen yet; returns the new steps up to it
    protected List<BattleStep> Next(params BattleStep.Step[] kinds)
    {
        Until(() => Steps().Skip(seen).Any(s => kinds.Contains(s.step)));
        List<BattleStep> all = Steps();
        List<BattleStep> fresh = all.Skip(seen).ToList();
        seen = all.Count;
        return fresh;
    }

    // Fights to the end: each round the strongest army card in hand goes to slot 2 when the own
    // hero is gone, the Begin button is pressed, and the round is played. Returns the own result.
    protected int FightToTheEnd()
    {
        List<int> hand = new List<int>();
        bool hero = false;
        bool equip = false;
        List<BattleStep> fresh = Next(BattleStep.Step.SWAPCARD);
        Assert.Equal(BattleStep.Step.FIGHTSTART, fresh[0].step);
        Server.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
        for (int round = 0; round < 30; ++round)
        {
            fresh.AddRange(Next(BattleStep.Step.WAITPUT, BattleStep.Step.ACCOMPLETE, BattleStep.Step.WAITDROP));
            if (fresh.Any(s => s.step == BattleStep.Step.WAITDROP && s.isActive))
            {
                // a full hand: a card dropped (none named: the server drops one) before the round's card is dealt
                Battle.Instance.DropCardById(0);
                fresh.AddRange(Next(BattleStep.Step.WAITPUT, BattleStep.Step.ACCOMPLETE));
            }
            foreach (BattleStep s in fresh)
            {
                if (s.step == BattleStep.Step.GETCARD && s.isActive) hand.Add(s.args[0]);
                if (s.step == BattleStep.Step.DROPCARD && s.isActive) hand.Remove(s.args[0]);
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
}
