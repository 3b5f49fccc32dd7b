/*
 * Decides when the genius-upgrade tutorial step may start. It requires the leader-card data to be
 * loaded and the leader card screen to have the first card selected. The configured genius must
 * also be affordable and not yet learned.
 */
using System;

using UnityEngine;

public class BootcampStepUpgradeGenius : BootcampStep
{
    public BootcampStepUpgradeGenius(int id)
        : base(id)
    {
    }

    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            var mgr = LeaderCardMgr.Instance;
            if (!mgr.IsLoaded)
            {
                return false;
            }

            //if leaderCardContainer is not started, the index may be not 0
            var leaderCardContainer = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
            if (leaderCardContainer == null)
            {
                return false;
            }

            var card = LeaderCardMgr.Instance.GetCardByIndex(0);
            if(card.Id != leaderCardContainer.SelectCardId)
            {
                return false;
            }

            // valid starts false, so the |= leaves exactly the combined test. E.g. a cost of 3
            // with card points 5 and skill points 2 fails because the player's skill points are
            // below the cost.
            var valid = false;
            var propGenius = GameConfig.Prop.propGenius;
            var geniusId = Config.Execute.GeniusId;
            var geniusConfig = propGenius.Get(geniusId);
            var geniusList = card.GeniusData;
            valid |= (card.Point >= geniusConfig.Cost) && // genius point is enough
                        (!geniusList.Contains(geniusId) && // the genius is not learned yet
                        // Skill point is enough
                        !(PlayerData.SkillPoint < geniusConfig.Cost));

            if (!valid)
            {
                return false;
            }

            // The step also waits until the saved bootcamp progress reaches the step named in
            // Config.Cond.LastStep.
            if (PlayerData.BootcampStep < Config.Cond.LastStep)
            {
                return false;
            }

            return true;
        }
        return false;
    }
};
