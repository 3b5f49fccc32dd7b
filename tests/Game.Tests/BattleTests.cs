using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The fights: the server stand-in in this process pushes a fight round by round, the
// game's Client handlers hand it to Battle, which queues the steps; the Battle scene's field plays
// them (the VS panel's clips, the cards dealt, the round's fight). The jobs' fights are played as the
// Player types them (FightByDrag: the swap panel's OK, a hand card dragged onto its slot, Begin);
// the rule tests make single moves of the battle panels.
// A fight played as the Player types it (the first fight's and the stage fights' jobs; the start's
// tests reach Home through the first fight).
public abstract class FightRun : GameRun
{
    protected const string SwapCommit = "BattleAniMain/Battle_Swap_Card_Container(Clone)/MainContainer/BtnCommit";
    protected const string Begin = "BattleMain/AnchorCenter/BtnBegin";
    protected const string OwnSlots = "BattleMain/AnchorBottom/OwnCardSlotPanel/";

    // The path `show` prints for an object ("Name#n" for the n-th of same-named active siblings).
    protected static string PathOf(Transform t)
    {
        if (t.parent == null)
        {
            return t.name;
        }
        int nth = Enumerable.Range(0, t.parent.childCount).Select(i => t.parent.GetChild(i))
            .Where(c => c.name == t.name && c.gameObject.activeInHierarchy).TakeWhile(c => c != t).Count() + 1;
        return PathOf(t.parent) + "/" + (nth > 1 ? t.name + "#" + nth : t.name);
    }

