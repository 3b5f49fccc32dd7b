/*
 * Base type for a configured activity that keeps only its id and reads ActivityData from config on
 * each Config access. CheckTime drives the timing queries: static activities report 0, and others
 * defer to PropCron.CheckTime with the configured start and stop. IsReady means a negative result,
 * IsRunning zero and IsFinished positive. Subclasses override Opera to open their panel and
 * HasReward to report a pending reward.
 */
using System;
using UnityEngine;
using GameConfig;

public class Activity
{
	// CheckTime result while the activity runs.
	public enum TimeState { IN = 0 }
	/// <summary>
	/// Set only through Init, which the constructor calls.
	/// </summary>
	protected int mId;
    public Activity(int id) {
		Init(id);
	}
	public int Id {
		get {
			return mId;
		}
	}
    //活动数据
	public ActivityData Config {
		get {
			PropActivity cfg = Prop.propActivity;
			ActivityData d = cfg.Get(mId);
			return d;
		}
	}
    //开启活动的定时任务Id
    public int StartCrontabId
    {
        get
        {
            // StartId 0 means not yet resolved. The first cron entry with action openActivity
            // whose first argument equals this id is cached in the shared config object. If none
            // matches it stays 0, and every access rescans.
            ActivityData cfg = Config;
            if (cfg.StartId == 0)
            {
                PropCron p = Prop.propCron;
                string v = "openActivity";
                foreach (System.Collections.DictionaryEntry tmp in p)
                {
                    GameConfig.CronData item = tmp.Value as GameConfig.CronData;
                    if (v.Equals(item.Action))
                    {
                        int id = item.Arg[0];
                        if (id == this.mId)
                        {
                            cfg.StartId = item.Id;
                            break;
                        }
                    }
                }
            }
            return cfg.StartId;
        }
    }
    //关闭活动的定时任务Id
    public int OverCrontabId
    {
        get
        {
            // Same lazy lookup as StartCrontabId, using the closeActivity action and caching into
            // OverId.
            ActivityData cfg = Config;
            if (cfg.OverId == 0)
            {
                PropCron p = Prop.propCron;
                string v = "closeActivity";
                foreach (System.Collections.DictionaryEntry tmp in p)
                {
                    GameConfig.CronData item = tmp.Value as GameConfig.CronData;
                    if (v.Equals(item.Action))
                    {
                        int id = item.Arg[0];
                        if (id == this.mId)
                        {
                            cfg.OverId = item.Id;
                            break;
                        }
                    }
                }
            }
            return cfg.OverId;
        }
    }
    //检查活动时间
	public int CheckTime(int timeStamp) {
		ActivityData cfg = Config;
		// A positive Static makes the activity count as running regardless of time.
		if (cfg.Static > 0) return 0;
		return PropCron.CheckTime(timeStamp, cfg.StartTm, cfg.StopTm);
	}
	public void Init(int id) {
		mId = id;
	}
    public virtual void Opera() {
	}
    public virtual bool HasReward() {
        return false;
    }
    public virtual bool IsFinished()
    {
        return CheckTime(GApplication.ServerTime) > 0;
    }
    //标志活动显示
	public virtual bool IsDisplay() {
		return true;
	}
	public virtual bool CheckShow() {
		ActivityData cfg = Config;
		if (cfg.Static > 0)
			return true;
		int os = PropCron.CheckOpenByHours(cfg.Show, GApplication.ServerDateTime, cfg.StartTm);
		// Only -1 hides the activity; any other result shows it.
		if (os == -1) return false;
		return true;
	}
	public virtual bool IsReady() {
        return CheckTime(GApplication.ServerTime) < 0;
    }
    public virtual bool IsRunning() {
        return CheckTime(GApplication.ServerTime) == 0;
    }
}
