using UnityEngine;

// Drag and drop of a card shortcut (out of a card list into a card set, a battle slot...).
public class UIShortcutCardDragDropItem : UIDragDropItem {
	// what every card drag does first: the tutorial steps waiting for a drag hear of it
	public void OnCommonDragStart() {
		BootcampStepMgr.Instance.OnDragStart(gameObject);
	}


	// the dragged card has moved to its place: it goes away, the set's card and the book's cards of
	// its kind show their new counts, and the screen takes input again
	public void OnFinishTweener() {
		NGUITools.Destroy(gameObject);
		UIShortcutCard card = GetComponent<UIShortcutCard>();
		UIShortcutSetCard target = UIShortcutSetCard.GetItemById(card.CardId);
		if (target != null) {
			target.UpdateView();
		}
		foreach (UIShortcutOpenedCard source in UIShortcutOpenedCard.GetItemByCid(GameConfig.Prop.propCard.Get(card.CardId).Args.Cid)) {
			source.UpdateView();
		}
		UIWindowManager window = FindObjectOfType<UIWindowManager>();
		if (window != null) {
			window.HideMask();
		}
	}

	public EventDelegate.Callback FinishTweener {
		get {
			return OnFinishTweener;
		}
	}
}
