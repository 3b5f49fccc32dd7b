/*
 * A tutorial step for the deck detail screen. Execute proceeds only when a CardSetDetailPanel is
 * open and its deck passes a check chosen by Config.Value. It then shows the introduce panel,
 * hides mTarget and points one bubble from Config.Execute.Hint at the object tagged
 * BtnOpenBattleRulePanel. CheckCondition is not overridden here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BootcampStepIntroRule : BootcampStep
{
    public BootcampStepIntroRule(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {
    }

    /*
    * 目标达成要满足
    * 1.进入对战编队场景
    * 2.打开了卡组详情面板
    */
    public override void Execute()
    {
        CardSetDetailPanel cardSetDetailPanel = GameObject.FindObjectOfType<CardSetDetailPanel>();

        if (cardSetDetailPanel == null)
        {
            return;
        }

        CardSet cardSet = cardSetDetailPanel.GetCardSet();

        // A positive Config.Value requires a fully valid deck; zero or less only requires that the
        // deck is not short of cost.
        bool flag = Config.Value > 0 ? cardSet.IsValid() : !cardSet.IsCostLack();

        if (!flag)
        {
            return;
        }


        CardSetMain cardSetMain = GameObject.FindObjectOfType<CardSetMain>();

        UIIntroducePanel introducePanel = cardSetMain.GetComponent<UIIntroducePanel>();
        introducePanel.Show(7.5f);


        base.Execute();

        mTarget.gameObject.SetActive(false);

        cardSetMain.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute()
    {
        yield return new WaitForSeconds(0.5f);

        // Only an active object with this tag is found.
        UIWidget target = GameObject.FindGameObjectWithTag("BtnOpenBattleRulePanel").GetComponent<UIWidget>();
        UIWidget.Pivot pivot = UIWidget.Pivot.BottomRight;

        BubbleHint bubble = BubbleHint.Create(target, Config.Execute.Hint, pivot);

        UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        // The position is copied, raised 20 units and written back, because localPosition is a
        // struct property.
        Vector3 pos = widget.transform.localPosition;
        pos.y += 20;
        widget.transform.localPosition = pos;
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        // mTarget returns one second after the coroutine starts.
        mTarget.gameObject.SetActive(true);
    }
}
