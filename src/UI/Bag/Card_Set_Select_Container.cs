/*
 * Shows a card-set picker popup and reports the chosen set's serial number through onSelect.
 * Hiding is deferred: Hide only marks the popup, and the next Update plays the scale-down and
 * close sound. The destroyed flag makes that happen once.
 */
using UnityEngine;

public class CardSetSelectContainer : MonoBehaviour
{
	public delegate void OnSelect(int sn);

	public OnSelect onSelect;
	
	protected bool invalid = false;

	protected bool destroyed = false;

	public AudioClip openSound;

	public AudioClip closeSound;
    private UIShortcutContainerCardSetSelect mShortcutContainer;

    /// <summary>
    /// An instance that is already closing counts as absent, and a fresh one is built under the top
    /// NGUI root. Otherwise, clearing invalid cancels a Hide that Update has not acted on yet.
    /// </summary>
    public static CardSetSelectContainer Instance
    {
        get
        {
			CardSetSelectContainer instance = FindObjectOfType<CardSetSelectContainer>();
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

	private static CardSetSelectContainer Create()
    {
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject source = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Set_Select_Container");
		GameObject go = NGUITools.AddChild(root.gameObject, source);
		return NGUITools.AddMissingComponent<CardSetSelectContainer>(go);
    }

	public void Hide()
	{
		invalid = true;
	}

	void Awake()
	{
		Transform trans = transform.Find("MainContainer");
        mShortcutContainer = NGUITools.AddMissingComponent<UIShortcutContainerCardSetSelect>(trans.gameObject);
	}

	void Start()
	{
		NGUITools.PlaySound(openSound);
	}

	// Update is called once per frame
	void Update () {
        if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}

    public void UpdateView(int selectedSn, int country = 0)
    {
        mShortcutContainer.UpdateView(selectedSn, country);
    }

	/// <summary>
	/// Null or empty sets, and sets failing IsValid, only show a hint. An accepted set goes to
	/// onSelect. OnClick is then sent to the blurred background object, with no error if nothing
	/// handles it.
	/// </summary>
	public void SelectCardSet(int sn)
	{
		CardSet cardSet = CardSetMgr.Instance.GetItemBySn(sn);
		if (cardSet == null || cardSet.IsEmpty())
		{
			HintContainer.Create(GameConfig.Prop.GetText(11102));
			return;
		}

		if (!cardSet.IsValid())
		{
			HintContainer.Create(GameConfig.Prop.GetText(11101));
			return;
		}

        if (onSelect != null)
        {
            onSelect(sn);
        }
		UIBluredBackground bgBlurView = GetComponent<UIBluredBackground>();
        if (bgBlurView != null && bgBlurView.bluredBg != null)
        {
            bgBlurView.bluredBg.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
