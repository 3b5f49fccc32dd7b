/*
 * League lobby screen that lists rooms and handles sponsoring, searching, rule help and sign-up.
 * Start, and every later enable, collects the rooms that are not over and sorts them with
 * OnSortingRoom. It then feeds them to the shortcut container's coroutine, whose onUpdateView
 * callback opens the door once after a load with no home redirect. The Mine and Fresh buttons
 * disable themselves while their request is out, and OpenSelfPanel and UpdateView re-enable them.
 * Sign-up stores the room sn, shows a fee box, with a password prompt when the room has one, and
 * OnSignup validates the room before sending.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProtocol;
using GalaxyUtility;

public class LeagueMain : MonoBehaviour 
{
	//btnOpenMine_enabled for client enter your league data
	//btnFresh_enabled for server OnRoomLoadOpen must back this;
	private UIButton btnOpenMine;			//open self battle team
	private UIButton btnFresh;				//control turn
	
	private UIShortcutContainerLeagueRoom mShortcutContainer;
	private bool mNeedOpenDoor;
	private bool mStarted;
	
	private int signinRoomSn;

	private void onButtonHomeClick(GameObject button)
	{
		BattleDoorPanel.StartLoadingLevel("Home");
		// Asks the Home scene to play its door-opening animation.
		MainContainer.playOpenDoorAnim = true;
	}
	
	void OnClickButtonSponsor(GameObject go)
	{
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		// A player may sponsor only one room. OnSponsorMatch repeats this check before charging.
		if(roomMgr.HasSponsored(PlayerData.Pid))
		{
			HintContainer.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11705));
			return;
		}
		SponsorMatchPanel.Create (this.OnSponsorMatch);
	}

	void OnClickButtonMine(GameObject go)
	{
		// Stays disabled until OpenSelfPanel runs, and IsButtonOpenMineClicked reports this state.
		btnOpenMine.isEnabled = false;
		Server.Send(NetProtocol.Server.roomLoadSelf());
	}
	
	void OnClickButtonFresh(GameObject go)
	{
		btnFresh.isEnabled = false;
		// UpdateView re-enables this button, and IsButtonFresh reports the pending state.
		Server.Send(NetProtocol.Server.roomLoadOpen());
	}

	public void OpenSelfPanel()
	{
		btnOpenMine.isEnabled = true;
		LeagueOwnContainer container = LeagueOwnContainer.Instance;
		container.UpdateView();
	}

	void OnClickButtonSearch(GameObject go)
	{
		InputBox.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11514), this.OnSearchLeagueRoom, Localization.Get("Label_292"));
	}
	void OnClickButtonRule(GameObject go)
	{
		BattleRuleContainer container = BattleRuleContainer.Instance;
		container.UpdateView(new int[]{
			10,
		});
	}

	public bool IsButtonOpenMineClicked
	{
		get{
			return !btnOpenMine.isEnabled;
		}
	}

	public bool IsButtonFresh
	{
		get{
			return !btnFresh.isEnabled;
		}
	}

	public int SigninRoomSn
	{
		get{
			return signinRoomSn;
		}
	}

	void Awake()
	{
		btnOpenMine = transform.Find("BtnMine").GetComponent<UIButton>();
		btnFresh = transform.Find("BtnFresh").GetComponent<UIButton>();

		UIEventListener.Get(transform.Find("BtnHome").gameObject).onClick = this.onButtonHomeClick;
		UIEventListener.Get(transform.Find("BtnSponsor").gameObject).onClick = OnClickButtonSponsor;
		UIEventListener.Get(transform.Find("BtnSearch").gameObject).onClick = OnClickButtonSearch;
		UIEventListener.Get (transform.Find ("MainContainer/BtnHelp").gameObject).onClick = OnClickButtonRule;
		mShortcutContainer = GetComponent<UIShortcutContainerLeagueRoom>();
		mShortcutContainer.onUpdateView = OnUpdateView;
		UIEventListener.Get(btnOpenMine.gameObject).onClick = OnClickButtonMine;
		UIEventListener.Get (btnFresh.gameObject).onClick = OnClickButtonFresh;
	}
	
	void Start()
	{
		UpdateView();
		mStarted = true;
		// The door opens only when no redirect was set, and the redirect is cleared so it applies
		// once.
		mNeedOpenDoor = string.IsNullOrEmpty(UIWindowManager.homeRedirect);
		UIWindowManager.homeRedirect = string.Empty;
		// Runs on every Start, including the re-runs triggered from OnEnable.
		EventDelegate.Execute(UIWindowManager.onLoaded);
	}
	public void UpdateView()
	{
		btnFresh.isEnabled = true;
		List<int> list = new List<int>();
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		foreach(LeagueRoom room in roomMgr.Data.Values)
		{
			// Rooms that are over are filtered out here, so this list never reaches the IsOver
			// terms of OnSortingRoom.
			if(!room.IsOver())
				list.Add(room.id);
		}
		list.Sort(OnSortingRoom);
		StartCoroutine(mShortcutContainer.UpdateView(list));
	}
	
	public void UpdateView(LeagueRoom room)
	{
		mShortcutContainer.UpdateView(room);
	}
	
	/// <summary>
	/// Weighted comparison in which each criterion's weight doubles: 1, 2, 4, 8, 16, 32. A later
	/// criterion outweighs all earlier ones combined, ties cancel, and a positive result sorts
	/// room0 after room1. Example: quota 5 vs 3 gives result0 = 1, but if only room0 is sponsored
	/// by the player, result1 = 16 and the result is -15, so room0 comes first. If either room is
	/// missing, the result is 0.
	/// </summary>
	public static int OnSortingRoom(int roomSn0, int roomSn1)
	{
		int result0 = 0;
		int result1 = 0;
		int unit = 1;
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		LeagueRoom room0 = roomMgr.GetRoomBySn(roomSn0),
				   room1 = roomMgr.GetRoomBySn(roomSn1);
		if(room0 != null && room1 != null)
		{
			int level0 = room0.Quota(),
				level1 = room1.Quota();
			// A lower quota sorts first, at the lowest weight.
			if(level0 < level1)
			{
				result1 += unit;
			}
			else if (level0 > level1) 
			{
				result0 += unit;	
			}
			unit += unit;
			
			//是否过期
			if(room0.IsOver() && room1.IsOver())
			{
				if(room0.start > room1.start)
					result1 += unit;
				else if(room0.start < room1.start)
					result0 += unit;
			}
			else if(room0.start < room1.start)
				result1 += unit;
			else if(room0.start > room1.start)
				result0 += unit;
			unit += unit;
			
			// A room open for sign-in sorts first, weight 4.
			if(room0.CanSignin())
			{
				result1 += unit;
			}
			if(room1.CanSignin())
			{
				result0 += unit;
			}
			unit += unit;
			
			// A room that is over sorts last, weight 8.
			if(room0.IsOver())
			{
				result0 += unit;
			}
			if(room1.IsOver())
			{
				result1 += unit;
			}
			unit += unit;
			
			int pid = PlayerData.Pid;
			
			// The player's own sponsored room (weight 16) and rooms they joined with AlwaysWin
			// (weight 32) lead, but only while not over.
			if(!room0.IsOver() && room0.IsSponsor(pid))
			{
				result1 += unit;
			}
			if(!room1.IsOver() && room1.IsSponsor(pid))
			{
				result0 += unit;
			}
			unit += unit;
			
			if(!room0.IsOver() && room0.IsSignInByPid(pid) 
			   && room0.AlwaysWin(pid))
			{
				result1 += unit;
			}
			if(!room1.IsOver() && room1.IsSignInByPid(pid)
			   && room1.AlwaysWin(pid))
			{
				result0 += unit;
			}
			unit += unit;
		}
		return (result0 - result1);
	}
	
	void OnUpdateView()
	{
		// mNeedOpenDoor is reset, so the door opens only on the first view update after Start.
		if(mNeedOpenDoor)
		{
			BattleDoorPanel.OpenDoor();
			mNeedOpenDoor = false;
		}
	}

	void OnEnable()
	{
		// OnEnable runs before the first Start while mStarted is still false, which avoids a
		// double start. Later re-enables rerun Start to refresh the list.
		if(mStarted)
			Start();
	}

	private void OnSearchLeagueRoom(string strRoomSn)
	{
		// Empty input is ignored. Non-numeric input and an unknown sn show the same hint, with the
		// raw text or the parsed number.
		if(string.IsNullOrEmpty(strRoomSn))
			return;
		int roomSn = 0;
		if(!int.TryParse(strRoomSn, out roomSn))
		{
			HintContainer.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11709, strRoomSn));
			return;
		}
		LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(roomSn);
		if(room != null)
		{
			SearchResultBox box = SearchResultBox.Instance;
			box.UpdateView(room);
		}
		else
		{
			HintContainer.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11709, roomSn));
		}
	}
	
	void OnSponsorMatch(int[] datas, string password, string title)
	{
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		if(roomMgr.HasSponsored(PlayerData.Pid))
		{
			HintContainer.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11705));
			return;
		}
		// datas[0] is both the amount shown in the box and the first argument of roomCreate, which
		// receives datas[0], datas[2], datas[1] in that order.
		ExpendBox.Create(GameConfig.Prop.GetText(GameConfig.Text.TEXT_11713), 0, datas[0], 
		                 () => Server.Send(NetProtocol.Server.roomCreate(datas[0], datas[2], datas[1], password, title)),
		                 null, GameConfig.Prop.GetText(11523), GameConfig.Prop.GetText(11524));
	}

	public void SigninRoom(int roomSn)
	{
		// Stored first because OnSignup and OnSignupCheckPsw receive only the password and look
		// the room up again by this sn.
		signinRoomSn = roomSn;
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		LeagueRoom room = roomMgr.GetRoomBySn(roomSn);
		// An open room goes straight to the fee box and signs up with an empty password. Otherwise
		// the input box validates the entry through OnSignupCheckPsw.
		if(string.IsNullOrEmpty(room.pasw))
		{
			ExpendBox.Create(GameConfig.Prop.GetText(11527), 0, room.pay, 
			                 () => OnSignup(string.Empty), null, null, null);
		}
		else
		{
			ConfirmInputBox.Create(GameConfig.Prop.GetText(11527), GameConfig.Prop.GetText(11528), 0, room.pay,
			                       OnSignup, null, OnSignupCheckPsw, null, null);
		}
	}

	private bool OnSignupCheckPsw(string psw)
	{
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		LeagueRoom room = roomMgr.GetRoomBySn(signinRoomSn);
		// Requires an exact, case-sensitive match with the room password.
		if(!psw.Equals(room.pasw))
		{
			HintContainer.Create(GameConfig.Prop.GetText(11703));
			return false;
		}
		return true;
	}

	private void OnSignup(string psw)
	{
		LeagueRoomMgr roomMgr = LeagueRoomMgr.Instance;
		LeagueRoom room = roomMgr.GetRoomBySn(signinRoomSn);
		// A missing room, or one the player already joined, returns silently. A time clash found
		// by CheckRoomTimeByPid, closed sign-up or no quota each show a hint, and only a room
		// passing every check is sent.
		if(room == null)
			return;
		int pid = PlayerData.Pid;
		if(room.IsSignInByPid(pid))
			return;
		LeagueRoom conflict = LeagueRoomMgr.Instance.CheckRoomTimeByPid(pid, room.start);
		if(conflict != null)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11706));
			return;
		}
		if(!room.CanSignin())
		{
			HintContainer.Create(GameConfig.Prop.GetText(11717));
			return;
		}
		if(room.Quota() <= 0)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11702));
			return;
		}
		Server.Send(NetProtocol.Server.roomSignIn(room.id, psw));
	}

	void Update()
	{
	}
}
