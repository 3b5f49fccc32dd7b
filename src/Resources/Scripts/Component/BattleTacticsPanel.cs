/*
 * Shows a tactics tip panel built on Tips. Create(title, text) reuses the live panel or makes one,
 * colors both strings and fills them in. Hide only sets invalid; the next Update scales the panel
 * down and destroys it, plays the close sound, and runs all bootcamp steps once the pop-down
 * completes. destroyed stops the closing from repeating and makes Instance build a fresh panel.
 */
using UnityEngine;

/// <summary>
/// 战斗战术面板
/// </summary>
public class BattleTacticsPanel : Tips
{
	/// <summary>
	/// 单例
	/// </summary>
	public static BattleTacticsPanel Instance
	{
		get
		{
			BattleTacticsPanel instance = FindObjectOfType<BattleTacticsPanel>();
			// A panel that is already closing counts as missing; reusing a live one clears
			// invalid, which cancels a Hide that Update has not yet handled.
			if (instance == null || instance.destroyed)
			{
				instance = Create();
			}
			else
			{
				instance.invalid = false;
			}
			return instance;

		}
	}

	public AudioClip openSound;
	public AudioClip closeSound;

	protected bool invalid = false;
	protected bool destroyed = false;

	protected UILabel labelMsg;

	private static BattleTacticsPanel Create()
	{
		UIRoot uiRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Tactics_Panel");
		GameObject go = NGUITools.AddChild(uiRoot.gameObject, prefab);
		go.transform.localScale = Vector3.one;
		return go.GetComponent<BattleTacticsPanel>();
	}
	
	public override void Hide()
	{
        // Deferred: the actual close happens in Update.
        invalid = true;
    }

	protected override void Awake()
	{
		spriteBg = transform.FindChild("MainContainer").GetComponent<UISprite>();
		labelTitle = transform.FindChild("MainContainer/Title").GetComponent<UILabel>();
		labelText = transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () {
		NGUITools.PlaySound(openSound);
	}

    private void OnPopupDown()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

	// Update is called once per frame
	void Update ()
	{
		if (invalid && !destroyed)
		{
            Transform mainContainer = transform.FindChild("MainContainer");
            PopupScale popupScale = mainContainer.GetComponent<PopupScale>();
            popupScale.onPopdown = OnPopupDown;
			PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}

    public static BattleTacticsPanel Create(string title, string text)
	{

		// Null strings become empty before coloring.
		if (title == null) title = "";
		if (text == null) text = "";

        BattleTacticsPanel instance = Instance;
		
		instance.UpdateTitle(ColorSkillComment(title));
		instance.UpdateText(ColorSkillComment(text));
		return instance;

	}

	private static string ColorSkillComment(string comment)
	{
		// The '$' marker pass runs first with [CC66FF], then the '<' pass with [3399FF].
		string ret = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
		ret = GalaxyUtility.StrUtility.ColorString(ret, '<', "[3399FF]");
		return ret;
	}


    protected override void AdjustPos()
    {
        Vector3 pos = Vector3.zero;
		// Raises the background by half its height; a height of 200 gives y 100.
		pos.y += spriteBg.height * 0.5f;
		spriteBg.transform.localPosition = pos;
    }
}
