/*
 * Becomes available once a MainContainer exists. Execute shows that container's intro panel and
 * then hands off to the base step. ShowHint pops a bubble with text 12122, pivoted bottom-right,
 * over the object tagged BtnEnterContest.
 */
using UnityEngine;

public class BootcampStepEnterContest : BootcampStep {
    public BootcampStepEnterContest(int id)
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
        // A missing container or intro panel returns before base.Execute() is called.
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
        var msg = GameConfig.Prop.GetText(12122);
        var tag = "BtnEnterContest";
        // Needs an object tagged BtnEnterContest that carries a UIWidget in the loaded scene.
        var entering = GameObject.FindGameObjectWithTag(tag);
        var bubble = BubbleHint.Create(entering.GetComponent<UIWidget>(), msg, UIWidget.Pivot.BottomRight);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
    }
}
