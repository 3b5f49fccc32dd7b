/*
 * Keeps two contest leaderboards side by side, a plain one and a New one. Each has a dictionary by
 * player id, a list sorted by rank, a load time and a separate set of entries around the player.
 * The load methods parse server JSON, keep only ranks that have a gift config and record the
 * server time. IsLoaded and IsLoadedNew then treat the data as current only within the same period
 * as the server clock. Lookups by player id check the main set first and the around set second,
 * and GetTendRank walks both lists in that order.
 */
#region

using System;
using System.Collections.Generic;
using GameConfig;
using GalaxyUtility;
using UnityEngine;

#endregion

/// <summary>
/// 各等级最后一名名次信息
/// </summary>
public class MinRankInfo
{
    public MinRankInfo(int contestLevelPoint, int minRank)
    {
        this.ContestLevelPoint = contestLevelPoint;
        this.MinRank = minRank;
    }

    public int ContestLevelPoint { get; set; }

    public int MinRank { get; set; }
}

/// <summary>
/// 段位赛排行榜记录
/// </summary>
public class RankContestMgr
{
    private static RankContestMgr instance;

    private List<RankInfo> list; // 全部
    private List<RankInfo> listNew; // 新排行榜
    private Dictionary<int, RankInfo> data;
    private Dictionary<int, RankInfo> dataNew;
    private int loadedTm;
    private int loadedTmNew;

    // 自己以及相近的
    private Dictionary<int, RankInfo> aroundData;
    private Dictionary<int, RankInfo> aroundDataNew;
    private List<RankInfo> selfAroundList;
    private List<RankInfo> selfAroundListNew;
		
    private RankContestMgr()
    {
        Init();
    }

