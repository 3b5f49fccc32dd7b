/*
 * Container for progress toasts. Instance finds an existing panel or creates one, and ShowNotice
 * adds a notice to its grid. When the grid repositions with no children left, the panel destroys
 * itself.
 */
using UnityEngine;

public class AchievementProcessPanel : MonoBehaviour
{
    private GameObject prefab;
    private UIGrid grid;
    public UIGrid Grid
    {
        get { return grid; }
    }
    public static AchievementProcessPanel Instance
    {
        get
        {
            AchievementProcessPanel panel = FindObjectOfType<AchievementProcessPanel>();
            if (panel == null)
            {
                panel = Create();
            }
            return panel;
        }
    }

    private static AchievementProcessPanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_Process_Panel");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        return go.GetComponent<AchievementProcessPanel>();
    }

    public float stay = 2f;

    void Awake()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_Process_Notice");
        grid = transform.Find("Grid").GetComponent<UIGrid>();
        grid.onReposition = OnReposition;
    }

    public void ShowNotice(Achievement achievement)
    {
        // While hints are showing, this panel is drawn one depth above the hint panel so notices
        // appear on top.
        HintContainer hintContainer = FindObjectOfType<HintContainer>();
        if (hintContainer && hintContainer.GetChildCount() > 0)
        {
            int depth = hintContainer.transform.GetComponent<UIPanel>().depth;
            transform.GetComponent<UIPanel>().depth = depth + 1;
        }

        GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
        AchievementProcessNotice notice = go.GetComponent<AchievementProcessNotice>();
        notice.UpdateView(achievement);
        grid.repositionNow = true;
    }

    /// <summary>
    /// Runs after each grid reposition, including the one requested by
    /// AchievementProcessNotice.Hide.
    /// </summary>
    void OnReposition()
    {
        if (grid.transform.childCount == 0)
        {
            Hide();
        }
    }

    void Hide()
    {
        NGUITools.Destroy(this.gameObject);
    }

    void Start()
    {
    }

	void Update()
    {
    }
}
