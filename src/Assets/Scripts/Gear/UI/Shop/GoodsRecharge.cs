/*
 * Fills one recharge offer card from the recharge config and forwards input to the enclosing
 * RechargeMain. Awake caches the labels, the discount badge, the One and Two layout holders and
 * the RechargeItem children. UpdateView shows or hides each item per config goods slot, picks a
 * layout and reparents the items into that layout's grids. A press on an item asks
 * RechargeMain.ShowDetail for its tip, and a click buys through RechargeMain.BuyGoods unless a tip
 * was just shown or the VIP title has not finished updating.
 */
using System;
using System.Collections.Generic;
using GearCore;
using NetProtocol;
using UnityEngine;
using Norvanex;
using BootCamp;

public class GoodsRecharge : GoodsBase
{
    protected UILabel labelPrice;
    private List<RechargeItem> RechargeItems;
    private UILabel labelPresent;
    public UILabel LabelPresent
    {
        get { return labelPresent; }
    }
    private GameObject objOneItem;
    private GameObject objTwoItem;

    private VipTitle _vipTitle;
    private UISprite spriteDiscount;

    protected override void Awake()
    {
        this._vipTitle = FindObjectOfType<VipTitle>();
        this.labelPrice = this.transform.FindChild("LabelPrice").GetComponent<UILabel>();
        // The order GetComponentsInChildren returns is the slot index used against
        // rechargeData.Goods, by ShowDetail and by GetItemWidget and GetMoneySprite.
        this.RechargeItems = new List<RechargeItem>(GetComponentsInChildren<RechargeItem>());
        this.labelPresent = this.transform.FindChild("Two/Label").GetComponent<UILabel>();
        this.spriteDiscount = this.transform.Find("Discount").GetComponent<UISprite>();

        this.objOneItem = transform.FindChild("One").gameObject;
        this.objTwoItem = transform.FindChild("Two").gameObject;

        base.Awake();
    }

    protected override void ShowDetailGoods()
    {
        if (mObjPressed == null)
        {
            return;
        }
        RechargeItem pressItem = this.mObjPressed.GetComponentInParent<RechargeItem>();
        if (pressItem == null)
        {
            return;
        }
        // 特殊处理 gift bags in goods recharge
        if (this.mObjPressed.GetComponent<UISprite>() == pressItem.ExtendBag)
        {
            Tips tips = FindObjectOfType<Tips>();
            if (tips != null)
            {
                tips.Invoke("Hide", stay);
            }

            mShowTips = true;
        }

        int idx = this.RechargeItems.IndexOf(pressItem);
        if (idx < 0)
        {
            return;
        }
        RechargeMain main = NGUITools.FindInParents<RechargeMain>(this.transform);
        main.ShowDetail(this, idx);
    }

    public override void UpdateView(int goodsId)
    {
        GameConfig.RechargeData rechargeData = GameConfig.Prop.propRecharge.Get(goodsId);
        bool isAllGoodsValid = true;
        this.labelTitle.text = string.Empty;
        // The discount badge shows only while the linked achievement's Num is 0; its visibility
        // later decides whether the extra ingots are added.
        if (rechargeData.Achievement > 0)
        {
            Achievement ach = AchievementMgr.Instance.GetItemById(rechargeData.Achievement);
            this.spriteDiscount.gameObject.SetActive(ach.Num == 0);
        }
        else
        {
            this.spriteDiscount.gameObject.SetActive(false);
        }
        // The loop runs over the RechargeItems count, so rechargeData.Goods needs at least that
        // many entries or the index throws.
        for (int i = 0, imax = RechargeItems.Count; i < imax; i++)
        {
            GameConfig.RechargeDataGoods goods = rechargeData.Goods[i];
            RechargeItem item = RechargeItems[i];
            bool isValid = goods.ItemID > 0 || goods.MonthCard > 0 || goods.Ingot > 0 || goods.Coin > 0;
            item.gameObject.SetActive(isValid);
            if (isValid)
            {
                int ingotNum = goods.Ingot;
                // The first valid slot writes the offer title; every later valid slot rewrites
                // labelPresent from text 11305, cut to its first character when ItemCount is 0,
                // and adds Extra.Ingot while the badge is visible, e.g. Ingot 60 plus Extra 30
                // shows 90.
                if (string.IsNullOrEmpty(labelTitle.text))
                {
                    labelTitle.text = rechargeData.Title;
                }
                else
                {
                    string format = GameConfig.Prop.GetText(11305, goods.ItemCount);
                    if (goods.ItemCount == 0)
                    {
                        format = format.Substring(0, 1);
                    }
                    labelPresent.text = format;

                    if (NGUITools.GetActive(this.spriteDiscount))
                    {
                        ingotNum += rechargeData.Extra.Ingot;
                    }
                }

                // When several fields are set, the item wins, then the month card, then ingots as
                // money type 1, then coins as type 0.
                if (goods.ItemID > 0)
                {
                    item.UpdateItemInfo(goods.ItemID, goods.ItemCount);
                }
                else if (goods.MonthCard > 0)
                {
                    item.UpdateMontyCardInfo(goods.MonthCard);
                }
                else if (goods.Ingot > 0)
                {
                    item.UpdateMoneyInfo(1, ingotNum);
                }
                else if (goods.Coin > 0)
                {
                    item.UpdateMoneyInfo(0, goods.Coin);
                }
            }
            else
            {
                isAllGoodsValid = false;
            }
        }
        UIGrid[] rewards;
        // With every slot valid the Two layout is used, otherwise One; grid i receives
        // RechargeItems[i], so a layout with more grids than items would throw.
        if (isAllGoodsValid)
        {
            objOneItem.SetActive(false);
            objTwoItem.SetActive(true);
            rewards = objTwoItem.GetComponentsInChildren<UIGrid>();
        }
        else
        {
            objOneItem.SetActive(true);
            objTwoItem.SetActive(false);
            rewards = objOneItem.GetComponentsInChildren<UIGrid>();
        }

        for (int i = 0, imax = rewards.Length; i < imax; i++)
        {
            UIGrid itemRewardContainer = rewards[i];
            RechargeItem item = this.RechargeItems[i];
            item.transform.parent = itemRewardContainer.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;
            itemRewardContainer.repositionNow = true;
        }

        this.labelPrice.text = GameConfig.Prop.GetText(13302, rechargeData.Cost);
        this.mGoodsId = goodsId;
    }

    public override void OnClickGoods(GameObject go)
    {
        if (mShowTips)
        {
            mShowTips = false;
            return;
        }
        // Clicks do nothing until VipTitle reports updateFinnish.
        if (!_vipTitle.updateFinnish)
            return;

        RechargeMain main = GetComponentInParent<RechargeMain>();
        main.BuyGoods(this);
    }

    public UIWidget GetItemWidget(int idx)
    {
        return RechargeItems[idx].transform.FindChild("ExtendBag").GetComponent<UIWidget>();
    }

    public UISprite GetMoneySprite(int idx)
    {
        return RechargeItems[idx].transform.FindChild("Money_Reward").GetComponent<MoneyReward>().GetIcon();
    }
}
