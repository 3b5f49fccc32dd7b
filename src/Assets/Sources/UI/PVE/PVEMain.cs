/*
 * Runs the PVE stage-map screen, where one PlayerData.inElite flag picks the normal or elite copy
 * of each paired panel and button. Awake wires NGUI click handlers and hides the popups, and Start
 * sends server requests for data not yet loaded, then refreshes the reward and pass-level activity
 * markers on the reward button. Choosing a stage calls InitMainPanel, which blurs the background
 * and then, through initMainPanel, pops the main panel, fills in the stage info and restores the
 * player's saved card set and leader card. The Play buttons check that selection and send a solo
 * request, and the elite panel adds attempt, point, reset and quick-finish controls. Buttons
 * disabled while a data request is pending double as "clicked" flags, which the Is...Clicked
 * properties read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using GLib;
using Mogo.Util;

public class PVEMain : MonoBehaviour
{
    /// <summary>
    /// Clips played by NGUITools.PlaySound when a main panel pops open (popupMainPanel) or is
    /// dismissed (OnMainPanelDummyBgClick).
    /// </summary>
    public AudioClip popupOpen;
    public AudioClip popupClose;

    #region private field
    /// <summary>
    /// Found by global name in Awake and may be null, so the code null-checks it before enabling or
    /// disabling camera movement; OpenNewStageGroup and switchEliteStage use it without that check.
    /// </summary>
    private GameObject mTerrainCamera;
    private GameObject mLevelScene;
    private GameObject mBluredBgPanel;
    private GameObject mPVEMainPanel;
    private GameObject mEliteMainPanel;

	private GameObject normalLevel;
	private GameObject eliteLevel;

    private UIButton btnEnterCardSet;
    private UIButton btnEliteEnterCardSet;
    private UIButton btnEnterLeaderCard;
    private UIButton btnEliteEnterLeaderCard;
    private CardSetSelectContainer mCardSetPanel;
    private UIShortcutCardSetSelect mBtnSelectCardSet;
    private UIShortcutCardSetSelect mBtnEliteSelectCardSet;
    private UIShortcutLeaderCardSelect mBtnSelectLeaderCard;
    private UIShortcutLeaderCardSelect mBtnEliteSelectLeaderCard;
    /// <summary>
    /// Card set serial number passed to CardSetMgr.GetItemBySn and to the solo request; stays 0
    /// until InitSelection or the card set popup sets it.
    /// </summary>
    private int mSelectedCardSet = 0;
    /// <summary>
    /// Leader card id; both Play handlers silently refuse to start while it is 0 or negative.
    /// </summary>
    private int mSelectedLeaderCard = 0;
    /// <summary>
    /// Stage shown in the main panel, set only by InitMainPanel; the elite counters, tactics panel,
    /// solo request and scene-return closures all read it.
    /// </summary>
    private int mStageId = 0;
    /// <summary>
    /// True when the opened stage is not the player's next stage; it picks Reward2 over Reward and
    /// makes missing elite data show one star.
    /// </summary>
    private bool mReplayingStage = false;
	#endregion

    #region public field

    public UIButton buttonElite{ get; internal set; }

    #endregion

    #region properties
    /// <summary>
    /// True while the active mode's enter-card-set button is disabled, which OnClickEnterCardSet
    /// does while waiting for opened cards and EnterCardSet undoes.
    /// </summary>
    public bool IsEnterCardSetClicked
    {
        get
        {
			if (PlayerData.inElite)
			{
				return !btnEliteEnterCardSet.isEnabled;
			}
			else
			{
            	return !btnEnterCardSet.isEnabled;
			}
        }
    }

    /// <summary>
    /// Same pending flag for the leader card enter button, set by OnClickEnterLeaderCard and
    /// cleared by EnterLeaderCard.
    /// </summary>
    public bool IsEnterLeaderCardClicked
    {
        get
        {
            if (PlayerData.inElite)
            {
                return !btnEliteEnterLeaderCard.isEnabled;
            }
            else
            {
                return !btnEnterLeaderCard.isEnabled;
            }
        }
    }

    /// <summary>
    /// True while the card set shortcut is disabled by OnClickButtonSelectedCardSet;
    /// OpenCardSetSelectContainer re-enables it.
    /// </summary>
    public bool IsSelectedCardSetClicked
    {
        get
        {
            if(PlayerData.inElite)
            {
                return !mBtnEliteSelectCardSet.GetComponent<UIButton>().isEnabled;
            }
            else
            {
                return !mBtnSelectCardSet.GetComponent<UIButton>().isEnabled;
            }
        }
    }

    /// <summary>
    /// True while the leader card shortcut is disabled by OnClickButtonSelectLeaderCard;
    /// OpenLeaderCardSelectContainer re-enables it.
    /// </summary>
    public bool IsSelectedLeaderCardClicked
    {
        get
        {
            if(PlayerData.inElite)
            {
                return !mBtnEliteSelectLeaderCard.GetComponent<UIButton>().isEnabled;
            }
            else
            {
                return !mBtnSelectLeaderCard.GetComponent<UIButton>().isEnabled;
            }
        }
    }

    #endregion

    #region public methods
    /// <summary>
    /// Invoked by name through NGUIHelper.FuncClosure after the CardSet or LeaderCard scene loads,
    /// so it must stay public, static and take one int. It looks up whichever PVEMain is now live
    /// and reopens the stage captured when the scene was left; with no PVEMain present it does
    /// nothing.
    /// </summary>
    public static void OnLoadedOpenMainPanel(int stageId)
    {
        PVEMain theMain = GameObject.FindObjectOfType<PVEMain>();
        if (theMain == null)
        {
            return;
        }
        theMain.InitMainPanel(stageId);
    }

    /// <summary>
    /// Clears the pending state, then loads the CardSet scene with a one-shot callback bound to the
    /// current mStageId, so that returning reopens the same stage's main panel.
    /// </summary>
    public void EnterCardSet()
    {
        if (PlayerData.inElite)
        {
            btnEliteEnterCardSet.isEnabled = true;
        }
        else
        {
            btnEnterCardSet.isEnabled = true;
        } 
		EventDelegate ed = NGUIHelper.FuncClosure(typeof(PVEMain), "OnLoadedOpenMainPanel", mStageId);
        ed.oneShot = true;
		UIWindowManager.LoadScene("CardSet", ed);
    }

    /// <summary>
    /// Leader card version of EnterCardSet: re-enables the button and loads LeaderCard with the
    /// same one-shot return callback.
    /// </summary>
    public void EnterLeaderCard()
    {
        if (PlayerData.inElite)
        {
            btnEliteEnterLeaderCard.isEnabled = true;
        }
        else
        {
            btnEnterLeaderCard.isEnabled = true;
        }
		EventDelegate ed = NGUIHelper.FuncClosure(typeof(PVEMain), "OnLoadedOpenMainPanel", mStageId);
        ed.oneShot = true;
		UIWindowManager.LoadScene("LeaderCard", ed);
    }

    //onClick
    private void OnClickEnterCardSet(GameObject go)
    {
		// Without the opened cards the clicked mode's button is disabled as a pending marker, a
		// loading indicator starts and the list is requested; the button stays disabled until
		// EnterCardSet runs. With the cards loaded it enters directly.
		if (!OpenedCardMgr.Instance.IsLoaded) 
		{
            if (PlayerData.inElite)
            {
                btnEliteEnterCardSet.isEnabled = false;
            }
            else
            {
                btnEnterCardSet.isEnabled = false;
            }
            Loading.Begin(0.4f);
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
        else
        {
            EnterCardSet();
        }
    }

    private void OnClickEnterLeaderCard(GameObject go)
    {
        // Same pattern as the card set button, gated on LeaderCardMgr and requesting the leader
        // cards.
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            if (PlayerData.inElite)
            {
                btnEliteEnterLeaderCard.isEnabled = false;
            }
            else
            {
                btnEnterLeaderCard.isEnabled = false;
            }
            Loading.Begin(0.4f);
            Server.Send(NetProtocol.Server.getXcards());
        }
        else
        {
            EnterLeaderCard();
        }
    }
    #endregion

    #region pri
    //unity method
    void Awake()
    {
        // LevelScene and TerrainCamera are searched globally and may be absent; every path below
        // is relative to this object and must match the prefab hierarchy.
        mLevelScene = GameObject.Find("LevelScene");
        mBluredBgPanel = transform.Find("BluredBgPanel").gameObject;
        mPVEMainPanel = transform.Find("MainPanel").gameObject;
        mEliteMainPanel = transform.Find("EliteMainPanel").gameObject;
        mTerrainCamera = GameObject.Find("TerrainCamera");
        // Must be resolved here because CheckEliteStageStatus at the end of Awake reads it.
        buttonElite = transform.Find("PVEPanel/AnchorBottom/ButtonElite").GetComponent<UIButton>();
        UIEventListener.Get(buttonElite.gameObject).onClick = onButtonEliteClick;
        UIEventListener.Get(transform.Find("PVEPanel/AnchorBottom/ButtonNormal").gameObject).onClick = onButtonNormalClick;
        UIEventListener.Get(transform.Find("PVEPanel/AnchorTop/ButtonHome").gameObject).onClick = onButtonHomeClick;

        UIEventListener.Get(transform.Find("PVEPanel/AnchorTop/ButtonReward").gameObject).onClick = onButtonRewardClick;

        UIEventListener.Get(transform.Find("PVEPanel/AnchorTop/ButtonMakeTips").gameObject).onClick = onButtonMakeTipsClick;

        // Both tactics buttons share one handler, which reads mStageId rather than the clicked
        // object.
        UIEventListener.Get(transform.Find("MainPanel/Container/ButtonTactics").gameObject).onClick = OnBtnTacticsClick;
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/ButtonTactics").gameObject).onClick = OnBtnTacticsClick;

        mCardSetPanel = transform.Find("Card_Set_Select_Container").GetComponent<CardSetSelectContainer>();
        mCardSetPanel.onSelect = OnSelectCardSet;
        mBtnSelectCardSet = transform.Find("MainPanel/Container/ButtonCardSet").GetComponent<UIShortcutCardSetSelect>();
        mBtnEliteSelectCardSet = transform.Find("EliteMainPanel/Container/ButtonCardSet").GetComponent<UIShortcutCardSetSelect>();
        mBtnSelectLeaderCard = transform.Find("MainPanel/Container/ButtonLeaderCard").GetComponent<UIShortcutLeaderCardSelect>();
        mBtnEliteSelectLeaderCard = transform.Find("EliteMainPanel/Container/ButtonLeaderCard").GetComponent<UIShortcutLeaderCardSelect>();

        // Normal and elite shortcuts share handlers; each handler disables the clicked object
        // itself, so only that mode's button is marked pending.
        UIEventListener.Get(mBtnSelectCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;
        UIEventListener.Get(mBtnEliteSelectCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;
        UIEventListener.Get(mBtnSelectLeaderCard.gameObject).onClick = OnClickButtonSelectLeaderCard;
        UIEventListener.Get(mBtnEliteSelectLeaderCard.gameObject).onClick = OnClickButtonSelectLeaderCard;

        UIEventListener.Get(transform.Find("MainPanel/Container/ButtonPlay").gameObject).onClick = onButtonPlayClick;
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/ButtonPlay").gameObject).onClick = onButtonElitePlayClick;

        // These enter buttons sit directly under each panel and differ from the
        // Container/ButtonCardSet selection shortcuts above.
        btnEnterCardSet = transform.Find("MainPanel/ButtonCardSet").GetComponent<UIButton>();
        btnEliteEnterCardSet = transform.Find("EliteMainPanel/ButtonCardSet").GetComponent<UIButton>();

        btnEnterLeaderCard = transform.Find("MainPanel/ButtonLeaderCard").GetComponent<UIButton>();
        btnEliteEnterLeaderCard = transform.Find("EliteMainPanel/ButtonLeaderCard").GetComponent<UIButton>();

        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickEnterCardSet;
        UIEventListener.Get(btnEliteEnterCardSet.gameObject).onClick = OnClickEnterCardSet;
        UIEventListener.Get(btnEnterLeaderCard.gameObject).onClick = OnClickEnterLeaderCard;
        UIEventListener.Get(btnEliteEnterLeaderCard.gameObject).onClick = OnClickEnterLeaderCard;

        // The popup callbacks run pending bootcamp steps once each panel finishes popping up.
        mCardSetPanel.GetComponentInChildren<PopupScale>().onPopup = OnPopupCardSetPanel;

        mPVEMainPanel.GetComponentInChildren<PopupScale>().onPopup = OnPopupMainPanel;
        mEliteMainPanel.GetComponentInChildren<PopupScale>().onPopup = OnPopupMainPanel;
        // All popups start hidden and are shown later through PopupScale.SetActive.
        mPVEMainPanel.SetActive(false);
        mEliteMainPanel.SetActive(false);
        mCardSetPanel.gameObject.SetActive(false);

        //精英
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/Quick/ButtonBuyPoint").gameObject).onClick = onButtonBuyElitePointClick;
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/Quick/ButtonResetNum").gameObject).onClick = onButtonResetEliteNumClick;
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/Quick/ButtonQuick").gameObject).onClick = onButtonEliteQuickClick;
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/Quick/ButtonQuickN").gameObject).onClick = onButtonEliteQuickNClick;
        UIEventListener.Get(transform.Find("EliteMainPanel/Container/Quick/ButtonTip").gameObject).onClick = onButtonEliteQuickTip;

		// Must run after buttonElite is assigned, because CheckEliteStageStatus uses it together
		// with these two level groups.
		normalLevel = GameObject.Find ("LevelScene/Normal");
		eliteLevel = GameObject.Find ("LevelScene/Elite");
		CheckEliteStageStatus();
    }

    void Start()
    {
        // An empty homeRedirect plays the door-opening animation and runs the bootcamp scene hook
        // after it; otherwise the hook runs at once. homeRedirect is cleared at the end of Start.
        if (string.IsNullOrEmpty(UIWindowManager.homeRedirect))
        {
            BattleDoorPanel.OpenDoor(BootcampStepMgr.Instance.OnSceneLoaded);
        }
        else
        {
            BootcampStepMgr.Instance.OnSceneLoaded();
        }

        // Paired with OnSceneLeave in OnDestroy.
        BootcampMgr.Instance.OnSceneEnter();

        // Prefetches the card set and leader card lists so the selection buttons usually open
        // without a loading pause.
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }

        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
        }

		// A pending new stage group triggers the camera fly-to and icon reveal;
		// StartShowStageGroupLevelIcon later resets the counter to 0.
		if (PlayerData.newStageGroup > 0)
		{
			OpenNewStageGroup ();		
		}

        GameObject.FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main);
        CheckStageRewardStatus();
        CheckPassLevelActivity();
        UIWindowManager.homeRedirect = string.Empty;
        // Notifies whatever waits on UIWindowManager.onLoaded only after the screen has been set
        // up.
        EventDelegate.Execute(UIWindowManager.onLoaded);
    }

    void OnDestroy()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }

    #region world card
    private void OnClickButtonSelectLeaderCard(GameObject go)
    {
        // With the list not loaded the clicked shortcut is disabled and the list requested;
        // otherwise the selection popup opens.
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
	/// Re-enables the active shortcut, makes the popup's appearance skip the bootcamp "OppPortrait"
	/// step, and opens the list with the current selection highlighted.
	/// </summary>
	public void OpenLeaderCardSelectContainer()
	{
		if (PlayerData.inElite)
		{
			mBtnEliteSelectLeaderCard.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
		    mBtnSelectLeaderCard.GetComponent<UIButton>().isEnabled = true;
		}

		LeaderCardSelectContainer sc = LeaderCardSelectContainer.Instance;
		var popup = sc.GetComponentInChildren<PopupScale>();
		popup.onPopup = SkipBootcampBattleTactics;

		sc.onSelect = OnSelectLeaderCard;
		sc.UpdateView(mSelectedLeaderCard);
	}

    /// <summary>
    /// Updates only the active mode's shortcut, then stores the id used by the Play checks and the
    /// solo request.
    /// </summary>
    private void OnSelectLeaderCard(int cardId)
    {
        if (PlayerData.inElite)
        {
            mBtnEliteSelectLeaderCard.Init(cardId);
            mBtnEliteSelectLeaderCard.UpdateView();
        }
        else
        {
            mBtnSelectLeaderCard.Init(cardId);
            mBtnSelectLeaderCard.UpdateView();
        }

        mSelectedLeaderCard = cardId;
    }
    #endregion

    #region cardset panel
    private void OnClickButtonSelectedCardSet(GameObject go)
    {
        // Card set version of the lazy-load pattern: request, mark the clicked shortcut pending,
        // show loading.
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

	public void OpenCardSetSelectContainer ()
	{
		if (PlayerData.inElite)
		{
			mBtnEliteSelectCardSet.GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			mBtnSelectCardSet.GetComponent<UIButton>().isEnabled = true;
		}

		// With no valid card sets a hint is shown and the popup is not opened, although the
		// shortcut has already been re-enabled above.
		var count = CardSetMgr.Instance.GetValidCount();
		if (count == 0)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11102));
			return;
		}
		mCardSetPanel.gameObject.SetActive(true);
		mCardSetPanel.UpdateView(mSelectedCardSet, 0);
		PopupScale.SetActive(mCardSetPanel.gameObject, true);
	}
    #endregion

    #region button
    private void onButtonHomeClick(GameObject button)
    {
        // Starts loading the Home level and rewinds the frame tweens so the home screen can replay
        // its door animation.
        BattleDoorPanel.StartLoadingLevel("Home", 0);
        MainContainer.playOpenDoorAnim = true;
        GameObject.Find("FramePanel/FrameBottom").GetComponent<UITweener>().ResetToBeginning();
        GameObject.Find("FramePanel/FrameTop").GetComponent<UITweener>().ResetToBeginning();
    }

    private void onButtonPlayClick(GameObject button)
    {
        // Checks run in order: FameMgr sign-in state (hint 11606), a positive leader card id
        // (silent), an existing non-empty card set (11103), card set validity (11101), then the
        // leader card's existence (silent). startSolo runs only if all pass.
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
        {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }

        if (mSelectedLeaderCard <= 0)
        {
            return;
        }

        var cs = CardSetMgr.Instance.GetItemBySn(mSelectedCardSet);
        if (cs == null || cs.IsEmpty())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11103));
            return;
        }

        if(!cs.IsValid())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }

        var leaderCard = LeaderCardMgr.Instance.GetCardById(mSelectedLeaderCard);
        if (leaderCard == null)
        {
            return;
        }

        startSolo();
    }

    private void onButtonElitePlayClick(GameObject go)
    {
        // Same checks as onButtonPlayClick, followed by elite-only attempt and point checks.
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
        {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }

        if (mSelectedLeaderCard <= 0)
        {
            return;
        }

        var cs = CardSetMgr.Instance.GetItemBySn(mSelectedCardSet);
        if (cs == null || cs.IsEmpty())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11103));
            return;
        }

        if (!cs.IsValid())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }

        var leaderCard = LeaderCardMgr.Instance.GetCardById(mSelectedLeaderCard);
        if (leaderCard == null)
        {
            return;
        }

        // Each elite stage allows 3 attempts minus data.Num, and a stage without EliteData counts
        // as 3. For example, Num 2 leaves 1 attempt and passes, while Num 3 leaves 0 and shows
        // hint 11107.
        int point = 3;
        EliteData data = PlayerData.getElite(mStageId);
        if (data != null)
        {
            point = 3 - data.Num;
        }

        if (point < 1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11107));
            return;
        }

        // At least one elite point is also required.
        if (PlayerData.ElitePoint < 1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11108));
            return;
        }

        startSolo();
    }



    /// <summary>
    /// Sends the solo request for the selected card set, stage and leader card, and tells Battle
    /// which card set is in use.
    /// </summary>
    void startSolo()
    {
        Server.Send(NetProtocol.Server.solo(mSelectedCardSet, mStageId, mSelectedLeaderCard));
        Battle.Instance.SelectCardSet(mSelectedCardSet);
    }

    /// <summary>
    /// Dismisses the active main panel: skips the bootcamp tactics step, unlocks camera movement,
    /// closes the popup with its sound, removes the blur and shows the level scene again.
    /// </summary>
    public void OnMainPanelDummyBgClick()
    {
        SkipBootcampBattleTactics();

        if (mTerrainCamera != null)
        {
            mTerrainCamera.GetComponent<NaviCameraController>().EnableMovement(true);
        }

        if (PlayerData.inElite)
        {
            PopupScale.SetActive(mEliteMainPanel, false);
        }
        else
        {
            PopupScale.SetActive(mPVEMainPanel, false);
        }
        NGUITools.PlaySound(popupClose);
        mBluredBgPanel.SetActive(false);
        if (mLevelScene != null)
        {
            mLevelScene.SetActive(true);
        }
    }

    public void InactiveCardSetPanel()
    {
        PopupScale.SetActive(mCardSetPanel.gameObject, false);
    }
    #endregion

    #region mainPanel
	/// <summary>
	/// Only acts while the active mode's main panel is visible. It copies the player's saved card
	/// set and leader card into the selection when their managers are loaded; otherwise the
	/// previous selection fields remain.
	/// </summary>
	public void InitSelection()
	{
		if (PlayerData.inElite)
		{
			if (!NGUITools.GetActive(mEliteMainPanel))
			{
				return;
			}
		}
		else
		{
			if (!NGUITools.GetActive(mPVEMainPanel))
			{
				return;
			}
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
    /// Stores the serial before updating the active mode's shortcut, so Play uses whatever was
    /// picked last.
    /// </summary>
    private void OnSelectCardSet(int sn)
    {
        mSelectedCardSet = sn;

        if (PlayerData.inElite)
        {
            mBtnEliteSelectCardSet.Init(sn);
            mBtnEliteSelectCardSet.UpdateView();
        }
        else
        {
            mBtnSelectCardSet.Init(sn);
            mBtnSelectCardSet.UpdateView();
        }
    }

    /// <summary>
    /// Shows the active panel with its sound, then restores the saved selection; InitSelection
    /// checks visibility, so this order is required.
    /// </summary>
    private void popupMainPanel()
    {
        if (PlayerData.inElite)
        {
            PopupScale.SetActive(mEliteMainPanel, true);
        }
        else
        {
            PopupScale.SetActive(mPVEMainPanel, true);
        }
        NGUITools.PlaySound(popupOpen); 
		InitSelection();
    }

    /// <summary>
    /// Runs as the blur component's onBluredBgFetched callback, so the panel appears only after the
    /// blurred background exists. It fills the stage name, comment, portrait and reward from the
    /// propStage entry for mStageId.
    /// </summary>
    private void initMainPanel()
    {
        mBluredBgPanel.SetActive(true);
        popupMainPanel();
        GameConfig.StageData stageData = GameConfig.Prop.propStage.Get(mStageId);
        Transform containerTransform;

        if (PlayerData.inElite)
        {
            containerTransform = mEliteMainPanel.transform.Find("Container");
        }
        else
        {
            containerTransform = mPVEMainPanel.transform.Find("Container");
        }

        containerTransform.Find("LevelInfo/Name").GetComponent<UILabel>().text = stageData.Name;
        containerTransform.Find("LevelInfo/Desc").GetComponent<UILabel>().text = stageData.Comment;
        containerTransform.Find("LevelInfo/Portrait").GetComponent<UISprite>().spriteName = stageData.Photo;
        GameConfig.StageDataReward reward = null;
        // Replays show Reward2 and first clears show Reward; a missing entry becomes an empty
        // reward so PVEReward always gets an object.
        if (mReplayingStage)
        {
            reward = stageData.Reward2;
        }
        else
        {
            reward = stageData.Reward;
        }
        if (reward == null)
        {
            reward = new GameConfig.StageDataReward();
        }
        containerTransform.Find("Reward/PVEReward").GetComponent<PVEReward>().UpdateView(reward);

        // Returns immediately in normal mode, so calling it unconditionally here is harmless.
        UpdateEliteQucikInfo(mStageId);
    }

	/// <summary>
	/// A stageId of 0 means the current stage, and any other stage that is not mStageId is ignored.
	/// It also returns outside elite mode or while the elite panel is hidden.
	/// </summary>
	public void UpdateEliteQucikInfo(int stageId)
	{
		if (!PlayerData.inElite)
		{
			return;
		}
		if (!NGUITools.GetActive(mEliteMainPanel))
		{
			return;
		}
		if (stageId == 0)
		{
			stageId = mStageId;
		}
		if (stageId != mStageId)
		{
			return;
		}
	
		Transform quick = mEliteMainPanel.transform.Find("Container/Quick");
        GameObject pointGo = quick.Find("Point").gameObject;
        pointGo.GetComponent<UILabel>().text = string.Format(Localization.Get(pointGo.GetComponent<UILocalize>().key), PlayerData.ElitePoint);
        // At 10 or more points the buy button is hidden, matching the same cap in
        // onButtonBuyElitePointClick.
        if (PlayerData.ElitePoint >= 10)
        {
            quick.Find("ButtonBuyPoint").gameObject.SetActive(false);
        }
        else
        {
            quick.Find("ButtonBuyPoint").gameObject.SetActive(true);
            quick.Find("ButtonBuyPoint").GetComponent<UIButton>().isEnabled = true;
        }

        EliteData data = PlayerData.getElite(stageId);
        if (data == null)
        {
            // With no record the stage shows 0 used attempts, no resets, and one star when it is a
            // replay.
            data = new EliteData();
            data.Num = 0;
            data.Reset = 0;
            data.Star = 0;
            if (mReplayingStage)
            {
                data.Star = 1;
            }
        }

        // Fills stars up to data.Star; for example, Star 2 lights Star1 and Star2 and leaves Star3
        // as "nostar".
        for (int i = 1; i <= 3; i++)
        {
            UISprite sprite = mEliteMainPanel.transform.Find(string.Format("Container/LevelInfo/Star{0}", i)).GetComponent<UISprite>();
            if (i <= data.Star)
            {
                sprite.spriteName = "star";
            }
            else
            {
                sprite.spriteName = "nostar";
            }
        }

        GameObject numGo = quick.Find("Num").gameObject;
        numGo.GetComponent<UILabel>().text = string.Format(Localization.Get(numGo.GetComponent<UILocalize>().key), 3 - data.Num, 3);
		// Remaining attempts, e.g. Num 1 gives a "2/3" label and a multi-quick button labelled
		// with 2; at 0 remaining, only the reset button is shown.
		int point = 3 - data.Num;
		if (point > 0)
		{
			quick.Find("ButtonResetNum").gameObject.SetActive(false);
			quick.Find("ButtonQuick").gameObject.SetActive(true);
			GameObject button = quick.Find("ButtonQuickN").gameObject;
			button.SetActive(true);
			button.GetComponentInChildren<UILabel>().text = string.Format(Localization.Get(button.GetComponentInChildren<UILocalize>().key), point);
		}
		else
		{
			quick.Find("ButtonResetNum").gameObject.SetActive(true);
			quick.Find("ButtonResetNum").GetComponent<UIButton>().isEnabled = true;
			quick.Find("ButtonQuick").gameObject.SetActive(false);
			quick.Find("ButtonQuickN").gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// The next purchase number ElitePointBuy + 1 selects the propAnyTime row, and a price of -1
    /// stops with hint 11110 showing the purchases already made. Too few ingots offers the Recharge
    /// scene; otherwise a confirm box disables the button and sends the purchase.
    /// UpdateEliteQucikInfo enables it again on the next refresh.
    /// </summary>
    void onButtonBuyElitePointClick(GameObject go)
    {
        if (PlayerData.ElitePoint >= 10)
        {
            return;
        }
        int nextBuy = PlayerData.ElitePointBuy + 1;
        var data = GameConfig.Prop.propAnyTime.Get(nextBuy);
        int price = data.BuyElitePoint;
        if (price == -1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11110, nextBuy - 1));
            return;
        }
        if (PlayerData.Ingot < price)
        {
            ConfirmBox.Create(GameConfig.Prop.GetText(13301, price), () =>
            {
                UIWindowManager.LoadScene("Recharge");
            });
        }
        else
        {
            ExpendBox.Create(GameConfig.Prop.GetText(11109, nextBuy - 1), 1, price, () =>
            {
                mEliteMainPanel.transform.Find("Container/Quick/ButtonBuyPoint").GetComponent<UIButton>().isEnabled = false;
                Server.Send(NetProtocol.Server.buyElitePoint());
            });
        }
    }

    /// <summary>
    /// Only allowed once all 3 attempts are used. The reset count data.Reset + 1 selects the price
    /// row, e.g. Reset 0 uses row 1, and -1 stops with hint 11113.
    /// </summary>
    void onButtonResetEliteNumClick(GameObject go)
    {
        int point = 3;
        int resetNum = 0;
        EliteData data = PlayerData.getElite(mStageId);
        if (data != null)
        {
            point = 3 - data.Num;
            resetNum = data.Reset;
        }
        if (point > 0)
        {
            return;
        }
        int nextReset = resetNum + 1;
        var atData = GameConfig.Prop.propAnyTime.Get(nextReset);
        int price = atData.BuyEliteNum;
        if (price == -1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11113, nextReset - 1));
            return;
        }
        if (PlayerData.Ingot < price)
        {
            ConfirmBox.Create(GameConfig.Prop.GetText(13301, price), () =>
            {
                UIWindowManager.LoadScene("Recharge");
            });
        }
        else
        {
            ExpendBox.Create(GameConfig.Prop.GetText(11112, nextReset - 1), 1, price, () =>
            {
                mEliteMainPanel.transform.Find("Container/Quick/ButtonResetNum").GetComponent<UIButton>().isEnabled = false;
                Server.Send(NetProtocol.Server.resetEliteNum(mStageId));
            });
        }
    }

    /// <summary>
    /// Single quick finish needs 3 stars on the stage (11106), an attempt left (11107) and one
    /// elite point (11108).
    /// </summary>
    void onButtonEliteQuickClick(GameObject go)
    {
        int point = 3;
        int star = 0;
        EliteData data = PlayerData.getElite(mStageId);
        if (data != null)
        {
            point = 3 - data.Num;
            star = data.Star;
        }

        if (star < 3)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11106));
            return;
        }
        if (point < 1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11107));
            return;
        }
        if (PlayerData.ElitePoint < 1)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11108));
            return;
        }

        Server.Send(NetProtocol.Server.eliteQuickFinish(mStageId, 1));
    }

    /// <summary>
    /// Multi quick finish spends all remaining attempts at once: Num 1 gives 2 attempts, so it
    /// needs at least 2 elite points and sends eliteQuickFinish(stage, 2).
    /// </summary>
    void onButtonEliteQuickNClick(GameObject go)
    {
        int point = 3;
        int star = 0;
        EliteData data = PlayerData.getElite(mStageId);
        if (data != null)
        {
            point = 3 - data.Num;
            star = data.Star;
        }

        if (star < 3)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11106));
            return;
        }
        if (PlayerData.ElitePoint < point)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11108));
            return;
        }

        Server.Send(NetProtocol.Server.eliteQuickFinish(mStageId, point));
    }

    void onButtonEliteQuickTip(GameObject go)
    {
        HintContainer.Create(GameConfig.Prop.GetText(11111));
    }
    #endregion


    /// <summary>
    /// Locks camera movement and records the stage. It counts as a replay whenever stageId differs
    /// from NextStage(FightStage, inElite). The blur component is added on first use and
    /// re-triggered afterwards, and in both cases initMainPanel runs once the blurred image is
    /// ready.
    /// </summary>
    public void InitMainPanel(int stageId)
    {
        if (mTerrainCamera != null)
        {
            mTerrainCamera.GetComponent<NaviCameraController>().EnableMovement(false);
        }
        int nextStageId = PlayerData.NextStage(PlayerData.FightStage, PlayerData.inElite);
        mStageId = stageId;
        mReplayingStage = (stageId == nextStageId) ? false : true;
        UIBluredBackground bb = mBluredBgPanel.GetComponent<UIBluredBackground>();
        if (bb == null)
        {
            bb = mBluredBgPanel.AddComponent<UIBluredBackground>();
            bb.waitForEndOfFrame = true;
        }
        else
        {
            bb.waitForEndOfFrame = true;
            bb.TriggerBlur();
        }
        bb.onBluredBgFetched = initMainPanel;
    }

    /// <summary>
    /// Skips the running bootcamp step only when its target is "OppPortrait", so other tutorial
    /// steps are unaffected by dismissing or opening panels.
    /// </summary>
    private void SkipBootcampBattleTactics()
    {
        var step = BootcampStepMgr.Instance.GetExecutedItem();
        if (step != null && step.Config.Execute.Target.Equals("OppPortrait"))
        {
            step.Skip();
        }
    }

    /// <summary>
    /// The card set popup skips the tactics step before running the remaining bootcamp steps.
    /// </summary>
    private void OnPopupCardSetPanel()
    {
        SkipBootcampBattleTactics();
        BootcampStepMgr.Instance.ExecuteAll();
    }

    private void OnPopupMainPanel()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

	#region pve info
	/// <summary>
	/// Instantiates the stage reward window under the top UI root, using the prologue prefab when
	/// the current reward's group has Id 0.
	/// </summary>
	private void onButtonRewardClick(GameObject button)
	{
		var uiRoot = NGUIHelper.GetTopRoot();
		
		GameObject obj = null;
		var group = GameConfig.Prop.propStageReward.GetGroupByRewardId(PlayerData.FightStageReward);
		if(group != null && group.Id == 0){
            obj = Resources.Load<GameObject>("Prefabs/UI/PVE/PVEStage_Reward_Prologue");
		}else{
            obj = Resources.Load<GameObject>("Prefabs/UI/PVE/PVEStage_Reward");
		}
				
		NGUITools.AddChild (uiRoot.gameObject, obj);
		
	}

	#region pass level activity
	/// <summary>
	/// Uses price, buyMsg and eventId as last filled by CheckPassLevelActivity; too few ingots
	/// offers Recharge, otherwise the confirm box sends the event status update.
	/// </summary>
	private void OnButtonBuyClick (GameObject button){
		if(PlayerData.Ingot < price){
			ConfirmBox.Create(GameConfig.Prop.GetText(13301, price),
			()=>{
				UIWindowManager.LoadScene("Recharge");
			});
		}else{
			ExpendBox.Create(buyMsg, 1, price, ()=>{
				Server.Send(NetProtocol.Server.updateEventStatus(eventId));
			});
		}
	}
	
	/// <summary>
	/// Claim handler swapped onto the activity button once the event becomes claimable; it sends
	/// the same status update.
	/// </summary>
	public void GetCard(GameObject button){
		Server.Send(NetProtocol.Server.updateEventStatus(eventId));
	}
	
	/// <summary>
	/// Original position of the activity's small card, saved before its fly-away animation and
	/// restored in moveFinish so the card is in place next time.
	/// </summary>
	Vector3 cardPos;
	/// <summary>
	/// Callback at the end of the card flight: removes the spawned card set button, hides the
	/// activity and puts the card back.
	/// </summary>
	private void moveFinish(){
		Destroy(carSet);
		activity.SetActive(false);
		activity.transform.Find("Card_Small").localPosition = cardPos;
	}
	/// <summary>
	/// Status 1 stops the countdown, shows "0:0:0" and turns the buy button into a claim button.
	/// Status 2 spawns a card set button at y -380 under the top root, flies the small card to it
	/// over 1.5 seconds, and drops the event.
	/// </summary>
	public void UpdateEvent(int status){
		if(status == 1){
			if(buy != null && buttonBuy != null){
				if(timer != null){
					CancelInvoke("UpdateTime");
					timer.text = "0:0:0";
				}
				buy.text = Localization.Get("Label_18");
				UIEventListener.Get(buttonBuy.gameObject).onClick = GetCard;
				GApplication.UpdateEvent(eventId, 1);
			}
		}else if(status == 2){
			//ButtonCardSet
			var uiRoot = NGUIHelper.GetTopRoot();
			var cardObj = Resources.Load<GameObject>("Prefabs/UI/Shop/ButtonCardSet");
			carSet = NGUITools.AddChild (uiRoot.gameObject, cardObj);
			var carPos = carSet.transform.localPosition;
			carPos.y = -380;
			carSet.transform.localPosition = carPos;
			GameObject card = transform.Find("PVEPanel/AnchorTop/ButtonReward/Activity/Card_Small").gameObject;
			cardPos = card.transform.localPosition;
			
			var trans = card.GetComponent<UITransformTo>();
			
			trans.TransformTo(carSet.transform.position, 1.5f, moveFinish);
			GApplication.RemoveEvent(eventId);
		}
	}
	#endregion
	/// <summary>
	/// Blocked while bootcamp rule 10070 is in force; otherwise opens MakeEquipPanel with fixed
	/// arguments 2 and 0.
	/// </summary>
	private void onButtonMakeTipsClick(GameObject button)
	{	
		if (BootcampMgr.Instance.CheckBlockById(10070))
		{
			return;
		}
		
		MakeEquipPanel.Instance.Init(2, 0);
	}

	/// <summary>
	/// Destroys every PVELevelIcon under LevelIconContainer so a mode switch starts without the
	/// previous mode's icons.
	/// </summary>
	private void RemoveAllLevelIcon()
    {
        GameObject iconRoot = GameObject.Find("LevelIconContainer");
        if (iconRoot != null)
        {
            PVELevelIcon[] allPveLevelIcons = iconRoot.GetComponentsInChildren<PVELevelIcon>();
            for (int i = 0; i < allPveLevelIcons.Length; i++)
            {
                NGUITools.Destroy(allPveLevelIcons[i].gameObject);
            }
        }
    }
	
    /// <summary>
    /// Asks every PVELevel under the level scene to rebuild its icon without the reveal effect
    /// (InitLevelIcon(false)).
    /// </summary>
    public void UpdateAllLevelIcon()
    {
        PVELevel[] levels = mLevelScene.transform.GetComponentsInChildren<PVELevel>();
        for(int i = 0; i < levels.Length; i++)
        {
            levels[i].InitLevelIcon(false);
        }
    }

    /// <summary>
    /// Clears PlayerData.newStage, then starts the OpenStage coroutine on each icon that reports
    /// itself as the target level.
    /// </summary>
    public void updateCurrentLevelIcon()
    {
        PlayerData.newStage = 0;
        var icons = GameObject.Find("LevelIconContainer");
        foreach (var icon in icons.GetComponentsInChildren<PVELevelIcon>())
        {
            if (icon.IsTargetLevel())
            {
				StartCoroutine (icon.OpenStage ());
            }
        }
    }

	/// <summary>
	/// Reads and zeroes newStageGroup before any early return, so the reveal cannot repeat. It then
	/// keeps the levels whose levelIndex lies within the current reward group's
	/// BeginStageId..EndStageId range.
	/// </summary>
	private void StartShowStageGroupLevelIcon()
	{
		int newStageGroup = PlayerData.newStageGroup;
		PlayerData.newStageGroup = 0;
		var visiableLevels = new List<PVELevel>();
		GameConfig.StageRewardGroup group = GameConfig.Prop.propStageReward.GetGroupByRewardId (PlayerData.FightStageReward);
		if (group == null) {
			return;
		}
		PVELevel[] levels = mLevelScene.transform.GetComponentsInChildren<PVELevel>();
		foreach (var level in levels) {
			if (level.levelIndex >= group.BeginStageId && level.levelIndex <= group.EndStageId)
			{
				visiableLevels.Add(level);
			}
		}
		StartCoroutine (ShowStageGroupLevelIcon(visiableLevels, newStageGroup));
	}

	/// <summary>
	/// Shows the group notice, waits 1.5 seconds, then reveals the icons 0.3 seconds apart; three
	/// levels appear at about 1.5, 1.8 and 2.1 seconds.
	/// </summary>
	private IEnumerator ShowStageGroupLevelIcon(List<PVELevel> levels, int groupId)
	{
		PVEStageGroupNotice.CreateNotice(true, groupId);
        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < levels.Count; i++)
        {
            var level = levels[i];
            level.InitLevelIcon(true);
            yield return new WaitForSeconds(0.3f);
        }
        
        yield return null;
	}

	public void OpenNewStageGroup()
	{
		// Flies the camera from the current fight stage toward the next one over 4.5, passing the
		// group reveal and the current-icon update as one-shot delegates.
		mTerrainCamera.GetComponent<NaviCameraController>().FocusOnLevel(PlayerData.FightStage, PlayerData.NextStage(PlayerData.FightStage, PlayerData.inElite), 4.5f, NGUIHelper.EventDelegate(new EventDelegate.Callback(StartShowStageGroupLevelIcon), null, true), NGUIHelper.EventDelegate(new EventDelegate.Callback(updateCurrentLevelIcon), null, true));
        CheckPassLevelActivity();
	}

	/// <summary>
	/// The Round marker on the reward button shows when the current reward's required Stage is at
	/// or below FightStage. The card hint panel is shown only for group 1 rewards that carry a
	/// card.
	/// </summary>
	public void CheckStageRewardStatus()
	{
		int curStage = PlayerData.FightStage;
		int curReward = PlayerData.FightStageReward;
		bool IsFinish = false;
		GameObject go = transform.Find("PVEPanel/AnchorTop/ButtonReward/Hint").gameObject;
		GameObject round = transform.Find("PVEPanel/AnchorTop/ButtonReward/Round").gameObject;
		GameConfig.StageRewardData reward = GameConfig.Prop.propStageReward.Get(curReward);
		if (reward != null && reward.Stage <= curStage)
		{
			IsFinish = true;
		}
		round.SetActive(IsFinish);
		if (reward != null && reward.Group == 1) {
			int rewardCard = 0;
			// Only reward ids 12 and 13 pass this range: 11 or 14 leave rewardCard at 0 and hide
			// the hint.
			if (curReward > 11 // 前三个stage Reward奖励没包含卡牌
			    && curReward < 14) { 
				rewardCard = reward.Reward.CardID; 
			}

			if(rewardCard > 0)
			{
				go.SetActive (true);
				go.transform.Find ("Card_Small").GetComponent<CardSmall> ().UpdateView (rewardCard);
				UIEventListener.Get (go.transform.Find ("Card_Small").gameObject).onClick = onStageRewardCardClick;
				UIButton button = go.transform.Find ("ButtonGet").GetComponent<UIButton> ();
				// A finished reward shows a pulsing "claim" label; an unfinished one shows the
				// reward name and the card's coloured name with a static button. Both open the
				// reward window.
				if (IsFinish) {
					button.transform.Find ("Label").GetComponent<UILabel> ().text = Localization.Get ("Label_18");
					button.GetComponent<TweenScale> ().enabled = true;
					button.transform.Find ("Round").gameObject.SetActive (false);
					UIEventListener.Get (button.gameObject).onClick = onButtonRewardClick;
				} else {
					button.transform.Find ("Label").GetComponent<UILabel> ().text = 
						string.Format (Localization.Get ("Label_452"), reward.Name, GameConfig.Prop.propCard.Get (rewardCard).ColoredName);
					button.GetComponent<TweenScale> ().enabled = false;
					button.transform.Find ("Round").gameObject.SetActive (true);
					UIEventListener.Get (button.gameObject).onClick = onButtonRewardClick;
				}
			}else{
				go.SetActive(false);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Activity state shared by CheckPassLevelActivity, UpdateEvent, OnButtonBuyClick, UpdateTime
	/// and the card click handler.
	/// </summary>
	GameObject activity;
	string buyMsg;
	int price;
	int eventId;
	int cardId;
	/// <summary>
	/// Hides the activity, then takes the first event with status 0 (buyable) or 1 (claimable) and
	/// ignores the rest after it. Other statuses are skipped, and if nothing matches the activity
	/// stays hidden.
	/// </summary>
	public void CheckPassLevelActivity()
	{
		activity = transform.Find("PVEPanel/AnchorTop/ButtonReward/Activity").gameObject;
		activity.SetActive(false);

		Dictionary<int, GApplication.SyncEvent> dic = GApplication.GetEvent();

		if(dic == null || dic.Count == 0){
			return;
		}

		bool buyable = false;
		bool gettable = false;
		buyMsg = null;
		foreach (var item in dic.Values)
		{
			if(item.Status == 0){
				// Remaining seconds equal RemainDura minus the seconds since that event's login
				// time; for example, 3600 with login at 100 and Time.time 160 gives 3540.
				remainTime = item.RemainDura - (int)(Time.time - GApplication.GetLoginTime(item.EventId));
				buyable = true;
				cardId = GameConfig.Prop.propEvent.Get(item.EventId).Reward.CardID;
				var data = GameConfig.Prop.propEvent.Get(item.EventId);
				buyMsg = data.Msg;
				price = data.Cost;
				eventId = item.EventId;
				break;
			}else if(item.Status == 1){
				gettable = true;
				cardId = GameConfig.Prop.propEvent.Get(item.EventId).Reward.CardID;
				eventId = item.EventId;
				break;
			}
		}
		if(!buyable && !gettable){
			return;
		}

		timer = transform.Find("PVEPanel/AnchorTop/ButtonReward/Activity/Timer/Label").GetComponent<UILabel>();
		buy = transform.Find("PVEPanel/AnchorTop/ButtonReward/Activity/ButtonBuy/Label").GetComponent<UILabel>();
		buttonBuy = transform.Find("PVEPanel/AnchorTop/ButtonReward/Activity/ButtonBuy").GetComponent<UIButton>();
		activity.SetActive(true);
		activity.transform.Find("Card_Small").GetComponent<CardSmall>().UpdateView(cardId);
		UIEventListener.Get(activity.transform.Find("Card_Small").gameObject).onClick = onPassLevelActivityCardClick;
		buttonBuy.GetComponent<TweenScale>().enabled = false;
		buttonBuy.transform.Find("Round").gameObject.SetActive(true);
		
		if(buyable){
			buy.text = Localization.Get("Label_502");
			UIEventListener.Get(buttonBuy.gameObject).onClick = OnButtonBuyClick;
			// Cancelling first keeps repeated calls from Start, OpenNewStageGroup and mode
			// switches from stacking timers; the countdown then ticks every second starting at
			// once.
			CancelInvoke("UpdateTime");
			InvokeRepeating("UpdateTime", 0, 1);
		}else if(gettable){
			timer.text = 0 + ":" + 0 + ":" + 0;
			buy.text = Localization.Get("Label_18");
			UIEventListener.Get(buttonBuy.gameObject).onClick = GetCard;
		}
	}

	long remainTime;
	UILabel timer;
	UILabel buy;
	UIButton buttonBuy;
	GameObject carSet;
	/// <summary>
	/// Decrements once per tick and shows the time as H:M:S. When it drops below 0 (e.g. 0 becomes
	/// -1) the activity is hidden and the event removed.
	/// </summary>
	private void UpdateTime(){
		if(timer != null){
			remainTime--;
			if(remainTime < 0 && activity != null){
				activity.SetActive(false);
				GApplication.RemoveEvent(eventId);
			}else{
				timer.text = TimerMgr.GetHMSTime(remainTime);
			}
		}
	}

	/// <summary>
	/// Opens the shared card display for cardId with background-click closing and enables its popup
	/// scale.
	/// </summary>
	private void onCardClick(int cardId){
		CardDisplay display = CardDisplay.Instance;
		display.EnableBackgroundClose(true); 
		display.InitData(cardId);
		PopupScale popScale = display.transform.Find("MainContainer").GetComponent<PopupScale>();
		popScale.enabled = true;
	}

	/// <summary>
	/// Shows the card of the current stage reward, looked up again at click time.
	/// </summary>
	private void onStageRewardCardClick(GameObject go){
		int curReward = PlayerData.FightStageReward;
		GameConfig.StageRewardData reward = GameConfig.Prop.propStageReward.Get(curReward);
		if(reward != null){
			onCardClick(reward.Reward.CardID);
		}
	}
	
	/// <summary>
	/// Uses the cardId from the last CheckPassLevelActivity scan.
	/// </summary>
	private void onPassLevelActivityCardClick(GameObject go){
		onCardClick (cardId);
	}
	#endregion

	// 精英普通
	private void onButtonNormalClick(GameObject button)
	{
        // The mode flag is set before the coroutine, which refreshes the screen from it.
        PlayerData.inElite = false;
		StartCoroutine(switchEliteStage());
	}

	private void onButtonEliteClick(GameObject button)
	{
        // Elite mode is blocked while bootcamp rule 10052 is in force.
        if (BootcampMgr.Instance.CheckBlockById(10052))
        {
            return;
        }
		PlayerData.inElite = true;
		StartCoroutine(switchEliteStage());
	}

	private void CheckEliteStageStatus()
	{
		// The current mode's button is disabled and shows its "select" marker, while the other is
		// enabled. Only the active mode's level group is shown, and MakeTips appears only in elite
		// mode.
		buttonElite.isEnabled = !PlayerData.inElite;
		buttonElite.transform.Find("select").gameObject.SetActive(PlayerData.inElite);
		UIButton buttonNormal = transform.Find("PVEPanel/AnchorBottom/ButtonNormal").GetComponent<UIButton>();
		buttonNormal.isEnabled = PlayerData.inElite;
		buttonNormal.transform.Find("select").gameObject.SetActive(!PlayerData.inElite);

		normalLevel.SetActive(!PlayerData.inElite);
		eliteLevel.SetActive(PlayerData.inElite);
		transform.Find("PVEPanel/AnchorTop/ButtonMakeTips").gameObject.SetActive(PlayerData.inElite);
	}

    IEnumerator switchEliteStage()
    {
        // Fades to black and waits 0.4 seconds, slightly longer than the 0.3-second fade, so the
        // rebuild happens under full cover. It then resets the camera, clears icons, refreshes
        // mode, reward and activity, and fades back in.
        BlackCoverPanel.Create().FadeOut(0.3f, GCurve.CurveType.SPEED_UP);
        yield return new WaitForSeconds(0.4f);
        mTerrainCamera.GetComponent<NaviCameraController>().Init();
        RemoveAllLevelIcon();
        CheckEliteStageStatus();
        CheckStageRewardStatus();
        CheckPassLevelActivity();
        yield return new WaitForSeconds(0.3f);
        BlackCoverPanel.Create().FadeIn(0.5f, GCurve.CurveType.DEFAULT_LINEAR);
    }

    public void OnBtnTacticsClick(GameObject go)
    {
        BattleTacticsShowPanel bp = BattleTacticsShowPanel.Instance;
        // Stages at or below FightStage, or with at least one recorded defeat, get Senior tactics,
        // and others get Lower. For example, stage 5 with FightStage 4 and DefeatCount 1 gets
        // Senior.
        if (mStageId <= PlayerData.FightStage)
        {
            bp.tacticsType = BattleTacticsShowPanel.TacticsType.Senior;
        }
        else 
        {
            BattleStageCountData data = PlayerData.GetBattleStageCount(mStageId);
            if (data == null)
            {
                bp.tacticsType = BattleTacticsShowPanel.TacticsType.Lower;
            }
            else
            {
                if (data.DefeatCount >= 1)
                {
                    bp.tacticsType = BattleTacticsShowPanel.TacticsType.Senior;
                }
                else
                {
                    bp.tacticsType = BattleTacticsShowPanel.TacticsType.Lower;
                }
            }
        }
        bp.UpdateView(mStageId);
    }

    #endregion
}
