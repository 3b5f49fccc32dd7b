/*
 * Shows a hero's portrait with attack and defence bars whose pixel widths scale with the stat
 * values, and shows a card preview while the portrait is held down. Init records which side the
 * panel belongs to and hides it, and Awake caches the sprites and hooks the press handler. On
 * press, mIsActive picks the own or opposing slot panel and the card in slot 2 is shown. On
 * release, the preview is cleared only if this panel opened one.
 */
using UnityEngine;

public class BattleHeroInfoPanel : MonoBehaviour 
{	
	private bool mIsActive;
	
	private UITexture texPortrait;
	private UISprite spriteTotalAttack;
	private UISprite spriteTotalDefence;
	private UISprite spriteEquipDefence;
	private bool isShowCard = false;
	
	/// <summary>
	/// Pixels per stat point: a value of 500 gives RoundToInt(0.036 * 500) = 18 pixels.
	/// </summary>
	public float factor = 0.036f;

	public void Init(bool isActive)
	{
		mIsActive = isActive;
		gameObject.SetActive(false);
	}

	void Awake()
	{
		texPortrait = GetComponent<UITexture>();
		UIEventListener.Get(texPortrait.gameObject).onPress = OnPressPortrait;
		spriteTotalAttack = transform.FindChild("TotalAttack").GetComponent<UISprite>();
		spriteTotalDefence = transform.FindChild("TotalDefence").GetComponent<UISprite>();
		spriteEquipDefence = transform.FindChild("TotalDefence/Background/Equip").GetComponent<UISprite>();
		// The equip overlay starts hidden until UpdateDefence finds defence above hp.
		spriteEquipDefence.alpha = 0f;
	}
	
	public void UpdatePortrait(Texture texture)
	{
		texPortrait.mainTexture = texture;
	}
	
	public void UpdateAttak(int value)
	{
		// A zero or negative value hides the bar rather than drawing it at width 0 or below.
		spriteTotalAttack.alpha = value > 0 ? 1f : 0f;
		spriteTotalAttack.width = Mathf.RoundToInt((float)(factor * value));
	}
	
	public void UpdateDefence(int total, int hp)
	{
		spriteTotalDefence.alpha = total > 0 ? 1f : 0f;
		spriteTotalDefence.width = Mathf.RoundToInt((float)(factor * total));
		
		// The equip segment is the part of total above hp; total 1000 and hp 700 give 300, so the
		// width is RoundToInt(10.8) = 11, and it is hidden when the difference is zero or
		// negative.
		int value = total - hp;
		spriteEquipDefence.width = Mathf.RoundToInt((float)(factor * value));
		spriteEquipDefence.alpha = value > 0 ? 1f : 0f;
	}
	
	public void OnPressPortrait(GameObject go, bool isPress)
	{
        if (isPress) {
            BattleCardSlotPanel panel = Battle.Instance.battle2D.ownSlotPanel;
            if (!mIsActive) {
                panel = Battle.Instance.battle2D.oppSlotPanel;
            }
            // Only slot 2 is read; with no card there the press does nothing and isShowCard stays
            // false.
            UIShortcutCardBattle card = panel.GetShortcutBySlot(2);
            if (card == null) {
                return;
            }
            isShowCard = true;
            CardDisplay cardDisplay = CardDisplay.Instance;
            cardDisplay.SetPopupScale(true);
            cardDisplay.SetPopupScaleAniTime(0.2f);
            cardDisplay.InitData(card.CardId);
        } else {
            // The flag makes a release clear the preview only when this panel opened it.
            if (isShowCard) {
                CardDisplay.Clear();
            }
            isShowCard = false;
        }
	}
}
