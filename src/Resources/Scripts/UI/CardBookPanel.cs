/*
 * Drives a card collection panel: it lists the player's opened cards, or every card in the table,
 * for the selected country tab, narrowed by five drop-down filters and ordered by SortCardTable.
 * Country toggles and filter sub-menu toggles call back into OnToggleCountryChange and
 * OnToggleFilterMenuChanged, which update the shared filterValue and mEditCountry state and then
 * rebuild the list through ResetData. A reward-bag area tied to a per-country achievement shows a
 * claim button, press-and-hold tips, a fly-in animation and a button that loads the "Bag" scene.
 * Re-enabling the panel after its first ResetData defers a refresh to the next Update, which
 * reselects the default country tab.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using GameConfig;

public class CardBookPanel : MonoBehaviour
{
    //
    // Const
    //
    public const int StateUnfold = 0;
    public const int StateFold = 1;

    //
    // Config
    //
    private const int defaultCountry = 2;
    /// <summary>
    /// Cards per row container, indexed by StateIdx: 9 while unfolded (StateUnfold) and 6 while
    /// folded (StateFold).
    /// </summary>
    public  static int[] CardCount = new int[] { 9, 6 };
    /// <summary>
    /// Display style of each filter drop-down, indexed the same way as filterValues and
    /// filterValue.
    /// </summary>
    private static CardFilterMenu.CardFilterType[] filterType = new CardFilterMenu.CardFilterType[] {
        CardFilterMenu.CardFilterType.COST, // 2019-04-22 新增水晶随便用card_filter_menu 的次类别。
        CardFilterMenu.CardFilterType.NORMAL,
        CardFilterMenu.CardFilterType.NORMAL,
        CardFilterMenu.CardFilterType.COLOR,
        CardFilterMenu.CardFilterType.NORMAL
    };
    /// <summary>
    /// Selectable values per filter slot, in menu order; entry 0 (int.MinValue) means "no filter".
    /// ResetData reads slot 0 as cost, 1 as mode, 2 as support, 3 as color and 4 as material; for
    /// example, picking the third cost entry stores 1 in filterValue[0].
    /// </summary>
    private static int[][] filterValues = new int[][] {
        new int[] {int.MinValue, 0, 1, 2, 3, 4, 5},
        new int[] {int.MinValue, 1, 2, 3, 4},
        new int[] {int.MinValue, 1, 2},
        new int[] {int.MinValue, 2, 3, 4, 5, 6, 7, 8},
        new int[] {int.MinValue, 0, 2} //Definition.CardMaterial.All, Definition.CardMaterial.Normal, Definiton.CardMaterial.Premium
	};
    /// <summary>
    /// Bootcamp step that gates the "new" badge of each country tab, indexed like toggleCountry; 0
    /// means the badge is never gated.
    /// </summary>
    private static int[] countryBootcampStep = new int[] {
        0,
        10000,
        10003,
        10004,
        10005
    };
    /// <summary>
    /// Achievement id behind each country's reward bag, indexed like toggleCountry; 0 means that
    /// country has no bag.
    /// </summary>
    private static int[] achievementList = new int[] {
        0,
        1000,
        0,
        1001,
        1002
    };
    private UIToggle[] toggleCountry;
    private bool mStarted = false;
    private bool mIsReOpened = false;
    private UIGrid gridFilter;
    private UIToggle toggleShowAll;
    /// <summary>
    /// Current value of each filter slot, all starting as int.MinValue, so nothing is filtered
    /// until a sub-menu entry is chosen.
    /// </summary>
    private int[] filterValue = new int[] { int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue};
    private UIInput inputSearch;
    /// <summary>
    /// Country whose card set is being edited; 0 means none, and every country tab is shown.
    /// </summary>
    private int mEditCountry = 0;

    private UIShortcutGrid mGrid;
    private GameObject prefabFilterMenu;
    /// <summary>
    /// Ids of opened cards flagged IsNew, captured once in Awake and shrunk only by RemoveNewCard.
    /// </summary>
    private List<int> newCardIdList = new List<int>();
    private UIShortcutContainerOpenedCardPage mShortcutContainer;

    public int StateIdx { get; set; }

    public float filterWidth = 451f;
    public CardSetDetailPanel cardSetPanel;

    /// <summary>
    /// Returns the index of the first toggled-on country tab, or -1 when none is on; callers treat
    /// -1 as "do nothing".
    /// </summary>
    public int GetCountry()
    {
        int select = -1;
        for (int i = 0; i < toggleCountry.Length; ++i)
            if( toggleCountry[i].value )
            {
                select = i;
                break;
            }
        return select;
    }

    /// <summary>
    /// OnClickButtonBag disables ButtonBag when it is pressed, so a disabled button reads as
    /// "already clicked".
    /// </summary>
    public bool BtnBagClicked
    {
        get
        {
            UIButton button = transBag.Find("ButtonBag").GetComponent<UIButton>();
            return !button.isEnabled;
        }
    }

    public bool IsNewCard(int cardId)
    {
        return newCardIdList.Contains(cardId);
    }

    /// <summary>
    /// Refreshes the card's shortcut only when the id was actually in the list, so repeated calls
    /// are harmless.
    /// </summary>
    public void RemoveNewCard(int cardId)
    {
        if (newCardIdList.Remove(cardId))
        {
            UIShortcutOpenedCard sc = UIShortcutOpenedCard.GetItemById(cardId);
            sc.UpdateView();
        }
    }

    // Update per country
    public void UpdateNewCountByCountry(int country)
    {
        // Stays 0 when the tab is gated, which hides the badge below.
        int newCount = 0;

        int step = countryBootcampStep[country];
        UIToggle toggle = toggleCountry[country];
        OpenedCardMgr ocm = OpenedCardMgr.Instance;
        UILabel labelNew = toggle.transform.Find("New").GetComponent<UILabel>();

        // Counts are shown only for ungated tabs, or once the bootcamp check passes for this step.
        if (step == 0 || !BootcampMgr.Instance.CheckBlockById(step, false))
        {
            int maxNum = 100;
            string maxStr = "99+";
            newCount = ocm.GetNewNumByCountry(country);

            // Counts of 100 or more are capped in text; for example, 150 new cards shows "99+".
            if (newCount < maxNum)
                labelNew.text = newCount.ToString();
            else
                labelNew.text = maxStr;
        }
        // A zero count hides the badge, whether it was gated or there really are no new cards.
        labelNew.gameObject.SetActive(newCount > 0);
    }

    public void UpdateNewCount()
    {
        for (int i = 0; i < toggleCountry.Length; ++i)
        {
            UpdateNewCountByCountry(i);
        }
    }

    /// <summary>
    /// Gathers the card ids of every valid shortcut, container by container in grid order, skipping
    /// empty slots.
    /// </summary>
    public List<int> GetCardIdList()
    {
        List<int> idList = new List<int>();

        UIShortcutContainerOpenedCard[] components = mGrid.GetComponentsInChildren<UIShortcutContainerOpenedCard>();
        foreach(UIShortcutContainerOpenedCard container in components)
        {
            foreach(UIShortcut shortcut in container.ShortcutList)
            {
                if (shortcut.IsValid())
                {
                    idList.Add((shortcut as UIShortcutOpenedCard).CardId);
                }
            }
        }
        return idList;
    }

    // 计算第几个shortcut
    public UIShortcutOpenedCard GetShortcutByIndex(int index)
    {
        // Converts a flat index into a row container and slot; unfolded (9 per row), index 20
        // gives container 2 and slot 2.
        int column = CardCount[StateIdx];
        int containerIndex = index / column;
        Transform trans = mGrid.GetChild(containerIndex);
        if (trans != null)
        {
            return trans.GetComponent<UIShortcutContainerOpenedCard>().GetShortcutByIndex(index % column) as UIShortcutOpenedCard;
        }

        return null;
    }

    /// <summary>
    /// Asks each row container to redraw its shortcuts, for example after the edit country changes.
    /// </summary>
    public void UpdateAllShortcut()
    {
        UIShortcutContainerOpenedCard[] shortcuts = mGrid.GetComponentsInChildren<UIShortcutContainerOpenedCard>();
        foreach(UIShortcutContainerOpenedCard container in shortcuts)
        {
            container.UpdateAllShortcut();
        }
    }

    /// <summary>
    /// OnClickRewardBag disables ButtonReward while a claim is pending, so a disabled button means
    /// the reward was requested.
    /// </summary>
    public bool QueryRewardExtendBag
    {
        get
        {
            UIButton button = transBag.Find("ButtonReward").GetComponent<UIButton>();
            return !button.isEnabled;
        }
    }
    //
    // UI method
    //
    private Transform transBag;
    /// <summary>
    /// Finds the UI parts, wires the event handlers and records the new cards before any refresh
    /// runs.
    /// </summary>
    private void Awake()
    {
        prefabFilterMenu = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Filter_Menu");

        StateIdx = StateUnfold;

        string[] list = new string[] {
            "ToggleCountry/Toggle5",
            "ToggleCountry/Toggle2",
            "ToggleCountry/Toggle1",
            "ToggleCountry/Toggle3",
            "ToggleCountry/Toggle4"
		};
        // Every country toggle joins radio group 1, so at most one is on; EnterCardSet and
        // LeaveCardSet look up the active one in this group.
        toggleCountry = new UIToggle[list.Length];
        for (int i = 0; i < list.Length; ++i)
        {
            toggleCountry[i] = transform.FindChild(list[i]).GetComponent<UIToggle>();
            toggleCountry[i].group = 1;
        }

        // The filter grid's collider acts as a full-screen mask; it stays off until a sub-menu
        // opens, and pressing it closes that sub-menu.
        gridFilter = GameObject.Find("CardSetPanel/ToggleFilter").GetComponent<UIGrid>();
        gridFilter.collider2D.enabled = false;
        UIEventListener.Get(gridFilter.gameObject).onPress = OnPressGridFilterMask;

        UIToggle[] list2 = gridFilter.GetComponentsInChildren<UIToggle>();
        foreach (UIToggle toggle in list2)
            toggle.group = 8;
        // Filter toggles share group 8 and split filterWidth evenly; with five toggles each cell
        // is 90.2 wide.
        gridFilter.cellWidth = filterWidth / list2.Length;

        toggleShowAll = GameObject.Find("CardSetPanel/CheckBox/ShowAll").GetComponent<UIToggle>();
        toggleShowAll.value = false; //default not chosen

        mGrid = transform.FindChild("Content/ScrollView/PageGrid").GetComponent<UIShortcutGrid>();
        mShortcutContainer = GetComponent<UIShortcutContainerOpenedCardPage>();

        foreach (var data in OpenedCardMgr.Instance.Data)
        {
            OpenedCard newCard = data.Value;

            if(newCard.IsNew)
            {
                newCardIdList.Add(newCard.Cid);
            }
        }

        transBag = transform.Find("RewardBag");
        RewardProp rewardProp = transBag.Find("Reward_Prop").GetComponent<RewardProp>();
        UIEventListener.Get(rewardProp.transform.Find("Item/ExtendBag").gameObject).onPress = OnPressRewardBag; // 让ExtendBag的图标照常显示

        UIButton buttonReward = transBag.Find("ButtonReward").GetComponent<UIButton>();
        UIEventListener.Get(buttonReward.gameObject).onClick = OnClickRewardBag;

        UIButton button = transBag.Find("ButtonBag").GetComponent<UIButton>();
        UIEventListener.Get(button.gameObject).onClick = OnClickButtonBag;
        UISprite spriteBg = transBag.Find("ButtonBag/Background").GetComponent<UISprite>();
        // Clicking the bag background hides the reward button through UpdateRewardBag;
        // OnGetRewardBag blocks that click while its animation plays.
        EventDelegate.Add(spriteBg.GetComponent<UIWidgetBackground>().click, this.UpdateRewardBag);

        // The bag area starts hidden.
        transBag.gameObject.SetActive(false);
    }

    /// <summary>
    /// 如果大弹窗按钮不可点击，返回空
    /// 如果拿到大弹窗，但是成就状态已经是Finished，则返回空
    /// </summary>
    /// <returns></returns>
    private Achievement GetRewardBagAchievement()
    {
        // Gives null when no country tab is on, when the country has no bag achievement, or when
        // that achievement is missing or already finished.
        int country = GetCountry();
        if (country < 0)
            return null;
        int ia = achievementList[country];
        if (ia == 0)
            return null;

        Achievement achievement = AchievementMgr.Instance.GetItemById(ia);
        if (achievement == null || achievement.IsFinished)
            return null;
        return achievement;
    }

    /// <summary>
    /// 点击翻牌单卡包
    /// </summary>
    /// <param name="go"></param>
    private void OnClickRewardBag(GameObject go)
    {
        // Clicks are ignored when GetRewardBagAchievement gives null.
        Achievement achievement = GetRewardBagAchievement();
        if (achievement == null)
            return;

        // When the achievement is met, it shows the loading overlay, disables the button so
        // QueryRewardExtendBag reads true, and claims the reward; otherwise it shows a hint with
        // the required count and the reward item's name.
        if (achievement.CheckFinish()) // Achievement满足领取奖励条件
        {
            Loading.Begin(0.4f);
            UIButton buttonReward = transBag.Find("ButtonReward").GetComponent<UIButton>();
            buttonReward.isEnabled = false;

            achievement.GetReward();
        }
        else
        {
            int need = achievement.Config.Finish.Num;
            int itemId = achievement.Config.Reward.ItemID;
            ItemData item = Prop.propItem.Get(itemId);
            HintContainer.Create(Prop.GetText(10224, need, item.Name));
        }
    }
    /// <summary>
    /// 没有气泡，直接show出道具的名字/描述
    /// </summary>
    private void ShowRewardBagTips()
    {
        Achievement achievement = GetRewardBagAchievement();
        if (achievement == null)
            return;

        GameConfig.StageDataReward reward = achievement.Config.Reward;
        RewardProp rewardProp = transBag.Find("Reward_Prop").GetComponent<RewardProp>();
        GameConfig.ItemData item = GameConfig.Prop.propItem.Get(reward.ItemID);
        UIWidget icon = rewardProp.ExtendBag;
        // The tip is anchored on the bag icon and hides itself after tipsStay seconds.
        Tips tips = Tips.Create(icon, item.Comments, item.Name);
        tips.Invoke("Hide", tipsStay);
    }

    /// <summary>
    /// Seconds a press must be held before the tip appears (tipsHold) and seconds the tip stays
    /// visible (tipsStay).
    /// </summary>
    public float tipsHold = 0.5f;
    public float tipsStay = 3f;
    private void OnPressRewardBag(GameObject go, bool isPress)
    {
        Achievement achievement = GetRewardBagAchievement();
        if (achievement == null)
            return;

        // Pressing schedules the tip after tipsHold; releasing sooner cancels it, so a short tap
        // shows nothing.
        if (isPress)
            this.Invoke("ShowRewardBagTips", tipsHold);
        else
            this.CancelInvoke("ShowRewardBagTips");
    }

    /// <summary>
    /// 隐藏翻牌单卡包的领取按钮
    /// </summary>
    public void UpdateRewardBag()
    {
        // Hides the claim button, whatever the achievement's state.
        UIButton button = transBag.Find("ButtonReward").GetComponent<UIButton>();
        button.gameObject.SetActive(false); // 栏位不足优化，暂时现在转储页面把翻牌单卡包隐藏，待以后开启使用。
    }

    /// <summary>
    /// 翻牌单卡包飞入转储页面
    /// </summary>
    public void GetRewardBag()
    {
        // Same guards as GetRewardBagAchievement, except that a finished achievement is still
        // accepted here.
        int country = GetCountry();
        if (country < 0)
            return;
        int ia = achievementList[country];
        if (ia == 0)
            return;

        Achievement achievement = AchievementMgr.Instance.GetItemById(ia);
        if (achievement == null)
            return;

        UIButton button = transBag.Find("ButtonReward").GetComponent<UIButton>();
        button.gameObject.SetActive(false); // 栏位不足优化，暂时现在转储页面把翻牌单卡包隐藏，待以后开启使用。

        StartCoroutine(OnGetRewardBag(achievement));
    }

    /// <summary>
    /// Plays the reward animation: the bag button and reward item appear, the icon fades in over
    /// one second, then the background fades in and the icon flies into the bag button.
    /// </summary>
    private IEnumerator OnGetRewardBag(Achievement achievement)
    {
        // Ends the loading overlay that OnClickRewardBag starts before it claims the reward.
        Loading.End();

        UIButton btnBag = transBag.Find("ButtonBag").GetComponent<UIButton>();
        btnBag.gameObject.SetActive(true);
        GameConfig.StageDataReward reward = achievement.Config.Reward;
        int itemId = reward.ItemID;
        int itemNum = reward.ItemCount;
        RewardProp rewardProp = transBag.Find("Reward_Prop").GetComponent<RewardProp>();
        rewardProp.gameObject.SetActive(true);
        rewardProp.UpdateItemInfo(itemId, itemNum);

        UISprite sourceIcon = rewardProp.ExtendBag;
        sourceIcon.alpha = 0f;
        TweenAlpha.Begin(sourceIcon.gameObject, 1f, 1f); // 显示额外栏位图标

        yield return new WaitForSeconds(1f);

        UISprite spriteBg = transBag.Find("ButtonBag/Background").GetComponent<UISprite>();
        spriteBg.alpha = 0f;
        TweenAlpha.Begin(spriteBg.gameObject, 1f, 1f); // 开启栏位提示显示
        // Background clicks stay blocked until the fly-in has had a second to finish, so
        // UpdateRewardBag cannot run mid-animation.
        spriteBg.GetComponent<UIWidgetBackground>().enabledClick = false;

        // The flying copy carries the reward count and takes the icon's sprite, while the original
        // reward item is hidden at once.
        GameObject prefab = UIFlyTo.Begin(sourceIcon.gameObject, btnBag.gameObject, "Prefabs/UI/Battle/BattleResultBag", rewardProp.GetNum());
        prefab.GetComponent<UISprite>().spriteName = sourceIcon.spriteName;

        rewardProp.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        spriteBg.GetComponent<UIWidgetBackground>().enabledClick = true;
    }

    private void OnClickButtonBag(GameObject go)
    {
        // The bootcamp check can block the bag entirely, in which case the button stays enabled.
        if (BootcampMgr.Instance.CheckBlockById(10006, true))
        {
            return;
        }

        // Disabling the button prevents double clicks and is what BtnBagClicked reports.
        go.GetComponent<UIButton>().isEnabled = false;
        Loading.Begin(0.4f);
        // Loads the "Bag" scene directly if the bag data is already loaded; otherwise it requests
        // the items from the server first.
        if (ExtendBagMgr.Instance.IsLoaded)
        {
            StartCoroutine(GApplication.LoadLevel("Bag"));
        }
        else
        {
            Server.Send(NetProtocol.Server.getItem());
        }
    }

    // 暂时增加专门loading场景的方法
    public void LoadLevelFadeoutLoading(string name)
    {
        // Starts the scene load for the given scene name as a coroutine on this panel.
        StartCoroutine(GApplication.LoadLevel(name));
    }

    /// <summary>
    /// Runs the deferred refresh that OnEnable requested, once per re-enable.
    /// </summary>
    private void Update()
    {
        if (mIsReOpened)
        {
            ReOpen();
            mIsReOpened = false;
        }
    }
    /// <summary>
    /// Badges are refreshed on every enable, but a full reopen is requested only after ResetData
    /// has run once (mStarted).
    /// </summary>
    void OnEnable()
    {
        UpdateNewCount();

        if (mStarted)
            mIsReOpened = true;
    }
    /// <summary>
    /// Brings the panel back to the default country tab (index 2): if it is already selected, the
    /// list is rebuilt directly; otherwise a click is simulated, and the tab's change handler
    /// rebuilds it.
    /// </summary>
    void ReOpen()
    {
        int select = GetCountry();
        if (select == defaultCountry)
            ResetData();
        else
            toggleCountry[defaultCountry].SendMessage("OnClick");
    }

    public void ResetData()
    {
        // toggleShowAll is null until Awake has run, so early calls do nothing.
        if (toggleShowAll == null)
            return;

        bool showAll = toggleShowAll.value;
        int country = GetCountry();
        if (country < 0)
            return;

        // Refreshes the reward bag if achievements are loaded; otherwise it requests them from the
        // server and builds the list anyway.
        if( AchievementMgr.Instance.IsLoaded )
        {
            UpdateRewardBag();
        }
        else
        {
            Server.Send(NetProtocol.Server.loadAche());
        }
        // Each slot equal to int.MinValue skips its test; the first failing test rejects the card,
        // and the remaining tests are not checked.
        int cost = filterValue[0];
        int mode = filterValue[1];
        int support = filterValue[2];
        int color = filterValue[3];
        int material = filterValue[4];
        Dictionary<int, OpenedCard> openedCardMap = OpenedCardMgr.Instance.Data;
        PropCard propCard = Prop.propCard;
        bool accept;
        List<int> idList = new List<int>();
        // With "show all" on, it walks the whole card table; otherwise it walks only the opened
        // cards.
        if (showAll)
        {
            foreach (DictionaryEntry de in propCard)
            {
                int cardId = (int)de.Key;
                CardData data = de.Value as CardData;
                accept = true;
                // The country value is compared with the tab index from GetCountry, so card data
                // and toggleCountry must use the same numbering.
                if (data.Args.Country != country)
                    accept = false;
                else if (!cost.Equals(int.MinValue) && data.Args.Cost != cost)
                    accept = false;
                else if (!mode.Equals(int.MinValue) && data.Args.Mode != mode)
                    accept = false;
                else if (!support.Equals(int.MinValue) && data.Args.Support != support)
                    accept = false;
                else if (!color.Equals(int.MinValue) && data.Args.Color != color)
                    accept = false;
                else if (!material.Equals(int.MinValue) && material != CardData.GetCardMaterial(cardId))
                    accept = false;
                // Hidden cards are listed only once the player has opened them.
                if (accept && !data.IsHide())
                    idList.Add(cardId);
                else if(accept && data.IsHide() && OpenedCardMgr.Instance.GetCardById(cardId) != null)
                    idList.Add(cardId);
            }
        }
        else
        {
            foreach (var de in openedCardMap)
            {
                int cardId = de.Key;
                OpenedCard data = de.Value;
                accept = true;
                if (data.Country != country)
                    accept = false;
                else if (!cost.Equals(int.MinValue) && data.Cost != cost)
                    accept = false;
                else if (!mode.Equals(int.MinValue) && data.Mode != mode)
                    accept = false;
                else if (!support.Equals(int.MinValue) && data.Support != support)
                    accept = false;
                else if (!color.Equals(int.MinValue) && data.Color != color)
                    accept = false;
                else if (!material.Equals(int.MinValue) && data.Material != material)
                    accept = false;
                if (accept)
                    idList.Add(cardId);
            }
        }
        // Sorts before display, so the grid order does not depend on dictionary order.
        idList.Sort(SortCardTable);
        // Rebuilds the grid with the row width of the current fold state.
        mShortcutContainer.UpdateView(idList, CardCount[StateIdx], 0);
        mStarted = true;
    }

    /// <summary>
    /// Each criterion adds a power of two to whichever card wins it: card id 1, cid 2, lower color
    /// 4, higher cost 8, card style 16. Each weight exceeds the sum of all lower ones (1+2+4+8=15),
    /// so the highest criterion that differs decides the order. A positive result places cardId0
    /// after cardId1; equal ids give 0.
    /// </summary>
    private int SortCardTable(int cardId0, int cardId1)
    {
        int baseId0 = CardData.GetCardBaseId(cardId0);
        int baseId1 = CardData.GetCardBaseId(cardId1);
        CardData a = Prop.propCard.Get(baseId0);
        CardData b = Prop.propCard.Get(baseId1);

        // The higher the score, the higher is the sorting.
        int scoreA = 0;
        int scoreB = 0;
        int power = 1; // 2 ^ score.index

        // For example, with equal style, a cost of 3 against 2 gives scoreA 8, which beats scoreB
        // 3 even if the other card wins on both cid and id.
        if (cardId0 > cardId1)
            scoreA = scoreA + power;
        if (cardId0 < cardId1)
            scoreB = scoreB + power;

        power = power * 2;
        // cid
        int cid0 = a.Args.Cid;
        int cid1 = b.Args.Cid;
        if (cid0 > cid1)
            scoreA = scoreA + power;
        if (cid0 < cid1)
            scoreB = scoreB + power;

        power = power * 2;
        // 颜色
        if (a.Args.Color < b.Args.Color)
            scoreA = scoreA + power;
        if (a.Args.Color > b.Args.Color)
            scoreB = scoreB + power;

        power = power * 2;
        // 费用
        if (a.Args.Cost > b.Args.Cost)
            scoreA = scoreA + power;
        if (a.Args.Cost < b.Args.Cost)
            scoreB = scoreB + power;

        power = power * 2;
        // EP/HP
        if (a.GetCardStyle() > b.GetCardStyle())
            scoreA = scoreA + power;
        if (a.GetCardStyle() < b.GetCardStyle())
            scoreB = scoreB + power;

        // The difference of the two scores carries the sign of the deciding criterion.
        return scoreA - scoreB;
    }

    /// <summary>
    /// Returns -1 when the content height equals the tween's start value, 1 when it equals the end
    /// value, and 0 while the tween is between them.
    /// </summary>
    public int CheckToFold()
    {
        UIWidget widget = transform.FindChild("Content").GetComponent<UIWidget>();
        TweenHeight tween = widget.GetComponent<TweenHeight>();

        if (widget.height == tween.from)
            return -1;
        else if (widget.height == tween.to)
            return 1;
        else
            return 0;
    }

    public void Fold()
    {
        // Cycles through the entries of CardCount, switching between 9 and 6 cards per row, and
        // re-lays out the current ids.
        StateIdx = (StateIdx + 1) % CardCount.Length;
        int count = CardCount[StateIdx];

        mShortcutContainer.UpdateView(count, 0);
    }

    /// <summary>
    /// When the target tab or tab 0 is already on, a click would not change anything, so the
    /// handler is run by hand with UIToggle.current set to the active group-1 toggle. The current
    /// toggle is cleared afterwards, because OnToggleCountryChange returns early without it.
    /// </summary>
    public void EnterCardSet(int country)
    {
        mEditCountry = country;
        if (toggleCountry[country].value || toggleCountry[0].value)
        {
            UIToggle.current = UIToggle.GetActiveToggle(1);
            OnToggleCountryChange();
            UIToggle.current = null;
        }
        else
            toggleCountry[country].SendMessage("OnClick");

        UpdateAllShortcut();
    }

    /// <summary>
    /// Clears the edit country and reruns the change handler, which shows every tab again and
    /// rebuilds the list.
    /// </summary>
    public void LeaveCardSet()
    {
        mEditCountry = 0;
        UIToggle.current = UIToggle.GetActiveToggle(1);
        OnToggleCountryChange();
        UIToggle.current = null;

        UpdateAllShortcut();
    }
    /// <summary>
    /// Rebuilds the list, then registers the country change handler on each country toggle that has
    /// no handlers yet, so repeated calls do not add it twice.
    /// </summary>
    public void OnToggleShowAll()
    {
        ResetData();

        EventDelegate onChanged = new EventDelegate(OnToggleCountryChange);
        for (int i = 0; i < toggleCountry.Length; ++i)
            if(toggleCountry[i].onChange.Count == 0)
                EventDelegate.Add(toggleCountry[i].onChange, onChanged);
    }
    /// <summary>
    /// Reacts only to the toggle being turned on, since turning a radio tab off also fires
    /// onChange.
    /// </summary>
    public void OnToggleCountryChange()
    {
        UIToggle current = UIToggle.current;
        if (current == null || !current.value)
            return;
        bool changed = false;
        // While a set is being edited, only tab 0 and the edited country's tab stay visible;
        // otherwise all tabs are shown. The tab grid is repositioned only when a tab's visibility
        // actually changed.
        if (mEditCountry > 0)
        {
            for (int i = 0; i < toggleCountry.Length; ++i)
            {
                int index = i;
                bool active = (index == mEditCountry || index == 0);
                if (toggleCountry[i].gameObject.activeSelf != active)
                {
                    toggleCountry[i].gameObject.SetActive(active);
                    changed = true;
                }
            }
        }
        else
        {
            bool active = true;
            for (int i = 0; i < toggleCountry.Length; ++i)
            {
                if (toggleCountry[i].gameObject.activeSelf != active)
                {
                    toggleCountry[i].gameObject.SetActive(active);
                    changed = true;
                }
            }
        }
        if (changed)
        {
            transform.FindChild("ToggleCountry").GetComponent<UIGrid>().repositionNow = true;
        }
        ResetData();
    }
    /// <summary>
    /// Handles a pick in an open filter sub-menu: it updates the filter's label and value, closes
    /// the sub-menu and rebuilds the list.
    /// </summary>
    public void OnToggleFilterMenuChanged()
    {
        UIToggle current = UIToggle.current;
        UIShortcutGrid grid = current.GetComponentInParent<UIShortcutGrid>();
        UIToggle parent = grid.GetComponentInParent<UIToggle>();
        // A toggle turning off is acted on only when it is the touched object, which means the
        // selected entry was tapped again; that closes the menu without changing the filter. An
        // entry switched off by another entry in its group is ignored.
        if (!current.value)
        {
            if (UICamera.currentTouch != null && UICamera.currentTouch.current == current.gameObject) // reset filter
            {
                parent.value = false;
                foreach (Transform trans in grid.GetChildList())
                {
                    NGUITools.Destroy(trans.gameObject);
                }
            }
            return;
        }
        // The entry created as the current selection starts on, and turning it on again must not
        // re-apply the filter or animate.
        if (current.startsActive)
            return;

        // The filter slot is the parent toggle's position in the filter row, and the entry's
        // position in the sub-menu selects the value from filterValues.
        int filterIdx = gridFilter.GetIndex(parent.transform);
        int index = grid.GetIndex(current.transform);
        int value = filterValues[filterIdx][index];
        GameConfig.StringTable stringTable = Prop.stringTable;
        string text = string.Empty;

        // Entry 0 resets the label to the filter's title; other entries show their sub-title.
        if (index == 0)
        {
            text = stringTable.CardFilterTitle[filterIdx];
        }
        else
        {
            text = stringTable.CardFilterSubTitles[filterIdx][index];
            // The chosen entry is moved out of the sub-menu grid, so the clean-up loop below skips
            // it; it slides onto the filter button and is destroyed when the tween ends.
            current.transform.parent = parent.transform.parent;
            NGUITools.MarkParentAsChanged(current.gameObject);
            TweenPosition.Begin(current.gameObject, 0.2f, parent.transform.localPosition)
                .AddOnFinished(new EventDelegate(() => {
                    NGUITools.Destroy(current.gameObject);
                }));
        }
        CardFilterMenu menu = parent.GetComponent<CardFilterMenu>();
        menu.UpdateView(index, text, filterType[filterIdx]);
        menu.Highlight(index > 0);
        // Stores the value, removes the mask and closes the filter before rebuilding, so the list
        // reflects the new value.
        filterValue[filterIdx] = value;
        gridFilter.collider2D.enabled = false;
        parent.value = false;
        foreach (Transform trans in grid.GetChildList()) // destroy submenu
        {
            NGUITools.Destroy(trans.gameObject);
        }
        ResetData();
    }
    /// <summary>
    /// Opening a filter fills its sub-menu with one entry per sub-title; closing it destroys them.
    /// </summary>
    public void OnToggleFilterChanged()
    {
        UIToggle current = UIToggle.current;
        if (current.value)
        {
            // The filter slot is this toggle's position in the filter row.
            int index = gridFilter.GetIndex(current.transform);
            int curValue = filterValue[index];
            string[] titles = Prop.stringTable.CardFilterSubTitles[index]; 
            int[] values = filterValues[index];
            EventDelegate onChanged = new EventDelegate(OnToggleFilterMenuChanged);
            UIShortcutGrid grid = current.GetComponentInChildren<UIShortcutGrid>();
            for (int i = 0; i < titles.Length; ++i)
            {
                // Entries join group 9 and can all be off, and the entry whose value matches the
                // current filter starts active.
                GameObject go = NGUITools.AddChild(grid.gameObject, prefabFilterMenu);
                CardFilterMenu menu = go.GetComponent<CardFilterMenu>();
                menu.UpdateView(i, titles[i], filterType[index]);
            
                UIToggle toggle = go.GetComponent<UIToggle>();
                if (curValue == values[i])
                    toggle.startsActive = true;
                EventDelegate.Add(toggle.onChange, onChanged);
                toggle.group = 9;
                toggle.optionCanBeNone = true;
            }
            grid.repositionNow = true;
            // Turns on the mask so that a press outside the sub-menu goes to
            // OnPressGridFilterMask.
            gridFilter.collider2D.enabled = true;
        }
        else
        {
            // Destroys the sub-menu entries when the filter closes.
            UIShortcutGrid grid = current.GetComponentInChildren<UIShortcutGrid>();
            foreach (Transform trans in grid.GetChildList())
            {
                NGUITools.Destroy(trans.gameObject);
            }
        }
    }

    /// <summary>
    /// Turns the mask off and closes whichever filter toggle is on in group 8.
    /// </summary>
    private void OnPressGridFilterMask(GameObject go, bool isPress)
    {
        go.collider2D.enabled = false;

        UIToggle active = UIToggle.GetActiveToggle(8);
        if (active != null)
        {
            active.value = false;

            // The sub-menu entries are destroyed only if a UIShortcutGrid is found above the
            // active toggle.
            UIShortcutGrid shortcutGrid = active.GetComponentInParent<UIShortcutGrid>();
            if (shortcutGrid == null)
                return;
            foreach (Transform trans in shortcutGrid.GetChildList())
            {
                NGUITools.Destroy(trans.gameObject);
            }
        }
    }
}



/// <summary>
/// Renders one filter button or sub-menu entry as plain text, a cost label or a color label with an
/// icon, plus an optional highlight.
/// </summary>
public class CardFilterMenu : MonoBehaviour
{
    public enum CardFilterType
    {
        NORMAL,
        COLOR,
        COST // 2019-04-22 新增水晶随便过滤按钮用到的。
    }

    private UILabel labelNormal;
    private UILabel labelCost;
    private UILabel labelColor;
    private UISprite spriteColor;
    private UISprite spriteHighlight;

    /// <summary>
    /// Caches the child labels and sprites; the prefab must contain Label, Cost, Color/Icon and
    /// Highlight children.
    /// </summary>
    void Awake()
    {
        labelNormal = transform.Find("Label").GetComponent<UILabel>();
        labelCost = transform.Find("Cost").GetComponent<UILabel>();
        labelColor = transform.Find("Color").GetComponent<UILabel>();
        spriteColor = labelColor.transform.Find("Icon").GetComponent<UISprite>();
        spriteHighlight = transform.Find("Highlight").GetComponent<UISprite>();
    }
    public void UpdateView(int index, string text, CardFilterType type)
    {
        // Index 0 is always the filter's title, so it is drawn as plain text whatever the filter
        // type.
        if (index == 0)
            type = CardFilterType.NORMAL;
        switch (type)
        {
            case CardFilterType.NORMAL:
                labelNormal.text = text;
                labelNormal.gameObject.SetActive(true);
                labelCost.gameObject.SetActive(false);
                labelColor.gameObject.SetActive(false);
                break;
            case CardFilterMenu.CardFilterType.COST:
                labelCost.text = text;
                labelNormal.gameObject.SetActive(false);
                labelCost.gameObject.SetActive(true);
                labelColor.gameObject.SetActive(false);
                break;
            case CardFilterType.COLOR:
                labelColor.text = text;
                // Color entries take their icon from CardSmall.spriteColorName, using the same
                // index as the entry.
                spriteColor.spriteName = CardSmall.spriteColorName[index];
                labelNormal.gameObject.SetActive(false);
                labelCost.gameObject.SetActive(false);
                labelColor.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Shows the highlight sprite when true; OnToggleFilterMenuChanged turns it on once a filter
    /// has a value other than "all".
    /// </summary>
    public void Highlight(bool value)
    {
        spriteHighlight.enabled = value;
    }
}
