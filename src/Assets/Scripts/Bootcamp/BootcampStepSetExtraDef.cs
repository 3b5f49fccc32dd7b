/*
 * Runs a battle tutorial step that points at the defense node of the current side's hero.
 * CheckCondition and Execute both skip the step once the player's saved bootcamp step has passed
 * this step's id. Otherwise Execute shows the intro panel, runs the base step, hides mTarget and
 * starts OnExecute on the battle's 2D object. The coroutine waits for the hero, shows a bubble
 * hint next to its defense node, then shows mTarget again.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepSetExtraDef : BootcampStep
{
    public BootcampStepSetExtraDef(int id)
        : base(id)
    {

    }

    /// <summary>
    /// 隐藏上一步的文字提示
    /// </summary>
    public override void ShowHint()
    {
    }

    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            if(PlayerData.BootcampStep > mId)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        if(PlayerData.BootcampStep > mId)
        {
            return;
        }

        var battleMain = Battle.Instance.battle2D;
        var intro = battleMain.GetComponent<UIIntroducePanel>();
        intro.Show(7.5f);

        base.Execute();
        mTarget.gameObject.SetActive(false);
        battleMain.StartCoroutine(OnExecute());
    }

    IEnumerator OnExecute()
    {
        var battle = Battle.Instance;
        var battleStep = battle.GetCurrentStep();
        // The side to look up is taken from the current battle step. The loop yields a frame
        // between lookups until the field holds that side's hero.
        var isActive = battleStep.isActive;

        var field = battle.battleField;
        BattleHero hero = null;
        do
        {
            yield return null;
            hero = field.GetHero(isActive);
        } while (hero == null);

        yield return new WaitForSeconds(0.5f);

        var path = "RootObject/Defense";
        var pivot = UIWidget.Pivot.TopRight;
        var target = hero.transform.FindChild(path);
        if (target != null)
        {
            var bubble = BubbleHint.Create(target, Config.Execute.Hint, pivot);
            var widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
            NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
            yield return new WaitForSeconds(0.5f);
        }

        // mTarget is shown again even when the defense node was not found.
        mTarget.gameObject.SetActive(true);
    }
}
