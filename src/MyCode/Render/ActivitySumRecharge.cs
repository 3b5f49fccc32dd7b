/*
 * Opens the general container. It has a reward while running if any Config.DelAche achievement,
 * read from a copied list, is unfinished.
 */
using System.Collections.Generic;
using UnityEngine;
using GameConfig;

public class ActivitySumRecharge : Activity
{
	public ActivitySumRecharge(int id) : base(id) {
	}
	public override void Opera() {
		GeneralActivityContainer c = GeneralActivityContainer.Instance;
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
}
