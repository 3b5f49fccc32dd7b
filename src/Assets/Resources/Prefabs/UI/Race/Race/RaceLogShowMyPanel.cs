/*
 * Popup that lists the player's own race rooms from RaceRoomMgr.GetShowListFromSelf. Instance
 * finds or creates it and Awake caches the grid, as in the all-rooms panel. UpdateView adds one
 * entry per room, named "SelfLog_" plus the room id. GetReward runs a coroutine that shows the
 * reward popup for a room, waits half a second, then updates the room and redraws the entry it
 * finds by that name. Hide also refreshes the new-reward marker on RaceMain before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceLogShowMyPanel : MonoBehaviour 
{	
	public AudioClip openSound;
	public AudioClip closeSound;
	
	private static RaceLogShowMyPanel instance = null;
	public static RaceLogShowMyPanel GetInstance 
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
	public static RaceLogShowMyPanel Instance 
	{ 
		get 
		{ 
			instance = FindObjectOfType(typeof(RaceLogShowMyPanel)) as RaceLogShowMyPanel;
			if (instance == null)
			{
				instance = Create();
			}	
			return instance; 
		} 
	}

	private static RaceLogShowMyPanel Create()
	{
		UIRoot uiroot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load("Prefabs/UI/Race/Race_Log_ShowMy_Panel") as GameObject;
		GameObject go = NGUITools.AddChild(uiroot.gameObject, prefab);
		return NGUITools.AddMissingComponent<RaceLogShowMyPanel>(go);
	}
	
	public void Hide()
	{
		// RaceMain redraws its "New" sprite from RaceRoomMgr.CheckReward, so the marker matches
		// the reward state at the moment the panel closes.
		RaceMain raceMain = FindObjectOfType(typeof(RaceMain)) as RaceMain;
		if(raceMain != null)
		{
			raceMain.UpdateMyRaceLogNew();
		}
		Transform mainContainer = transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
		NGUITools.PlaySound(closeSound);
		instance = null;
	}
		
	private GameObject logPrefab;
	private UIGrid mGrid;
	
	private void Start()
	{
		NGUITools.PlaySound(openSound);
	}
	
	private void Awake()
	{
		mGrid = transform.Find("MainContainer/ScrollView/Grid").GetComponent<UIGrid>();
		logPrefab = (GameObject)Resources.Load("Prefabs/UI/Race/Race_Log");
	}
	
	public void UpdateView()
	{
		List<RaceRoom> showList = RaceRoomMgr.Instance.GetShowListFromSelf();
		if(showList != null && showList.Count > 0)
		{
			for(int i = 0; i < showList.Count; i++)
			{
				RaceLog lo = NGUITools.AddChild(mGrid.gameObject, logPrefab).GetComponent<RaceLog>();
				if(lo != null)
				{
					lo.gameObject.name = "SelfLog_" + showList[i].id;
					lo.Init(showList[i].id, 0);
				}
			}
			mGrid.repositionNow = true;
		}
	}
	
	public bool isGetRewarding = false;
	public void GetReward(int roomId)
	{
		StartCoroutine(OnGetReward(roomId));
	}
	
	private IEnumerator OnGetReward(int roomId)
	{
		RaceRoom room = RaceRoomMgr.Instance.GetSelfRoomBySn(roomId);
		if(room != null)
		{
			// The room's mode selects the race data entry whose Reward0 to Reward3 fields hold the
			// reward tiers.
			GameConfig.RaceData raceDate = GameConfig.Prop.propRoom2.Get(room.mode);
			if(raceDate != null)
			{
				GameConfig.StageDataReward reward = new GameConfig.StageDataReward();
				string strDesc = string.Empty;
				int[] rewardData = room.GetRewardData();
				// The first value of GetRewardData picks the label and the tier; for example, 2
				// gives Label_442 and Reward2. A value outside 0 to 3 leaves an empty description
				// and a default reward, and the popup is still shown.
				if(rewardData[0] == 0)
				{
					strDesc = Localization.Get("Label_440");
					reward = raceDate.Reward0;
				}
				else if(rewardData[0] == 1)
				{
					strDesc = Localization.Get("Label_441");
					reward = raceDate.Reward1;
				}
				else if(rewardData[0] == 2)
				{
					strDesc = Localization.Get("Label_442");
					reward = raceDate.Reward2;
				}
				else if(rewardData[0] == 3)
				{
					strDesc = Localization.Get("Label_443");
					reward = raceDate.Reward3;
				}
				PopularGetRewardNew.Create(1, Localization.Get("Label_407"), strDesc, reward);
			}
		}
		// The room's reward state is updated and its entry redrawn only 0.5 s after the popup, and
		// also when the room lookup failed.
		yield return new WaitForSeconds(0.5f);
		if(room != null)
		{
			room.GetRewardUpdate();
		}
		// Depends on the "SelfLog_" plus room id name that UpdateView gives each entry.
		RaceLog raceLog = mGrid.transform.Find("SelfLog_" + roomId).GetComponent<RaceLog>();
		raceLog.UpdateView();
		isGetRewarding = false;
	}
}
