/*
 * Keeps the player's quests from a server JSON list in a dictionary keyed by Sn. LoadAll fills the
 * dictionary, and UpdateQuest and RemoveQuest then patch one quest at a time. Init, run by the
 * private constructor, leaves data null and loaded false, so lookups, updates and counts need
 * LoadAll to have run first. GetNewNum turns the stored Count values into a badge number.
 */
#region

using System.Collections.Generic;
using GameConfig;

#endregion

/// <summary>
/// 管理任务
/// </summary>
public class QuestMgr
{
    private static QuestMgr instance;

    // 服务器返回的数据
    //[ {sn:xxx, tid:xxx, count:-1, tick:xxx} , {sn:xxx, tid:xxx, count:-1, tick:xxx} , {sn:xxx, tid:xxx, count:-1, tick:xxx} ]
    private Dictionary<int, Quest> data;
    /// <summary>
    /// Set only at the end of a completed LoadAll and cleared by Init; adding or removing single
    /// quests does not change it.
    /// </summary>
    private bool loaded;

    private QuestMgr()
    {
        Init();
    }

    public static QuestMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestMgr();
            }
            return instance;
        }
    }

    public Dictionary<int, Quest> Data
    {
        get { return data; }
    }

    public bool IsLoaded
    {
        get { return loaded; }
    }

    public void Init()
    {
        data = null;
        loaded = false;
    }

    public Quest GetQuestBySn(int sn)
    {
        Quest quest = null;
        data.TryGetValue(sn, out quest);
        return quest;
    }

    public void LoadAll(string jsonQuestList)
    {
        //[ {sn:xxx, tid:xxx, count:-1, tick:xxx} , {sn:xxx, tid:xxx, count:-1, tick:xxx} , {sn:xxx, tid:xxx, count:-1, tick:xxx} ]
        Quest[] tempData = LitJson.JsonMapper.ToObject<Quest[]>(jsonQuestList);
        data = new Dictionary<int, Quest>();
        // Quests whose Config is null are logged and left out. A repeated Sn in one list makes Add
        // throw, which leaves data partly filled and loaded still false.
        foreach (Quest item in tempData)
        {
            if (item.Config == null)
            {
                GLog.Error(string.Format("no prop for quest {0}", item.Tid));
                continue;
            }
            data.Add(item.Sn, item);
        }
        loaded = true;
    }

    /// <summary>
    /// 增加一个活动 返回是否需要更新用户接口
    /// </summary>
    /// <returns></returns>
    public bool UpdateQuest(Quest quest)
    {
        GLog.Log(string.Format("Update Quest:{0} {1}", quest.Sn, quest.Count));
        int key = quest.Sn;
        // True when this Sn was already stored, so the call replaced a quest; false when it added
        // a new one.
        bool needRefreshHome = data.ContainsKey(key);
        data[quest.Sn] = quest;
        return needRefreshHome;
    }

    public bool RemoveQuest(int sn)
    {
        if (data.ContainsKey(sn))
        {
            data.Remove(sn);
            return true;
        }
        return false;
    }

    /// <summary>
    ///  获得新的个数
    /// </summary>
    /// <returns></returns>
    public int GetNewNum()
    {
        int count = 0;
        foreach (KeyValuePair<int, Quest> pair in data)
        {
            Quest node = pair.Value;
            if (node.Count == 0)
            {
                count++;
            }
        }
        // Quests with a Count of zero are counted first. One more is added when fewer than two
        // quests are held and a free quest is still open today. Example: a single quest with Count
        // 0 plus a free quest today gives 2, while quests with Counts 0 and 3 give 1.
        if (data.Count < 2 && PlayerData.HasFreeQuestToday())
        {
            count++;
        }
        return count;
    }
}