    // A fight played as the player types it: the swap panel's OK; each round, while his hero is gone,
    // the strongest hero card of the hand that the round's rule lets him put dragged onto the hero
    // slot (with a hero standing, an equipment card onto its slot), then Begin; the round plays itself
    // in the scene. Returns the own result when the fight's end comes.
    protected int FightByDrag()
    {
        Until(() => Host.Find(SwapCommit) != null && Steps().Count == 0, 30);
        // the first round finds the four cards dealt in the hand (BattleStepWaitPut logs a hand short of them)
        TextWriter err = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            Click(SwapCommit);
            Until(() => Battle.Instance.waitPut, 30);
        }
        finally
        {
            Console.SetError(err);
        }
        Assert.DoesNotContain("in hand, swapInfo", log.ToString());
        for (int round = 0; round < 30; ++round)
        {
            UIShortcutCardBattleDrop drop = null;
            Until(() => Battle.Instance.result != 0 || (Battle.Instance.waitPut && Host.Find(Begin) != null)
                || (drop = UnityEngine.Object.FindObjectOfType<UIShortcutCardBattleDrop>()) != null, 30);
            if (Battle.Instance.result != 0)
            {
                return Battle.Instance.result;
            }
            if (drop != null)
            {
                // a full hand: a card of the drop window tapped before the round's card is dealt
                Until(() => Battle.Instance.waitDrop);
                Click(PathOf(drop.transform) + "/BtnDrop");
                Until(() => UnityEngine.Object.FindObjectOfType<BattleDropCardPanel>() == null && Battle.Instance.waitPut);
                continue;
            }
            BattleMain main = Battle.Instance.battle2D;
            List<UIShortcutCardBattle> hand = main.ownCardHandPanel.GetAllShortcut();
            if (!main.ownSlotPanel.HasShortcut(2))
            {
                UIShortcutCardBattle hero = hand.Where(c => c.BattleSlot == 2 && main.CheckPutOwnCard(c, 2, false))
                    .OrderByDescending(c => c.Config.Args.Atk).FirstOrDefault();
                if (hero != null)
                {
                    Drag(hero, "HeroSlot/Container");
                    Assert.True(main.ownSlotPanel.HasShortcut(2));
                }
            }
            else if (!main.ownSlotPanel.HasShortcut(3) && main.ownSlotPanel.IsContainerVisible(3))
            {
                UIShortcutCardBattle equip = hand.FirstOrDefault(c => c.BattleSlot == 3 && main.CheckPutOwnCard(c, 3, false));
                if (equip != null)
                {
                    Drag(equip, "EquipSlot/Container");
                }
            }
            // Begin takes no tap while it turns over (a hero put turns it)
            Until(() => !main.btnBegin.GetComponent<TweenRotation>().enabled);
            Click(Begin);
            if (!main.ownSlotPanel.HasShortcut(2))
            {
                // no hero to put: the round goes on without one (ConfirmBox 11322)
                Commit("Confirm_Box");
            }
            Until(() => !Battle.Instance.waitPut);
        }
        Assert.Fail("the fight did not end");
        return 0;
    }

    // taps the object whose path ends so, once it is there and takes taps
    protected void Tap(string suffix)
    {
        string path = null;
        Until(() => (path = PathEnding(suffix)) != null && !Host.Show().Contains(path + " button(disabled)"), 30);
        Click(path);
    }

    // the path of the active object named so whose name label (a child "Name", or "Leader_Card/Name")
    // shows the text, as `show` prints it
    protected static string Labelled(string name, string text)
    {
        foreach (string line in Host.Show().Split('\n'))
        {
            int at = line.IndexOf("/" + name);
            if (at >= 0 && line.EndsWith("/Name label=\"" + text + "\""))
            {
                int end = line.IndexOf('/', at + 1 + name.Length);
                return line.Substring(0, end < 0 ? line.Length : end);
            }
        }
        Assert.Fail("no " + name + " shows " + text);
        return null;
    }

    // a tap on the background of a panel that shows "click to continue"
    protected void Continue(string panel)
    {
        Until(() => PathEnding(panel + "/ClickToContinue") != null, 30);
        Click(PathEnding(panel + "/BluredBg"));
    }

    // after the reward button: the level-up banner when the experience made a level, then the panel
    protected bool leveledUp;

    protected void LeaveVictory()
    {
        Until(() => PathEnding("LevelUpPanel(Clone)/ClickToContinue") != null || PathEnding("PVEVictoryPanel(Clone)/ClickToContinue") != null, 30);
        leveledUp = PathEnding("LevelUpPanel(Clone)/ClickToContinue") != null;
        if (leveledUp)
        {
            Continue("LevelUpPanel(Clone)");
        }
        Continue("PVEVictoryPanel(Clone)");
    }

    protected void Drag(UIShortcutCardBattle card, string slot)
    {
        string said = host.Execute("drag " + PathOf(card.transform) + " " + OwnSlots + slot);
        Assert.DoesNotContain("error:", said);
    }

    // The first fight as a new player meets it: the prologue's tap starts it (stage 1 with the stage's
    // own card set), it is won by typed moves, the victory panel, the level-up banner and the stage's
    // story are tapped through, the fight leaves to the stage map, whose Home button leads Home.
    protected void WinFirstFightToHome()
    {
        Until(() => Host.Find("FirstEnterGame/ChapterPrologue") != null, 5);
        host.Run(15);
        Click("FirstEnterGame/ChapterPrologue");
        Until(() => Application.loadedLevelName == "Battle", 20);
        Assert.True(Battle.Instance.IsPVE);
        Assert.Equal(1, Battle.Instance.FieldId);

        Assert.Equal(1, FightByDrag());
        Until(() => PlayerData.Stage == 1);
        Tap("PVEVictoryPanel(Clone)/ButtonGetReward");
        LeaveVictory();
        Tap("Dialog_Container(Clone)/TopLeft/Grid/Dialog_Left(Clone)");
        Until(() => Application.loadedLevelName == "PVE", 30);
        Tap("PVEMain/PVEPanel/AnchorTop/ButtonHome");
        Until(() => Application.loadedLevelName == "Home", 30);
    }
}

public class BattleTests : FightRun
{
    BattleStep before;

    // the map's mode and new stage group a test leaves are the game's cached values of one process
    public BattleTests()
    {
        PlayerData.ClearChachedValue();
    }

    public override void Dispose()
    {
        base.Dispose();
        PlayerData.ClearChachedValue();
    }

    // A player logged in from the Loader; stage 0 goes straight into the first fight.
    Account LogIn(string account, int stage)
    {
        Account a;
        lock (server.Sync)
        {
            a = server.State.Create(account);
            a.Player["Name"] = account;
            a.Player["Photo"] = 1;
            a.Player["Stage"] = stage;
            a.Player["Level"] = 5;
        }
        before = Battle.Instance.GetCurrentStep();
        Boot(account);
        Until(() => Host.Find(Notice) != null, 20);
        host.Execute("click " + Notice);
        host.Execute("click LoaderMain");
        Until(() => PlayerData.Name == account, 20);
        host.Run(1);
        return a;
    }

