/*
 * Opera shows the info panel, whose commit button is enabled only while running.
 */
using UnityEngine;
using GameConfig;

public class ActivityBuyGoodsNew : Activity
{
	public ActivityBuyGoodsNew(int id) : base(id) {
	}
	public override void Opera() {
		ActivityInfoShowContainer c = ActivityInfoShowContainer.Instance;
        c.Init(mId);
        c.SetCommitFunc(OnCommit, Localization.Get("Label_425"), IsRunning());
	}

    private void OnCommit()
    {
        // Commit presses the tagged mystery-shop button after setting shopType to 5, and does
        // nothing when no such button exists. HasReward is true exactly while running.
        GameObject targetBtn = GameObject.FindGameObjectWithTag("BtnEnterShopMystery");
        if (targetBtn == null)
        {
            return;
        }
		ShopMain.shopType = 5;
        targetBtn.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    public override bool HasReward() {
		int s = CheckTime(GApplication.ServerTime);
		if (s != 0) return false;
        return true;
	}
}
