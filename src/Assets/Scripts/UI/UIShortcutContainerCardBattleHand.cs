/*
 * Handles touch input on the battle hand. A press starts a timer that opens the card preview after
 * holdSeconds, and releasing cancels the timer and clears the preview. A click opens the preview
 * with put-to-battle enabled. waitTips is set on press and cleared on drag start and drag end, so
 * on a shortcut with an onPress handler a click after a drag is ignored. Dragging over another
 * card during a hold switches the preview to that card, and children sort by AwakeTm ascending.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerCardBattleHand : UIShortcutContainer
{
	/// <summary>
	/// Delay between press and the Invoke of HoldShortcut.
	/// </summary>
	public float holdSeconds = 0.5f;

	/// <summary>
	/// The card currently pressed; set to null on release, so a late HoldShortcut call returns
	/// without effect.
	/// </summary>
	private UIShortcutCardBattle holdShortcut;

	private bool waitTips;

	/// <summary>
	/// Public and called by name through Invoke. It opens the preview for holdShortcut without
	/// setting put-to-battle or background-close.
	/// </summary>
	public void HoldShortcut()
	{
		if ((Object)holdShortcut == (Object)null)
		{
			return;
		}
		CardDisplay instance = CardDisplay.Instance;
		instance.SetPopupScale(true);
		instance.SetPopupScaleAniTime(0.2f);
		instance.InitData(holdShortcut.CardId);
	}

	public override void OnDragStartShortcut(UIShortcut shortcut)
	{
		waitTips = false;
	}

	public override void OnDragEndShortcut(UIShortcut shortcut)
	{
		waitTips = false;
	}

	public override void OnClickShortcut(UIShortcut shortcut)
	{
		if (Battle.Instance.watchMode)
		{
			return;
		}
		// A true result from CardDisplay.Clear ends the click here, so no new preview opens on the
		// same click.
		if (CardDisplay.Clear())
		{
			return;
		}
		UIEventListener listener = shortcut.GetComponent<UIEventListener>();
		// With an onPress listener attached, a click counts only if a press set waitTips and no
		// drag cleared it afterwards.
		if (listener.onPress != null && !waitTips)
		{
			return;
		}
		UIShortcutCardBattle cardShortcut = (UIShortcutCardBattle)(object)shortcut;
		CardDisplay instance = CardDisplay.Instance;
		instance.SetPopupScale(true);
		instance.SetPopupScaleAniTime(0.2f);
		instance.EnablePutToBattle(true);
		instance.EnableBackgroundClose(false);
		instance.InitData(cardShortcut.CardId);
		if (listener.onPress != null)
		{
			// Resets the flag, so the next click needs a fresh press.
			waitTips = false;
		}
	}

	public override void OnPressShortcut(UIShortcut shortcut, bool isPress)
	{
		if (Battle.Instance.watchMode)
		{
			return;
		}
		if (isPress)
		{
			waitTips = true;
			holdShortcut = (UIShortcutCardBattle)(object)shortcut;
			// The method name string must match HoldShortcut, and the CancelInvoke on release uses
			// the same string.
			Invoke("HoldShortcut", holdSeconds);
			return;
		}
		holdShortcut = null;
		CancelInvoke("HoldShortcut");
		// Release clears the preview whether the hold timer opened it or a click did.
		CardDisplay.Clear();
	}

	public override void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject)
	{
		// Acts only during an active hold and while a CardDisplay exists in the scene.
		if (!((Object)holdShortcut == (Object)null))
		{
			CardDisplay cardDisplay = Object.FindObjectOfType<CardDisplay>();
			if (!((Object)cardDisplay == (Object)null))
			{
				// Dragging over the card already shown leaves the preview as it is.
				if (((Object)((UIShortcutCardBattle)(object)shortcut)).Equals((object)holdShortcut))
				{
					return;
				}
				holdShortcut = (UIShortcutCardBattle)(object)shortcut;
				HoldShortcut();
			}
		}
	}

	public override void OnSortingChild(List<Transform> list)
	{
		list.Sort(OnSortingTransform);
	}

	private int OnSortingTransform(Transform trans0, Transform trans1)
	{
		UIShortcutCardBattle shortcut0 = (UIShortcutCardBattle)(object)GetShortcutByTransform(trans0);
		UIShortcutCardBattle shortcut1 = (UIShortcutCardBattle)(object)GetShortcutByTransform(trans1);
		return OnSortingShortcut(shortcut0, shortcut1);
	}

	/// <summary>
	/// Compares only AwakeTm and returns -1, 0 or 1. Example: a.AwakeTm 5 and b.AwakeTm 3 give
	/// scoreA 1 and a result of 1, so a sorts after b.
	/// </summary>
	private int OnSortingShortcut(UIShortcutCardBattle a, UIShortcutCardBattle b)
	{
		int scoreA = 0;
		int scoreB = 0;
		int weight = 1;
		if (a.AwakeTm > b.AwakeTm)
		{
			scoreA += weight;
		}
		else if (a.AwakeTm < b.AwakeTm)
		{
			scoreB += weight;
		}
		return scoreA - scoreB;
	}

	public void EnableDrag(bool value)
	{
		foreach (UIShortcut shortcut in mShortcutList)
		{
			((UIShortcutCardBattle)(object)shortcut).EnableDrag(value);
		}
	}

	public void AddHandCard(UIShortcutCardBattle shortcut, bool isActive)
	{
		// Re-inits the card with its own CardId and the given side before pushing it. The scale is
		// reset after the push.
		shortcut.Init(shortcut.CardId, isActive);
		PushShortcut(shortcut);
		shortcut.transform.localScale = Vector3.one;
	}
}
