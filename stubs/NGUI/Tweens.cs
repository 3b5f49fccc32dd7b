// Stand-in for NGUI's tweens (UITweener and TweenAlpha/Position/Scale/Rotation/Transform/Height), UIPlayTween,
// SpringPanel, SpringPosition and UISpriteAnimation. Tweens advance with the engine stand-in's Time.deltaTime in
// Update, apply their value to the target and fire onFinished when done.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Math.Abs(duration > 0f ? 1f / duration : 1000f) * Math.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Start () { Update(); }

	protected void Update ()
	{
		float delta = Time.deltaTime;
		float time = Time.time;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += duration == 0f ? 1f : amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - (float)Math.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= (float)Math.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != this)
			{
				UITweener before = current;
				current = this;
				try { EventDelegate.Execute(onFinished); }
				finally { current = before; }
			}
		}
		else Sample(mFactor, false);
	}

	public void SetOnFinished (EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished (EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished (EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished (EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished (EventDelegate del) { if (onFinished != null) onFinished.Remove(del); }

	public void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		const float pi = (float)Math.PI;
		if (method == Method.EaseIn) val = 1f - (float)Math.Sin(0.5f * pi * (1f - val));
		else if (method == Method.EaseOut) val = (float)Math.Sin(0.5f * pi * val);
		else if (method == Method.EaseInOut) val = val - (float)Math.Sin(2f * pi * val) / (2f * pi);
		OnUpdate(val, isFinished);
	}

	public void PlayForward () { Play(true); }
	public void PlayReverse () { Play(false); }

	public void Play (bool forward)
	{
		mAmountPerDelta = Math.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.Has<T>(go);
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Math.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	static internal float Lerp (float a, float b, float f) { return a + (b - a) * f; }
	static internal Vector3 Lerp (Vector3 a, Vector3 b, float f) { return a * (1f - f) + b * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mValue = 1f;

	public float value
	{
		get
		{
			UIRect rect = NGUITools.Has<UIRect>(gameObject);
			return rect != null ? rect.alpha : mValue;
		}
		set
		{
			mValue = value;
			UIRect rect = NGUITools.Has<UIRect>(gameObject);
			if (rect != null) rect.alpha = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Lerp(from, to, factor); }

	static public TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { value = Lerp(from, to, factor); }

	static public TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { value = Lerp(from, to, factor); }

	static public TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { value = Quaternion.Euler(Lerp(from, to, factor)); }

	static public TweenRotation Begin (GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.value.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	bool mCaptured;
	Vector3 mPos, mScale;
	Quaternion mRot;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		if (!mCaptured || factor == 0f)
		{
			Transform src = from != null ? from : t;
			mPos = src.position;
			mRot = src.rotation;
			mScale = src.localScale;
			mCaptured = true;
		}
		t.position = Lerp(mPos, to.position, factor);
		t.localScale = Lerp(mScale, to.localScale, factor);
		t.rotation = factor >= 1f ? to.rotation : Quaternion.Euler(Lerp(mRot.eulerAngles, to.rotation.eulerAngles, factor));
	}

	static public TweenTransform Begin (GameObject go, float duration, Transform to) { return Begin(go, duration, null, to); }

	static public TweenTransform Begin (GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform comp = Begin<TweenTransform>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.mCaptured = false;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	public int value
	{
		get { UIWidget w = NGUITools.Has<UIWidget>(gameObject); return w != null ? w.height : to; }
		set { UIWidget w = NGUITools.Has<UIWidget>(gameObject); if (w != null) w.height = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = (int)Math.Round(Lerp(from, to, factor)); }

	static public TweenHeight Begin (UIWidget widget, float duration, int height)
	{
		TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
		comp.from = widget.height;
		comp.to = height;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class UIPlayTween : MonoBehaviour
{
	static UIPlayTween current;

	// The object whose tweens play; unset, the tween's own object (as the prefabs leave it).
	[NonSerialized] GameObject mTarget;
	public GameObject tweenTarget { get { return mTarget != null ? mTarget : gameObject; } set { mTarget = value; } }
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;

	// NGUI's click trigger: a click on the object plays forward.
	void OnClick () { if (enabled) Play(true); }

	// Plays the target's tweens; onFinished runs when all of them are done.
	// With no tween there (a prefab the stand-in made), it runs at once.
	public void Play (bool forward)
	{
		GameObject go = tweenTarget;
		UITweener[] tweens = go.GetComponents<UITweener>();
		mActive = tweens.Length;
		foreach (UITweener tw in tweens)
		{
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			tw.Play(forward);
		}
		if (mActive == 0) Finish();
	}

	void OnFinished ()
	{
		if (--mActive == 0) Finish();
	}

	void Finish ()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = null; }
	}
}

// Moves a panel to 'target' (reached on its next Update), shifting its clipping the other way, then calls onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update () { AdvanceTowardsPosition(); }

	protected virtual void AdvanceTowardsPosition ()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		t.localPosition = target;
		UIPanel panel = NGUITools.Has<UIPanel>(gameObject);
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			panel.clipOffset = new Vector2(co.x - (target.x - before.x), co.y - (target.y - before.y));
		}
		enabled = false;
		if (onFinished != null) onFinished();
	}

	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.Has<SpringPanel>(go);
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

// Moves an object to 'target' (reached on its next Update), then calls onFinished.
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update ()
	{
		transform.localPosition = target;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	static public SpringPosition Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = NGUITools.Has<SpringPosition>(go);
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

// Cycles a sprite through the atlas sprites named namePrefix*. The stand-in's atlases hold no sprite list, so a
// pass takes one frame: a looping animation keeps playing, a single one stops after its pass.
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	protected bool mActive = true;
	protected int mIndex = 0;

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; mIndex = 0; } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }

	protected virtual void Update ()
	{
		if (mActive && mFPS > 0 && !mLoop) mActive = false;
	}

	public void Play () { mActive = true; }
	public void Pause () { mActive = false; }

	public void ResetToBeginning ()
	{
		mActive = true;
		mIndex = 0;
	}
}
