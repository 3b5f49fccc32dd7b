/*
 * Opera shows the info panel with an always-enabled button that clicks BtnEnterPVP. HasReward
 * covers server hours 12 and 13, ignoring the configured times.
 */
using System;
using UnityEngine;

public class ActivityMatch : Activity
{
	public ActivityMatch(int id) : base(id) {
	}
    public override void Opera() {
		ActivityInfoShowContainer c = ActivityInfoShowContainer.Instance;
        c.Init(mId);
		c.SetCommitFunc(OnCommit, GameConfig.Prop.GetText(10024), true);
	}

	void OnCommit() {
		GameObject targetBtn = GameObject.FindGameObjectWithTag("BtnEnterPVP");
        if (targetBtn == null)
        {
          return;
        }
        targetBtn.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
	
	public override bool HasReward() {
		DateTime d = GApplication.ServerDateTime;

		if (d.Hour >= 12 && d.Hour < 14) {
			return true;
		}
		return false;
	}
}
