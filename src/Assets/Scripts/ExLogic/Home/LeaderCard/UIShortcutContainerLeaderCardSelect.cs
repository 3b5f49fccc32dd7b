/*
 * Keeps a grid of leader card select slots in step with LeaderCardMgr, ordered by ascending card
 * id. UpdateView reuses existing children by index and creates any that are missing. It
 * initialises and registers each slot, turns on the one matching selectId, then destroys surplus
 * children and requests a reposition. A click on a slot hands its card id to the enclosing
 * LeaderCardSelectContainer.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerLeaderCardSelect : UIShortcutContainer 
{
	private GameObject prefab;
	
	protected override void Init()
	{
		prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Select");
		mGrid.animateSmoothly = false;
	}
	
	public Transform InstanceNode()
	{
		GameObject obj = NGUITools.AddChild(mGrid.gameObject, prefab);
		obj.AddComponent<UIShortcutLeaderCardSelect>();
		return obj.transform;
	}

	public void UpdateView(int selectId)
	{
		Dictionary<int, LeaderCard> data = LeaderCardMgr.Instance.Data;
		int count = 0;
		int children = mGrid.transform.childCount;
		List<int> sortList = new List<int>();
		foreach(KeyValuePair<int, LeaderCard> pair in data)
		{
			LeaderCard card = pair.Value;
			int leaderId = card.Id;
			sortList.Add(leaderId);
			count ++;
		}
		sortList.Sort(OnSortingLeaderCardId);
		for(int i = 0; i < count; ++i)
		{
			Transform child = mGrid.GetChild(i);
			// When the grid has fewer children than cards, the slot at this index is created.
			if(child == null)
			{
				child = InstanceNode();
			}
			UIShortcutLeaderCardSelect shortcut = child.GetComponent<UIShortcutLeaderCardSelect>();
			shortcut.Init(sortList[i]);
			AddShortcut(shortcut);
			UIToggle toggle = shortcut.GetComponent<UIToggle>();
			toggle.value = (selectId == sortList[i]);
		}
		// Surplus children are removed from the end, so indices below count stay intact. Example:
		// 5 children and 3 cards destroy index 4, then index 3, and stop.
		for(int i = children; i > count; --i)
		{
			Transform child = mGrid.GetChild(i - 1);
			NGUITools.Destroy(child.gameObject);
		}
		mGrid.repositionNow = true;
	}

	public override void OnClickShortcut (UIShortcut shortcut)
	{
		UIShortcutLeaderCardSelect picShortcut = (UIShortcutLeaderCardSelect)shortcut;
		int cardId = picShortcut.CardId;
		LeaderCardSelectContainer container = GetComponentInParent<LeaderCardSelectContainer>();
		container.SelectLeaderCard(cardId);
	}
	
	/// <summary>
	/// Child layout uses the same id comparison, so the grid order matches the order used in
	/// UpdateView.
	/// </summary>
	public override void OnSortingChild(List<Transform> list)
	{
		list.Sort(OnSortingTransform);
	}
	
	private int OnSortingTransform(Transform trans0, Transform trans1)
	{
		UIShortcutLeaderCardSelect picShortcut0 = (UIShortcutLeaderCardSelect)GetShortcutByTransform (trans0);
		UIShortcutLeaderCardSelect picShortcut1 = (UIShortcutLeaderCardSelect)GetShortcutByTransform (trans1);
		return OnSortingShortcut(picShortcut0, picShortcut1);
	}
	
	private int OnSortingShortcut(UIShortcutLeaderCardSelect a, UIShortcutLeaderCardSelect b)
	{
		return OnSortingLeaderCardId(a.CardId, b.CardId);
	}
	
	/// <summary>
	/// Yields 1 when a &gt; b, -1 when a &lt; b and 0 when they are equal, which gives ascending
	/// ids. Example: (7, 3) gives 1, so 7 sorts after 3.
	/// </summary>
	private int OnSortingLeaderCardId(int a, int b)
	{
		int result0 = 0;
		int result1 = 0;
		int unit = 1;
		if(a > b)
			result0 += unit;
		else if(a < b)
			result1 += unit;
		return result0 - result1;
	}
}
