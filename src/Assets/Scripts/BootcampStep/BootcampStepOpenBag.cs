/*
 * A bag-screen step, reached while a BagMain exists, that slides a finger from mTarget to the
 * bag's work place. It locks scrolling under the found target while the step runs: Execute
 * disables every UIDragScrollViewX under FoundTarget once the base marks the step executed, and
 * OnFinish re-enables them.
 */
using UnityEngine;

public class BootcampStepOpenBag : BootcampStep
{
    public BootcampStepOpenBag(int id)
        : base(id)
    {
    }

    /*
    * 条件达成需要满足
    * 1.进入背包界面
    */
    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            BagMain bagMain = GameObject.FindObjectOfType<BagMain>();

            if (bagMain == null)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void ShowHint()
    {
        base.ShowHint();

        BagMain bagMain = GameObject.FindObjectOfType<BagMain>();
        UIDragDropContainer workPlace = bagMain.workdPlace;

        // The slide ends at the nearest UIWidget on or above the work place's drag-drop container.
        mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top, workPlace.GetComponentInParent<UIWidget>());
    }

    public override void Execute()
    {
        // 锁定列表拖动
        base.Execute();

        // Lock only when base.Execute actually marked the step run, so a run that did nothing
        // leaves scrolling free.
        if (Executed)
        {
            GameObject target = FoundTarget;

            UIDragScrollViewX[] arr = target.GetComponentsInChildren<UIDragScrollViewX>();

            foreach (UIDragScrollViewX arr1 in arr)
            {
                arr1.enabled = false;
            }
        }
    }

    // 解锁列表拖动
    public override void OnFinish()
    {
        base.OnFinish();

        GameObject target = FoundTarget;

        UIDragScrollViewX[] arr = target.GetComponentsInChildren<UIDragScrollViewX>();

        foreach (UIDragScrollViewX arr1 in arr)
        {
            arr1.enabled = true;
        }
    }
}
