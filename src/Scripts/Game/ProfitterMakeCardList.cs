/*
 * Shows one make-card item per entry in PlayerData.MakeCardList, along with the player's make-card
 * points and a button to buy more. The list and points are refreshed whenever the object is
 * enabled. GetReward passes the grid item of a given country to ShopResultContainer, and
 * OnMovementFinish runs all pending tutorial steps.
 */
using UnityEngine;

public class ProfitterMakeCardList : MonoBehaviour
{
    UIGrid mGrid;
    UILabel labelStrength;
    UIButton btnCharge;

    GameObject prefab;

    void Awake()
    {
        mGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
        labelStrength = transform.Find("Strength").GetComponent<UILabel>();
        btnCharge = transform.Find("BtnCharge").GetComponent<UIButton>();
        UIEventListener.Get(btnCharge.gameObject).onClick = OnClickButtonCharge;
        prefab = Resources.Load<GameObject>("Prefabs/UI/Profitter/Profitter_Make_Card_Item");
    }

    public Transform InstanceNode()
    {
        int childCount = mGrid.transform.childCount;
        float cellWidth = mGrid.cellWidth;

        GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
        // Offsets the item by one cell per existing child until the grid repositions.
        go.transform.localPosition = new Vector3(cellWidth * childCount, 0, 0);
        return go.transform;
    }

    public void UpdateStrength()
    {
        labelStrength.text = PlayerData.MakeCardPoint.ToString();
        if (PlayerData.MakeCardPoint <= 0)
        {
            btnCharge.gameObject.SetActive(true);
        }
        else
        {
            btnCharge.gameObject.SetActive(false);
        }
    }

    public void UpdateList()
    {
        // Smooth animation is turned off so the repositioning at the end snaps items into place.
        mGrid.animateSmoothly = false;

        int index = 0;
        int childCount = mGrid.transform.childCount;
        System.Collections.Generic.List<int> data = PlayerData.MakeCardList;
        for (int i = 0; i < data.Count; i++)
        {
            // A null GetChild means the grid has run out of children, so a new item is created.
            // Each item is initialised with its list index.
            Transform tfNode = mGrid.GetChild(index);
            if (tfNode == null)
            {
                tfNode = InstanceNode();
            }
            GoodsMakeCardItem goods = tfNode.gameObject.AddMissingComponent<GoodsMakeCardItem>();
            goods.Init(i);

            index++;
        }

        // Destroys leftover items beyond the list length, from the last one backwards.
        for (int i = childCount; i > index; i--)
        {
            Transform child = mGrid.GetChild(i - 1);
            NGUITools.Destroy(child.gameObject);
        }

        mGrid.repositionNow = true;
    }

    void UpdateView()
    {
        UpdateStrength();
        UpdateList();
    }

    /// <summary>
    /// Same purchase flow as the card container, but ProfitterMain is found among this object's
    /// parents.
    /// </summary>
    void OnClickButtonCharge(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById(10061))
        {
            return;
        }
        int buyCount = PlayerData.MakeCardBuy;
        int[] buyCost = GameConfig.DefineValue.BuyMakeCardPoint;
        if (buyCount >= buyCost.Length)
            return;
        int cost = buyCost[buyCount];
        if (!PlayerData.CheckIngot(cost))
        {
            ConfirmBox cb = ConfirmBox.Instance;
            ProfitterMain pm = GetComponentInParent<ProfitterMain>();
            cb.SetCommit(pm.LoadRecharge);
            return;
        }

        ExpendBox.Create(GameConfig.Prop.GetText(13403, buyCount), 1, cost, delegate
        {
            if (!PlayerData.CheckIngot(cost))
            {
                return;
            }
            Server.Send(NetProtocol.Server.makeCardBuy());
        });
    }

    // 领奖动画播放完毕
    public void GetReward(int country)
    {
        // Countries are one-based, so country 1 maps to grid child 0 and MakeCardList[0]. No
        // result is shown if that child is missing.
        int index = country - 1;
        Transform trans = mGrid.GetChild(index);
        if (trans == null)
        {
            return;
        }
        int cid = PlayerData.MakeCardList[index];
        ShopResultContainer src = ShopResultContainer.Instance;
        src.SetGoods(trans.gameObject, cid, (int)ShopResultContainer.ResultType.MakeCard);
    }

    public void OnMovementFinish()
    {
        BootcampStepMgr.Instance.ExecuteAll();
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
}
