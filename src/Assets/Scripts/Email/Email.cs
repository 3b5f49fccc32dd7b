/*
 * Describes a mail item with its text, timestamps and a JSON reward string that is parsed on
 * demand into EmailReward. A positive ReadTm or FetchTm marks the mail as read or its reward as
 * fetched.
 */
using UnityEngine;
using LitJson;

public class EmailReward
{
    public int CardID
    {
        get;
        set;
    }
    public int CardCount
    {
        get;
        set;
    }
    public int ItemID
    {
        get;
        set;
    }
    public int ItemCount
    {
        get;
        set;
    }
    public int Coin
    {
        get;
        set;
    }
    public int Ingot
    {
        get;
        set;
    }
    public int SkillPoint
    {
        get;
        set;
    }
    public int BlackDiamond
    {
        get;
        set;
    }
}

public class Email
{
    private EmailReward mEmailReward;

    public int Sn
    {
        get;
        set;
    }

    public string Content
    {
        get;
        set;
    }

    public string Title
    {
        get;
        set;
    }

    public string Reward
    {
        get;
        set;
    }

    public int ReadTm
    {
        get;
        set;
    }

    public int FetchTm
    {
        get;
        set;
    }

    public int SendTm
    {
        get;
        set;
    }

    public int Deadline
    {
        get;
        set;
    }

    public bool IsRead
    {
        get
        {
            return ReadTm > 0;
        }
    }

    public bool IsRewarded
    {
        get
        {
            return FetchTm > 0;
        }
    }

    /// <summary>
    /// Parses Reward once and caches the result in mEmailReward. A null or empty string yields null
    /// and is retried on the next read.
    /// </summary>
    public EmailReward RewardList
    {
        get
        {
            if (mEmailReward == null && !string.IsNullOrEmpty(Reward))
            {
                mEmailReward = LitJson.JsonMapper.ToObject<EmailReward>(Reward);
            }
            return mEmailReward;
        }
    }

    /// <summary>
    /// Any positive card id, item id, coin, ingot, skill point or black diamond amount counts as a
    /// reward; CardCount and ItemCount are not checked.
    /// </summary>
    public bool HasReward
    {
        get 
        {
            if (RewardList == null)
            {
                return false;
            }
            return RewardList.CardID > 0 || RewardList.ItemID > 0 || RewardList.Coin > 0 || RewardList.Ingot > 0 || RewardList.SkillPoint > 0 || RewardList.BlackDiamond > 0; 
        }
    }
}
