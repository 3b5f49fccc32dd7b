/*
 * Shows the tournament bracket for one race room, and defines the card set record parsed from
 * JSON. mType selects where the room comes from: 0 is RaceRoomMgr.joiningData, 1 the player's own
 * log and 2 the other players' log, and GetMyRoomData resolves the room by that rule. Callers get
 * the popup through Instance, call Init with the room sn and type, then call UpdateView with
 * player info keyed by pid. Round 0 is filled from the room's pid list and later rounds from its
 * turns. A live joining map refreshes every 60 s and can run a per-second countdown. Portrait
 * clicks open player info, card sets or a battle view, and MemoryData records for RaceMain the
 * view to return to.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class RaceRoomCardSet
{
	public int Pid {get;set;}
	public int[] Cards {get;set;}
}

public class RaceMapContainer : MonoBehaviour 
{	
	public AudioClip openSound;
	public AudioClip closeSound;
	
	private Transform round0;
	private Transform round1;
	private Transform round2;
	private Transform round3;
	
	private UIButton btnExit;
	private UILabel labelCount;
	
	/// <summary>
	/// Pid of the last clicked round 0 portrait. ShowPlayerInfo and the card set handlers read it
	/// after the two-choice popup.
	/// </summary>
	private int memeryClickId;
	
	public bool IsJoiningMap
	{
		get
		{
			return mType == 0;
		}
	}
	
	public bool IsMyLogMap
	{
		get
		{
			return mType == 1;
		}
	}
	
	public bool IsOtherLogMap
	{
		get
		{
			return mType == 2;
		}
	}
	
	public bool IsJoiningMapFinish
	{
		get
		{
			// Finish and Racing differ only in IsJoiningDataMemery; both need type 0 and a joining
			// room whose state is above 0. Both read joiningData.state, so they expect joiningData
			// to be set whenever the type is 0.
			return IsJoiningMap && RaceRoomMgr.Instance.joiningData.state > 0 && !RaceRoomMgr.Instance.IsJoiningDataMemery();
		}
	}
	
	public bool IsJoiningMapRacing
	{
		get
		{
			return IsJoiningMap && RaceRoomMgr.Instance.joiningData.state > 0 && RaceRoomMgr.Instance.IsJoiningDataMemery();
		}
	}
	
	private int mType;
	/// <summary>
	/// Static and shared by all containers. While it is true, the exit button is hidden and the
	/// countdown label ticks.
	/// </summary>
	public static bool isFighting = false;
	
	private Dictionary<int, PlayerInfo> mDictPlayerInfoList;
	
	private Dictionary<int, RaceRoomCardSet> mPlayersCardSetList;
	
	public int RoomSn
	{
		get
		{
			return mRoomSn;
		}
	}
	protected int mRoomSn;
	
	private static RaceMapContainer instance;
	public static RaceMapContainer GetInstance 
	{
		get
		{
			if(instance != null && !instance.gameObject.activeInHierarchy)
			{
				return null;
			}
			return instance; 
		}
	}
	public static RaceMapContainer Instance 
	{ 
		get 
		{ 
			instance = FindObjectOfType(typeof(RaceMapContainer)) as RaceMapContainer;
			if (instance == null)
			{
				instance = Create();
			}	
			return instance; 
		} 
	}

	private static RaceMapContainer Create()
	{
		UIRoot uiroot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load("Prefabs/UI/Race/Race_Map_Container") as GameObject;
		GameObject go = NGUITools.AddChild(uiroot.gameObject, prefab);
		return NGUITools.AddMissingComponent<RaceMapContainer>(go);
	}
	
	public void Hide()
	{
		Transform mainContainer = transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
		NGUITools.PlaySound(closeSound);
		instance = null;
		// Closing a finished joining map stops the countdown and clears the joining data.
		if(RaceRoomMgr.Instance.joiningData != null && IsJoiningMapFinish)
		{
			CancelInvoke("BeginCountDown");
			RaceRoomMgr.Instance.ClearJoiningData();
		}
	}
		
	private void Start()
	{
		NGUITools.PlaySound(openSound);
	}
	
	private void Awake()
	{
		mDictPlayerInfoList = new Dictionary<int, PlayerInfo>();
		mPlayersCardSetList = new Dictionary<int, RaceRoomCardSet>();
		round0 = transform.Find("MainContainer/Round0");
		round1 = transform.Find("MainContainer/Round1");
		round2 = transform.Find("MainContainer/Round2");
		round3 = transform.Find("MainContainer/Round3");
		btnExit = transform.Find("MainContainer/BtnExit").GetComponent<UIButton>();
		labelCount = transform.Find("MainContainer/CountDown").GetComponent<UILabel>();
	}
	
	public void Init(int roomSn, int type = 0)
	{
		mRoomSn = roomSn;
		mType = type;
		// The exit button stays visible only if the map is not finished, its type is 0 and no
		// fight is running. Each check runs only while the button is still active; for example, a
		// type 1 map passes the first check and is hidden by the second.
		btnExit.gameObject.SetActive(!IsJoiningMapFinish);
		if(btnExit.gameObject.activeSelf)
		{
			btnExit.gameObject.SetActive(IsJoiningMap);
		}
		if(btnExit.gameObject.activeSelf)
		{
			btnExit.gameObject.SetActive(!isFighting);
		}
		if(btnExit.gameObject.activeSelf)
		{
			UIEventListener.Get(btnExit.gameObject).onClick = OnClickBtnExit;
		}
		// On log maps and on a finished joining map, clicking the blurred background closes the
		// popup. Its old click list is replaced.
		if(IsMyLogMap || IsOtherLogMap || IsJoiningMapFinish)
		{
			UIBluredBackground background = transform.GetComponent<UIBluredBackground>();
			if(background != null)
			{
				background.click.Clear();
				background.click.Add(new EventDelegate(Hide));
			}
		}
		// A live joining map reloads its room now and then every 60 s through BeginUpdateMap.
		// Cancelling first keeps repeated Init calls from stacking repeats. A finished map
		// requests the player's own room list instead.
		if(IsJoiningMap)
		{
			RaceRoomMgr.Instance.LoadOneJoiningData();
			if(!IsJoiningMapFinish)
			{
				if(IsInvoking("BeginUpdateMap"))
				{
					CancelInvoke("BeginUpdateMap");
				}
				InvokeRepeating("BeginUpdateMap", 60, 60f);
			}
			else
			{
				Server.Send(NetProtocol.Server.roomLoadSelf2());
			}
		}
	}
	
	public void UpdateView(Dictionary<int, PlayerInfo> dict)
	{
		mDictPlayerInfoList = dict;
		UpdateView();
	}
	
	public void InitPlayersCardSet(string jasoncardset)
	{
		// The dictionary is rebuilt on every call, and for a duplicated pid the first entry wins.
		// Nothing is shown when the list parses to no entries.
		RaceRoomCardSet[] list = JsonMapper.ToObject<RaceRoomCardSet[]>(jasoncardset);
		mPlayersCardSetList = new Dictionary<int, RaceRoomCardSet>();
		foreach(RaceRoomCardSet cs in list)
		{
			if(!mPlayersCardSetList.ContainsKey(cs.Pid))
			{
				mPlayersCardSetList.Add(cs.Pid, cs);
			}
		}
		if(mPlayersCardSetList != null && mPlayersCardSetList.Count > 0)
		{
			OnShowPlayerCardSet();
		}
	}
	
	public RaceRoom GetMyRoomData()
	{
		RaceRoom myRoom = null;
		if(IsJoiningMap)
		{
			myRoom = RaceRoomMgr.Instance.joiningData;
		}
		else if(IsMyLogMap)
		{
			myRoom = RaceRoomMgr.Instance.GetSelfRoomBySn(mRoomSn);
		}
		else if(IsOtherLogMap)
		{
			myRoom = RaceRoomMgr.Instance.GetOtherRoomBySn(mRoomSn);
		}
		return myRoom;
	}
	
	public void UpdateView()
	{
		// Nothing is drawn until player info has been supplied through UpdateView(dict).
		if(mDictPlayerInfoList == null || mDictPlayerInfoList.Count <= 0)
		{
			return;
		}
		
		UpdateCountDown();
		
		RaceRoom myRoom = GetMyRoomData();
		if(myRoom == null)
		{
			return;
		}
		
		int pid = PlayerData.Pid;
		
		List<int> pids = myRoom.PidList;
		RaceMapPortrait portraitMy = null;
		PlayerInfo info = null;
		// Round 0 child i shows the player in pid slot i. A pid with no info leaves its portrait
		// as it was.
		for(int i = 0; i < pids.Count; i++)
		{
			int k = pids[i];
			if(mDictPlayerInfoList.TryGetValue(k, out info))
			{
				RaceMapPortrait portrait = round0.GetChild(i).GetComponent<RaceMapPortrait>();
				portrait.UpdateView(info.Photo, info.Name, 0);
				if(info.Pid == pid)
				{
					portraitMy = portrait;
				}
			}
		}
		
		int[][] turns = myRoom.turns;
		if(turns != null)
		{
			// Turns 0 to 3 map to round 1, turns 4 and 5 to round 2, and later turns to round 3.
			// Fields 0, 3 and 4 are the fight sn, the winner pid and the loser pid. For example, i
			// = 5 gives child 1 of round 2 with jumpIndex 2.
			int len = turns.GetLength(0);
			for(int i = 0; i < len; i++)
			{
				int fightSn = turns[i][0];
				int winnerPid = turns[i][3];
				int loserPid = turns[i][4];
				Transform trf = null;
				int jumpIndex = 1;
				int index = 0;
				if(i < 4)
				{
					jumpIndex = 1;
					index = i;
					trf = round1;
				}
				else if(i < 6)
				{
					jumpIndex = 2;
					index = i - 4;
					trf = round2;
				}
				else
				{
					jumpIndex = 4;
					index = i - 6;
					trf = round3;
				}
				RaceMapPortrait portrait = trf.GetChild(index).GetComponent<RaceMapPortrait>();
				if(loserPid > 0 && mDictPlayerInfoList.TryGetValue(loserPid, out info))
				{
					index = pids.IndexOf(loserPid);
					// The side value comes from the loser's starting slot divided by jumpIndex: an
					// even result gives -1, an odd one gives 1. For example, slot 5 with jumpIndex
					// 2 gives 2, so -1; slot 3 with jumpIndex 1 gives 3, so 1.
					portrait.UpdateView(info.Photo, info.Name, ((index/jumpIndex)%2==0)?-1:1);
					int battleSn = 0;
					if(IsJoiningMap)
					{
						battleSn = 0;
					}
					else
					{
						// Outside the joining map the battle value is the negated fight sn, or 0
						// when the sn is negative; for example, 12 gives -12.
						battleSn = fightSn < 0 ? 0 : -fightSn;
					}
					portrait.ShowBattleView(battleSn);
					if(info.Pid == pid)
					{
						portraitMy = portrait;
					}
				}
				else
				{
					// With no loser info the portrait is blanked. It flashes when the winner pid
					// is positive and, outside the joining map, gets that pid (or 0) as its battle
					// value.
					portrait.UpdateView(-1, null, 0);
					portrait.Flash(winnerPid > 0);
					int battleSn = 0;
					if(IsJoiningMap)
					{
						battleSn = 0;
					}
					else
					{
						battleSn = winnerPid < 0 ? 0 : winnerPid;
					}
					portrait.ShowBattleView(battleSn);
				}
			}
		}
		// Highlights the player's own portrait, which is the last one that matched the player's
		// pid.
		if(portraitMy != null)
		{
			portraitMy.Highlight(true);
		}
	}
	
	public void UpdateCountDown()
	{
		if(IsJoiningMapFinish)
		{
			if(btnExit.gameObject.activeSelf)
			{
				btnExit.gameObject.SetActive(false);
			}
			labelCount.gameObject.SetActive(false);
		}
		else if(IsJoiningMap)
		{
			// Any running countdown is cancelled first, so only one repeat is active at a time.
			if(IsInvoking("BeginCountDown"))
			{
				CancelInvoke("BeginCountDown");
			}
			if(btnExit.gameObject.activeSelf)
			{
				btnExit.gameObject.SetActive(!isFighting);
			}
			// A time stamp of 0 hides the label. While a fight is running the countdown ticks each
			// second, starting now; otherwise a fixed text is shown.
			if(RaceRoomMgr.Instance.joiningTimeStamp == 0)
			{
				labelCount.gameObject.SetActive(false);
			}
			else if(isFighting)
			{
				labelCount.gameObject.SetActive(true);
				InvokeRepeating("BeginCountDown", 0, 1f);
			}
			else
			{
				labelCount.gameObject.SetActive(true);
				labelCount.text = GameConfig.Prop.GetText(11772);
			}
		}
	}
	
	private void BeginCountDown()
	{
		// The remaining seconds are clamped at 0; for example, a stamp of 1000 with server time
		// 1010 shows 0. The text depends on whether the room is waiting for its first round.
		int time = Mathf.Max(0, RaceRoomMgr.Instance.joiningTimeStamp - GApplication.ServerTime);
		string str = string.Empty;
		if(RaceRoomMgr.Instance.joiningData.IsJoiningFirstRoundWaiting())
		{
			str = GameConfig.Prop.GetText(11771, time);
		}
		else
		{
			str = GameConfig.Prop.GetText(11773, time);
		}
		labelCount.text = str;
	}
	
	private void BeginUpdateMap()
	{
		if(mDictPlayerInfoList != null && mDictPlayerInfoList.Count > 0)
		{
			RaceRoomMgr.Instance.LoadOneJoiningData();
		}
	}
	
	public PlayerInfo GetPlayerInfoByPid(int pid)
	{
		PlayerInfo info = null;
		if(mDictPlayerInfoList != null)
		{
			mDictPlayerInfoList.TryGetValue(pid, out info);
		}
		return info;
	}
	
	public void OnClickPortrait(RaceMapPortrait portrait)
	{
		RaceRoom myRoom = GetMyRoomData();
		if(myRoom == null)
		{
			return;
		}
		
		int[] pids = myRoom.pids;
		
		Transform parent = portrait.transform.parent;
		// In round 0 the child index is the pids slot. A slot past the end of the array or a
		// non-positive pid is ignored.
		if(parent.Equals(round0))
		{
			int index = NGUIHelper.GetChildIndex(round0, portrait.transform);		
			int tempPid = 0;
			if(index < pids.Length)
			{
				tempPid = pids[index];
			}		
			if(tempPid > 0)
			{
				memeryClickId = tempPid;
				PopularTwoSelectOnePanel.Create(Localization.Get("Label_450"), Localization.Get("Label_451"), ShowPlayerInfo, ShowPlayerCardSet, false);
			}
		}
		else
		{
			int[][] turns = myRoom.turns;
			if(turns == null)
			{
				return;
			}
		
			int len = turns.GetLength(0);
			if(len <= 0)
			{
				return;
			}
			
			// Turns the portrait's index within its round back into a turns index by adding 4 for
			// round 2 and 6 for round 3, matching UpdateView.
			int rIndex = NGUIHelper.GetChildIndex(parent, portrait.transform);
			if(parent.Equals(round2))
			{
				rIndex += 4;
			}
			else if(parent.Equals(round3))
			{
				rIndex += 6;
			}
			if(len <= rIndex)
			{
				return;
			}
			int fightSn = turns[rIndex][0];
			int winnerPid = turns[rIndex][3];
			// Only positive fight sns can be viewed. A live joining map shows a hint instead.
			// Before the battle opens, MemoryData records the view to return to.
			if(fightSn > 0)
			{
				if(IsJoiningMapFinish || !IsJoiningMap)
				{
					ConfirmBox.Create(GameConfig.Prop.GetText(winnerPid > 0? 11782 : 11534), ()=>
					{
						MemoryData();
						Battle.Instance.QueryViewBattle(fightSn);
						Server.Send(NetProtocol.Server.markFakeTask(1601));
					});
				}
				else if(IsJoiningMap)
				{
					HintContainer.Create(GameConfig.Prop.GetText(11785));
				}
			}
		}
	}
	
	private void MemoryData()
	{
		RaceRoom myRoom = null;
		if(IsJoiningMapFinish)
		{
			// Sets RaceMain's state so that its Awake reopens the matching view. Any other type
			// returns without recording anything.
			RaceMain.raceState = RaceMain.RaceState.Map;
			myRoom = RaceRoomMgr.Instance.joiningData;
		}
		else if(IsMyLogMap)
		{
			RaceMain.raceState = RaceMain.RaceState.MyShowMap;
			myRoom = RaceRoomMgr.Instance.GetSelfRoomBySn(mRoomSn);
		}
		else if(IsOtherLogMap)
		{
			RaceMain.raceState = RaceMain.RaceState.OtherShowMap;
			myRoom = RaceRoomMgr.Instance.GetOtherRoomBySn(mRoomSn);
		}
		else
		{
			return;
		}
		if(myRoom == null)
		{
			return;
		}
		RaceMain.raceMapRedirectData = new RaceMapRedirectData()
		{
			type = mType,
			playerInfoList = mDictPlayerInfoList,
			roomId = myRoom.id
		};
	}
	
	private void OnClickBtnExit(GameObject go)
	{
		if(isFighting)
		{
			return;
		}
		ConfirmBox.Create(GameConfig.Prop.GetText(11776), ()=>
		{
			// Once the player confirms, the exit button is disabled before the cancel request for
			// this room is sent.
			btnExit.isEnabled = false;
			Server.Send(NetProtocol.Server.roomCancel2(mRoomSn));
		}, null, Localization.Get("Label_80"));
	}
	
	private void ShowPlayerInfo()
	{
		// The player's own pid opens the local character panel; any other pid is queried from the
		// server.
		if(memeryClickId == PlayerData.Pid)
		{
			CharacterInfoPanel charInfoPanel = CharacterInfoPanel.Instance;
			charInfoPanel.UpdateInfo();
		}
		else
		{
			Server.Send(NetProtocol.Server.queryOtherInfo(memeryClickId));
		}
	}
	
	private void ShowPlayerCardSet()
	{
		RaceRoom myRoom = GetMyRoomData();
		if(myRoom == null)
		{
			return;
		}
		// In a room with state 1, other players' card sets are refused; the player's own set is
		// allowed. Cached card sets are reused; otherwise they are requested from the server.
		if(myRoom.state == 1 && memeryClickId != PlayerData.Pid)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11775));
			return;
		}
		if(mPlayersCardSetList != null && mPlayersCardSetList.Count > 0)
		{
			OnShowPlayerCardSet();
		}
		else
		{
			Server.Send(NetProtocol.Server.getCardSetByRoom2(mRoomSn));
		}
	}
	
	private void OnShowPlayerCardSet()
	{
		// The set's name is taken from the player info, so that dictionary must also hold the
		// clicked pid.
		if(!mPlayersCardSetList.ContainsKey(memeryClickId))
		{
			HintContainer.Create(Localization.Get("Label_456"));
			return;
		}
		CardSet tempCardSet = new CardSet();
		tempCardSet.Name = mDictPlayerInfoList[memeryClickId].Name;
		tempCardSet.Cards = mPlayersCardSetList[memeryClickId].Cards;
		
		PopularShowCardSetPanel popular = PopularShowCardSetPanel.Instance;
		popular.UpdateView(tempCardSet);
	}
}
