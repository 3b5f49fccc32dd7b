/*
 * Adds a wait slot to the opponent's card slot panel. It holds one card that is waiting to be
 * played. The opponent's hand panel checks this slot first when it picks a card to take out.
 */
using UnityEngine;

public class BattleOppCardSlotPanel : BattleCardSlotPanel
{
	UIDragDropContainer waitSlotContainer;
	
	protected override void Awake ()
	{
		base.Awake ();
		waitSlotContainer = transform.Find("WaitSlot/Container").GetComponent<UIDragDropContainer>();
	}
	
	public UIShortcutCardBattle GetWaitShortcut()
	{
		UIDragDropContainer container = waitSlotContainer;
		Transform reparent = container.reparentTarget ? container.reparentTarget : container.transform;
		UIShortcutGrid grid = reparent.GetComponent<UIShortcutGrid>();
		// Only the first child of the wait slot's grid is looked at, and null is returned when the
		// slot is empty.
		Transform child = grid.GetChild(0);
		if(child != null)
		{
			return child.GetComponent<UIShortcutCardBattle>();
		}
		return null;
	}
	
	public void PutWaitCard(UIShortcutCardBattle shortcut)
	{
		UIDragDropContainer container = waitSlotContainer;
		Transform reparent = container.reparentTarget ? container.reparentTarget : container.transform;
		shortcut.transform.parent = reparent;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		// After the 0.3 second move, OnReposition runs once, and the one-shot delegate then
		// removes itself.
		TweenTransform tween = TweenTransform.Begin(shortcut.gameObject, 0.3f, shortcut.transform, reparent);
		EventDelegate del = new EventDelegate(OnReposition);
		del.oneShot = true;
		tween.AddOnFinished(del);
	}
}
