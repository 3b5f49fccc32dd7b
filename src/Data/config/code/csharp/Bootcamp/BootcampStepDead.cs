/*
 * Handles a GUIDEDEAD battle step. CheckCondition waits for that battle step and records its side
 * in isActive. Execute shows the battle intro panel, hides the step target and starts a coroutine.
 * The coroutine waits for that side's hero, pops a hint bubble on the hero's RootObject child,
 * then shows the target again. CheckCondition must succeed before Execute so that isActive is set.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepDead : BootcampStep {
    private bool isActive;

    public BootcampStepDead(int id)
        : base(id) {

    }

    /// <summary>
    /// Left empty; this step's hint is the bubble created in OnExecute.
    /// </summary>
    public override void ShowHint() {

    }

    public override bool CheckCondition() {
        var battle = Battle.Instance;
        var step = battle.GetCurrentStep();
        if (step == null || step.step != BattleStep.Step.GUIDEDEAD) {
            return false;
        }
        isActive = step.isActive;
        return true;
    }

    public override void Execute() {
        // Steps that saved progress has already passed are skipped.
        if (PlayerData.BootcampStep > mId) {
            return;
        }
        var battle = Battle.Instance.battle2D;
        var introPanel = battle.GetComponent<UIIntroducePanel>();
        introPanel.Show(7.5f);

        base.Execute();
        mTarget.gameObject.SetActive(false);
        battle.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute() {
        var battleField = Battle.Instance.battleField;
        BattleHero hero = null;
        // Polls once per frame and keeps waiting for as long as the battlefield has no hero for
        // that side.
        do {
            yield return null;
            hero = battleField.GetHero(isActive);
        } while (hero == null);
        yield return new WaitForSeconds(0.5f);
        var path = "RootObject";
        var pivot = isActive ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.TopRight;
        var target = hero.transform.FindChild(path);
        if (target != null) {
            var bubble = BubbleHint.Create(target, Config.Execute.Hint, pivot);
            var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);

            var pos = bubble.Main.localPosition;
            var oldY = pos.y;
            // Example: an oldY of 10 becomes 60 for the active side and -40 otherwise.
            var valY = isActive ? 50 : -50;
            pos.y = oldY + valY;
            bubble.Main.localPosition = pos;

            NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
            yield return new WaitForSeconds(0.5f);
        }
        // Runs even when RootObject is not found, so the target is restored in either case.
        mTarget.gameObject.SetActive(true);
    }
}
