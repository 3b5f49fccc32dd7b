/*
 * Maps each conversation partner's pid to a ChatInfo in a lazily created singleton. Conversations
 * are created on demand, either from a FriendInfo or, when a message arrives, from FriendInfoMgr's
 * record for that pid. The lookups return null or 0 when a pid has no conversation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatInfoMgr
{
    private static ChatInfoMgr instance;

    private Dictionary<int, ChatInfo> data;

    private ChatInfoMgr()
    {
        Init();
    }

    public static ChatInfoMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChatInfoMgr();
            }
            return instance;
        }
    }

    public Dictionary<int, ChatInfo> Data
    {
        get {  return data; }
    }

    public void Init()
    {
        data = new Dictionary<int, ChatInfo>();
    }
    
    public ChatInfo TryGetInfoByPid(int pid)
    {
        ChatInfo info = null;
        data.TryGetValue(pid, out info);
        return info;
    }

    /// <summary>
    /// Creates the conversation from the friend's details only the first time; later calls return
    /// the stored one without updating its name or photo.
    /// </summary>
    public ChatInfo GetInfoByFriend(FriendInfo friendInfo)
    {
        var pid = friendInfo.Pid;
        if (!data.ContainsKey(pid))
        {
            var info = new ChatInfo(pid, friendInfo.Name, friendInfo.ContestLevel, friendInfo.Photo);
            data.Add(pid, info);
        }
        return data[pid];
    }

    public int GetSendingCountByPid(int pid)
    {
        var info = TryGetInfoByPid(pid);
        if(info != null)
        {
            return info.GetSendingCount();
        }
        return 0;
    }

    /// <summary>
    /// Returns the first conversation holding a node with that direction and time, or null.
    /// </summary>
    public ChatInfo GetInfoByTm(bool isActive, int tm)
    {
        foreach (var info in data.Values)
        {
            var node = info.GetNode(isActive, tm);
            if (node != null)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// A sender unknown to FriendInfoMgr gets a conversation with only its pid, leaving the name
    /// empty and the contest level and photo at 0.
    /// </summary>
    public void AddNewMsgfByPid(int pid, ChatNode node)
    {
        var info = TryGetInfoByPid(pid);
        if(info == null)
        {
            var tmpFriendInfo = FriendInfoMgr.Instance.GetItemByPid(pid);
            if(tmpFriendInfo != null)
            {
                info = new ChatInfo(pid, tmpFriendInfo.Name, tmpFriendInfo.ContestLevel, tmpFriendInfo.Photo);
            }
            else
            {
                info = new ChatInfo(pid);
            }
            data.Add(pid, info);
        }
        info.AddNode(node);
    }
}
