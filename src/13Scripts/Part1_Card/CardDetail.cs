/*
 * Renders the large view of a card as an NGUI widget tree. Awake binds child widgets by name and
 * records where the portrait and name background rest. UpdateCardInfo then turns a card id into
 * config data and a quality, and lays the card out in one of three styles. The style picks the
 * frame row and whether the hero or the plain set of children is shown. The quality (0 to 2,
 * copper, silver and gold by the sprite names) picks rings, flags and frames from the static
 * tables. Awake must run before UpdateCardInfo, and SetHp, GrayCard and LabelDescription act on
 * whichever widgets the last update chose.
 */
using UnityEngine;
using System.Collections;
using GameConfig;
using System.Collections.Generic;
using GalaxyUtility;

public class CardDetail : MonoBehaviour
{
	// config -------------------------------
	public static string[] spriteColorBig = new string[]
	{
		string.Empty,
		"jewel_green_big", "jewel_blue_big", "jewel_purple_big", "jewel_orange_big", "jewel_red_big", "jewel_black_big", "jewel_brown_big"
	};

	/// <summary>
	/// Ring and flag tables like this one have three entries and are indexed directly by quality 0
	/// to 2.
	/// </summary>
	public static string[] spriteCorpRing = new string[]
	{
		"ring_corp_copper", "ring_corp_silver", "ring_corp_gold"
	};

	public static string[] spriteSupportRing = new string[]
	{
		"ring_support_copper", "ring_support_silver", "ring_support_gold"
	};

	public static string[] spriteCountryRing = new string[]
	{
		"ring_country_copper", "ring_country_silver", "ring_country_gold"
	};

	public static string[] spriteCountryName = new string[]
	{
		"title_country_wei", "title_country_shu", "title_country_wu", "title_country_qun", "title_country_han", "title_country_zhu"
	};

	public static string[] spriteColorRing = new string[]
	{
		"frame_quality_big_copper", "frame_quality_big_silver", "frame_quality_big_gold"
	};

	public static string[] spriteTitleFlag = new string[]
	{
		"flag_title_copper", "flag_title_silver", "flag_title_gold"
	};

	/// <summary>
	/// There are four troop badges per quality band, indexed as (mode - 1) + quality * 4. Mode 2 on
	/// a silver card gives 1 + 4 = 5, which is "corp_horse_silver".
	/// </summary>
	public static string[] spriteModeFlag = new string[]
	{
		"corp_bow_copper", "corp_horse_copper", "corp_sword_copper", "corp_halberd_copper",
		"corp_bow_silver", "corp_horse_silver", "corp_sword_silver", "corp_halberd_silver",
		"corp_bow_gold", "corp_horse_gold", "corp_sword_gold", "corp_halberd_gold"
	};

	/// <summary>
	/// This table uses the same style * 3 + quality layout as the frame paths. UpdateCardInfo reads
	/// it only when style is not 0.
	/// </summary>
	public static string[] spriteNameBackgrounds = new string[]
	{
		"name_bg_hero_equip_copper", "name_bg_hero_equip_silver", "name_bg_hero_equip_gold",
		"name_bg_hero_equip_copper", "name_bg_hero_equip_silver", "name_bg_hero_equip_gold",
		"name_bg_magic_copper", "name_bg_magic_silver", "name_bg_magic_gold"
	};

	public static string[] spriteAttr = new string[]
	{
		"ring_attribute_copper", "ring_attribute_silver", "ring_attribute_gold"
	};

	public static string[] spriteHp = new string[]
	{
		"hp_drop_copper", "hp_drop_silver", "hp_drop_gold"
	};

	public static string[] spriteFlagAttack = new string[]
	{
		"flag_attack_copper", "flag_attack_silver", "flag_attack_gold"
	};

	public static string[] spriteFlagDefence = new string[]
	{
		"flag_defence_copper", "flag_defence_silver", "flag_defence_gold"
	};

	// textures
	public static string[] pathTexFrame = new string[]
	{
		"Texture/Card/frame_actor_copper", "Texture/Card/frame_actor_silver", "Texture/Card/frame_actor_gold",
		"Texture/Card/frame_equip_copper", "Texture/Card/frame_equip_silver", "Texture/Card/frame_equip_gold",
		"Texture/Card/frame_magic_copper", "Texture/Card/frame_magic_silver", "Texture/Card/frame_magic_gold"
	};

