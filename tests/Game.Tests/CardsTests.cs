using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameConfig;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

// The card screens through the Player host with the server stand-in in this process: card sets,
// leader cards, card packs, recast and make equip; and the rules they rest on.
public class CardsTests : GameRun
{
    // A player past the first fight, named Tester, with that ingot, logged in at Home.
    void StartAtHome(string name, int ingot = 500)
    {
        base.StartAtHome(name, ("Name", "Tester"), ("Ingot", ingot));
    }

    void Enter(string button, string scene)
    {
        host.Execute("click " + button);
        Until(() => Application.loadedLevelName == scene, 30);
        host.Run(1);
    }

    // The n-th active object of that name among its siblings (shortcut lists repeat the prefab's name).
    static GameObject Nth(string path, int n)
    {
        Transform first = Host.Find(path).transform;
        return Enumerable.Range(0, first.parent.childCount).Select(i => first.parent.GetChild(i))
            .Where(t => t.name == first.name && t.gameObject.activeInHierarchy).ElementAt(n).gameObject;
    }

    // Typing into a box under "UI Root" (the typed command's PATH ends at the first space).
    void Type(string path, string text)
    {
        UICamera.Type(Host.Find(path), text);
        host.Run(host.SettleSeconds);
    }

    GameServer.CardStock Stock()
    {
        lock (server.Sync)
        {
            return server.StockOf(account);
        }
    }

    const string Book = "CardBookPanel/Content/ScrollView/PageGrid/Card_Book_Grid_Page(Clone)/Grid/";
    const string Recast = "UI Root/Card_Recast_Container(Clone)/MainContainer/AnchorCenter/";
    const string SetCard = "CardSetPanel/Content/DetailPanel/ScrollView/Grid/Card_Own_Small(Clone)";

    // A new account's stock with more copies of some cards, before its first start.
    void Owns(string name, params (int cid, int num)[] cards)
    {
        lock (server.Sync)
        {
            account = server.State.Create(name);
            foreach ((int cid, int num) in cards)
            {
                server.StockOf(account).Cards[cid] = num;
            }
        }
    }

    [Fact]
    public void NewSetGetsItsCountryNameTakesCardsDraggedFromTheBookAndIsSavedOnLeaving()
    {
        Owns("cs1", (101, 3));
        StartAtHome("cs1");
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        Shows("label=\"Wei Vanguard\"");

        // the second tile buys slot 2 at the next price
        int cost = DefineValue.CardSetCreateCost[1];
        host.Execute("click CardSetPanel/Content/ListPanel/Card_Set_Item(Clone)#2");
        Shows(Prop.GetText(10202, 2, cost));
        Commit("Expend_Box");
        Shows("input=\"" + Prop.GetText(10230) + "\"");
        Assert.Equal(500 - cost, Field("Ingot"));

        // Wei, the name left as it was: the country's default name
        host.Execute("click CardSetPanel/Content/CreatePanel/Card_Set_Create_Country(Clone)/Wei");
        host.Execute("click CardSetMain/mButtonTopLeft");
        Commit("Confirm_Box");
        string weiSet = Prop.GetText(10229, Prop.GetText(10014));
        Shows(Prop.GetText(10219, weiSet));

        // a Wei Footman dragged in from the card book: the set's new row shows its name, the book the
        // count left at once; dragged out again onto the book
        host.Execute("drag " + Book + "Card_01 CardSetPanel/Content/DetailPanel");
        Shows("label=\"" + Prop.GetText(10005, 1, PlayerData.CardSetMaxCardCost) + "\"");
        Shows(SetCard + "/Name label=\"Wei Footman\"");
        Shows(Book + "Card_01/Count label=\"2\"");
        host.Execute("drag " + SetCard + " CardBookPanel/Content");
        Shows("label=\"" + Prop.GetText(10005, 0, PlayerData.CardSetMaxCardCost) + "\"");
        Shows(Book + "Card_01/Count label=\"3\"");

        // two dragged in, a copy of the two dragged out
        host.Execute("drag " + Book + "Card_01 CardSetPanel/Content/DetailPanel");
        host.Execute("drag " + Book + "Card_01 CardSetPanel/Content/DetailPanel");
        Shows(SetCard + "/Count label=\"2\"");
        Shows(Book + "Card_01/Count label=\"1\"");
        host.Execute("drag " + SetCard + " CardBookPanel/Content");
        Shows("label=\"" + Prop.GetText(10005, 1, PlayerData.CardSetMaxCardCost) + "\"");
        Shows(SetCard + "/Count label=\"1\"");
        Shows(Book + "Card_01/Count label=\"2\"");
        Assert.Empty(EngineHost.Errors);

        // a name over 5 characters is refused
        host.Execute("type CardSetPanel/Content/DetailPanel/InputName Eliteguard");
        host.Execute("click CardSetPanel/Content/DetailPanel/BtnCommit");
        Shows(Prop.GetText(21023, 5));
        host.Execute("type CardSetPanel/Content/DetailPanel/InputName Elite");

        // leaving the editor asks, then saves what was built
        host.Execute("click CardSetMain/mButtonTopRight");
        Shows(Prop.GetText(10007, Prop.GetText(10109)));
        Commit("Confirm_Box");
        Shows(Prop.GetText(10220, "Elite"));
        Assert.Equal("Elite", Stock().CardSets[2].Name);
        Assert.Equal(1, Stock().CardSets[2].Country);
        Assert.Equal(new[] { 101 }, Stock().CardSets[2].Cards);

        // a later start lists it
        StartAtHome("cs1");
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        Shows("label=\"Elite\"");
    }

