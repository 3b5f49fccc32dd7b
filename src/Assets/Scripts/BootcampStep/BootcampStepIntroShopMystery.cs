/*
 * A tutorial step for the mystery shop. It is reached while a ShopMain exists and the static
 * ShopMain.shopType is 1. Execute also needs goods at index 1 before it shows the introduce panel
 * for 13.5 seconds and hides mTarget. OnExecute then anchors three bubbles half a second apart:
 * one to that goods item, one to the OwnCoin display and one to the object at path
 * Mystery/DelayPanel/Delay. Finally it re-shows mTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BootcampStepIntroShopMystery : BootcampStep
{
    public BootcampStepIntroShopMystery(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {
       
    }

    /*
    * 目标达成要满足
    * 1.进入商店场景
    * 2.向右滑动选到神秘商店
    */
    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            ShopMain shopMain = GameObject.FindObjectOfType<ShopMain>();

            // shopType is read as a static field, not from the instance just found.
            if (shopMain == null
                || ShopMain.shopType != 1
                )
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        ShopMain shopMain = GameObject.FindObjectOfType<ShopMain>();

        if (shopMain == null
            || ShopMain.shopType != 1
            )
        {
            return;
        }

        // 神秘商店的第0格应该是留出来的，剧本杀的商品应该都是从1开始的
        GoodsBase goods = shopMain.GetGoodsByIndex(1);

        // Without goods at index 1, Execute returns before base.Execute.
        if (goods == null)
        {
            return;
        }

        UIIntroducePanel introducePanel = shopMain.GetComponent<UIIntroducePanel>();
        introducePanel.Show(13.5f);


        base.Execute();

        mTarget.gameObject.SetActive(false);

        shopMain.StartCoroutine(OnExecute());
    }

    private IEnumerator OnExecute()
    {
        // ShopMain and the goods are looked up again rather than passed in. Unlike the normal-shop
        // step there is no initial wait, so the first bubble appears at once.
        ShopMain shopMain = GameObject.FindObjectOfType<ShopMain>();

        GoodsBase goods = shopMain.GetGoodsByIndex(1);

        int msgId = 12004;
        UIWidget.Pivot pivot = UIWidget.Pivot.BottomRight;

        BubbleHint bubble = BubbleHint.Create(goods.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);

        UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        OwnCoin ownCoin = GameObject.FindObjectOfType<OwnCoin>();

        msgId = 12005;
        pivot = UIWidget.Pivot.BottomLeft;

        bubble = BubbleHint.Create(ownCoin.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        // GameObject.Find with a path only matches active objects along that hierarchy.
        GameObject go = GameObject.Find("Mystery/DelayPanel/Delay");

        msgId = 12006;
        pivot = UIWidget.Pivot.BottomRight;

        bubble = BubbleHint.Create(go.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        // Only this bubble is raised, by 30 units.
        Vector3 pos = widget.transform.localPosition;
        pos.y += 30;
        widget.transform.localPosition = pos;

        yield return new WaitForSeconds(0.5f);

        // Reached 1.5 seconds after the coroutine starts.
        mTarget.gameObject.SetActive(true);
       
    }
}
