/*
 * Introduces the card recast switch once a CardRecastController exists with its BtnSwitch active.
 * Execute checks this again, shows the CardSetMain intro panel and hides the step target. It then
 * runs a coroutine on CardSetMain that pops a bubble with text 12128 over BtnSwitch after 0.5s and
 * shows the target 0.5s later.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepIntroCardRecast : BootcampStep {
    public BootcampStepIntroCardRecast(int id)
        : base(id) {

    }

    public override void ShowHint() {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var recast = Object.FindObjectOfType<CardRecastController>();
            if (recast == null) {
                return false;
            }
            if (!NGUITools.GetActive(recast.BtnSwitch)) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        var recast = Object.FindObjectOfType<CardRecastController>();
        if (recast == null) {
            return;
        }
        if (!NGUITools.GetActive(recast.BtnSwitch)) {
            return;
        }
        // The intro panel and coroutine belong to CardSetMain rather than the recast controller;
        // without a CardSetMain the step is not executed.
        var card = Object.FindObjectOfType<CardSetMain>();
        if (card == null) {
            return;
        }
        var introPanel = card.GetComponent<UIIntroducePanel>();
        introPanel.Show(7.5f);

        base.Execute();

        mTarget.gameObject.SetActive(false);
        card.StartCoroutine(OnExecute(recast));
    }

    /// <summary>
    /// Takes the controller found in Execute instead of searching for it again.
    /// </summary>
    private IEnumerator OnExecute(CardRecastController controller) {
        yield return new WaitForSeconds(0.5f);
        var btnSwitch = controller.BtnSwitch;
        var msgId = 12128;
        var pivot = UIWidget.Pivot.BottomRight;
        var bubble = BubbleHint.Create(btnSwitch.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        yield return new WaitForSeconds(0.5f);
        mTarget.gameObject.SetActive(true);
    }
}
