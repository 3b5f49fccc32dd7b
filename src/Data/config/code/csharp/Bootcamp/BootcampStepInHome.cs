/*
 * When the base call leaves the step unexecuted and a MainContainer is in the scene, the step
 * finishes at once; otherwise nothing more happens.
 */
using UnityEngine;

public class BootcampStepInHome : BootcampStep {
    public BootcampStepInHome(int id)
        : base(id) {

    }

    public override void Execute() {
        base.Execute();
        if (!mExecuted) {
            var main = Object.FindObjectOfType<MainContainer>();
            if (main == null) {
                return;
            }
            Finish();
        }
    }
}
