/*
 * Opens the single-recharge container and checks the reward only while running, comparing every
 * configured recharge tier against the player's server-kept id list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameConfig;

public class ActivityRecharge : Activity
{ 
    public ActivityRecharge(int id) : base(id)
    {}
    public override void Opera() {
		SingleRechargeContainer c = SingleRechargeContainer.Instance;
		c.Init(mId);
    }

    public override bool HasReward()
    {
        int s = CheckTime(GApplication.ServerTime);
        if (s != 0) return false;


        List<SingleRechargeData> sList = new List<SingleRechargeData>();
        foreach (System.Collections.DictionaryEntry tmp in Prop.propSingleRecharge)
        {
            sList.Add((SingleRechargeData)tmp.Value);
        }
        bool IsOK = false;

        //服务器维护的可领取红点列表
        List<int> AchieveIds = PlayerData.SingleRechargeList;

        // A tier counts if the list holds its id or lacks its negated id. With tiers 1 and 2, [-1,
        // -2] gives false, while [-1] gives true because -2 is absent.
        foreach (SingleRechargeData item in sList)
        {
            if (item == null) continue;

            if (AchieveIds.Contains(item.Id))
            {
                IsOK = true;
                break;
            }
            if (!AchieveIds.Contains(-item.Id))
            {
                IsOK = true;
                break;
            }

        }
        return IsOK;
    }



}
