using UnityEngine;

// A shortcut showing one kind of item (extend bags) and how many the player has.
public class UIShortcutItem : UIShortcut {
	protected int mItemId;
	protected int mCount;

	public int ItemId {
		get {
			return mItemId;
		}
	}

	GameConfig.ItemData Config {
		get {
			return GameConfig.Prop.propItem.Get(mItemId);
		}
	}

	public int Order {
		get {
			GameConfig.ItemData data = Config;
			return data != null ? data.Order : 0;
		}
	}

	public string Name {
		get {
			GameConfig.ItemData data = Config;
			return data != null ? data.Name : string.Empty;
		}
	}

	public void Init(int itemId) {
		mItemId = itemId;
	}
}
