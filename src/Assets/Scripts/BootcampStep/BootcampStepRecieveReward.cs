/*
 * On top of the base conditions, this step also requires that the player has not signed in today,
 * as reported by PlayerData.IsTodaySigned.
 */
using UnityEngine;

/// <summary>
/// 新手每日登陆教学
/// </summary>
public class BootcampStepRecieveReward : BootcampStep
{
    public BootcampStepRecieveReward(int id) : base(id) { }

    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            if (PlayerData.IsTodaySigned())
            {
                return false;
            }
            return true;
        }
        return false;
    }
}
