/*
 * Popup that lists the stages of one achievement chain, opened from AchievementItem with the
 * chain's id. Instance reuses an open popup or loads a new one from the prefab. Hide only sets a
 * flag, and the next Update starts the scale-down and close sound once.
 */
using UnityEngine;
using GAchievement = GameConfig.AchievementData;

public class AchievementListContainer : MonoBehaviour
{
    /// <summary>
    /// A popup that is already closing counts as absent, so a new one is created; an open one has
    /// any pending close cancelled.
    /// </summary>
    public static AchievementListContainer Instance
    {
        get
        {
            AchievementListContainer container = FindObjectOfType<AchievementListContainer>();
            if (container == null || container.destroyed)
            {
                container = Create();
            }
            else
            {
                container.invalid = false;
            }
            return container;
        }
    }

    private static AchievementListContainer Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_List_Container");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        return go.GetComponent<AchievementListContainer>();
    }

    public AudioClip openSound;

    public AudioClip closeSound;

    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;

    protected bool invalid;

    protected bool destroyed;

    UILabel labelTitle;
    int mParentId;
    UIShortcutContainerAchievement mShortcutContainer;

    public void Hide()
    {
        invalid = true;
    }

    void OnPopup()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    void OnPopDown()
    {
    }

    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerAchievement>() as UIShortcutContainerAchievement;
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();

        PopupScale popupScale = transform.Find("MainContainer").GetComponent<PopupScale>();
        popupScale.onPopup = OnPopup;
        popupScale.onPopdown = OnPopDown;
    }

    /// <summary>
    /// Call on the object returned by Instance; the id also picks the title in UpdateView.
    /// </summary>
    public void Init(int parentId)
    {
        mParentId = parentId;
        UpdateView();
    }

	void Start()
	{
        NGUITools.PlaySound(openSound);
    }

	void Update()
    {
        // destroyed makes the close animation and sound start only once, and makes Instance skip
        // this object afterwards.
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    public void UpdateView()
    {
        // Ids of 0 or less have no config entry to read, so the title is left empty.
        if (mParentId > 0)
        {
            GAchievement item = GameConfig.Prop.propAchievement.Get(mParentId);
            labelTitle.text = item.Subtypetitle;
        }
        else
        {
            labelTitle.text = string.Empty;
        }
        // The list rows are filled by the shortcut container's coroutine.
        StartCoroutine(mShortcutContainer.UpdateView(mParentId));
    }
}
