/*
 * Manages a fixed grid of record slots; cards are written into existing shortcuts rather than
 * added or removed. Init sets vertical sorting and fills the slot-to-index table, and Start
 * attaches a record shortcut to each grid child. Add by slot maps the slot through slotToIndex and
 * mirrors the index for the opposing side. Press, drag-over and hold events are forwarded to the
 * enclosing BattleRoundPanel, and clearing resets each entry to card 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerCardBattleRecord : UIShortcutContainer
{
	public static Vector3 ownStartPos = new Vector3(0f, -165f, 0f);

	public static Vector3 oppStartPos = new Vector3(0f, 165f, 0f);

	/// <summary>
	/// Shared across instances. Only slots 1 to 4 are assigned in Init; slot 0 keeps the array
	/// default of 0, and slots of 5 or more throw.
	/// </summary>
	public static int[] slotToIndex = new int[5];

	protected override void Init()
	{
		mGrid.sorting = UIGrid.Sorting.Vertical;
		// Resulting mapping: slot 2 goes to index 0, slot 3 to 1, slot 4 to 2, and slot 1 to 3.
		slotToIndex[2] = 0;
		slotToIndex[3] = 1;
		slotToIndex[4] = 2;
		slotToIndex[1] = 3;
	}

	private void Start()
	{
		foreach (Transform child in mGrid.GetChildList())
		{
			UIShortcutCardBattleRecord shortcut = child.gameObject.AddMissingComponent<UIShortcutCardBattleRecord>();
			AddShortcut(shortcut);
		}
	}

	public void HoldShortcut(UIShortcutCardBattleRecord shortcut)
	{
		BattleRoundPanel battleRoundPanel = NGUITools.FindInParents<BattleRoundPanel>(base.transform);
		battleRoundPanel.HoldShortcut(shortcut);
	}

	public override void OnPressShortcut(UIShortcut shortcut, bool isPress)
	{
		BattleRoundPanel battleRoundPanel = NGUITools.FindInParents<BattleRoundPanel>(base.transform);
		battleRoundPanel.OnPressShortcut(shortcut, isPress);
	}

	public override void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject)
	{
		BattleRoundPanel battleRoundPanel = NGUITools.FindInParents<BattleRoundPanel>(base.transform);
		battleRoundPanel.OnDragOverShortcut(shortcut, draggedObject);
	}

	public void Add(int cardId, bool isActive, int slot)
	{
		int index = slotToIndex[slot];
		if (!isActive)
		{
			// Counts from the other end for the opposing side. Example: with 8 shortcuts, slot 3
			// maps to index 1 and then to 8 - 1 - 1 = 6.
			index = mShortcutList.Count - 1 - index;
		}
		UIShortcutCardBattleRecord record = (UIShortcutCardBattleRecord)(object)GetShortcutByIndex(index);
		record.Init(cardId);
		record.UpdateView();
	}

	public void Add(int cardId, int index)
	{
		// Takes a grid child index directly, without the slot mapping or the side mirroring.
		Transform child = mGrid.GetChild(index);
		UIShortcutCardBattleRecord record = (UIShortcutCardBattleRecord)(object)GetShortcutByTransform(child);
		record.Init(cardId);
		record.UpdateView();
	}

	public override void DestroyAllShortcut()
	{
		foreach (UIShortcut shortcut in mShortcutList)
		{
			((UIShortcutCardBattleRecord)(object)shortcut).Init(0);
			shortcut.UpdateView();
		}
	}

	public Dictionary<int, int> GetAllCardId()
	{
		Dictionary<int, int> cardIds = new Dictionary<int, int>();
		foreach (UIShortcut shortcut in mShortcutList)
		{
			UIShortcutCardBattleRecord record = (UIShortcutCardBattleRecord)(object)shortcut;
			if (record.IsValid())
			{
				// Keys are the shortcut's list index; only entries passing IsValid are included.
				cardIds.Add(GetIndex(shortcut), record.CardId);
			}
		}
		return cardIds;
	}
}
