/*
 * Becomes available once a MainContainer exists. Execute shows the container's intro panel before
 * handing off to the base step. ShowHint pops a bubble with the configured hint text, pivoted
 * bottom-left, over the object tagged BtnEnterPVP.
 */
using UnityEngine;

public class BootcampStepEnterPVP : BootcampStep {
    public BootcampStepEnterPVP(int id)
        : base(id) {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var mainContainer = Object.FindObjectOfType<MainContainer>();
            if (mainContainer == null) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        var mainContainer = Object.FindObjectOfType<MainContainer>();
        // Returns before base.Execute() when the container or its intro panel is missing.
        if (mainContainer == null) {
            return;
        }
        var introPanel = mainContainer.GetComponent<UIIntroducePanel>();
        if (introPanel == null) {
            return;
        }
        introPanel.Show(0);

        base.Execute();
    }

    public override void ShowHint() {
        var msg = Config.Execute.Hint;
        var tag = "BtnEnterPVP";
        // Needs an object tagged BtnEnterPVP with a UIWidget in the loaded scene.
        var entering = GameObject.FindGameObjectWithTag(tag);
        var bubble = BubbleHint.Create(entering.GetComponent<UIWidget>(), msg, UIWidget.Pivot.BottomLeft);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
    }
}
