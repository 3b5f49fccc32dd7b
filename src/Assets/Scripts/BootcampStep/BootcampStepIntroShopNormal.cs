/*
 * A tutorial step for the normal shop. It is reached while a ShopMain exists and ShopMain.shopType
 * is 0. Execute further requires the goods at index 0 to be the configured FreeGoodsNormalId item.
 * After showing the introduce panel for 13.5 seconds and hiding mTarget, OnExecute waits half a
 * second. It then bubbles the free goods, the OwnIngot display and the button tagged
 * BtnEnterShopMystery in turn, and finally shows mTarget again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BootcampStepIntroShopNormal : BootcampStep
{
    public BootcampStepIntroShopNormal(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {
       
    }

    /*
    * 目标达成要满足
    * 1.进入商店场景
    * 2.看到普通商店
    */
    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            ShopMain shopMain = GameObject.FindObjectOfType<ShopMain>();

            if (shopMain == null
                || ShopMain.shopType != 0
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
            || ShopMain.shopType != 0
            )
        {
            return;
        }

        GoodsBase goods = shopMain.GetGoodsByIndex(0);

        // If slot 0 is empty or holds anything other than the free goods, the step returns before
        // base.Execute.
        if (goods == null || goods.GoodsId != GameConfig.DefineValue.FreeGoodsNormalId)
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
        yield return new WaitForSeconds(0.5f);

        ShopMain shopMain = GameObject.FindObjectOfType<ShopMain>();

        GoodsBase goods = shopMain.GetGoodsByIndex(0);

        int msgId = 12001;
        UIWidget.Pivot pivot = UIWidget.Pivot.TopRight;

        BubbleHint bubble = BubbleHint.Create(goods.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);

        UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
        // The free-goods bubble is shifted 17 right and 58 up from its TopRight anchor.
        Vector3 pos = widget.transform.localPosition;
        pos.x += 17;
        pos.y += 58;
        widget.transform.localPosition = pos;

        yield return new WaitForSeconds(0.5f);

        // The ingot counter is used here, while the mystery-shop step points at OwnCoin.
        OwnIngot ownIngot = GameObject.FindObjectOfType<OwnIngot>();

        msgId = 12002;
        pivot = UIWidget.Pivot.BottomLeft;

        bubble = BubbleHint.Create(ownIngot.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        // Found by tag, so the button must be active.
        GameObject go = GameObject.FindGameObjectWithTag("BtnEnterShopMystery");

        msgId = 12003;
        pivot = UIWidget.Pivot.TopRight;

        bubble = BubbleHint.Create(go.GetComponent<UIWidget>(), GameConfig.Prop.GetText(msgId), pivot);

        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        // Reached two seconds after the coroutine starts, after four half-second waits.
        mTarget.gameObject.SetActive(true);
    }
}
