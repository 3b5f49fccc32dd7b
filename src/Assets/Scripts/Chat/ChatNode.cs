/*
 * Represents one chat message with its sender pid, text, time and read flag. Messages from the
 * local player start in Sending state and all others start as Sended. A message stays Sending
 * until it is confirmed or times out.
 */
using UnityEngine;

public class ChatNode
{
    private int mPid;

    private string mComment;

    private int mTm;
    
    public enum State
    {
        Sending, // 活动玩家发送中
        Sended,  // 活动玩家已发送
        Lost,    // 活动玩家发送失败
    };

    private State state = State.Sended;

    private bool mRead;

    public ChatNode(int pid, string comment, int tm)
    {
        mPid = pid;
        mComment = comment;
        mTm = tm;
        mRead = false;
        
        if(IsActive)
        {
            state = State.Sending;
        }
    }

    public void SetRead()
    {
        mRead = true;
    }

    public bool IsActive
    {
        get
        {
            return mPid == PlayerData.Pid;
        }
    }

    /// <summary>
    /// Reading this property has a side effect: once RESEND_DELAY has passed since Tm without
    /// confirmation, the state becomes Lost. E.g. Tm 100 and server time 121 turns it Lost.
    /// </summary>
    public bool IsSending
    {
        get
        {
            if (!Sended && mTm + ChatInfo.RESEND_DELAY < GApplication.ServerTime)
            {
                state = State.Lost;
            }
            return state == State.Sending;
        }
    }

    public bool Sended
    {
        get
        {
            return state == State.Sended;
        }
        // Setting false records a failed send as Lost rather than returning to Sending.
        set
        {
            if (value)
            {
                state = State.Sended;
            }
            else
            {
                state = State.Lost;
            }
        }
    }

    public string Comment
    {
        get
        {
            return mComment;
        }
    }

    public int Tm
    {
        get
        {
            return mTm;
        }
        set
        {
            mTm = value;
        }
    }

    public bool Read
    {
        get
        {
            return mRead;
        }
    }
}
