/*
 * Runs the PVP lobby. It shows a scrollable grid of match sites built from the match config, plus
 * a MainPanel popup where the player picks a card set and a leader card and sends a match request.
 * Start builds the site grid and calls Init, which requests any card-set or leader-card data not
 * yet loaded, resets the chosen site and opens the door animation; OnEnable repeats Init only once
 * Start has run. Clicking a site calls SelectSite, which checks bootcamp blocking and the coin
 * limit before popping up MainPanel filled from that site's config entry. Several buttons disable
 * themselves while a server request is pending, and the public Open/Enter methods re-enable them.
 */
using UnityEngine;

public class PVPMain : MonoBehaviour 
{
    // @desc 0智力,10025训练营,10026专家级,10027大师级
    private static int[] bootcampSite = new int[] { 0, 10025, 10026, 10027 };

    public AudioClip popupOpen;
    public AudioClip popupClose;

    /// <summary>
    /// 选中的对战站点,从1开始
    /// </summary>
    private int mSiteIndex = 0;

    /// <summary>
    /// 选中的卡组sn
    /// </summary>
    private int mSelectedCardSet = 0;

    /// <summary>
    /// 选中的领袖卡cardId
    /// </summary>
    private int mSelectedLeaderCard = 0;

    // 缓存ButtonCardSet
    private UIButton btnEnterCardSet;

    // 缓存ButtonLeaderCard
    private UIButton btnEnterLeaderCard;

    /// <summary>
    /// Popup shortcut button for the current card set; its UIButton is disabled while the card-set
    /// list request is pending.
    /// </summary>
    private UIShortcutCardSetSelect mButtonCardSet;
    private UIShortcutLeaderCardSelect mButtonLeaderCard;

    /// <summary>
    /// Set at the end of Start so that OnEnable, which Unity also calls before the first Start,
    /// re-runs Init only on later re-enables.
    /// </summary>
    private bool mStarted = false;

    /// <summary>
    /// True while btnEnterCardSet is disabled, which OnClickEnterCardSet does while waiting for
    /// opened-card data; EnterCardSet enables it again.
    /// </summary>
    public bool IsEnterCardSetClicked
    {
        get { return !btnEnterCardSet.isEnabled; }
    }

    public bool IsEnterLeaderCardClicked
    {
        get { return !btnEnterLeaderCard.isEnabled; }
    }

    /// <summary>
    /// True while the popup card-set button is disabled for a pending card-set list request;
    /// OpenCardSetSelectContainer re-enables it.
    /// </summary>
    public bool IsSelectedCardSetClicked
    {
        get { return !mButtonCardSet.GetComponent<UIButton>().isEnabled; }
    }

    public bool IsSelectedLeaderCardClicked
    {
        get { return !mButtonLeaderCard.GetComponent<UIButton>().isEnabled; }
    }

