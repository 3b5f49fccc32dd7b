/*
 * Guides the player from the main screen into PVE. The step is ready when a PVEMain is loaded, or
 * when it is active and a MainContainer is present. Execute focuses the cover on the first
 * BtnEnterPVE object whose children have a 2D collider. It adds arrow and finger hints after the
 * cover animates in, and plays the cover out on click.
 */
using UnityEngine;

public class BootcampStepInPVE : BootcampStep {
    public BootcampStepInPVE(int id)
        : base(id) {

    }

    public override void OnSceneLoaded() {
        // While the step is unexecuted and a MainContainer is present, the base scene-load
        // handling is skipped.
        if (!mExecuted) {
            var main = Object.FindObjectOfType<MainContainer>();
            if (main != null) {
                return;
            }
        }
        base.OnSceneLoaded();
    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var main = Object.FindObjectOfType<MainContainer>();
            // A MainContainer counts only while mIsActive is set; a PVEMain counts regardless.
            if (mIsActive && main != null) {
                return true;
            }
            var playing = Object.FindObjectOfType<PVEMain>();
            if (playing != null) {
                return true;
            }
        }
        return false;
    }

    public override void Execute() {
        base.Execute();
        if (!mExecuted) {
            var main = Object.FindObjectOfType<MainContainer>();
            if (main == null) {
                return;
            }
            var focusCovered = UIFocusCoverContainer.Instance;
            focusCovered.onFinishPlayForward = ShowEnterPVEHint;
            focusCovered.onStartPlayReverse = HideHint;
            focusCovered.onFinishPlayReverse = focusCovered.Hide;
            focusCovered.SetSkipVisible(!NoSkip);
            var tag = "BtnEnterPVE";
            var entering = NGUIHelper.GetGameObjectsByTag(tag, null);
            foreach (var item in entering) {
                // Only the first tagged object with a collider in its children supplies the focus
                // widget; if none has one, mTarget keeps its earlier value.
                if (item.GetComponentInChildren<Collider2D>() != null) {
                    mTarget = item.GetComponentInChildren<UIWidget>();
                    break;
                }
            }
            focusCovered.FocusOn(mTarget);
            focusCovered.SetToSource();
            focusCovered.Play(true);

            // Uses += so existing click handlers on the button stay attached.
            UIEventListener.Get(mTarget.gameObject).onClick += OnClickEnterPVE;
        }
    }

    private void ShowEnterPVEHint() {
        mArrowHintId = ArrowHint.Create(mTarget, GameConfig.Prop.GetText(12119));
        mFingerPointId = FingerPoint.Create(mTarget);
    }

    private void OnClickEnterPVE(GameObject go) {
        var focusCover = Object.FindObjectOfType<UIFocusCoverContainer>();
        if (focusCover != null) {
            focusCover.Play(false);
        }
    }
}
