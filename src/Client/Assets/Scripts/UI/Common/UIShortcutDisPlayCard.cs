using UnityEngine;

// A shortcut showing one card at full size (CardDetail) in the one-by-one card display list.
public class UIShortcutDisPlayCard : UIShortcut {
	protected int mCardId;

	public void Init(int cardId) {
		mCardId = cardId;
	}

	public override void ProcUpdateView() {
		CardDetail cardDetail = GetComponent<CardDetail>();
		if (cardDetail != null) {
			cardDetail.UpdateCardInfo(mCardId);
		}
	}
}
