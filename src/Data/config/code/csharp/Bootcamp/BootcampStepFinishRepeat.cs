/*
 * Finishing this step also clears mIsActive after the base finish logic runs.
 */
using UnityEngine;

public class BootcampStepFinishRepeat : BootcampStep {
    public BootcampStepFinishRepeat(int id)
        : base(id) {

    }

    public override void OnFinish() {
        base.OnFinish();
        mIsActive = false;
    }
}
