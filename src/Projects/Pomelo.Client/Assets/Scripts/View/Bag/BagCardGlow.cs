/*
 * Drives the glow outlines and glow texture of a flippable card view. InitData picks the outline
 * shape, outline colour and glow texture from the card's config entry. Start subscribes to the
 * child UIDoubleFace so each flip switches which face glows. PlayGlowDisappearAnim flashes the
 * glow texture and then fades both faces out. Start and OnEnable both begin with only the back
 * face glowing.
 */
using UnityEngine;

public class BagCardGlow : MonoBehaviour {
	private string[] glowTex = {"Texture/Bag/card_hero_glow", "Texture/Bag/card_equip_glow", "Texture/Bag/card_magic_glow"};
	
	private GameObject mFrontFace;
	private GameObject mBackFace;
	private GameObject mGlowTex;
	private GameObject mFrontFaceGlow;
	private GameObject mBackFaceGlow;
	
	/// <summary>
	/// Card config id set by InitData and read again in onFaceChange when the card turns to its
	/// front.
	/// </summary>
	private int mCid;
	
	// Unity函数，在游戏脚本第一次被调用之前执行此方法
	private void Awake() {
		mFrontFace = transform.FindChild("Card/FrontFace").gameObject;
		mBackFace = transform.FindChild("Card/BackFace").gameObject;
		mGlowTex = transform.FindChild("Card/GlowTex").gameObject;
	}
	
	private void Start() {
		UIDoubleFace uiDoubleFace = GetComponentInChildren<UIDoubleFace>();
		uiDoubleFace.onFaceChanged = new UIDoubleFace.OnFaceChanged(onFaceChange);
		
		Glow(false, true);
	}

	private void OnEnable() {
		Glow(false, true);
	}
	
	public void InitData(int cid) {
		mCid = cid;
		
		addFrontFaceGlow(cid);
		addBackFaceGlow();
		updateGlowTex(cid);
	}
	
	/// <summary>
	/// Toggles the GlowOutline found under each face; a missing face or outline is skipped.
	/// </summary>
	public void Glow(bool enableFront, bool enableBack) {
		if(mFrontFace != null) {
			GlowOutline glowOutline = mFrontFace.GetComponentInChildren<GlowOutline>();
			if(glowOutline != null) {
				glowOutline.Glow(enableFront);
			}
		}
		if(mBackFace != null) {
			GlowOutline glowOutline = mBackFace.GetComponentInChildren<GlowOutline>();
			if(glowOutline != null) {
				glowOutline.Glow(enableBack);
			}
		}
	}
	
	/// <summary>
	/// On the front face, the front outline lights up and the glow texture breathes from
	/// transparent to 60% of the card colour over one second. On the back face, only the back
	/// outline glows.
	/// </summary>
	private void onFaceChange() {
		UIDoubleFace uiDoubleFace = GetComponentInChildren<UIDoubleFace>();
		if(uiDoubleFace.IsFrontFace) {
			Glow(true, false);
			
			GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(mCid);
			int cardColor = cardData.Args.Color;
			Color color = GlowOutline.GetColorByCardColor(cardColor);
			
			TweenColorAnim tweenCA = NGUITools.AddMissingComponent<TweenColorAnim>(mGlowTex);
			tweenCA.Play(new Color(0.0f, 0.0f, 0.0f, 0.0f), color * 0.6f, 1f, GCurve.GetCurve(GCurve.CurveType.BREATH), null);
		}
		else {
			Glow(false, true);
		}
	}
	
	public void PlayGlowDisappearAnim() {
		TweenColorAnim tweenCAOfFrontGlow = NGUITools.AddMissingComponent<TweenColorAnim>(mGlowTex);
		tweenCAOfFrontGlow.Play(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.48f, 0.66f, 0.72f, 1f), 1f, GCurve.GetCurve(GCurve.CurveType.BREATH), null);

		// Invoke looks the method up by its name string, so renaming playDisappearCardAnim
		// silently stops the fade. The fade runs 0.5 s after the flash starts.
		Invoke("playDisappearCardAnim", 0.5f);
	}
	
	private void playDisappearCardAnim() {
		TweenColorAnim tweenCA = NGUITools.AddMissingComponent<TweenColorAnim>(mFrontFace);
		tweenCA.PlayAlphaOnly(1f, 0f, 0.1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
		
		tweenCA = NGUITools.AddMissingComponent<TweenColorAnim>(mBackFace);
		tweenCA.PlayAlphaOnly(1f, 0f, 0.1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
	}
	
	private void updateGlowTex(int cid) {
		GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(cid);
		int style = cardData.GetCardStyle();
		UITexture glowTexture = mGlowTex.GetComponent<UITexture>();
		// Only styles 0, 1 and 2 pick a texture; any other style leaves the current texture
		// unchanged.
		switch(style) {
			case 0:
				glowTexture.mainTexture = Resources.Load(glowTex[0]) as Texture;
				break;
			case 1:
				glowTexture.mainTexture = Resources.Load(glowTex[1]) as Texture;
				break;
			case 2:
				glowTexture.mainTexture = Resources.Load(glowTex[2]) as Texture;
				break;
		}
	}
	
	private void addFrontFaceGlow(int cid) {
		if(mFrontFace) {
			GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(cid);
			int style = cardData.GetCardStyle();
			int cardColor = cardData.Args.Color;
			GlowOutline.OutlineShape outlineShape = getShape(style);
			Color color = GlowOutline.GetColorByCardColor(cardColor);
			
			if(mFrontFaceGlow != null) {
				Destroy(mFrontFaceGlow);
				mFrontFaceGlow = null;
			}
			mFrontFaceGlow = GlowOutline.Create(mFrontFace, outlineShape, color);
			// The front outline sits at depth 3, above the back outline at depth 2.
			NGUIHelper.SetDepth(mFrontFaceGlow.gameObject, 3);
		}
	}
	
	private void addBackFaceGlow() {
		if(mBackFace) {
			if(mBackFaceGlow != null) {
				Destroy(mBackFaceGlow);
				mBackFaceGlow = null;
			}
			mBackFaceGlow = GlowOutline.Create(mBackFace, GlowOutline.OutlineShape.CARD_DETAIL_BACKFACE, GlowOutline.COLOR_CARD_BACK_FACE);
			NGUIHelper.SetDepth(mBackFaceGlow.gameObject, 2);
		}
	}
	
	/// <summary>
	/// Unknown styles fall back to the hero shape.
	/// </summary>
	private GlowOutline.OutlineShape getShape(int cardStyle) {
		GlowOutline.OutlineShape shape = GlowOutline.OutlineShape.CARD_DETAIL_HERO;
		switch(cardStyle) {
			case 0:
				shape = GlowOutline.OutlineShape.CARD_DETAIL_HERO;
				break;
			case 1:
				shape = GlowOutline.OutlineShape.CARD_DETAIL_EQUIP;
				break;
			case 2:
				shape = GlowOutline.OutlineShape.CARD_DETAIL_MAGIC;
				break;
		}
		return shape;
	}
}
