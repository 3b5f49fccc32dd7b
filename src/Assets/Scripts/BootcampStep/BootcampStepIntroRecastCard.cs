/*
 * A tutorial step for the card recast screen. It counts as reached once a CardRecastController
 * exists and an object tagged RecastPanel is present. When executed it shows the introduce panel
 * for 7.5 seconds, hides mTarget, and pops up a chain of bubble hints half a second apart. Execute
 * repeats its own scene lookups and returns before base.Execute if any of them fails. The bubble
 * coroutine runs on the CardSetMain component, and mTarget is shown again only after the last
 * bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BootcampStepIntroRecastCard : BootcampStep
{
    public BootcampStepIntroRecastCard(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {
    }

    /*
     * 目标达成要满足
    * 1.打开卡片分解界面
    * 2.打开卡片合成界面
    */
    public override bool CheckCondition()
    {
        // Base conditions are checked first; the scene lookups only run when those pass.
        if (base.CheckCondition())
        {
            CardRecastController controller = GameObject.FindObjectOfType<CardRecastController>();

            if (controller == null)
            {
                return false;
            }

            string tag = "RecastPanel";
            // Only active objects are found by tag, so a hidden recast panel fails this check.
            if (GameObject.FindGameObjectWithTag(tag) == null)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        CardRecastContainer container = GameObject.FindObjectOfType<CardRecastContainer>();

        if (container == null)
        {
            return;
        }

        CardSetMain main = GameObject.FindObjectOfType<CardSetMain>();

        if (main == null)
        {
            return;
        }

        string tag = "RecastPanel";
        if (GameObject.FindGameObjectWithTag(tag) == null)
        {
            return;
        }

        UIIntroducePanel introducePanel = main.GetComponent<UIIntroducePanel>();
        introducePanel.Show(7.5f);

        base.Execute();

        // Hidden after base.Execute so the target stays out of view until every bubble has
        // appeared.
        mTarget.gameObject.SetActive(false);

        // The coroutine is hosted on CardSetMain, so the sequence stops if that object is
        // destroyed or deactivated.
        main.StartCoroutine(OnExecute(container));
    }

    private IEnumerator OnExecute(CardRecastContainer container)
    {
        yield return new WaitForSeconds(0.5f);

        // The centered shortcut may be null; then only the three controller bubbles are shown.
        UIShortcutRecastCard shortcut = container.GetCenteredShortcut();

        UIWidget.Pivot pivot;
        UIWidget target;
        BubbleHint bubble;
        UIWidget widget;

        if (shortcut != null)
        {
            pivot = UIWidget.Pivot.BottomRight;
            target = shortcut.LabelNum;

            bubble = BubbleHint.Create(target, GameConfig.Prop.GetText(12132), pivot);

            // Each bubble gets a UIWidget on its Main object if it has none, is nudged 20 units up
            // from its anchored spot, and gets a PopupScale component.
            widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
            widget.transform.localPosition += new Vector3(0, 20, 0);
            NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

            yield return new WaitForSeconds(0.5f);
        }

        CardRecastController controller = container.Controller;

        pivot = UIWidget.Pivot.BottomRight;
        target = controller.LabelCompose;

        bubble = BubbleHint.Create(target, GameConfig.Prop.GetText(12133), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        widget.transform.localPosition += new Vector3(0, 20, 0);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        pivot = UIWidget.Pivot.TopRight;
        target = controller.LabelDecompose;

        bubble = BubbleHint.Create(target, GameConfig.Prop.GetText(12134), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        // This bubble is anchored TopRight, so it is nudged 10 down instead of up.
        widget.transform.localPosition += new Vector3(0, -10, 0);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        pivot = UIWidget.Pivot.BottomLeft;
        target = controller.PriceDecompose;

        bubble = BubbleHint.Create(target, GameConfig.Prop.GetText(12135), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        // The BottomLeft-pivot bubble is moved 10 right and 20 up.
        widget.transform.localPosition += new Vector3(10, 20, 0);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        // Reached 2.5 seconds after start when the shortcut exists (0.5 + 0.5 + 3 × 0.5), and 2
        // seconds otherwise.
        mTarget.gameObject.SetActive(true);
    }

   
}
