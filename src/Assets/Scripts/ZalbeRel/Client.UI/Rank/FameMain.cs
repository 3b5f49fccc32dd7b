/*
 * Drives the fame hall screen: it fills the grid of fame items, shows the challenge tip and opens
 * or closes the video, queue, request, accept and accept-select sub-panels. A click disables its
 * button and sets the static iBtnState before sending loadFamousBySn, so the disabled button
 * doubles as a pending-reply flag. The Is...Clicked, Enable... and Clear... members let other code
 * read and reset that flag. Static fameState and fameStateData are set before the scene loads so
 * Start can jump straight to one panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FameMain : MonoBehaviour {
	public enum FameState {
		FameMain,		//	显示名人主界面
		FameVideo,		//	直接显示某个Famous的录像
		FameRequest,	//	直接显示某个Famous的挑战界面
		FameAcceptSelect	//	直接显示接受挑战界面
	};
	/// <summary>
	/// Read in Start; only the FameVideo branch there sets it back to FameMain, and the other
	/// states stay set.
	/// </summary>
	public static FameState fameState = FameState.FameMain;
	/// <summary>
	/// Carries the fame pid that Start uses for the FameRequest and FameVideo redirects.
	/// </summary>
	public static FameRedirectData fameStateData = new FameRedirectData();

	private UIButton btnHome;
	private UIButton btnRank;
	private UISprite spriteNewReward;
	private UIButton btnRule;
	private UILabel labelChallangeTip;
	private UIGrid gridBtn;
	private UIGrid gridItem;
	
	private GameObject objFameVideoPanel;
	private GameObject objFameQueuePanel;
	private GameObject objFameRequestPanel;
	private GameObject objFameAcceptPanel;
	private GameObject objFameAcceptSelectPanel;

	//	用于判断玩家是否点击录像按钮或挑战按钮
	private UIButton btnCurClickVideo;
	private UIButton btnCurClickQueue;
	private UIButton btnAcceptBattle;
	/// <summary>
	/// Which kind of loadFamousBySn request is pending: 0 none, 1 from a video button, 2 from a
	/// queue button, 3 from the accept button. The Clear methods and
	/// FameQueuePanel.RequestUpdateFameQueue reset it to 0.
	/// </summary>
	public static int iBtnState = 0;

	/// <summary>
	/// The rank button is disabled while rank contest data loads, so a disabled button means a rank
	/// click is waiting on the server; OpenRankListContianer re-enables it.
	/// </summary>
	public bool IsBtnRankClicked {
		get {
			return !btnRank.isEnabled;
		}
	}

	/// <summary>
	/// Child objects are looked up by fixed hierarchy paths, so these paths must match the prefab
	/// or the following member access fails.
	/// </summary>
	void Awake() {
		this.objFameVideoPanel = transform.Find("Fame_Video_Panel").gameObject;
		this.objFameQueuePanel = transform.Find("Fame_Queue_Panel").gameObject;
		this.objFameRequestPanel = transform.Find("Fame_Request_Panel").gameObject;
		this.objFameAcceptPanel = transform.Find("Fame_Accept_Panel").gameObject;
		this.objFameAcceptSelectPanel = transform.Find("Fame_Accept_Select_Panel").gameObject;

		btnHome = transform.Find("ButtonHome").GetComponent<UIButton>();
		labelChallangeTip = transform.Find("ChallengeNum").GetComponent<UILabel>();
		gridBtn = transform.Find("BtnGrid").GetComponent<UIGrid>();
		btnRank = gridBtn.transform.Find("ButtonRank").GetComponent<UIButton>();
		spriteNewReward = btnRank.transform.Find("point/New").GetComponent<UISprite>();
		spriteNewReward.enabled = false;
		btnAcceptBattle = gridBtn.transform.Find("ButtonAcceptBattle").GetComponent<UIButton>();
		btnRule = transform.Find("HelpPanel/ButtonHelp").GetComponent<UIButton>();

		gridItem = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

		UIEventListener.Get(btnHome.gameObject).onClick = OnBtnHomeClick;
		UIEventListener.Get(btnAcceptBattle.gameObject).onClick = OnBtnAcceptBattleClick;
		UIEventListener.Get(btnRank.gameObject).onClick = OnClickButtonRank;
		UIEventListener.Get(btnRule.gameObject).onClick = OnClickButtonRule;
	}

	void Start() {
		UpdateBtnGrid();
		UpdateChallangeNum();

		UpdateView();

		// Player info is requested only when FameMgr has not loaded it yet.
		if (!FameMgr.Instance.CheckIsLoadPlayerInfo()) {
			Server.Send(NetProtocol.Server.queryPlayersInfo(FameMgr.Instance.PidList));
		}

		//	清除首页跳转状态
		UIWindowManager.homeRedirect = string.Empty;
		
		// The request panel opens on top of the queue panel for the same fame, and accept-select
		// opens on top of accept, both without animation so they show at once.
		if ( fameState == FameState.FameRequest ) {
			OpenFameQueuePanel(fameStateData.fameId, false);
			OpenFameRequestPanel(fameStateData.fameId, false);
		}
		else if ( fameState == FameState.FameAcceptSelect ) {
			OpenFameAcceptPanel(false);
			OpenFameAcceptSelectPanel(false);
		}
		else if ( fameState == FameState.FameVideo ) {
			// A fame id of 0 or below opens no video, but the state is still reset.
			if ( fameStateData.fameId > 0 ) {
				OpenFameVideoPanel(fameStateData.fameId, false);
			}
			fameState = FameState.FameMain;
		}
	}

	public void UpdateView() {
		// Items are matched to grid children by index, so the grid needs at least as many children
		// as the sorted list has entries.
		List<Fame> fameList = FameMgr.Instance.GetSortFameDataList();

		if ( fameList.Count > 0 ) {
			List<Transform> itemList = gridItem.GetChildList();
			for ( int i = 0; i < fameList.Count; i++ ) {
				FameItem item = itemList[i].GetComponent<FameItem>();
				item.Init(fameList[i].pid, new UIEventListener.VoidDelegate(BtnVideoClick), new UIEventListener.VoidDelegate(BtnQueueClick));
			}
		}
	}

	/// <summary>
	/// Hidden outside the open window; inside it, a player who is not a fame sees
	/// PlayerData.FamousCount in the text, and a fame sees a fixed text.
	/// </summary>
	public void UpdateChallangeNum() {
		if ( !CheckFameOpen() ) {
			labelChallangeTip.gameObject.SetActive(false);
		}
		else {
			labelChallangeTip.gameObject.SetActive(true);
			
			if ( !FameMgr.Instance.PlayerIsFame(PlayerData.Pid) ) {
				labelChallangeTip.text = string.Format(Localization.Get("Label_474"), PlayerData.FamousCount);
			}
			else {
				labelChallangeTip.text = Localization.Get("Label_485");
			}
		}
	}

	/// <summary>
	/// The rank button is always deactivated here, and the accept button shows only for a player
	/// who is a fame; repositionNow makes the grid lay out again.
	/// </summary>
	public void UpdateBtnGrid() {
		this.btnRank.gameObject.SetActive(false);
		this.btnAcceptBattle.gameObject.SetActive(FameMgr.Instance.PlayerIsFame(PlayerData.Pid));

		gridBtn.repositionNow = true;
	}

	/// <summary>
	/// iBtnState 1 marks the coming reply as being for a video; a click on an object with no
	/// FameItem parent does nothing.
	/// </summary>
	private void BtnVideoClick(GameObject go) {
		FameItem fameItem = go.GetComponentInParent<FameItem>();

		if ( fameItem != null ) {
			btnCurClickVideo = go.GetComponent<UIButton>();
			btnCurClickVideo.isEnabled = false;
			iBtnState = 1;
			
			Loading.Begin();
			Server.Send(NetProtocol.Server.loadFamousBySn(fameItem.Pid));
		}
	}

	/// <summary>
	/// Same request as a video click, but marked with iBtnState 2, sent without the loading
	/// indicator, and refused with a hint while the hall is closed.
	/// </summary>
	private void BtnQueueClick(GameObject go) {
		if ( !CheckFameOpen() ) {
			HintContainer.Create(GameConfig.Prop.GetText(11610));
			return;
		}

		FameItem fameItem = go.GetComponentInParent<FameItem>();

		if ( fameItem != null ) {
			btnCurClickQueue = go.GetComponent<UIButton>();
			btnCurClickQueue.isEnabled = false;
			iBtnState = 2;

			Server.Send(NetProtocol.Server.loadFamousBySn(fameItem.Pid));
		}
	}

	private void OnBtnAcceptBattleClick(GameObject go) {
		if ( !CheckFameOpen() ) {
			HintContainer.Create(GameConfig.Prop.GetText(11610));
			return;
		}

		btnAcceptBattle.isEnabled = false;
		iBtnState = 3;

		Server.Send(NetProtocol.Server.loadFamousBySn(PlayerData.Pid));
	}

	/// <summary>
	/// Sends a load for each rank contest list not yet loaded and disables the button until they
	/// arrive; only when both are loaded does a click open the list.
	/// </summary>
	void OnClickButtonRank(GameObject go) {

		bool bIsLoaded = RankContestMgr.Instance.IsLoaded;
		bool bIsLoadedNew =  RankContestMgr.Instance.IsLoadedNew;
		if ( !bIsLoaded||!bIsLoadedNew) {
			if ( !bIsLoaded ) {
				btnRank.isEnabled = false;
				Server.Send(NetProtocol.Server.loadRankContest());
			}
			if ( !bIsLoadedNew ) {
				btnRank.isEnabled = false;
				Server.Send(NetProtocol.Server.loadRankContestNew());
			}
		}
		else {
			OpenRankListContianer();
		}
	}

	public void OpenRankListContianer() {
		btnRank.isEnabled = true;
		RankListContainer rankListContainer = RankListContainer.Instance;
		rankListContainer.Init();
	}

	/// <summary>
	/// The dot shows when the player has an unrewarded entry in either contest list; with either
	/// list unloaded, the dot is hidden and the missing loads are requested.
	/// </summary>
	public void UpdateNewReward() {
		bool bIsLoaded = RankContestMgr.Instance.IsLoaded;
		bool bIsLoadedNew = RankContestMgr.Instance.IsLoadedNew;
		
		if ( bIsLoaded&&bIsLoadedNew ) {
			RankInfo playerInfo = RankContestMgr.Instance.GetItemByPid(PlayerData.Pid);
			RankInfo playerInfo2 = RankContestMgr.Instance.GetItemByPidNew(PlayerData.Pid);
			spriteNewReward.enabled = (playerInfo!=null&&!playerInfo.IsRewarded)||(playerInfo2!=null&&!playerInfo2.IsRewarded);
		}
		else {
			spriteNewReward.enabled = false;
			
			if ( !bIsLoaded ) {
				Server.Send(NetProtocol.Server.loadRankContest());
			}
			if ( !bIsLoadedNew ) {
				Server.Send(NetProtocol.Server.loadRankContestNew());
			}
		}
	}

	///	<summary>
	///	Raises the click button rule event.
	///	</summary>

	void OnClickButtonRule(GameObject go)
	{
		BattleRuleContainer ruleContainer = BattleRuleContainer.Instance;
		ruleContainer.UpdateView(new int[] { 9 });
	}

	/// <summary>
	/// Raises the button home event.
	/// </summary>

	public void OnBtnHomeClick (GameObject go)
	{
		StartCoroutine(GApplication.LoadLevel("Home"));
	}

	///	<summary>
	///	检查名人堂挑战赛是否已经开放
	///	</summary>

	public static bool CheckFameOpen() {
		// Today must appear in the comma-separated Wday of the opening cron entry, using DayOfWeek
		// numbering with Sunday as 0; the closing entry's Wday is never read. Each item must parse
		// as an integer, or int.Parse throws.
		DateTime curDateTime = GApplication.ServerDateTime;
		string[] param = null;
		GameConfig.CronData cronHourB = GameConfig.Prop.propCron.Get(27);	//	获取名人堂开启时间
		GameConfig.CronData cronHourE = GameConfig.Prop.propCron.Get(28);	//	获取名人堂关闭时间
		param = cronHourB.Wday.Split(new char[]{','});

		if ( param == null || param.Length <= 0 ) {
			return false;
		}

		bool bFindCorrectDayOfWeek = false;
		foreach ( string item in param ) {
			if ( (int)curDateTime.DayOfWeek == int.Parse(item) ) {
				bFindCorrectDayOfWeek = true;
				break;
			}
		}

		//	看今天是否是应该开启的日期
		if ( !bFindCorrectDayOfWeek ) {
			return false;
		}

		//	看现在是否在正确的小时段内
		if ( curDateTime.Hour >= int.Parse(cronHourB.Hour) && curDateTime.Hour <= (int.Parse(cronHourE.Hour) - 1) ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// With animation off, the container's final scale and full alpha are set directly so the panel
	/// appears at once; both paths need a child named MainContainer.
	/// </summary>
	public void OpenPanel(GameObject panel, bool isAnima = true) {
		panel.SetActive(true);

		if ( isAnima ) {
			StaticAnimation.AddOpenPanelAnimation(panel.transform.Find("MainContainer").gameObject);
		}
		else {
			Transform mainContainer = panel.transform.Find("MainContainer");
			mainContainer.localScale = Vector3.one;
			NGUIHelper.SetAlpha(mainContainer.gameObject, 1f);
		}
	}

	/// <summary>
	/// Picks the callback that deactivates the matching panel when the close animation ends; a
	/// panel not among the five gets no callback and stays active.
	/// </summary>
	public void ClosePanel(GameObject panel) {
		ScaleAnim.OnAnimFinished onAnimFinished = null;
		
		if ( panel == objFameVideoPanel ) {
			onAnimFinished = CloseFameVideoPanelCallBack;
		}
		else if ( panel == objFameQueuePanel ) {
			onAnimFinished = CloseFameQueuePanelCallBack;
		}
		else if ( panel == objFameRequestPanel ) {
			onAnimFinished = CloseFameRequestPanelCallBack;
		}
		else if ( panel == objFameAcceptPanel ) {
			onAnimFinished = CloseFameAcceptPanelCallBack;
		}
		else if ( panel == objFameAcceptSelectPanel ) {
			onAnimFinished = CloseFameAcceptSelectPanelCallBack;
		}

		StaticAnimation.AddClosePanelAnimation(panel.transform.Find("MainContainer").gameObject, onAnimFinished);
	}

	private void CloseFameVideoPanelCallBack() {
		this.objFameVideoPanel.SetActive(false);
	}

	private void CloseFameQueuePanelCallBack() {
		this.objFameQueuePanel.SetActive(false);
	}

	private void CloseFameRequestPanelCallBack() {
		this.objFameRequestPanel.SetActive(false);
	}

	private void CloseFameAcceptPanelCallBack() {
		this.objFameAcceptPanel.SetActive(false);
	}

	private void CloseFameAcceptSelectPanelCallBack() {
		this.objFameAcceptSelectPanel.SetActive(false);
	}

	public void OpenFameVideoPanel(int famePid, bool isAnima = true) {
		OpenPanel(this.objFameVideoPanel, isAnima);
		FameVideoPanel videoPanel = objFameVideoPanel.GetComponent<FameVideoPanel>();
		if ( videoPanel != null ) {
			videoPanel.UpdateView(famePid);
		}
	}

	public void OpenFameQueuePanel(int famePid, bool isAnima = true) {
		OpenPanel(this.objFameQueuePanel, isAnima);
		FameQueuePanel queuePanel = objFameQueuePanel.GetComponent<FameQueuePanel>();
		if ( queuePanel != null ) {
			queuePanel.UpdateView(famePid);
		}
	}

	public void OpenFameRequestPanel(int famePid, bool isAnima = true) {
		OpenPanel(this.objFameRequestPanel, isAnima);
		
		FameRequestPanel requestPanel = objFameRequestPanel.GetComponent<FameRequestPanel>();
		if ( requestPanel != null ) {
			requestPanel.Init(famePid);
		}
	}

	public void OpenFameAcceptPanel(bool isAnima = true) {
		OpenPanel(this.objFameAcceptPanel, isAnima);
		
		FameAcceptPanel acceptPanel = objFameAcceptPanel.GetComponent<FameAcceptPanel>();
		if ( acceptPanel != null ) {
			acceptPanel.UpdateView();
		}
	}

	public void OpenFameAcceptSelectPanel(bool isAnima = true) {
		OpenPanel(this.objFameAcceptSelectPanel, isAnima);
		
		FameAcceptSelectPanel acceptSelectPanel = objFameAcceptSelectPanel.GetComponent<FameAcceptSelectPanel>();
		if ( acceptSelectPanel != null ) {
			acceptSelectPanel.Init();
		}
	}

	///	<summary>
	///	判断录像按钮是否已经点中问题服务器答复
	///	</summary>

	public bool IsCurClickVideoBtnClicked {
		get {
			if ( btnCurClickVideo == null ) {
				return false;
			}
			return !btnCurClickVideo.isEnabled;
		}
	}

	/// <summary>
	/// Does nothing when no video button is remembered.
	/// </summary>
	public void EnableCurClickVideo(bool isActive) {
		if ( btnCurClickVideo == null ) {
			return;
		}

		btnCurClickVideo.isEnabled = isActive;
	}

	public void ClearBtnCurClickVideo() {
		btnCurClickVideo = null;
		iBtnState = 0;
	}

	///	<summary>
	///	判断打榜队列按钮是否已经点中问题服务器答复
	///	</summary>

	public bool IsCurClickQueueBtnClicked {
		get {
			if ( btnCurClickQueue == null ) {
				return false;
			}
			return !btnCurClickQueue.isEnabled;
		}
	}
	
	public void EnableCurClickQueue(bool isActive) {
		if ( btnCurClickQueue == null ) {
			return;
		}
		
		btnCurClickQueue.isEnabled = isActive;
	}
	
	public void ClearBtnCurClickQueue() {
		btnCurClickQueue = null;
		iBtnState = 0;
	}

	///	<summary>
	///	接受挑战按钮状态
	///	</summary>

	public bool IsBtnAcceptBattleClicked {
		// A hidden accept button, meaning the player is not a fame, always counts as not clicked.
		get {
			if ( !btnAcceptBattle.gameObject.activeSelf ) {
				return false;
			}
			return !btnAcceptBattle.isEnabled;
		}
	}

	public void EnableBtnAcceptBattle(bool isActive) {
		if ( !btnAcceptBattle.gameObject.activeSelf ) {
			return;
		}

		btnAcceptBattle.isEnabled = isActive;
	}

	///	<summary>
	///	获取名称放置类型
	///	</summary>

	public static string GetPlaceName(int place) {
		// Place 0 and place 1 map to configured texts; other values return an empty string.
		string text = string.Empty;

		if ( place == 0 ) {
			text = GameConfig.Prop.GetText(11604);
		}
		else if ( place == 1 ) {
			text = GameConfig.Prop.GetText(11605);
		}

		return text;
	}

	/// <summary>
	/// Price of the cut-in that pushes back the player at this place: 30 for place 0, 200 for place
	/// 1 and 0 otherwise. FameQueuePanel checks it against PlayerData.Ingot.
	/// </summary>
	public static int GetRejectPlacePay(int place) {
		int iPay = 0;

		if ( place == 0 ) {
			iPay = 30;
		}
		else if ( place == 1 ) {
			iPay = 200;
		}

		return iPay;
	}
}
