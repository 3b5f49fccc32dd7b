/*
 * Introduces the elite button in the PVE scene. Execute runs only when a PVEMain exists; it shows
 * its intro panel, hides the step target and starts a coroutine. The coroutine bubbles the
 * configured hint over buttonElite after 0.5s and shows the target again 0.5s later.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepIntroElite : BootcampStep {
    public BootcampStepIntroElite(int id)
        : base(id) {

    }

    public override void ShowHint() {

    }

    public override void Execute() {
        var pve = Object.FindObjectOfType<PVEMain>();
        if (pve == null) {
            return;
        }
        var introPanel = pve.GetComponent<UIIntroducePanel>();
        introPanel.Show(7.5f);

        base.Execute();
        mTarget.gameObject.SetActive(false);
        pve.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute() {
        yield return new WaitForSeconds(0.5f);
        // PVEMain is looked up again after the wait instead of being captured from Execute.
        var main = Object.FindObjectOfType<PVEMain>();
        var btnElite = main.buttonElite;
        var pivot = UIWidget.Pivot.BottomRight;
        var bubble = BubbleHint.Create(btnElite.GetComponent<UIWidget>(), Config.Execute.Hint, pivot);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        yield return new WaitForSeconds(0.5f);
        mTarget.gameObject.SetActive(true);
    }
}
