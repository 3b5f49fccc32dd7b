/*
 * Introduces the deck cost label while a CardSetDetailPanel is open. Config.Value chooses the rule
 * for the card set: above zero the set must be valid, otherwise it must not lack cost. Execute
 * repeats that check, shows the CardSetMain intro panel and hides the step target. It then runs a
 * coroutine that pops the configured hint over the object tagged CardSetLabelCost.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepIntroCardSetCost : BootcampStep {
    public BootcampStepIntroCardSetCost(int id)
        : base(id) {

    }

    public override void ShowHint() {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            var deck = Object.FindObjectOfType<CardSetDetailPanel>();
            if (deck == null) {
                return false;
            }
            var cardSet = deck.GetCardSet();
            // For example, Config.Value 1 uses IsValid(), while 0 or a negative value uses
            // !IsCostLack().
            var cast = Config.Value > 0 ? cardSet.IsValid() : !cardSet.IsCostLack();
            if (!cast) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        var deck = Object.FindObjectOfType<CardSetDetailPanel>();
        if (deck == null) {
            return;
        }
        var cardSet = deck.GetCardSet();
        // The same rule as CheckCondition; a failed check returns before base.Execute().
        var cast = Config.Value > 0 ? cardSet.IsValid() : !cardSet.IsCostLack();
        if (!cast) {
            return;
        }
        var card = Object.FindObjectOfType<CardSetMain>();
        var introPanel = card.GetComponent<UIIntroducePanel>();
        introPanel.Show(7.5f);

        base.Execute();

        mTarget.gameObject.SetActive(false);
        card.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute() {
        yield return new WaitForSeconds(0.5f);
        var target = GameObject.FindGameObjectWithTag("CardSetLabelCost").GetComponent<UIWidget>();
        var pivot = UIWidget.Pivot.BottomRight;
        var bubble = BubbleHint.Create(target, Config.Execute.Hint, pivot);
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        var pos = widget.transform.localPosition;
        // Raises the bubble 20 from its BubbleHint placement before PopupScale is added.
        pos.y += 20;
        widget.transform.localPosition = pos;
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        yield return new WaitForSeconds(0.5f);
        mTarget.gameObject.SetActive(true);
    }
}
