using UnityEngine;

/// <summary>
/// Vip等级
/// </summary>
public class VipLevel : MonoBehaviour {
	private UISprite spriteLevel;

	/// <summary>
	/// Gets the sprite level.
	/// </summary>
	/// <value>The sprite level.</value>
	public UISprite SpriteLevel {
		get {
			return spriteLevel;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {
		spriteLevel = transform.Find("Sprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetValue(int value) {
		string spriteName = string.Format("VIP{0}", value);

		UIButton button = GetComponentInChildren<UIButton>();
		// When the button tweens this sprite, its normalSprite is set instead, since the button
		// resets the sprite on state changes. Value 3 gives "VIP3".
		if (button != null && button.tweenTarget == spriteLevel.gameObject) {
			button.normalSprite = spriteName;
		} else {
			spriteLevel.spriteName = spriteName;
		}
	}
}
