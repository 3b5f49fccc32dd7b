/*
 * Leads the player back through the return button when the base call leaves the step unexecuted.
 * The focus cover closes on the UIButtonReturn widget and shows a finger pointer once it has
 * animated in. A click plays the cover back, which hides the hint and then the cover. WaitScript
 * reports true whenever a MainContainer is present.
 */
using UnityEngine;

public class BootcampStepEnterPVE : BootcampStep {
    public BootcampStepEnterPVE(int id)
        : base(id) {

    }

    public override void Execute() {
        base.Execute();
        // Runs only if base.Execute() did not mark the step executed.
        if (!mExecuted) {
            var uiRet = Object.FindObjectOfType<UIButtonReturn>();
            if (uiRet == null) {
                return;
            }
            var focusCovered = UIFocusCoverContainer.Instance;
            focusCovered.onFinishPlayForward = ShowEnterHomeHint;
            focusCovered.onStartPlayReverse = HideHint;
            focusCovered.onFinishPlayReverse = focusCovered.Hide;
            focusCovered.SetSkipVisible(!NoSkip);
            // mTarget is replaced with the return button's widget before the cover focuses on it.
            mTarget = uiRet.GetComponent<UIWidget>();
            focusCovered.FocusOn(mTarget);
            focusCovered.SetToSource();
            focusCovered.Play(true);

            // Uses += so other click handlers on the button stay attached.
            UIEventListener.Get(mTarget.gameObject).onClick += OnClickEnterHome;
        }
    }

    private void ShowEnterHomeHint() {
        mFingerPointId = FingerPoint.Create(mTarget);
    }

    private void OnClickEnterHome(GameObject go) {
        var focusCover = Object.FindObjectOfType<UIFocusCoverContainer>();
        if (focusCover != null) {
            focusCover.Play(false);
        }
    }

    public override bool WaitScript {
        get {
            var main = Object.FindObjectOfType<MainContainer>();
            if (main != null) {
                return true;
            }
            return base.WaitScript;
        }
    }
}
