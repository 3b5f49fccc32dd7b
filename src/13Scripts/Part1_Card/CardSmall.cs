/*
 * Renders the compact card view. Awake sizes and layers the frame, portrait and background, and
 * disables any masking script on the portrait. UpdateView turns a card id into config data and a
 * quality, loads the frame for that quality, and picks background and portrait UVs by style. It
 * then fills the color jewel, cost and portrait, keeps grayable copies of each texture in step,
 * and records the id.
 */
using UnityEngine;

public class CardSmall : MonoBehaviour
{
	// setup -------------------------
	public static string[] spriteColorName = new string[]
	{
		string.Empty,
		"jewel_green_big", "jewel_blue_big", "jewel_purple_big", "jewel_orange_big", "jewel_red_big", "jewel_black_big", "jewel_brown_big"
	};
	
	public static string[] spriteColorRing = new string[]
	{
		"frame_quality_copper", "frame_quality_silver", "frame_quality_gold"
	};
	// textures
	public static string[] pathTexFrame = new string[]
	{
		"Texture/Card/frame_small_copper", "Texture/Card/frame_small_silver", "Texture/Card/frame_small_gold"
	};

	/// <summary>
	/// Both rects crop the texture to 0.16–0.84 horizontally and 0.05–0.95 vertically, and the two
	/// hold the same values.
	/// </summary>
	public static Rect uvRectDefault = new Rect (0.16f, 0.05f, 0.68f, 0.9f);
	public static Rect uvRectHero = new Rect (0.16f, 0.05f, 0.68f, 0.9f);

	// variables ----------------------
	protected UITexture texBackground;
	protected UITexture texFrame;
	protected UITexture texPortrait;
	protected GameObject objColor;
	protected UILabel labelCost;

	// card base information
	protected int mCardId;
	public int CardId {
		get {
			return mCardId;
		}
	}

	// functions --------------------
	void Awake ()
	{
		// frame
		texFrame = transform.FindChild("Frame").GetComponent<UITexture>();
		texFrame.MakePixelPerfect();

		// portrait
		texPortrait= transform.FindChild("Portrait").GetComponent<UITexture>();
		texPortrait.width = 182;
		texPortrait.height = 242;
		// Depths are set relative to the frame: the portrait one below it and the background one
		// below the portrait, so the frame draws on top.
		texPortrait.depth = texFrame.depth - 1;

		// background
		texBackground = transform.FindChild ("Background").GetComponent<UITexture> ();
		texBackground.width = 124;
		texBackground.height = 164;
		texBackground.uvRect = uvRectDefault;
		texBackground.depth = texPortrait.depth - 1;
		
		// content
		objColor = transform.FindChild ("Color").gameObject;
		// The cost label is searched for anywhere under the Cost child.
		labelCost = transform.FindChild("Cost").GetComponentInChildren<UILabel>();

		// main-texture gray child script
		UITextureMasked maskScript = texPortrait.GetComponent<UITextureMasked> ();
		if (maskScript != null) {
			maskScript.enabled = false;
		}
	}

	/// <summary>
	/// A negative id looks up a leader card by its absolute value and the table by the id itself,
	/// falling back to entry 9001. When the table has an entry but there is no leader card, quality
	/// is taken from the opponent's level.
	/// </summary>
	public virtual void UpdateView(int cid)
	{		
		// query card data from config
		int quality = GameConfig.CardData.GetCardMaterial(cid);
		LeaderCard leaderCard = null;
		GameConfig.CardData data = null;
		
		if (cid < 0) { // it's a target cid
			leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(cid));
			data = GameConfig.Prop.propCard.Get (cid);
			if (data == null) {
				data = GameConfig.Prop.propCard.Get (9001);
			} else {
				// 非己方用户的卡牌
				if (leaderCard == null) {
					quality = GameConfig.Prop.GetLeaderCardMaterial(Battle.Instance.oppInfo.Level);
				}
			}
		} else {
			data = GameConfig.Prop.propCard.Get (cid);
		}
		
		
		// setup textures
		texFrame.mainTexture = Resources.Load<Texture> (pathTexFrame [quality]);
		
		if (data.GetCardStyle () == 0) {
			texBackground.gameObject.SetActive(false);
			texPortrait.uvRect = uvRectHero;
		} else {
			texBackground.gameObject.SetActive(true);
			texBackground.mainTexture = Resources.Load<Texture> (data.BackgroundPath);
			texPortrait.uvRect = uvRectDefault;
		}
		
		// Each grayable component is refreshed only after its texture has been assigned above, so
		// graying uses the new art.
		UITextureGrayable grayable = texFrame.GetComponent<UITextureGrayable> ();
		if (grayable != null) {
			grayable.mainTex = texFrame.mainTexture;
		}
		
		grayable = texBackground.GetComponent<UITextureGrayable> ();
		if (grayable != null) {
			grayable.mainTex = texBackground.mainTexture;
		}

		// content
		bool isShowColor = data.ShowColor ();
		if (isShowColor)
		{
			// Color is offset by one into spriteColorName, whose entry 0 is empty, so Color 3
			// gives "jewel_blue_big".
			objColor.transform.FindChild("Flag").GetComponent<UISprite>().spriteName = spriteColorName[data.Args.Color - 1];
			objColor.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteColorRing[quality];
		}
		objColor.SetActive (isShowColor);
		
		labelCost.text = data.Args.Cost.ToString ();
		
		string path = (leaderCard != null) ? PlayerData.ArtPath : data.ArtPath;
		// An empty path leaves the portrait as it was, and a load that returns null hides it.
		if (!string.IsNullOrEmpty(path)) {
			Texture tex = data.LoadArt(path);
			if (tex != null) {
				texPortrait.gameObject.SetActive(true);
				texPortrait.mainTexture = tex;
			} else {
				texPortrait.gameObject.SetActive(false);
			}
		}
			
		grayable = texPortrait.GetComponent<UITextureGrayable> ();
		if (grayable != null) {
			grayable.mainTex = texPortrait.mainTexture;
		}
		
		// CardId reports the id of the last update that reached this line.
		mCardId = cid;
	}
	
	public void GrayCard(bool gray) {
		if (gray) {
			NGUIHelper.GrayUITexture(texPortrait, 0.0f);
			NGUIHelper.GrayUITexture(texBackground, 0.0f);
		} else {
			NGUIHelper.GrayUITexture(texPortrait, 1.0f);
			NGUIHelper.GrayUITexture(texBackground, 1.0f);
		}
	}
	
	// front child uiwidget by certain depth
	public void ForwardDepth(int value) {
		UIWidget[] widgets = GetComponentsInChildren<UIWidget> ();
		foreach (UIWidget widget in widgets) {
			widget.depth += value;
		}
	}
}
