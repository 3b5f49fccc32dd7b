/*
 * Keeps the player's daily tasks from a server JSON list in a dictionary keyed by Sn. LoadAll
 * fills it, and UpdateRoutine patches one task at a time. IsLoaded treats the data as current only
 * while every task's Tick falls in the same period as the server clock; RefreshRoutine requests
 * the task list again. Init leaves data null, so the lookup, update and count methods need LoadAll
 * to have run.
 */
#region

using System;
using System.Collections.Generic;
using GameConfig;
using GalaxyUtility;

#endregion

/// <summary>
/// 任务管理
/// </summary>
public class RoutineMgr
{
    private static RoutineMgr instance;

    // 服务器返回的数据
    //[ {sn:xxx, tid:xxx, count:-1, tick:xxx} , {sn:xxx, tid:xxx, count:-1, tick:xxx} , {sn:xxx, tid:xxx, count:-1, tick:xxx} ]
    private Dictionary<int, Routine> data;

    private RoutineMgr()
    {
        Init();
    }

    public static RoutineMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RoutineMgr();
            }
            return instance;
        }
    }

    public Dictionary<int, Routine> Data
    {
        get { return data; }
    }

    // 没数据返回false有数据但tick不是今天也返回false
    public bool IsLoaded
    {
        get
        {
            if (data == null)
            {
                return false;
            }
            // Server time and each Tick are normalized with crontab entry 16, and a single task
            // from an earlier period makes the whole set stale. An empty dictionary counts as
            // loaded.
            DateTime serverTime = GApplication.ServerDateTime;
            serverTime = GameConfig.Prop.ParseDateTimeByCrontab(serverTime, 16);
            foreach (Routine node in data.Values)
            {
                int tickTime = node.Tick;
                DateTime localtime = SysUtility.TimeStampToDateTime(tickTime);
                localtime = GameConfig.Prop.ParseDateTimeByCrontab(localtime, 16);
                int days = SysUtility.GetNaturalDaysCount(localtime, serverTime);
                if (days > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public void Init()
    {
        data = null;
    }

    public void LoadAll(string jsonRoutine)
    {
        Routine[] tempData = LitJson.JsonMapper.ToObject<Routine[]>(jsonRoutine);
        data = new Dictionary<int, Routine>();
        foreach (Routine item in tempData)
        {
            // Tasks without config are logged and skipped. A repeated Sn makes Add throw, which
            // leaves data partly filled.
            if (item.Config == null)
            {
                GLog.Error(string.Format("no prop for Routine {0}", item.Tid));
                continue;
            }
            data.Add(item.Sn, item);
        }
    }

    public Routine GetItemBySn(int sn)
    {
        Routine node = null;
        data.TryGetValue(sn, out node);
        return node;
    }

    public bool UpdateRoutine(Routine node)
    {
        GLog.Log(string.Format("Update Routine:{0} {1}", node.Sn, node.Count));
        int key = node.Sn;
        // True when the Sn was already present and got replaced, false when the task is new.
        bool needRefreshHome = data.ContainsKey(key);
        data[node.Sn] = node;
        return needRefreshHome;
    }

    /// <summary>
    ///  获得新的个数
    /// </summary>
    /// <returns></returns>
    public int GetNewNum()
    {
        int count = 0;
        foreach (var node in data.Values)
        {
            // Counts tasks with a Count of zero, the state that CanGetReward reports.
            if (node.Count == 0)
            {
                count++;
            }
        }
        return count;
    }

    public static void RefreshRoutine()
    {
        Server.Send(NetProtocol.Server.getTaskList());
    }
}
