/*
 * Collects the settings for a new sponsored league (reward tier, start hour, entry fee and name)
 * and hands them to the callback given to Create(CallBack). The reward tier chosen in a
 * SelectMoneyRewardPanel selects a League config row, whose Outcome and Entryfee values fill
 * sponsorDatas. The start-hour list offers hours from one or two hours ahead up to 23 and is
 * rebuilt when the server clock reaches minute 45. Clicking create validates the name, coins and
 * time, turns the hour into a timestamp on today's server date, and passes reward, timestamp and
 * fee to onCommit; GetLeagueRoom later reads the same stored values.
 */
using UnityEngine;
using System.Collections.Generic;
using FootBallAppGame;
using GalaxyUtility;

public class SponsorMatchPanel : MonoBehaviour
{
    public GameObject cheaterModeObj;
    public GameObject timeArea;

    /// <summary>
    ///  按钮组件
    /// </summary>
    public GameObject btnCreateMatch = null; //创建联赛
    public GameObject selectReward = null; //选择赛事酬金

    public UILabel showReward = null;
    public UILabel codeText = null;
    public UIInput matchName = null;
    public GameObject beginTime = null;
    public GameObject selectTime = null; //选择时间列表
    public UIGrid selectTimeGrid = null; //选择时间列表
    public GameObject selectPrefab = null; //每个选择时间的预制
    //报名费组件
    public GoodsPrice registrationFee = null; //选择报名费
    public GameObject selectRegistrationFee = null;
    public UIGrid selectRegistrationFeeGrid = null;
    public UILabel tips = null;

    private bool whenTimeUpdate = false;

    /// <summary>
    /// 当前选择的时间是否打开
    /// </summary>
    private bool isSelectTimeOpen = false;
    /// <summary>
    /// 当前时间是否允许创建比赛
    /// </summary>
    private bool isTimeAllow = false;


    public delegate void CallBack(int[] datas,string passWord,string matchname);
    public CallBack onCommit = null;
    /// <summary>
    /// Three slots: [0] the reward Outcome, [1] the selected start hour (0–23), [2] the entry fee.
    /// onCommit receives a new array in which slot 1 holds the timestamp instead of the hour.
    /// </summary>
    private int[] sponsorDatas;

    private string s_passWord;
    private string s_matchName;
    /// <summary>
    /// Set by OnClickCreateMatch, so GetLeagueRoom reports a start of 0 until a commit has
    /// happened.
    /// </summary>
    private int i_beginTime = 0;

    #region 赛事报名金额和奖品编号，编号对应配置表League里ID

    /// <summary>
    /// Id of the League config row; it starts at 1 and changes through OnSelecReward when that is
    /// given a non-negative id.
    /// </summary>
    private int selectRewardId = 1;
    /// <summary>
    /// 1 是 赛事时间小于可用时间
    /// </summary>
    private readonly int LESSTHAN = 1;
    /// <summary>
    /// 2 是 赛事时间大于可用时间
    /// </summary>
    private readonly int GREATERTHAN = 2;

    #endregion

    #region 测试用的时间设置

    /// <summary>
    /// Toggled from the inspector context menu. When on, the time area is swapped for a text input,
    /// and OnClickCreateMatch reads an "HH:mm" value from it instead of the hour list.
    /// </summary>
    private bool CheaterMode;

    [ContextMenu("Execute")]
    public void OpenCheaterMode()
    {
        CheaterMode = !CheaterMode;
        timeArea.SetActive(!CheaterMode);
        cheaterModeObj.SetActive(CheaterMode);
    }

    #endregion

