using UnityEngine;

// A shortcut showing one card (small card face, its name, how many the player has, a lock).
public class UIShortcutCard : UIShortcut {
	protected int mBaseId;
	protected int mMaterial;
	protected int mCount;

	protected CardSmall cardSmall;
	protected UILabel labelName;
	protected UILabel labelCount;
	protected UISprite spriteLock;
	protected UILabel labelLock;

	public int BaseId {
		get {
			return mBaseId;
		}
	}

	public int Material {
		get {
			return mMaterial;
		}
	}

	public virtual int CardId {
		get {
			if (mBaseId == 0) {
				return 0;
			}
			return mMaterial * GameConfig.DefineValue.CardMaterialOffset + mBaseId;
		}
	}

	public virtual int Count {
		get {
			return mCount;
		}
	}

	public int Cost {
		get {
			GameConfig.CardData data = GameConfig.Prop.propCard.Get(CardId);
			if (data == null) {
				return 0;
			}
			return data.Args.Cost;
		}
	}

	public virtual void Init(int cardId) {
		mBaseId = GameConfig.CardData.GetCardBaseId(cardId);
		mMaterial = GameConfig.CardData.GetCardMaterial(cardId);
	}

	protected virtual void Awake() {
		cardSmall = transform.Find("Card_Small").GetComponent<CardSmall>();
		labelName = transform.Find("Name").GetComponent<UILabel>();
		labelCount = transform.Find("Count").GetComponent<UILabel>();
		spriteLock = transform.Find("Lock").GetComponent<UISprite>();
		labelLock = transform.Find("Lock/Label").GetComponent<UILabel>();
	}

	// shows the card's face, its name and how many there are
	public void UpdateCardInfo(int cardId, int count) {
		GameConfig.CardData data = GameConfig.Prop.propCard.Get(cardId);
		if (data == null) {
			cardSmall.gameObject.SetActive(false);
			return;
		}
		cardSmall.gameObject.SetActive(true);
		cardSmall.UpdateView(cardId);
		labelName.text = data.Name;
		labelCount.text = count.ToString();
	}

	public void Lock(bool value, string text = null) {
		spriteLock.gameObject.SetActive(value);
		labelLock.text = text != null ? text : string.Empty;
	}

	public void SetNameVisible(bool value) {
		labelName.gameObject.SetActive(value);
	}

	public void SetTextColor(Color color) {
		labelName.color = color;
		labelCount.color = color;
	}

	public virtual void EnableDrag(bool value) {
	}

	public virtual void GrayCard(bool gray) {
		cardSmall.GrayCard(gray);
	}
}
