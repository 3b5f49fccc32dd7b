/*
 * Shop tile for a single mystery good priced in coins and configured from propGoodsX. UpdateView
 * treats a negative id as already bought: it shows the Bought sprite and uses the absolute value,
 * so -12 displays goods 12 as bought. When both the config's item id and card id are positive, the
 * item is shown. A long press shows details through ShopMain.ShowDetail, and a click goes to
 * ShopMain.BuyGoods unless it ends a press that showed item tips.
 */
using UnityEngine;

public class GoodsMystery : GoodsBase
{
	protected GoodsPrice goodsPrice;
	
	private GoodsItem goodsItem;
	private UISprite spriteBought;
	private UISprite spriteDiscount;
	
	protected override void Awake ()
	{
		goodsPrice	= transform.FindChild("Goods_Price").GetComponent<GoodsPrice>();
		goodsItem	= GetComponentInChildren<GoodsItem>();
		
		spriteBought	= transform.FindChild("Bought").GetComponent<UISprite>();

		spriteDiscount	= transform.transform.Find("Discount").GetComponent<UISprite>();
		
		// Own children are looked up before base.Awake registers the input handlers.
		base.Awake();
	}
	
	protected override void ShowDetailGoods()
	{
		if (mObjPressed == null)
		{
			return;
		}
		
		GoodsItem item = mObjPressed.GetComponentInParent<GoodsItem>();
		if (item == null)
		{
			return;
		}
		
		// Only a press on the item icon sets mShowTips, so only that press suppresses the next
		// click.
		if (mObjPressed.GetComponent<UISprite>() == item.ExtendBag)
		{
			Tips tips = GameObject.FindObjectOfType<Tips>();
			if (tips != null)
			{
				tips.Invoke("Hide", stay);
			}
			
			mShowTips	= true;
		}
		
		ShopMain shop = NGUITools.FindInParents<ShopMain>(base.transform);
		shop.ShowDetail(this);
	}
	
	public override void UpdateView (int goodsId)
	{
		spriteBought.gameObject.SetActive( goodsId < 0 );
		goodsId	= Mathf.Abs(goodsId);
		
		GameConfig.PropItem dataItem = GameConfig.Prop.propItem;
		GameConfig.PropCard dataCard = GameConfig.Prop.propCard;
		
		GameConfig.GoodsDataX cfg = GameConfig.Prop.propGoodsX.Get(goodsId);
		
		// If neither id is positive, the item and title keep their previous content.
		if (cfg.Item.Id > 0)
		{
			goodsItem.UpdateItemInfo(cfg.Item.Id, cfg.Item.Num);
			labelTitle.text	= string.Format("{0}{1}{2}", dataItem.Get(cfg.Item.Id).Name, GameConfig.Prop.GetText(11302), cfg.Item.Num);
		}
		else if (cfg.Card.Id > 0)
		{
			goodsItem.UpdateCardInfo(cfg.Card.Id, cfg.Card.Num);
			labelTitle.text	= string.Format("{0}{1}{2}", dataCard.Get(cfg.Card.Id).Name, GameConfig.Prop.GetText(11302), cfg.Card.Num);
		}
		
		int discount = cfg.Discount;
		// Only discount 1 picks a sprite; other positive values enable the sprite with whatever
		// name it already has.
		spriteDiscount.enabled = (discount > 0);
		if (discount > 0)
		{
			switch (discount)
			{
			case 1:
				spriteDiscount.spriteName	= "title_discount";
				spriteDiscount.MakePixelPerfect();
				break;

			default:
				break;
			}
		}
		
		goodsPrice.UpdateView(0, cfg.Coin);
		
		// The absolute id is stored, so GoodsId does not carry the bought state.
		mGoodsId	= goodsId;
	}
	
	public override void OnClickGoods(GameObject go)
	{
		if (mShowTips)
		{
			mShowTips	= false;
			return;
		}
		
		ShopMain shopmain = GetComponentInParent<ShopMain>();
		shopmain.BuyGoods(this);
	}
	
	public UIWidget GetItemWidget()
	{
		// Returns the item icon even when the card visual is shown.
		return goodsItem.transform.FindChild("ExtendBag").GetComponent<UISprite>();
	}
}
