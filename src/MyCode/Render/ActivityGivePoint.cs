/*
 * StartTm and StopTm are used here as hours of the server day, not as timestamps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameConfig;

public class ActivityGiveElitePoint : Activity
{
	public ActivityGiveElitePoint(int id) : base(id) {
	}
	public override void Opera() {
		GiveElitePointActivityContainer c = GiveElitePointActivityContainer.Instance;
		c.Init(mId);
	}
	public override bool HasReward() {
		ActivityData cfg = Config;
		DateTime nowHour = GApplication.ServerDateTime;
		// With StartTm 12 and StopTm 14, hours 12 and 13 pass; at 14:00 this returns false and
		// IsFinished becomes true.
		if (nowHour.Hour < cfg.StartTm || nowHour.Hour >= cfg.StopTm)
			return false;

        List<int> acIds = new List<int>(Config.DelAche);

        foreach (int acId in acIds) {
			Achievement achc = AchievementMgr.Instance.GetItemById(acId);
			if (!achc.IsFinished)
				return true;
		}
		return false;
	}
    public override bool IsFinished() {
        return GApplication.ServerDateTime.Hour >= Config.StopTm;
    }
    public override bool CheckShow()
    {
        ActivityData cfg = Config;
        DateTime dtNow = GApplication.ServerDateTime;
        // Builds today's start from StartTm at minute 0 for PropCron.CheckOpenByHours. The
        // activity is also hidden once any DelAche achievement is finished.
        DateTime dtStartTime = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, cfg.StartTm, 0, 0);
        int os = PropCron.CheckOpenByHours(cfg.Show, dtNow, dtStartTime);
        if (os == -1) return false;

        List<int> acIds = new List<int>(cfg.DelAche);

        foreach (int acId in acIds)
        {
            Achievement achc = AchievementMgr.Instance.GetItemById(acId);
            if (achc.IsFinished)
                return false;
        }
        return true;
    }
}
