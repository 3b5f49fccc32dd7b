/*
 * Turns off every UIDragScrollViewX under FoundTarget once the step has executed and turns them
 * back on in OnFinish, so scroll dragging is blocked only while this step is in progress.
 */
using UnityEngine;

public class BootcampStepBuyGoods : BootcampStep {
    public BootcampStepBuyGoods(int id)
        : base(id) {

    }

    public override void Execute() {
        base.Execute();
        // Runs only when the base call has left the step marked executed; otherwise the scroll
        // views are not touched.
        if (Executed) {
            GameObject target = FoundTarget;
            UIDragScrollViewX[] scrollViewXList = target.GetComponentsInChildren<UIDragScrollViewX>();
            foreach (var item in scrollViewXList) {
                item.enabled = false;
            }
        }
    }

    public override void OnFinish() {
        // No Executed check here, so FoundTarget must be set by the time the step finishes.
        base.OnFinish();
        GameObject target = FoundTarget;
        UIDragScrollViewX[] scrollViewXList = target.GetComponentsInChildren<UIDragScrollViewX>();
        foreach (var item in scrollViewXList) {
            item.enabled = true;
        }
    }
}
