/*
 * Introduces the battle tactics panel in the PVE scene. The step is ready when both a
 * BattleTacticsShowPanel and a PVEMain exist. Execute shows the PVE intro panel, hides the step
 * target and runs a coroutine on PVEMain. The coroutine pops two bubbles in turn, text 12201 at
 * OppArea and then 12202 at OwnArea, and shows the target again.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepIntroBattleTactics : BootcampStep {
    public BootcampStepIntroBattleTactics(int id)
        : base(id) {

    }

    /// <summary>
    /// Left empty; the hints are the bubbles shown by OnExecute.
    /// </summary>
    public override void ShowHint() {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var bt = Object.FindObjectOfType<BattleTacticsShowPanel>();
            if (bt == null) {
                return false;
            }
            var main = Object.FindObjectOfType<PVEMain>();
            if (main == null) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        var bt = Object.FindObjectOfType<BattleTacticsShowPanel>();
        // The conditions are checked again here, and a miss returns before base.Execute().
        if (bt == null) {
            return;
        }
        var main = Object.FindObjectOfType<PVEMain>();
        if (main == null) {
            return;
        }
        var introPanel = main.GetComponent<UIIntroducePanel>();
        introPanel.Show(10.5f);

        base.Execute();

        mTarget.gameObject.SetActive(false);
        main.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute() {
        yield return new WaitForSeconds(0.5f);
        var tactics = BattleTacticsShowPanel.Instance;
        var oppArea = tactics.transform.Find("MainContainer/Grid/OppArea").GetComponent<UIWidget>();
        var msgId = 12201;
        var pivot = UIWidget.Pivot.BottomRight;
        var bubble = BubbleHint.Create(oppArea, GameConfig.Prop.GetText(msgId), pivot);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        var pos = widget.transform.localPosition;
        // Both bubbles move 150 left; the first goes up 30 and the second up 20.
        pos.x -= 150;
        pos.y += 30;
        widget.transform.localPosition = pos;
        yield return new WaitForSeconds(0.5f);

        var ownArea = tactics.transform.Find("MainContainer/Grid/OwnArea").GetComponent<UIWidget>();
        msgId = 12202;
        pivot = UIWidget.Pivot.TopRight;
        bubble = BubbleHint.Create(ownArea, GameConfig.Prop.GetText(msgId), pivot);
        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        pos = widget.transform.localPosition;
        pos.x -= 150;
        pos.y += 20;
        widget.transform.localPosition = pos;
        yield return new WaitForSeconds(0.5f);
        // The target returns about 1.5s after Execute, after the initial wait and each bubble's
        // 0.5s pop-up.
        mTarget.gameObject.SetActive(true);
    }
}
