/*
 * Holds one daily task from server JSON and derives its title, reward and progress from the task
 * config found by Tid. Count drives the state checks and the progress text, and IsUpdated is a
 * flag the class only stores.
 */
#region

using GameConfig;
using UnityEngine;
using SysUtil = GalaxyUtility.SysUtility;

#endregion

/// <summary>
/// 日常任务（每天循环）
/// </summary>
public class Routine
{
    private bool mIsUpdated;

    public Routine()
    {
    }

    /// <summary>
    /// SN
    /// </summary>
    public int Sn { get; set; }

    /// <summary>
    /// 任务编号
    /// </summary>
    public int Tid { get; set; }

    /// <summary>
    /// -1 完成但没领取 0 开启 >0等待
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// 时间 完成时间
    /// </summary>
    public int Tick { get; set; }

    public GameConfig.TaskData Config
    {
        // Looked up anew on each read. The members below use it without a null check, so Tid must
        // exist in propTask.
        get { return GameConfig.Prop.propTask.Get(Tid); }
    }

    public string Title
    {
        get { return Config.Name; }
    }

    public string Description
    {
        get { return Config.Comments; }
    }

    public int RewardNum
    {
        get
        {
            GameConfig.TaskDataReward reward = Config.Reward;
            // The first positive reward field wins, in the order Coin, Ingot, SkillPoint.
            // RewardType uses the same order and returns 0, 1 or 7. When no field is positive,
            // both give 0.
            if (reward.Coin > 0)
                return reward.Coin;
            if (reward.Ingot > 0)
                return reward.Ingot;
            if (reward.SkillPoint > 0)
                return reward.SkillPoint;
            return 0;
        }
    }

    public int RewardType
    {
        get
        {
            GameConfig.TaskDataReward reward = Config.Reward;
            if (reward.Coin > 0)
                return 0;
            if (reward.Ingot > 0)
                return 1;
            if (reward.SkillPoint > 0)
                return 7;
            return 0;
        }
    }

    public bool CanGetReward()
    {
        return Count == 0;
    }

    public bool IsFinished()
    {
        return Count < 0;
    }

    public bool NotFinished()
    {
        return Count > 0;
    }

    public string GetProcessText()
    {
        var task = Config;
        // Negative counts are clamped to 0, so with Times 5, a Count of 2 shows 3/5 and a Count of
        // -1 shows 5/5.
        int times = Mathf.Max(Count, 0);
        return string.Format("{0}/{1}", task.Conds.Times - times, task.Conds.Times);
    }

    public bool IsUpdated
    {
        get { return mIsUpdated; }
        set { mIsUpdated = value; }
    }
}
