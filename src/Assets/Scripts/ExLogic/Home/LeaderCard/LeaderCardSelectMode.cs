/*
 * Shows a popup for choosing a leader card mode and reports the choice through a callback.
 * Instance returns any popup already in the scene or builds one from the prefab under the top UI
 * root. UpdateView numbers the grid children from 1, sets each node's material, turns on the
 * toggle whose number equals currentMode and stores the callback. When the popup finishes scaling
 * in, OnPopupScale attaches the change handler, so OnToggleSelectMode passes on the 1-based grid
 * index of the toggle that became active. Hide only sets a flag, and Update then closes the popup
 * once on a later frame.
 */
using UnityEngine;

public class LeaderCardSelectMode : MonoBehaviour
{
	public delegate void CommitFunc(int mode);
	public AudioClip openSound;
	public AudioClip closeSound;
	protected bool invalid = false;
	protected bool destroyed = false;
	protected CommitFunc onCommit;
	private Transform transMain;
	/// <summary>
	/// Searches the scene on every access and creates a popup only when none is found, so callers
	/// share one popup.
	/// </summary>
	public static LeaderCardSelectMode Instance
	{
		get
		{
            LeaderCardSelectMode container = FindObjectOfType(typeof(LeaderCardSelectMode)) as LeaderCardSelectMode;
            if (container == null)
            {
                container = Create();
            }
            return container;
        }
	}

	private static LeaderCardSelectMode Create()
	{
		UIRoot rootUI = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Select_Mode");
		GameObject container = NGUITools.AddChild(rootUI.gameObject, prefab);
		return container.GetComponent<LeaderCardSelectMode>();
	}
	
	public void Hide()
	{
		invalid = true;
	}
	
	private void OnClickCurrentMode(GameObject go)
	{
		UIBluredBackground bg = GetComponent<UIBluredBackground>();
		bg.bluredBg.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
	
	protected virtual void OnPopupScale()
	{
		// oneShot makes each toggle's onChange list drop this delegate after it has run once, so
		// only the first selection after scale-in commits.
		EventDelegate onChange = new EventDelegate(OnToggleSelectMode);
		onChange.oneShot = true;
		UIShortcutGrid grid = transMain.Find("Grid").GetComponent<UIShortcutGrid>();
		foreach(Transform child in grid.GetChildList())
		{
			UIToggle chToggle = child.GetComponent<UIToggle>();
			// Only the toggle that is on at scale-in gets the click handler, so clicking the
			// current mode forwards an OnClick to the blurred background.
			if (chToggle.value)
			{
				UIEventListener.Get(chToggle.gameObject).onClick = OnClickCurrentMode;
			}
			EventDelegate.Add(chToggle.onChange, onChange);
		} 
		BootcampStepMgr.Instance.ExecuteAll();
	}
	
	protected virtual void Awake()
	{
		transMain = transform.FindChild("MainContainer");
		PopupScale popup = transMain.GetComponent<PopupScale>();
		popup.onPopup = OnPopupScale;
	}
	
	protected virtual void Start()
	{
		NGUITools.PlaySound(openSound);
	}
	
	void Update()
	{
		// invalid stays true after Hide, so destroyed is what limits the close animation and sound
		// to a single run.
		if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}
	
	/// <summary>
	/// Toggle values set here do not commit, because the change handler is attached later in
	/// OnPopupScale. Example: currentMode 2 with three children gives i = 1, 2, 3, and only the
	/// second toggle is on; group 12 keeps the toggles mutually exclusive.
	/// </summary>
	public void UpdateView(int currentMode, int material, CommitFunc commit)
	{
		EventDelegate onChange = new EventDelegate(OnToggleSelectMode);
		onChange.oneShot = true;
		int i = 0;
		UIShortcutGrid grid = transMain.Find("Grid").GetComponent<UIShortcutGrid>();
		foreach(Transform child in grid.GetChildList())
		{
			++i;
			child.GetComponent<ModeNode>().UpdateView(material, i);
			UIToggle chToggle = child.GetComponent<UIToggle>();
			chToggle.group = 12;
			chToggle.value = (i == currentMode);
		}
		onCommit = commit;
	}
	
	private void OnToggleSelectMode()
	{
		UIToggle current = UIToggle.current;
		// onChange also fires for the toggle being switched off, and that call is ignored here.
		if(!current.value)
		{
			return;
		}
		UIShortcutGrid grid = transMain.Find("Grid").GetComponent<UIShortcutGrid>();
		// GetIndex is 0-based, and the +1 matches the numbering in UpdateView, so the third child
		// commits mode 3.
		int newMode = grid.GetIndex(current.transform) + 1;
		if(onCommit != null)
		{
			onCommit(newMode);
		}
	}
}
