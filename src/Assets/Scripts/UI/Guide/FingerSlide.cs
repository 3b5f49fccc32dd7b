/*
 * Shows an animated swipe hint: a finger sprite fades in at a source widget, then slides toward a
 * target widget, or 150 UI units in the pivot direction when there is none, and repeats until the
 * object is destroyed. Creation, the instance-ID map and the scene-search helpers work as for the
 * tap hint. Create(source, pivot, target) stores the widgets and pivot, then AdjustPos places the
 * containers and starts the loop. StartAnimation, StartSlide and FinishSlide follow each other
 * through tween-finished callbacks and a one-second Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

public class FingerSlide : MonoBehaviour {
	protected static Dictionary<int, FingerSlide> list = new Dictionary<int, FingerSlide>();

	public static FingerSlide Instance {
		get {
			FingerSlide figure = FindObjectOfType<FingerSlide>();
			if(null == figure) {
				figure = Create();
			}
			return figure;
		}
	}

	static FingerSlide Create() {
		UIRoot ui = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Finger_Slide");
		GameObject go = NGUITools.AddChild(ui.gameObject, prefab);
		return go.GetComponent<FingerSlide>();
	}

	public static void Clear() {
		FingerSlide[] figures = FindObjectsOfType<FingerSlide>();
		foreach (FingerSlide figure in figures) {
			figure.Hide();
		}
	}

	public void Hide() {
		NGUITools.Destroy(gameObject);
	}

	public static int Create(UIWidget source, UIWidget.Pivot pivot, UIWidget target = null) {
		FingerSlide figure = Create();
		// Drops any pending timed restart, looked up by method name, because AdjustPos starts the
		// cycle itself.
		figure.CancelInvoke("StartAnimation");
		figure.mSource = source;
		figure.mTarget = target;
		figure.mPivot = pivot;
		figure.AdjustPos();
		int instanceID = figure.GetInstanceID();
		list.Add(instanceID, figure);
		return instanceID;
	}
	
	protected UIWidget mSource;
	protected UIWidget mTarget;
	private UIWidget.Pivot mPivot;

	private Transform transMain;
	private Transform transTarget;
	private UISprite spriteFinger;
	protected Dictionary<UIWidget.Pivot, Transform> arrows = new Dictionary<UIWidget.Pivot, Transform>();

	void OnDestroy() {
		int instanceID = GetInstanceID();
		list.Remove(instanceID);
	}
	
	public static FingerSlide GetItemById(int id) {
		FingerSlide data = null;
		list.TryGetValue(id, out data);
		return data;
	}

	/// <summary>
	/// Expects children MainContainer and Target, with Finger and the four arrow objects under
	/// MainContainer.
	/// </summary>
	void Awake() {
		transMain = transform.Find("MainContainer");
		transTarget = transform.Find("Target");
		spriteFinger = transMain.Find("Finger").GetComponent<UISprite>();
		arrows.Add(UIWidget.Pivot.Top, transMain.Find("ArrowUp"));
		arrows.Add(UIWidget.Pivot.Bottom, transMain.Find("ArrowDown"));
		arrows.Add(UIWidget.Pivot.Left, transMain.Find("ArrowLeft"));
		arrows.Add(UIWidget.Pivot.Right, transMain.Find("ArrowRight"));
	}
	
	public virtual void AdjustPos() {
		UIRoot ui = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		float width = Screen.width * ui.pixelSizeAdjustment;
		float height = Screen.height * ui.pixelSizeAdjustment;
		Vector2 screenPos = NGUIHelper.GetScreenSpaceCenter(mSource);
		screenPos.x *= ui.pixelSizeAdjustment;
		screenPos.y *= ui.pixelSizeAdjustment;
		Vector3 pos = Vector3.zero;
		pos.x = screenPos.x - width * 0.5f;
		pos.y = screenPos.y - height * 0.5f;
		transMain.localPosition = pos;
		// Target is active only when a target widget was given, and StartSlide reads this flag to
		// choose where the slide ends.
		transTarget.gameObject.SetActive(mTarget != null);
		if(mTarget != null) {
			screenPos = NGUIHelper.GetScreenSpaceCenter(mTarget);
			screenPos.x *= ui.pixelSizeAdjustment;
			screenPos.y *= ui.pixelSizeAdjustment;
			pos.x = screenPos.x - width * 0.5f;
			pos.y = screenPos.y - height * 0.5f;
			transTarget.localPosition = pos;
		}
		// Only the arrow matching mPivot stays visible; a corner or center pivot shows none.
		foreach(KeyValuePair<UIWidget.Pivot, Transform> item in arrows) {
			UIWidget.Pivot key = item.Key;
			Transform value = item.Value;
			value.gameObject.SetActive(mPivot == key);
		}
		StartAnimation();
	}

	/// <summary>
	/// Each cycle puts the finger back at the container origin, invisible, and fades it in over 0.5
	/// seconds before it slides.
	/// </summary>
	void StartAnimation() {
		spriteFinger.transform.localPosition = Vector3.zero;
		spriteFinger.alpha = 0f;
		EventDelegate del = new EventDelegate(StartSlide);
		// oneShot removes the callback once it fires, so each cycle adds exactly one continuation.
		del.oneShot = true;
		TweenAlpha tween = TweenAlpha.Begin(spriteFinger.gameObject, 0.5f, 1f);
		tween.AddOnFinished(del);
	}
		
	void StartSlide() {
		Vector3 from = transMain.localPosition;
		Vector3 to = from;
		EventDelegate del = new EventDelegate(FinishSlide);
		del.oneShot = true;
		if(NGUITools.GetActive(transTarget.gameObject)) {
			to = transTarget.transform.localPosition;
		} else {
			switch(mPivot) {
			case UIWidget.Pivot.Top:
				to.y += 150;
				break;
			case UIWidget.Pivot.Bottom:
				to.y -= 150;
				break;
			case UIWidget.Pivot.Left:
				to.x -= 150;
				break;
			case UIWidget.Pivot.Right:
				to.x += 150;
				break;
			}
		}
		// The finger is a child of MainContainer, so it tweens to the offset to-from. A container
		// at (100,0) with a target at (100,200) moves the finger to (0,200), and pivot Top without
		// a target gives (0,150). A corner or center pivot leaves to equal to from, so the finger
		// stays still.
		TweenPosition tween = TweenPosition.Begin(spriteFinger.gameObject, 1f, to-from);
		tween.AddOnFinished(del);
	}
	
	/// <summary>
	/// Waits one second, then starts the cycle again; this pending call is what Create's
	/// CancelInvoke clears.
	/// </summary>
	void FinishSlide() {
		Invoke("StartAnimation", 1f);
	}
}