	/// <summary>
	/// This table uses the same style * 3 + quality layout as pathTexFrame. Only silver and gold
	/// (quality 1 and 2) load a mask, so UpdateCardInfo does not read the copper column.
	/// </summary>
	public static string[] pathTexScrollDetailMask = new string[]
	{
		"Texture/Card/frame_actor_silver_mask", "Texture/Card/frame_actor_silver_mask", "Texture/Card/frame_actor_gold_mask",
		"Texture/Card/frame_equip_silver_mask", "Texture/Card/frame_equip_silver_mask", "Texture/Card/frame_equip_gold_mask",
		"Texture/Card/frame_magic_silver_mask", "Texture/Card/frame_magic_silver_mask", "Texture/Card/frame_magic_gold_mask"
	};

	// variables ----------------------------
	int depthPortrait;

	/// <summary>
	/// The portrait, color, name and description fields start on the plain children and are rebound
	/// by every UpdateCardInfo according to the style.
	/// </summary>
	UITexture texBackground;
	UITexture texFrame;
	UITexture texPortrait;
	UISprite spriteCountry;
	UISprite spriteColor;
	UISprite spriteMode;
	UILabel labelDescription;
	UILabel labelCost;
	UILabel labelHp;
	UILabel labelName;
	UILabel labelTitle;
	UILabel labelSupport;

	// magic cards specific variable
	static Vector3 unMagicNameBgPosition = Vector3.zero;
	/// <summary>
	/// These statics are shared by every CardDetail, and each Awake overwrites them with its own
	/// resting transforms. Style 1 layouts restore the portrait and name background from them.
	/// </summary>
	static Vector3 unMagicPortraitPosition = Vector3.zero;
	static Vector3 unMagicPortraitScale = Vector3.zero;
	/// <summary>
	/// This angle is applied to the name background, and the label gets the opposite angle. Because
	/// the background is the label's child, the two cancel and only the text tilts.
	/// </summary>
	static Vector3 magicNameBgRotation = new Vector3 (0.0f, 0.0f, -11.0f);
	static Vector3 magicPortraitPosition = new Vector3 (0.0f, 80.0f, 0.0f);

	// properties ----------------------------
	public UISprite ModeBg {
		get {
			// The Background child is looked up on each access rather than cached.
			return spriteMode.transform.FindChild ("Background").GetComponent<UISprite> ();
		}
	}

	public UILabel LabelDescription {
		get
		{
			// Returns whichever description label the last UpdateCardInfo bound (hero or plain
			// variant), or the plain one before any update.
			return labelDescription;
		}
	}

	public UISprite HpBg {
		get {
			return labelHp.transform.FindChild ("Background").GetComponent<UISprite> ();
		}
	}

	// functions -----------------------------
	public virtual void Awake () {
		// find component
		texBackground = transform.FindChild ("Background").GetComponent<UITexture> ();
		texFrame = transform.FindChild ("Frame").GetComponent<UITexture> ();
		texPortrait = transform.FindChild ("Portrait").GetComponent<UITexture> ();

		spriteCountry = transform.FindChild ("Country").GetComponent<UISprite> ();
		spriteColor = transform.FindChild ("Color").GetComponent<UISprite> ();
		spriteMode = transform.FindChild ("Mode").GetComponent<UISprite> ();
		labelDescription = transform.FindChild ("Description").GetComponent<UILabel> ();
		labelCost = transform.FindChild ("Cost").GetComponent<UILabel> ();
		labelHp = transform.FindChild ("Hp").GetComponent<UILabel> ();
		labelName = transform.FindChild ("Name").GetComponent<UILabel> ();
		labelTitle = transform.FindChild ("Title").GetComponent<UILabel> ();
		labelSupport = transform.FindChild ("Support").GetComponent<UILabel> ();

		// setup un-magic position
		unMagicNameBgPosition = labelName.transform.Find ("Background").localPosition;
		// These are read from the plain Portrait and Name children before any update moves them.
		unMagicPortraitPosition = texPortrait.transform.localPosition;
		unMagicPortraitScale = texPortrait.transform.localScale;
	}

