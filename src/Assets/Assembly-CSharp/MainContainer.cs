/*
 * Drives the main lobby screen. Awake finds its buttons and "New" badges by hierarchy path, hides
 * most badges, and wires NGUI click, drag and press handlers. OnEnable closes open slide-out
 * panels, decides whether the match-wait panel should show, refreshes every badge through
 * UpdateNewCount and re-enables the navigation buttons. The badge updaters read manager
 * singletons; when a manager has not loaded its data, the updater sends a server request and hides
 * the badge until it runs again. Static flags let other code ask this screen to show matching,
 * play the door animation or refresh the limited-gift button.
 */
using System;
using UnityEngine;
using GalaxyUtility;
using System.Collections;
using System.Collections.Generic;
using NetProtocol;

public class MainContainer : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake. LateUpdate clamps its x position, pullDownMatchPanel parents the match-wait
	/// panel under it, and button presses and drags are forwarded to its UIDragObject.
	/// </summary>
	private Transform middleContainer;

	/// <summary>
	/// Each button property is assigned once in Awake from a fixed child path. Awake throws if a
	/// path is missing, because GetComponent is called on the null result of Find.
	/// </summary>
	public UIButton btnCardSet { get; internal set; }
	public UIButton btnQuest { get; internal set; }
	public UIButton btnActivity { get; internal set; }
	public UIButton btnRecruit { get; internal set; }
	public UIButton btnEquip { get; internal set; }
	public UIButton btnBag { get; internal set; }
	public UIButton btnShop { get; internal set; }
	public UIButton btnLeaderCard { get; internal set; }
	public UIButton btnAchievement { get; internal set; }
	public UIButton btnLeague { get; internal set; }
	public UIButton btnRoom { get; internal set; }
	public UIButton btnDrill { get; internal set; }
	public UIButton btnProfitter { get; internal set; }
	public UIButton btnMine { get; internal set; }
	public UIButton btnFame { get; internal set; }
	
	/// <summary>
	/// True while the button is disabled. The click handler disables the button and OnEnable
	/// re-enables it, so true means a click was taken and the screen has not been re-enabled since.
	/// </summary>
	public bool BtnCardSetClicked {
		get {
			return btnCardSet.isEnabled == false;
		}
	}
	
	public bool BtnQuestClicked {
		get {
			return btnQuest.isEnabled == false;
		}
	}
	
	public bool BtnBagClicked {
		get {
			return btnBag.isEnabled == false;
		}
	}
	
	public bool BtnShopClicked {
		get {
			return btnShop.isEnabled == false;
		}
	}
	
	public bool BtnLeaderCardClicked {
		get {
			return btnLeaderCard.isEnabled == false;
		}
	}

	/// <summary>
	/// onButtonAchievementClick disables this button only when achievements are not loaded, and
	/// OnEnable never re-enables it, so this can stay true after the screen returns.
	/// </summary>
	public bool BtnAchievementClicked
	{
		get 
		{
			return btnAchievement.isEnabled == false;
		}
	}

	public bool BtnRoomClicked
	{
		get {
			return btnRoom.isEnabled == false;
		}
	}

	public bool  BtnFameClicked
	{
		get {
			return btnFame.isEnabled == false;
		}
	}

	public bool BtnDrillClicked
	{
		get {
			return btnDrill.isEnabled == false;
		}
	}

	public bool BtnProfitterClicked
	{
		get {
			return btnProfitter.isEnabled == false;
		}
	}

	/// <summary>
	/// The mine button is disabled and re-enabled only through EnableButtonMine; OnEnable leaves it
	/// alone.
	/// </summary>
	public bool BtnMineClicked
	{
		get {
			return btnMine.isEnabled == false;
		}
	}

	/// <summary>
	/// Holds the count of new cards. UpdateNewCountOpenedCard writes "99+" when the count is 100 or
	/// more and hides the label by deactivating its GameObject when the count is 0.
	/// </summary>
	private UILabel labelNewCardCount;
	/// <summary>
	/// A GameObject rather than a label: the quest button shows presence only, never a count.
	/// </summary>
	private GameObject hintNewQuest;
	private UILabel labelNewBagCount;
	/// <summary>
	/// The badge sprites are shown and hidden through UISprite.enabled, so their GameObjects stay
	/// active.
	/// </summary>
	private UISprite leaderCardNew;
	private UISprite friendNew;
	private UISprite rewardNew;
	private UISprite achievementNew;
	private UISprite emailNew;

	private UISprite leagueNew;
	private UISprite drillNew;
	private UISprite activityNew;
	private UISprite recruitNew;
	private UISprite profitterNew;

	private UISprite soloNew;
	private UISprite mineNew;

	private UISprite roomNew;
	private UISprite fameNew;

	/// <summary>
	/// Played when one of the four slide-out panels below opens (enter) or closes (leave).
	/// </summary>
	public AudioClip flexEnter;
	public AudioClip flexLeave;

	/// <summary>
	/// The four slide-out panels. onClickFlexContainer closes whichever are open, and
	/// ResetFlexContainerCollider enables the FlexContainer collider while any of them is shown.
	/// </summary>
	public RewardInfoContainer rewardPanel;
	public VipInfoContainer vipPanel;
	public FriendListContainer friendPanel;
	public EmailListContainer mailPanel;

	/// <summary>
	/// Its alpha is set to 0 in Awake, then tweened by RewardBlackCoverFadeIn and
	/// RewardBlackCoverFadeOut when the reward panel is toggled.
	/// </summary>
	public GameObject rewardBlackCover;

	private GameObject limitGift;

	void Awake()
	{
		// Runs before any lookups, so assets left over from the previous scene are released as
		// this screen comes up.
		Resources.UnloadUnusedAssets();
		NGUIHelper.SetAlpha(rewardBlackCover, 0f);
		middleContainer             = transform.Find("MiddleContainer");
		btnCardSet          = transform.Find("BottomContainer/ButtonCardSet").GetComponent<UIButton>();
		btnQuest            = transform.Find("MiddleContainer/ButtonQuest").GetComponent<UIButton>();
		btnActivity         = transform.Find("FloatContainer/ButtonActivity").GetComponent<UIButton>();
		btnRecruit          = transform.Find("FloatContainer/ButtonRecruit").GetComponent<UIButton>();
		btnEquip            = transform.Find("FloatContainer/ButtonEquip").GetComponent<UIButton>();
		btnAchievement      = transform.Find("FloatContainer/ButtonAchievement").GetComponent<UIButton>();
	
		btnMine             = transform.Find("MiddleContainer/ButtonMine").GetComponent<UIButton>();
		btnBag              = transform.Find("BottomContainer/ButtonBag").GetComponent<UIButton>();
		btnShop             = transform.Find("BottomContainer/ButtonShop").GetComponent<UIButton>();
		btnProfitter        = transform.Find("BottomContainer/ButtonProfitter").GetComponent<UIButton>();
		btnLeaderCard       = transform.Find("BottomContainer/ButtonLeaderCard").GetComponent<UIButton>();
		btnLeague          = transform.Find("MiddleContainer/ButtonLeague").GetComponent<UIButton>();
		btnDrill          = transform.Find("MiddleContainer/ButtonDrill").GetComponent<UIButton>();
		btnRoom			= transform.Find("FloatContainer/ButtonRoom").GetComponent<UIButton>();
		btnFame			= transform.Find("MiddleContainer/ButtonFame").GetComponent<UIButton>();
		// The solo badge is the only one that Awake may leave visible. It shows when
		// GApplication.GetEvent returns a non-null collection with at least one entry.
		soloNew = middleContainer.transform.Find("ButtonSolo/Label/New").GetComponent<UISprite>();
		var events = GApplication.GetEvent();
		soloNew.enabled = (events != null && events.Count > 0);

		// Every other badge starts hidden, so a badge becomes visible only after its updater has
		// run.
		profitterNew = btnProfitter.transform.Find("New").GetComponent<UISprite>();
		profitterNew.enabled = false;
		activityNew = btnActivity.transform.Find("Label/New").GetComponent<UISprite>();
		activityNew.enabled = false;
		recruitNew = btnRecruit.transform.Find("New").GetComponent<UISprite>();
		recruitNew.enabled = false;
		leaderCardNew = btnLeaderCard.transform.FindChild("New").GetComponent<UISprite>();
		leaderCardNew.enabled = false;
		achievementNew = btnAchievement.transform.FindChild("New").GetComponent<UISprite>();
		achievementNew.enabled = false;
		leagueNew = btnLeague.transform.Find("Label/New").GetComponent<UISprite>();
		leagueNew.enabled = false;
		drillNew = btnDrill.transform.Find("Label/New").GetComponent<UISprite>();
		drillNew.enabled = false;
		mineNew = btnMine.transform.Find("Label/New").GetComponent<UISprite>();
		mineNew.enabled = false;
		friendNew           = transform.Find("FloatContainer/ButtonFriends/New").GetComponent<UISprite>();
		friendNew.enabled = false;
		rewardNew           = transform.Find("TopContainer/ButtonReward/New").GetComponent<UISprite>();
		rewardNew.enabled = false;
		emailNew            = transform.Find("SystemPanel/MainContainer/ButtonSystem/New").GetComponent<UISprite>();
		emailNew.enabled = false;
		roomNew = btnRoom.transform.FindChild("New").GetComponent<UISprite>();
		roomNew.enabled = false;
		fameNew = btnFame.transform.FindChild("Label/New").GetComponent<UISprite>();
		fameNew.enabled = false;
		
		UIEventListener.Get(btnCardSet.gameObject).onClick      = onButtonCardSetClick;
		// Count labels and the quest hint are hidden by deactivating their GameObjects, unlike the
		// sprite badges, whose component is disabled.
		labelNewCardCount                                   = btnCardSet.transform.Find("New").GetComponent<UILabel>();
		labelNewCardCount.gameObject.SetActive(false);
		UIEventListener.Get(btnQuest.gameObject).onClick        = onButtonQuestClick;
		hintNewQuest                                        = btnQuest.transform.Find("Label/New").gameObject;
		hintNewQuest.gameObject.SetActive(false);
		UIEventListener.Get(btnBag.gameObject).onClick          = onButtonBagClick;
		labelNewBagCount                                    = btnBag.transform.Find("New").GetComponent<UILabel>();
		labelNewBagCount.gameObject.SetActive(false);
		UIEventListener.Get (btnActivity.gameObject).onClick    = onButtonActivityClick;
		UIEventListener.Get (btnRecruit.gameObject).onClick     = onButtonRecruitClick;
		UIEventListener.Get (btnEquip.gameObject).onClick       = onButtonEquipClick;
		UIEventListener.Get(btnShop.gameObject).onClick         = onButtonShopClick;
		UIEventListener.Get(btnLeaderCard.gameObject).onClick   = onButtonLeaderCardClick;
		UIEventListener.Get(btnAchievement.gameObject).onClick  = onButtonAchievementClick;
		UIEventListener.Get(btnLeague.gameObject).onClick      = OnClickButtonLeague;
		UIEventListener.Get (btnDrill.gameObject).onClick 		= OnClickButtonDrill;
		UIEventListener.Get (btnProfitter.gameObject).onClick 	= OnClickButtonProfitter;
		UIEventListener.Get(btnMine.gameObject).onClick = onButtonMine;
		UIEventListener.Get(btnRoom.gameObject).onClick        = onButtonRoomClick;
		UIEventListener.Get(btnFame.gameObject).onClick        = onButtonFameClick;
		// GameObject.Find searches the whole scene by name and returns only active objects, so
		// these buttons must be active when Awake runs or the call throws.
		UIEventListener.Get(GameObject.Find("ButtonMatch")).onClick = onButtonMatchClick;
		UIEventListener.Get(GameObject.Find("ButtonSolo")).onClick = onButtonSoloClick;
		UIEventListener.Get(GameObject.Find("ButtonContest")).onClick = onButtonContestClick;
		UIEventListener.Get(GameObject.Find("Profile/Portrait")).onClick = onButtonPortraitClick;
		UIEventListener.Get(GameObject.Find("Profile/Vip_Level")).onClick = onButtonVipLevelClick;
		UIEventListener.Get(GameObject.Find("ButtonReward")).onClick      = onButtonRewardClick;
		UIEventListener.Get(GameObject.Find("ButtonFriends")).onClick     = onButtonFriendsClick;
		UIEventListener.Get(GameObject.Find("ButtonRecharge")).onClick    = onButtonRechargeClick;
		UIEventListener.Get(GameObject.Find("ButtonLimitGift")).onClick    = onButtonLimitGiftClick;


		// A tap on FlexContainer closes every open slide-out panel. Its collider is switched on
		// only while a panel is shown (see ResetFlexContainerCollider).
		UIEventListener.Get(GameObject.Find("FlexContainer")).onClick = onClickFlexContainer;

		// The buttons on the middle strip forward their drag deltas to middleContainer's
		// UIDragObject, so a drag that starts on a button still moves the strip.
		UIEventListener.Get (GameObject.Find ("ButtonMatch")).onDrag 	= onButtonDrag;
		UIEventListener.Get (GameObject.Find ("ButtonSolo")).onDrag 	= onButtonDrag;
		UIEventListener.Get (GameObject.Find ("ButtonContest")).onDrag 	= onButtonDrag;
		UIEventListener.Get (btnMine.gameObject).onDrag 	= onButtonDrag;
		UIEventListener.Get (btnQuest.gameObject).onDrag 	= onButtonDrag;
		UIEventListener.Get (btnDrill.gameObject).onDrag 	= onButtonDrag;
		UIEventListener.Get (btnActivity.gameObject).onDrag = onButtonDrag;
		UIEventListener.Get (btnLeague.gameObject).onDrag  = onButtonDrag;
		UIEventListener.Get (btnFame.gameObject).onDrag    = onButtonDrag;


		// Press state is forwarded as well, so the UIDragObject receives the press and release
		// that frame each drag.
		UIEventListener.Get (GameObject.Find ("ButtonSolo")).onPress 		= new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (GameObject.Find ("ButtonMatch")).onPress 		= new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (GameObject.Find ("ButtonContest")).onPress = new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (btnMine.gameObject).onPress = new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (btnQuest.gameObject).onPress = new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (btnDrill.gameObject).onPress = new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (btnActivity.gameObject).onPress = new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (btnLeague.gameObject).onPress  = new UIEventListener.BoolDelegate (onButtonPress);
		UIEventListener.Get (btnFame.gameObject).onPress    = new UIEventListener.BoolDelegate (onButtonPress);

		// The recruit button is hidden when Updater.newVersion reports Recruit as 0. When
		// newVersion is null, the button stays.
		if(Updater.newVersion!=null && Updater.newVersion.Recruit==0)
		{
			btnRecruit.gameObject.SetActive(false);	
		}
	}

	/// <summary>
	/// A reward counts when MakeCardPoint or Lottery is positive. Otherwise it counts when any
	/// entry in MakeCardList has reached its NeedsPiece in the chip list at the same index.
	/// </summary>
	public void UpdateNewProfitter()
	{
		bool hasReward = (PlayerData.MakeCardPoint > 0) 
								 || (PlayerData.Lottery > 0);

		if (!hasReward)
		{
			var makeCardIdList 		= PlayerData.MakeCardList;
			var makeCardPieceList 	= PlayerData.MakeCardChipList;
			var propMakeCard 		= GameConfig.Prop.propMakeCard;
			// The id list and the chip list are paired by index, so the chip list must be at least
			// as long as the id list. Example: ids [A, B], chips [3, 10], B needs 8, so the loop
			// finds a reward at i = 1 and stops.
			for (var i=0; i < makeCardIdList.Count; i++)
			{
				var makeCardId = makeCardIdList[i];
				var executeData = propMakeCard.Get(makeCardId);
				if (makeCardPieceList[i] >= executeData.NeedsPiece)
				{
					hasReward = true;
					break;
				}
				else
				{
					continue;
				}
			}
		}

		bool show = true;
		// Until bootcamp step 10063 has executed, the method returns without writing the badge,
		// which keeps whatever state it had (hidden from Awake).
		var MakeEquipStep = BootcampMgr.Instance.GetItemById(10063);
		if(!MakeEquipStep.Executed){
			show = false;
		}

		if (show == false) {
			return;
		}
		profitterNew.enabled = hasReward;
	}

	public void UpdateNewContest()
	{
		var isS = false;
		// The current month becomes a six-digit yyyyMM integer, so months compare in numeric
		// order. A ContestGiftTm of 0 is treated as unset and never lights the badge by itself.
		var currTime = int.Parse(DateTime.Today.ToString("yyyyMM"));
		if (PlayerData.ContestGiftTm < currTime && PlayerData.ContestGiftTm != 0)
		{
			isS = true;
		}
		var b1 = false;
		// Either of the two rank lookups with an unclaimed entry also lights the badge. A null
		// lookup means no entry.
		RankInfo rInfo = RankContestMgr.Instance.GetItemByPid(PlayerData.Pid);
		if (rInfo != null && !rInfo.IsRewarded)
		{
			b1 = true;
		}
		var b2 = false; 
		rInfo = RankContestMgr.Instance.GetItemByPidNew(PlayerData.Pid);
		if (rInfo != null && !rInfo.IsRewarded)
		{
			b2 = true;
		}
		if (b1 || b2)
		{
			isS = true;
		}
		// The contest badge is not cached; it is found by scene-wide name on every call.
		var contestNew = GameObject.Find("ButtonContest").transform.Find("Label/New").GetComponent<UISprite>();
		contestNew.enabled = isS;
	}

	public void UpdateNewReward()
	{
		bool show = false;
		// While step 10009 blocks, no badge shows. Otherwise each of the three sign-in checks
		// lights the badge only if its own step (10053, 10054, 10055) does not block.
		if(!BootcampMgr.Instance.CheckBlockById(10009, false))
		{
			if (!PlayerData.IsTodaySigned() && !BootcampMgr.Instance.CheckBlockById(10053, false))
			{
				show = true;
			}
			
			if (!PlayerData.IsTodayVipSigned() && !BootcampMgr.Instance.CheckBlockById(10054, false))
			{
				show = true;
			}
			
			if (PlayerData.HasMonthCardReward() && !PlayerData.IsTodayMonthCardSigned() && !BootcampMgr.Instance.CheckBlockById(10055, false))
			{
				show = true;
			}
		}
		
		rewardNew.enabled = show;
	}

	public void UpdateNewFriend()
	{
		var show = false;

		var fm = FriendInfoMgr.Instance;
		var r = fm.Request;
		
		// Any pending friend request lights the badge, and so does any chat with at least one new
		// message. The chat scan stops at the first hit.
		if (r != null && r.Count > 0)
		{
			show = true;
		}
		
		var chatMgr = ChatInfoMgr.Instance;
		foreach (var chatInfo in chatMgr.Data.Values)
		{
			var chatNewMsg = chatInfo.GetNewMsgCount();
			if (chatNewMsg > 0)
			{
				show = true;
				break;
			}
		}
		
		friendNew.enabled = show;
	}

	public void UpdateNewAchievement()
	{
		var mgr = AchievementMgr.Instance;
		// When achievements are unloaded, a load request is sent and the badge is hidden. The
		// badge reflects the loaded data only when this method is called again.
		if (mgr.IsLoaded)
		{
			var show = false;
			foreach (var Achievement in mgr.Data)
			{
				if (Achievement.ShowOnList && Achievement.CheckFinish())
				{
					show = true;
					break;
				}
			}
			
			achievementNew.enabled = show;
		}
		else
		{
			Server.Send(NetProtocol.Server.loadAche());
			
			achievementNew.enabled = false;
		}
	}

	public void UpdateNewLeaderCard()
	{
		var mgr = LeaderCardMgr.Instance;
		if (mgr.IsLoaded)
		{
			var show = false;
			var infoList = mgr.GetList();
			foreach (var info in infoList)
			{
				// The SkillPoint check does not depend on the card, so with fewer than 2 skill
				// points no card can light the badge, whatever its Point is.
				if (info.Point > 0 && PlayerData.SkillPoint >= 2)
				{
					show = true;
					break;
				}
			}
			leaderCardNew.enabled = show;
		}
		else
		{
			Server.Send(NetProtocol.Server.getXcards());
			leaderCardNew.enabled = false;
		}
	}

	public void UpdateNewLeague()
	{
		// When the player's room data is not loaded, roomLoadSelf2 is requested and the badge
		// stays hidden until the next call.
		if (RaceRoomMgr.Instance.IsLoadSelf)
		{
			leagueNew.enabled = RaceRoomMgr.Instance.CheckReward();
		}
		else
		{
			Server.Send(NetProtocol.Server.roomLoadSelf2());
			leagueNew.enabled = false;
		}
	}

	public void UpdateNewActivity()
	{
		activityNew.enabled = ActivityMgr.Instance.HasReward();
	}

	public void UpdateNewRecruit()
	{
		recruitNew.enabled = AchievementMgr.Instance.CheckCruitNew();
	}

	public void UpdateNewDrill()
	{
		bool isNew = false;
		// Four drills are checked, pairing drill id 8 + i with country i + 1. For example, i = 2
		// checks CheckDrillOpen(10) and GetNumByCountry(TrainNum, 3).
		for (int i=0; i<4; i++)
		{
			if(DrillMain.CheckDrillOpen(8+i) && DrillMain.GetNumByCountry(PlayerData.TrainNum, i+1)>0)
			{
				isNew = true;
			}
		}
		// Unlike UpdateNewProfitter, this method still writes the badge when step 10059 has not
		// executed, forcing it hidden.
		var Step = BootcampMgr.Instance.GetItemById(10059);
		if(!Step.Executed) {
			isNew = false;
		}
		drillNew.enabled = isNew;
	}

	public void UpdareNewMine()
	{
		var isNew = false;
		isNew = CountryMineMgr.Instance.CheckNew();
		// Same gating as the drill badge: CheckNew is overridden to false until step 10065 has
		// executed.
		var Step = BootcampMgr.Instance.GetItemById(10065);
		if (!Step.Executed)
		{
			isNew = false;
		}

		mineNew.enabled = isNew;
	}

	public void UpdateNewEmail()
	{
		var mgr = EmailMgr.Instance;
		// No load request is sent here; Start already requests mail. A mail counts when it is
		// unread, or when it has a reward that has not been claimed.
		if (mgr.IsLoaded)
		{
			var show = false;
			var iter = mgr.Data.Values.GetEnumerator();
			while (iter.MoveNext())
			{
				var mail = iter.Current;
				if (!mail.IsRead || (mail.HasReward && !mail.IsRewarded))
				{
					show = true;
					break;
				}
			}
			emailNew.enabled = show;
		}
		else
		{
			emailNew.enabled = false;
		}
	}

	public void UpdateNewCountOpenedCard()
	{
		var n = 0;
		// The label shows n when n < 100 and "99+" otherwise. For example, 99 shows "99" and 100
		// shows "99+".
		const int max = 100;
		const string full = "99+";
		var mgr = OpenedCardMgr.Instance;
		if (mgr.IsLoaded)
		{
			// While step 10002 blocks, n stays 0, so the label is hidden and its text is left
			// unchanged.
			if (!BootcampMgr.Instance.CheckBlockById(10002, false))
			{
				n = mgr.GetNewNum();
				if (n < max)
				{
					labelNewCardCount.text = n.ToString();
				}
				else
				{
					labelNewCardCount.text = full;
				}
			}
			labelNewCardCount.gameObject.SetActive(n > 0);
		}
		else
		{
			Server.Send(NetProtocol.Server.getAllOpenedCards());
			labelNewCardCount.gameObject.SetActive(false);
		}
	}

	public void UpdateNewCountQuest()
	{
		var mgr = RoutineMgr.Instance;
		if (mgr.IsLoaded)
		{
			var n = 0;
			// Step 10023 works like the card-set gate: while it blocks, the count stays 0 and the
			// hint stays hidden.
			if (!BootcampMgr.Instance.CheckBlockById(10023, false))
			{
				n = mgr.GetNewNum();
			}
			hintNewQuest.gameObject.SetActive(n > 0);
		}
		else
		{
			Server.Send(NetProtocol.Server.getTaskList());
			hintNewQuest.gameObject.SetActive(false);
		}
	}

	public void UpdateNewCountExtendBag()
	{
		var n = 0;
		const int max = 100;
		const string full = "99+";
		var mgr = ExtendBagMgr.Instance;
		if (mgr.IsLoaded)
		{
			// Mirrors UpdateNewCountOpenedCard for the bag, gated by step 10006, with the same 99+
			// cap.
			if (!BootcampMgr.Instance.CheckBlockById(10006, false))
			{
				n = mgr.GetNewNum();
				if (n < max)
				{
					labelNewBagCount.text = n.ToString();
				}
				else
				{
					labelNewBagCount.text = full;
				}
			}
			labelNewBagCount.gameObject.SetActive(n > 0);
		}
		else
		{
			Server.Send(NetProtocol.Server.getItem());
			labelNewBagCount.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes every badge. Several updaters send a load request when their manager is empty, so
	/// one call on a fresh session can issue several server requests.
	/// </summary>
	public void UpdateNewCount()
	{
		UpdateNewCountOpenedCard();
		UpdateNewCountQuest();
		UpdateNewCountExtendBag();
		UpdateNewLeaderCard();
		UpdateNewFriend();
		UpdateNewReward();
		UpdateNewAchievement();
		UpdateNewEmail();
		UpdateNewLeague();
		UpdateNewDrill();
		UpdareNewMine();
		UpdateNewActivity();
		UpdateNewRecruit();
		UpdateNewProfitter();
		UpdateNewContest();
		UpdateLimitActivity();
	}

	/// <summary>
	/// Passed to MatchWaitContainer.SetMode each time pullDownMatchPanel runs.
	/// </summary>
	public static int pvpMatchingMode = -1;
	/// <summary>
	/// if set, go to match panel.
	/// </summary>
	public static bool pvpMatching = false;
	/// <summary>
	/// if set, go to match panel after battle door opened.
	/// </summary>
	public static bool pvpMatchingTrigger = false;

	public static int readyRoomSn;

	/// <summary>
	/// When set before this screen is enabled, OnEnable plays the door-opening animation, decides
	/// on the match panel only when that animation completes, and clears the flag.
	/// </summary>
	public static bool playOpenDoorAnim = false;

	public void OnEnable()
	{
		// Ends any loading overlay left by the handler that navigated away from this screen.
		Loading.End();

		var flexTrigger = GameObject.Find("FlexContainer");
		// An enabled collider means a slide-out panel was open when the screen was left, so every
		// panel is closed before the screen shows again.
		if (flexTrigger.collider2D.enabled)
		{
			onClickFlexContainer(flexTrigger);
		}

		if (MainContainer.playOpenDoorAnim)
		{
			BattleDoorPanel.OpenDoor(showOrHideMatchingPanel);
			MainContainer.playOpenDoorAnim = false;
		}
		else
		{
			showOrHideMatchingPanel();
		}

		UpdateNewCount();

		// Re-enables the buttons that click handlers disable before leaving, which resets the
		// matching Clicked properties.
		btnCardSet.isEnabled = true;
		btnQuest.isEnabled = true;
		btnBag.isEnabled = true;
		btnShop.isEnabled = true;
		btnLeaderCard.isEnabled = true;

		btnLeague.isEnabled = true;
		btnDrill.isEnabled = true;
		btnFame.isEnabled = true;
		btnRoom.isEnabled = true;

		// Unity calls Start only once, after the first OnEnable, while mStarted is still false.
		// Each later enable re-runs Start here.
		if(mStarted)
		{
			Start();
		}
	}

	/// <summary>
	/// Also refreshes the reward and VIP panels, which UpdateNewCount does not touch.
	/// </summary>
	public void UpdateView()
	{
		UpdateNewCount();
		rewardPanel.UpdateView();
		vipPanel.UpdateView();
	}

	void OnDestroy()
	{
		// Destroying an enabled object triggers OnDisable first, so OnSceneLeave can run twice for
		// one teardown.
		BootcampMgr.Instance.OnSceneLeave();
	}

	void OnDisable()
	{
		BootcampMgr.Instance.OnSceneLeave();
	}

	void Update()
	{
		// A battle request is honoured only while matching. Otherwise requireEnterBattle stays set
		// until a frame where pvpMatching is true.
		if(Battle.requireEnterBattle && pvpMatching)
		{
			Battle.Instance.EnterBattle();
			Battle.requireEnterBattle = false;
		}

		// setExtraTabLoaded only raises this static flag; the button refresh happens here on the
		// next frame, and the flag is cleared.
		if (extraTabLoaded)
		{
			UpdateLimitActivity();
			extraTabLoaded = false;
		}
	}

	void LateUpdate()
	{
		var localPos = middleContainer.localPosition;
		var isAdjusted = false;
		// Keeps the dragged strip within ±385 local units; for example, x = 420 becomes 385 and x
		// = -500 becomes -385. The position is written back only when it was clamped.
		if (localPos.x > 385f)
		{
			localPos.x = 385f;
			isAdjusted = true;
		}
		else if (localPos.x < -385f)
		{
			localPos.x = -385f;
			isAdjusted = true;
		}

		if (isAdjusted)
		{
			middleContainer.localPosition = localPos;
		}
	}

	private bool		mStarted	= false;
	/// <summary>
	/// Because OnEnable re-runs this method, the main music, the bootcamp scene hooks and the mail,
	/// extra-tab, mine and race-room loads repeat each time the screen reappears.
	/// </summary>
	void Start()
	{
		FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main, true, false);
		BootcampMgr.Instance.OnSceneEnter();
		BootcampStepMgr.Instance.OnSceneLoaded();

		UIWindowManager.ClearRedirect();
		Server.Send(NetProtocol.Server.loadMail());
		PlayerData.LoadExtraTab();
		CountryMineMgr.Load();
		RaceRoomMgr.Load();
		mStarted = true;
	}

	/// <summary>
	/// Static, so it can be raised through setExtraTabLoaded without a reference to this instance.
	/// </summary>
	static bool extraTabLoaded = false;
	public static void setExtraTabLoaded()
	{
		extraTabLoaded = true;
	}

	public void UpdateLimitActivity()
	{
		var button = transform.Find ("FlexContainer/ButtonLimitGift").gameObject;
		// The button shows only when activity config 16 exists and the server time lies strictly
		// between its StartTm and StopTm.
		var config = GameConfig.Prop.propActivity.Get(16); 
		if (config != null)
		{
			var tm = config.StartTm;
			var stopTm = config.StopTm;
			var nowTm = GalaxyUtility.SysUtility.DateTimeToTimeStamp(GApplication.ServerDateTime);
			if (nowTm > tm && stopTm > nowTm)
			{
				var aMgr = AchievementMgr.Instance;
				var aac = aMgr.GetItemById(20501);
				if (aac != null)
				{
					// The Num of achievement 20501 is used as an offset into the ids that follow
					// it; for example, Num 3 selects achievement 20504.
					var pAche = aMgr.GetItemById(aac.Num+20501);
					// A found item whose Finish.Num is non-zero sets the discount sprite and shows
					// the button. Every other path falls through to hide it.
					if (pAche != null && pAche.Config.Finish.Num != 0)
					{
						string dicountIcon = ActivityRewardItem.GetDiscountIcon(pAche.Config.Finish.Num);
						transform.Find("FlexContainer/ButtonLimitGift/Discount").GetComponent<UISprite>().spriteName = dicountIcon;
						if(button != null && !button.activeSelf)
						{
							button.SetActive(true);
						}
						return;
					}
				}
			}
		}
		if(button != null && button.activeSelf)
		{
			button.SetActive(false);
		}
	}

	void showOrHideMatchingPanel()
	{
		// Three cases: a pending trigger opens the match panel and turns into an ongoing match; an
		// ongoing match (pvpMatching) keeps the panel down; otherwise a showing match panel is
		// quit, or the bootcamp steps run after the content panel delay.
		if (MainContainer.pvpMatchingTrigger)
		{
			pullDownMatchPanel();
			MainContainer.pvpMatchingTrigger = false;
			MainContainer.pvpMatching = true;
		}
		else if (MainContainer.pvpMatching) // back from battle, keep in match panel
		{
			pullDownMatchPanel();
		}
		else
		{
			MatchWaitContainer mpanel = FindObjectOfType<MatchWaitContainer>();
			if(mpanel != null && mpanel.isShowing)
			{
				mpanel.QuitMatch();
			}else
			{
				pullDownContentPanel();
			}
		}
	}

	IEnumerator LoadScene(string name)
	{
		yield return Application.LoadLevelAsync (name);
	}

	/// <summary>
	/// Shows the loading overlay with 0.4 before starting the asynchronous load.
	/// LoadLevelFadeoutLoading leaves loading to GApplication.LoadLevel instead.
	/// </summary>
	public void LoadLevel(string name)
	{
		Loading.Begin (0.4f, null);
		StartCoroutine(LoadScene (name));
	}

	public void LoadLevelFadeoutLoading(string name)
	{
		StartCoroutine(GApplication.LoadLevel (name));
	}

	/// <summary>
	/// Ignored while matching. Unlike the match and contest buttons, this one checks no bootcamp
	/// step.
	/// </summary>
	void onButtonSoloClick(GameObject button)
	{
		if (pvpMatching)
		{
			return;
		}

		pullUpContentPanel();
		BattleDoorPanel.StartLoadingLevel("PVE");
	}
	
	public void onButtonMatchClick(GameObject button)
	{
		// A blocking bootcamp step (10010) cancels the click before the matching check.
		if(BootcampMgr.Instance.CheckBlockById(10010, true)) return;

		if (pvpMatching)
		{
			return;
		}
		
		pullUpContentPanel();
		BattleDoorPanel.StartLoadingLevel("PVP");
	}

	void onButtonContestClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10050, true)) return;

		if (pvpMatching)
		{
			return;
		}
		
		pullUpContentPanel();
		BattleDoorPanel.StartLoadingLevel("Contest");
	}

	void onButtonCardSetClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10002, true)) return;

		// The button is disabled in both branches. When cards are not loaded, only the request is
		// sent and no scene is loaded here; the CardSet music starts either way.
		button.GetComponent<UIButton>().isEnabled = false;
		if (OpenedCardMgr.Instance.IsLoaded)
			UIWindowManager.LoadScene ("CardSet");
		else
		{
			Server.Send (NetProtocol.Server.getAllOpenedCards ());
		}

		FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.CardSet, true, false);
	}
	
	void onButtonBagClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10006, true)) return;

		btnBag.isEnabled = false;
		// The loading overlay starts before the branch, so it also stays up while the item request
		// is pending.
		Loading.Begin (0.4f, null);
		if (ExtendBagMgr.Instance.IsLoaded)
			StartCoroutine(GApplication.LoadLevel ("Bag"));
		else {
			Server.Send (NetProtocol.Server.getItem ());
		}
	}

	void onButtonMine(GameObject button)
	{
		if (BootcampMgr.Instance.CheckBlockById(10065, true)) return;
		if (pvpMatching)
		{
			return;
		}
		Loading.Begin(0.4f, null);
		EnableButtonMine(false);
		// The player's own mine data is always requested. The query for other players' data is
		// sent only when CountryMineMgr holds none yet.
		Server.Send(NetProtocol.Server.mineLoadSelf());
		if (CountryMineMgr.Instance.OtherData == null)
		{
			Server.Send(NetProtocol.Server.mineLoad(PlayerData.MineQuery));
		}
	}
	
	public void EnableButtonMine(bool isActive)
	{
		btnMine.isEnabled = isActive;
	}

	void onButtonActivityClick(GameObject go)
	{
		var act = ActivityContainer.Instance;
		act.UpdateView();
	}

	void onButtonRecruitClick(GameObject go)
	{
		var recruit = RecruitMain.Instance;
		recruit.UpdateView();
	}

	void onButtonEquipClick(GameObject go)
	{
		MakeEquipSelectTypeContainer.Create();
	}
	
	void onButtonQuestClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10023, true)) return;

		// Disabled here; OpenOrCloseQuestPanel re-enables the button and ends the loading overlay.
		btnQuest.isEnabled = false;
		Loading.Begin (0.4f, null);
		if (RoutineMgr.Instance.IsLoaded)
			OpenOrCloseQuestPanel ();
		else {
			Server.Send (NetProtocol.Server.getTaskList ());
		}
	}

	void onButtonTrainSetClick(GameObject button)
	{
		Application.LoadLevel("Train");
	}

	void onButtonLeaderCardClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10041, true)) return;

		// Only the not-loaded branch disables the button; a loaded manager goes straight to the
		// scene.
		if (LeaderCardMgr.Instance.IsLoaded)
			UIWindowManager.LoadScene ("LeaderCard");
		else
		{
			btnLeaderCard.isEnabled = false;
			Server.Send (NetProtocol.Server.getXcards ());
		}
	}
	
	void onButtonShopClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10008, true)) return;

		btnShop.isEnabled = false;
		Loading.Begin (0.4f, null);
		UIWindowManager.LoadScene ("Shop");
	}
	
	/// <summary>
	/// Undoes the disable and loading overlay from onButtonQuestClick, then refreshes the routine
	/// panel.
	/// </summary>
	public void OpenOrCloseQuestPanel()
	{
		btnQuest.isEnabled = true;
		Loading.End ();
		RoutineContainer.Instance.UpdateView();
	}

	void onButtonPortraitClick(GameObject button)
	{
		var panel = FindObjectOfType<CharacterInfoPanel>();
		// Creates a CharacterInfoPanel only when none exists, so repeated taps do not stack
		// panels.
		if (panel == null)
		{
			panel = CharacterInfoPanel.Create();
		}
	}
	
	void onButtonVipLevelClick(GameObject button)
	{
		if (vipPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			vipPanel.GetComponent<TweenPosition>().PlayReverse();
		}
		else
		{
			// Before opening, every other open panel is closed, so only one slide-out shows at a
			// time.
			onClickFlexContainer(null);
			NGUITools.PlaySound(flexEnter);
			vipPanel.GetComponent<TweenPosition>().PlayForward();
		}
	}
	
	void onButtonRechargeClick(GameObject button)
	{
		// Closes any open slide-out panel before switching to the Recharge scene.
		onClickFlexContainer(null);
		UIWindowManager.LoadScene ("Recharge");
	}
	
	void onButtonLimitGiftClick(GameObject button)
	{
		var rewardAch = AchievementMgr.Instance.GetItemById(20501);
		// Uses the same offset scheme as UpdateLimitActivity to pick the gift achievement. Nothing
		// happens if that achievement or LimitGiftContainer.Instance is missing.
		var achId = rewardAch.Num+20501;
		var achTest = AchievementMgr.Instance.GetItemById(achId);
		if (achTest != null)
		{
			var container = LimitGiftContainer.Instance;
			if(container != null)
				container.UpdateView(achId);
		}
	}
	
	public void OnGiftPackageInputBack(int code, int id)
	{
		GLog.Log(string.Format("*********************code={0}***********id={1}*******", code, id));
		// Each listed negative code shows its own hint text, and -113 passes 20 to the text
		// format. Code 0 opens the reward box for a known gift id and shows the -101 text for an
		// unknown one. Any other code does nothing after the log line.
		if (code == -101){
			HintContainer.Create(GameConfig.Prop.GetText(21103));
			return;
		}
		
		if (code == -102){
			HintContainer.Create(GameConfig.Prop.GetText(21104));
			return;
		}
		
		if (code == -109){
			HintContainer.Create(GameConfig.Prop.GetText(21105));
			return;
		}
		
		if (code == -113){
			HintContainer.Create(GameConfig.Prop.GetText(21106, 20));
			return;
		}
		
		if (code == -110){
			HintContainer.Create(GameConfig.Prop.GetText(21107));
			return;
		}
		
		if (code == 0){
			var executeData = GameConfig.Prop.propGift.Get(id);
			if (executeData == null)
			{
				HintContainer.Create(GameConfig.Prop.GetText(21103));
			}
			else
			{
				GetRewardPackageBox.Create (id, null, null, OnGetGiftPackageRewardFinish);
			}
			return;
		}
	}

	void OnGetGiftPackageRewardFinish()
	{
		// Marks every ingot and coin display dirty so they redraw with the new totals. The bag and
		// leader-card badges are refreshed as well.
		var allIngots = FindObjectsOfType<OwnIngot>();
		for (var i = 0; i < allIngots.Length; i++)
		{
			allIngots[i].SetDirty();
		}

		var allCoins = FindObjectsOfType<OwnCoin>();
		for (var i=0; i < allCoins.Length; i++)
		{
			allCoins[i].SetDirty();
		}

		UpdateNewCountExtendBag();
		UpdateNewLeaderCard();
	}
	
	void onButtonRewardClick(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10009, true)) return;

		if(rewardPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			rewardPanel.GetComponent<TweenPosition>().PlayReverse();
			// Coroutines started by name can be stopped by name. Both pending fades are stopped
			// first, so a quick second tap cannot let an older delayed fade finish after a newer
			// one.
			StopCoroutine("RewardBlackCoverFadeIn");
			StopCoroutine("RewardBlackCoverFadeOut");
			StartCoroutine("RewardBlackCoverFadeIn");
		}
		else
		{
			onClickFlexContainer(null);
			NGUITools.PlaySound(flexEnter);
			rewardPanel.GetComponent<TweenPosition>().PlayForward();
			rewardPanel.SetDafaultToggle();
			StopCoroutine("RewardBlackCoverFadeIn");
			StopCoroutine("RewardBlackCoverFadeOut");
			StartCoroutine("RewardBlackCoverFadeOut");
		}
	}
	
	IEnumerator RewardBlackCoverFadeIn()
	{
		// Waits 0.15 seconds before tweening, so the cover's fade starts after the panel's slide
		// has begun.
		yield return new WaitForSeconds(0.15f);
		rewardBlackCover.GetComponent<TweenAlpha>().PlayForward();
	}
	
	IEnumerator RewardBlackCoverFadeOut()
	{
		yield return new WaitForSeconds(0.15f);
		rewardBlackCover.GetComponent<TweenAlpha>().PlayReverse();
	}

	void onButtonFriendsClick(GameObject button)
	{
		var panel = FindObjectOfType<FriendListContainer>();
		var tweens = button.GetComponents<UIPlayTween>();
		foreach (UIPlayTween tween in tweens)
		{
			// If any UIPlayTween on the button targets the friend panel and is disabled, the tap
			// is ignored.
			if (tween.tweenTarget == panel.gameObject && !tween.enabled)
			{
				return;
			}
		}
		
		if (friendPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			friendPanel.GetComponent<TweenPosition>().PlayReverse();
		}
		else
		{
			// The friend list is requested each time the panel opens.
			Server.Send(NetProtocol.Server.loadFriend());
			onClickFlexContainer(null);
			NGUITools.PlaySound(flexEnter);
			friendPanel.GetComponent<TweenPosition>().PlayForward();
		}
	}

	void onButtonAchievementClick(GameObject button)
	{
		if (AchievementMgr.Instance.IsLoaded)
			OpenAchievementPanel ();
		else {
			btnAchievement.isEnabled = false;
			Server.Send (NetProtocol.Server.loadAche ());
		}
	}

	void OnClickButtonLeague(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10058, true)) return;

		if (pvpMatching)
		{
			return;
		}
		
		btnLeague.isEnabled = false;
		LoadLevelFadeoutLoading ("Race");
	}

	void onButtonRoomClick(GameObject button)
	{

		// Checks the same step id as the league button (10058).
		if(BootcampMgr.Instance.CheckBlockById(10058, true)) return;
		if (pvpMatching)
		{
			return;
		}
		btnRoom.isEnabled = false;
		// Loads the marks first, then requests the open rooms. The button stays disabled until
		// OnEnable runs again.
		LeagueRoomMgr.Instance.LoadMarks();
		Server.Send(NetProtocol.Server.roomLoadOpen());
	}

	void onButtonFameClick(GameObject button)
	{
		if (pvpMatching)
		{
			return;
		}
		btnFame.isEnabled = false;
		// Sends the famous-list request and starts the Fame scene load together. No bootcamp step
		// is checked.
		Server.Send(NetProtocol.Server.loadFamous());
		LoadLevelFadeoutLoading ("Fame");
	}

	void OnClickButtonDrill(GameObject button)
	{
		if(BootcampMgr.Instance.CheckBlockById(10059, true)) return;

		if (pvpMatching)
		{
			return;
		}
		
		pullUpContentPanel();
		// Raises the match panel, if it is down, before the door loads the Drill level.
		pullUpMatchPanel();
		BattleDoorPanel.StartLoadingLevel("Drill");
	}

	void OnClickButtonProfitter(GameObject go)
	{
		if(BootcampMgr.Instance.CheckBlockById(10063, true)) return;

		UIWindowManager.LoadScene("Profitter");
	}

	/// <summary>
	/// Public entry to the League level. Like the drill button, it raises the match panel first.
	/// </summary>
	public void EnterLeague()
	{
		pullUpContentPanel();
		pullUpMatchPanel();
		BattleDoorPanel.StartLoadingLevel("League");
	}

	public void OpenAchievementPanel()
	{
		var ac = AchievementMain.Instance;
		ac.UpdateView();
	}

	public void FlexEmailContainer()
	{
		if (mailPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			mailPanel.GetComponent<TweenPosition>().PlayReverse();
		}
		else
		{
			// Mail is requested on every open, and the other panels are closed first.
			Server.Send(NetProtocol.Server.loadMail());
			onClickFlexContainer(null);
			NGUITools.PlaySound(flexEnter);
			mailPanel.GetComponent<TweenPosition>().PlayForward();
		}
	}

	/// <summary>
	/// Checks each panel on its own and plays the leave sound once per panel it closes. The
	/// argument is unused, so callers pass null.
	/// </summary>
	public void onClickFlexContainer(GameObject go)
	{
		if (vipPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			vipPanel.GetComponent<TweenPosition>().PlayReverse();
		}
		if (rewardPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			rewardPanel.GetComponent<TweenPosition>().PlayReverse();
			StopCoroutine("RewardBlackCoverFadeIn");
			StopCoroutine("RewardBlackCoverFadeOut");
			StartCoroutine("RewardBlackCoverFadeIn");
		}
		if (friendPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			friendPanel.GetComponent<TweenPosition>().PlayReverse();
		}
		if (mailPanel.IsShow())
		{
			NGUITools.PlaySound(flexLeave);
			mailPanel.GetComponent<TweenPosition>().PlayReverse();
		}
	}

	public void ResetFlexContainerCollider()
	{
		var flexTrigger = GameObject.Find("FlexContainer");
		bool comp = false;
		if (vipPanel.IsShow() || rewardPanel.IsShow() ||
		    friendPanel.IsShow() || mailPanel.IsShow())
		{
			comp = true;
		}
		// The collider is on only while some panel is shown, so a tap outside the open panel
		// reaches onClickFlexContainer. Bootcamp steps are re-run afterwards.
		flexTrigger.collider2D.enabled = comp;

		BootcampStepMgr.Instance.ExecuteAll();
	}

	void playStartMatchPanelAnim()
	{

	}
	
	public void PlayQuitMatchPanelAnim()
	{
		var mp = GameObject.FindObjectOfType<MatchWaitContainer>();
		if (mp != null)
		{
			// isShowing is cleared at once, while pullDownContentPanel runs only when the reverse
			// tween completes.
			mp.GetComponent<TweenPosAnim>().PlayReverse(NGUIHelper.EventDelegate(pullDownContentPanel));
			mp.isShowing = false;
		}
	}

	void pullUpContentPanel()
	{
	}
	
	void pullUpMatchPanel()
	{
		var matchPanel = GameObject.FindObjectOfType<MatchWaitContainer>();
		if (matchPanel != null)
		{
			// Vector3.Equals compares exactly, so the panel is reversed only when it sits
			// precisely at the origin. A panel in the middle of a tween is left alone.
			if (matchPanel.transform.localPosition.Equals(Vector3.zero))
			{
				matchPanel.GetComponent<TweenPosAnim>().PlayReverse(null);
			}
		}
	}
	
	void pullDownContentPanel()
	{
		// Invoke calls by method name, so renaming onContentPanelShowed breaks this 0.4-second
		// callback.
		Invoke("onContentPanelShowed", 0.4f);
	}

	void onContentPanelShowed()
	{
		// Bootcamp steps are skipped while UIWindowManager's state is anything other than None.
		if(UIWindowManager.state != UIWindowManager.State.None) return; //has redirect window

		BootcampStepMgr.Instance.ExecuteAll();
	}
	
	void pullDownMatchPanel()
	{
		var mp = GameObject.FindObjectOfType<MatchWaitContainer>();
		if (mp == null)
		{
			// When no panel exists, the prefab is instantiated as a child of middleContainer, so
			// it moves with the dragged strip.
			mp = Resources.Load<GameObject>("Prefabs/UI/Main/MatchWaitContainer").GetComponent<MatchWaitContainer>();
			mp = NGUITools.AddChild(middleContainer.gameObject, mp.gameObject).GetComponent<MatchWaitContainer>();
		}
		// isShowing and the mode are set immediately. The tip text starts only when the forward
		// tween completes.
		mp.GetComponent<TweenPosAnim>().PlayForward(NGUIHelper.EventDelegate(showMatchPanelTipText));
		mp.isShowing = true;
		mp.SetMode(pvpMatchingMode);		
	}

	void showMatchPanelTipText()
	{
		var mp = GameObject.FindObjectOfType<MatchWaitContainer>();
		if (mp != null)
		{
			mp.GetComponentInChildren<TipTextPlayer>().Play();
		}
	}

	void onButtonPress(GameObject go, bool pressed) {
		// With DontRequireReceiver, SendMessage raises no error when no OnPress handler exists on
		// the strip.
		middleContainer.gameObject.GetComponent<UIDragObject>().SendMessage ("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	void onButtonDrag(GameObject go, Vector2 delta) {
		middleContainer.gameObject.GetComponent<UIDragObject>().SendMessage ("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
