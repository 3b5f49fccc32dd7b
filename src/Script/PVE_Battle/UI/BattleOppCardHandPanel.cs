/*
 * Holds the opponent's hand as up to four face-down cards in fixed slot containers. Each slot
 * index maps to a child name in slotOrder and a base depth in slotDepth. Cards are added into the
 * first empty slot. When a card is taken out, it is moved under the drag-drop root, and a
 * reposition is flagged so that Update slides the remaining cards down into the lowest slots and
 * corrects their depths. Clicking the board or a card shows tips.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BattleOppCardHandPanel : BattleCardHandPanel
{
	/// <summary>
	/// Index i is a slot index, and its value is the child object that acts as that slot's
	/// container.
	/// </summary>
	static string[] slotOrder = new string[]{"Slot2", "Slot3", "Slot1", "Slot0"};
	/// <summary>
	/// The base draw depth for a card in the slot with the same index.
	/// </summary>
	static int[] slotDepth = new int[]{40, 60, 20, 0};
	
	UIDragDropContainer[] battleSlotContainer;
	/// <summary>
	/// Set when a card leaves the hand; the next Update handles it by calling Reposition.
	/// </summary>
	bool repositionNow;
	
	public override void Init (bool isActive)
	{
		mIsActive = isActive;
	}
	
	public override void Clear ()
	{
		// Keeps removing cards, the waiting card first and then random hand cards, until none are
		// left, and destroys each one.
		for(UIShortcutCardBattle sc = RemoveRandomShortcut(); sc != null; sc = RemoveRandomShortcut())
		{
			NGUITools.MarkParentAsChanged(sc.gameObject);
			NGUITools.Destroy(sc.gameObject);
		}
		foreach(Transform child in mDragDropRoot.transform)
		{
			NGUITools.Destroy(child.gameObject);
		}
	}
	
	public UIDragDropContainer GetContainerBySlot(int slot)
	{
		if(slot >= battleSlotContainer.Length || slot < 0)
		{
			GLog.Error(string.Format("index out of range. index = {0}; vecLength = {1}", slot, battleSlotContainer.Length));
		}
		return battleSlotContainer[slot];
	}
	
	public int GetFreeContainerIndex()
	{
		// Slots are searched from index 0 upward, and -1 is returned when all four hold a card.
		for(int i = 0; i < slotOrder.Length; i++)
		{
			if(GetShortcutBySlot(i) == null)
			{
				return i;
			}
		}
		return -1;
	}
	
	public override List<UIShortcutCardBattle> GetAllShortcut()
	{
		List<UIShortcutCardBattle> ret = new List<UIShortcutCardBattle>();
		for(int i = 0; i < slotOrder.Length; i++)
		{
			UIShortcutCardBattle scb = GetShortcutBySlot(i);
			if(scb != null)
			{
				ret.Add(scb);
			}
		}
		return ret;
	}
	
	public UIShortcutCardBattle GetShortcutBySlot(int slot)
	{
		UIDragDropContainer container = GetContainerBySlot(slot);
		Transform reparent = container.reparentTarget ? container.reparentTarget : container.transform;
		UIGrid grid = reparent.GetComponent<UIGrid>();
		// A slot holds at most one card, so only the grid's first child is checked.
		Transform child = grid.GetChild(0);
		if(child != null)
		{
			return child.GetComponent<UIShortcutCardBattle>();
		}
		return null;
	}
	
	void Awake ()
	{
		battleSlotContainer = new UIDragDropContainer[slotOrder.Length];
		for(int i = 0; i < slotOrder.Length; i++)
		{
			string str = slotOrder[i];
			var container = transform.FindChild(str).GetComponent<UIDragDropContainer>();
			container.GetComponent<UISprite>().enabled = false;
			battleSlotContainer[i] = container;
		}
		mDragDropRoot = GetComponentInChildren<UIDragDropRoot>();
		UIEventListener.Get(gameObject).onClick = OnClickBackBoard;
	}
	
	public UIShortcutCardBattle GetRandomShortcut()
	{
		var battle = Battle.Instance.battle2D;
		// The opponent's card in the wait slot is chosen before any card in the hand.
		UIShortcutCardBattle ret = battle.oppSlotPanel.GetWaitShortcut();
		if(ret != null)
		{
			return ret;
		}
		var shortcutList = GetAllShortcut();
		if(shortcutList.Count == 0)
		{
			return null;
		}
		// Range with integer bounds excludes the upper bound, so any index in the list can be
		// picked.
		int index = UnityEngine.Random.Range(0, shortcutList.Count);
		return shortcutList[index];
	}
	
	public UIShortcutCardBattle RemoveRandomShortcut()
	{
		var ret = GetRandomShortcut();
		if(ret != null)
		{
			ret.transform.parent = mDragDropRoot.transform;
			ret.transform.localScale = Vector3.one;
			ret.transform.localRotation =  Quaternion.identity;
			repositionNow = true;
			// Unhooked here because AddHandCard hooks the same handler.
			UIEventListener.Get(ret.gameObject).onClick -= OnClickShortcut;
		}
		return ret;
	}
	
	public override void AddHandCard (UIShortcutCardBattle shortcut)
	{
		// Uses the first empty slot; the card's depth is shifted by the difference between the
		// slot's base depth and its current Depth.
		int index = GetFreeContainerIndex();
		UIDragDropContainer container = GetContainerBySlot(index);
		Transform reparent = container.reparentTarget ? container.reparentTarget : container.transform;
		shortcut.transform.parent = reparent;
		shortcut.transform.localScale = Vector3.one;
		shortcut.transform.localRotation = Quaternion.identity;
		shortcut.ForwardDepth(slotDepth[index] - shortcut.Depth);
		reparent.GetComponent<UIGrid>().repositionNow = true;
		UIEventListener.Get(shortcut.gameObject).onClick += OnClickShortcut;
	}
	
	void OnClickBackBoard (GameObject go)
	{
		ShowTips();
	}
	
	void OnClickShortcut (GameObject go)
	{
		ShowTips();
	}
	
	void Update ()
	{
		if(repositionNow)
		{
			Reposition();
		}
	}
	
	void Reposition ()
	{
		repositionNow = false;
		// j is the next slot to fill. Cards keep their order but close any gaps. For example,
		// cards in slots 1 and 3 move to 0 and 1, and the second one's depth shifts by
		// slotDepth[1] - slotDepth[3] = 60.
		int j = 0;
		for(int i = 0; i < slotOrder.Length; i++)
		{
			UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
			if(shortcut != null)
			{
				UIDragDropContainer newContainer = GetContainerBySlot(j);
				Transform newReparent = newContainer.reparentTarget ? newContainer.reparentTarget : newContainer.transform;
				shortcut.transform.parent = newReparent;
				int oldDepth = slotDepth[i];
				int newDepth = slotDepth[j];
				shortcut.ForwardDepth(newDepth - oldDepth);
				
				// Animates from the card's current transform to its new container over half a
				// second.
				TweenTransform.Begin(shortcut.gameObject, 0.5f, shortcut.transform, newReparent);
				j++;
			}
		}
	}
}
