/*
 * Opera shows the info panel with an always-enabled button that clicks BtnEnterContest. HasReward
 * uses server hours 19 and 20 only, ignoring the configured start and stop times.
 */
using System;
using UnityEngine;

public class ActivityContest : Activity
{
	public ActivityContest(int id) : base(id) {
	}
    public override void Opera() {
		ActivityInfoShowContainer c = ActivityInfoShowContainer.Instance;
        c.Init(mId);
		c.SetCommitFunc(OnCommit, GameConfig.Prop.GetText(10024), true);
	}

    void OnCommit() {
        GameObject targetBtn = GameObject.FindGameObjectWithTag("BtnEnterContest");
        if (targetBtn == null)
        {
            return;
        }
        targetBtn.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

	public override bool HasReward() {
		DateTime d = GApplication.ServerDateTime;

		// 19~21
		if (d.Hour >= 19 && d.Hour < 21) {
			return true;
		}

		return false;
    }
}
