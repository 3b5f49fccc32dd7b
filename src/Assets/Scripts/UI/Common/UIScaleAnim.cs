/*
 * Pulses an object's scale: Play tweens from one scale to another, and a finish callback then
 * plays the same tween back.
 */
using UnityEngine;

[RequireComponent(typeof(TweenScale))]
public class UIScaleAnim : MonoBehaviour {
	private TweenScale mTweenScale;

	public void Play(Vector3 from, Vector3 to, float time) {
		mTweenScale = NGUITools.AddMissingComponent<TweenScale>(this.gameObject);
		mTweenScale.from = from;
		mTweenScale.to = to;
		mTweenScale.duration = time;
		
		mTweenScale.PlayForward();
		EventDelegate onFinished = new EventDelegate(onPlayForwardFinished);
		// oneShot removes the callback after its first call, so the reverse run does not start yet
		// another reverse.
		onFinished.oneShot = true;
		mTweenScale.AddOnFinished(onFinished);
	}

	void onPlayForwardFinished() {
		mTweenScale.PlayReverse();
	}
}