	/// <summary>
	/// Fills every widget for card cid. A negative id looks up the leader card by its absolute
	/// value and the card table by the negative id itself, falling back to entry 9001 when the
	/// table has none. When the table has an entry but there is no leader card, quality comes from
	/// the opponent's level. The steps run in order: rebind the style's children, set the per-style
	/// widgets, frame and scrolling detail, portrait art, color jewel, name, cost, and finally
	/// skill text.
	/// </summary>
	public virtual void UpdateCardInfo (int cid) {
		// setup text table
		StringTable stringTable = Prop.stringTable;

		// setup values
		int quality = CardData.GetCardMaterial (cid);
		LeaderCard leaderCard = null;
		CardData data = null;

		if (cid < 0) { // it's a target cid
			leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(cid));
			data = Prop.propCard.Get (cid);
			if (data == null) {
				data = Prop.propCard.Get (9001);
			} else {
				// 非己方用户的卡牌
				if (leaderCard == null) {
					quality = Prop.GetLeaderCardMaterial (Battle.Instance.oppInfo.Level);
				}
			}
		} else {
			data = Prop.propCard.Get (cid);
		}

		// setup portrait
		int style = data.GetCardStyle ();
		// Style 0 points the four shared fields at the hero variants and hides the plain ones.
		// Other styles do the reverse, so only one of the two sets is left active.
		if (style == 0) {
			texPortrait = transform.FindChild ("PortraitHero").GetComponent<UITexture> ();
			spriteColor = transform.FindChild ("ColorHero").GetComponent<UISprite> ();
			labelName = transform.FindChild ("NameHero").GetComponent<UILabel> ();
			labelDescription = transform.FindChild ("DescriptionHero").GetComponent<UILabel> ();

			texPortrait.gameObject.SetActive (true);
			spriteColor.gameObject.SetActive (true);
			labelName.gameObject.SetActive (true);
			labelDescription.gameObject.SetActive (true);

			transform.FindChild ("Portrait").gameObject.SetActive (false);
			transform.FindChild ("Color").gameObject.SetActive (false);
			transform.FindChild ("Name").gameObject.SetActive (false);
			transform.FindChild ("Description").gameObject.SetActive (false);
		} else {
			texPortrait = transform.FindChild ("Portrait").GetComponent<UITexture> ();
			spriteColor = transform.FindChild ("Color").GetComponent<UISprite> ();
			labelName = transform.FindChild ("Name").GetComponent<UILabel> ();		
			labelDescription = transform.FindChild ("Description").GetComponent<UILabel> ();

			texPortrait.gameObject.SetActive (true);
			spriteColor.gameObject.SetActive (true);
			labelName.gameObject.SetActive (true);
			labelDescription.gameObject.SetActive (true);

			transform.FindChild ("PortraitHero").gameObject.SetActive (false);
			transform.FindChild ("ColorHero").gameObject.SetActive (false);
			transform.FindChild ("NameHero").gameObject.SetActive (false);
			transform.FindChild ("DescriptionHero").gameObject.SetActive (false);
		}

		// for resetting depth
		if (depthPortrait == 0) {
			// The depth is captured once, from the first portrait bound and before style 1 raises
			// it above the frame, so that style 2 can put it back.
			depthPortrait = texPortrait.depth;
		}