    /// <summary>
    /// 初始化联赛面板时创建随机的联赛名字
    /// </summary>
    void Awake()
    {
        // State is reset before UpdateView runs, because UpdateView builds the time list and reads
        // sponsorDatas[1].
        sponsorDatas = new int[3];
        whenTimeUpdate = false;
        isSelectTimeOpen = false;
        isTimeAllow = false;
        selectRewardId = 1;
        s_passWord = string.Empty;
        s_matchName = string.Empty;
        i_beginTime = 0;

        UIEventListener.Get(registrationFee.gameObject).onClick = OpenSelectRegistrationFee;
        UIEventListener.Get(beginTime).onClick = OpenSelectTime;
        UIEventListener.Get(btnCreateMatch).onClick = OnClickCreateMatch;
        UIEventListener.Get(selectReward).onClick = OnClickSelectReward;
        UpdateView();
    }

    void Start()
    {
        // Fills the reward label, the fee and sponsorDatas from the default tier 1, so the fee
        // starts at that row's first Entryfee option.
        GameConfig.LeagueData prop = GameConfig.Prop.propLeague.Get(selectRewardId);
        showReward.text = prop.Outcome.ToString();
        registrationFee.UpdateView(0, prop.Entryfee.First);
        sponsorDatas[2] = prop.Entryfee.First;
        sponsorDatas[0] = prop.Outcome;
    }

    void Update()
    {
        // Recomputes the time list once when the server minute reaches 45. whenTimeUpdate latches
        // so later frames in that minute are skipped, and minute 46 re-arms it. Since the minute
        // is 45 here, the offset is GREATERTHAN: at 15:45 the first offered hour becomes 17.
        if (GApplication.ServerDateTime.Minute == 45 && !whenTimeUpdate)
        {
            int hour = GApplication.ServerDateTime.Hour + (GApplication.ServerDateTime.Minute >= 45 ? GREATERTHAN : LESSTHAN);
            hour %= 24;
            if (hour > 7 && hour < 24)
            {
                isTimeAllow = true;
                InitSelectTimeGrid(hour);
            }
            else
            {
                isTimeAllow = false;
                InitSelectTimeGrid(-1);
            }
            whenTimeUpdate = true;
        }
        else if (GApplication.ServerDateTime.Minute == 46)
        {
            whenTimeUpdate = false;
        }
    }

    public void UpdateView()
    {
        // The earliest start is one hour ahead before minute 45 and two hours ahead from minute 45
        // on, wrapped to 0–23. Examples: 14:50 gives 16, 22:10 gives 23, 23:30 gives 0. Only 8–23
        // are allowed; any other value empties the list and blocks creation.
        int hour = GApplication.ServerDateTime.Hour + (GApplication.ServerDateTime.Minute >= 45 ? GREATERTHAN : LESSTHAN);
        hour %= 24;
        if (hour > 7 && hour < 24)
        {
            isTimeAllow = true;
            InitSelectTimeGrid(hour);
        }
        else
        {
            isTimeAllow = false;
            InitSelectTimeGrid(-1);
        }
        // Random.Range with int arguments excludes the upper bound, so the value is 0–5 and picks
        // one of six text entries as the default name.
        int randomValue = Random.Range(0, 6);

        switch (randomValue)
        {
            case 0:
                matchName.value = GameConfig.Prop.GetText(11801);
                break;
            case 1:
                matchName.value = GameConfig.Prop.GetText(11802);
                break;
            case 2:
                matchName.value = GameConfig.Prop.GetText(11803);
                break;
            case 3:
                matchName.value = GameConfig.Prop.GetText(11804);
                break;
            case 4:
                matchName.value = GameConfig.Prop.GetText(11805);
                break;
            case 5:
                matchName.value = GameConfig.Prop.GetText(11806);
                break;
            default:
                matchName.value = string.Empty;
                break;
        }
        s_matchName = matchName.value;

        tips.text = GameConfig.Prop.GetText(11513);
    }

    /// <summary>
    /// Returns the panel already in the scene, or instantiates the prefab under the top UI root;
    /// AddMissingComponent makes sure the script is on the new instance.
    /// </summary>
    public static SponsorMatchPanel Instance
    {
        get
        {
            SponsorMatchPanel panel = FindObjectOfType<SponsorMatchPanel>();
            if (panel == null)
            {
                panel = Create();
            }
            return panel;
        }
    }

