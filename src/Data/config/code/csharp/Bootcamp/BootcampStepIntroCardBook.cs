/*
 * Introduces the card book screen once a CardSetMain exists. Execute shows its intro panel, hides
 * the step target and runs a coroutine. The coroutine pops a bubble with text 12126 over the
 * ShowAll checkbox, then 0.5s later one with text 12127 over the filter toggle, and shows the
 * target again 0.5s after that.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepIntroCardBook : BootcampStep {
    public BootcampStepIntroCardBook(int id)
        : base(id) {

    }

    public override void ShowHint() {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var card = Object.FindObjectOfType<CardSetMain>();
            if (card == null) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        var card = Object.FindObjectOfType<CardSetMain>();
        if (card == null) {
            return;
        }
        var introPanel = card.GetComponent<UIIntroducePanel>();
        introPanel.Show(9);

        base.Execute();
        mTarget.gameObject.SetActive(false);
        card.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute() {
        // No initial wait: StartCoroutine runs this part at once, so the first bubble appears
        // during Execute.
        var btnShowAll = GameObject.Find("CardSetPanel/CheckBox/ShowAll").GetComponent<UIButton>();
        var msgId = 12126;
        var pivot = UIWidget.Pivot.BottomRight;
        var bubble = BubbleHint.Create(btnShowAll.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        var pos = widget.transform.localPosition;
        pos.y += 20;
        widget.transform.localPosition = pos;
        yield return new WaitForSeconds(0.5f);

        var toggleFilter = GameObject.Find("CardSetPanel/ToggleFilter").GetComponent<UIWidget>();
        var height = toggleFilter.height;
        msgId = 12127;
        pivot = UIWidget.Pivot.BottomLeft;
        bubble = BubbleHint.Create(toggleFilter, GameConfig.Prop.GetText(msgId), pivot);
        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        pos = widget.transform.localPosition;
        // Moves the bubble down by half the toggle height minus 50: height 300 lowers it by 100,
        // and height 80 raises it by 10.
        pos.y -= (height * 0.5f - 50);
        widget.transform.localPosition = pos;
        yield return new WaitForSeconds(0.5f);

        mTarget.gameObject.SetActive(true);
    }
}
