/*
 * Displays one shop entry either as an item icon (ExtendBag) or as a card (Card_Small), with an
 * optional count label. UpdateItemInfo and UpdateCardInfo each fill their own visual and hide the
 * other, so only one visual is active after either call.
 */
using UnityEngine;

public class GoodsItem : MonoBehaviour
{
	protected CardSmall cardSmall;
	protected UISprite extendBag;
	protected UILabel labelNum;
	
	public UISprite ExtendBag
	{
		get
		{
			return extendBag;
		}
	}
	
	public CardSmall CardSmall
	{
		get
		{
			return cardSmall;
		}
	}
	
	protected virtual void Awake()
	{
		extendBag	= transform.FindChild("ExtendBag").GetComponent<UISprite>();
		cardSmall	= transform.FindChild("Card_Small").GetComponent<CardSmall>();
		
		Transform tfLabel	= transform.FindChild("Number");
		// The Number child is optional; without it, no count is written.
		if (tfLabel != null)
		{
			labelNum			= tfLabel.GetComponent<UILabel>();
		}
	}
	
	public virtual void UpdateItemInfo(int itemId, int num)
	{
		GameConfig.ItemData item = GameConfig.Prop.propItem.Get(itemId);
		extendBag.spriteName	= item.Icon;
		
		if (labelNum != null)
		{
			labelNum.text		= string.Format("{0}{1}", GameConfig.Prop.GetText(11302), num);
		}
		
		extendBag.gameObject.SetActive(true);
		cardSmall.gameObject.SetActive(false);
	}
	
	public virtual void UpdateCardInfo(int cardId, int num)
	{
		cardSmall.UpdateView(cardId);
		if (labelNum != null)
		{
			labelNum.text =  string.Format("{0}{1}", GameConfig.Prop.GetText(11302), num);
		}
		
		extendBag.gameObject.SetActive(false);
		cardSmall.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Adds value to the depth of each active widget under this item; for example, 5 moves a depth
	/// of 10 to 15, which draws it above lower-depth widgets.
	/// </summary>
	public void ForwardDepth(int value)
	{
		UIWidget[] arr	= GetComponentsInChildren<UIWidget>();
		foreach (UIWidget w in arr)
		{
			w.depth	+= value;
		}
	}
}