    static private SponsorMatchPanel Create()
    {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();

        GameObject go = Resources.Load("Prefabs/UI/League/Sponsor_Match_Panel") as GameObject;
        GameObject ins = NGUITools.AddChild(uiRoot.gameObject, go);

        return NGUITools.AddMissingComponent<SponsorMatchPanel>(ins);
    }

    /// <summary>
    /// Goes through Instance, so calling again while a panel exists only replaces the commit
    /// callback.
    /// </summary>
    static public void Create(CallBack func)
    {
        SponsorMatchPanel panel = Instance;
        panel.onCommit = func;
    }

    public void Hide()
    {
        // Runs the scale-down animation on the MainContainer child and then destroys the whole
        // panel object.
        Transform area = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(area.gameObject, gameObject);
    }

    #region 选择比赛时间

    /// <summary>
    /// An mTime of -1 clears the grid and sets the hour to 00. Otherwise one entry is built per
    /// hour from mTime to 23; for example, 16 gives eight entries, 16:00 to 23:00.
    /// </summary>
    public void InitSelectTimeGrid(int mTime)
    {
        if (mTime == -1)
        {
            List<Transform> mList1 = selectTimeGrid.GetChildList();
            while (mList1.Count > 0)
            {
                NGUITools.Destroy(mList1[0]);
                mList1.Remove(mList1[0]);
            }
            // An open popup is closed so it does not stay up with an empty list.
            if (isSelectTimeOpen)
            {
                isSelectTimeOpen = false;
                AddClosePanelAnimation(selectTime, null);
            }
            UpdateBeginTime("00");
            return;
        }
        List<int> mList = new List<int>();
        for (int i = mTime; i < 24; i++)
        {
            mList.Add(i % 24);
        }
        if (mList.Count > 0)
        {
            // The chosen hour only moves forward. If it is already at or after the new earliest
            // hour it stays; otherwise it becomes that hour, zero-padded as in "09".
            if (sponsorDatas[1] < mTime)
            {
                UpdateBeginTime(mTime < 10 ? string.Format("0{0}", mTime) : mTime.ToString());
            }
            List<Transform> childList = selectTimeGrid.GetChildList();
            // Surplus entries are destroyed from the end, so the remaining children keep their
            // order and can be relabelled in place.
            while (mList.Count < childList.Count)
            {
                NGUITools.Destroy(childList[childList.Count - 1].gameObject);
                childList.Remove(childList[childList.Count - 1]);
            }
            UILabel label;
            for (int i = 0; i < mList.Count; i++)
            {
                if (i < childList.Count)
                {
                    label = childList[i].FindChild("Label").GetComponent<UILabel>();
                }
                else
                {
                    // New entries clone selectPrefab and call CloseSelectTime on click, which
                    // hands their label text back as the chosen hour.
                    GameObject gobject = NGUITools.AddChild(selectTimeGrid.gameObject, selectPrefab);
                    gobject.SetActive(true);
                    UIEventListener.Get(gobject).onClick = CloseSelectTime;
                    label = gobject.transform.FindChild("Label").GetComponent<UILabel>();
                }

                if (label)
                {
                    if (mList[i] < 10)
                    {
                        label.text = string.Format("0{0}:00", mList[i]);
                    }
                    else
                    {
                        label.text = string.Format("{0}:00", mList[i]);
                    }
                }
            }
            label = null;
            childList.Clear();
            childList = null;
            selectTimeGrid.repositionNow = true;
        }
        mList.Clear();
        mList = null;
    }

    public void OpenSelectTime(GameObject go)
    {
        // The list opens only while the current hour allows a start; otherwise a hint is shown
        // instead.
        if (isTimeAllow)
        {
            isSelectTimeOpen = true;
            AddOpenPanelAnimation(selectTime, null);
        }
        else
        {
            HintContainer.Create(GameConfig.Prop.GetText(11701));
        }
    }

