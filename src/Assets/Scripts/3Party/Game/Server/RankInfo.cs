/*
 * Carries one leaderboard entry as read from server JSON and derives display values from it.
 * PhotoPath and ContestTitle look up portrait and contest config by Photo and ContestLevel, Rate
 * and ContestWinRate give the share of games won, and IsRewarded reads the fetch time.
 */
#region

using GameConfig;

#endregion

/// <summary>
/// 名次信息
/// </summary>
public class RankInfo
{
    public RankInfo()
    {
    }

    /// <summary>
    /// pid
    /// </summary>
    public int Pid { get; set; }

    /// <summary>
    /// 名次（从1开始）
    /// </summary>
    public int Rank { get; set; }

    /// <summary>
    /// 段位
    /// </summary>
    public int ContestLevel { get; set; }

    /// <summary>
    /// 用户昵称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 头像sn
    /// </summary>
    public int Photo { get; set; }

    /// <summary>
    /// 领取时间
    /// </summary>
    public int FetchTm { get; set; }

    /// <summary>
    /// 段位积分
    /// </summary>
    public int ContestPoint { get; set; }

    /// <summary>
    /// 段位赛进行次数
    /// </summary>
    public int ContestCount { get; set; }

    /// <summary>
    /// 段位赛进行胜场
    /// </summary>
    public int ContestCountWin { get; set; }

    public string PhotoPath
    {
        get
        {
            // A Photo of 0 or less yields an empty path instead of a config lookup.
            if (Photo > 0)
            {
                return GameConfig.Prop.propPortrait.Get(Photo).Photo;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public string ContestTitle
    {
        // Looks up the contest config on each read, using ContestLevel.
        get { return GameConfig.Prop.propContest.Get(ContestLevel).Title; }
    }

    public float Rate
    {
        get
        {
            // Guards against a zero count; otherwise divides wins by games as floats, so 7 wins
            // out of 10 give 0.7. ContestWinRate below returns the same value.
            if (ContestCount == 0)
            {
                return 0.0f;
            }
            else
            {
                return (float)ContestCountWin / (float)ContestCount;
            }
        }
    }

    /// <summary>
    /// 得到胜率
    /// </summary>
    public float ContestWinRate
    {
        get
        {
            if (ContestCount == 0)
            {
                return 0.0f;
            }
            else
            {
                return (float)ContestCountWin / (float)ContestCount;
            }
        }
    }

    /// <summary>
    /// 是否得到礼包
    /// </summary>
    public bool IsRewarded
    {
        get
        {
            // Any non-zero fetch time counts as rewarded.
            if (FetchTm == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
