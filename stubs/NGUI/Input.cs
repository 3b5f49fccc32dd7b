// Stand-in for NGUI's input side: UICamera (touch state, Notify, and the stand-in's user helpers Click/Type/Drag),
// UIEventListener, drag and drop (UIDragDropItem/Container/Root), UIScrollView and UIDragScrollView.
// There is no screen: the helpers send the same messages a tap, a typed text or a drag would.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
	}

	static public MouseOrTouch currentTouch;
	static public int currentTouchID = -100;
	static public GameObject hoveredObject;
	static public Vector3 lastWorldPosition = Vector3.zero;
	static public bool isDragging = false;

	static GameObject mSelected;

	static public GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject before = mSelected;
			mSelected = value;
			if (before != null) Notify(before, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	static public void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Can a tap reach this object? Not when it is hidden, when its colliders are all off, or when its button is disabled.
	static bool Reachable (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UIButton button = NGUITools.Has<UIButton>(go);
		if (button != null) return button.isEnabled;
		Collider col = NGUITools.Has<Collider>(go);
		if (col != null && !col.enabled) return false;
		Collider2D c2d = NGUITools.Has<Collider2D>(go);
		return c2d == null || c2d.enabled;
	}

	// Stand-in helper: what a tap on 'go' does (press, release, click).
	static public void Click (GameObject go)
	{
		if (!Reachable(go)) return;
		currentTouchID = -1;
		currentTouch = new MouseOrTouch { current = go, pressed = go };
		hoveredObject = go;
		Notify(go, "OnPress", true);
		selectedObject = go;
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouch = null;
		currentTouchID = -100;
	}

	// Stand-in helper: typing 'text' into the input at 'go' (value changes, then it is submitted).
	static public void Type (GameObject go, string text)
	{
		if (go == null) return;
		UIInput input = NGUITools.Has<UIInput>(go) ?? go.GetComponentInChildren<UIInput>(true);
		if (input == null) return;
		selectedObject = input.gameObject;
		input.value = text;
		input.Submit();
		Notify(input.gameObject, "OnSubmit", null);
	}

	// Stand-in helper: drag the object at 'from' and drop it on the object at 'to'.
	static public void Drag (GameObject from, GameObject to)
	{
		if (!Reachable(from)) return;
		Vector3 d3 = to != null ? to.transform.position - from.transform.position : Vector3.zero;
		Vector2 delta = new Vector2(d3.x, d3.y);
		UIDragDropItem item = NGUITools.Has<UIDragDropItem>(from);
		UIDragDropItem.Restriction r = item != null ? item.restriction : UIDragDropItem.Restriction.None;
		if (r == UIDragDropItem.Restriction.Horizontal && Math.Abs(delta.x) <= Math.Abs(delta.y)) delta = new Vector2(delta.x >= 0f ? 50f : -50f, 0f);
		if (r == UIDragDropItem.Restriction.Vertical && Math.Abs(delta.y) <= Math.Abs(delta.x)) delta = new Vector2(0f, delta.y >= 0f ? 50f : -50f);
		if (delta.x == 0f && delta.y == 0f) delta = new Vector2(50f, 50f);

		currentTouchID = -1;
		MouseOrTouch touch = new MouseOrTouch { current = from, pressed = from };
		currentTouch = touch;
		hoveredObject = from;
		Notify(from, "OnPress", true);
		// a drag starts frames after the press (past the drag threshold; held first for PressAndHold)
		if (!EngineHost.InFrame) EngineHost.RunFor(r == UIDragDropItem.Restriction.PressAndHold ? item.pressAndHoldDelay + 0.1f : EngineHost.FixedStep);
		currentTouch = touch;
		currentTouchID = -1;

		touch.delta = delta;
		touch.totalDelta = delta;
		touch.dragged = from;
		isDragging = true;
		Notify(from, "OnDragStart", null);
		GameObject dragged = touch.dragged;
		touch.current = to;
		hoveredObject = to;
		Notify(dragged, "OnDrag", delta);
		Notify(to, "OnDragOver", dragged);
		Notify(dragged, "OnDragEnd", null);
		isDragging = false;
		Notify(from, "OnPress", false);
		Notify(to, "OnDrop", dragged);
		currentTouch = null;
		currentTouchID = -100;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);
	public delegate void VectorDelegate (GameObject go, Vector2 delta);
	public delegate void ObjectDelegate (GameObject go, GameObject obj);

	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VoidDelegate onDragStart;
	public VectorDelegate onDrag;
	public VoidDelegate onDragEnd;
	public ObjectDelegate onDrop;

	void OnSubmit () { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick () { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick () { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover (bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress (bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect (bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnDragStart () { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag (Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDragEnd () { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop (GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	static public UIEventListener Get (GameObject go)
	{
		UIEventListener listener = NGUITools.Has<UIEventListener>(go);
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag = false;
	public float pressAndHoldDelay = 1f;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected int mTouchID = int.MinValue;
	protected float mPressTime = 0f;
	protected UIDragScrollView mDragScrollView;

	protected virtual void Start ()
	{
		mTrans = transform;
		mCollider = NGUITools.Has<Collider>(gameObject);
		mCollider2D = NGUITools.Has<Collider2D>(gameObject);
		mButton = NGUITools.Has<UIButton>(gameObject);
		mDragScrollView = NGUITools.Has<UIDragScrollView>(gameObject);
	}

	void OnPress (bool isPressed) { if (isPressed) mPressTime = RealTime.time; }

	void OnDragStart ()
	{
		if (!enabled || mTouchID != int.MinValue) return;
		if (restriction != Restriction.None)
		{
			Vector2 delta = UICamera.currentTouch.totalDelta;
			if (restriction == Restriction.Horizontal && Math.Abs(delta.x) < Math.Abs(delta.y)) return;
			if (restriction == Restriction.Vertical && Math.Abs(delta.x) > Math.Abs(delta.y)) return;
			if (restriction == Restriction.PressAndHold && mPressTime + pressAndHoldDelay > RealTime.time) return;
		}
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			UICamera.currentTouch.dragged = clone;
			UIDragDropItem item = NGUITools.Has<UIDragDropItem>(clone);
			item.Start();
			item.OnDragDropStart();
		}
		else OnDragDropStart();
	}

	void OnDrag (Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropMove((Vector3)delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	void OnDragEnd ()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart ()
	{
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		else if (mCollider2D != null) mCollider2D.enabled = false;

		mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

		TweenPosition tp = NGUITools.Has<TweenPosition>(gameObject);
		if (tp != null) tp.enabled = false;
		SpringPosition sp = NGUITools.Has<SpringPosition>(gameObject);
		if (sp != null) sp.enabled = false;

		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove (Vector3 delta) { mTrans.localPosition += delta; }

	protected virtual void OnDragDropRelease (GameObject surface)
	{
		if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }

		mTouchID = int.MinValue;
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		else if (mCollider2D != null) mCollider2D.enabled = true;

		UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		if (container != null)
		{
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 pos = mTrans.localPosition;
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
		else mTrans.parent = mParent;

		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (mDragScrollView != null) mDragScrollView.enabled = true;

		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd () { }
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}

public class UIDragDropRoot : MonoBehaviour
{
	static public Transform root;

	void OnEnable () { root = transform; }
	void OnDisable () { if (root == transform) root = null; }
}

// Holds the scroll state the game reads and sets; nothing scrolls.
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification ();

	public Movement movement = Movement.Horizontal;
	public float momentumAmount = 35f;
	[NonSerialized] public UIProgressBar horizontalScrollBar;
	[NonSerialized] public UIProgressBar verticalScrollBar;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll = 0f;
	protected Vector2 mDragAmount = Vector2.zero;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, false); } }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	public void SetDragAmount (float x, float y, bool updateScrollbars) { mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y)); }

	public void ResetPosition () { SetDragAmount(0f, 0f, false); }

	public void UpdatePosition () { }

	public void Scroll (float delta) { mScroll += delta; }
}

public class UIDragScrollView : MonoBehaviour
{
	[NonSerialized] public UIScrollView scrollView;

	void Start () { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
}