		switch (style) {
		case 0:
			texBackground.gameObject.SetActive (false);
			spriteCountry.gameObject.SetActive (true);

			// Country is 1-based, so Country 1 selects "title_country_wei".
			spriteCountry.spriteName = spriteCountryName [data.Args.Country - 1];
			spriteCountry.transform.FindChild ("Background").GetComponent<UISprite>().spriteName = spriteCountryRing [quality];

			if (data.Args.Title > 0) {
				labelTitle.gameObject.SetActive (true);
				labelTitle.text = stringTable.CardTitleName [data.Args.Title];
				labelTitle.transform.FindChild ("Background").GetComponent<UISprite>().spriteName = spriteTitleFlag[quality];
			} else {
				labelTitle.gameObject.SetActive (false);
			}

			// A leader card's own mode and hp override the table values. A mode of 0 or less hides
			// the badge.
			int modeId = (leaderCard != null) ? leaderCard.Mode : data.Args.Mode;
			if (modeId > 0) {
				spriteMode.gameObject.SetActive (true);
				spriteMode.spriteName = spriteModeFlag [(modeId - 1) + (quality * 4)];
				spriteMode.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteCorpRing[quality];
			} else {
				spriteMode.gameObject.SetActive (false);
			}

			if (data.Args.Support > 0) {
				labelSupport.gameObject.SetActive (true);
				labelSupport.text = stringTable.SupportName [data.Args.Support];
				labelSupport.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteSupportRing[quality];
			} else {
				labelSupport.gameObject.SetActive (false);
			}

			int hp = (leaderCard != null) ? leaderCard.Hp : data.Args.Hp;
			labelHp.gameObject.SetActive (true);
			labelHp.text = hp.ToString () ;
			labelHp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = spriteHp[quality];
			labelHp.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteAttr[quality];

			break;

		case 1:
			texBackground.gameObject.SetActive (true);

			spriteCountry.gameObject.SetActive (false);
			spriteMode.gameObject.SetActive (false);
			labelTitle.gameObject.SetActive (false);
			labelSupport.gameObject.SetActive (false);

			// Style 1 reuses the hp label for a stat. Attack wins when it is positive, defence
			// shows only when attack is 0 or less, and the label hides when neither is positive.
			if (data.Args.Atk > 0) {
				labelHp.gameObject.SetActive (true);
				labelHp.text = data.Args.Atk.ToString ();
				labelHp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = spriteFlagAttack[quality];
				labelHp.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteAttr[quality];
			} else {
				if (data.Args.Def > 0) {
					labelHp.gameObject.SetActive (true);
					labelHp.text = data.Args.Def.ToString ();
					labelHp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = spriteFlagDefence[quality];
					labelHp.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteAttr[quality];
				} else {
					labelHp.gameObject.SetActive (false);
				}
			}

			// The portrait is drawn over the frame here. Scale and position go back to the values
			// Awake recorded, which undoes any earlier style 2 layout on this widget.
			texPortrait.depth = texFrame.depth + 1; // over frame
			texPortrait.transform.localScale = unMagicPortraitScale;
			texPortrait.transform.localPosition = unMagicPortraitPosition;

			texBackground.mainTexture = Resources.Load<Texture> (data.BackgroundPath);
			break;

		case 2:
			texBackground.gameObject.SetActive (false);
			spriteCountry.gameObject.SetActive (false);
			spriteMode.gameObject.SetActive (false);
			labelHp.gameObject.SetActive (false);
			labelTitle.gameObject.SetActive (false);
			labelSupport.gameObject.SetActive (false);

			// The depth captured on the first update is restored, and the portrait is placed 80
			// units up at unit scale.
			texPortrait.depth = depthPortrait; // reset to default
			texPortrait.transform.localScale = Vector3.one;
			texPortrait.transform.localPosition = magicPortraitPosition;
			break;

		default:
			break;
		}

		// setup frame border
		texFrame.mainTexture = Resources.Load<Texture> (pathTexFrame [(style * 3) + quality]);
		UITextureScrollDetail scrollDetail = texFrame.GetComponent<UITextureScrollDetail> ();
		scrollDetail.mainTex = texFrame.mainTexture;
		// Silver and gold get a mask and a tint for the scrolling detail layer. Copper only clears
		// the tint and keeps whatever mask was already set.
		switch (quality) {
		case 2:
			scrollDetail.maskTex = Resources.Load<Texture>(pathTexScrollDetailMask[(style*3) + quality]);
			scrollDetail.detailTintColor = new Color32((byte)236, (byte)255, (byte)120, (byte)255);
			break;
			
		case 1:
			scrollDetail.maskTex = Resources.Load<Texture>(pathTexScrollDetailMask[(style*3)+quality]);
			scrollDetail.detailTintColor = new Color32((byte)118, (byte)238, (byte)255, (byte)255);
			break;
		
		case 0: // hide detail texture
			scrollDetail.detailTintColor = Color.clear;
			break;
		}

		// Style 0 scrolls more slowly than styles 1 and 2, and both pairs keep V at three times U.
		switch (style) {
		case 0:
			scrollDetail.scrollSpeedU = 0.025f;
			scrollDetail.scrollSpeedV = 0.075f;
			break;

		case 1:
		case 2:
			scrollDetail.scrollSpeedU = 0.04f;
			scrollDetail.scrollSpeedV = 0.12f;
			break;
		}

		// setup main texture
		string path = (leaderCard != null) ? PlayerData.ArtPath : data.ArtPath;
		if (!string.IsNullOrEmpty (path)) {
			texPortrait.mainTexture = data.LoadArt (path); 
			string noiseTexPath = data.NoiseTexPath;
			// Only gold cards whose noise texture loads get a heat distortion component, fed the
			// portrait just assigned as its main texture and the noise as its control texture.
			if (quality == 2 && !string.IsNullOrEmpty(noiseTexPath)) {
				Texture noiseTex = Resources.Load<Texture>(noiseTexPath);
				if (noiseTex != null) {
					// add heat distortion
					UITextureHeatDistortion heatDistortion = texPortrait.gameObject.AddComponent<UITextureHeatDistortion>();
					heatDistortion.mainTex = texPortrait.mainTexture;
					heatDistortion.controlTex = noiseTex;
				}
			}
		}
		else texPortrait.mainTexture = null;


