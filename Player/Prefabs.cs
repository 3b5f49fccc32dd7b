using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    // The host's prefab data: the widget events that the missing prefabs wired to a script's method
    // in the editor (no code sets them). Each entry: script type, child path under the script's
    // object, event (click: UIButton.onClick, change: UIToggle/UISlider/UIInput.onChange,
    // submit: UIInput.onSubmit; group: the UIToggle's radio group, its number in the last column;
    // finished: ProgressRoll.onFinished; checks: MyCheckBoxMgr.onChange; counter: UISlider.onChange to
    // a method of the UILabelCounter under it; blur: UIBluredBackground.click, a tap on the window's
    // background),
    // method of the script.
    public static class Prefabs
    {
        public static readonly string[][] Wiring =
        {
            new[] { "NotifyBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            new[] { "ConfirmBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            new[] { "ConfirmBox", "MainContainer/BtnCancel", "click", "BtnCancelClick" },
            // the league search's result box (a NotifyBox)
            new[] { "SearchResultBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            // the friend request box (agree / refuse)
            new[] { "ConfirmFriendBox", "MainContainer/BtnCommit", "click", "BtnCommitClick" },
            new[] { "ConfirmFriendBox", "MainContainer/BtnCancel", "click", "BtnCancelClick" },
            // the friend challenge window's close button
            new[] { "FriendChallengeContainer", "MainContainer/BtnClose", "click", "Hide" },
            // the League screen's own rooms window's close button
            new[] { "LeagueOwnContainer", "MainContainer/BtnClose", "click", "Hide" },
            // the chat window's message list had its vertical scroll bar (scrollbar: scroll view, bar)
            new[] { "ChatContainer", "MainContainer/ScrollView", "scrollbar", "MainContainer/ScrollBar" },
            // the card book's country tabs and its "show all" check box
            new[] { "CardBookPanel", "ToggleCountry/Toggle1", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle2", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle3", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle4", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "ToggleCountry/Toggle5", "toggle", "OnToggleCountryChange" },
            new[] { "CardBookPanel", "CardSetPanel/CheckBox/ShowAll", "toggle", "OnToggleShowAll" },
            // the one-click decompose window: a change of the colours picked recounts coin and soul
            new[] { "CardOneClickSelectContainer", "MainContainer/AnchorCenter/Grid2", "checks", "UpdateDesc" },
            // a tap on the leader card's portrait opens its name and icon window
            new[] { "LeaderCardMain", "MainContainer/Info/Panel/Leader_Card", "click", "OpenInfoPanel" },
            // the recast panel's compose and decompose buttons
            new[] { "CardRecastContainer", "MainContainer/AnchorCenter/Controller/RecastPanel/Compose", "click", "ComposeCard" },
            new[] { "CardRecastContainer", "MainContainer/AnchorCenter/Controller/RecastPanel/Decompose", "click", "DecomposeCard" },
            // the recast, one-click decompose and one-click open windows close by a tap on their background
            new[] { "CardRecastContainer", "", "blur", "Hide" },
            new[] { "CardOneClickSelectContainer", "", "blur", "Hide" },
            new[] { "BagOneClickContainer", "", "blur", "Hide" },
            // the PVE map's stage reward window likewise
            new[] { "PVEStageReward", "", "blur", "Hide" },
            // the Home screen's train button (beside the mode buttons) opens Train
            new[] { "MainContainer", "MiddleContainer/ButtonTrain", "click", "onButtonTrainSetClick" },
            // the Home screen's system menu and its setting panel
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonSetting", "click", "onButtonSettingClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonRule", "click", "onButtonRuleClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonNotice", "click", "onButtonNoticeClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonEmail", "click", "onButtonEmailClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonAccount", "click", "onButtonAccountClick" },
            new[] { "SystemPanel", "MainContainer/Menu/Grid/ButtonPackage", "click", "onButtonPackageClick" },
            new[] { "SettingPanel", "MainPanel/Music/Slider", "slider", "OnMusicVolumeChange" },
            // the mine panels' radio toggles (group: the toggle group the code asks for) and what
            // a change runs: gold or iron (16), hours (17), a mine's speed-up (18), all mines' (19)
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_1", "group", "16" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_2", "group", "16" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_1", "group", "17" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_2", "group", "17" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_3", "group", "17" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_1", "toggle", "ToggleChangeTimeWithMineMode" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_2", "toggle", "ToggleChangeTimeWithMineMode" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_1", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TypeArea/Grid/Type_2", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_1", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_2", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractTreasurePanel", "MainContainer/TimeArea/Grid/Time_3", "toggle", "ToggleMineModeChange" },
            new[] { "ExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_1", "group", "18" },
            new[] { "ExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_2", "group", "18" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_1", "group", "19" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_2", "group", "19" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_1", "toggle", "OnToggleChange" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/TypeArea/Grid/Type_2", "toggle", "OnToggleChange" },
            // the fame hall request's place: coin (Type_1) or ingot (Type_2), one of the group
            new[] { "FameRequestPanel", "MainContainer/TypeArea/Type_1", "group", "20" },
            new[] { "FameRequestPanel", "MainContainer/TypeArea/Type_2", "group", "20" },
            // a friend's check box in the race invite list
            new[] { "RaceFriendItem", "Check", "toggle", "ToggleCheckChange" },
            // the shop result: a tap on its background ends it (and the recharge result's salesman talks again)
            new[] { "ShopResultContainer", "Background", "click", "OnClickBackGround" },
            new[] { "ShopResultContainer", "Background", "click", "Hide" },
            // the rule window's and the limited gift window's close buttons
            new[] { "BattleRuleContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "LimitGiftContainer", "MainContainer/BtnClose", "click", "Hide" },
            // the lottery result: a tap on its background closes it; the buy coin box and the make-card
            // panel: their close buttons; the make-card panel's piece count shows its progress slider
            new[] { "ProfitterTreasureResult", "Background", "click", "Hide" },
            new[] { "AchieveCoinContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "ProfitterMakeCardContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "ProfitterMakeCardContainer", "MainContainer/Progress", "counter", "UpdateView" },
            // the online gift box closes by its button, as the buy coin box (its OK button is greyed once taken)
            new[] { "OnlineRewardClone", "MainContainer/BtnClose", "click", "Hide" },
            // the recruit and achievement rows' progress bars show their count likewise
            new[] { "RecruitItem", "progress", "counter", "UpdateView" },
            new[] { "AchievementItem", "progress", "counter", "UpdateView" },
            // so do the general activity panel's, the "View all" achievement rows' and the profile's collection progress
            new[] { "GeneralActivityContainer", "MainContainer/Progress", "counter", "UpdateView" },
            new[] { "UIShortcutAchievement", "Progress", "counter", "UpdateView" },
            new[] { "CharacterInfoPanel", "ScaleContainer/MainContainer/MessageShowArea/CollectArea/Progress", "counter", "UpdateView" },
            // the recruit window's reward list's close button
            new[] { "AchievementListContainer", "MainContainer/BtnClose", "click", "Hide" },
            // the barrage setup panel closes by a tap on its background (a sent barrage hides it too)
            new[] { "BarrageSetupPanel", "Background", "click", "Hide" },
            // a stage icon of the PVE map is tapped on its frame
            new[] { "PVELevelIcon", "Frame", "click", "OnLevelIconClick" },
            // a card of the battle's drop window: its drop button's toggle tells the card (and its window);
            // of the swap window: the card's own toggle (the price of the cards to swap follows the taps)
            new[] { "UIShortcutCardBattleDrop", "BtnDrop", "toggle", "OnToggleChange" },
            new[] { "UIShortcutCardBattleDrop", "", "toggle", "OnToggleChange" },
            // the level title's experience bar tells the title when it has rolled (finished: ProgressRoll.onFinished)
            new[] { "LevelTitle", "", "finished", "OnFinishTween" },
            // and its Point label counts with the bar (counter: the bar's slider to the label's counter)
            new[] { "LevelTitle", "", "counter", "UpdateView" },
            // the Loader's account label: a tap on its switch sprite signs in with another account
            new[] { "LoaderMain", "AnchorBottom/LoginAccount/Sprite", "click", "ChangeLoginAccount" },
            // the recruit window's close button
            new[] { "RecruitMain", "MainContainer/BtnClose", "click", "Hide" },
            // the task, mail and achievement windows' close buttons
            new[] { "RoutineContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "EmailContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "AchievementMain", "MainContainer/BtnClose", "click", "Hide" },
            // the profile, chat, rank list and setting panels' close buttons
            new[] { "CharacterInfoPanel", "ScaleContainer/MainContainer/BtnClose", "click", "Hide" },
            new[] { "ChatContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "RankListContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "SettingPanel", "MainPanel/BtnClose", "click", "Hide" },
            // the profile's card collection window's close button
            new[] { "CardCollectContainer", "MainContainer/BtnClose", "click", "Hide" },
            // its colour rows 2-8 show their counts by their progress sliders' labels
            new[] { "CardCollectContainer", "MainContainer/Grid/Color2", "counter", "UpdateView" },
            new[] { "CardCollectContainer", "MainContainer/Grid/Color3", "counter", "UpdateView" },
            new[] { "CardCollectContainer", "MainContainer/Grid/Color4", "counter", "UpdateView" },
            new[] { "CardCollectContainer", "MainContainer/Grid/Color5", "counter", "UpdateView" },
            new[] { "CardCollectContainer", "MainContainer/Grid/Color6", "counter", "UpdateView" },
            new[] { "CardCollectContainer", "MainContainer/Grid/Color7", "counter", "UpdateView" },
            new[] { "CardCollectContainer", "MainContainer/Grid/Color8", "counter", "UpdateView" },
            // the make-card windows: the kind to make and the make panel close by their buttons, the list
            // of cards to make by a tap on its background (as a pick taps it: SelectShowCard)
            new[] { "MakeEquipSelectTypeContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "MakeEquipPanel", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "MakeEquipSelectContainer", "", "blur", "Hide" },
            // the contest's black card shop by its button; the arena's treasure box by a tap on its
            // background (which the box's opening turns off)
            new[] { "BlackCardGoodsContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "TreasureBoxPanel", "", "blur", "Hide" },
            // the card set and leader card pickers and the leader card's mode window: a tap on their
            // background (as a pick, or a tap on the mode the card has, taps it)
            new[] { "CardSetSelectContainer", "", "blur", "Hide" },
            new[] { "LeaderCardSelectContainer", "", "blur", "Hide" },
            new[] { "LeaderCardSelectMode", "", "blur", "Hide" },
            // the leader card's genius, genius level-up and name boxes
            new[] { "LeaderCardGeniusContainer", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "LeaderCardGeniusLevelUp", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "LeaderCardInfoContainer", "MainContainer/BtnClose", "click", "Hide" },
            // the mine's panels' close buttons
            new[] { "ExtractTreasurePanel", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "TreasureShowPanel", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "ExtractSpeedUpPanel", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "OneKeyExtractSpeedUpPanel", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "GrabTreasurePanel", "MainContainer/BtnClose", "click", "Hide" },
            new[] { "DefenseRecordPanel", "MainContainer/BtnClose", "click", "Hide" },
            // the rank list's ladder tab: a change shows the ladder as it turns on, the new players' as it turns off
            new[] { "RankListContainer", "MainContainer/Toggles/Ladder", "toggle", "OnToggelState" },
            // the activity list and its panels darken the screen behind them; a tap there closes them
            new[] { "ActivityContainer", "", "blur", "Hide" },
            new[] { "GeneralActivityContainer", "", "blur", "Hide" },
            new[] { "GiftPack1ActivityContainer", "", "blur", "Hide" },
            new[] { "GiveElitePointActivityContainer", "", "blur", "Hide" },
            new[] { "LimitSellActivityContainer", "", "blur", "Hide" },
            new[] { "FirstRechargeActivityContainer", "", "blur", "Hide" },
            new[] { "SingleRechargeContainer", "", "blur", "Hide" },
            new[] { "ActivityMakeEquipContainer", "", "blur", "Hide" },
            new[] { "ActivityInfoShowContainer", "", "blur", "Hide" },
            // the rank list's "more rewards" panels likewise
            new[] { "RankContestMoreRewardContainer", "", "blur", "Hide" },
            new[] { "RankContestMoreRewardContainerNew", "", "blur", "Hide" },
            // the race map likewise (its Init sets that tap again on a finished race or a log's map)
            new[] { "RaceMapContainer", "", "blur", "Hide" },
        };

        // Scripts a prefab held besides the one named like it: prefab name -> script.
        public static readonly string[][] Scripts =
        {
            // the online gift box (its instance only: the Home button it opens from is also named OnlineReward)
            new[] { "OnlineReward(Clone)", "OnlineRewardClone" },
            new[] { "Gm_Console", "GmCmdInput" },
            // the battle's VS panel: its logo (animation events of the logo's clips), and the top
            // panel the VS panel sits in (BattleAniMain destroys it when the fight starts)
            new[] { "VSLogo", "BattleVsLogo" },
            new[] { "Battle_VS_Panel", "UITopPanel" },
            // the battle fields hold their light maps (the field darkens when a fight ends)
            new[] { "Field_Plain", "BattleFieldLightmap" },
            new[] { "Field_Castle", "BattleFieldLightmap" },
            new[] { "Field_Forest", "BattleFieldLightmap" },
            new[] { "Field_Mountain", "BattleFieldLightmap" },
            new[] { "Field_River", "BattleFieldLightmap" },
            new[] { "Field_JuLu", "BattleFieldLightmap" },
        };

        // The content the missing scenes and prefabs held that code reaches without naming it (the n-th
        // child, every toggle under an object...): scene or prefab name, or the name of a script on it;
        // child path; component type added there (children are made in this order; "-Type": one the object
        // did not have, so that a search for it there finds none); then the values the
        // prefab gave that component's fields or properties, each "member=value" (an object or component
        // the field points at: its path under that object, or "/Root/path" from a scene root).
        public static readonly string[][] Contents =
        {
            // the reward panel's tabs (the sign-in tab starts on)
            new[] { "RewardInfoContainer", "Toggles/Signin", "UIToggle", "startsActive=True" },
            new[] { "RewardInfoContainer", "Toggles/VipSignin", "UIToggle" },
            new[] { "RewardInfoContainer", "Toggles/MonthCardSignin", "UIToggle" },
            // the sign-in and VIP sign-in tabs' pages (each toggle's active sprite): the sign-in page's
            // days 1-6 in its grid (day 7 is its own node), the VIP page's level now and the next level
            new[] { "RewardInfoContainer", "Toggles/Signin/activeSprite", "RewardSigninPanel" },
            new[] { "RewardInfoContainer", "Toggles/VipSignin/activeSprite", "RewardVipSigninPanel" },
            new[] { "RewardSigninPanel", "Grid/Day1", "RewardSigninNode" },
            new[] { "RewardSigninPanel", "Grid/Day2", "RewardSigninNode" },
            new[] { "RewardSigninPanel", "Grid/Day3", "RewardSigninNode" },
            new[] { "RewardSigninPanel", "Grid/Day4", "RewardSigninNode" },
            new[] { "RewardSigninPanel", "Grid/Day5", "RewardSigninNode" },
            new[] { "RewardSigninPanel", "Grid/Day6", "RewardSigninNode" },
            new[] { "RewardVipSigninPanel", "Grid/Current", "RewardVipLevelNode" },
            new[] { "RewardVipSigninPanel", "Grid/Upgrade", "RewardVipLevelNode" },
            // the lists of the task and activity panels: each list's grid (found by its container, one
            // row a line: the InstanceNode of each divides by the grid's maxPerLine)
            new[] { "UIShortcutContainerRoutine", "MainContainer/ScrollView/Grid", "UIShortcutGrid", "maxPerLine=1", "cellHeight=110" },
            // the task panel's all-tasks bonus (black diamond) as the prefab's label showed it
            new[] { "RoutineContainer", "MainContainer/Goods_Price/Number", "UILabel", "text=100" },
            new[] { "UIShortcutContainerActivity", "MainContainer/ScrollView/Grid", "UIShortcutGrid", "maxPerLine=1", "cellHeight=90" },
            new[] { "UIShortcutContainerGeneralActivity", "MainContainer/ScrollView/Grid", "UIShortcutGrid", "maxPerLine=1", "cellHeight=110" },
            // the activity panel's purses: each one's number is its child's label
            new[] { "GeneralActivityContainer", "Own_Coin/Number", "UILabel" },
            new[] { "GeneralActivityContainer", "Own_Ingot/Number", "UILabel" },
            new[] { "GeneralActivityContainer", "Own_Soul/Number", "UILabel" },
            new[] { "GeneralActivityContainer", "Own_Black_Diamond/Number", "UILabel" },
            new[] { "GeneralActivityContainer", "Own_Skill_Point/Number", "UILabel" },
            // its coin and ingot purses show the player's (OwnCoin/OwnIngot fill their numbers)
            new[] { "GeneralActivityContainer", "Own_Coin", "OwnCoin" },
            new[] { "GeneralActivityContainer", "Own_Ingot", "OwnIngot" },
            new[] { "UIShortcutContainerSingleRecharge", "MainContainer/ScrollView/Grid", "UIShortcutGrid", "maxPerLine=1", "cellHeight=110" },
            // the race fields to pick (RaceSelectFieldPanel wires every child of its grid)
            new[] { "Race_Select_Field_Panel", "MainContainer/ScrollView/Grid/Field_1", "UIButton" },
            new[] { "Race_Select_Field_Panel", "MainContainer/ScrollView/Grid/Field_2", "UIButton" },
            new[] { "Race_Select_Field_Panel", "MainContainer/ScrollView/Grid/Field_3", "UIButton" },
            // the fame hall's rows of the famous (FameMain fills its grid's children in order)
            new[] { "FameMain", "ScrollView/Grid/Fame_Item01", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item02", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item03", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item04", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item05", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item06", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item07", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item08", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item09", "FameItem" },
            new[] { "FameMain", "ScrollView/Grid/Fame_Item10", "FameItem" },
            // the League screen's list of rooms and the player's own rooms (their shortcut containers' grids)
            new[] { "LeagueMain", "ScrollView/Grid", "UIShortcutGrid" },
            new[] { "League_Own_Container", "MainContainer/ScrollView/Grid", "UIShortcutGrid" },
            // the league sponsor panel's start-hour and entry-fee lists (grids the panel's fields point at)
            new[] { "SponsorMatchPanel", "selectTime/Grid", "UIGrid" },
            new[] { "SponsorMatchPanel", "selectRegistrationFee/Grid", "UIGrid" },
            new[] { "SponsorMatchPanel", "", "SponsorMatchPanel", "selectTimeGrid=selectTime/Grid", "selectRegistrationFeeGrid=selectRegistrationFee/Grid" },
            // the league rewards to pick from (a label per row, its button the first child)
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid", "UIGrid" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_1", "UILabel" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_1/Button", "UIButton" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_2", "UILabel" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_2/Button", "UIButton" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_3", "UILabel" },
            new[] { "SelectMoneyRewardPanel", "MainContainer/Grid/Reward_3/Button", "UIButton" },
            new[] { "SelectMoneyRewardPanel", "", "SelectMoneyRewardPanel", "mGrid=MainContainer/Grid" },
            // the league room's map: the eight players' portraits, then the winners' of each turn (GetChild(n))
            new[] { "League_Map_Container", "MainContainer/Round0/Player_1", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_2", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_3", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_4", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_5", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_6", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_7", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round0/Player_8", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round1/Player_1", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round1/Player_2", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round1/Player_3", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round1/Player_4", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round2/Player_1", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round2/Player_2", "LeagueMapPortrait" },
            new[] { "League_Map_Container", "MainContainer/Round3/Player_1", "LeagueMapPortrait" },
            // the barrage styles to pick: colour (group 21), size (22), bold (23); the panel prices every
            // toggle of its check area
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Color/Type_1", "UIToggle", "group=21" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Color/Type_2", "UIToggle", "group=21" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Color/Type_3", "UIToggle", "group=21" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Color/Type_4", "UIToggle", "group=21" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Color/Type_5", "UIToggle", "group=21" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Size/Type_1", "UIToggle", "group=22" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Size/Type_2", "UIToggle", "group=22" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Thick/Type_1", "UIToggle", "group=23" },
            new[] { "Barrage_Setup_Panel", "MainContainer/CheckArea/Thick/Type_2", "UIToggle", "group=23" },
            // the race's map, as the league's
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_1", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_2", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_3", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_4", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_5", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_6", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_7", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round0/Player_8", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round1/Player_1", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round1/Player_2", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round1/Player_3", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round1/Player_4", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round2/Player_1", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round2/Player_2", "RaceMapPortrait" },
            new[] { "Race_Map_Container", "MainContainer/Round3/Player_1", "RaceMapPortrait" },
            // a player's card set shown from the race's map: a card cell of its table for each card a set
            // may hold (cost limit 24 at most, a card costs 1 or more); the cells past the set's cards hide
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_01", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_02", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_03", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_04", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_05", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_06", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_07", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_08", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_09", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_10", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_11", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_12", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_13", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_14", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_15", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_16", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_17", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_18", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_19", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_20", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_21", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_22", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_23", "CardSmall" },
            new[] { "Popular_Show_CardSet_Panel", "MainContainer/Table/Card_24", "CardSmall" },
            // the bubble hint's arrows (BubbleHint.SetPivot lists the sprites under its bottom or top frame)
            new[] { "Bubble_Hint", "MainContainer/Bottom/ArrowBottomLeft", "UISprite" },
            new[] { "Bubble_Hint", "MainContainer/Bottom/ArrowBottomRight", "UISprite" },
            new[] { "Bubble_Hint", "MainContainer/Top/ArrowTopLeft", "UISprite" },
            new[] { "Bubble_Hint", "MainContainer/Top/ArrowTopRight", "UISprite" },
            // the guided step hint's arrows (ArrowHint keeps the sprites named arrow_hint)
            new[] { "Arrow_Hint", "MainContainer/ArrowTop", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowTopLeft", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowTopRight", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowBottom", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowBottomLeft", "UISprite", "spriteName=arrow_hint" },
            new[] { "Arrow_Hint", "MainContainer/ArrowBottomRight", "UISprite", "spriteName=arrow_hint" },
            // the Home buttons the guided steps point at are tapped on their colliders (BootcampStep.Execute)
            new[] { "MainContainer", "MiddleContainer/ButtonQuest", "BoxCollider2D" },
            new[] { "MainContainer", "FloatContainer/ButtonActivity", "BoxCollider2D" },
            new[] { "MainContainer", "FloatContainer/ButtonRecruit", "BoxCollider2D" },
            new[] { "MainContainer", "FloatContainer/ButtonAchievement", "BoxCollider2D" },
            // the contest screen's level box holds the grid of its level points (ContestMain reads its widget)
            new[] { "ContestMain", "Level", "UIWidget" },
            // the month gift's black diamond bag shows a number (the gift reads it when its node is hidden too)
            new[] { "ContestMonthReward", "MainContainer/Grid/BlackDiamond_Reward/Label", "UILabel", "text=0" },
            // the match wait panel with its quit button lies ready above the screen (MainContainer finds it
            // when it wakes and pulls it down to the middle while a match is waited for)
            new[] { "MainContainer", "MiddleContainer/MatchWaitContainer/ButtonQuitMatch", "UIButton" },
            new[] { "MainContainer", "MiddleContainer/MatchWaitContainer", "TweenPosAnim", "from=0,700,0", "to=0,0,0", "curve=SCurve" },
            new[] { "MainContainer", "MiddleContainer/MatchWaitContainer", "Transform", "localPosition=0,700,0" },
            new[] { "MainContainer", "MiddleContainer/MatchWaitContainer", "MatchWaitContainer" },
            // the recruit window's buttons (its fields point at them; other scene objects hold buttons too)
            new[] { "Recruit_Main", "", "RecruitMain", "btnFriend=btnFriend", "btnRecruit=btnRecruit" },
            // its close button, tapped on its collider (the guided step that closes it)
            new[] { "Recruit_Main", "MainContainer/BtnClose", "BoxCollider2D" },
            // the player's title on the Home screen holds the portrait and VIP badge that MainContainer
            // finds by GameObject.Find("Profile/...") before the title's own script wakes
            new[] { "MainContainer", "TopContainer/PlayerDataTitle/Profile/Portrait", "UISprite" },
            new[] { "MainContainer", "TopContainer/PlayerDataTitle/Profile/Vip_Level", "VipLevel" },
            // the achievement list (the recruit rewards' list): its rows' grid
            new[] { "Achievement_List_Container", "MainContainer/ScrollView/Grid", "UIShortcutGrid" },
            // a page of the show-card choice: its grid of nine card slots, each a shortcut (the page's
            // container takes the grid's shortcuts as its slots)
            new[] { "Show_Card_Grid_Page", "Grid", "UIShortcutGrid" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_1", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_2", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_3", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_4", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_5", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_6", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_7", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_8", "UIShortcutShowCardSelect" },
            new[] { "Show_Card_Grid_Page", "Grid/Card_9", "UIShortcutShowCardSelect" },
            // the country choice of a new card set (CardSetCreatePanel: the n-th toggle of the grid is the
            // country toggleIndex[n]: Shu, Wei, Wu, Qun)
            new[] { "Card_Set_Create_Country", "", "UIGrid", "cellWidth=120" },
            new[] { "Card_Set_Create_Country", "Shu", "UIToggle" },
            new[] { "Card_Set_Create_Country", "Wei", "UIToggle" },
            new[] { "Card_Set_Create_Country", "Wu", "UIToggle" },
            new[] { "Card_Set_Create_Country", "Qun", "UIToggle" },
            // the bag screen's opening clip (its event readies the bag list: BagMain.Init)
            new[] { "BagMain", "", "Animation", "clip=BagEnter" },
            // the bag's work place: a pack dropped in the hole goes to its grid (whose reposition opens it)
            new[] { "BagMain", "AnchorCenter/WorkPlace/Hole/Grid", "UIShortcutGrid" },
            new[] { "BagMain", "AnchorCenter/WorkPlace/Hole", "UIDragDropContainer", "reparentTarget=Grid" },
            new[] { "BagMain", "AnchorCenter/WorkPlace/Hole", "-UIShortcutExtendBag" },
            // the bag list: its packs in their own grid, apart from the one-click button
            new[] { "BagMain", "AnchorCenter/ListPanel/Grid", "UIShortcutGrid" },
            // the five places the cards of an opened pack are dealt to
            new[] { "RolledCards", "", "RolledCards", "ItemAnchors=Anchors/Item1,Anchors/Item2,Anchors/Item3,Anchors/Item4,Anchors/Item5" },
            // the stage reward panel's coin and ingot purses, where the rewards fly to (GetCoinReward)
            new[] { "PVEStageReward", "Own_Coin", "OwnCoin" },
            new[] { "PVEStageReward", "Own_Ingot", "OwnIngot" },
            // the card an opened pack deals (copied five times): its glow, its two faces (turned over by
            // its rotation), the front one showing the card (RolledCards.UpdateCardsInfo)
            new[] { "RolledCards", "ItemPrefab", "BagCardGlow" },
            new[] { "RolledCards", "ItemPrefab/Card", "UIDoubleFace", "frontFace=FrontFace", "backFace=BackFace" },
            new[] { "RolledCards", "ItemPrefab/Card/FrontFace", "CardDetail" },
            // the leader card's genius tree: one column a depth (LeaderCardMain.treeGrid), a node a genius group
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column0", "UIGrid" },
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column0/Node1", "LeaderCardGeniusUpgrade" },
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column1", "UIGrid" },
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column1/Node1", "LeaderCardGeniusUpgrade" },
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column2", "UIGrid" },
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column2/Node1", "LeaderCardGeniusUpgrade" },
            new[] { "LeaderCardMain", "MainContainer/GeniusTree/ScrollView/Column2/Node2", "LeaderCardGeniusUpgrade" },
            new[] { "LeaderCardMain", "", "LeaderCardMain", "treeGrid=MainContainer/GeniusTree/ScrollView/Column0,MainContainer/GeniusTree/ScrollView/Column1,MainContainer/GeniusTree/ScrollView/Column2" },
            // the leader card list's create button is no card of it (the first card is selected when it lays out)
            new[] { "LeaderCardToggleTable", "BtnCreate", "-LeaderCardToggle" },
            // the leader card's mode window: a toggle per army mode, in mode order (LeaderCardSelectMode)
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid", "UIShortcutGrid" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode1", "ModeNode" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode1", "UIToggle" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode2", "ModeNode" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode2", "UIToggle" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode3", "ModeNode" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode3", "UIToggle" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode4", "ModeNode" },
            new[] { "Leader_Card_Select_Mode", "MainContainer/Grid/Mode4", "UIToggle" },
            // the leader card's name and icon window: the icons to pick from (radio toggles)
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid", "UIGrid" },
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid/Icon1", "UIShortcutLeaderCard" },
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid/Icon1", "UIToggle" },
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid/Icon2", "UIShortcutLeaderCard" },
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid/Icon2", "UIToggle" },
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid/Icon3", "UIShortcutLeaderCard" },
            new[] { "Leader_Card_Info_Container", "MainContainer/Icon/Grid/Icon3", "UIToggle" },
            // the one-click decompose window: per colour 2-7 a progress jewel (Grid0) and the soul it gives
            // (Grid1); the colours to pick and "all" as check boxes (Grid2)
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0/Color2", "ProgressJewel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0/Color3", "ProgressJewel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0/Color4", "ProgressJewel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0/Color5", "ProgressJewel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0/Color6", "ProgressJewel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0/Color7", "ProgressJewel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid0", "UIGrid" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1/Color2", "UILabel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1/Color3", "UILabel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1/Color4", "UILabel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1/Color5", "UILabel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1/Color6", "UILabel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1/Color7", "UILabel" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid1", "UIGrid" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/Color2", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/Color3", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/Color4", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/Color5", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/Color6", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/Color7", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2/All", "UIToggle" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2", "UIGrid" },
            new[] { "Card_One_Click_Select_Container", "MainContainer/AnchorCenter/Grid2", "MyCheckBoxMgr" },
            // the bag's one-click result: a progress jewel per colour 2-7 of the cards the packs gave
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid/Color2", "ProgressJewel" },
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid/Color3", "ProgressJewel" },
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid/Color4", "ProgressJewel" },
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid/Color5", "ProgressJewel" },
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid/Color6", "ProgressJewel" },
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid/Color7", "ProgressJewel" },
            new[] { "Bag_One_Click_Container", "MainContainer/AnchorCenter/Grid", "UIGrid" },
            // the profile's card collection window: a progress jewel per card colour 2-8 (its label, the count
            // of that colour's cards opened, is counted by the row's counter)
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color2", "ProgressJewel" },
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color3", "ProgressJewel" },
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color4", "ProgressJewel" },
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color5", "ProgressJewel" },
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color6", "ProgressJewel" },
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color7", "ProgressJewel" },
            new[] { "Card_Collect_Container", "MainContainer/Grid/Color8", "ProgressJewel" },
            // the soul purse: a tap on it opens the one-click decompose window
            new[] { "OwnSoul", "Icon", "BoxCollider2D" },
            // the mine power and skill point purses likewise (a tap buys them), and the black diamond purse (a hint)
            new[] { "OwnMinePower", "Icon", "BoxCollider2D" },
            new[] { "OwnSkillPoint", "Icon", "BoxCollider2D" },
            new[] { "OwnBlackDiamond", "Icon", "BoxCollider2D" },
            // a stage reward's card or item is tapped on its picture (PVEStageRewardNode: the card's preview,
            // the item's tips)
            new[] { "StageRewardProp", "Item/Card", "BoxCollider2D" },
            new[] { "StageRewardProp", "Item/ExtendBag", "BoxCollider2D" },
            new[] { "StageRewardProp", "Item/ExtendBag", "-CardSmall" },
            // the card recast window: the paged row of big cards sits in the show panel, whose page arrows
            // (UIScrollViewButtonPage) the row's container answers
            new[] { "Card_Recast_Container", "MainContainer/AnchorCenter/ShowCardPanel/ScrollView", "UIPanel" },
            new[] { "Card_Recast_Container", "MainContainer/AnchorCenter/ShowCardPanel/ScrollView", "UIScrollViewX" },
            new[] { "Card_Recast_Container", "MainContainer/AnchorCenter/ShowCardPanel/ScrollView/PageGrid", "UIShortcutGrid" },
            new[] { "Card_Recast_Container", "MainContainer/AnchorCenter/ShowCardPanel/ScrollView/PageGrid", "UICenterOnChildX", "count=1" },
            new[] { "Card_Recast_Container", "MainContainer/AnchorCenter/ShowCardPanel", "UIShortcutContainerRecastCard" },
            // the set editor's row of the set's cards (its own grid, apart from the name and cost)
            new[] { "CardSetDetailPanel", "ScrollView/Grid", "UIShortcutGrid" },
            // the card book beside the set editor: the editor it fills (CardBookPanel.cardSetPanel)
            new[] { "CardBookPanel", "", "CardBookPanel", "cardSetPanel=/CardSetPanel/Content/DetailPanel" },
            // the card book opens on its default country's tab (CardBookPanel.defaultCountry: Toggle1)
            new[] { "CardBookPanel", "ToggleCountry/Toggle1", "UIToggle", "startsActive=true" },
            // the card display had no blurred background: EnableBackgroundClose(true) adds one that hides it
            new[] { "Card_Display", "", "-UIBluredBackground" },
            // the card book's page: its grid of card slots (nine when unfolded; UIShortcutContainerOpenedCard
            // binds each card)
            new[] { "Card_Book_Grid_Page", "Grid", "UIShortcutGrid" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_01", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_02", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_03", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_04", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_05", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_06", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_07", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_08", "UIShortcutOpenedCard" },
            new[] { "Card_Book_Grid_Page", "Grid/Card_09", "UIShortcutOpenedCard" },
            // the shop's tabs (ShopMain takes every toggle under Toggle: Normal, Mystery, Activity), each
            // shop's background that fades in and out with the shop's play tween (Exit waits for it),
            // and the ingot purse of the normal shop (a tap goes to Recharge)
            new[] { "ShopMain", "Toggle/Normal", "UIToggle" },
            new[] { "ShopMain", "Toggle/Mystery", "UIToggle" },
            new[] { "ShopMain", "Toggle/Activity", "UIToggle" },
            new[] { "ShopMain", "Normal/Background", "UITexture" },
            new[] { "ShopMain", "Normal/Background", "TweenAlpha" },
            new[] { "ShopMain", "Normal/Background", "UIPlayTween" },
            new[] { "ShopMain", "Mystery/Background", "UITexture" },
            new[] { "ShopMain", "Mystery/Background", "TweenAlpha" },
            new[] { "ShopMain", "Mystery/Background", "UIPlayTween" },
            new[] { "ShopMain", "Activity/Background", "UITexture" },
            new[] { "ShopMain", "Activity/Background", "TweenAlpha" },
            new[] { "ShopMain", "Activity/Background", "UIPlayTween" },
            new[] { "ShopMain", "Normal/Own_Ingot", "BoxCollider2D" },
            new[] { "RechargeMain", "Background", "UITexture" },
            new[] { "RechargeMain", "Background", "TweenAlpha" },
            new[] { "RechargeMain", "Background", "UIPlayTween" },
            // goods are tapped on their collider (GoodsBase listens to every collider under it); the
            // coin purse is tapped on its icon (OwnCoin opens the buy coin box)
            new[] { "GoodsBase", "", "BoxCollider2D" },
            new[] { "OwnCoin", "Icon", "BoxCollider2D" },
            // the goods' items, each in its grid (UpdateView moves them into One's or Two's grids; the
            // shop result flies the item from its grid)
            // the buy coin box is a panel (the purse is lent to it while the coins fly); its bag shows the
            // coin one purchase gives
            new[] { "Achieve_Coin_Container", "", "UIPanel" },
            new[] { "Achieve_Coin_Container", "MainContainer/AnchorCenter/Money_Reward/Label", "UILabel", "text=500" },
            new[] { "Goods_Normal", "One/Grid", "UIGrid" },
            new[] { "Goods_Normal", "Two/Grid1", "UIGrid" },
            new[] { "Goods_Normal", "Two/Grid2", "UIGrid" },
            new[] { "Goods_Normal", "Goods_Item1", "GoodsItem" },
            new[] { "Goods_Normal", "Goods_Item2", "GoodsItem" },
            new[] { "Goods_Activity", "One/Grid", "UIGrid" },
            new[] { "Goods_Activity", "Two/Grid1", "UIGrid" },
            new[] { "Goods_Activity", "Two/Grid2", "UIGrid" },
            new[] { "Goods_Activity", "Goods_Item1", "GoodsItem" },
            new[] { "Goods_Activity", "Goods_Item2", "GoodsItem" },
            new[] { "Goods_Recharge", "One/Grid", "UIGrid" },
            new[] { "Goods_Recharge", "Two/Grid1", "UIGrid" },
            new[] { "Goods_Recharge", "Two/Grid2", "UIGrid" },
            new[] { "Goods_Recharge", "Recharge_Item1", "RechargeItem" },
            new[] { "Goods_Recharge", "Recharge_Item2", "RechargeItem" },
            new[] { "Profitter_Make_Card_Item", "Grid", "UIGrid" },
            // the lottery result's slots for the prizes of one draw and of five (GetReward fills them in order)
            new[] { "Profitter_Treasure_Result", "MainContainer/One/1", "Transform" },
            new[] { "Profitter_Treasure_Result", "MainContainer/Five/1", "Transform" },
            new[] { "Profitter_Treasure_Result", "MainContainer/Five/2", "Transform" },
            new[] { "Profitter_Treasure_Result", "MainContainer/Five/3", "Transform" },
            new[] { "Profitter_Treasure_Result", "MainContainer/Five/4", "Transform" },
            new[] { "Profitter_Treasure_Result", "MainContainer/Five/5", "Transform" },
            new[] { "Goods_Mystery", "Grid", "UIGrid" },
            new[] { "Goods_Mystery", "Grid/Goods_Item", "GoodsItem" },
            // the battle's card slots: each slot's drop container holds its highlight texture (a child the
            // panel shows and hides, not the container itself)
            new[] { "BattleCardSlotPanel", "ArmySlot/Container/Highlight", "UITexture" },
            new[] { "BattleCardSlotPanel", "HeroSlot/Container/Highlight", "UITexture" },
            new[] { "BattleCardSlotPanel", "EquipSlot/Container/Highlight", "UITexture" },
            new[] { "BattleCardSlotPanel", "MagicSlot/Container/Highlight", "UITexture" },
            // a card of the drop window is dropped by the toggle on its drop button (a tap turns it on)
            new[] { "UIShortcutCardBattleDrop", "BtnDrop", "UIToggle" },
            // the card's own toggle, off till the swap window takes it (ProcBindContainer), so that in the
            // drop window a tap passed on to the card (OnClickButton's OnClick) leaves it alone
            new[] { "UIShortcutCardBattleDrop", "", "UIToggle", "enabled=false" },
            // its card is its child (the dropped card leaves it; the window then finds none to give back)
            new[] { "UIShortcutCardBattleDrop", "", "-UIShortcutCardBattle" },
            // the battle's swap and drop windows: their cards in their own grid, apart from the buttons
            new[] { "Battle_Swap_Card_Container", "MainContainer/ScrollView/Grid", "UIShortcutGrid" },
            new[] { "Battle_Drop_Card_Container", "MainContainer/ScrollView/Grid", "UIShortcutGrid" },
            // a side's history of the round: a record per slot (hero, equipment, magic, army), one a line
            new[] { "UIShortcutContainerCardBattleRecord", "Grid", "UIShortcutGrid", "maxPerLine=1" },
            new[] { "UIShortcutContainerCardBattleRecord", "Grid/Record1", "BoxCollider2D" },
            new[] { "UIShortcutContainerCardBattleRecord", "Grid/Record2", "BoxCollider2D" },
            new[] { "UIShortcutContainerCardBattleRecord", "Grid/Record3", "BoxCollider2D" },
            new[] { "UIShortcutContainerCardBattleRecord", "Grid/Record4", "BoxCollider2D" },
            // the fight's result panels, the level-up banner and the story dialogs darken the screen behind
            // them with their own blurred background texture (UIBluredBackground finds it by its tag; a tap
            // on it goes on)
            new[] { "PVEVictoryPanel", "BluredBg", "UITexture" },
            new[] { "DefeatPanel", "BluredBg", "UITexture" },
            new[] { "PVPVictoryPanel", "BluredBg", "UITexture" },
            new[] { "DrillVictoryPanel", "BluredBg", "UITexture" },
            new[] { "VictoryPanel", "BluredBg", "UITexture" },
            new[] { "ContestVictoryPanel", "BluredBg", "UITexture" },
            new[] { "ContestDefeatPanel", "BluredBg", "UITexture" },
            new[] { "RaceVictoryPanel", "BluredBg", "UITexture" },
            new[] { "RaceDefeatPanel", "BluredBg", "UITexture" },
            new[] { "BattleContestLevelContainer", "BluredBg", "UITexture" },
            new[] { "LevelUpPanel", "BluredBg", "UITexture" },
            new[] { "DialogContainer", "BluredBg", "UITexture" },
            // the watched fight's result: its show clip ends in Finish (a tap on its background leaves)
            new[] { "BattleWatchResult", "BluredBg", "UITexture" },
            new[] { "BattleWatchResult", "", "Animation", "clip=WatchResultShow" },
            // the story dialog's places for a speaker (DialogContainer keys them by the grid's pivot, the
            // dialog rows' position: 0 top left, 1 top)
            new[] { "DialogContainer", "TopLeft/Grid", "UIGrid", "pivot=TopLeft" },
            new[] { "DialogContainer", "Top/Grid", "UIGrid", "pivot=Top" },
            // the stage map of the PVE scene: a place per stage on the terrain (PVELevel makes its icon in the
            // icon container), the bosses' elite stages (ids above 1000) on the elite map; the blurred background behind the stage panel
            new[] { "PVEMain", "LevelScene/Normal/Level1", "PVELevel", "levelIndex=1" },
            new[] { "PVEMain", "LevelScene/Normal/Level2", "PVELevel", "levelIndex=2" },
            new[] { "PVEMain", "LevelScene/Normal/Level3", "PVELevel", "levelIndex=3" },
            new[] { "PVEMain", "LevelScene/Normal/Level4", "PVELevel", "levelIndex=4" },
            new[] { "PVEMain", "LevelScene/Normal/Level5", "PVELevel", "levelIndex=5" },
            new[] { "PVEMain", "LevelScene/Normal/Level6", "PVELevel", "levelIndex=6" },
            new[] { "PVEMain", "LevelScene/Normal/Level7", "PVELevel", "levelIndex=7" },
            new[] { "PVEMain", "LevelScene/Normal/Level8", "PVELevel", "levelIndex=8" },
            new[] { "PVEMain", "LevelScene/Normal/Level9", "PVELevel", "levelIndex=9" },
            new[] { "PVEMain", "LevelScene/Normal/Level10", "PVELevel", "levelIndex=10" },
            new[] { "PVEMain", "LevelScene/Elite/Level1001", "PVELevel", "levelIndex=1001" },
            new[] { "PVEMain", "LevelScene/Elite/Level1002", "PVELevel", "levelIndex=1002" },
            new[] { "PVEMain", "BluredBgPanel/BluredBg", "UITexture" },
            // the elite stage panel's elite points, tries left and QuickN button: UpdateEliteQucikInfo formats their
            // keys' texts (the keys' holders stay off, so their first start puts no unformatted text back)
            new[] { "PVEMain", "EliteMainPanel/Container/Quick/Point", "UILocalize", "key=Label_509", "enabled=false" },
            new[] { "PVEMain", "EliteMainPanel/Container/Quick/Num", "UILocalize", "key=Label_510", "enabled=false" },
            new[] { "PVEMain", "EliteMainPanel/Container/Quick/ButtonQuickN", "UILocalize", "key=Label_511", "enabled=false" },
            // the map's camera flies between the chapters' areas and to a stage at its scene's speed (the
            // class's 100 made a new chapter's opening flight last 40 s)
            new[] { "PVEMain", "TerrainCamera", "NaviCameraController", "focusSpeed=1000" },
            // the month card tab's page of the reward panel (the toggle's active sprite)
            new[] { "RewardInfoContainer", "Toggles/MonthCardSignin/activeSprite", "RewardMonthCardPanel" },
            // the rank list's tabs: the ladder (on at first) and the new players' ladder, one of the group
            new[] { "RankListContainer", "MainContainer/Toggles/Ladder", "UIToggle", "group=24", "startsActive=true" },
            new[] { "RankListContainer", "MainContainer/Toggles/LadderNew", "UIToggle", "group=24" },
            // its two lists on the one scroll view, each in its own table, shown with its own row while its tab is on
            new[] { "RankListContainer", "MainContainer/ScrollView", "UIShortcutContainerRankList", "Table=Table" },
            new[] { "RankListContainer", "MainContainer/ScrollView", "UIShortcutContainerRankNewList", "Table=TableNew" },
            new[] { "RankListContainer", "MainContainer/Toggles/Ladder", "UIToggledObjects", "activate=../../ScrollView/Table,../../Rank_Self" },
            new[] { "RankListContainer", "MainContainer/Toggles/LadderNew", "UIToggledObjects", "activate=../../ScrollView/TableNew,../../Rank_Self_New" },
            // the world battle broadcast's rows (BroadcastContainer rolls the logs through its bottom view's labels)
            new[] { "BroadcastContainer", "MainContainerBottom/View/Row1", "UILabel", "height=30" },
            new[] { "BroadcastContainer", "MainContainerBottom/View/Row2", "UILabel", "height=30" },
            // the drill grounds: the four countries of its country grid (DrillMain wires each by name),
            // the five difficulties of a country (Difficulty_n: the level), the drill's rewards
            new[] { "DrillMain", "mCountryGrid/Wei", "UISprite", "spriteName=flag_country_wei" },
            new[] { "DrillMain", "mCountryGrid/Shu", "UISprite", "spriteName=flag_country_shu" },
            new[] { "DrillMain", "mCountryGrid/Wu", "UISprite", "spriteName=flag_country_wu" },
            new[] { "DrillMain", "mCountryGrid/Qun", "UISprite", "spriteName=flag_country_qun" },
            new[] { "DrillMain", "mDiffcultyGrid/Difficulty_1", "UISprite" },
            new[] { "DrillMain", "mDiffcultyGrid/Difficulty_2", "UISprite" },
            new[] { "DrillMain", "mDiffcultyGrid/Difficulty_3", "UISprite" },
            new[] { "DrillMain", "mDiffcultyGrid/Difficulty_4", "UISprite" },
            new[] { "DrillMain", "mDiffcultyGrid/Difficulty_5", "UISprite" },
            new[] { "DrillMain", "mRewardGrid/Coin", "UISprite" },
            new[] { "DrillMain", "mRewardGrid/SkillPoint", "UISprite" },
            new[] { "DrillMain", "mRewardGrid/CardBag", "UISprite" },
            // the contest's black-card shop page: its nine goods (a card and its black-diamond cost each)
            // the race's quest list and the make-equip picker: their shortcuts in their own grid, apart from
            // the window's other widgets
            new[] { "Quest_Panel", "MainContainer/ScrollView/Grid", "UIShortcutGrid", "maxPerLine=1" },
            new[] { "Make_Equip_Select_Container", "MainContainer/ScrollView/Grid", "UIShortcutGrid" },
            // the black-card shop: its pages in their own grid, apart from the window's buttons
            new[] { "Black_Card_Goods_Container", "MainContainer/ScrollView/Grid", "UIShortcutGrid" },
            new[] { "Black_Card_Goods_Page", "Grid", "UIGrid" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_1", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_2", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_3", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_4", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_5", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_6", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_7", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_8", "BoxCollider2D" },
            new[] { "Black_Card_Goods_Page", "Grid/Goods_9", "BoxCollider2D" },
            // the Home screen's slide-in panels start hidden above the screen (their tweens slide them in
            // to 'to', IsShow); the limited gift button sits in the flex container (Awake finds it by name)
            new[] { "MainContainer", "rewardPanel", "TweenPosition", "from=0,800,0", "to=0,0,0", "duration=0.3", "enabled=false" },
            new[] { "MainContainer", "rewardPanel", "Transform", "localPosition=0,800,0" },
            new[] { "MainContainer", "vipPanel", "TweenPosition", "from=0,800,0", "to=0,0,0", "duration=0.3", "enabled=false" },
            new[] { "MainContainer", "vipPanel", "Transform", "localPosition=0,800,0" },
            // the VIP panel's level rows are in its scroll view's grid (its title is not one)
            new[] { "VipInfoContainer", "ScrollView/Grid", "UIGrid" },
            new[] { "MainContainer", "friendPanel", "TweenPosition", "from=0,800,0", "to=0,0,0", "duration=0.3", "enabled=false" },
            new[] { "MainContainer", "friendPanel", "Transform", "localPosition=0,800,0" },
            new[] { "MainContainer", "mailPanel", "TweenPosition", "from=0,800,0", "to=0,0,0", "duration=0.3", "enabled=false" },
            new[] { "MainContainer", "mailPanel", "Transform", "localPosition=0,800,0" },
            new[] { "MainContainer", "FlexContainer/ButtonLimitGift", "UIButton" },
            // the limit sell panel's count of cards left (LimitSellActivityContainer formats its key's text)
            new[] { "Activity_Limit_Sell_Container", "MainContainer/Reward/Remain", "UILocalize", "key=Label_433" },
            // the limited gift window: a node per gift of the offer in its grid
            new[] { "LimitGiftContainer", "MainContainer/Limit_Gift_Panel/Grid", "UIGrid" },
            new[] { "LimitGiftContainer", "MainContainer/Limit_Gift_Panel/Grid/Gift_1", "LimitGiftNode" },
            new[] { "LimitGiftContainer", "MainContainer/Limit_Gift_Panel/Grid/Gift_2", "LimitGiftNode" },
            new[] { "LimitGiftContainer", "MainContainer/Limit_Gift_Panel/Grid/Gift_3", "LimitGiftNode" },
            new[] { "LimitGiftContainer", "MainContainer/Limit_Gift_Panel/Grid/Gift_4", "LimitGiftNode" },
            // the gift package box: its title, OK button and a slot per kind of reward in its grid (a pack or card
            // slot holds its small card)
            new[] { "GetRewardPackageBox", "MainContainer/Grid", "UIGrid" },
            new[] { "GetRewardPackageBox", "MainContainer/Grid/Reward_1/Reward_Prop/Card_Small", "CardSmall" },
            new[] { "GetRewardPackageBox", "MainContainer/Grid/Reward_2/Reward_Prop/Card_Small", "CardSmall" },
            new[] { "GetRewardPackageBox", "MainContainer/Grid/Reward_3/Reward_Prop/Card_Small", "CardSmall" },
            new[] { "GetRewardPackageBox", "MainContainer/Grid/Reward_4/Reward_Prop/Card_Small", "CardSmall" },
            new[] { "GetRewardPackageBox", "MainContainer/Grid/Reward_5/Reward_Prop/Card_Small", "CardSmall" },
            new[] { "GetRewardPackageBox", "", "GetRewardPackageBox", "_rewardTitle=MainContainer/Title", "_rewardGrid=MainContainer/Grid",
                "_commitBtn=MainContainer/BtnCommit", "_labelCommit=MainContainer/BtnCommit/Label" },
            // the rule window: a page per rule type 1-10 with its table of rules, each shown by its tab toggle (the
            // window's Start hides every page; the toggles start before it here, so a page shows on a tab's tap)
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles", "UIGrid" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab1/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab2/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab3/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab4/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab5/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab6/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab7/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab8/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab9/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Tabs/Tab10/SubPanel/Table", "UITable" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle1", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle1", "UIToggledObjects", "activate=../../Tabs/Tab1" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle2", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle2", "UIToggledObjects", "activate=../../Tabs/Tab2" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle3", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle3", "UIToggledObjects", "activate=../../Tabs/Tab3" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle4", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle4", "UIToggledObjects", "activate=../../Tabs/Tab4" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle5", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle5", "UIToggledObjects", "activate=../../Tabs/Tab5" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle6", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle6", "UIToggledObjects", "activate=../../Tabs/Tab6" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle7", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle7", "UIToggledObjects", "activate=../../Tabs/Tab7" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle8", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle8", "UIToggledObjects", "activate=../../Tabs/Tab8" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle9", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle9", "UIToggledObjects", "activate=../../Tabs/Tab9" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle10", "UIToggle", "group=24" },
            new[] { "BattleRuleContainer", "MainContainer/LagPosition/Toggles/Toggle10", "UIToggledObjects", "activate=../../Tabs/Tab10" },
        };

        // The tags the missing scenes' objects had (GameObject.FindGameObjectsWithTag): scene or prefab
        // name, or the name of a script on it; child path; tag. The guided steps find their targets so.
        public static readonly string[][] Tags =
        {
            new[] { "MainContainer", "MiddleContainer/ButtonQuest", "Guide.Quest" },
            new[] { "MainContainer", "FloatContainer/ButtonActivity", "Guide.Activity" },
            new[] { "MainContainer", "FloatContainer/ButtonRecruit", "Guide.Recruit" },
            new[] { "MainContainer", "FloatContainer/ButtonAchievement", "Guide.Achievement" },
            // the reward and shop buttons the sign-in and spending activities' buttons tap
            new[] { "MainContainer", "TopContainer/ButtonReward", "BtnOpenRewardPanel" },
            new[] { "MainContainer", "BottomContainer/ButtonShop", "BtnEnterShopMystery" },
            // the recharge button the first recharge activity's Recharge button taps
            new[] { "MainContainer", "ButtonRecharge", "BtnEnterRecharge" },
            new[] { "Recruit_Main", "MainContainer/BtnClose", "Guide.RecruitClose" },
            new[] { "PVEMain", "BluredBgPanel/BluredBg", "BluredBg" },
            new[] { "PVEVictoryPanel", "BluredBg", "BluredBg" },
            new[] { "DefeatPanel", "BluredBg", "BluredBg" },
            new[] { "BattleWatchResult", "BluredBg", "BluredBg" },
            new[] { "PVPVictoryPanel", "BluredBg", "BluredBg" },
            new[] { "DrillVictoryPanel", "BluredBg", "BluredBg" },
            new[] { "VictoryPanel", "BluredBg", "BluredBg" },
            new[] { "ContestVictoryPanel", "BluredBg", "BluredBg" },
            new[] { "ContestDefeatPanel", "BluredBg", "BluredBg" },
            new[] { "RaceVictoryPanel", "BluredBg", "BluredBg" },
            new[] { "RaceDefeatPanel", "BluredBg", "BluredBg" },
            new[] { "BattleContestLevelContainer", "BluredBg", "BluredBg" },
            new[] { "LevelUpPanel", "BluredBg", "BluredBg" },
            new[] { "DialogContainer", "BluredBg", "BluredBg" },
        };

        // The objects the missing prefabs held inactive until their code shows them: scene or prefab name,
        // or the name of a script on it; child path.
        public static readonly string[][] Inactive =
        {
            // the world battle broadcast's rows roll once its first logs have mapped them (AddBottomTextNode)
            new[] { "BroadcastContainer", "MainContainerBottom/View" },
        };

        // EngineHost.PlaceholderContent: adds the Contents of a new scene root or prefab instance.
        public static void Build(GameObject go, string name)
        {
            foreach (string[] c in Contents)
            {
                Type script = GameType(c[0]);
                if (c[0] == name || (script != null && go.GetComponents(script).Length > 0))
                {
                    // "-Type": the object did not have that component (a search for it finds none there)
                    string typeName = c[2].TrimStart('-');
                    Type t = game.GetType(typeName) ?? typeof(UIWidget).Assembly.GetType(typeName) ?? typeof(Transform).Assembly.GetType("UnityEngine." + typeName);
                    GameObject child = go.transform.Find(c[1]).gameObject;
                    if (c[2].StartsWith("-"))
                    {
                        EngineHost.Lacks(child, t);
                        continue;
                    }
                    if (t != null && child.GetComponents(t).Length == 0)
                    {
                        child.AddComponent(t);
                    }
                    for (int i = 3; i < c.Length; i++)
                    {
                        Set(child.GetComponent(t), c[i]);
                    }
                }
            }
            foreach (string[] c in Tags)
            {
                Type script = GameType(c[0]);
                if (c[0] == name || (script != null && go.GetComponents(script).Length > 0))
                {
                    go.transform.Find(c[1]).gameObject.tag = c[2];
                }
            }
            foreach (string[] c in Inactive)
            {
                Type script = GameType(c[0]);
                if (c[0] == name || (script != null && go.GetComponents(script).Length > 0))
                {
                    go.transform.Find(c[1]).gameObject.SetActive(false);
                }
            }
        }

        private static void Set(Component target, string value)
        {
            string member = value.Substring(0, value.IndexOf('='));
            string text = value.Substring(member.Length + 1);
            Type type = target.GetType();
            FieldInfo field = type.GetField(member);
            PropertyInfo property = field == null ? type.GetProperty(member) : null;
            Type valueType = field != null ? field.FieldType : property.PropertyType;
            // a field that points at an object of the prefab: the value is its path under the component's object
            // ("/Root/path": an object of another root of the scene)
            Func<Transform> at = () => text.StartsWith("/") ? Root(text.Substring(1)) : target.transform.Find(text);
            // a list of such objects: their paths, comma separated
            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = valueType.GetGenericArguments()[0];
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(valueType);
                foreach (string path in text.Split(','))
                {
                    // "../": from the object's parent
                    Transform each = target.transform;
                    string rest = path;
                    for (; rest.StartsWith("../"); rest = rest.Substring(3))
                    {
                        each = each.parent;
                    }
                    each = each.Find(rest);
                    list.Add(item == typeof(GameObject) ? (object)each.gameObject : each.GetComponent(item));
                }
                field.SetValue(target, list);
                return;
            }
            object v = valueType == typeof(AnimationClip) ? ((Animation)target).GetClip(text)
                : valueType == typeof(AnimationCurve) ? GCurve.GetCurve(text)
                : valueType == typeof(Vector3) ? new Func<float[], object>(f => new Vector3(f[0], f[1], f[2]))(Array.ConvertAll(text.Split(','), float.Parse))
                : valueType == typeof(GameObject) ? at().gameObject
                : typeof(Component).IsAssignableFrom(valueType) ? at().GetComponent(valueType)
                : valueType == typeof(Vector3) ? new Vector3(Number(text, 0), Number(text, 1), Number(text, 2))
                : valueType.IsEnum ? Enum.Parse(valueType, text) : Convert.ChangeType(text, valueType, System.Globalization.CultureInfo.InvariantCulture);
            // the placeholder the engine stand-in made for the field while it was empty goes
            Component filled = field != null ? field.GetValue(target) as Component : null;
            if (filled != null && filled != (object)v && filled.transform.parent == target.transform && filled.name == member)
            {
                UnityEngine.Object.DestroyImmediate(filled.gameObject);
            }
            if (field != null)
            {
                field.SetValue(target, v);
            }
            else
            {
                property.SetValue(target, v);
            }
        }

        // The n-th of the comma separated numbers of a vector ("x,y,z").
        private static float Number(string text, int n)
        {
            return float.Parse(text.Split(',')[n], System.Globalization.CultureInfo.InvariantCulture);
        }

        // The object at a path from a scene root (roots not yet active included).
        private static Transform Root(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in EngineHost.AllObjects)
            {
                if (root != null && root.transform.parent == null && root.name == parts[0])
                {
                    return parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                }
            }
            return null;
        }

        private static readonly Assembly game = typeof(LoaderMain).Assembly;
        private static readonly HashSet<MonoBehaviour> wired = new HashSet<MonoBehaviour>();
        private static readonly Dictionary<string, Type> gameTypes = new Dictionary<string, Type>();

        // A type of the game by name, looked up once (Wire runs every frame).
        private static Type GameType(string name)
        {
            Type t;
            if (!gameTypes.TryGetValue(name, out t))
            {
                gameTypes[name] = t = game.GetType(name);
            }
            return t;
        }

        // Wires the events of every script in the scene that was not wired yet.
        public static void Wire()
        {
            AddScripts();
            wired.RemoveWhere(b => b == null);
            // one pass over the scene's scripts (Wire runs every frame)
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                MonoBehaviour script = (MonoBehaviour)o;
                Type t = script.GetType();
                if (t.Assembly != game || !WiredTypes.Contains(t.FullName) || wired.Contains(script))
                {
                    continue;
                }
                foreach (string[] e in Wiring)
                {
                    if (e[0] == t.FullName)
                    {
                        Hook(script, e[1], e[2], e[3]);
                    }
                }
                wired.Add(script);
            }
        }

        private static readonly HashSet<string> WiredTypes = new HashSet<string>(Array.ConvertAll(Wiring, w => w[0]));

        private static void AddScripts()
        {
            foreach (GameObject go in new List<GameObject>(EngineHost.AllObjects))
            {
                if (go == null)
                {
                    continue;
                }
                foreach (string[] s in Scripts)
                {
                    Type t = GameType(s[1]);
                    if (t != null && (go.name == s[0] || go.name == s[0] + "(Clone)")
                        && !Array.Exists(go.GetComponents<Component>(), c => t.IsInstanceOfType(c)))
                    {
                        go.AddComponent(t);
                    }
                }
            }
        }

        private static void Hook(MonoBehaviour script, string path, string kind, string method)
        {
            Transform child = script.transform.Find(path);
            if (child == null)
            {
                return;
            }
            if (kind == "scrollbar")
            {
                child.GetComponent<UIScrollView>().verticalScrollBar = script.transform.Find(method).GetComponent<UIScrollBar>();
                return;
            }
            if (kind == "group")
            {
                child.GetComponent<UIToggle>().group = int.Parse(method);
                return;
            }
            EventDelegate call = new EventDelegate(script, method);
            if (kind == "click")
            {
                EventDelegate.Add(child.GetComponent<UIButton>().onClick, call);
            }
            else if (kind == "submit")
            {
                EventDelegate.Add(child.GetComponent<UIInput>().onSubmit, call);
            }
            else if (kind == "toggle")
            {
                EventDelegate.Add(child.GetComponent<UIToggle>().onChange, call);
            }
            else if (kind == "slider")
            {
                EventDelegate.Add(child.GetComponent<UISlider>().onChange, call);
            }
            else if (kind == "blur")
            {
                EventDelegate.Add(child.GetComponent<UIBluredBackground>().click, call);
            }
            else if (kind == "checks")
            {
                EventDelegate.Add(child.GetComponent<MyCheckBoxMgr>().onChange, call);
            }
            else if (kind == "counter")
            {
                // the slider's changes shown by its label's counter (method of the counter, the slider its
                // parameter); wired a frame after the script came, it shows the value set meanwhile
                UISlider slider = child.GetComponent<UISlider>();
                EventDelegate show = new EventDelegate(child.GetComponentInChildren<UILabelCounter>(), method);
                show.parameters[0].obj = slider;
                EventDelegate.Add(slider.onChange, show);
                show.Execute();
            }
            else if (kind == "finished" && child.GetComponent<ProgressRoll>() != null)
            {
                EventDelegate.Add(child.GetComponent<ProgressRoll>().onFinished, call);
            }
        }
    }
}