    public void CloseSelectTime(GameObject go)
    {
        // Only entries that carry a UISprite are read, but the popup closes in either case.
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite)
        {
            UILabel label = go.transform.FindChild("Label").GetComponent<UILabel>();
            if (label)
            {
                UpdateSelectTime(label.text);
            }
        }
        isSelectTimeOpen = false;
        AddClosePanelAnimation(selectTime, null);
    }

    public void UpdateSelectTime(string value)
    {
        // Keeps the part before the colon, so "16:00" yields "16".
        string[] strings = value.Split(':');
        if (strings.Length > 0)
        {
            UpdateBeginTime(strings[0]);
        }
    }

    public void UpdateBeginTime(string value)
    {
        UILabel label = beginTime.transform.FindChild("LabelTime").GetComponent<UILabel>();
        if (label)
        {
            label.text = value;
            // The label and sponsorDatas[1] change together. int.Parse throws on non-numeric text,
            // and the "00" from a cleared list stores 0.
            sponsorDatas[1] = int.Parse(value);
        }
    }

    #endregion

    #region 选择报名金额

    public void OpenSelectRegistrationFee(GameObject go)
    {
        // The list is rebuilt on every open, so the four fee choices match the currently selected
        // reward tier.
        InitSelectRegistrationFee();
        
        AddOpenPanelAnimation(selectRegistrationFee, null);
    }

    public void InitSelectRegistrationFee()
    {
        GameConfig.LeagueData prop = GameConfig.Prop.propLeague.Get(selectRewardId);
        int[] datas = new int[4];
        datas[0] = prop.Entryfee.First;
        datas[1] = prop.Entryfee.Second;
        datas[2] = prop.Entryfee.Third;
        datas[3] = prop.Entryfee.Forth;

        // Unlike the time list, nothing is removed here: existing children are relabelled and more
        // are added until there are four.
        List<Transform> childList = selectRegistrationFeeGrid.GetChildList();
        UILabel label;
        for (int i = 0; i < datas.Length; i++)
        {
            if (i < childList.Count)
            {
                label = childList[i].FindChild("Label").GetComponent<UILabel>();
            }
            else
            {
                GameObject gobject = NGUITools.AddChild(selectRegistrationFeeGrid.gameObject, selectPrefab);
                gobject.SetActive(true);
                UIEventListener.Get(gobject).onClick = CloseSelectRegistrationFee;
                label = gobject.transform.FindChild("Label").GetComponent<UILabel>();
            }

            if (label)
            {
                label.text = datas[i].ToString();
            }
        }
        label = null;
        datas = null;
        childList.Clear();
        childList = null;
        selectRegistrationFeeGrid.repositionNow = true;
    }

    public void CloseSelectRegistrationFee(GameObject go)
    {
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite)
        {
            UILabel label = go.transform.FindChild("Label").GetComponent<UILabel>();
            if (label)
            {
                UpdateRegistrationFee(label.text);
            }
        }
        AddClosePanelAnimation(selectRegistrationFee, null);
    }

    public void UpdateRegistrationFee(string value)
    {
        // Parsed from the clicked label, which InitSelectRegistrationFee filled with the fee
        // number.
        registrationFee.UpdateView(0, int.Parse(value));
        sponsorDatas[2] = int.Parse(value);
    }

    #endregion


    #region 弹出菜单动画效果（设置菜单使用球队设置的模式）

    /// <summary>
    /// Pops the target open from scale 0 over 0.3 s, with a maximum of 1.1 and a final scale of 1.
    /// AddMissingComponent reuses any ScaleAnim already on the object.
    /// </summary>
    public void AddOpenPanelAnimation(GameObject target, ScaleAnim.OnAnimFinished callBack)
    {
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(target);
        anim.minScale = 0.0f;
        anim.maxScale = 1.1f;
        anim.destScale = 1.0f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        anim.onAnimFinished = callBack;
        anim.Play();
    }

    /// <summary>
    /// Shrinks the target to 0.01 with a fading alpha but keeps the object, so the next open can
    /// animate it again.
    /// </summary>
    public void AddClosePanelAnimation(GameObject target, ScaleAnim.OnAnimFinished callBack)
    {
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(target);
        anim.minScale = 0.0f;
        anim.maxScale = 1.1f;
        anim.destScale = 0.01f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        anim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        anim.onAnimFinished = callBack;
        anim.Play();
    }

    #endregion

    public void OnClickSelectReward(GameObject go)
    {
        SelectMoneyRewardPanel.Create(OnSelecReward);
    }

    public void OnSelecReward(int moneyID)
    {
        // A negative id means nothing was chosen, and the current tier stays.
        if(moneyID < 0)
        {
            return;
        }
        selectRewardId = moneyID;
        GameConfig.LeagueData prop = GameConfig.Prop.propLeague.Get(selectRewardId);
        showReward.text = prop.Outcome.ToString();
        // Choosing a tier resets the entry fee to that row's first option, as Start does.
        registrationFee.UpdateView(0, prop.Entryfee.First);
        sponsorDatas[2] = prop.Entryfee.First;
        sponsorDatas[0] = prop.Outcome;
    }

    public void OnClickCreateMatch(GameObject go)
    {
        // An empty name, a whitespace-only name and a name longer than 10 characters all get the
        // same hint, whose text takes 10 as its argument.
        if (string.IsNullOrEmpty(matchName.value) || string.IsNullOrEmpty(matchName.value.Trim()))
        {
            HintContainer.Create(GameConfig.Prop.GetText(21023, 10));
            return;
        }

        if (matchName.value.Length > 10)
        {
            HintContainer.Create(GameConfig.Prop.GetText(21023, 10));
            return;
        }
        s_matchName = matchName.value;

        // Coins are compared with the reward label text, which holds the chosen row's Outcome.
        if (int.Parse(showReward.text) > PlayerData.Coin)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11704));
            return;
        }

        if (!isTimeAllow)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11701));
            return;
        }
        int minute = 0;
        int hour = 0;
        if (CheaterMode)
        {
            UIInput input = cheaterModeObj.transform.Find("InputTime").GetComponent<UIInput>();
            string[] strings = input.value.Split(':');
            // Expects "HH:mm"; int.Parse or the array index throws if the text has no colon or no
            // number.
            hour = int.Parse(strings[0]);
            minute = int.Parse(strings[1]);
        }
        else
        {
            hour = sponsorDatas[1];
        }

        // The start keeps today's server date; only the hour and minute come from the selection,
        // with seconds at 0. Choosing 17 gives 17:00:00 on the server's current day, which
        // DateTimeToTimeStamp then converts.
        System.DateTime time = GApplication.ServerDateTime;
        System.DateTime newtime = new System.DateTime(time.Year, time.Month, time.Day, hour,minute,0);

        i_beginTime = GalaxyUtility.SysUtility.DateTimeToTimeStamp(newtime);

        if (onCommit != null)
        {
            // A new array is passed, so the callback cannot change sponsorDatas.
            int[] datas = new int[3];
            datas[0] = sponsorDatas[0];
            datas[1] = i_beginTime;
            datas[2] = sponsorDatas[2];
            onCommit(datas,s_passWord,s_matchName);
        }
    }

    /// <summary>
    /// Builds a room with the given id from the name, reward, fee and start kept by the last
    /// OnClickCreateMatch.
    /// </summary>
    public LeagueRoom GetLeagueRoom(int id)
    {
        string v_title = s_matchName;
        int v_reward = sponsorDatas[0];
        int v_signCost = sponsorDatas[2];
        int v_start = i_beginTime;
        string v_pass = s_passWord;

        return new LeagueRoom(id, v_title, v_reward, v_signCost, v_start, v_pass);
    }
}
