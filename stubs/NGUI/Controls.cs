// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIButtonScale, UIToggle, UIToggledObjects, UIInput, UIProgressBar, UISlider,
// UIScrollBar, UIPlaySound, UICenterOnClick, UIDragObject) and its localization (Localization, UILocalize).
// They hold their state and fire their EventDelegate lists; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	[NonSerialized] public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Color disabledColor = Color.grey;

	Color mDefaultColor = Color.white;
	bool mColorSet;

	public Color defaultColor
	{
		get
		{
			if (!mColorSet)
			{
				UIWidget w = NGUITools.Has<UIWidget>(tweenTarget != null ? tweenTarget : gameObject);
				if (w != null) mDefaultColor = w.color;
				mColorSet = true;
			}
			return mDefaultColor;
		}
		set { mDefaultColor = value; mColorSet = true; }
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Awake () { if (tweenTarget == null) tweenTarget = gameObject; }
}

public class UIButton : UIButtonColor
{
	static public UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mEnabled = true;
	[SerializeField] string mNormalSprite;

	// Enabled when the button is and its collider is (a button without collider keeps the flag itself).
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = NGUITools.Has<Collider>(gameObject);
			if (col != null) return col.enabled;
			Collider2D c2d = NGUITools.Has<Collider2D>(gameObject);
			if (c2d != null) return c2d.enabled;
			return mEnabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = NGUITools.Has<Collider>(gameObject);
			Collider2D c2d = NGUITools.Has<Collider2D>(gameObject);
			if (col != null) col.enabled = value;
			else if (c2d != null) c2d.enabled = value;
			else if (!enabled) enabled = value;
			mEnabled = value;
		}
	}

	// The sprite the button shows (on its tween target).
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	protected virtual void OnClick ()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	[NonSerialized] public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	void Awake () { if (tweenTarget == null) tweenTarget = transform; }
}

public class UIToggle : MonoBehaviour
{
	static public BetterList<UIToggle> list = new BetterList<UIToggle>();
	static public UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	static public UIToggle GetActiveToggle (int group)
	{
		for (int i = 0; i < list.size; ++i)
		{
			UIToggle t = list[i];
			if (t != null && t.group == group && t.mIsActive) return t;
		}
		return null;
	}

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick () { if (enabled) value = !value; }

	void Set (bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			UIToggle[] others = new UIToggle[list.size];
			Array.Copy(list.buffer, others, list.size);
			foreach (UIToggle t in others)
				if (t != this && t != null && t.group == group) t.Set(false);
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}
}

// Shows the objects of 'activate' (and hides those of 'deactivate') while the toggle on its object is on.
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake () { EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle); }

	public void Toggle ()
	{
		bool val = UIToggle.current.value;
		if (!enabled) return;
		foreach (GameObject go in activate) if (go != null) NGUITools.SetActive(go, val);
		foreach (GameObject go in deactivate) if (go != null) NGUITools.SetActive(go, !val);
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue;
	[SerializeField] string mDefaultText = "";

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	void UpdateLabel ()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	public void Submit () { EventDelegate.Execute(onSubmit); }
}

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value) EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIPlaySound : MonoBehaviour
{
}

public class UICenterOnClick : MonoBehaviour
{
}

public class UIDragObject : MonoBehaviour
{
}

// Texts by key from the Localization table that ships with the game (Resources/Localization: key<TAB>text per line).
static public class Localization
{
	static Dictionary<string, string> mDictionary;

	static Dictionary<string, string> dictionary { get { if (mDictionary == null) Load(); return mDictionary; } }

	static void Load ()
	{
		mDictionary = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		string text = asset != null ? asset.text : null;
		if (string.IsNullOrEmpty(text)) return;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int tab = line.IndexOf('\t');
			if (tab <= 0) continue;
			mDictionary[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
	}

	static public string Get (string key)
	{
		string val;
		if (key != null && dictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	public string value
	{
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			UISprite sprite = NGUITools.Has<UISprite>(gameObject);
			if (sprite != null) { sprite.spriteName = value; return; }
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = value;
		}
	}

	void OnEnable () { if (mStarted) OnLocalize(); }

	void Start ()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize ()
	{
		if (string.IsNullOrEmpty(key))
		{
			UILabel label = NGUITools.Has<UILabel>(gameObject);
			if (label != null) key = label.text;
		}
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}
