/*
 * Slides a round banner in from the right screen edge and then fades it out. StartRound sets the
 * text and starts the position tween. When that tween finishes, the alpha tween starts. When the
 * alpha tween finishes, both tweens are rewound and the banner returns to its start position for
 * the next round.
 */
using UnityEngine;

public class BattleBillBoardPanel : MonoBehaviour 
{
	Vector3 originPos;
	TweenAlpha mTweenAlpha;
	TweenPosition mTweenPosition;
	public int Round
	{
		get { return mRound; }
	}
	void Awake()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
		// Screen width converted to NGUI units under the top UIRoot. It is used both as the
		// off-screen start x and as the banner's full width.
		float SW = Screen.width * root.pixelSizeAdjustment;

		originPos = transform.localPosition;
		originPos.x = SW;
		transform.localPosition = originPos;

		mTweenAlpha = GetComponent<TweenAlpha>();
		mTweenAlpha.AddOnFinished(BillboardTweenFinish);

		mTweenPosition = GetComponent<TweenPosition>();
		mTweenPosition.AddOnFinished(BillboardTweenPostionFinish);
		// The position tween always starts from the off-screen point, so each round slides in from
		// the same place.
		mTweenPosition.from = originPos;

		labelText = transform.FindChild("Text").GetComponent<UILabel>();
		UISprite background = transform.Find("Background").GetComponent<UISprite>();
		background.width = Mathf.RoundToInt(SW);
	}

	UILabel labelText;
	int mRound = 0;
	public void StartRound(int round)
	{
		labelText.text = GameConfig.Prop.GetText(11301, GameConfig.Prop.ChineseNumber(round));
		mTweenPosition.enabled = true;
		mRound = round;
		GLog.Log("round = " + round);
	}

	public void BillboardTweenPostionFinish()
	{
		mTweenAlpha.enabled = true;
	}
	/// <summary>
	/// Runs when the fade ends. Rewinding both tweens and restoring originPos leaves the banner
	/// ready for the next StartRound.
	/// </summary>
	public void BillboardTweenFinish()
	{
		mTweenPosition.ResetToBeginning();
		mTweenAlpha.ResetToBeginning();
		transform.localPosition = originPos;
	}
}