    /// <summary>
    /// Every child is looked up by a fixed path. A renamed child makes Find return null, and the
    /// chained GetComponent then throws.
    /// </summary>
    private void Awake()
    {
        mButtonLeaderCard = transform.Find("MainPanel/Container/ButtonLeaderCard").GetComponent<UIShortcutLeaderCardSelect>();
        UIEventListener.Get(mButtonLeaderCard.gameObject).onClick = OnClickButtonLeaderCard;

        mButtonCardSet = transform.Find("MainPanel/Container/ButtonCardSet").GetComponent<UIShortcutCardSetSelect>();
        UIEventListener.Get(mButtonCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;

        UIEventListener.Get(transform.Find("MainPanel/Container/ButtonPlay").gameObject).onClick = onButtonPlayClick;


        UIEventListener.Get(transform.Find("PVPPanel/ButtonHome").gameObject).onClick = onButtonHomeClick;
        UIEventListener.Get(transform.Find("PVPPanel/ButtonTreasureBox").gameObject).onClick = onButtonTreasureBoxClick;
        UIEventListener.Get(transform.Find("PVPPanel/Container/BtnHelp").gameObject).onClick = OnClickButtonRule;
        UIEventListener.Get(transform.FindChild("MainPanel/DummyBg").gameObject).onClick = returnToPVPPanel;

        // MainPanel starts hidden, so only the site list shows until SelectSite opens the popup.
        transform.FindChild("MainPanel").gameObject.SetActive(false);

        btnEnterCardSet = transform.Find("MainPanel/ButtonCardSet").GetComponent<UIButton>();
        btnEnterLeaderCard = transform.Find("MainPanel/ButtonLeaderCard").GetComponent<UIButton>();
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickEnterCardSet;
        UIEventListener.Get(btnEnterLeaderCard.gameObject).onClick = OnClickEnterLeaderCard;
    }

    private void OnClickButtonRule(GameObject go)
    {
        BattleRuleContainer container = BattleRuleContainer.Instance;
        container.UpdateView(new int[] { 7 });
    }

    /// <summary>
    /// 门打开之后执行
    /// </summary>
    private void OnDoorOpened()
    {
        // 新手训练
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// Copies the player's saved card set and leader card onto the popup buttons. This happens only
    /// while MainPanel is active, and only for data whose manager reports loaded; otherwise the
    /// current selection stays.
    /// </summary>
    public void InitSelection()
    {
        Transform panel = transform.Find("MainPanel");
        if (!NGUITools.GetActive(panel.gameObject))
        {
            return;
        }

        if (CardSetMgr.Instance.IsLoaded)
        {
            OnSelectCardSet(PlayerData.CardSet);
        }
        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnSelectLeaderCard(PlayerData.Xcard);
        }
    }

    /// <summary>
    /// Runs on the first Start and on each later re-enable. Requests go out only for managers that
    /// aren't loaded, so repeat enables don't request again.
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

        // With 0 no site is chosen until SelectSite runs; the popup's labels read config for this
        // index.
        mSiteIndex = 0;

        BootcampMgr.Instance.OnSceneEnter();

        GameObject.FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main, true, false);

        // With homeRedirect empty, the door animates open and OnDoorOpened waits for it. With a
        // redirect set, the door step is skipped and bootcamp steps run at once.
        if (string.IsNullOrEmpty(UIWindowManager.homeRedirect))
        {
            // 主场景门打开
            BattleDoorPanel.OpenDoor(OnDoorOpened);
        }
        else
        {
            OnDoorOpened();
        }
        // Cleared so the next enable animates the door again.
        UIWindowManager.homeRedirect = string.Empty;

