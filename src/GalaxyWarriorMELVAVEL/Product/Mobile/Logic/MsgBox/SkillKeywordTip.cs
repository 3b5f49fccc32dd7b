/*
 * A tooltip that shows a skill keyword above its description, with marked parts of the description
 * colored. Create instantiates the prefab under the first UIRoot found. GetSize reports the
 * background sprite's size so callers can place the tip.
 */
using GalaxyUtility;
using System;
using UnityEngine;

public class SkillKeywordTip : MonoBehaviour
{
	private UILabel labelText;

	private UISprite spriteBg;

	public Vector2 GetSize()
	{
		Vector2 zero = Vector2.zero;
		zero.x += (float)this.spriteBg.width;
		zero.y += (float)this.spriteBg.height;
		return zero;
	}

	public static SkillKeywordTip Create()
	{
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Skill_Keyword_Tip");
		GameObject gameObject = UnityEngine.Object.Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
		gameObject.transform.parent = UnityEngine.Object.FindObjectOfType<UIRoot>().transform;
		gameObject.transform.localScale = Vector3.one;
		return NGUITools.AddMissingComponent<SkillKeywordTip>(gameObject);
	}

	private void Awake()
	{
		this.spriteBg = base.transform.FindChild("Background").GetComponent<UISprite>();
		this.labelText = base.GetComponent<UILabel>();
	}

	public void UpdateText(string keyword, string comment)
	{
		// The keyword is colored purple; '$' and '<' markers in the comment are colored by
		// StrUtility with purple and blue.
		this.labelText.text = string.Format("[CC66FF]{0}[-]\n{1}", keyword, this.ColorSkillComment(comment));
		// Updates the background straight after the text changes, before any size is read through
		// GetSize.
		this.spriteBg.Update();
	}

	private string ColorSkillComment(string comment)
	{
		string text = StrUtility.ColorString(comment, '$', "[CC66FF]");
		return StrUtility.ColorString(text, '<', "[3399FF]");
	}
}
