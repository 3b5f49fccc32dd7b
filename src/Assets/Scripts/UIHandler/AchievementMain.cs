/*
 * Main achievement window: a table with one AchievementType row per achievement type, each named
 * "Type_<id>". The static GetAchieveReward and UpdateAchieve send outside updates to the matching
 * row by that name. They do nothing when the window or the row is absent. The window uses the same
 * find-or-create and flag-driven close as AchievementListContainer, and AchievementItem's coin and
 * ingot animations take their sounds from its clips.
 */
using UnityEngine;

public class AchievementMain : MonoBehaviour
{
    /// <summary>
    /// A window that is already closing counts as absent and is replaced; an open one has any
    /// pending close cancelled.
    /// </summary>
    public static AchievementMain Instance
    {
        get
        {
            AchievementMain container = FindObjectOfType<AchievementMain>();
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

    public static void GetAchieveReward(int type, int item)
    {
        AchievementMain main = FindObjectOfType<AchievementMain>();
        if (main != null)
        {
            // Relies on the "Type_" names that UpdateView gives the rows.
            Transform t = main.mTable.transform.Find("Type_" + type);
            if (t != null)
            {
                AchievementType at = t.GetComponent<AchievementType>();
                if (at != null)
                {
                    at.GetItemReward(item);
                }
            }
        }
    }

    public static void UpdateAchieve(int type, int item)
    {
        AchievementMain main = FindObjectOfType<AchievementMain>();
        if (main != null)
        {
            Transform t = main.mTable.transform.Find("Type_" + type);
            if (t != null)
            {
                AchievementType at = t.GetComponent<AchievementType>();
                if (at != null)
                {
                    at.UpdateItem(item);
                }
            }
        }
    }

    private static AchievementMain Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_Main");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        return go.GetComponent<AchievementMain>();
    }

    public AudioClip openSound;

    public AudioClip closeSound;

    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;

    protected bool invalid;

    protected bool destroyed;

    GameObject typePrefab;
    UIScrollView scrollView;
    UITable mTable;

    public void Hide()
    {
        invalid = true;
    }

    /// <summary>
    /// Bootcamp steps run both when the popup finishes opening and when it closes.
    /// </summary>
    void OnPopup()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    void OnPopDown()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    void Awake()
    {
        typePrefab = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_Type");
        scrollView = transform.Find("MainContainer/ScrollView").GetComponent<UIScrollView>();
        mTable = scrollView.transform.Find("Table").GetComponent<UITable>();

        PopupScale popupScale = transform.Find("MainContainer").GetComponent<PopupScale>();
        popupScale.onPopup = OnPopup;
        popupScale.onPopdown = OnPopDown;
    }

    public void RepositionTable()
    {
        // Only sets a flag; the table lays itself out on its next update.
        mTable.repositionNow = true;
    }

    public void RepositionScrollView()
    {
        scrollView.ResetPosition();
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        // destroyed makes the close animation and sound start only once.
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    /// <summary>
    /// Adds a row for each type from AchievementMgr and names it by type id so the static methods
    /// can find it, then repositions the table once after all rows exist.
    /// </summary>
    public void UpdateView()
    {
        foreach (int typeId in AchievementMgr.Instance.GetAchievementTypeList())
        {
            GameObject go = NGUITools.AddChild(mTable.gameObject, typePrefab);
            go.name = "Type_" + typeId;
            AchievementType component = go.GetComponent<AchievementType>();

            if (component)
            {
                component.UpdateView(typeId);
            }
        }

        mTable.repositionNow = true;
    }
}
