/*
 * Shop tile for bundle goods bought with ingots and configured from propGoods, with GoodsItem
 * slots and a One and a Two layout. UpdateView fills the slots by index and hides empty ones. It
 * titles the tile from the first filled item, writes later counts into labelPresent, and then
 * moves the items into the grids of the layout that fits. ShowDetailGoods passes the pressed
 * item's index to ShopMain.ShowDetail. OnClickGoods passes the tile to ShopMain.BuyGoods unless it
 * is swallowing the click after item tips.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsNormal : GoodsBase
{
	
	protected GoodsPrice goodsPrice;
	/// <summary>
	/// GoodsItem children in hierarchy order at Awake; these indexes match both cfg.Goods indexes
	/// and grid order.
	/// </summary>
	protected List<GoodsItem> goodsItems;
	
	protected UILabel labelPresent;
	
	protected GameObject objOneItem;
	protected GameObject objTwoItem;
	
	public UILabel LabelPresent
	{
		get
		{
			return labelPresent;
		}
	}
	
	protected override void Awake()
	{
		goodsPrice	= transform.FindChild("Goods_Price").GetComponent<GoodsPrice>();
		// The list is captured before UpdateView moves items into grids, so its order does not
		// change when they are moved.
		goodsItems	= new List<GoodsItem>( GetComponentsInChildren<GoodsItem>() );
		
		labelPresent= transform.FindChild("Two/Label").GetComponent<UILabel>();
		objOneItem	= transform.FindChild("One").gameObject;
		objTwoItem	= transform.FindChild("Two").gameObject;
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
		
		if (mObjPressed.GetComponent<UISprite>() == item.ExtendBag)
		{
			Tips tips = GameObject.FindObjectOfType<Tips>();
			if (tips != null)
			{
				tips.Invoke("Hide", stay);
			}
			
			mShowTips	= true;
		}
		
		// A pressed item that is not in goodsItems shows no detail.
		int index = goodsItems.IndexOf(item);
		if (index < 0)
		{
			return;
		}
		
		ShopMain shop = NGUITools.FindInParents<ShopMain>(base.transform);
		shop.ShowDetail(this, index);
	}
	
	public override void UpdateView(int goodsId)
	{
		GameConfig.PropItem dataItem = GameConfig.Prop.propItem;
		
		GameConfig.GoodsData cfg = GameConfig.Prop.propGoods.Get(goodsId);

		// Any empty slot clears this flag; with slots (item, empty), the One layout is chosen.
		bool twoItem = true;
		
		labelTitle.text	= string.Empty;
		for (int i = 0, iMax = goodsItems.Count; i < iMax; i++)
		{
			GameConfig.GoodsDataGoods goods = cfg.Goods[i];
			GoodsItem item = goodsItems[i];
			
			bool active = (goods.Id > 0);
			item.gameObject.SetActive(active);
			
			if (active)
			{
				item.UpdateItemInfo(goods.Id, goods.Num);

				// The title stays empty until the first filled slot writes it. With two filled
				// slots, slot 0 sets the title and slot 1 sets the present label.
				if (string.IsNullOrEmpty(labelTitle.text))
				{
					GameConfig.ItemData cfgItem = dataItem.Get(goods.Id);
					labelTitle.text = string.Format("{0}{1}{2}", cfgItem.Name, GameConfig.Prop.GetText(11302), goods.Num);
				}
				else
				{
					labelPresent.text = GameConfig.Prop.GetText(11305, goods.Num);
				}
			}
			else
			{
				twoItem = false;
			}
		}
		
		UIGrid[] arr;
		if (twoItem)
		{
			objOneItem.SetActive(false);
			objTwoItem.SetActive(true);
			
			arr = objTwoItem.GetComponentsInChildren<UIGrid>();
		}
		else
		{
			objOneItem.SetActive(true);
			objTwoItem.SetActive(false);
			
			arr = objOneItem.GetComponentsInChildren<UIGrid>();
		}
		
		// Grids take items by index, so a layout with one grid receives only goodsItems[0].
		for (int j = 0, jMax = arr.Length; j < jMax; j++)
		{
			UIGrid grid = arr[j];
			
			GoodsItem item = goodsItems[j];
			
			item.transform.parent			= grid.transform;
			item.transform.localScale		= Vector3.one;
			item.transform.localRotation	= Quaternion.identity;
			
			// Asks the grid to lay out its newly added child.
			grid.repositionNow				= true;
		}
		
		
		goodsPrice.UpdateView(1, cfg.Ingot);
		
		mGoodsId		= goodsId;
	}
	
	public override void OnClickGoods(GameObject go)
	{
		if (mShowTips)
		{
			mShowTips = false;
			return;
		}
		
		ShopMain shopmain = GetComponentInParent<ShopMain>();
		shopmain.BuyGoods(this);
	}

	/// <summary>
	/// idx must be a valid position in goodsItems.
	/// </summary>
	public UIWidget GetItemWidget(int idx)
	{
		return goodsItems[idx].transform.FindChild("ExtendBag").GetComponent<UIWidget>();
	}
}
