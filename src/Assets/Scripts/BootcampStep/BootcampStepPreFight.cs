/*
 * A battle step tied to the GUIDEPREFIGHT battle step. CheckCondition holds only while that is the
 * current battle step, and copies that step's isActive flag into a field. The flag later picks
 * which hero the bubble points at and where the bubble sits. Execute shows the introduce panel on
 * battle2D, hides mTarget and starts a coroutine that waits for that hero, shows one bubble from
 * Config.Execute.Hint and restores mTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BootcampStepPreFight : BootcampStep
{
    /// <summary>
    /// Written only by CheckCondition, so that must run before Execute for OnExecute to see the
    /// current side.
    /// </summary>
    private bool isActive;
    public BootcampStepPreFight(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {

    }

    public override bool CheckCondition()
    {
        // Base conditions are not consulted in this override.
        Battle battle = Battle.Instance;
        BattleStep battleStep = battle.GetCurrentStep();

        if (battleStep == null || battleStep.step != BattleStep.Step.GUIDEPREFIGHT)
        {
            return false;
        }

        isActive = battleStep.isActive;

        return true;
    }

    public override void Execute()
    {
        // Does nothing once saved progress has passed this step's id.
        if (PlayerData.BootcampStep > mId)
        {
            return;
        }

        BattleMain battle = Battle.Instance.battle2D;

        UIIntroducePanel introducePanel = battle.GetComponent<UIIntroducePanel>();
        introducePanel.Show(7.5f);


        base.Execute();

        mTarget.gameObject.SetActive(false);

        battle.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute()
    {
        BattleField field = Battle.Instance.battleField;
        BattleHero hero = null;

        // Polls once per frame, with no time limit, until GetHero returns a hero.
        do
        {
            yield return null;
            hero = field.GetHero(isActive);

        } while (hero == null);

        yield return new WaitForSeconds(0.5f);

        string path = "RootObject";
        UIWidget.Pivot pivot = isActive ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.TopRight;
        Transform target = hero.transform.FindChild(path);

        // If the hero has no RootObject child, no bubble is shown and mTarget is restored at once.
        if (target != null)
        {
            BubbleHint bubble = BubbleHint.Create(target, Config.Execute.Hint, pivot);

            UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
            Vector3 pos = bubble.Main.transform.localPosition;
            float posValueY = pos.y;
            // Active side: BottomLeft pivot, moved 50 up. Other side: TopRight pivot, moved 50
            // down.
            float deltaY = isActive ? 50 : -50;
            pos.y = posValueY + deltaY;
            bubble.Main.localPosition = pos;
            NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

            yield return new WaitForSeconds(0.5f);
        }

        mTarget.gameObject.SetActive(true);
    }
}
