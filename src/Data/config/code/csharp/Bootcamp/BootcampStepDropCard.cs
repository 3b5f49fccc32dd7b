/*
 * Points at the discard sprite during a GUIDEDELCARD battle step. Execute picks the own or
 * opponent drop sprite from the step's side, shows the intro panel and hides the step target. It
 * then starts a coroutine on the battlefield that pops a hint bubble beside the sprite and shows
 * the target again.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepDropCard : BootcampStep {
    public BootcampStepDropCard(int id)
        : base(id) {

    }

    public override void ShowHint() {

    }

    public override bool CheckCondition() {
        if (base.CheckCondition()) {
            // Fails once saved progress has passed this step's id, so the step is not replayed.
            if (PlayerData.BootcampStep > mId) {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute() {
        var battle = Battle.Instance;
        var step = battle.GetCurrentStep();
        // Unless the current battle step is GUIDEDELCARD, nothing happens and base.Execute() is
        // not called.
        if (step == null || step.step != BattleStep.Step.GUIDEDELCARD) {
            return;
        }
        var isActive = step.isActive;
        var ui = battle.battle3D;

        var battle2D = battle.battle2D;

        var spriteDropCard = ui.SpriteOwnDrop;
        if (!isActive) {
            spriteDropCard = ui.SpriteOppDrop;
        }

        var introPanel = battle2D.GetComponent<UIIntroducePanel>();
        introPanel.Show(6);

        base.Execute();

        mTarget.gameObject.SetActive(false);
        var battleField = battle.battleField as BattleField;
        battleField.StartCoroutine(OnExecute(spriteDropCard));
    }

    private IEnumerator OnExecute(UISprite spriteDropCard) {
        yield return new WaitForSeconds(0.5f);
        var bubbleHint = BubbleHint.Create(spriteDropCard, Config.Execute.Hint, UIWidget.Pivot.BottomLeft);
        var pos = bubbleHint.Main.localPosition;
        // Nudges the bubble 20 units right of where BubbleHint placed it.
        pos.x += 20;
        bubbleHint.Main.localPosition = pos;
        var widget = NGUITools.AddMissingComponent<UIWidget>(bubbleHint.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        yield return new WaitForSeconds(0.5f);
        // The target reappears 1s after Execute, once the bubble has had its 0.5s to pop up.
        mTarget.gameObject.SetActive(true);
    }
}