    [Fact]
    public void CardDraggedIntoAFullSetIsRefusedWithTheLevelOfTheNextCostLimit()
    {
        Owns("cs3", (101, 2), (103, 2));
        StartAtHome("cs3");
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        host.Execute("click CardSetPanel/Content/ListPanel/Card_Set_Item(Clone)");
        Shows("label=\"" + Prop.GetText(10005, 9, PlayerData.CardSetMaxCardCost) + "\"");

        // a Wei Rider (3) fills the 12, a Wei Footman (1) more is refused
        host.Execute("drag " + Book + "Card_03 CardSetPanel/Content/DetailPanel");
        Shows("label=\"" + Prop.GetText(10005, 12, PlayerData.CardSetMaxCardCost) + "\"");
        host.Execute("drag " + Book + "Card_01 CardSetPanel/Content/DetailPanel");
        Shows(Prop.GetText(10226, PlayerData.NextCardSetCostLevel));
        Shows("label=\"" + Prop.GetText(10005, 12, PlayerData.CardSetMaxCardCost) + "\"");
    }

    [Fact]
    public void DeletedSetIsAskedFirstAndEmptiesItsSlot()
    {
        StartAtHome("cs2");
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        Shows("label=\"Wei Vanguard\"");
        // the card book opens on its Shu tab (the starter cards); the top-right button folds it
        Shows(Book + "Card_01/Name label=\"Shu Footman\"");
        host.Execute("click CardSetMain/mButtonTopRight");
        Assert.Empty(EngineHost.Errors);
        host.Execute("click CardSetPanel/Content/ListPanel/Card_Set_Item(Clone)/BtnDelete");
        Shows(Prop.GetText(10201));
        Commit("Confirm_Box");
        Shows(Prop.GetText(10221, "Wei Vanguard"));
        Until(() => Stock().CardSets[1].Country == 0);
        Assert.Empty(Stock().CardSets[1].Cards);
        Assert.Equal(string.Empty, Stock().CardSets[1].Name);
    }

