/*
 * Holds one conversation with another player: their pid, name, contest level and photo, plus a
 * bounded list of ChatNode messages in arrival order. AddNode drops the oldest message once the
 * list is full. The counting methods read the nodes to report messages still awaiting server
 * confirmation and unread messages from the other side.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChatInfo
{
    public const int MAX_MSG_COUNT = 1000;

    public const int RESEND_DELAY = 20;

    /// <summary>
    /// The list is created with capacity MAX_MSG_COUNT, and AddNode relies on that capacity as the
    /// limit.
    /// </summary>
    private List<ChatNode> msgList = new List<ChatNode>(MAX_MSG_COUNT);

    private int mPid;

    private string mName = string.Empty;

    private int mContestLevel;

    private int mPhoto;

    public ChatInfo(int pid)
    {
        mPid = pid;
    }

    public ChatInfo(int pid, string name, int contestLevel, int photo)
    {
        mPid = pid;
        mName = name;
        mContestLevel = contestLevel;
        mPhoto = photo;
    }

    public List<ChatNode> MsgList
    {
        get {  return msgList; }
    }

    public int Pid
    {
        get { return mPid; }
    }

    public string Name
    {
        get { return mName; }
    }

    public int ContestLevel
    {
        get { return mContestLevel; }
    }

    public int Photo
    {
        get { return mPhoto; }
    }

    public string PhotoPath
    {
        get
        {
            return GameConfig.Prop.propPortrait.Get(Photo).Photo;
        }
    }

    public string ContestTitle
    {
        get
        {
            return GameConfig.Prop.propContest.Get(ContestLevel).Title;
        }
    }

    public void AddNode(ChatNode node)
    {
        // When the list is full, the oldest node is removed before adding, so Count never exceeds
        // the capacity and the list does not grow.
        if (msgList.Capacity == msgList.Count)
        {
            msgList.RemoveAt(0);
        }

        msgList.Add(node);
    }

    public void RemoveNode(ChatNode node)
    {
        msgList.Remove(node);
    }

    public ChatNode GetNode(bool isActive, int tm)
    {
        foreach (var node in msgList)
        {
            if (node.IsActive == isActive && node.Tm == tm)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts the local player's unconfirmed messages still inside the RESEND_DELAY window: with Tm
    /// 100, a node counts at server time 115 but not at 125.
    /// </summary>
    public int GetSendingCount()
    {
        var count = 0;
        var serverTime = GApplication.ServerTime;
        foreach (var node in msgList)
        {
            if (node.IsActive && 
                !node.Sended && 
                node.Tm + RESEND_DELAY > serverTime)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Walks back from the newest message, skips the local player's own, and counts unread messages
    /// from the other side until it meets a read one. E.g. [read, unread, own, unread] gives 2.
    /// </summary>
    public int GetNewMsgCount()
    {
        var count = 0;
        var total = msgList.Count;
        for (var i = total - 1; i >= 0; i--)
        {
            var node = msgList[i];
            if (node.IsActive)
            {
                continue;
            }

            if (node.Read)
            {
                break;
            }
            count++;
        }
        return count;
    }



}
