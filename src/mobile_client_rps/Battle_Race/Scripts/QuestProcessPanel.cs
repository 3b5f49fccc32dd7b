/*
 * Shows quest progress notices stacked in a grid on the top UI root. Instance reuses the panel in
 * the scene or creates it. Each ShowNotice call adds one notice row for a routine or a quest and
 * asks the grid to reposition. Whenever a reposition finds the grid with no children, the panel
 * destroys itself, so the next notice creates a new panel.
 */
using UnityEngine;

public class QuestProcessPanel : MonoBehaviour
{
    private GameObject prefab;
    private UIGrid grid;
    public UIGrid Grid { get { return grid; } }

    public float stay = 2;

    #region template
    public static QuestProcessPanel Instance
    {
        get
        {
            // Creates the panel only when none is in the scene.
            QuestProcessPanel panel = FindObjectOfType<QuestProcessPanel>();
            if (panel == null)
            {
                panel = Create();
            }
            return panel;
        }
    }
    private static QuestProcessPanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Quest/Quest_Process_Panel");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        return go.GetComponent<QuestProcessPanel>();
    }
    #endregion template

    private void Awake()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Quest/Quest_Process_Notice");
        grid = transform.Find("Grid").GetComponent<UIGrid>();
        // Every grid reposition checks whether the panel should close.
        grid.onReposition = OnReposition;
    }

    public void ShowNotice(Routine routine)
    {
        GameObject item = NGUITools.AddChild(grid.gameObject, prefab);
        QuestProcessNotice notice = item.GetComponent<QuestProcessNotice>();
        notice.UpdateView(routine);

        // The new row is laid out on the grid's next update.
        grid.repositionNow = true;
    }
    public void ShowNotice(Quest quest)
    {
        GameObject item = NGUITools.AddChild(grid.gameObject, prefab);
        QuestProcessNotice notice = item.GetComponent<QuestProcessNotice>();
        notice.UpdateView(quest);

        grid.repositionNow = true;
    }

    private void OnReposition()
    {
        // An empty grid means the last notice is gone, so the panel removes itself.
        if (grid.transform.childCount == 0)
        {
            Hide();
        }
    }
    private void Hide()
    {
        NGUITools.Destroy(gameObject);
    }
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {

    }
}