    [Fact]
    public void CardComposedAndDecomposedInTheRecastWindowAndTheLastCopyOnShowRefused()
    {
        base.StartAtHome("rc1", ("Name", "Tester"), ("Coin", 1000), ("ShowCard", "[102]"));
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        host.Execute("click CardBookPanel/ToggleCountry/Toggle2");
        host.Execute("click " + Book + "Card_01");
        Shows("label=\"Wei Footman\"");
        CardData footman = Prop.propCard.Get(101);
        Shows("label=\"-" + footman.compose + "\"");

        // composed for soul and coin: the server adds the card
        host.Execute("click " + Recast + "Controller/RecastPanel/Compose");
        Until(() => Stock().Num(101) == 2);
        Assert.Equal(GameServer.StarterSoul - footman.compose, Field("Soul"));
        Assert.Equal(1000 - footman.composeCostCoin, Field("Coin"));
        Shows("label=\"" + (GameServer.StarterSoul - footman.compose) + "\"");

        // decomposed for soul at its coin price
        host.Execute("click " + Recast + "Controller/RecastPanel/Decompose");
        Until(() => Stock().Num(101) == 1);
        Assert.Equal(GameServer.StarterSoul - footman.compose + footman.decompose, Field("Soul"));
        Assert.Equal(1000 - footman.composeCostCoin - footman.decomposeCostCoin, Field("Coin"));

        // the next card, the Wei Archer, is the only copy and on show
        host.Execute("click " + Recast + "ShowCardPanel/ArrowRight");
        Shows("label=\"Wei Archer\"");
        host.Execute("click " + Recast + "Controller/RecastPanel/Decompose");
        Shows(Prop.GetText(10212));
        Assert.Equal(1, Stock().Num(102));

        // a tap on its background closes it; on a second visit it opens again
        host.Execute("click UI Root/Card_Recast_Container(Clone)/bluredBg");
        Until(() => !EngineHost.AllObjects.Any(o => o.name == "Card_Recast_Container(Clone)"));
        host.Execute("click CardSetMain/mButtonTopLeft");
        Until(() => Application.loadedLevelName == "Home", 30);
        host.Run(1);
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        host.Execute("click CardBookPanel/ToggleCountry/Toggle2");
        host.Execute("click " + Book + "Card_02");
        Shows(Recast + "ShowCardPanel/ScrollView/PageGrid/Card_Own_Detail(Clone)/NameHero label=\"Wei Archer\"");
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SlotAndLeaderCardShortOfIngotAskForRechargeAndSendNothing()
    {
        StartAtHome("cs3", 10);
        Enter("MainContainer/BottomContainer/ButtonCardSet", "CardSet");
        Shows("label=\"Wei Vanguard\"");
        Click(Nth("CardSetPanel/Content/ListPanel/Card_Set_Item(Clone)", 1));
        Shows(Prop.GetText(13301, DefineValue.CardSetCreateCost[1]));
        Assert.Single(Stock().CardSets);

        host.Execute("click CardSetMain/mButtonTopLeft");
        Until(() => Application.loadedLevelName == "Home", 30);
        host.Run(1);
        Enter("MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard");
        host.Execute("click LeaderCardMain/ToggleTable/BtnCreate");
        Shows(Prop.GetText(10301, DefineValue.LeaderCardCreateCost[1]));
        Assert.Null(Host.Find("UI Root/Input_Expend_Box(Clone)"));
        Assert.Single(Stock().LeaderCards);
        Assert.Equal(10, account.Int("Ingot"));
    }

    [Fact]
    public void EquipAndSupportCardsMadeFromIronAndFragmentsArriveByAddCardWithSkillAndIronRefusals()
    {
        base.StartAtHome("me1", ("Name", "Tester"), ("Iron", 70));
        host.Execute("click MainContainer/FloatContainer/ButtonEquip");
        host.Execute("click UI Root/Make_Equip_Select_Type(Clone)/MainContainer/BtnEquip");
        Shows("label=\"70\"");

        // the equip skill's next level for 50 iron, asked first
        int learn = Prop.propAnyTime.Get(1).UpgradeSkillEquip;
        host.Execute("click " + MakePanel + "Skill/ButtonLearn");
        Commit("Expend_Box");
        Shows(Prop.GetText(10712, learn, 2));
        Assert.Equal(1, Field("SkillEquip"));
        Assert.Equal(70 - learn, Field("Iron"));

        // the War Horse (skill 1) is in the list now, but its 50 iron are short
        PickCard(110);
        host.Execute("click " + MakePanel + "ButtonConfirm");
        Shows(Prop.GetText(10702));
        Assert.Equal(0, Stock().Num(110));

        // the Iron Spear for its 20 iron arrives by addCard
        PickCard(109);
        host.Execute("click " + MakePanel + "ButtonConfirm");
        Shows(Prop.GetText(10714, 20, Prop.propCard.Get(109).ColoredName));
        Assert.Equal(2, Stock().Num(109));
        Assert.Equal(0, Field("Iron"));
        Assert.Equal(0, PlayerData.Iron);

        // the skill's next level with no iron left
        host.Execute("click " + MakePanel + "Skill/ButtonLearn");
        Commit("Expend_Box");
        Shows(Prop.GetText(10707));
        Assert.Equal(1, Field("SkillEquip"));

        // the make panel and the kind to make close by their buttons; a support card from fragments
        host.Execute("click " + MakePanel + "BtnClose");
        host.Execute("click UI Root/Make_Equip_Select_Type(Clone)/MainContainer/BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<MakeEquipPanel>() == null && UnityEngine.Object.FindObjectOfType<MakeEquipSelectTypeContainer>() == null);
        host.Execute("click MainContainer/FloatContainer/ButtonEquip");
        host.Execute("click UI Root/Make_Equip_Select_Type(Clone)/MainContainer/BtnSupport");
        PickCard(107);
        host.Execute("click " + MakePanel + "ButtonConfirm");
        Shows(Prop.GetText(10713, 10, Prop.propCard.Get(107).ColoredName));
        Assert.Equal(2, Stock().Num(107));
        Assert.Equal(GameServer.StarterFragment - 10, PlayerData.Fragment);
    }

    [Fact]
    public void PackDraggedOntoTheWorkPlaceIsOpenedByTheServerAndItsCardsAreDealt()
    {
        StartAtHome("bag0");
        Enter("MainContainer/BottomContainer/ButtonBag", "Bag");
        Shows("label=\"Wei Pack x2\"");
        Dictionary<int, int> before = new Dictionary<int, int>(Stock().Cards);

        // the bag's opening readies the packs; a Wei pack dropped in the work place's hole
        host.Run(1);
        host.Execute("drag BagMain/AnchorCenter/ListPanel/Grid/CardBag_1 BagMain/AnchorCenter/WorkPlace/Hole");
        Shows("label=\"Wei Pack x1\"");
        Assert.Equal(1, Stock().Items[1]);

        // five cards of Wei rolled by the server, dealt to the five places
        RolledCards rolled = null;
        Until(() => (rolled = UnityEngine.Object.FindObjectOfType<RolledCards>()) != null && rolled.IsDataReady());
        int[] got = Stock().Cards.SelectMany(c => Enumerable.Repeat(c.Key, c.Value - before.GetValueOrDefault(c.Key))).ToArray();
        Assert.Equal(Prop.propItem.Get(1).Total, got.Length);
        Assert.All(got, c => Assert.Equal(1, Prop.propCard.Get(c).Args.Country));
        Until(() => Host.Show().Split('\n').Count(line => line.StartsWith("RolledCards/ItemPrefab(Clone)") && line.EndsWith("/Card")) == 5);

        // each card's front face shows it; the flip-all button turns the five face up
        string[] faces = Host.Show().Split('\n').Where(line => line.StartsWith("RolledCards/ItemPrefab(Clone)"))
            .Select(line => Regex.Match(line, "/Card/FrontFace/Name(Hero)? label=\"(.*)\"").Groups[2].Value).Where(name => name.Length > 0).ToArray();
        Assert.Equal(got.Select(c => Prop.propCard.Get(c).Name).OrderBy(n => n), faces.OrderBy(n => n));
        Until(() => Host.Find("CardStage/BtnOneClick") != null);
        Click("CardStage/BtnOneClick");
        Until(() => rolled.GetComponentsInChildren<UIDoubleFace>().Count(f => f.IsFrontFace) == 5);

        // on to the card book, which has the new cards at once
        Until(() => Host.Find("CardStage/Buttons/BtnCardSet") != null);
        Enter("CardStage/Buttons/BtnCardSet", "CardSet");
        Click("CardBookPanel/ToggleCountry/Toggle2");
        string[] book = Host.Show().Split('\n');
        foreach (int cid in got.Distinct())
        {
            string row = book.First(line => line.StartsWith(Book) && line.EndsWith("/Name label=\"" + Prop.propCard.Get(cid).Name + "\""));
            Assert.Contains(row.Replace("/Name label=\"" + Prop.propCard.Get(cid).Name, "/Count label=\"" + Stock().Num(cid)), book);
        }
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OneClickOpensAllPacksAfterAskingAndTheExtraCopiesOfAPickedColourAreDecomposed()
    {
        const string Decompose = "UI Root/Card_One_Click_Select_Container(Clone)/MainContainer/AnchorCenter/";
        Owns("bag1", (102, 5), (103, 5), (107, 4));
        base.StartAtHome("bag1", ("Name", "Tester"), ("Coin", 1000));
        Enter("MainContainer/BottomContainer/ButtonBag", "Bag");
        Shows("label=\"Wei Pack x2\"");
        int cards = Stock().Cards.Values.Sum();

        // three packs: asked first, then all opened by the server (5 cards each, by addCard)
        host.Execute("click BagMain/AnchorCenter/ListPanel/BtnOneClick");
        Shows(Prop.GetText(10207));
        Commit("Confirm_Box");
        Until(() => ExtendBagMgr.Instance.Data.Values.Sum(b => b.Num) == 0);
        Assert.Equal(cards + 15, Stock().Cards.Values.Sum());
        Assert.All(Stock().Items.Values, n => Assert.Equal(0, n));
        Until(() => OpenedCardMgr.Instance.Data.Values.Sum(c => c.Num) == cards + 15);

        // from the result, the one-click decompose: per colour, the copies above the count a set may
        // hold (green Wei Archers and Banners, blue Wei Riders, and what the packs gave)
        host.Execute("click UI Root/Bag_One_Click_Container(Clone)/MainContainer/AnchorCenter/BtnOpera");
        var extra = Stock().Cards.Select(c => (card: Prop.propCard.Get(c.Key), num: c.Value - Prop.propCard.Get(c.Key).Count))
            .Where(c => c.num > 0 && c.card.Args.Color is 2 or 3).ToArray();
        int Sum(int color, Func<CardData, int> each) => extra.Where(c => c.card.Args.Color == color).Sum(c => c.num * each(c.card));
        Shows(Decompose + "Grid1/Color2 label=\"" + Sum(2, d => d.decompose) + "\"");
        Shows(Decompose + "Grid1/Color3 label=\"" + Sum(3, d => d.decompose) + "\"");
        host.Execute("click " + Decompose + "Grid2/Color2");
        host.Execute("click " + Decompose + "Grid2/Color3");
        int coin = Sum(2, d => d.decomposeCostCoin) + Sum(3, d => d.decomposeCostCoin);
        Shows(Decompose + "CoinCost/Number label=\"" + coin + "\"");
        host.Execute("click " + Decompose + "BtnOpera");
        Shows(Prop.GetText(10206));
        Commit("Expend_Box");
        Until(() => extra.All(c => Stock().Num(c.card.Id) == c.card.Count));
        Assert.Equal(GameServer.StarterSoul + Sum(2, d => d.decompose) + Sum(3, d => d.decompose), Field("Soul"));
        Assert.Equal(1000 - coin, Field("Coin"));

        // a tap on its background closes it
        host.Execute("click UI Root/Card_One_Click_Select_Container(Clone)/bluredBg");
        Until(() => !EngineHost.AllObjects.Any(o => o.name == "Card_One_Click_Select_Container(Clone)"));
    }

    [Fact]
    public void OneClickResultClosesByATapOnItsBackground()
    {
        StartAtHome("bag4");
        Enter("MainContainer/BottomContainer/ButtonBag", "Bag");
        host.Execute("click BagMain/AnchorCenter/ListPanel/BtnOneClick");
        Commit("Confirm_Box");
        Until(() => Host.Find("UI Root/Bag_One_Click_Container(Clone)/bluredBg") != null);
        host.Execute("click UI Root/Bag_One_Click_Container(Clone)/bluredBg");
        Until(() => !EngineHost.AllObjects.Any(o => o.name == "Bag_One_Click_Container(Clone)"));
        Assert.True(Host.Find("BagMain/AnchorCenter/ListPanel/BtnOneClick").GetComponent<UIButton>().isEnabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OneClickWithASinglePackOpensItOnTheWorkPlace()
    {
        lock (server.Sync)
        {
            account = server.State.Create("bag3");
            server.StockOf(account).Items.Clear();
            server.StockOf(account).Items[1] = 1;
        }
        StartAtHome("bag3");
        Enter("MainContainer/BottomContainer/ButtonBag", "Bag");
        Shows("label=\"Wei Pack x1\"");
        host.Run(1);
        int cards = Stock().Cards.Values.Sum();
        host.Execute("click BagMain/AnchorCenter/ListPanel/BtnOneClick");
        Until(() => Stock().Items[1] == 0);
        Assert.Equal(cards + Prop.propItem.Get(1).Total, Stock().Cards.Values.Sum());
        RolledCards rolled = null;
        Until(() => (rolled = UnityEngine.Object.FindObjectOfType<RolledCards>()) != null && rolled.IsDataReady());
    }

    [Fact]
    public void OneClickWithNoPacksSaysSo()
    {
        lock (server.Sync)
        {
            account = server.State.Create("bag2");
            server.StockOf(account).Items.Clear();
        }
        StartAtHome("bag2");
        Enter("MainContainer/BottomContainer/ButtonBag", "Bag");
        host.Execute("click BagMain/AnchorCenter/ListPanel/BtnOneClick");
        Shows(Prop.GetText(10215));
    }

    [Fact]
    public void NewLeaderCardCostsTheNextPriceAndJoinsTheListAndAGeniusResetIsAskedFirst()
    {
        StartAtHome("lc1");
        Enter("MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard");
        Shows("label=\"Tester\"");

        host.Execute("click LeaderCardMain/ToggleTable/BtnCreate");
        int cost = DefineValue.LeaderCardCreateCost[1];
        Shows("label=\"" + cost + "\"");
        Type("UI Root/Input_Expend_Box(Clone)/MainContainer/Input", "Bob");
        Click(Host.Find("UI Root/Input_Expend_Box(Clone)/MainContainer/BtnCommit"));

        Shows(Prop.GetText(10305, cost, "Bob"));
        Shows("label=\"Bob\"");
        Assert.Equal(new[] { "Tester", "Bob" }, Stock().LeaderCards.Values.Select(c => c.Name));
        Assert.Equal(500 - cost, account.Int("Ingot"));
        Assert.Equal(500 - cost, PlayerData.Ingot);

        // the first card's genius: with only the base node no reset is offered; Vigor I raises its hp and
        // shows its skills, and a reset, asked first, brings them back to the base node, told by 10323
        const string Hp = "LeaderCardMain/MainContainer/Info/Description/Hp label=";
        const string Skill = "LeaderCardMain/MainContainer/Info/Description/Skill label=";
        int hp = Prop.propCard.Get(GameServer.LeaderCardBase).Args.Hp;
        host.Execute("click LeaderCardMain/ToggleTable/Leader_Card_Toggle(Clone)");
        Shows(Hp + "\"" + hp + "\"");
        Assert.DoesNotContain(Skill, Host.Show());
        host.Execute("click LeaderCardMain/MainContainer/Point/ButtonReset");
        Assert.DoesNotContain("Confirm_Box", Host.Show());
        TapGenius("Column1/Node1", "Leader_Card_Genius_Container");
        Shows(Hp + "\"" + (hp + Prop.propGenius.Get(101).Args.Hp) + "\"");
        Shows(Skill);
        host.Execute("click LeaderCardMain/MainContainer/Point/ButtonReset");
        Shows(Prop.GetText(10322));
        Click(Host.Find("UI Root/Confirm_Box(Clone)/MainContainer/BtnCommit"));
        Shows(Prop.GetText(10323, "Tester"));
        Until(() => PlayerData.ResetXcardCount == 1);
        Shows(Hp + "\"" + hp + "\"");
        Assert.Equal(1, account.Int("ResetXcardCount"));
        Assert.Equal(new[] { 1 }, Stock().LeaderCards[1].Genius);
        Assert.Empty(EngineHost.Errors);
    }

    const string Tree = "LeaderCardMain/MainContainer/GeniusTree/ScrollView/";

    // A tap on a genius node of the tree (a node to learn opens the genius box, a learned one with a
    // next level the level-up box), then the box's button.
    void TapGenius(string node, string box)
    {
        host.Execute("click " + Tree + node + "/Leader_Card_Genius");
        Commit(box);
    }

    [Fact]
    public void GeniusIsLearnedWithSkillPointsNotOnTheOtherBranchAndShortPointsAreBought()
    {
        StartAtHome("lc2");
        Enter("MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard");
        host.Execute("click LeaderCardMain/ToggleTable/Leader_Card_Toggle(Clone)");
        GeniusData vigor = Prop.propGenius.Get(101), assault = Prop.propGenius.Get(201), assault2 = Prop.propGenius.Get(202);

        // Vigor I on the base node, then Assault I on it, with the player's skill points
        TapGenius("Column1/Node1", "Leader_Card_Genius_Container");
        Shows(Prop.GetText(10316, vigor.Cost, vigor.Name));
        TapGenius("Column2/Node1", "Leader_Card_Genius_Container");
        Shows(Prop.GetText(10316, assault.Cost, assault.Name));
        Assert.Equal(new[] { 1, 101, 201 }, Stock().LeaderCards[1].Genius);
        Assert.Equal(GameServer.StarterSkillPoint - vigor.Cost - assault.Cost, PlayerData.SkillPoint);
        // the learned node shows its level once its flash is over
        Shows("Column2/Node1/Leader_Card_Genius/Level label=\"" + assault.Level + "\"");

        // Bulwark I is the other branch
        TapGenius("Column2/Node2", "Leader_Card_Genius_Container");
        Shows(Prop.GetText(10313, assault.Name));
        host.Execute("click UI Root/Leader_Card_Genius_Container(Clone)/MainContainer/BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<LeaderCardGeniusContainer>() == null);

        // the level-up box of Assault I closes by its button
        host.Execute("click " + Tree + "Column2/Node1/Leader_Card_Genius");
        host.Execute("click UI Root/Leader_Card_Genius_LevelUp(Clone)/MainContainer/BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<LeaderCardGeniusLevelUp>() == null);

        // Assault II needs more skill points than are left: bought for ingot first
        int need = assault2.Cost - PlayerData.SkillPoint;
        TapGenius("Column2/Node1", "Leader_Card_Genius_LevelUp");
        Shows(Prop.GetText(10318, need, need * GameServer.SkillPointIngot));
        Commit("Expend_Box");
        Shows(Prop.GetText(10316, assault2.Cost, assault2.Name));
        Shows(Prop.GetText(10307, need * GameServer.SkillPointIngot, need));
        Assert.Equal(new[] { 1, 101, 202 }, Stock().LeaderCards[1].Genius);
        Assert.Equal(500 - need * GameServer.SkillPointIngot, account.Int("Ingot"));
        Assert.Equal(0, PlayerData.SkillPoint);

        // the skill point purse buys ten for their price
        host.Execute("click OwnSkillPoint/Icon");
        Shows(Prop.GetText(10306, 10 * GameServer.SkillPointIngot, 10));
        Commit("Expend_Box");
        Until(() => PlayerData.SkillPoint == 10);
        Assert.Equal(500 - (need + 10) * GameServer.SkillPointIngot, account.Int("Ingot"));
    }

    [Fact]
    public void LeaderCardRenamedAndItsIconChangedAndANameOver4CharactersRefused()
    {
        const string Info = "UI Root/Leader_Card_Info_Container(Clone)/MainContainer/";
        StartAtHome("lc4");
        Enter("MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard");
        // a new player's card is selected on entry (no tap on it); its preview closes by a tap on its background
        host.Execute("click LeaderCardMain/MainContainer/Info/ButtonPreview");
        Shows("Card_Display(Clone)/MainContainer/Card_Detail/NameHero label=\"Tester\"");
        host.Execute("click UI Root/Card_Display(Clone)/bluredBg");
        Until(() => UnityEngine.Object.FindObjectOfType<CardDisplay>() == null);
        host.Execute("click LeaderCardMain/MainContainer/Info/Panel/Leader_Card");
        Shows("input=\"Tester\"");

        host.Execute("type " + Info + "Name/Input Robert");
        host.Execute("click " + Info + "BtnCommit");
        Shows(Prop.GetText(21023, 4));
        Assert.Equal("Tester", Stock().LeaderCards[1].Name);
        // the box closes by its button; opened again
        host.Execute("click " + Info + "BtnClose");
        Until(() => UnityEngine.Object.FindObjectOfType<LeaderCardInfoContainer>() == null);
        host.Execute("click LeaderCardMain/MainContainer/Info/Panel/Leader_Card");

        host.Execute("type " + Info + "Name/Input Rob");
        host.Execute("click " + Info + "Icon/Grid/Icon2");
        host.Execute("click " + Info + "BtnCommit");
        Until(() => Stock().LeaderCards[1].Name == "Rob" && Stock().LeaderCards[1].Icon == 1);
        Shows("LeaderCardMain/MainContainer/Info/Panel/Leader_Card/Name label=\"Rob\"");

        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LeaderCardModeChangedByTappingAnotherModeInTheModeWindow()
    {
        const string Modes = "UI Root/Leader_Card_Select_Mode(Clone)/MainContainer/Grid/";
        StartAtHome("lc5");
        Enter("MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard");
        host.Execute("click LeaderCardMain/ToggleTable/Leader_Card_Toggle(Clone)");
        host.Execute("click LeaderCardMain/MainContainer/Info/Mode/Result");
        host.Run(1);
        // a tap on the card's own mode closes the window; opened again
        host.Execute("click " + Modes + "Mode" + Stock().LeaderCards[1].Mode);
        Until(() => !EngineHost.AllObjects.Any(o => o.name == "Leader_Card_Select_Mode(Clone)"));
        host.Execute("click LeaderCardMain/MainContainer/Info/Mode/Result");
        host.Run(1);
        // the mode whose icon is the sword (another than the card's) is named so
        int mode = int.Parse(Regex.Match(Host.Show(), Regex.Escape(Modes) + "Mode(\\d) .*sprite=corp_sword_").Groups[1].Value);
        Assert.NotEqual(mode, Stock().LeaderCards[1].Mode);
        host.Execute("click " + Modes + "Mode" + mode);

        Shows(Prop.GetText(10331, "Swordman"));
        Assert.Equal(mode, Stock().LeaderCards[1].Mode);
        Assert.Equal(mode, LeaderCardMgr.Instance.GetCardById(1).Mode);
        // the window closes
        Until(() => !EngineHost.AllObjects.Any(o => o.name == "Leader_Card_Select_Mode(Clone)"));
    }

    [Fact]
    public void GeniusWhosePrerequisiteIsNotLearnedNamesIt()
    {
        StartAtHome("lc3");
        Enter("MainContainer/BottomContainer/ButtonLeaderCard", "LeaderCard");
        host.Execute("click LeaderCardMain/ToggleTable/Leader_Card_Toggle(Clone)");
        TapGenius("Column2/Node1", "Leader_Card_Genius_Container");
        Shows(Prop.GetText(10311, Prop.propGenius.Get(101).Name));
        Assert.Equal(new[] { 1 }, Stock().LeaderCards[1].Genius);
    }

    // Cards owned, as getAllOpenedCards gives them, and a Wei card set holding those cards.
    static CardSet WeiSet(string owned, params int[] cards)
    {
        if (Prop.propCard == null || Prop.propCard.Get(101) == null)
        {
            LuaDataLoader.Load();
        }
        EngineHost.Reset();
        PlayerData.Level = 1;
        OpenedCardMgr.Instance.Init();
        OpenedCardMgr.Instance.LoadAll(owned, 1);
        // as getAllCardSetList gives it
        return new CardSet(1) { Country = 1, Name = "Wei", Cards = cards };
    }

    [Fact]
    public void CardSetTakesCardsOnlyWithinCostOneRedCardAndEachCardsLimit()
    {
        string owned = "[{\"Cid\":101,\"Num\":5},{\"Cid\":104,\"Num\":1},{\"Cid\":105,\"Num\":2},{\"Cid\":106,\"Num\":2},{\"Cid\":201,\"Num\":1}]";

        // cost: 5 + 4 of the level's 12, a 5 more is too much; the next limit comes at a later level
        CardSet set = WeiSet(owned, 105, 104);
        Assert.True(set.CanAddCardById(101));
        Assert.False(set.CanAddCardById(105));
        Assert.Contains(Prop.GetText(10226, PlayerData.NextCardSetCostLevel), Host.Show());
        Assert.True(PlayerData.NextCardSetCostLevel > 1);

        // a second red card
        set = WeiSet(owned, 106);
        Assert.False(set.CanAddCardById(106));
        Assert.Contains(Prop.GetText(10208), Host.Show());

        // at most propCard count (4) of a card, no more than owned, none of another country
        set = WeiSet(owned, 101, 101, 101, 101);
        Assert.False(set.CanAddCardById(101));
        Assert.False(WeiSet(owned, 104).CanAddCardById(104));
        Assert.False(WeiSet(owned).CanAddCardById(201));
        Assert.True(WeiSet(owned, 101, 101, 101).CanAddCardById(101));
    }
}
