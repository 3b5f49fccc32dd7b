/*
 * Runs the contest lobby screen: it picks a card set and leader card, shows the contest level
 * points and the reward for that level, and starts a contest request. Awake finds each child
 * widget by a fixed path and hooks its click or press handler. Start runs Init, and later
 * re-enables run it again: Init requests any card lists that are missing, restores the player's
 * saved selections, and redraws the level, reward and rank-reward views. mSelectedCardSet and
 * mSelectedLeaderCard hold the selection. They are set only through OnSelectCardSet and
 * OnSelectLeaderCard, and they are read by the play button and by StartMatch. Some buttons turn
 * themselves off while their data loads; the matching public Open methods turn them back on, and
 * the Is...Clicked properties report that off state.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProtocol;

public class ContestMain : MonoBehaviour
{
    /// <summary>
    /// Sprite names used by UpdateView: validPoint for each contest point the player has earned,
    /// invalidPoint for each slot still open.
    /// </summary>
    public const string validPoint = "jade";
    public const string invalidPoint = "jade_frame";

    /// <summary>
    /// Seconds a reward icon must stay pressed before ShowDetailRewardProp runs through Invoke.
    /// </summary>
    public float tipsHold = 0.5f;
    /// <summary>
    /// Seconds after which Tips.Hide is invoked, both after a tip is shown and after the press is
    /// released.
    /// </summary>
    public float stay = 3;

    private int mSelectedCardSet = 0;       // 选择的组卡套ID
    /// <summary>
    /// Both ids stay 0 until a selection is applied; OnClickButtonPlay returns without a hint while
    /// the leader id is 0 or less.
    /// </summary>
    private int mSelectedLeaderCard = 0;    // 选择的领袖卡ID

    private UIShortcutCardSetSelect selectedCardSet;
    private UIShortcutLeaderCardSelect selectedLeaderCard;
    private UIButton btnRank;
    private UIButton btnBuyCard;
    private UIButton btnHelp;
    private UIButton btnPlay;

    private UIGrid rewardGrid;
    private MoneyReward moneyReward;
    private RewardProp rewardProp;
    private MoneyReward diamondReward;

    public UIAtlas atlas;
    private UIGrid levelUpGrid;

    private UIButton btnLockLevel;
    private UILabel labelTitle;
    private UISprite spriteTitle;

    private UISprite spriteNewReward;     //是否奖励排行榜Tips

    /// <summary>
    /// The reward icon currently held down, or null once released; ShowDetailRewardProp does
    /// nothing when it is null.
    /// </summary>
    protected GameObject mObjPressed;

    /// <summary>
    /// Unity calls OnEnable before Start, so this flag stops Init from running twice on first
    /// activation; after that, each re-enable runs Init again.
    /// </summary>
    private bool mStarted;

    //--------------------------------------------------------------
    private void onButtonHomeClick(GameObject button)
    {
        BattleDoorPanel.StartLoadingLevel("Home", 0.0f);
        MainContainer.playOpenDoorAnim = true;
    }

    /// <summary>
    /// Checks run in this order: the opening hours, then the betting sign-in, then the selection.
    /// Each failed check shows its text hint, except a missing leader, which returns silently.
    /// </summary>
    private void OnClickButtonPlay(GameObject go)
    {
        if (!CheckOpen())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11010));
            return;
        }

        // ----------------------------------
        // 押注竞技具有最高优先级；
        // 若正在押注，则不允许进行游戏
        // ----------------------------------
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
        {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }

        if (mSelectedLeaderCard <= 0) { return; }

        CardSet card_set = CardSetMgr.Instance.GetItemBySn(mSelectedCardSet);
        // A missing or empty set gets hint 11103; only a non-empty set is then tested with
        // IsValid, which gets hint 11101 on failure.
        if (card_set == null || card_set.IsEmpty())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11103));
            return;
        }
        if (!card_set.IsValid())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }
        LeaderCard leader_card = LeaderCardMgr.Instance.GetCardById(mSelectedLeaderCard);
        if (leader_card == null) { return; }

        // Only sends the request; no local state changes here.
        Server.Send(NetProtocol.Server.contest(mSelectedCardSet, mSelectedLeaderCard));
    }

    private void OnClickButtonRank(GameObject go)
    {
        // Two rank lists are kept, the old one and the new one, and the list opens only when both
        // are loaded. If either is missing, the button turns off and only the missing lists are
        // requested, so both requests can go out on one click.
        bool rank_loaded = RankContestMgr.Instance.IsLoaded;
        bool rank_loaded2 = RankContestMgr.Instance.IsLoadedNew;               //排行榜新机制
        if (!rank_loaded || !rank_loaded2)
        {
            if (!rank_loaded)
            {
                btnRank.isEnabled = false;
                Server.Send(NetProtocol.Server.loadRankContest());
            }
            if (!rank_loaded2)
            {
                btnRank.isEnabled = false;
                Server.Send(NetProtocol.Server.loadRankContestNew());
            }
        }
        else
        {
            OpenRankListContianer();
        }
    }

    /// <summary>
    /// Turns the rank button back on, which undoes the off state set by OnClickButtonRank, then
    /// builds the rank list.
    /// </summary>
    public void OpenRankListContianer()
    {
        btnRank.isEnabled = true;
        RankListContainer rank_container = RankListContainer.Instance;
        rank_container.Init();
    }

    private void OnClickButtonBuyCard(GameObject go)
    {
        BlackCardGoodsContainer container = BlackCardGoodsContainer.Instance;
        container.UpdateView();
    }

    private void OnClickButtonHelp(GameObject go)
    {
        BattleRuleContainer battleRule = BattleRuleContainer.Instance;
        battleRule.UpdateView(GameConfig.DefineValue.rankRuleList);
    }

    /// <summary>
    /// Sets MainContainer to start PVP matching in mode 3 with the door animation, records the wait
    /// start in local time, loads Home and gives Battle the selected card set.
    /// </summary>
    public void StartMatch()
    {
        MainContainer.pvpMatchingTrigger = true;
        MainContainer.pvpMatchingMode = 3;
        MainContainer.playOpenDoorAnim = true;
        MatchWaitContainer.waitStartTime = System.DateTime.Now;
        BattleDoorPanel.StartLoadingLevel("Home", 0.0f);
        Battle.Instance.SelectCardSet(mSelectedCardSet);
    }

    /// <summary>
    /// If the card set list isn't loaded, the button turns off and shows loading until
    /// OpenCardSetSelectContainer turns it back on; the leader card button below works the same
    /// way.
    /// </summary>
    private void OnClickButtonSelectedCardSet(GameObject go)
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else
        {
            OpenCardSetSelectContainer();
        }
    }

    private void OnClickButtonSelectedLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else
        {
            OpenLeaderCardSelectContainer();
        }
    }

    /// <summary>
    /// The button is turned back on before the valid-count check, so it doesn't stay off when there
    /// are no valid sets and only hint 11102 is shown.
    /// </summary>
    public void OpenCardSetSelectContainer()
    {
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;

        int validCount = CardSetMgr.Instance.GetValidCount();
        if (validCount == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11102));
            return;
        }

        CardSetSelectContainer card_set_select_container = CardSetSelectContainer.Instance;
        card_set_select_container.onSelect = OnSelectCardSet;
        card_set_select_container.UpdateView(mSelectedCardSet, 0);
    }

    public void OpenLeaderCardSelectContainer()
    {
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
        LeaderCardSelectContainer leader_card_select_container = LeaderCardSelectContainer.Instance;
        leader_card_select_container.onSelect = OnSelectLeaderCard;
        leader_card_select_container.UpdateView(mSelectedLeaderCard);
    }

    /// <summary>
    /// Used both as the selection callback of the list and by InitSelection to apply the saved set;
    /// it stores the id and redraws the shortcut button.
    /// </summary>
    private void OnSelectCardSet(int sn)
    {
        mSelectedCardSet = sn;
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
    }

    private void OnSelectLeaderCard(int id)
    {
        mSelectedLeaderCard = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }

    public bool IsSelectedCardSetClicked
    {
        // True from the click that requested the card set list until OpenCardSetSelectContainer
        // turns the button back on.
        get { return !selectedCardSet.GetComponent<UIButton>().isEnabled; }
    }

    public bool IsSelectedLeaderCardClicked
    {
        get { return !selectedLeaderCard.GetComponent<UIButton>().isEnabled; }
    }

    public bool IsBtnRankClicked
    {
        get { return !btnRank.isEnabled; }
    }

    public void OnToggleLockLevel()
    {
        // UIToggle.current is the toggle whose change is being handled; this turns off that toggle
        // component.
        UIToggle toggle = UIToggle.current;
        toggle.enabled = false;
    }

    //--------------------------------------------------------------
    private void Awake()
    {
        {
            // Each block finds a child by a fixed path. Transform.Find returns null for a path
            // that isn't there, so the next member access would throw; the prefab hierarchy must
            // keep these names.
            GameObject go = transform.Find("ButtonHome").gameObject;
            UIEventListener.Get(go).onClick = onButtonHomeClick;
        }
        {
            selectedCardSet = transform.Find("ButtonCardSet").GetComponent<UIShortcutCardSetSelect>();
            GameObject go = selectedCardSet.gameObject;
            UIEventListener.Get(go).onClick = OnClickButtonSelectedCardSet;

        }
        {
            selectedLeaderCard = transform.Find("ButtonLeaderCard").GetComponent<UIShortcutLeaderCardSelect>();
            GameObject go = selectedLeaderCard.gameObject;
            UIEventListener.Get(go).onClick = OnClickButtonSelectedLeaderCard;
        }
        {
            btnPlay = transform.Find("ButtonPlay").GetComponent<UIButton>();
            GameObject go = btnPlay.gameObject;
            UIEventListener.Get(go).onClick = OnClickButtonPlay;
        }
        {
            btnRank = transform.Find("ButtonRankContest").GetComponent<UIButton>();
            GameObject go = btnRank.gameObject;
            UIEventListener.Get(go).onClick = OnClickButtonRank;
            spriteNewReward = btnRank.transform.Find("New").GetComponent<UISprite>();
            // The "New" marker stays hidden until UpdateNewReward finds an unclaimed rank reward.
            spriteNewReward.enabled = false;
        }
        {
            btnBuyCard = transform.Find("ButtonBuyCard").GetComponent<UIButton>();
            GameObject go = btnBuyCard.gameObject;
            UIEventListener.Get(go).onClick = OnClickButtonBuyCard;
        }
        {
            btnHelp = transform.Find("ButtonHelp").GetComponent<UIButton>();
            GameObject go = btnHelp.gameObject;
            UIEventListener.Get(go).onClick = OnClickButtonHelp;
        }
        {
            rewardGrid = transform.Find("MonthReward/Grid").GetComponent<UIGrid>();
            moneyReward = rewardGrid.transform.Find("Money_Reward").GetComponent<MoneyReward>();
            rewardProp = rewardGrid.transform.Find("Reward_Prop").GetComponent<RewardProp>();
            diamondReward = rewardGrid.transform.Find("Container_Reward").GetComponent<MoneyReward>();

            foreach (BoxCollider2D icon in rewardProp.GetComponentsInChildren<BoxCollider2D>())
            {
                // The handler is added with +=, so any onPress handlers already on these colliders
                // are kept.
                UIEventListener.Get(icon.gameObject).onPress += OnPreshRewardProp;
            }
        }

        {
            levelUpGrid = transform.Find("Level/Grid").GetComponent<UIGrid>();

            labelTitle = transform.Find("Level/Title").GetComponent<UILabel>();
            spriteTitle = transform.Find("Level/Icon").GetComponent<UISprite>();

            btnLockLevel = transform.Find("Level/Lock").GetComponent<UIButton>();
            UIEventListener.Get(btnLockLevel.gameObject).onClick = OnClickButtonLockLevel;
            EventDelegate.Add(btnLockLevel.GetComponent<UIToggle>().onChange, new EventDelegate());
        }
    }

    /// <summary>
    /// Server time becomes an integer in yyyyMM form, so months compare as numbers. The popup opens
    /// only when ContestGiftTm holds an earlier month; a stored 0 is skipped.
    /// </summary>
    public void CheckContestMonthReward()
    {
        int currMonth = int.Parse(GApplication.ServerDateTime.ToString("yyyyMM"));
        if (PlayerData.ContestGiftTm < currMonth && PlayerData.ContestGiftTm != 0)
        {
            ContestMothRewardInfo gift = ContestMothRewardInfo.Instance;
            gift.UpdateView();
        }
    }

    public void GetContestMothReward()
    {
        // Needs an active object with the default clone name; GameObject.Find returns null without
        // one, and the GetComponent call would then throw.
        ContestMothRewardInfo gift = GameObject.Find("ContestMonthReward(Clone)").GetComponent<ContestMothRewardInfo>();
        gift.GetReward();
    }

    /// <summary>
    /// Missing lists are requested here without turning any button off; InitSelection then applies
    /// only the saved selections whose lists are already loaded.
    /// </summary>
    private void Init()
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
        }

        // Paired with OnSceneLeave in OnDisable and OnDestroy.
        BootcampMgr.Instance.OnSceneEnter();

        InitSelection();
        UpdateView();
        UpdateNewReward();

        // Requires a BGMusic object in the scene; FindObjectOfType returns null otherwise.
        FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main, true);
    }

    private void Start()
    {
        Init();
        mStarted = true;
    }

    private void OnEnable()
    {
        if (mStarted)
        {
            Init();
        }
    }

    private void OnDestroy()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }

    private void OnDisable()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }

    /// <summary>
    /// The door opens and the month reward is checked only when both lists are loaded; if either is
    /// missing, neither happens here.
    /// </summary>
    public void InitSelection()
    {
        bool rda = true;
        if (CardSetMgr.Instance.IsLoaded)
        {
            OnSelectCardSet(PlayerData.CardSet);
        }
        else
        {
            rda = false;
        }

        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnSelectLeaderCard(PlayerData.Xcard);
        }
        else
        {
            rda = false;
        }

        if (rda)
        {
            BattleDoorPanel.OpenDoor(CheckContestMonthReward);
        }
    }

    /// <summary>
    /// Every part of this view is read from the contest config row for PlayerData.ContestLevel.
    /// </summary>
    public void UpdateView()
    {
        GameConfig.ContestData contestInfo = GameConfig.Prop.propContest.Get(PlayerData.ContestLevel);

        //----------------------------------
        // 更新精锐点信息
        int count = contestInfo.LevelUp;
        // count is the number of point slots for this level and empty is the player's
        // ContestPoint. For example, with LevelUp 5 and ContestPoint 2, slots 0 and 1 get jade and
        // slots 2 to 4 get jade_frame.
        int empty = PlayerData.ContestPoint;
        labelTitle.text = contestInfo.Title;
        spriteTitle.spriteName = contestInfo.Art;

        UISprite sprite = null;
        string validSpriteName;

        UIWidget mainUIWiget = levelUpGrid.GetComponentInParent<UIWidget>();
        List<Transform> cellList = levelUpGrid.GetChildList();
        int cellSize = cellList.Count;

        for (int i = 0; i < count; ++i)
        {
            validSpriteName = (i >= empty) ? invalidPoint : validPoint;

            // Existing grid children are reused, and new sprites are added only past the current
            // child count, at the next free depth under the parent widget.
            if (i >= cellSize)
            {
                sprite = NGUITools.AddSprite(levelUpGrid.gameObject, atlas, validSpriteName);
                sprite.depth = NGUITools.CalculateNextDepth(mainUIWiget.gameObject);
            }
            else
            {
                sprite = cellList[i].GetComponent<UISprite>();
                sprite.spriteName = validSpriteName;
            }

            sprite.MakePixelPerfect();
        }

        // 动态剔除多余的点位
        for (int i = cellSize - 1; i >= count; --i)
        {
            NGUITools.Destroy(cellList[i].gameObject);
        }

        // Asks the grid to lay out its children again, so added or removed points are
        // repositioned.
        levelUpGrid.repositionNow = true;

        //----------------------------------
        // 更新积分奖励信息
        GameConfig.ContestDataReward rewardInfo = contestInfo.Reward;

        // 金币元宝部分
        if (rewardInfo.Ingot > 0)
        {
            moneyReward.UpdateView((int)PowerType.INGOT, rewardInfo.Ingot);
        }
        else if (rewardInfo.Coin > 0)
        {
            moneyReward.UpdateView((int)PowerType.COIN, rewardInfo.Coin);
        }

        moneyReward.gameObject.SetActive(rewardInfo.Ingot > 0 || rewardInfo.Coin > 0);

        // 道具卡片部分
        if (rewardInfo.ItemID > 0)
        {
            rewardProp.UpdateItemInfo(rewardInfo.ItemID, rewardInfo.ItemCount);
        }
        else if (rewardInfo.CardID > 0)
        {
            rewardProp.UpdateCardInfo(rewardInfo.CardID, rewardInfo.CardCount);
        }

        rewardProp.gameObject.SetActive(rewardInfo.ItemID > 0 || rewardInfo.CardID > 0);

        // 黑盒部分
        if (rewardInfo.BlackDiamond > 0)
        {
            diamondReward.UpdateView((int)PowerType.DIAMOND, rewardInfo.BlackDiamond);
        }
        diamondReward.gameObject.SetActive(rewardInfo.BlackDiamond > 0);
        rewardGrid.repositionNow = true;

        // The toggle value is written only when it differs from ContestLevelLock. Before the
        // write, the toggle is enabled only if this component is. Once locked, the lock button is
        // turned off, so no further lock can be bought from here.
        UIToggle uiToggle = btnLockLevel.GetComponent<UIToggle>();
        bool isLocked = PlayerData.ContestLevelLock > 0;
        if (uiToggle.value != isLocked)
        {
            uiToggle.enabled = this.enabled;
            uiToggle.value = isLocked;
        }
        btnLockLevel.isEnabled = !isLocked;
    }

    /// <summary>
    /// The marker shows only when both rank lists are loaded and the player has an unclaimed entry
    /// in either one. Otherwise the marker is hidden and the missing lists are requested, without
    /// turning off the rank button.
    /// </summary>
    public void UpdateNewReward()   //input RankContestMgr via server.
    {
        bool rank_loaded_new = RankContestMgr.Instance.IsLoadedNew;
        bool rank_loaded_old = RankContestMgr.Instance.IsLoaded;
        {
            if (rank_loaded_new && rank_loaded_old)
            {
                RankInfo ri = RankContestMgr.Instance.GetItemByPid(PlayerData.Pid);
                RankInfo ri_new = RankContestMgr.Instance.GetItemByPidNew(PlayerData.Pid);
                spriteNewReward.enabled = (ri != null && !ri.IsRewarded) || (ri_new != null && !ri_new.IsRewarded);
            }
            else
            {
                spriteNewReward.enabled = false;
                if (!rank_loaded_old)
                {
                    Server.Send(NetProtocol.Server.loadRankContest());
                }
                if (!rank_loaded_new)
                {
                    Server.Send(NetProtocol.Server.loadRankContestNew());
                }
            }
        }
    }

    /// <summary>
    /// Runs tipsHold seconds after a press. It rereads the reward config rather than the icon, then
    /// shows an item tip that hides after stay seconds, or opens the card view for a card.
    /// </summary>
    private void ShowDetailRewardProp()
    {
        if (mObjPressed == null)
        {
            return;
        }

        GameConfig.ContestData contestInfo = GameConfig.Prop.propContest.Get(PlayerData.ContestLevel);
        int itemID = contestInfo.Reward.ItemID;
        int cardID = contestInfo.Reward.CardID;
        if (itemID > 0)
        {
            GameConfig.ItemData itemData = GameConfig.Prop.propItem.Get(itemID);
            Tips.Create(rewardProp.ExtendBag, itemData.Comments, itemData.Name);

            // FindObjectOfType returns whichever Tips instance it finds first.
            Tips tips = FindObjectOfType<Tips>();
            if (tips != null)
            {
                tips.Invoke("Hide", stay);
            }
        }
        else if (cardID > 0)
        {
            CardDisplay cardDisplay = CardDisplay.Instance;
            cardDisplay.EnableBackgroundClose(true);
            cardDisplay.InitData(cardID);
        }
    }

    /// <summary>
    /// A press schedules the detail view by method name, and a release cancels it before it fires
    /// and schedules any shown tip to hide. Renaming ShowDetailRewardProp breaks the string-based
    /// Invoke without a compile error.
    /// </summary>
    private void OnPreshRewardProp(GameObject go, bool isPress)
    {
        mObjPressed = isPress ? go : null;

        if (isPress)
        {
            Invoke("ShowDetailRewardProp", tipsHold);
        }
        else
        {
            CancelInvoke("ShowDetailRewardProp");

            Tips tips = FindObjectOfType<Tips>();
            if (tips != null)
            {
                tips.Invoke("Hide", stay);
            }
        }
    }

    private void OnClickButtonLockLevel(GameObject go)
    {
        // Either of these two bootcamp trigger checks can block the purchase.
        if (BootcampMgr.Instance.CheckBlockById((int)BootcampTriggerKind.TRIGGER_ID_CONTEST_LOCK)) { return; }
        if (BootcampMgr.Instance.CheckBlockById((int)BootcampTriggerKind.TRIGGER_ID_START_11)) { return; }

        // The price row is one past the lock count bought so far, so with BuyContestLockNum 2, row
        // 3 is read. A ContestLvProtect of -1 means no more locks can be bought, and hint 11011 is
        // shown.
        GameConfig.AnyTimeData anyTimeData = GameConfig.Prop.propAnyTime.Get(PlayerData.BuyContestLockNum + 1);
        Debug.Log(anyTimeData.ContestLvProtect);
        if (anyTimeData.ContestLvProtect == -1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11011, PlayerData.BuyContestLockNum));
            return;
        }

        int ingotNum = anyTimeData.ContestLvProtect;
        if (!PlayerData.CheckIngot(ingotNum, null) )
        {
            return;
        }

        string desc = GameConfig.Prop.GetText(11001, PlayerData.BuyContestLockNum);
        // The lock request is sent only from the confirm callback of the cost box, after the ingot
        // check has passed.
        NotifyBox.NotifyBoxFunc onPress = delegate()
        {
            Server.Send(NetProtocol.Server.addContestLock());
        };

        ExpendBox.Create(desc, (int)PowerType.INGOT, ingotNum, onPress);
    }

    public static bool CheckOpen()
    {
        // Closed whenever the server hour is from 2 up to but not including 8: 01:59 is open,
        // 02:00 and 07:59 are closed, and 08:00 is open again. Server time is used, not device
        // time.
        System.DateTime serverDateTime = GApplication.ServerDateTime;
        //>-------------临时运维时间设置-------------
        if (serverDateTime.Hour >= 2 && serverDateTime.Hour < 8) { return false; }
        //<-------------临时运维时间设置-------------
        return true;
    }
}
