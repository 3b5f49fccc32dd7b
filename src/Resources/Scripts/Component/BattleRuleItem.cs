/*
 * Builds one rule entry for a scrollable list: a title, an optional picture above or below a
 * wrapped comment, and two vertical divider lines sized to the stacked content. UpdateView deletes
 * whatever sits under Content and rebuilds it from top to bottom, moving a running y position down
 * by each widget's height. When the content's scale tween ends at its target, OnFinishTween raises
 * a flag. The next Update consumes that flag and springs the parent scroll panel so the entry is
 * brought into view, or pulls the content back inside the clip when it is shorter than the view.
 */
using UnityEngine;

public class BattleRuleItem : MonoBehaviour {
	public Font font;
	public UIAtlas atlas;

	/// <summary>
	/// NGUI color markup that wraps the already colored comment; {0} receives the comment text.
	/// </summary>
	public string msgFmt = "[40280E]{0}[-]";
	/// <summary>
	/// Top-left start of the first content widget, in Content's local space; its y offset is also
	/// counted in the divider height.
	/// </summary>
	public Vector3 startPos = new Vector3(32,-9,0);

	public int labelWidth = 345;
	public int fontSize = 20;
	/// <summary>
	/// Horizontal gap between the text column and each divider line.
	/// </summary>
	public float border = 20;

	private UILabel labelTitle;
	private Transform transContent;

	void Awake()
	{
		// Requires children named "Title" and "Content"; UpdateView writes only into these.
		labelTitle = transform.Find("Title").GetComponent<UILabel>();
		transContent = transform.Find("Content");
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Set by OnFinishTween; Recenter clears it first, so each request recenters exactly once.
		if (recenterNow) {
			Recenter();
		}
	}

	public void UpdateView(GameConfig.RuleData prop)
	{
		labelTitle.text = ColorSkillComment(prop.Title);

		int n = transContent.childCount;
		// Walks backwards so indices stay valid while the widgets left by a previous UpdateView
		// are destroyed.
		for (int i = n - 1; i >= 0; --i)
		{
			Transform tf = transContent.GetChild(i);
			NGUITools.Destroy(tf.gameObject);
		}

		GameConfig.RuleDataPicture pictureProp = prop.Picture;

		Vector3 pos = startPos;

		if (!string.IsNullOrEmpty(pictureProp.Path))
		{
			// Pos 0 puts the picture above the comment and Pos 1 puts it below; any other value
			// shows no picture at all.
			if (pictureProp.Pos == 0)
			{
				UITexture tex = NGUITools.AddWidget<UITexture>(transContent.gameObject);
				tex.gameObject.AddComponent<BoxCollider2D>();
				tex.gameObject.AddComponent<UIDragScrollView>();
				tex.pivot = UIWidget.Pivot.TopLeft;
                tex.mainTexture = Resources.Load<Texture>(pictureProp.Path);
				
				// Sizes the widget to the texture's native size, so tex.width and tex.height are
				// meaningful for the centering and stepping below.
				tex.MakePixelPerfect();
				tex.transform.localPosition = pos;
				tex.autoResizeBoxCollider = true;
				
				Vector3 v3 = tex.transform.localPosition;
				// Roughly centers the picture in the label column; with x 32, labelWidth 345 and a
				// 145-wide picture this gives (32 + 345 - 145) * 0.5 + 15 = 131.
				v3.x = (v3.x + labelWidth - tex.width) * 0.5f + 15;
				tex.transform.localPosition = v3;
				
				// Local y decreases downwards, so subtracting the height puts the next widget
				// directly under this one.
				pos.y -= tex.height;
			}
		}


		UILabel label = NGUITools.AddWidget<UILabel>(transContent.gameObject);
		label.gameObject.AddComponent<BoxCollider2D>();
		label.gameObject.AddComponent<UIDragScrollView>();
		label.trueTypeFont = font;
		label.fontSize = fontSize;
		// The height starts at one line; ResizeHeight then grows it to fit the wrapped text, so
		// label.height below reflects the full comment.
		label.SetDimensions(labelWidth, fontSize);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.pivot = UIWidget.Pivot.TopLeft;
		label.alignment = NGUIText.Alignment.Left;
		label.spacingY = 3;
		label.text = string.Format(msgFmt, ColorSkillComment(prop.Comment));
		label.transform.localPosition = pos;
		label.autoResizeBoxCollider = true;

		pos.y -= label.height;

		if (!string.IsNullOrEmpty(pictureProp.Path))
		{
			if (pictureProp.Pos == 1)
			{
				UITexture tex = NGUITools.AddWidget<UITexture>(transContent.gameObject);
				tex.gameObject.AddComponent<BoxCollider2D>();
				tex.gameObject.AddComponent<UIDragScrollView>();
				tex.pivot = UIWidget.Pivot.TopLeft;
                tex.mainTexture = Resources.Load<Texture>(pictureProp.Path);

				tex.MakePixelPerfect();
				tex.transform.localPosition = pos;
				tex.autoResizeBoxCollider = true;
				
				Vector3 v3 = tex.transform.localPosition;
				v3.x = (v3.x + labelWidth - tex.width) * 0.5f + 15;
				tex.transform.localPosition = v3;
				
				pos.y -= tex.height;
			}
		}

		// add lines
		float bottomY = pos.y;
		// pos.y is negative here, so its absolute value is the total content height including the
		// start offset; for example -9 - 60 - 100 = -169 gives dividers 169 high, centered at y
		// -84.5.
		bottomY = Mathf.Abs(bottomY);

		UISprite line = NGUITools.AddSprite(transContent.gameObject, atlas, "line1");
		line.MakePixelPerfect();
		// The left divider sits border + 5 left of the column and the right one border - 5 right
		// of its end; Sliced type lets the height stretch without distorting the sprite.
		line.transform.localPosition = new Vector3(pos.x - border - 5, -bottomY * 0.5f, 0);
		line.type = UIBasicSprite.Type.Sliced;
		line.height = Mathf.RoundToInt(bottomY);

		UISprite line2 = NGUITools.AddSprite(transContent.gameObject, atlas, "line1");
		line2.MakePixelPerfect();
		line2.transform.localPosition = new Vector3(pos.x + labelWidth + border - 5, -bottomY * 0.5f, 0);
		line2.type = UIBasicSprite.Type.Sliced;
		line2.height = Mathf.RoundToInt(bottomY);
	}