    // the fight the server has just begun (Battle keeps the steps of an earlier one till then)
    void NewFight()
    {
        Until(() => Battle.Instance.GetCurrentStep() != null && Battle.Instance.GetCurrentStep() != before, 20);
        seen = 0;
    }

    // propPutCard: in stage 1 (not yet won) a round's row names the cards its slots must hold; Begin
    // (BattleMain's FinishRound check) refuses the round while a named card is still in the hand (12106).
    // Played from the Player: the fight's opening, the swap panel's commit, the Begin button.
    [Fact]
    public void PutCardRuleHoldsTheRoundUntilTheNamedCardIsPlaced()
    {
        LogIn("lea", 0);
        NewFight();
        const string swap = "BattleAniMain/Battle_Swap_Card_Container(Clone)/MainContainer/BtnCommit";
        Until(() => Host.Find(swap) != null && Steps().Count == 0, 30);
        host.Execute("click " + swap);
        Until(() => Battle.Instance.waitPut && Host.Find("BattleMain/AnchorCenter/BtnBegin") != null, 20);
        Assert.Equal(1, Battle.Instance.Round);

        // the round-1 row of stage 1 asks for a hero of the hand in slot 2
        PutCardData row = Prop.propPutCard.Get(1);
        int[] cards = row.CardId;
        int hero = UnityEngine.Object.FindObjectsOfType<UIShortcutCardBattle>()
            .Where(c => c.transform.parent.name == "OwnCardHandPanel" && !c.IsLeaderCard)
            .Select(c => c.BaseId).First(id => Prop.propCard.Get(id).Args.Ctype == 1);
        try
        {
            row.CardId = new[] { 0, hero, 0, 0 };
            host.Execute("click BattleMain/AnchorCenter/BtnBegin");
            string text = Prop.GetText(12106, Prop.propCard.Get(hero).Name);
            Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text != null && l.text.Contains(text)));
            Assert.True(Battle.Instance.waitPut);
        }
        finally
        {
            row.CardId = cards;
        }
    }

    // The first battle job: a new account creates its character, taps the prologue, wins the first
    // fight by typed moves and lands in Home with stage 1 done.
    [Fact]
    public void FirstBattleAfterThePrologueIsWonByTypedMovesAndLeadsHome()
    {
        Boot("fay");
        Until(() => Host.Find(Notice) != null, 20);
        Click(Notice);
        Click("LoaderMain");
        Until(() => Application.loadedLevelName == "First", 10);
        host.Run(0.5f);
        host.Execute("type CreateCharacterContainer/Name Fay");
        Click("CreateCharacterContainer/Confirm");

        WinFirstFightToHome();
        Assert.Equal(1, PlayerData.Stage);
        // the leader card screen after the fight: the card's skills show on a tap
        Click("MainContainer/BottomContainer/ButtonLeaderCard");
        Until(() => Application.loadedLevelName == "LeaderCard", 30);
        Click("LeaderCardMain/ToggleTable/Leader_Card_Toggle(Clone)");
        LeaderCard card = LeaderCardMgr.Instance.GetCardById(1);
        Shows("LeaderCardMain/MainContainer/Info/Description/Hp label=\"" + card.Hp + "\"");
        Assert.Contains(card.GetSkillText(), UnityEngine.Object.FindObjectOfType<LeaderCardMain>().transform.Find("MainContainer/Info/Description/Skill").GetComponent<UILabel>().text);
        lock (server.Sync)
        {
            Assert.Equal(1, server.State.Find("fay").Int("Stage"));
        }
        Assert.Empty(EngineHost.Errors);
    }

    // The PVE fight job: Home's Solo opens the stage map, the next stage's icon its panel, Play the
    // fight with the player's card set and leader card; the fight won by typed moves, the victory
    // panel shows the stage's reward, and back on the map the stage after opens.
    [Fact]
    public void PveStageFromTheMapIsWonAndTheMapOpensTheNextStage()
    {
        // past stage 2 and its chapter's rewards; a card set 2 of Shu heroes, a weapon and a strategy (the
        // 14 cost stage 2 allows)
        lock (server.Sync)
        {
            Account pam = server.State.GetOrCreate("pam");
            pam.Player["Name"] = "pam";
            server.StockOf(pam).CardSets[2] = new GameServer.CardSetRow {
                Sn = 2, Country = 2, Name = "Shu Heroes", Cards = new List<int> { 206, 205, 209, 201, 207 } };
        }
        // level 4, the stage's exp short of level 5's row by its reward
        int exp = Prop.propLevel.Get(5).Exp - Prop.propStage.Get(3).Reward.Exp;
        StartAtHome("pam", ("Stage", 2), ("StageReward", 10), ("Level", 4), ("Exp", exp));
        int coin = PlayerData.Coin;
        StageDataReward reward = Prop.propStage.Get(3).Reward;

        Click("MainContainer/MiddleContainer/ButtonSolo");
        Tap("LevelIconContainer/LevelIcon 3/Frame");
        Shows("MainPanel/Container/LevelInfo/Name label=\"" + Prop.propStage.Get(3).Name + "\"");
        // the card set and the leader card picked from the panel's pickers
        Click("PVEMain/MainPanel/Container/ButtonCardSet");
        Click(Labelled("Card_Set_Item(Clone)", "Shu Heroes"));
        Click("PVEMain/MainPanel/Container/ButtonLeaderCard");
        Click(Labelled("Leader_Card_Select(Clone)", "pam"));
        // each picker closes on its pick
        Until(() => UnityEngine.Object.FindObjectOfType<CardSetSelectContainer>() == null && UnityEngine.Object.FindObjectOfType<LeaderCardSelectContainer>() == null);
        Tap("MainPanel/Container/ButtonPlay");
        Until(() => Application.loadedLevelName == "Battle", 20);
        Assert.Equal(3, Battle.Instance.FieldId);
        // the VS panel shows the player's own set: its name and its country's flag
        Shows("BgOwn/CardSet/Item sprite=" + UIShortcutCardSet.spriteCountryBg[2]);
        Shows("BgOwn/CardSet/Item/Name label=\"Shu Heroes\"");

        Assert.Equal(1, FightByDrag());
        Shows("PVEVictoryPanel(Clone)/Reward/Coin label=\"" + reward.Coin + "\"");
        Tap("PVEVictoryPanel(Clone)/ButtonGetReward");
        LeaveVictory();
        // the exp reached level 5's row: the server raised the level, the level-up banner showed
        Assert.True(leveledUp);
        Until(() => Application.loadedLevelName == "PVE", 30);
        Assert.Equal(3, PlayerData.Stage);
        Assert.Equal(coin + reward.Coin, PlayerData.Coin);
        Until(() => PathEnding("LevelIconContainer/LevelIcon 4/Frame") != null);
        Assert.Equal(3, Field("Stage"));
        // the achievements Home loaded at stage 2 count the stage won on the Campaign row (updAche)
        Assert.Equal(3, AchievementMgr.Instance.GetItemById(1001).Num);
        // Home's level bar reads the level and its exp against the next row's; the drill (level 5) opens
        Tap("PVEMain/PVEPanel/AnchorTop/ButtonHome");
        Until(() => Application.loadedLevelName == "Home", 30);
        const string bar = "MainContainer/TopContainer/PlayerDataTitle/Level_Title/";
        Shows(bar + "Level label=\"5\"");
        Shows(bar + "Point label=\"" + (exp + reward.Exp) + "/" + Prop.propLevel.Get(6).Exp + "\"");
        Click("MainContainer/MiddleContainer/ButtonDrill");
        Until(() => Application.loadedLevelName == "Drill", 30);
        Assert.Empty(EngineHost.Errors);
    }

    // Play with an empty card set (no country chosen, no cards) shows 11103 and starts nothing.
    [Fact]
    public void PlayWithAnEmptyCardSetShows11103()
    {
        lock (server.Sync)
        {
            server.StockOf(server.State.GetOrCreate("emi")).CardSets[2] = new GameServer.CardSetRow {
                Sn = 2, Country = 0, Name = "New Set", Cards = new List<int>() };
        }
        StartAtHome("emi", ("StageReward", 2), ("CardSet", 2), ("Xcard", 1));
        Click("MainContainer/MiddleContainer/ButtonSolo");
        Tap("LevelIconContainer/LevelIcon 2/Frame");
        Tap("MainPanel/Container/ButtonPlay");
        Shows(Prop.GetText(11103));
        host.Run(1);
        Assert.Equal("PVE", Application.loadedLevelName);
    }

    // The elite job: the map's Elite button shows the first elite stage; with no elite points its Play
    // shows 11108; the points are bought for the ingot propAnyTime names (ExpendBox 11109). The elite fight,
    // won by typed moves, takes a point and a try, shows its stars on the victory panel and on the map and
    // raises the elite stage (the normal one stays), so the next elite stage opens; Quick then finishes it.
    [Fact]
    public void EliteStageWonForAnElitePointEarnsStarsOpensTheNextAndIsThenFinishedByQuick()
    {
        lock (server.Sync)
        {
            server.StockOf(server.State.GetOrCreate("eli")).CardSets[2] = new GameServer.CardSetRow {
                Sn = 2, Country = 2, Name = "Shu Heroes", Cards = new List<int> { 206, 205, 209, 201, 207 } };
        }
        StartAtHome("eli", ("Stage", 6), ("StageReward", 14), ("CardSet", 2), ("Xcard", 1), ("ElitePoint", 0), ("Ingot", 100));
        int price = Prop.propAnyTime.Get(1).BuyElitePoint;

        Click("MainContainer/MiddleContainer/ButtonSolo");
        Tap("PVEMain/PVEPanel/AnchorBottom/ButtonElite");
        Tap("LevelIconContainer/LevelIcon 1001/Frame");
        Shows("EliteMainPanel/Container/LevelInfo/Name label=\"" + Prop.propStage.Get(1001).Name + "\"");
        Shows("LevelIconContainer/LevelIcon 1002/Portrait sprite=Unknown");
        Tap("EliteMainPanel/Container/ButtonPlay");
        Shows(Prop.GetText(11108));
        Assert.NotEqual("Battle", Application.loadedLevelName);

        Tap("EliteMainPanel/Container/Quick/ButtonBuyPoint");
        Shows(Prop.GetText(11109, 0));
        Commit("Expend_Box");
        Until(() => PlayerData.ElitePoint == GameServer.ElitePointsBought);
        Assert.Equal(100 - price, PlayerData.Ingot);
        Assert.Equal(100 - price, Field("Ingot"));
        Assert.Equal(1, Field("ElitePointBuy"));

        Tap("EliteMainPanel/Container/ButtonPlay");
        Until(() => Application.loadedLevelName == "Battle", 20);
        Assert.Equal(1001, Battle.Instance.FieldId);
        Assert.Equal(1, FightByDrag());
        Shows("PVEVictoryPanel(Clone)/Star/3 sprite=star");
        Shows("PVEVictoryPanel(Clone)/Reward/Coin label=\"" + Prop.propStage.Get(1001).Reward.Coin + "\"");
        Tap("PVEVictoryPanel(Clone)/ButtonGetReward");
        LeaveVictory();
        Until(() => Application.loadedLevelName == "PVE", 30);
        Assert.Equal(GameServer.ElitePointsBought - 1, PlayerData.ElitePoint);
        Assert.Equal(1001, PlayerData.EliteStage);
        Assert.Equal(1001, Field("EliteStage"));
        Assert.Equal(6, Field("Stage"));
        // the map: the stage's three stars, the next elite stage open
        Shows("LevelIconContainer/LevelIcon 1001/Name/Star3 sprite=star");
        Tap("LevelIconContainer/LevelIcon 1002/Frame");
        Shows("EliteMainPanel/Container/LevelInfo/Name label=\"" + Prop.propStage.Get(1002).Name + "\"");
        Click("PVEMain/BluredBgPanel/BluredBg");
        // Quick: the won stage finished once more for a point and a try (one try was the fight's)
        Tap("LevelIconContainer/LevelIcon 1001/Frame");
        Shows("EliteMainPanel/Container/Quick/Num label=\"" + string.Format(Localization.Get("Label_510"), 2, 3) + "\"");
        // a skill point in the stage's quick reward shows with the skill point box
        Prop.propStage.Get(1001).Reward2.SkillPoint = 1;
        Tap("EliteMainPanel/Container/Quick/ButtonQuick");
        Shows("EliteMainPanel/Container/Quick/Num label=\"" + string.Format(Localization.Get("Label_510"), 1, 3) + "\"");
        Shows("EliteMainPanel/Container/Quick/Point label=\"" + string.Format(Localization.Get("Label_509"), GameServer.ElitePointsBought - 2) + "\"");
        Shows("Elite_QuickFinish_Reward(Clone)/MainContainer/Reward/Money_Reward(Clone)/Label label=\"" + Prop.propStage.Get(1001).Reward2.Coin + "\"");
        Prop.propStage.Get(1001).Reward2.SkillPoint = 0;
        Shows("Elite_QuickFinish_Reward(Clone)/MainContainer/Reward/Money_Reward(Clone)#2/Background sprite=skill_point_box");
        Tap("Elite_QuickFinish_Reward(Clone)/MainContainer/ButtonConfirm");
        Until(() => UnityEngine.Object.FindObjectOfType<EliteQuickFinishReward>() == null);
        // the elite stage reward of the won stage (two elite points), taken from the map's reward panel
        Click("PVEMain/BluredBgPanel/BluredBg");
        Tap("PVEMain/PVEPanel/AnchorTop/ButtonReward");
        Tap("PVEStage_Reward(Clone)/MainContainer/RewardNode1/Get");
        Until(() => PlayerData.EliteStageReward == 32 && PlayerData.ElitePoint == GameServer.ElitePointsBought);
        // its coin flies to the panel's purse, which counts up to the new sum; a tap on its background closes it
        Shows("PVEStage_Reward(Clone)/Own_Coin/Number label=\"" + PlayerData.Coin + "\"");
        Tap("PVEStage_Reward(Clone)/bluredBg");
        Until(() => PathEnding("PVEStage_Reward(Clone)/MainContainer") == null);
        Assert.Empty(EngineHost.Errors);
    }

    // The stage rewards job: the map's reward button shows the chapter's rewards; the chapter's own
    // reward, its last stage cleared, is taken by its Get button (getStageReward) and credited.
    [Fact]
    public void ChapterRewardOfTheMapIsTakenOnceItsLastStageIsCleared()
    {
        // stage 2 cleared, the chapter's reward (node 3) the one to take
        StartAtHome("ria", ("Stage", 2), ("StageReward", 3));
        int coin = PlayerData.Coin;
        int ingot = PlayerData.Ingot;
        StageDataReward reward = Prop.propStageReward.Get(3).Reward;

        Click("MainContainer/MiddleContainer/ButtonSolo");
        Tap("PVEMain/PVEPanel/AnchorTop/ButtonReward");
        // a tap on a node's item reward shows the item's tips
        Tap("RewardNode1/Reward2/Item/ExtendBag");
        Shows("Tips(Clone)/MainContainer/Title label=\"" + Prop.propItem.Get(Prop.propStageReward.Get(2).Reward.ItemID).Name + "\"");
        Tap("PVEStage_Reward(Clone)/MainContainer/StageReward/Get");
        // the next chapter's first node is the one to take now
        Until(() => PlayerData.StageReward == 10);
        Until(() => PlayerData.Coin == coin + reward.Coin && PlayerData.Ingot == ingot + reward.Ingot);
        Assert.Equal(10, Field("StageReward"));
        Assert.Equal(coin + reward.Coin, Field("Coin"));
        // the coin and ingot fly to the panel's purses, which count up to the new sums
        Shows("PVEStage_Reward(Clone)/Own_Coin/Number label=\"" + (coin + reward.Coin) + "\"");
        Shows("PVEStage_Reward(Clone)/Own_Ingot/Number label=\"" + (ingot + reward.Ingot) + "\"");
        Assert.Empty(EngineHost.Errors);
        // a tap on its background closes it
        Tap("PVEStage_Reward(Clone)/bluredBg");
        Until(() => PathEnding("PVEStage_Reward(Clone)/MainContainer") == null);
        // opened again it shows the next chapter, whose card reward opens the card's preview
        Tap("PVEMain/PVEPanel/AnchorTop/ButtonReward");
        Tap("RewardNode2/Reward1/Item/Card");
        // (its one reward shows in one slot: no blank slot to tap)
        Assert.Null(PathEnding("RewardNode2/Reward2"));
        Shows("Card_Display(Clone)/MainContainer/Card_Detail/NameHero label=\"" + Prop.propCard.Get(Prop.propStageReward.Get(12).Reward.CardID).Name + "\"");
        Tap("Card_Display(Clone)/bluredBg");
        Until(() => PathEnding("Card_Display(Clone)/MainContainer") == null);
        Tap("PVEStage_Reward(Clone)/bluredBg");
        Until(() => PathEnding("PVEStage_Reward(Clone)/MainContainer") == null);
        // the camera flies to the next chapter, whose icons come up; once it is there (a tap while it
        // flies does nothing, a player taps again), the first one opens stage 3's panel
        string name = "MainPanel/Container/LevelInfo/Name label=\"" + Prop.propStage.Get(3).Name + "\"";
        for (int i = 0; i < 10 && !Host.Show().Contains(name); i++)
        {
            Tap("LevelIconContainer/LevelIcon 3/Frame");
            host.Run(1);
        }
        Shows(name, 0);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SurrenderEndsTheFightAsADefeat()
    {
        Account a = LogIn("sue", 1);
        int coin = PlayerData.Coin;

        Server.Send(NetProtocol.Server.solo(1, 2, 0));
        NewFight();
        Until(() => Host.Find(SwapCommit) != null && Steps().Count == 0, 30);
        Click(SwapCommit);
        Until(() => Battle.Instance.waitPut && Host.Find(Begin) != null, 30);

        // the surrender button asks (ConfirmBox 11327); its OK gives the fight up
        Click("BattleMain/AnchorTopLeft/BtnSurrender");
        Shows(Prop.GetText(11327));
        Commit("Confirm_Box");
        Until(() => PathEnding("DefeatPanel(Clone)/ClickToContinue") != null, 30);
        Assert.Equal(-1, Battle.Instance.result);
        // the stage's fail tips (kinds 5 and 1): the first button shows the stage's tactics
        Shows("DefeatPanel(Clone)/FailTipContainer/Button1/Label label=\"" + Localization.Get("Label_172") + "\"");
        Shows("DefeatPanel(Clone)/FailTipContainer/Button2/Label label=\"" + Localization.Get("Label_162") + "\"");
        Click(PathEnding("DefeatPanel(Clone)/FailTipContainer/Button1"));
        Shows("Battle_Tactics_Panel(Clone)/MainContainer/Message label=\"" + Prop.propStage.Get(Battle.Instance.FieldId).Tactics.Content + "\"");
        Continue("DefeatPanel(Clone)");
        Until(() => Application.loadedLevelName == "PVE", 30);
        Assert.Equal(1, PlayerData.Stage);
        Assert.Equal(coin, PlayerData.Coin);
        Assert.Equal(1, a.Int("Stage"));
        Assert.Empty(EngineHost.Errors);
    }

    // Rounds with nothing put (as when their time runs out): the hand keeps its four slots; a full hand
    // drops a card in the drop window before the round's card is dealt.
    [Fact]
    public void RoundsWithNothingPutKeepAHandOfFour()
    {
        LogIn("tim", 2);
        Server.Send(NetProtocol.Server.solo(1, 2, 0));
        NewFight();
        Until(() => Host.Find(SwapCommit) != null && Steps().Count == 0, 30);
        Click(SwapCommit);
        bool dropped = false;
        for (int round = 1; round <= 3; ++round)
        {
            UIShortcutCardBattleDrop drop = null;
            Until(() => (Battle.Instance.waitPut && Host.Find(Begin) != null)
                || (drop = UnityEngine.Object.FindObjectOfType<UIShortcutCardBattleDrop>()) != null, 30);
            if (drop != null)
            {
                Until(() => Battle.Instance.waitDrop);
                Click(PathOf(drop.transform) + "/BtnDrop");
                Until(() => Battle.Instance.waitPut && Host.Find(Begin) != null, 30);
                dropped = true;
            }
            Until(() => Battle.Instance.battle2D.ownCardHandPanel.GetAllShortcut().Count == 4);
            Until(() => !Battle.Instance.battle2D.btnBegin.GetComponent<TweenRotation>().enabled);
            Click(Begin);
            Commit("Confirm_Box");
            Until(() => !Battle.Instance.waitPut);
        }
        Assert.True(dropped);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BeginWithNoHeroAsksConfirmBox11322ThenPutsNothing()
    {
        LogIn("eve", 1);
        Server.Send(NetProtocol.Server.solo(1, 2, 0));
        NewFight();
        Next(BattleStep.Step.SWAPCARD);
        Server.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
        Next(BattleStep.Step.WAITPUT);
        Until(() => Host.Find("BattleMain/AnchorTopLeft") != null);

        // the WAITPUT step's call: the player's turn until the deadline
        Battle.Instance.WaitPut(GApplication.ServerTime + Battle.Instance.GetWaitPutTime());
        host.Run(1);
        Assert.True(Battle.Instance.waitPut);
        host.Execute("click BattleMain/AnchorCenter/BtnBegin");
        string text = Prop.GetText(11322);
        Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text != null && l.text.Contains(text)));
        Assert.True(Battle.Instance.waitPut);

        UICamera.Click(Host.Find("UI Root/Confirm_Box(Clone)/MainContainer/BtnCommit"));
        host.Run(host.SettleSeconds);
        Assert.False(Battle.Instance.waitPut);
        List<BattleStep> fresh = Next(BattleStep.Step.WAITROUND);
        Assert.DoesNotContain(fresh, s => s.step == BattleStep.Step.PUTCARD && s.isActive);
    }

    // The swap panel of a stage fight's opening: each card tapped costs the next swapCardCoin of
    // propAnyTime (10, then 20); short of both, the commit shows 11328; one card is swapped for its 10.
    [Fact]
    public void SwappingCardsCostsTheTablesRisingCoinAndNeedsIt11328()
    {
        if (Prop.propAnyTime.Get(1) == null)
        {
            LuaDataLoader.Load();
        }
        int first = Prop.propAnyTime.Get(1).SwapCardCoin, second = Prop.propAnyTime.Get(2).SwapCardCoin;
        // a sixth card: two left in the deck, so two may be swapped
        lock (server.Sync)
        {
            server.StockOf(server.State.GetOrCreate("sam")).CardSets[1].Cards.Add(101);
        }
        StartAtHome("sam", ("StageReward", 2), ("CardSet", 1), ("Xcard", 1), ("Coin", first + second - 1));
        Click("MainContainer/MiddleContainer/ButtonSolo");
        Tap("LevelIconContainer/LevelIcon 2/Frame");
        Tap("MainPanel/Container/ButtonPlay");
        Until(() => Host.Find(SwapCommit) != null && Steps().Count == 0, 30);
        // two cards tapped: short of their price
        string[] cards = UnityEngine.Object.FindObjectsOfType<UIShortcutCardBattleDrop>().Select(c => PathOf(c.transform)).ToArray();
        // the price label follows the taps: the first swap's price, then both
        string price = "Battle_Swap_Card_Container(Clone)/MainContainer/Goods_Price/Number label=\"";
        Click(cards[0]);
        Shows(price + first + "\"");
        Click(cards[1]);
        Shows(price + (first + second) + "\"");
        Click(SwapCommit);
        Shows(Prop.GetText(11328, first + second));
        // the second tapped again: one card swapped
        Click(cards[1]);
        Click(SwapCommit);
        // the server took the first card's price and pushed the coin left
        Until(() => PlayerData.Coin == second - 1);
        Assert.Equal(second - 1, Field("Coin"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FightStatusBringsAPlayerBackIntoHisFight()
    {
        Account a = LogIn("rex", 1);
        Server.Send(NetProtocol.Server.solo(1, 2, 0));
        NewFight();
        Next(BattleStep.Step.SWAPCARD);
        Server.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
        Next(BattleStep.Step.WAITPUT);

        // what a log-in finding the player in a fight asks (queryStatus 3)
        before = Battle.Instance.GetCurrentStep();
        Server.Send(NetProtocol.Server.queryFightStatus());
        Until(() => Battle.Instance.inFightRecover);
        Assert.Equal(2, Battle.Instance.FieldId);
        Assert.Equal(1, Battle.Instance.Round);
        Assert.Equal(a.Pid, Battle.Instance.ownInfo.Pid);
        Assert.True(Battle.Instance.swappedCard);
        NewFight();
        Assert.Equal(BattleStep.Step.WAITPUT, Battle.Instance.GetCurrentStep().step);
    }
}
