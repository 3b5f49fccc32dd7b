/*
 * Holds one arena room as deserialized from server JSON and answers questions about the local
 * player, identified by PlayerData.Pid, by scanning its turns and reward arrays. Each turns row is
 * read by position: indexes 1 and 2 hold the two player ids, indexes 3 and 4 hold result fields,
 * and the row's place in the array sets its round. Reward cells hold a player id whose sign marks
 * the claim: positive means unclaimed, and GetRewardUpdate flips it negative.
 */
#region

using System.Collections.Generic;
using GameConfig;
using UnityEngine;

#endregion

/// <summary>
/// 擂台赛房间信息
/// </summary>
public class RaceRoom
{
    public RaceRoom()
    {
    }

    /// <summary>
    /// 房间ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 用户PID集合
    /// </summary>
    public int[] pids { get; set; }

    /// <summary>
    /// 回合信息，包括用户PID、用户胜负等信息
    /// 第一位：回合唯一标识 0,1,2之间循环
    /// 第二位：进攻方ATTACK PID
    /// 第三位：防守方DEFENDER PID
    /// 第四位，进攻方是否胜利 -1未开始 0负 1胜
    /// 第五位，进攻方胜负的平均分数
    /// </summary>
    public int[][] turns { get; set; }

    /// <summary>
    /// 主用户胜了几场
    /// </summary>
    public int win { get; set; }

    /// <summary>
    /// 房间状态：0 未开始 1 进行中 2 已结束
    /// </summary>
    public int state { get; set; }

    /// <summary>
    /// 房间类型：0 一般包房 100 NPC 包房
    /// </summary>
    public int mode { get; set; }

    /// <summary>
    /// 服务器存储的奖励数据 二位数组 第一行第一个元素是胜利玩家的领奖数据 （包括pid，没领取是正数，石头多少）
    /// 第二行第一个元素是失败玩家的领奖数据（包括pid，没领取是正数，石头多少）
    /// </summary>
    public int[][] reward { get; set; }

    /// <summary>
    /// 服务器起始时间
    /// </summary>
    public int start { get; set; }

    /// <summary>
    /// 服务器结束时间
    /// </summary>
    public int over { get; set; }

    /// <summary>
    /// 房间参与用户
    /// </summary>
    public List<int> PidList
    {
        // Builds a new list on each read, so changes to it never reach pids; a null pids gives an
        // empty list.
        get
        {
            if (pids == null)
            {
                return new List<int>();
            }
            else
            {
                return new List<int>(pids);
            }
        }
    }

    /// <summary>
    /// 第几回合显示页面
    /// </summary>
    /// <returns>0 代表不显示回合内容 1 表示第一回合 2 表示第二回合 3 表示第三回合</returns>
    public int GetRound(int aid, int bid)
    {
        int turnIndex = 0;
        int round = 0;
        bool find = false;
        if (turns == null)
            return round;
        // Searches for the first turn that pairs the two ids in either order; turnIndex ends equal
        // to that row's position.
        for (int i = 0; i < turns.GetLength(0); i++)
        {
            if ((aid == turns[i][1] && bid == turns[i][2]) || (aid == turns[i][2] && bid == turns[i][1]))
            {
                find = true;
                break;
            }
            else
            {
                turnIndex++;
            }
        }
        if (find)
        {
            // Rows 0 to 3 map to round 1, rows 4 and 5 to round 2, and any later row to round 3;
            // for example, a match at row 4 gives 2. No match, or null turns, gives 0.
            if (turnIndex >= 0 && turnIndex < 4)
            {
                round = 1;
            }
            else if (turnIndex >= 4 && turnIndex < 6)
            {
                round = 2;
            }
            else
            {
                round = 3;
            }
        }
        else
        {
            round = 0;
        }
        return round;
    }

    /// <summary>
    /// 正在战斗
    /// </summary>
    /// <returns></returns>
    public bool IsOnGoingRace()
    {
        // True only when the room is in progress, the player is listed in pids, and at least one
        // of the player's turns still has a negative value at index 4. Both pids and turns must be
        // non-null by this point.
        if (state != 1)
        {
            return false;
        }
        bool isJoinRace = false;
        foreach (int id in pids)
        {
            if (id == PlayerData.Pid)
            {
                isJoinRace = true;
            }
        }
        if (!isJoinRace)
        {
            return false;
        }
        for (int i = 0; i < turns.GetLength(0); i++)
        {
            if (turns[i][1] == PlayerData.Pid || turns[i][2] == PlayerData.Pid)
            {
                if (turns[i][4] < 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public int[] GetRewardData()
    {
        // Holds the row, the column and the stored value of the player's reward cell. Mathf.Abs
        // matches both claimed and unclaimed cells. When several cells match the last one wins,
        // and with no match all three stay 0.
        int[] rewardData = new int[3];
        for (int i = 0; i < reward.GetLength(0); i++)
        {
            for (int j = 0; j < reward[i].Length; j++)
            {
                if (PlayerData.Pid == Mathf.Abs(reward[i][j]))
                {
                    rewardData[0] = i;
                    rewardData[1] = j;
                    rewardData[2] = reward[i][j];
                }
            }
        }
        return rewardData;
    }

    public bool IsJoiningFirstRoundWaiting()
    {
        // The value 10 stands for not found, so the check below fails when the player has no
        // pending turn. Only the first of the player's turns with index 3 at -1 is taken. The
        // method returns true when that turn sits in rows 0 to 3, the same rows GetRound counts as
        // round 1.
        int turnIndex = 10;
        for (int i = 0; i < turns.GetLength(0); i++)
        {
            if (turns[i][1] == PlayerData.Pid || turns[i][2] == PlayerData.Pid)
            {
                if (turns[i][3] == -1)
                {
                    turnIndex = i;
                    break;
                }
            }
        }
        if (turnIndex < 4)
        {
            return true;
        }
        return false;
    }

    public bool IsHasReward()
    {
        if (reward == null)
        {
            return false;
        }
        for (int i = 0; i < reward.GetLength(0); i++)
        {
            for (int j = 0; j < reward[i].Length; j++)
            {
                // The first cell holding the player's id decides the answer: a positive value
                // means the reward is still unclaimed, and a negative one means it was taken.
                if (PlayerData.Pid == Mathf.Abs(reward[i][j]))
                {
                    if (reward[i][j] > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        return false;
    }

    public void GetRewardUpdate()
    {
        int[] data = GetRewardData();
        int i = data[0];
        int j = data[1];
        // Negating the value marks the reward as claimed locally, while the id stays recoverable
        // through Mathf.Abs. A cell that is already negative is left as it is, so repeated calls
        // do not flip it back.
        if (reward[i][j] > 0)
        {
            reward[i][j] = -reward[i][j];
        }
    }
}