	private string ColorSkillComment(string comment)
	{
		// The '$' marker pass runs first with [9900CC], then the '<' pass with [0000FF]; title and
		// comment both go through this.
		string ret = GalaxyUtility.StrUtility.ColorString(comment, '$', "[9900CC]");
		ret = GalaxyUtility.StrUtility.ColorString(ret, '<', "[0000FF]");
		return ret;
	}

	#region blank_panel_fix

	public void OnFinishTween()
	{
		TweenScale tween = transContent.GetComponent<TweenScale>();
		// Recenters only when the tween has reached its 'to' scale, not when it stops anywhere
		// else.
		if (!tween.to.Equals(tween.transform.localScale)) 
		{
			return;
		}

		recenterNow = true;
	}

	private bool recenterNow = false;
	private void Recenter()
	{
		// Re-center on the center of the content.
		recenterNow = false;

		UITable table = GetComponentInParent<UITable>();
		UIPanel panel = GetComponentInParent<UIPanel>();
		UIScrollView draggablePanel = panel.GetComponent<UIScrollView>();

		Vector4 clip = panel.finalClipRegion;
		Bounds bounds = draggablePanel.bounds;
		float realHeight = bounds.size.y;
		float cReight = clip.w;

		// Content shorter than the clip: spring back by the constrain offset so the content stays
		// inside the view, keeping only the axes the scroll view can move on.
		if (realHeight < cReight)
		{
			Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);

			if (!draggablePanel.canMoveHorizontally) constraint.x = 0f;
			if (!draggablePanel.canMoveVertically) constraint.y = 0f;

			Transform t = draggablePanel.transform;
			Vector3 pos = t.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);

			SpringPanel.Begin(panel.gameObject, pos, 13f).strength = 8f;
		}
		else
		{
			// Target that brings this item's origin to the panel origin; only y is used, shifted
			// by half of the item's bounds height.
			Vector3 newLocalPos = -panel.cachedTransform.InverseTransformPoint(transform.position);
			Vector3 currentLocalPos = panel.cachedTransform.localPosition;
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, !table.hideInactive);

			newLocalPos.x = panel.cachedTransform.localPosition.x;
			newLocalPos.y += b.extents.y;

			float halfHeight = cReight * 0.5f;

			// With soft clipping the usable half height shrinks by the softness.
			if (draggablePanel.panel.clipping == UIDrawCall.Clipping.SoftClip)
				halfHeight -= draggablePanel.panel.clipSoftness.y;

			float minY = bounds.min.y;
			float maxY = bounds.max.y;
			float bottom = clip.y - halfHeight;
			float top = clip.y + halfHeight;
			float localT = newLocalPos.y - currentLocalPos.y;
			float delta = 0f;

			// Clamps the move so the content's bottom edge (moving up) or top edge (moving down)
			// does not cross the clip edge; a zero offset leaves the panel still.
			if (localT > 0f) delta = Mathf.Min(bottom - minY, localT);
			else if (localT < 0f) delta = Mathf.Max(top - maxY, localT);

			newLocalPos.y = currentLocalPos.y + delta;

			SpringPanel.Begin(panel.cachedGameObject, newLocalPos, 8f);
		}
	}

	#endregion
}
