/*
 * Shows the current round number and the cards each side played this round through two history
 * panels, one for the owner and one for the opponent. When a new round starts, the finished
 * round's cards are handed to the shortcut container as a record. The history panels are then
 * emptied. Pressing a record card opens a card preview, and dragging over another record card
 * switches the preview to that card.
 */
using UnityEngine;

public class BattleRoundPanel : MonoBehaviour 
{
	BattleCardHistoryPanel ownPanel;
	BattleCardHistoryPanel oppPanel;
	UILabel labelRound;
	UIShortcutCardBattleRecord holdShortcut;
	UIShortcutContainerBattleRound mShortcutContainer;
	
	void Awake ()
	{
		ownPanel = transform.FindChild("Battle_Own_History").GetComponent<BattleCardHistoryPanel>();
		ownPanel.Init(true);
		oppPanel = transform.FindChild("Battle_Opp_History").GetComponent<BattleCardHistoryPanel>();
		oppPanel.Init(false);
		labelRound = transform.FindChild("BtnTitle/Label").GetComponent<UILabel>();
		mShortcutContainer = GetComponent<UIShortcutContainerBattleRound>();
	}
	
	public void SetRound (int round)
	{
		labelRound.text = GameConfig.Prop.ChineseNumber(round);
	}
	
	public void FreshToNewRound (int round, bool init = false)
	{
		SetRound(round);
		// The cards of the round that just ended are archived under round - 1. An initial refresh,
		// or round 1, has no previous round to archive.
		if(!init && round > 1)
		{
			var ownCards = ownPanel.GetAllCardId();
			var oppCards = oppPanel.GetAllCardId();
			mShortcutContainer.AddNewRound(ownCards, oppCards, round-1);
		}
		ownPanel.Clear();
		oppPanel.Clear();
	}
	
	public void ClearHistory()
	{
		ownPanel.Clear();
		oppPanel.Clear();
		mShortcutContainer.DestroyAllShortcut();
		SetRound(0);
	}
	
	public void AddHistory (bool isActive, int cardId, int slot)
	{
		if(isActive)
		{
			ownPanel.Add(cardId, slot);
		}
		else
		{
			oppPanel.Add(cardId, slot);
		}
	}
	
	public int[] GetCardIds (bool isActive)
	{
		var panel = ownPanel;
		if(!isActive)
		{
			panel = oppPanel;
		}
		// A fixed array of five entries, filled by key from the panel's cards. Keys must fall in 0
		// to 4, and entries with no card stay 0.
		int[] ret = new int[5];
		var cards = panel.GetAllCardId();
		foreach(var kv in cards)
		{
			ret[kv.Key] = kv.Value;
		}
		return ret;
	}
	
	public void HoldShortcut(UIShortcutCardBattleRecord shortcut)
	{
		// Invalid record cards open no preview.
		if(!shortcut.IsValid())
		{
			return;
		}
		holdShortcut = shortcut;
		CardDisplay display = CardDisplay.Instance;
		display.SetPopupScale(true);
        // The preview pops up with a scale animation lasting 0.2 seconds.
        display.SetPopupScaleAniTime(0.2f);
		display.InitData(holdShortcut.CardId);
	}
	
	public void OnPressShortcut(UIShortcut shortcut, bool isPress)
	{
		if(isPress)
		{
			HoldShortcut((UIShortcutCardBattleRecord)shortcut);
		}
		else
		{
			// Letting go ends the hold and closes the preview.
			holdShortcut = null;
            CardDisplay.Clear();
		}
	}
	
	public void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject)
	{
        if (holdShortcut == null)
        {
            return;
        }

        CardDisplay display = FindObjectOfType<CardDisplay>();
        if (display == null)
        {
            return;
        }

        UIShortcutCardBattleRecord scbr = (UIShortcutCardBattleRecord)shortcut;
        // The preview is only switched when the drag moves onto a different card than the one
        // being held.
        if (scbr.Equals(holdShortcut))
        {
            return;
        }
        HoldShortcut(scbr);
	}
}
