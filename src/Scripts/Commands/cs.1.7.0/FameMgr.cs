/*
 * Caches the fame ranking and per-player detail in one shared instance that is created on first
 * use. LoadFameList and UpdateOneFame fill fameData keyed by pid. LoadOneFameMSG fills fameMSGData
 * keyed by the detail's anode.pid, and every queue and video lookup reads from that detail.
 * SetPlayerInfo supplies a separate player-info dictionary whole. Init resets all three
 * dictionaries and the loaded flag.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class FameMgr
{
	private static FameMgr instance;
    private Dictionary<int, PlayerInfo> mDictPlayerInfoList;
	/// <summary>
	/// Only LoadFameList sets this, and only after a successful parse; Init clears it.
	/// </summary>
	private bool loadFameData;

	private Dictionary<int, Fame> fameData;//key:pid value:FameData 声望排行榜
	private Dictionary<int, FameMSG> fameMSGData;//key:pid value:FameMSGData 对某个声望排行玩家的详情
	
	private FameMgr() {
		Init();
	}
	public static FameMgr Instance {
		get {
			if (instance == null) {
				instance = new FameMgr();
			}
			return instance;
		}
	}
    public void SetPlayerInfo(Dictionary<int, PlayerInfo> dict){
		mDictPlayerInfoList = dict;
	}
	
    public bool CheckIsLoadPlayerInfo() { 
		// An empty dictionary, as Init leaves it, counts as not loaded.
		if(mDictPlayerInfoList != null && mDictPlayerInfoList.Count > 0){
			return true;
		}
		return false;
	}

    public PlayerInfo GetPlayerInfoByPid(int pid){
		PlayerInfo playerInfo = null;
		if(mDictPlayerInfoList != null){		
			mDictPlayerInfoList.TryGetValue(pid, out playerInfo);
		}
		return playerInfo;
	}
	
	public List<int> PidList {
		get{
			// Builds a new list on each read. Pids of zero or less and repeated pids are left out.
			if (null == fameData || fameData.Count <= 0) return new List<int>();
			List<int> pidList = new List<int>();
			foreach (Fame fame in fameData.Values){
				if (fame.pid > 0 && !pidList.Contains(fame.pid)) {
					pidList.Add(fame.pid);
				}
			}	
			return pidList;
		}
	}
	
	public bool IsLoadFameData {
		get { return loadFameData; }
	}
	
	public Dictionary<int, Fame> FameData {
		get {return fameData;}
	}
	
	public Dictionary<int, FameMSG> FameMSGData {
		get {return fameMSGData;}
	}
	
	public void Init() {
		fameData = new Dictionary<int, Fame>();
		fameMSGData = new Dictionary<int, FameMSG>();
		mDictPlayerInfoList = new Dictionary<int, PlayerInfo>();
		loadFameData = false;
	}
	
	public void LoadFameList(string jsonFameList) {
		Fame[] fameList = JsonMapper.ToObject<Fame[]>(jsonFameList);
		// A null parse leaves the old entries and the flag as they were. Otherwise the entries
		// merge into fameData, replacing any with the same pid and keeping all others.
		if (null == fameList) return;
		foreach (Fame item in fameList) {
			fameData[item.pid] = item;
		}
		loadFameData = true;
	}
	
	public bool PlayerIsFame(int pid) {
		// A linear scan that compares each entry's own pid, not the dictionary key.
		foreach(Fame data in fameData.Values){
			if (data.pid == pid) {
				return true;
			}
		}
		return false;
	}
	
	public void UpdateOneFame(Fame nFame){
		fameData[nFame.pid] = nFame;
	}
	
	public List<Fame> GetSortFameDataList() {
        List<Fame> lfame = new List<Fame>();
		
		if (fameData.Count <= 0) {return lfame;}
		foreach(Fame item in fameData.Values){
			lfame.Add(item);
		}

        lfame.Sort(PortraitSort);
        return lfame;
    }
	
	
    /// <summary>
    /// Comparer that puts the larger value first. Weights are pointTotal 1, pointWeek 2 and online
    /// 4, so online decides first, then pointWeek, then pointTotal. Example: x has the higher
    /// pointTotal (descend 1) but the lower pointWeek (ascend 2), which returns 1, so y sorts
    /// first. The result is 0 only when all three are equal.
    /// </summary>
    public int PortraitSort(Fame x, Fame y)
    {
		int ascend1st = 0;
        int descend1st = 0;
        int dir = 1;

        if (x.pointTotal > y.pointTotal) descend1st += dir;
        else if (x.pointTotal < y.pointTotal) ascend1st += dir;

        dir *= 2;
        if (x.pointWeek > y.pointWeek) descend1st += dir;
        else if (x.pointWeek < y.pointWeek) ascend1st += dir;

        dir *= 2;
        if (x.online > y.online) descend1st += dir;
        else if (x.online < y.online) ascend1st += dir;

        return ascend1st - descend1st;
    }
	
	public Fame GetOneFameByPid(int pid) {
		Fame fame = null;
		fameData.TryGetValue(pid, out fame);
		return fame;
	}
	
	public void LoadOneFameMSG(FameMSG nFameMSG){
		// A later detail for the same anode.pid replaces the earlier one.
		fameMSGData[nFameMSG.anode.pid] = nFameMSG;
	}
	
	public FameVideo GetOneFameVideo(int famePid, int videoId) {
		FameMSG fameMSG = null;
		FameVideo video = null;
		fameMSGData.TryGetValue(famePid, out fameMSG);
		
		if (null != fameMSG && fameMSG.fights != null){
			// videoId is used directly as the index, so it must be from 0 to GetOneFameVideoCount
			// minus 1, or the array access throws.
			video = fameMSG.fights[videoId];
		}

		return video;
	}
	
	public int GetOneFameVideoCount(int famePid) {
		FameMSG fameMSG = null;
		int videoCount = 0;
		fameMSGData.TryGetValue(famePid, out fameMSG);
		
		if (null != fameMSG && fameMSG.fights != null){
			videoCount = fameMSG.fights.Length;
		}

		return videoCount;
	}
	
		
	public FameQueue GetOneFameQueue(int famePid, int QueueId) { //order:挑战顺序，从零开始
		FameMSG fameMSG = null;
		FameQueue queue = null;
		fameMSGData.TryGetValue(famePid, out fameMSG);
		
		if (null != fameMSG && fameMSG.queue != null){
			// QueueId must be below GetOneFameQueueCount, or the array access throws.
			queue = fameMSG.queue[QueueId];
		}
		return queue;
	}
	
	public int GetOneFameQueueCount (int famePid){
		FameMSG fameMSG = null;
		int queueValue = 0;
		fameMSGData.TryGetValue(famePid, out fameMSG);
		
		if (null != fameMSG && null != fameMSG.queue){
			queueValue = fameMSG.queue.Length;
		}
		return queueValue;
	}
	
	/// <summary>
	/// Returns -2 when no detail is cached for famePid and -1 when the detail exists but pid is not
	/// in its queue. Otherwise it returns the zero-based position of the first match.
	/// </summary>
	public int GetOnePlayerOrderInFameQueue(int famePid, int pid) {
		FameMSG fameMSG = null;
		int order = -2;
		fameMSGData.TryGetValue(famePid, out fameMSG);
		
		if (null != fameMSG){
			order = -1;
			if (fameMSG.queue != null && fameMSG.queue.Length >= 0){
				for (int i = 0; i < fameMSG.queue.Length; ++i) {
					if (fameMSG.queue[i].pid == pid) {
						order = i;
						break;
					}
				}	
			}
		}
		return order;
	}
	
	public bool CheckIsSingInOneFame(int famePid, int pid) {
		if (null == fameMSGData || fameMSGData.Count ==0) {return false;}
		
		FameMSG fameMSG = null;
		fameMSGData.TryGetValue(famePid, out fameMSG);
		// Searches only the queue of the one ranked player given by famePid.
		if (null == fameMSG || null == fameMSG.queue || fameMSG.queue.Length <= 0) return false;
		foreach (FameQueue item in fameMSG.queue) {
			if (item.pid == pid) {
				return true;
			}
		}
		return false;
	}

	public bool CheckIsSignIn(int pid) {
		if (null == fameMSGData || fameMSGData.Count ==0) {return false;}
		// Searches the queues of every cached detail and stops at the first pid match.
		foreach(FameMSG fameMSG in fameMSGData.Values){
		    if (null == fameMSG.queue || fameMSG.queue.Length <= 0) continue;
			foreach (FameQueue item in fameMSG.queue) {
				if (item.pid == pid) {
					return true;
				}
			}			
		}
		return false;
	}

	public Fame FindSignInFame (int pid) {
		Fame fame = null;
		if (null == fameMSGData || fameMSGData.Count == 0) return fame;
		// Returns the anode of the first cached detail whose queue holds pid. Which detail comes
		// first follows the dictionary's enumeration order.
		foreach (FameMSG fameMSG in fameMSGData.Values) {
			if(fameMSG.queue == null || fameMSG.queue.Length <=0) continue;
			foreach (FameQueue item in fameMSG.queue) {
				if (item.pid == pid) {
					fame = fameMSG.anode;
					return fame;
				}
			}
		}
		return fame;
	}
	
	public FameQueue GetOneFameQueueByPid(int pid) {
		FameQueue fameQueue = null;
		if (null == fameMSGData || fameMSGData.Count == 0) return fameQueue;
		// Same search as FindSignInFame, but returns the matching queue entry itself.
		foreach (FameMSG fameMSG in fameMSGData.Values) {
			if(fameMSG.queue == null || fameMSG.queue.Length <=0) continue;
			foreach (FameQueue item in fameMSG.queue) {
				if (item.pid == pid) {
					fameQueue = item;
					return fameQueue;
				}
			}
		}	
		return fameQueue;
	}
	
	
	public int GetWillRejectPlayerPlace(int famePid, int curOrder) {
		int place = 0;
		
		// Reads the place of the entry one ahead of curOrder, so curOrder 3 reads queue[2].
		// famePid must be cached and curOrder must be from 1 to the queue length, or the indexers
		// throw.
		place = fameMSGData[famePid].queue[curOrder-1].place;
		
		return place;
	}
	
	public FameQueue FindOpponent (int famePie) {
		FameQueue fameQueue = null;
		FameMSG fameMSG = null;
		fameMSGData.TryGetValue(famePie, out fameMSG);
		if (null == fameMSG || null == fameMSG.queue || fameMSG.queue.Length <= 0) return fameQueue;
		// The opponent is always the queue head. The result is null when there is no detail or the
		// queue is empty.
		fameQueue = fameMSG.queue[0];
		return fameQueue;
	}
}
