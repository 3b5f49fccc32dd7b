/*
 * Lists defense log entries that are not yet rewarded and claims their rewards, one at a time or
 * all at once. UpdateView rebuilds the grid from CountryMineMgr, reusing child rows, and closes
 * the panel when nothing is left. The one-key button sends all claim requests at once.
 * GetRewardOneByOne then plays each record's claim in list order with growing delays. The static
 * flags isRewarding and IsGetAllRewarding keep Hide and a second one-key claim from running during
 * a claim.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DefenseRecordPanel : MonoBehaviour
{
    private UIGrid mGrid;
    private GameObject prefab;
    private UIButton btnOneKey;
    private static int rewardSn = 0;
    //是否一键领奖中
    public bool IsGetAllRewarding = false;
    private int maxGetRewardNum = 0;
    private int getRewardCount = 0;
    private List<int> willGetRewardList;
    //是否即将是最后一个领取的记录了
    public bool willFinishAllGetReward = false;
    //每个领取的间隔时间
    public float getNextRewardTm = 0f;

    private static bool isRewarding = false;
    public static bool IsRewarding
    {
        get { return isRewarding; }
        set { isRewarding = value; }
    }

    public static int RewardSn
    {
        get { return rewardSn; }
        set { rewardSn = value; }
    }
    private static DefenseRecordPanel instance;
    public static DefenseRecordPanel GetInstance
    {
        get
        {
            // Returns the cached panel only while it is active, and never creates one. Instance
            // instead finds or creates a panel and replaces the cache.
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }
    public static DefenseRecordPanel Instance
    {
        get
        {
            instance = FindObjectOfType<DefenseRecordPanel>();
            if (instance == null)
                instance = Create();
            return instance;
        }
    }
    private static DefenseRecordPanel Create()
    {
        UIRoot uiroot = NGUIHelper.GetTopRoot();
        GameObject panel = Resources.Load<GameObject>("Prefabs/UI/Mine/Defense_Record_Panel");
        GameObject go = NGUITools.AddChild(uiroot.gameObject, panel);
        return NGUITools.AddMissingComponent<DefenseRecordPanel>(go);
    }
    public void Hide()
    {
        // Closing is refused during any claim. UpdateView clears both flags before calling Hide
        // when the list empties.
        if (isRewarding || IsGetAllRewarding)
            return;
        Transform container = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject, gameObject);
        instance = null;
        MineContainer mineContainer = GameObject.FindObjectOfType<MineContainer>();
        if (mineContainer != null)
        {
            mineContainer.UpdateLogNew();
        }
    }
    void Awake()
    {
        mGrid = transform.FindChild("MainContainer/ScrollView/Grid").GetComponent<UIGrid>();
        prefab = Resources.Load<GameObject>("Prefabs/UI/Mine/Defense_Record");
        btnOneKey = transform.FindChild("MainContainer/BtnOneKey").gameObject.GetComponent<UIButton>();

        UIEventListener.Get(btnOneKey.gameObject).onClick = OnBtnOneKeyClick;

        InitGetAllReward();
        dataArr = new List<CountryMineLogData>();
        UpdateScrollView();
    }

    private void InitGetAllReward()
    {
        maxGetRewardNum = 0;
        getRewardCount = 0;
        willGetRewardList = new List<int>();
        willFinishAllGetReward = false;
        getNextRewardTm = 0;
    }

    private List<CountryMineLogData> dataArr;
    public void UpdateView()
    {
        // The one-key button is enabled only while MinePower is below 30, the same limit used in
        // OnBtnOneKeyClick.
        btnOneKey.isEnabled = (PlayerData.MinePower < 30);
        int activeChildCount = mGrid.transform.childCount;
        int realActiveCount = 0;
        // Grid sorting is off while rows are renamed and reused, then set to Custom for the
        // reposition.
        mGrid.sorting = UIGrid.Sorting.None;
        List<Transform> allChilds = mGrid.GetChildList();
        dataArr.Clear();
        foreach (var data in CountryMineMgr.Instance.LogData.Values)
        {
            if (data == null || data.IsGetReward)
                continue;
            dataArr.Add(data);
        }
        if (dataArr.Count > 0)
        {
            dataArr.Sort((CountryMineLogData x, CountryMineLogData y) =>
            {
                // Entries with larger TmAtk come first, and the one-key claim takes them in this
                // order.
                return y.TmAtk - x.TmAtk;
            });

            foreach (var data in dataArr)
            {
                Transform item = null;
                // Existing children are reused in order and new rows are added only beyond them.
                // Each row is named "Record" plus its Sn, and GetReward and the one-by-one claim
                // find it by that name.
                if (realActiveCount < activeChildCount)
                {
                    item = allChilds[realActiveCount];
                }
                if (item == null)
                {
                    item = NGUITools.AddChild(mGrid.gameObject, prefab).transform;
                }

                item.name = "Record" + data.Sn;
                MineDefenseRecord script = item.GetComponent<MineDefenseRecord>();
                script.Init(data.Sn);
                realActiveCount++;
            }
        }
        // Surplus rows are removed from the end. With 5 children and 3 entries, the children at
        // indexes 4 and 3 are destroyed.
        for (int i = activeChildCount; i > realActiveCount; i--)
        {
            Transform item = allChilds[i - 1];
            NGUITools.Destroy(item.gameObject);
        }
        if (dataArr.Count <= 0)
        {
            isRewarding = false;
            IsGetAllRewarding = false;
            Hide();
            return;
        }
        mGrid.sorting = UIGrid.Sorting.Custom;
        mGrid.repositionNow = true;
    }
    public void UpdateGrid()
    {
        mGrid.repositionNow = true;
    }
    public void UpdateScrollView()
    {
        transform.Find("MainContainer/ScrollView").GetComponent<UIScrollView>().ResetPosition();
    }

    public void GetReward()
    {
        MineDefenseRecord recordScript = mGrid.transform.Find("Record" + rewardSn).GetComponent<MineDefenseRecord>();
        if (recordScript != null)
        {
            IsRewarding = true;
            recordScript.GetReward();
        }
    }

    public void OnBtnOneKeyClick(GameObject go)
    {
        if (isRewarding || IsGetAllRewarding)
            return;
        InitGetAllReward();
        // At most 30 minus MinePower claims are made. For example, MinePower 27 allows 3, so with
        // 5 entries only the first three Sn values are queued.
        maxGetRewardNum = Mathf.Max(0, 30 - PlayerData.MinePower);
        if (maxGetRewardNum == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11946, 30));
            return;
        }

        //最多领取maxGetRewardNum次
        for (int i = 0; i < maxGetRewardNum; i++)
        {
            if (i < dataArr.Count)
            {
                willGetRewardList.Add(dataArr[i].Sn);
            }
            else
            {
                break;
            }
        }
        maxGetRewardNum = willGetRewardList.Count;
        if (maxGetRewardNum <= 0)
            return;
        IsGetAllRewarding = true;
        getRewardCount = maxGetRewardNum;
        btnOneKey.isEnabled = false;
        UpdateScrollView();
        Loading.Begin(0.4f);
        // All requests are sent together, and getRewardCount tracks how many queued entries remain
        // to play.
        foreach (var sn in willGetRewardList)
        {
            Server.Send(NetProtocol.Server.mineDefReward(sn));
        }
    }

    public void GetRewardOneByOne()
    {
        if (getRewardCount <= 0)
            return;
        StartCoroutine("DalayGetRewardOneByOne");
    }


    IEnumerator DalayGetRewardOneByOne()
    {
        // Each call takes the next queued entry. With 3 queued, curCount 3 picks index 0, then
        // index 1, then index 2, and the last one sets willFinishAllGetReward.
        int curCount = getRewardCount;
        float curTime = getNextRewardTm;
        getRewardCount--;
        getNextRewardTm += 0.5f;
        if (curCount == 1)
        {
            willFinishAllGetReward = true;
        }
        // The first call runs at once. Later calls wait for the already increased delay, so the
        // second waits 1 second and the third 1.5 seconds.
        if (curTime > 0)
        {
          yield return new WaitForSeconds(getNextRewardTm);
        }
          
        MineDefenseRecord recordScript = mGrid.transform.Find("Record" + willGetRewardList[maxGetRewardNum - curCount]).GetComponent<MineDefenseRecord>();
        if (recordScript != null)
        {
            recordScript.GetRewardOneByOne();
        }
        yield return null;
    }
}
