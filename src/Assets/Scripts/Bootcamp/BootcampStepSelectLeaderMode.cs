/*
 * Drives the step that points the player at the enter-leader-card button under a focus cover.
 * CheckCondition waits until a leader card exists at index 0. Execute wires the cover's callbacks
 * so the hint appears when the forward play ends and is removed when the reverse play starts, then
 * focuses on the first tagged button that has a 2D collider. Clicking that button plays the cover
 * in reverse, which runs HideHint and finally hides the cover.
 */
using System;

using UnityEngine;

public class BootcampStepSelectLeaderMode : BootcampStep
{
    public BootcampStepSelectLeaderMode(int id)
        : base(id)
    {
    }

    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            var card = LeaderCardMgr.Instance.GetCardByIndex(0);
            if(card == null)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        base.Execute();
        if (!Executed)
        {
            var main = UnityEngine.Object.FindObjectOfType<MainContainer>();
            if (main == null)
            {
                return;
            }

            var mask = UIFocusCoverContainer.Instance;
            mask.onFinishPlayForward = ShowEnterLeaderCardHint;
            mask.onStartPlayReverse = HideHint;
            mask.onFinishPlayReverse = mask.Hide;
            mask.SetSkipVisible(!NoSkip);

            var enterLeaderCard = "BtnEnterLeaderCard";
            // Only tagged objects with a Collider2D in their children qualify; the first match
            // supplies the UIWidget that is focused and listened to.
            foreach (var go in NGUIHelper.GetGameObjectsByTag(enterLeaderCard, null))
            {
                if (go.GetComponentInChildren<Collider2D>() != null)
                {
                    mTarget = go.GetComponentInChildren<UIWidget>();
                    break;
                }
            }
            mask.FocusOn(mTarget);
            mask.SetToSource();
            mask.Play(true);
            UIEventListener.Get(mTarget.gameObject).onClick += OnClickEnterLeaderCard;
        }
    }

    void ShowEnterLeaderCardHint()
    {
        var bStep = BootcampStepMgr.Instance.FindParent(this, false);
        // The hint text comes from the parent step found through BootcampStepMgr, and the returned
        // ids are kept in mArrowHintId and mFingerPointId.
        mArrowHintId = ArrowHint.Create(mTarget, bStep.Config.Execute.Hint);
        mFingerPointId = FingerPoint.Create(mTarget);
    }

    void OnClickEnterLeaderCard(GameObject go)
    {
        var container = (UIFocusCoverContainer)UnityEngine.Object.FindObjectOfType(typeof(UIFocusCoverContainer));
        if(container != null)
        {
            container.Play(false);
        }
    }
};
