/*
 * Splits one goods-id list into black-card pages of CountPerPage ids each, reusing existing grid
 * children, adding prefab pages as needed and destroying surplus pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerBlackCardGoodsPage : UIShortcutContainer {
	public const int CountPerPage = 9;
	
	private GameObject prefab;
	
	protected override void Init() {
		base.Init();
		prefab = Resources.Load<GameObject>("Prefabs/UI/Shop/Black_Card_Goods_Page");
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	public void UpdateView(List<int> goodsList) {
		int dataCount = goodsList.Count;
		// Rounds up: 20 ids give ceil(20 / 9) = 3 pages, and 0 ids give 0, which removes every
		// existing page.
		int poolCount = Mathf.CeilToInt(dataCount / (float)CountPerPage);
		
		List<Transform> childList = mGrid.GetChildList();
		int childCount = childList.Count;

		for (int i = 0; i < poolCount; i++) {
			UIShortcutBlackCardGoodsPage page = null;
			if (i < childCount) {
				Transform t = childList[i];
				page = t.GetComponent<UIShortcutBlackCardGoodsPage>();
			} else {
				GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
				page = NGUITools.AddMissingComponent<UIShortcutBlackCardGoodsPage>(go);
			}
			
			page.Init(goodsList, i * CountPerPage);
			AddShortcut(page);
		}
		
		// Destroys from the last child down to index poolCount, so the first poolCount pages are
		// kept.
		for (int i = childCount; i > poolCount; i--) {
			Transform t = childList[i - 1];
			NGUITools.Destroy(t.gameObject);
		}
		
		mGrid.repositionNow = true;
	}
}