        // 这个要在OpenDoor后
        EventDelegate.Execute(UIWindowManager.onLoaded);
    }

    /// <summary>
    /// Adds one PVP_Site prefab per propMatch entry, so the grid length follows the match config;
    /// each site then reads its own entry from its grid position.
    /// </summary>
    private void Start()
    {
        UIGrid grid = transform.Find("PVPPanel/ScrollView/Grid").GetComponent<UIGrid>();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/PVE/PVP_Site");
        for (int i = 0; i < GameConfig.Prop.propMatch.Count; ++i)
        {
            NGUITools.AddChild(grid.gameObject, prefab);
        }
        grid.repositionNow = true;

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

    /// <summary>
    /// Runs on disable and on destroy, pairing with the OnSceneEnter call that Init makes on each
    /// enable.
    /// </summary>
    private void OnDisable()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }

    #region 领袖卡

    /// <summary>
    /// If leader cards aren't loaded, this sends the request, disables the button
    /// (IsSelectedLeaderCardClicked then reads true) and shows a loading indicator instead of
    /// opening the picker.
    /// </summary>
    private void OnClickButtonLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f, null);
        }
        else
        {
            OpenLeaderCardSelectContainer();
        }
    }

    /// <summary>
    /// Public so it can run once leader-card data exists. It re-enables the shortcut button, then
    /// opens the picker preselected on mSelectedLeaderCard with OnSelectLeaderCard as the callback.
    /// </summary>
    public void OpenLeaderCardSelectContainer()
    {
        mButtonLeaderCard.GetComponent<UIButton>().isEnabled = true;

        LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
        container.onSelect = OnSelectLeaderCard;
        container.UpdateView(mSelectedLeaderCard);
    }

    #endregion

    #region 卡组

    private void OnClickButtonSelectedCardSet(GameObject go)
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f, null);
        }
        else
        {
            OpenCardSetSelectContainer();
        }
    }

    public void OpenCardSetSelectContainer()
    {
        mButtonCardSet.GetComponent<UIButton>().isEnabled = true;

        // With no valid card set the picker isn't opened and a hint shows instead; the button has
        // already been re-enabled by then.
        int num = CardSetMgr.Instance.GetValidCount();
        if (num == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11102));
            return;
        }

        CardSetSelectContainer container = CardSetSelectContainer.Instance;
        container.onSelect = OnSelectCardSet;
        container.UpdateView(mSelectedCardSet, 0);
    }

    #endregion

    private void OnSelectCardSet(int sn)
    {
        mSelectedCardSet = sn;

        mButtonCardSet.Init(sn);
        mButtonCardSet.UpdateView();
    }

    /// <summary>
    /// displayMainPanelInfo also calls this with the current id, just to redraw the button.
    /// </summary>
    private void OnSelectLeaderCard(int cardId)
    {
        mButtonLeaderCard.Init(cardId);
        mButtonLeaderCard.UpdateView();
        mSelectedLeaderCard = cardId;
    }

    private void onButtonHomeClick(GameObject button)
    {
		BattleDoorPanel.StartLoadingLevel("Home", 0f);
		MainContainer.playOpenDoorAnim = true;
    }

    /// <summary>
    /// 选择站点（index是从1开始的）
    /// </summary>
    /// <param name="index"></param>
    public void SelectSite(int index)
    {
        // index is 1-based. Site 1 maps to bootcampSite[0], which is 0; site 2 checks bootcamp id
        // 10025.
        int bootcampId = bootcampSite[index - 1];
        // When the bootcamp check reports the site blocked, nothing changes, not even mSiteIndex.
        if (BootcampMgr.Instance.CheckBlockById(bootcampId, true))
        {
            return;
        }

        mSiteIndex = index;
        GameConfig.MatchData config = GameConfig.Prop.propMatch.Get(mSiteIndex);
        // A CoinLimit of 0 means no cap. Otherwise a player holding more coins than the cap is
        // refused: with CoinLimit 5000, holding 5000 coins passes and 5001 shows the hint.
        if (PlayerData.Coin > config.CoinLimit && config.CoinLimit != 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11105, config.CoinLimit, config.Title));
            return;
        }
        popupMainPanel();
    }

    /// <summary>
    /// Bound to MainPanel's DummyBg, so tapping outside the popup closes it and hides the blurred
    /// backdrop.
    /// </summary>
    private void returnToPVPPanel(GameObject button)
    {
        activePVPPanel(true);
        activeMainPanel(false);
    }

    private void popupMainPanel()
    {
        activeMainPanel(true);
    }

    /// <summary>
    /// Only the true case does anything: it hides the blurred backdrop by setting its alpha to 0.
    /// The false call from onBluredBgFetched changes nothing.
    /// </summary>
    private void activePVPPanel(bool isActive)
    {
        if (isActive)
        {
            setBluredBgAlpha(0f);
        }
    }

    /// <summary>
    /// Opening refreshes the popup's contents and starts the blur; each direction plays its own
    /// clip.
    /// </summary>
    private void activeMainPanel(bool isActive)
    {
        PopupScale.SetActive(transform.Find("MainPanel").gameObject, isActive);
        if (isActive)
        {
            displayMainPanelInfo();
            displayBluredBg();

            NGUITools.PlaySound(popupOpen);
        }
        else
        {
            NGUITools.PlaySound(popupClose);
        }
    }

    /// <summary>
    /// An existing UIBluredBackground is triggered again, while a first call adds the component
    /// instead. Either way the fetched callback is assigned, and it raises BluredBgPanel to full
    /// alpha.
    /// </summary>
    private void displayBluredBg()
    {
        UIBluredBackground bluredBg = this.GetComponent<UIBluredBackground>();
        if (bluredBg != null)
        {
            bluredBg.TriggerBlur();
        }
        else
        {
            bluredBg = this.gameObject.AddComponent<UIBluredBackground>();
        }
        bluredBg.onBluredBgFetched = this.onBluredBgFetched;
    }

    private void setBluredBgAlpha(float alpha)
    {
        transform.Find("BluredBgPanel").GetComponent<UIPanel>().alpha = alpha;
    }

    private void onBluredBgFetched()
    {
        setBluredBgAlpha(1f);
        activePVPPanel(false);
    }

    /// <summary>
    /// Order matters. The leader button is redrawn from the current field and the reward labels are
    /// filled for mSiteIndex. Then InitSelection may replace both selections with the saved ones if
    /// MainPanel is active and the data is loaded.
    /// </summary>
    private void displayMainPanelInfo()
    {
        OnSelectLeaderCard(mSelectedLeaderCard);
        updateMainPanelRewardInfo();
        InitSelection();
    }

    /// <summary>
    /// Reads propMatch entry mSiteIndex, so SelectSite must set the index before the popup opens.
    /// The description is wrapped in NGUI color markup, and the gem reward shows the range text
    /// from GetGemRange.
    /// </summary>
    private  void updateMainPanelRewardInfo()
    {
        GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(mSiteIndex);
        Transform mainBg = transform.Find("MainPanel/Container/MainBg");

        UILabel labelCostCoin = mainBg.FindChild("Cost/Coin/Num").GetComponent<UILabel>();
        labelCostCoin.text = matchData.CostCoin.ToString();

        UILabel labelPVPDesc = mainBg.FindChild("Desc").GetComponent<UILabel>();
        labelPVPDesc.text = string.Format("[292421]{0}[-]", matchData.Description);

        UILabel labelRewardCoin = mainBg.FindChild("Reward/Coin/Num").GetComponent<UILabel>();
        labelRewardCoin.text = matchData.Reward.Coin.ToString();

        UILabel labelRewardExp = mainBg.Find("Reward/Exp/NumExp").GetComponent<UILabel>();
        labelRewardExp.text = matchData.Reward.Exp.ToString();

        UILabel labelRewardGem = mainBg.FindChild("Reward/Gem/Num").GetComponent<UILabel>();
        labelRewardGem.text = matchData.GetGemRange();
    }

    /// <summary>
    /// Static, so it can check any site by index. A missing config entry fails without a hint, and
    /// coins below CostCoin fail with text 10008. Equal coins pass, e.g. 100 coins against a cost
    /// of 100.
    /// </summary>
    public static bool CheckCostCoin(int siteIndex)
    {
        GameConfig.MatchData matchData = GameConfig.Prop.propMatch.Get(siteIndex);
        if (null == matchData)
        {
            return false;
        }

        if (PlayerData.Coin < matchData.CostCoin)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10008));
            return false;
        }
        return true;
    }

    private void onButtonTreasureBoxClick(GameObject button)
    {
        checkForNewTreasureBox();
    }

    private void checkForNewTreasureBox()
    {
        TreasureBoxPanel treasureBoxPanel = TreasureBoxPanel.Instance;
        treasureBoxPanel.UpdateView();
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: FameMgr's sign-in check, a chosen leader
    /// card (silent), a card set that exists and isn't empty, a valid card set, a leader found in
    /// LeaderCardMgr (silent), then enough coins. Only then is the match request sent, carrying the
    /// card set sn, site index and leader id.
    /// </summary>
    private void onButtonPlayClick(GameObject button)
    {
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
        {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }
        if (mSelectedLeaderCard <= 0)
        {
            return;
        }

        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(mSelectedCardSet);
        if (null == cardSet || cardSet.IsEmpty())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11103));
            return;
        }

        if (!cardSet.IsValid())
        { 
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }

        LeaderCard leader = LeaderCardMgr.Instance.GetCardById(mSelectedLeaderCard);
        if (null == leader)
        {
            return;
        }

        if (!CheckCostCoin(mSiteIndex))
        {
            return;
        }

        Server.Send(NetProtocol.Server.match(mSelectedCardSet, mSiteIndex, mSelectedLeaderCard));
    }

    /// <summary>
    /// Closes the popup and blur, sets MainContainer's matching flags and MatchWaitContainer's
    /// start time, then loads Home and passes the chosen card set sn to Battle.
    /// </summary>
    public void StartMatch()
    {
        activeMainPanel(false);
        activePVPPanel(true);
        // 进入对战要相应服务器的matchUpdate,需要有SceneBattleWaitingPlayer和BattleResultPanel配合
		MainContainer.pvpMatchingTrigger = true;
        MainContainer.pvpMatchingMode = 1;

		MatchWaitContainer.waitStartTime = System.DateTime.Now;
		BattleDoorPanel.StartLoadingLevel("Home", 0f);
        MainContainer.playOpenDoorAnim = true;

        Battle.Instance.SelectCardSet(mSelectedCardSet);
    }

    /// <summary>
    /// Gates on OpenedCardMgr rather than CardSetMgr. While that data loads, the button stays
    /// disabled until EnterCardSet runs.
    /// </summary>
    private void OnClickEnterCardSet(GameObject go)
    {
        if (!OpenedCardMgr.Instance.IsLoaded)
        {
            btnEnterCardSet.isEnabled = false;
            Loading.Begin(0.4f, null);
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
        else
        {
            EnterCardSet();
        }
    }

    private void OnClickEnterLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            btnEnterLeaderCard.isEnabled = false;
            Loading.Begin(0.4f, null);
            Server.Send(NetProtocol.Server.getXcards());
        }
        else
        {
            EnterLeaderCard();
        }
    }

    /// <summary>
    /// Named as a string in EnterCardSet and EnterLeaderCard, so a rename or signature change must
    /// update those strings. It reopens the popup through SelectSite, so the bootcamp and
    /// coin-limit checks run again. With no PVPMain in the scene it does nothing.
    /// </summary>
    public static void OnLoadedOpenMainPanel(int siteIndex)
    {
        PVPMain pvpMain = GameObject.FindObjectOfType<PVPMain>();
        if (null == pvpMain)
        {
            return;
        }
        pvpMain.SelectSite(siteIndex);
    }

    /// <summary>
    /// Captures the current mSiteIndex into a one-shot closure for the scene load. The chosen site
    /// thus reaches OnLoadedOpenMainPanel even though Init resets mSiteIndex to 0.
    /// </summary>
    public void EnterCardSet()
    {
        btnEnterCardSet.isEnabled = true;
        // 卡组->PVP[进入PVP主界面]
        EventDelegate onCardSetLoaded = NGUIHelper.FuncClosure(typeof(PVPMain), "OnLoadedOpenMainPanel", mSiteIndex);
        onCardSetLoaded.oneShot = true;
        UIWindowManager.LoadScene("CardSet", onCardSetLoaded);
    }

    public void EnterLeaderCard()
    {
        btnEnterLeaderCard.isEnabled = true;

        EventDelegate onLeaderCardLoaded = NGUIHelper.FuncClosure(typeof(PVPMain), "OnLoadedOpenMainPanel", mSiteIndex);
        onLeaderCardLoaded.oneShot = true;
        UIWindowManager.LoadScene("LeaderCard", onLeaderCardLoaded);
    }
}
