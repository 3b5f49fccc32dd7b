/*
 * Displays one achievement category as a header row with a completion bar, and on first click
 * fills a grid with one item per achievement of that category. UpdateView must run before a click,
 * because OnLoadItem and the highlight both use the category it stores. Each item is named "Item_"
 * plus its id, which is how UpdateItem and GetItemReward find it later. When the grid's scale
 * tween ends at its target, a short coroutine sets a flag, and the next Update scrolls the
 * enclosing panel so that this category stays in view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementType : MonoBehaviour {

	public UILabel typeTitle;
	public ProgressRoll progress;
	public UISlider progressBg;
	/// <summary>
	/// Guards OnLoadItem so the items are built only once; Awake resets it to false.
	/// </summary>
	public bool loadItem;
	public UIGrid mGrid;
	public GameObject highLight;
	private int achievementType;
	/// <summary>
	/// Set by DelayToRecenter and cleared at the start of Recenter, so the recenter runs once, in
	/// the first Update after the delay.
	/// </summary>
	private bool recenterNow = false;

	private GameObject itemPrefab;

	void Awake()
	{
		itemPrefab = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_Item");
		loadItem = false;
		progress.SetTween(ProgressRoll.TweenDirection.Forward);
		// Clicking this row builds its item list through OnLoadItem.
		UIEventListener.Get(gameObject).onClick = OnLoadItem;
	}

	void Update()
	{
		if(recenterNow)
		{
			Recenter();
		}
	}

	public void UpdateView(int achType)
	{
		achievementType = achType;
		var finishNum = 0;
		var totalNum = AchievementMgr.Instance.GetOneTypeNum(achType, out finishNum);
		// Builds a counter format with the total baked in: for a total of 12 the doubled braces
		// leave "{0}/12", so the counter shows something like "5/12".
		progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}",totalNum);
		progress.SetPoint(finishNum, totalNum);
		// The bar fill is the finished share; for example, 3 of 12 gives 0.25.
		progressBg.value = (float)finishNum/totalNum;
		typeTitle.text = GameConfig.Prop.stringTable.AchievementTypeTitle[achType];
		
		bool hasFinish = false;
		var idList = AchievementMgr.Instance.GetOneTypeItemList(achievementType);
        // Tags this row when any achievement in the category passes CheckFinish; the loop stops at
        // the first one found.
        foreach (int id in idList)
		{
			Achievement achievement = AchievementMgr.Instance.GetItemById(id);
			if(achievement.CheckFinish())
			{
				hasFinish = true;
				break;
			}
		}
		UpdateHighLight();

		if(hasFinish)
		{
			tag = "AchievementType";
		}
		else
		{
			tag = "Untagged";
		}
	}

	public void UpdateHighLight()
	{
		NGUITools.SetActive(highLight,AchievementMgr.Instance.CheckOneTypeNew(achievementType));
	}

	public void UpdateItem(int itemId)
	{
		// Looks up the row by the name OnLoadItem gave it; if the list has not been built yet,
		// nothing is found and only the highlight refreshes.
		Transform child = mGrid.transform.FindChild("Item_" + itemId);
		if(child!=null)
		{
			AchievementItem item = child.GetComponent<AchievementItem>();
			if(item!=null)
			{
				item.UpdateReward();
			}
		}
		UpdateHighLight();
	}

	public void GetItemReward(int itemId)
	{
		Transform child = mGrid.transform.FindChild("Item_" + itemId);
		if(child != null)
		{
			AchievementItem item = child.GetComponent<AchievementItem>();
			if(item!=null)
			{
				item.GetReward();
			}
		}
		UpdateHighLight();
	}

	public void CheckProgressThumb(UISlider slider)
	{
 		Transform thumb = slider.thumb;
        UISprite sprite = thumb.Find("Thumb").GetComponent<UISprite>();
		// Hides the thumb sprite near either end of the bar: a value of 0.03 or 0.97 hides it,
		// while 0.5 shows it.
		sprite.enabled = slider.value > 0.05 && slider.value < 0.95; 
	}

    public void OnLoadItem(GameObject go)
    {
		if(!loadItem)
		{
			loadItem = true;
			
			List<int> idList = AchievementMgr.Instance.GetOneTypeItemList(achievementType);
			foreach (int id in idList) 
			{
				GameObject child = NGUITools.AddChild(mGrid.gameObject, itemPrefab);
				child.name = "Item_" + id;
				AchievementItem item = child.GetComponent<AchievementItem>();
				if(item!=null)
				{
					item.UpdateView(id);
				}
			}
			// Asks the grid to lay out the newly added rows.
			mGrid.repositionNow = true;
		}
	}
	
	public void OnFinishTween()
	{
		var ts = mGrid.transform.GetComponent<TweenScale>();
		// Proceeds only when the grid has reached the tween's target scale, so a tween that ends
		// anywhere else does not trigger a recenter.
		if(!(ts.to.Equals(ts.transform.localScale))){
			return;
		}
		StartCoroutine("DelayToRecenter");
	}

	IEnumerator DelayToRecenter()
	{
		yield return new WaitForSeconds(0.1f);
		recenterNow = true;
	}

	void Recenter()
	{
		recenterNow = false;
		UITable table = GetComponentInParent<UITable>();
        // Figure out the panel we're working with
        UIPanel panel = GetComponentInParent<UIPanel>();
		UIScrollView scrollView = panel.GetComponent<UIScrollView>();
        Vector4 finalClipRegion = panel.finalClipRegion;

        // Determine the visible boundaries
        Bounds scrollViewBounds = scrollView.bounds;

		// If the content is shorter than the clip region, the panel is simply sprung back within
		// its bounds; otherwise it scrolls toward this row.
		float minHeight= scrollViewBounds.size.y;
		float maxHeight = finalClipRegion.w;

        if (minHeight < maxHeight)
        {
            Vector3 vec = panel.CalculateConstrainOffset(scrollViewBounds.min, scrollViewBounds.max); 

            // Restrict the calculated offset to the horizontal or vertical only, if necessary
            if (!scrollView.canMoveHorizontally) vec.x = 0f;
            if (!scrollView.canMoveVertically) vec.y = 0f;

            Transform t = scrollView.transform;
            Vector3 target = t.localPosition + vec;
            target.x = Mathf.Round(target.x);
            target.y = Mathf.Round(target.y);
            SpringPanel sp = SpringPanel.Begin(panel.gameObject, target, 13f);
            // Make the spring recenter more accurately than NGUI defaults
            sp.strength = 8f;
        }
        else
        {
            Vector3 nextPos = panel.cachedTransform.InverseTransformPoint(transform.position);
            Vector3 curPos = panel.cachedTransform.localPosition; 

            // reset next pos to only stop in the middle of the current scroll, and not allow
            // any other x coords
            Bounds nextPosBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, !table.hideInactive);
            nextPos.x = panel.cachedTransform.localPosition.x; 

            // Get the visible size of the panel only
            float panelHeight = maxHeight * 0.5f; 
            if (scrollView.panel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                panelHeight -= scrollView.panel.clipSoftness.y;
            }

            float nextPosMax = nextPos.y + nextPosBounds.max.y;

            float moveUp = finalClipRegion.y - panelHeight;
            float moveDown = finalClipRegion.y + panelHeight;

            float panelTop = finalClipRegion.y + scrollViewBounds.min.y;
            float vOffset = 0f; 

            // Of the two candidate shifts, one lines this row's top up with the clip limit and the
            // other is bounded by the content's lower edge; the smaller one is used, so the scroll
            // stops at whichever limit comes first.
            vOffset = Mathf.Min(moveDown - nextPosMax, moveUp - panelTop - curPos.y);

            nextPos.y = curPos.y + vOffset;
            SpringPanel.Begin(panel.cachedGameObject, nextPos, 8f);
        }
	}

}
