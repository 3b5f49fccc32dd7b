/*
 * Shows one stage reward as an item bag, a card, coins or ingots. Each Update method activates the
 * matching child, hides the others, writes the count label and sets rewardType.
 */
using UnityEngine;

public class StageRewardProp : MonoBehaviour
{
    public enum RewardType
    { 
        NONE = 0,
        COIN = 1,
        INGOT = 2,
        CARD = 3,
        BAG = 4
    }

    public int id;
	public UISprite extendBag;
	private UILabel labelNum;
    public CardSmall cardSmall;
	public GameObject money;

	public RewardType rewardType;

	/// <summary>
	/// Overwrites the public fields with children found by fixed paths, so any inspector values for
	/// them are replaced.
	/// </summary>
	void Awake()
	{
		this.extendBag = transform.Find("Item/ExtendBag").GetComponent<UISprite>();
		this.labelNum = transform.Find("Item/Money/Number").GetComponent<UILabel>();
        this.cardSmall = transform.Find("Item/Card").GetComponent<CardSmall>();
		this.money = transform.Find("Item/Money").gameObject;
	}

    public void UpdateItemInfo(int itemId, int num)
    {
        GameConfig.ItemData itemData = GameConfig.Prop.propItem.Get(itemId);
        extendBag.spriteName = itemData.Icon;
        labelNum.text = num.ToString();
        extendBag.gameObject.SetActive(true);
        cardSmall.gameObject.SetActive(false);
        money.SetActive(false);
        rewardType = RewardType.BAG;
        // id is set only for BAG and CARD; the coin and ingot methods leave it as it was.
        id = itemId;
    }

    public void UpdateCardInfo(int cardId, int num)
    {
        cardSmall.UpdateView(cardId);
        labelNum.text = num.ToString();
        extendBag.gameObject.SetActive(false);
        cardSmall.gameObject.SetActive(true);
        money.SetActive(false);
        rewardType = RewardType.CARD;
        id = cardId;
    }

	public void UpdateCoin(int num)
	{
		// includeInactive true finds the sprite even while money is still hidden; money is
		// activated a few lines below.
		money.GetComponentInChildren<UISprite>(true).spriteName = "money_bag";
		labelNum.text = num.ToString();
		extendBag.gameObject.SetActive(false);
        cardSmall.gameObject.SetActive(false);
		money.SetActive (true);
		rewardType = RewardType.COIN;
	}

	public void UpdateIngot(int num)
	{
		money.GetComponentInChildren<UISprite>(true).spriteName = "ingot_box";
		labelNum.text = num.ToString();
		extendBag.gameObject.SetActive(false);
        cardSmall.gameObject.SetActive(false);
		money.SetActive (true);
		rewardType = RewardType.INGOT;
	}

	/// <summary>
	/// 转换为数字
	/// </summary>
	/// <returns></returns>
	public int GetNum()
	{
		// Parses the label that the Update methods wrote with num.ToString(). int.Parse throws if
		// the text isn't an integer.
		return int.Parse(labelNum.text);
	}


	public UISprite GetSprite()
	{
		// Without includeInactive only active objects count, so the returned sprite depends on
		// which reward child is currently shown.
		return GetComponentInChildren<UISprite>();;
	}


}
