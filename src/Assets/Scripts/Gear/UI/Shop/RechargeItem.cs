/*
 * Extends a goods slot with two more reward forms, money and month card. Each Update method shows
 * its own display and hides the others, so the one called last decides what the slot shows.
 */
using UnityEngine;

public class RechargeItem : GoodsItem
{

    private UISprite monthCard;
    public UISprite MonthCard
    {
        get { return monthCard; }
    }
    private MoneyReward moneyReward;
    public MoneyReward MoneyReward
    {
        get { return moneyReward; }
    }
    // Use this for initialization
    protected override void Awake()
    {
        this.moneyReward = transform.Find("Money_Reward").GetComponent<MoneyReward>();
        this.monthCard = transform.Find("SpriteMonthCard").GetComponent<UISprite>();
        base.Awake();
    }

    public override void UpdateCardInfo(int cardId, int num)
    {
        base.UpdateCardInfo(cardId, num);
        this.moneyReward.gameObject.SetActive(false);
        this.monthCard.gameObject.SetActive(false);
    }

    public override void UpdateItemInfo(int itemId, int num)
    {
        base.UpdateItemInfo(itemId, num);
        this.moneyReward.gameObject.SetActive(false);
        this.monthCard.gameObject.SetActive(false);
    }

    public void UpdateMoneyInfo(int moneyType, int moneyNum)
    {
        this.moneyReward.UpdateView(moneyType, moneyNum);
        this.moneyReward.gameObject.SetActive(true);
        // cardSmall and extendBag come from the base class; hiding them leaves only the money
        // reward visible.
        this.cardSmall.gameObject.SetActive(false);
        this.extendBag.gameObject.SetActive(false);
        this.monthCard.gameObject.SetActive(false);
    }

    /// <summary>
    /// monthCardNum is not read; only which child is visible changes.
    /// </summary>
    public void UpdateMontyCardInfo(int monthCardNum)
    {
        this.monthCard.gameObject.SetActive(true);
        this.cardSmall.gameObject.SetActive(false);
        this.extendBag.gameObject.SetActive(false);
        this.moneyReward.gameObject.SetActive(false);
    }
}
