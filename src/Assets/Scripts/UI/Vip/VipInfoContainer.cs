/*
 * Shows one row per VIP config level in a grid, with a title describing progress toward the next
 * level. UpdateView reuses existing grid children by position, adds prefab rows when there are too
 * few and destroys leftovers, then asks the grid to reposition. OnReposition then centers the
 * grid. The title waits in a coroutine until achievements are loaded, and both the rows and the
 * title are refreshed on each re-enable after Start.
 */
using UnityEngine;
using System.Collections;

public class VipInfoContainer : MonoBehaviour {
	GameObject prefab;

	UIGrid mGrid;
	UILabel titleText;
	
	// Use this for initialization
	void Awake()
	{
		prefab = Resources.Load("Prefabs/UI/Vip/Vip_Level_Info") as GameObject;

		Transform titleTransfrom = transform.FindChild("Vip_Title/TitleText");
		if(titleTransfrom)
		{
			titleText = titleTransfrom.GetComponent<UILabel>();
		}

		mGrid = GetComponentInChildren<UIGrid>();
		mGrid.onReposition = OnReposition;
	}
	
	bool mStarted;

	void Start()
	{
		UpdateView();
		StartCoroutine("DelaySetTitle");
		mStarted = true;
	}

	void OnEnable() {
		// The flag keeps OnEnable from refreshing before Start, which does the first build and
		// waits for achievements itself.
		if (mStarted) {
			UpdateView();
			SetTile();
		}
	}

	IEnumerator DelaySetTitle()
	{
		while(!AchievementMgr.Instance.IsLoaded)
		{
			yield return null;
		}
		SetTile();
	}

	int GetMaxPointByLevel(int level)
	{
		GameConfig.PropVip propVip = GameConfig.Prop.propVip;
		GameConfig.VipData data;
		// Returns the Exp of the entry one above level, falling back to level itself when that
		// entry is missing. At the top level SetTile's two lookups therefore return the same
		// value.
		data = 	propVip.Get(level+1); 
		if(null == data)
		{
			data = propVip.Get(level);
		}
		return data.Exp;
	}
	
	void SetTile()
	{
		int curLevMaxPoint = GetMaxPointByLevel(PlayerData.VipLevel-1);
		int nextLevMaxPoint = GetMaxPointByLevel(PlayerData.VipLevel);
		if(curLevMaxPoint == nextLevMaxPoint)
		{
			if(titleText)
			{
				string titleFormat = "[523706]{0}[-]";
				string text = GameConfig.Prop.GetText(13108);
				titleText.text = string.Format(titleFormat,text);
			}
		}
		else
		{
			var titleLabelItem = AchievementMgr.Instance.GetItemById(1100);
			if( titleLabelItem.Num==0 )
			{
				if(titleText)
				{
					titleText.text = string.Format("[523706]{0}[-]", GameConfig.Prop.GetText(13107));
				}
				return;
			}			
			
			// The points still needed are the Exp of entry VipLevel+1 minus the current points.
			int needPoint = nextLevMaxPoint - PlayerData.VipPoint;

			if(titleText)
			{
				titleText.text =  string.Format("[523706]{0}[-]", GameConfig.Prop.GetText(13106, needPoint, (PlayerData.VipLevel+1)));
			}
		}
	}
	
	public void Hide()
	{
		PopupScale.ScaleDownAndDestory(GetComponentInChildren<PopupScale>().gameObject, gameObject);
	}
	
	public void UpdateView()
	{
		int childCount = mGrid.transform.childCount;
		int currentCount = 0;
		GameConfig.PropVip propVip = GameConfig.Prop.propVip;
		int maxLevel = propVip.Count;
		for (int i = 0; i < maxLevel; i++) {
			// A null child means the grid has run out of rows, so a new prefab row is added for
			// this level.
			Transform childView = mGrid.GetChild(currentCount);
			if (childView == null) {
				childView = NGUITools.AddChild(mGrid.gameObject, prefab).transform;
			}

			childView.name = string.Format("{0}{1:00}",childView.name, i);

			NGUITools.AddMissingComponent<UIDragScrollViewX>(childView.gameObject);
			childView.GetComponent<VipLevelInfo>().UpdateView(i);
			currentCount++;
		}
		for (int i = childCount - 1; i >= currentCount; i--) {
			NGUITools.Destroy(mGrid.GetChild(i).gameObject);
		}
		mGrid.repositionNow = true;
	}

	void OnReposition()
	{
		UICenterOnChildX2 uICenterOnChildX2 = mGrid.GetComponent<UICenterOnChildX2>();
		int count = PlayerData.VipGiftLevel + 1;
		// The center index is VipGiftLevel + 1, capped at 12.
		if(count > 12)
			count =12;
		uICenterOnChildX2.CenterOn(count);
	}

	public bool IsShow()
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		return transform.localPosition == tween.to;
	}

	public bool GetReward()
	{
		var list = mGrid.GetChildList();
		foreach(var child in list)
		{
			VipLevelInfo info = child.GetComponent<VipLevelInfo>();
			if(info.GetReward())
			{
				return true;
			}
		}
		return false;
	}
}
