/*
 * Shows one page of the black-card goods shop: a window of a shared goods-id list starting at
 * startIndex, one grid child per item, with each click passed to the parent
 * BlackCardGoodsContainer to buy. Init must run before ProcUpdateView, and ProcBindContainer
 * caches the grid and hooks each child's click.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutBlackCardGoodsPage : UIShortcut {
	private List<int> data;
	private int startIndex;

	private UIGrid mGrid;
	public UIGrid Grid { get { return mGrid; } }
	
	public void Init(List<int> data, int startIndex){
		this.data = data;
		this.startIndex = startIndex;
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	public override void ProcBindContainer() {
		mGrid = transform.Find("Grid").GetComponent<UIGrid>();
		foreach (Transform t in mGrid.transform) {
			UIEventListener.Get(t.gameObject).onClick = OnClickGoods;
		}
	}
	
	public override void ProcUpdateView() {
		int dataCount = data.Count;
		int nextIndex = startIndex;
		GameConfig.PropGoodsRank propRank = GameConfig.Prop.propGoodsRank;
		
		// Grid child k shows data[startIndex + k] and children past the end are hidden; with 20
		// ids and startIndex 18, only the first two children stay active.
		foreach (Transform t in mGrid.transform) {
			t.gameObject.SetActive(nextIndex < dataCount);
			if (nextIndex < dataCount) {
				int charId = data[nextIndex];
				GameConfig.GoodsRankData goodsTable = propRank.Get(charId);
				int cardId = goodsTable.Card.Id;
				int blackDiamond = goodsTable.BlackDiamond;
				
				CardSmall cardSmall = t.transform.Find("Card_Small").GetComponent<CardSmall> ();
				cardSmall.UpdateView(cardId);
				
				UILabel labelBlackDiamond = t.transform.Find ("Cost").GetComponent<UILabel> ();
				labelBlackDiamond.text = blackDiamond.ToString();
			}
			nextIndex++;
		}
	}
	
	private void OnClickGoods(GameObject go) {
		// Maps the clicked child back to its data index using the same startIndex offset as
		// ProcUpdateView.
		int index = mGrid.GetChildList().IndexOf(go.transform);
		if (index < 0) {
			return;
		}
		
		index += startIndex;
		if (index < data.Count) {
			int charId = data[index];
			
			BlackCardGoodsContainer container = GetComponentInParent<BlackCardGoodsContainer>();
			
			container.BuyGoods(charId);
		}
	}
}
