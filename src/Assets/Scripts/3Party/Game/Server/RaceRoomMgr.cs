/*
 * Caches arena rooms in two dictionaries keyed by room id: one for rooms the player is in and one
 * for other players' rooms. LoadSelf and LoadOther fill them in batches. Each cache has a flag
 * that is cleared when a batch arrives and set again only by the batch marked finish, so the
 * show-list methods return nothing while a load is partly done. A separate joining room is held in
 * joiningData, with its id persisted in PlayerPrefs under RaceJoiningRoomId and an expiry time
 * kept in joiningTimeStamp.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// 擂台赛房间管理业务逻辑
/// </summary>
public class RaceRoomMgr
{
    private static RaceRoomMgr instance;

    private bool loadSelf;
    private Dictionary<int, RaceRoom> selfData;
    private bool loadOther;
    private Dictionary<int, RaceRoom> otherData;
    public RaceRoom joiningData;
    public int joiningTimeStamp; // 选择擂台协议返回后保存过期时间，用来判断是否超时

    private RaceRoomMgr()
    {
        Init();
    }

    public static RaceRoomMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RaceRoomMgr();
            }
            return instance;
        }
    }

    /// <summary>
    /// 是否刷新过自己的擂台信息
    /// </summary>
    public bool IsLoadSelf
    {
        get { return loadSelf; }
    }

    /// <summary>
    /// 自己的数据
    /// </summary>
    public Dictionary<int, RaceRoom> SelfData
    {
        get { return selfData; }
    }

    /// <summary>
    /// 是否刷新过其他玩家的擂台信息
    /// </summary>
    public bool IsLoadOther
    {
        get { return loadOther; }
    }

    /// <summary>
    /// 其他玩家的数据
    /// </summary>
    public Dictionary<int, RaceRoom> OtherData
    {
        get { return otherData; }
    }

    /// <summary>
    /// Resets both caches to empty dictionaries rather than null, so lookups after Init return null
    /// instead of throwing. The persisted PlayerPrefs key is not touched here.
    /// </summary>
    public void Init()
    {
        joiningData = null;
        selfData = new Dictionary<int, RaceRoom>();
        otherData = new Dictionary<int, RaceRoom>();
        loadSelf = false;
        loadOther = false;
    }

    public void LoadJoiningData(string jsonRace)
    {
        joiningData = LitJson.JsonMapper.ToObject<RaceRoom>(jsonRace);
    }

    /// <summary>
    /// Drops both the in-memory joining room and its persisted id; ClearJoiningMemeryData below
    /// drops only the persisted id and keeps joiningData.
    /// </summary>
    public void ClearJoiningData()
    {
        joiningData = null;
        if (PlayerPrefs.HasKey("RaceJoiningRoomId"))
        {
            PlayerPrefs.DeleteKey("RaceJoiningRoomId");
            PlayerPrefs.Save();
        }
    }

    public void ClearJoiningMemeryData()
    {
        if (PlayerPrefs.HasKey("RaceJoiningRoomId"))
        {
            PlayerPrefs.DeleteKey("RaceJoiningRoomId");
            PlayerPrefs.Save();
        }
    }

    public bool IsJoiningDataMemery()
    {
        return PlayerPrefs.HasKey("RaceJoiningRoomId");
    }

    /// <summary>
    /// Does nothing unless a joining room is held; otherwise asks the server for that room by its
    /// id.
    /// </summary>
    public void LoadOneJoiningData()
    {
        if (RaceRoomMgr.Instance.joiningData != null)
        {
            Server.Send(NetProtocol.Server.roomLoadBySn2(RaceRoomMgr.Instance.joiningData.id));
        }
    }

    // [{id:pid, pid:[pid, pid], turns:[ [0,pid,pid,-1,-1], [1,pid,pid,10, 11], [2,pid,pid,-1,-1],[3,pid,pid,-1,-1],[4,pid,pid,-1,-1],[5,pid,pid,-1,-1]] },{id:pid, pid:[pid, pid], turns:[ [0,pid,pid,-1, -1], [1,pid,pid,10, 11], [2,pid,pid,-1,-1],[3,pid,pid,-1,-1],[4,pid,pid,-1,-1],[5,pid,pid,-1,-1]] }]
    public void LoadOther(string jsonRoomList, bool finish)
    {
        RaceRoom[] tempData = LitJson.JsonMapper.ToObject<RaceRoom[]>(jsonRoomList);
        // Each batch merges into otherData by id, replacing rooms already present and never
        // removing old ones. The loaded flag stays false until a call passes finish as true.
        if (loadOther)
        {
            loadOther = false;
        }
        foreach (RaceRoom item in tempData)
        {
            otherData[item.id] = item;
        }
        if (finish)
            loadOther = true;
    }

    public List<RaceRoom> GetShowListFromOther(int num)
    {
        List<RaceRoom> all = new List<RaceRoom>();
        List<RaceRoom> show = new List<RaceRoom>();
        if (IsLoadOther && otherData != null)
        {
            foreach (RaceRoom item in otherData.Values)
            {
                // Only rooms with a state above 0 and with turn data are shown, sorted by id from
                // highest to lowest; the loop then copies the first num of them. Example: num 3
                // with shown ids 7, 2, 9 and 4 gives 9, 7, 4. A num of 0 or less returns an empty
                // list.
                if (item.state > 0 && item.turns != null)
                {
                    show.Add(item);
                }
            }
            show.Sort((RaceRoom x, RaceRoom y) => { return y.id - x.id; });
        }
        if (show.Count > 0 && num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                if (i < show.Count)
                {
                    all.Add(show[i]);
                }
                else
                {
                    break;
                }
            }
        }
        return all;
    }

    /// <summary>
    /// 是否存在主页擂台赛X征战中
    /// </summary>
    /// <returns></returns>
    public bool CheckShowOther()
    {
        // Unlike the show list, this check ignores the loaded flag and answers from whatever
        // batches have arrived so far.
        if (otherData == null || otherData.Count <= 0)
        {
            return false;
        }
        foreach (RaceRoom item in otherData.Values)
        {
            if (item.state > 0 && item.turns != null)
            {
                return true;
            }
        }
        return false;
    }

    public RaceRoom GetOtherRoomBySn(int sn)
    {
        RaceRoom raceRoom = null;
        otherData.TryGetValue(sn, out raceRoom);
        return raceRoom;
    }

    //服务器返回自己的擂台回合信息 每次返回一个
    public void LoadSelf(string jsonRoomList, bool finish)
    {
        RaceRoom[] tempData = LitJson.JsonMapper.ToObject<RaceRoom[]>(jsonRoomList);
        if (loadSelf)
        {
            loadSelf = false;
        }
        foreach (RaceRoom item in tempData)
        {
            selfData[item.id] = item;
        }
        if (finish)
            loadSelf = true;
    }

    /// <summary>
    /// 获取显示的数据
    /// </summary>
    /// <returns></returns>
    public List<RaceRoom> GetShowListFromSelf()
    {
        List<RaceRoom> all = new List<RaceRoom>();
        List<RaceRoom> show = new List<RaceRoom>();
        if (IsLoadSelf && selfData != null)
        {
            foreach (RaceRoom item in selfData.Values)
            {
                // Uses the same filter and order as the other-player list, but returns every shown
                // room.
                if (item.state > 0 && item.turns != null)
                {
                    show.Add(item);
                }
            }
            show.Sort((RaceRoom x, RaceRoom y) => { return y.id - x.id; });
        }
        if (show.Count > 0)
        {
            for (int i = 0; i < show.Count; i++)
            {
                all.Add(show[i]);
            }
        }
        return all;
    }

    /// <summary>
    /// 是否存在战斗中记录
    /// </summary>
    /// <returns></returns>
    public bool CheckShowMy()
    {
        if (selfData == null || selfData.Count <= 0)
        {
            return false;
        }
        foreach (RaceRoom item in selfData.Values)
        {
            // This test accepts a state of 0 or more, so a room with turns that has not started
            // counts here while GetShowListFromSelf leaves it out.
            if (item.state >= 0 && item.turns != null)
            {
                return true;
            }
        }
        return false;
    }

    public RaceRoom GetSelfRoomBySn(int sn)
    {
        RaceRoom raceRoom = null;
        selfData.TryGetValue(sn, out raceRoom);
        return raceRoom;
    }

    /// <summary>
    /// Replaces or adds a single room by id without touching the loaded flag.
    /// </summary>
    public void UpdateOneRoomToSelf(RaceRoom room)
    {
        if (selfData == null)
        {
            return;
        }
        selfData[room.id] = room;
    }

    public bool CheckReward()
    {
        // Gives false until a finished self load; after that it is true as soon as any cached room
        // still has an unclaimed reward for the player.
        if (!loadSelf)
            return false;
        foreach (RaceRoom item in selfData.Values)
        {
            if (item.IsHasReward())
            {
                return true;
            }
        }
        return false;
    }

    public static void Load()
    {
        Server.Send(NetProtocol.Server.roomLoadSelf2());
    }

    public void MemoryJoiningData()
    {
        // Needs joiningData to be set; only the room id is persisted, not the room itself.
        PlayerPrefs.SetInt("RaceJoiningRoomId", RaceRoomMgr.Instance.joiningData.id);
        PlayerPrefs.Save();
    }

    public void SaveJoiningTimeStamp(int seconds)
    {
        // Stores an absolute server time; for example, a ServerTime of 1000 and 30 seconds give
        // 1030. ResetJoiningTimeStamp sets it back to 0.
        this.joiningTimeStamp = GApplication.ServerTime + seconds;
    }

    public void ResetJoiningTimeStamp()
    {
        this.joiningTimeStamp = 0;
    }
}
