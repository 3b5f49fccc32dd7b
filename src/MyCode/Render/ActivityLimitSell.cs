/*
 * Opera shows a loading indicator, requests limit-sell info from the server, then initializes the
 * container. HasReward holds while running and the first DelAche achievement is unfinished.
 */
using UnityEngine;
using GameConfig;

public class ActivityLimitSell : Activity
{ 
	public ActivityLimitSell(int id) : base(id) {
	}
	public override void Opera() {
		Loading.Begin(0.4f, null);
        //向服务器要出售装备以及其他信息，再进入
		Server.Send(NetProtocol.Server.limitSellInfo());
		LimitSellActivityContainer c = LimitSellActivityContainer.Instance;
		c.Init(mId);
	}
	public override bool HasReward() {
		int s = CheckTime(GApplication.ServerTime);
		if (s != 0) return false;

        Achievement achc = AchievementMgr.Instance.GetItemById(Config.DelAche[0]);
        //已经购买
        if (achc.IsFinished)
            return false;

		return true;
	}
}