    public static RankContestMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RankContestMgr();
            }
            return instance;
        }
    }

    public List<RankInfo> List
    {
        get { return list; }
    }

    public List<RankInfo> ListNew
    {
        get { return listNew; }
    }

    public Dictionary<int, RankInfo> Data
    {
        get { return data; }
    }

    public Dictionary<int, RankInfo> DataNew
    {
        get { return dataNew; }
    }

    public bool IsLoaded
    {
        get
        {
            // A zero load time means nothing was loaded. Otherwise the load time and the server
            // time are both normalized with crontab entry 2, and the data counts as loaded only
            // when no natural day lies between them.
            if (loadedTm == 0)
            {
                return false;
            }
            DateTime serverTime = GApplication.ServerDateTime;
            DateTime localtime = SysUtility.TimeStampToDateTime(loadedTm);
            serverTime = GameConfig.Prop.ParseDateTimeByCrontab(serverTime, 2);
            localtime = GameConfig.Prop.ParseDateTimeByCrontab(localtime, 2);
            int days = SysUtility.GetNaturalDaysCount(localtime, serverTime);
            return (days == 0);
        }
    }

    public int LoadedTmNew
    {
        get { return Instance.loadedTmNew; }
    }

    public bool IsLoadedNew
    {
        get
        {
            if (loadedTmNew == 0)
            {
                return false;
            }
            DateTime serverTime = GApplication.ServerDateTime;
            DateTime localtime = SysUtility.TimeStampToDateTime(loadedTmNew);
            // Runs the same test as IsLoaded but normalizes with crontab entry 17, so the New
            // board can expire at a different moment.
            serverTime = GameConfig.Prop.ParseDateTimeByCrontab(serverTime, 17);
            localtime = GameConfig.Prop.ParseDateTimeByCrontab(localtime, 17);
            int days = SysUtility.GetNaturalDaysCount(localtime, serverTime);
            return (days == 0);
        }
    }

    public Dictionary<int, RankInfo> AroundData
    {
        get { return aroundData; }
    }

    public Dictionary<int, RankInfo> AroundDataNew
    {
        get { return aroundDataNew; }
    }

    public List<RankInfo> SelfAroundList
    {
        get { return selfAroundList; }
    }

    public List<RankInfo> SelfAroundListNew
    {
        get { return selfAroundListNew; }
    }

    public void Init()
    {
        data = null;
        list = null;
        dataNew = null;
        listNew = null;
        loadedTm = 0;
        loadedTmNew = 0;
        aroundData = null;
        selfAroundList = null;
        aroundDataNew = null;
        selfAroundListNew = null;
    }

    public void LoadAll(string jsonRankNodeList)
    {
        data = new Dictionary<int, RankInfo>();
        list = new List<RankInfo>();
        RankInfo[] tempData = LitJson.JsonMapper.ToObject<RankInfo[]>(jsonRankNodeList);
        foreach (RankInfo item in tempData)
        {
            // Entries whose rank has no gift config are dropped, so the stored board holds only
            // rewarded ranks. A repeated Pid in the response makes Add throw.
            RankGiftData gift = GameConfig.Prop.GetRankGift(item.Rank);
            if (gift != null)
            {
                data.Add(item.Pid, item);
                list.Add(item);
            }
        }
        list.Sort(SortRank);
        // The load time must be set before the lookup below, because GetItemByPid returns null
        // while IsLoaded is false and the request would then be sent. When the player is in
        // neither the board nor the around data, the server is asked for the player's own rank.
        loadedTm = GApplication.ServerTime;
        RankInfo info = Instance.GetItemByPid(PlayerData.Pid);
        if (info == null)
        {
            Server.Send(NetProtocol.Server.getSelfRankContest());
        }
    }

    public void LoadAllNew(string jsonRankNodeList)
    {
        dataNew = new Dictionary<int, RankInfo>();
        listNew = new List<RankInfo>();
        RankInfo[] tempData = LitJson.JsonMapper.ToObject<RankInfo[]>(jsonRankNodeList);
        foreach (RankInfo item in tempData)
        {
            RankGiftDataNew gift = GameConfig.Prop.GetRankGiftNew(item.Rank);
            if (gift != null)
            {
                dataNew.Add(item.Pid, item);
                listNew.Add(item);
            }
        }
        listNew.Sort(SortRank);
        loadedTmNew = GApplication.ServerTime;
        RankInfo info = Instance.GetItemByPidNew(PlayerData.Pid);
        if (info == null)
        {
            Server.Send(NetProtocol.Server.getSelfRankContestNew());
        }
    }

    public void LoadSelfAround(string jsonRankNodeList)
    {
        // Around data is stored without the gift filter. Each call replaces it as a whole, and it
        // is sorted by rank like the main list.
        aroundData = new Dictionary<int, RankInfo>();
        selfAroundList = new List<RankInfo>();
        RankInfo[] tempData = LitJson.JsonMapper.ToObject<RankInfo[]>(jsonRankNodeList);
        foreach (RankInfo item in tempData)
        {
            aroundData.Add(item.Pid, item);
            selfAroundList.Add(item);
        }
        selfAroundList.Sort(SortRank);
    }

    public void LoadSelfAroundNew(string jsonRankNodeList)
    {
        aroundDataNew = new Dictionary<int, RankInfo>();
        selfAroundListNew = new List<RankInfo>();
        RankInfo[] tempData = LitJson.JsonMapper.ToObject<RankInfo[]>(jsonRankNodeList);
        foreach (RankInfo item in tempData)
        {
            aroundDataNew.Add(item.Pid, item);
            selfAroundListNew.Add(item);
        }
        selfAroundListNew.Sort(SortRank);
    }

    // 名次排序
    private int SortRank(RankInfo a, RankInfo b)
    {
        // Orders by Rank ascending, returning 1, -1 or 0; for example, ranks 5 and 3 give 1, so
        // rank 3 sorts first.
        int v1 = 0;
        int v2 = 0;
        int vspan = 1;
        if (a.Rank > b.Rank)
        {
            v1 += vspan;
        }
        else if (a.Rank < b.Rank)
        {
            v2 += vspan;
        }
        return v1 - v2;
    }

    // 名次排序
    private int SortMinRank(MinRankInfo a, MinRankInfo b)
    {
        int v1 = 0;
        int v2 = 0;
        int vspan = 1;
        if (a.ContestLevelPoint < b.ContestLevelPoint)
        {
            v2 += vspan;
        }
        else if (a.ContestLevelPoint > b.ContestLevelPoint)
        {
            v1 += vspan;
        }
        return v1 - v2;
    }

    /// <summary>
    /// Level and point are joined into one key as level times 100 plus point; for example, level 3
    /// with 45 points gives 345. Keys stay distinct only while points are below 100. The first
    /// entry with that key decides the result: if it holds rankIndex, the entry before it is
    /// returned, otherwise the entry itself. preRank carries over from the main list into the
    /// around list, and no match gives null. Both lists must be loaded.
    /// </summary>
    public RankInfo GetTendRankNew(int rankIndex, int contestLevel, int contestPoint)
    {
        int point = contestLevel * 100 + contestPoint;
        RankInfo preRank = null;
        foreach (RankInfo item in listNew)
        {
            int itemPoint = item.ContestLevel * 100 + item.ContestPoint;
            if (itemPoint == point)
            {
                if (item.Rank == rankIndex)
                {
                    // Null when the very first entry already matches.
                    return preRank;
                }
                else
                {
                    return item;
                }
            }
            preRank = item;
        }
        foreach (RankInfo item in selfAroundListNew)
        {
            int itemPoint = item.ContestLevel * 100 + item.ContestPoint;
            if (itemPoint == point)
            {
                if (item.Rank == rankIndex)
                {
                    return preRank;
                }
                else
                {
                    return item;
                }
            }
            preRank = item;
        }
        return null;
    }

    /// <summary>
    /// Runs the same walk as GetTendRankNew, over list and selfAroundList.
    /// </summary>
    public RankInfo GetTendRank(int rankIndex, int contestLevel, int contestPoint)
    {
        int point = contestLevel * 100 + contestPoint;
        RankInfo preRank = null;
        foreach (RankInfo item in list)
        {
            int itemPoint = item.ContestLevel * 100 + item.ContestPoint;
            if (itemPoint == point)
            {
                if (item.Rank == rankIndex)
                {
                    return preRank;
                }
                else
                {
                    return item;
                }
            }
            preRank = item;
        }
        foreach (RankInfo item in selfAroundList)
        {
            int itemPoint = item.ContestLevel * 100 + item.ContestPoint;
            if (itemPoint == point)
            {
                if (item.Rank == rankIndex)
                {
                    return preRank;
                }
                else
                {
                    return item;
                }
            }
            preRank = item;
        }
        return null;
    }

    public RankInfo GetItemByPid(int pid)
    {
        RankInfo rankInfo = null;
        // Returns null while the board is stale or unloaded, even if data still holds entries.
        if (IsLoaded)
        {
            data.TryGetValue(pid, out rankInfo);
            if (rankInfo == null && aroundData != null)
            {
                aroundData.TryGetValue(pid, out rankInfo);
            }
        }
        return rankInfo;
    }

    public int GetItemIndexByPidNew(int pid)
    {
        // Gives the position in the sorted New list, or -1 when the list is null or lacks the
        // player. It does not check IsLoadedNew.
        return listNew == null ? -1 : listNew.FindIndex(item => item.Pid == pid);
    }

    public RankInfo GetItemByPidNew(int pid)
    {
        RankInfo rankInfo = null;
        if (IsLoadedNew)
        {
            dataNew.TryGetValue(pid, out rankInfo);
            if (rankInfo == null && aroundDataNew != null)
            {
                aroundDataNew.TryGetValue(pid, out rankInfo);
            }
        }
        return rankInfo;
    }
}
