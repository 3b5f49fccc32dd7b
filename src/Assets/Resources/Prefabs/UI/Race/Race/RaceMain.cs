/*
 * Controls the main race screen and holds two small records of the view to reopen after a scene
 * change. The static raceState, raceStateData and raceMapRedirectData outlive the RaceMain object;
 * RaceMapContainer.MemoryData, for example, sets them before a battle is viewed. Awake reads
 * raceState and reopens the matching panel, mostly through delayed coroutines, and several
 * branches reset the state to RaceMain. The log buttons disable themselves and send a server
 * request; they stay disabled until EnableBtnMyRaceLog or EnableBtnOtherRaceLog turns them back
 * on, and the IsClickBtn properties report that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceRedirectData
{
	public int field;
	public int leaderCardId;
	public int cardSetId;
}

public class RaceMapRedirectData
{
	public int type;
	public Dictionary<int, PlayerInfo> playerInfoList;
	public int roomId;
}

public class RaceMain : MonoBehaviour 
{
	public enum RaceState
	{
		RaceMain,
		SetUp,
		Map,
		Disconnect,
		MyShowMap,
		OtherShowMap,
		RaceWait,
	}
	/// <summary>
	/// Static, so the value survives while the scene is unloaded; Awake consumes it when the race
	/// scene loads.
	/// </summary>
	public static RaceState raceState = RaceState.RaceMain;
	public static RaceRedirectData raceStateData = new RaceRedirectData();
	public static RaceMapRedirectData raceMapRedirectData = new RaceMapRedirectData();
	
	public bool IsClickBtnMyRaceLog
	{
		get
		{
			// True while the button is disabled, which its click handler does before it sends the
			// request.
			return !btnMyRaceLog.isEnabled;
		}
	}
	
	public bool IsClickBtnOtherRaceLog
	{
		get
		{
			return !btnOtherRaceLog.isEnabled;
		}
	}
	
	// 界面组件
	private UIButton btnAttendRace;
	private UIButton btnHome;
	private UIButton btnMyRaceLog;
	private UIButton btnOtherRaceLog;
	private UIButton btnRule;
	
	private void Awake()
	{
		btnAttendRace = transform.Find("BtnAttendRace").GetComponent<UIButton>();
		btnHome = transform.Find("ButtonHome").GetComponent<UIButton>();
		btnMyRaceLog = transform.Find("BtnMyRace").GetComponent<UIButton>();
		btnOtherRaceLog = transform.Find("BtnRaceLog").GetComponent<UIButton>();
		btnRule = transform.Find("Btn_Rule").GetComponent<UIButton>();
		
		UIEventListener.Get(btnAttendRace.gameObject).onClick = OnBtnClickAttenRace;
		UIEventListener.Get(btnHome.gameObject).onClick = OnBtnClickHome;
		UIEventListener.Get(btnMyRaceLog.gameObject).onClick = OnBtnClickMyRaceLog;
		UIEventListener.Get(btnOtherRaceLog.gameObject).onClick = OnBtnClickOtherRaceLog;
		UIEventListener.Get(btnRule.gameObject).onClick = OnClickButtonRule;
		
		UpdateMyRaceLogNew();
		UIWindowManager.homeRedirect = string.Empty;
		if(raceState == RaceState.SetUp)
		{
			// The coroutines are started by name, so these strings must match the IEnumerator
			// method names below.
			StartCoroutine("RedirectToSetUpPanel");
		}
		else if(raceState == RaceState.Map)
		{
			if(RaceRoomMgr.Instance.joiningData != null)
			{
				RedirectToRaceMapPanel();
			}
			else if(RaceRoomMgr.Instance.joiningData == null && PlayerPrefs.HasKey("RaceJoiningRoomId"))
			{
				raceState = RaceState.Disconnect;
				Loading.Begin(0.4f);
				Server.Send(NetProtocol.Server.roomLoadBySn2(PlayerPrefs.GetInt("RaceJoiningRoomId")));
				RaceRoomMgr.Instance.ClearJoiningData();
			}
		}
		else if(raceState == RaceState.MyShowMap)
		{
			StartCoroutine("RedirectToMyShowMapPanel");
		}
		else if(raceState == RaceState.OtherShowMap)
		{
			StartCoroutine("RedirectToOtherShowMapPanel");
		}
		else if(raceState == RaceState.RaceWait)
		{
			raceState = RaceState.RaceMain;
			// RaceWait reopens the setup panel at once for the remembered field, after the state
			// has been reset.
			RaceSetupPanel.Instance.Init(raceStateData.field);
		}
	}
	
	private void Start()
	{
		// Race room data is loaded only when RaceRoomMgr reports that its own data has not been
		// loaded yet.
		if(!RaceRoomMgr.Instance.IsLoadSelf)
		{
			RaceRoomMgr.Load();
		}
	}
	
	private IEnumerator RedirectToSetUpPanel()
	{
		// Opens the field selection panel, then, after another 0.2 s, the setup panel for the
		// remembered field. raceState stays SetUp here.
		yield return new WaitForSeconds(0.1f);
		RaceSelectFieldPanel.Instance.UpdateView();
		yield return new WaitForSeconds(0.2f);
		RaceSetupPanel.Instance.Init(raceStateData.field);
	}
	
	private IEnumerator RedirectToMyShowMapPanel()
	{
		yield return new WaitForSeconds(0.1f);
		// First rebuilds the log list, then opens the map container with the remembered room, type
		// and player info; raceState is reset only after all of this.
		RaceLogShowMyPanel.Instance.UpdateView();
		yield return new WaitForSeconds(0.2f);
		RaceMapContainer raceMapContainer = RaceMapContainer.Instance;
		raceMapContainer.Init(raceMapRedirectData.roomId, raceMapRedirectData.type);
		raceMapContainer.UpdateView(raceMapRedirectData.playerInfoList);
		raceState = RaceState.RaceMain;
	}
	
	private IEnumerator RedirectToOtherShowMapPanel()
	{
		yield return new WaitForSeconds(0.1f);
		RaceLogShowAllPanel.Instance.UpdateView();
		yield return new WaitForSeconds(0.2f);
		RaceMapContainer raceMapContainer = RaceMapContainer.Instance;
		raceMapContainer.Init(raceMapRedirectData.roomId, raceMapRedirectData.type);
		raceMapContainer.UpdateView(raceMapRedirectData.playerInfoList);
		raceState = RaceState.RaceMain;
	}
	
	public void RedirectToRaceMapPanel()
	{
		// GetInstance avoids creating a second container. Init runs only when none is open, with
		// the default type 0 (the joining map).
		RaceMapContainer raceMapContainer = RaceMapContainer.GetInstance;
		if(raceMapContainer == null)
		{
			RaceMapContainer.Instance.Init(RaceRoomMgr.Instance.joiningData.id);
		}
		List<int> pidList = RaceRoomMgr.Instance.joiningData.PidList;
		// Drops non-positive ids and duplicates before the player info query; for example, [5, 5,
		// 0, 7] becomes [5, 7].
		List<int> pidListForUnique = new List<int>();
		foreach(int pid in pidList)
		{
			if(pid > 0 && !pidListForUnique.Contains(pid)) pidListForUnique.Add(pid);
		}
		Server.Send(NetProtocol.Server.queryPlayersInfo(pidListForUnique));
		raceState = RaceState.RaceMain;
	}
	
	public void DisconnectRedirectToRaceMapPanel()
	{
	    if(CardSetMgr.Instance.IsLoaded)
	    {
			// The player's card set is selected only when CardSetMgr reports that card sets are
			// loaded.
			Battle.Instance.SelectCardSet(PlayerData.CardSet);
	    }
		RaceRoomMgr.Instance.MemoryJoiningData();
		RedirectToRaceMapPanel();
	}
	
	// 参加比赛
	private void OnBtnClickAttenRace(GameObject go)
	{
		// The click does nothing while BootcampMgr.CheckBlockById reports a block.
		if(BootcampMgr.Instance.CheckBlockById(10071, true))
		{
			return;
		}
		RaceSelectFieldPanel.Instance.UpdateView();
	}
	
	// 返回主城
	private void OnBtnClickHome(GameObject go)
	{
		StartCoroutine(GApplication.LoadLevel("Home"));
	}
	
	private void OnBtnClickMyRaceLog(GameObject go)
	{
		// Disabling the button first is what IsClickBtnMyRaceLog reports.
		EnableBtnMyRaceLog(false);
		Server.Send(NetProtocol.Server.roomLoadSelf2());
	}
	
	private void OnBtnClickOtherRaceLog(GameObject go)
	{
		EnableBtnOtherRaceLog(false);
		Server.Send(NetProtocol.Server.roomLoad2());
	}
	
	public void EnableBtnMyRaceLog(bool isActive)
	{
		btnMyRaceLog.isEnabled = isActive;
	}
	
	public void EnableBtnOtherRaceLog(bool isActive)
	{
		btnOtherRaceLog.isEnabled = isActive;
	}
	
	private void OnClickButtonRule(GameObject go)
	{
		BattleRuleContainer ruleContainer = BattleRuleContainer.Instance;			
		ruleContainer.UpdateView(new int[]{5});
	}
	
	public void UpdateMyRaceLogNew()
	{
		// The "New" sprite under the my-race button is shown exactly when RaceRoomMgr.CheckReward
		// returns true.
		transform.Find("BtnMyRace/New").GetComponent<UISprite>().enabled = RaceRoomMgr.Instance.CheckReward();
	}
}
