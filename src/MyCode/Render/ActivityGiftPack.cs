/*
 * Opens the gift-pack container and always shows. It has a reward while running if any DelAche
 * achievement is unfinished.
 */
using System.Collections.Generic;
using UnityEngine;
using GameConfig;

public class ActivityGiftPack1 : Activity
{
	public ActivityGiftPack1(int id) : base(id) {
	}
	public override void Opera() {
		GiftPack1ActivityContainer c = GiftPack1ActivityContainer.Instance;
		c.Init(mId);
	}
	public override bool HasReward() {
		int s = CheckTime(GApplication.ServerTime);
		if (s != 0) return false;
        
        List<int> acIds = new List<int>(Config.DelAche);

        foreach (int acId in acIds) {
			Achievement achc = AchievementMgr.Instance.GetItemById(acId);
			if (!achc.IsFinished)
				return true;
		}
		return false;
    }
    public override bool IsFinished() {
        // Past StopTm it counts as finished; otherwise only the first DelAche achievement decides,
        // so DelAche must hold at least one id.
        if (GApplication.ServerTime > Config.StopTm)
            return true;
        Achievement achc = AchievementMgr.Instance.GetItemById(Config.DelAche[0]);
        return achc.IsFinished;
    }
	public override bool CheckShow() {
		return true;
	}
}
