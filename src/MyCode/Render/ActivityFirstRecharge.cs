/*
 * State depends only on achievement 1100: finished when that achievement is finished, and running
 * with a reward otherwise. IsReady always returns false.
 */
using UnityEngine;

public class ActivityFirstRecharge : Activity
{

    public ActivityFirstRecharge(int id) : base(id)
    {}
    public override void Opera() {
		FirstRechargeActivityContainer c = FirstRechargeActivityContainer.Instance;
        c.Init(mId);
    }
    //有任务已经完成
    public override bool IsFinished() {
		return AchievementMgr.Instance.HasFinishedById(1100);
	}
	//有任务完成，但没有领取
	public override bool HasReward() {
		return !AchievementMgr.Instance.HasFinishedById(1100);
    }

    public override bool IsReady() {
		return false;
	}
	public override bool IsRunning() {
		return !IsFinished();
	}
}