		// content
		bool isShowColor = data.ShowColor();
		// The jewel index is Color - 1 into spriteColorBig, whose entry 0 is empty, so Color 2
		// gives "jewel_green_big". The ring comes from quality, and the whole jewel is hidden when
		// ShowColor is false.
		if (isShowColor)
		{
			spriteColor.spriteName = spriteColorBig[data.Args.Color - 1];
			spriteColor.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteColorRing[quality];
		}
		spriteColor.gameObject.SetActive (isShowColor);

		labelName.text = (leaderCard != null) ? PlayerData.Name : data.Name;
		// Style 0 leaves the name background untouched. For style 2, the label turns +11 degrees
		// and its child background -11, so the background stays level while the text tilts. Style
		// 1 resets both rotations and puts the background back where Awake found it.
		if (style != 0) {
			UISprite bgSprite = labelName.transform.FindChild("Background").GetComponent<UISprite> ();
			bgSprite.spriteName = spriteNameBackgrounds [(style * 3) + quality];
			if (style == 2) { // magic cards
				bgSprite.transform.localPosition = Vector3.zero;
				bgSprite.transform.localRotation = Quaternion.Euler (magicNameBgRotation);
				labelName.transform.localRotation = Quaternion.Euler (-magicNameBgRotation);
			} else {
				bgSprite.transform.localPosition = unMagicNameBgPosition;
				bgSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
				labelName.transform.localRotation = Quaternion.Euler (Vector3.zero);
			}
		}

		labelCost.text = data.Args.Cost.ToString ();

		// skill text
		string skillText = string.Empty;
		if (leaderCard != null) {
			skillText = leaderCard.GetSkillText();
		} else {
			skillText = data.GetSkillText ();
		}

        // NGUI color tags wrap the skill text: white on style 0 cards and black on the others.
        if (style == 0)
        {
            labelDescription.text = string.Format("[FFFFFF]{0}[-]", skillText);

        }
        else
        {
            labelDescription.text = string.Format("[000000]{0}[-]", skillText);
        }
	}

	/// <summary>
	/// Writes straight to the hp label without touching its icons or visibility, so on style 1 it
	/// replaces the attack or defence value shown.
	/// </summary>
	public void SetHp(int newValue) {
		labelHp.text = newValue.ToString ();
	}

	/// <summary>
	/// Returns the label's current text, which after a style 1 update holds attack or defence
	/// rather than hp.
	/// </summary>
	public string GetHp() {
		return labelHp.text;
	}

	// front child uiwidget by certain depth
	public void ForwardDepth(int value) {
		// GetComponentsInChildren without includeInactive skips inactive widgets and includes any
		// on this object itself, so widgets hidden at the time are not shifted.
		UIWidget[] widgets = GetComponentsInChildren<UIWidget> ();
		foreach (UIWidget widget in widgets) {
			widget.depth += value;
		}
	}

	// find keyword
	void FindKeyword(string comment, ref HashSet<int> keywords) {
		PropKeyword propKeyword = Prop.propKeyword;
		foreach (System.Collections.DictionaryEntry entry in propKeyword) {
			KeywordData data = (KeywordData)entry.Value;
			if (comment.Contains(data.Keyword))
			{
				keywords.Add(data.Id);
			}
		}
	}

	string ColorSkillComment(string comment)
	{
		string newComment = StrUtility.ColorString(comment, '$', "[9900CC]");
		return StrUtility.ColorString(newComment, '<', "[0000FF]");
	}

	// gray card
	public void GrayCard(bool gray) {
		// Passes 0 to gray the card and 1 to restore it, for both portrait and background. Frame
		// and sprites are left as they are.
		if (gray) {
			NGUIHelper.GrayUITexture(texPortrait, 0.0f);
			NGUIHelper.GrayUITexture(texBackground, 0.0f);
		} else {
			NGUIHelper.GrayUITexture(texPortrait, 1.0f);
			NGUIHelper.GrayUITexture(texBackground, 1.0f);
		}
	}
}
