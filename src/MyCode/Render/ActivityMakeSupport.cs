/*
 * Opens the make-equip container; it has a reward while running until the first DelAche
 * achievement finishes.
 */
using UnityEngine;
using GameConfig;

public class ActivityMakeSupport : Activity
{
	public ActivityMakeSupport(int id) : base(id) {
	}
	public override void Opera() {
		ActivityMakeEquipContainer c = ActivityMakeEquipContainer.Instance;
		c.Init(mId);
	}
	public override bool HasReward() {
		int s = CheckTime(GApplication.ServerTime);
		if (s != 0) return false;
        
		Achievement achc = AchievementMgr.Instance.GetItemById(Config.DelAche[0]);
		if (achc.IsFinished)
			return false;

		return true;
    }
}
