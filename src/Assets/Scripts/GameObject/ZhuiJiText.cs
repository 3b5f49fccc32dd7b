/*
 * Shows a number label next to one side's hero and later fades it away. Show picks the own or
 * opposing anchor by isActive, moves that anchor to the screen position of the matching
 * battlefield point, reuses or instantiates the label under it, and sets the number. It then plays
 * a scale-in tween and stores the current battle round in Round. FadeoutAndDestory picks the
 * anchor the same way and fades and destroys every ZhuiJiText child of it.
 */
using UnityEngine;

public class ZhuiJiText : MonoBehaviour
{
	/// <summary>
	/// Holds Battle.Instance.Round as of the latest Show call; only code in the same assembly can
	/// set it.
	/// </summary>
	public static int Round
	{
		get;
		internal set;
	}

	private static ZhuiJiText create(GameObject anchorGO)
	{
		// Reusing an existing label under the anchor means repeated Show calls update one instance
		// instead of stacking copies.
		ZhuiJiText zhuiJiText = anchorGO.GetComponentInChildren<ZhuiJiText>();
		if ((Object)zhuiJiText == (Object)null)
		{
			GameObject original = Resources.Load<GameObject>("Prefabs/UI/Battle/ZhuiJiText");
			GameObject textObject = NGUITools.AddChild(anchorGO, original);
			zhuiJiText = textObject.GetComponent<ZhuiJiText>();
		}
		return zhuiJiText;
	}

	public static void Show(bool isActive, int num)
	{
		GameObject anchor;
		if (isActive)
		{
			anchor = GameObject.FindGameObjectWithTag("OwnHeroTextExtra");
			Transform ownPoint = ((Component)Battle.Instance.battleField).transform.FindChild("OwnHeroTextExtra");
			// Projects the battlefield point through Camera.main so the UI anchor sits over that
			// world position.
			NGUIHelper.SetTransformPos(anchor, Camera.main, ownPoint.position);
		}
		else
		{
			anchor = GameObject.FindGameObjectWithTag("OppHeroTextExtra");
			Transform oppPoint = ((Component)Battle.Instance.battleField).transform.FindChild("OppHeroTextExtra");
			NGUIHelper.SetTransformPos(anchor, Camera.main, oppPoint.position);
		}
		ZhuiJiText zhuiJiText = create(anchor);
		zhuiJiText.updateLabelNum(num);
		// Scale runs from 1.6 to 1 over 0.3 seconds, so each new number pops in large and settles.
		zhuiJiText.gameObject.AddMissingComponent<TweenScaleAnim>().Play(1.6f * Vector3.one, Vector3.one, 0.3f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		Round = Battle.Instance.Round;
	}

	private void updateLabelNum(int num)
	{
		((Component)base.transform.FindChild("Num")).GetComponent<UILabel>().text = num.ToString();
	}

	public static void FadeoutAndDestory(bool isActive)
	{
		GameObject anchor;
		if (isActive)
		{
			anchor = GameObject.FindGameObjectWithTag("OwnHeroTextExtra");
		}
		else
		{
			anchor = GameObject.FindGameObjectWithTag("OppHeroTextExtra");
		}
		foreach (Transform item in anchor.transform)
		{
			if ((Object)item.GetComponent<ZhuiJiText>() != (Object)null)
			{
				item.gameObject.AddMissingComponent<TweenColorAnim>().PlayAlphaOnly(1f, 0f, 0.2f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
				// The 0.3 second destroy delay outlasts the 0.2 second alpha fade, so the fade
				// completes before removal.
				UnityEngine.Object.Destroy(item.gameObject, 0.3f);
			}
		}
	}
}
