/*
 * Builds the lottery option list, one item per entry in LotteryList, each initialised with its
 * index. Grid children are reused, new ones are created when the grid runs short, and extras are
 * destroyed. The list rebuilds each time the object is enabled.
 */
using UnityEngine;

public class ProfitterTreasureList : MonoBehaviour
{
    GameObject prefab;
    UIGrid mGrid;

    void Awake()
    {
        mGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
        prefab = Resources.Load<GameObject>("Prefabs/UI/Profitter/Profitter_Treasure_Item");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        UpdateView();
    }

    public Transform InstanceNode()
    {
        int childCount = mGrid.transform.childCount;
        float cellWidth = mGrid.cellWidth;

        GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
        go.transform.localPosition = new Vector3(cellWidth * childCount, 0, 0);
        // The item component is added at creation, so later lookups of ProfitterTreasureListItem
        // on the node find it.
        go.AddMissingComponent<ProfitterTreasureListItem>();
        return go.transform;
    }

    public void UpdateView()
    {
        mGrid.animateSmoothly = false;

        int[] lotteryList = GameConfig.DefineValue.LotteryList;
        int index = 0;
        int childCount = mGrid.transform.childCount;
        for (int i = 0; i < lotteryList.Length; i++)
        {
            Transform tfNode = mGrid.GetChild(index);
            if (tfNode == null)
            {
                tfNode = this.InstanceNode();
            }
            ProfitterTreasureListItem item = tfNode.GetComponent<ProfitterTreasureListItem>();
            item.Init(i);

            index++;
        }

        // Removes items left over when LotteryList is shorter than the current child count.
        for (int i = childCount; i > index; i--)
        {
            Transform child = mGrid.GetChild(i - 1);
            NGUITools.Destroy(child.gameObject);
        }

        mGrid.repositionNow = true;
    }
}
