/*
 * Runs the pre-match panel, where the player picks a leader card and a card set for a league room
 * before the ready deadline. Create(func, msn, timefunc) gets or builds the panel under the
 * LeagueMain object, stores both callbacks and binds the room. Start requests card sets if needed,
 * preselects the player's current choices and ticks CountTime every 0.2 s. Picker buttons either
 * open a select container or, while data is unloaded, send a load request, disable the button and
 * show loading. OnClickBegin validates the choices and hands them to onCommit; at the deadline
 * CountTime fires onTimeUp and closes the panel.
 */
using System;
using GalaxyUtility;
using UnityEngine;

public class PrePareMatchPanel : MonoBehaviour {
    public UILabel tips;
    public UILabel timeCounter;
    public GameObject btnLeaderCard;
    public GameObject btnCardSet;
    public GameObject btnBegin;
    public CallBack onCommit;
    public TimeUpCallBack onTimeUp;
    private int leaderCardID;
    private int cardSetID;
    private int m_roomID;
    private LeagueRoom mRoomData; //赛事房间信息
    private bool started;
    public UIShortcutLeaderCardSelect selectedLeaderCard;

    public UIShortcutCardSetSelect selectedCardSet;

    private UIButton btnEnterCardSet;
    private UIButton btnEnterLeaderCard;

    public delegate void CallBack(int cardSet, int leaderCard);
    public delegate void TimeUpCallBack();

    /// <summary>
    /// Reports clicked while the button is disabled, which the click handlers do while waiting for
    /// server data.
    /// </summary>
    public bool BtnCardSetClicked {
        get {
            return !btnCardSet.GetComponent<UIButton>().isEnabled;
        }
    }
    public bool BtnLeaderCardClicked {
        get {
            return !btnLeaderCard.GetComponent<UIButton>().isEnabled;
        }
    }

    public bool IsEnterCardSetClicked {
        get {
            return !btnEnterCardSet.isEnabled;
        }
    }

    public bool IsEnterLeaderCardClicked {
        get {
            return !btnEnterLeaderCard.isEnabled;
        }
    }

    #region 静态
    public static PrePareMatchPanel Instance {
        get {
            PrePareMatchPanel instance = FindObjectOfType<PrePareMatchPanel>();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
    }


    private static PrePareMatchPanel Create() {
        LeagueMain main = FindObjectOfType<LeagueMain>();
        GameObject resource = Resources.Load<GameObject>("Prefabs/UI/League/Prepare_Match_Panel");
        GameObject go = NGUITools.AddChild(main.gameObject, resource);
        return NGUITools.AddMissingComponent<PrePareMatchPanel>(go);
    }

    /// <summary>
    /// Awake runs when the panel is created and nulls onCommit, so the callbacks are assigned after
    /// Instance. UpdateView binds the room before the deferred Start begins CountTime.
    /// </summary>
    public static void Create(CallBack func, int msn, TimeUpCallBack timefunc) {
        PrePareMatchPanel panel = Instance;
        panel.onCommit = func;
        panel.onTimeUp = timefunc;
        panel.UpdateView(msn);
    }
    #endregion

    /// <summary>
    /// Closes with a scale-down of MainContainer, then destroys the panel.
    /// </summary>
    public void Hide() {
        Transform t = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(t.gameObject, gameObject);
    }

    #region 事件
    void Awake() {
        onCommit = null;

        leaderCardID = 0;
        cardSetID = 0;

        UIEventListener.Get(btnLeaderCard).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCardSet).onClick = OnClickButtonSelectedCardSet;
        UIEventListener.Get(btnBegin).onClick = OnClickBegin;

        btnEnterLeaderCard = transform.Find("ButtonLeaderCard").GetComponent<UIButton>();
        UIEventListener.Get(btnEnterLeaderCard.gameObject).onClick = OnClickEnterLeaderCard;
        btnEnterCardSet = transform.Find("ButtonCardSet").GetComponent<UIButton>();
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickEnterCardSet;

        tips.text = GameConfig.Prop.GetText(11533);
    }

    /// <summary>
    /// OnEnable reruns this after the first start, so each reactivation preselects again and
    /// restarts the countdown.
    /// </summary>
    void Start() {
        if (!CardSetMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }

        InitSelection();
        InvokeRepeating("CountTime", 0.2f, 0.2f);
        started = true;
    }

    /// <summary>
    /// mRoomData is read at once, so the room must exist in the manager; whole seconds split into
    /// minutes and seconds, e.g. 125 shows as 02 : 05.
    /// </summary>
    void UpdateView(int msn) {
        m_roomID = msn;
        mRoomData = LeagueRoomMgr.Instance.GetRoomBySn(msn);
        int leftTime = mRoomData.ReadyDeadline - GApplication.ServerTime;
        int min = leftTime / 60;
        int sec = leftTime % 60;
        timeCounter.text = string.Format("{0:00} : {1:00}",min,sec);
    }

    /// <summary>
    /// Uses TimeSpan components, like the map countdown; at or past the deadline it calls onTimeUp
    /// if set, stops ticking and closes.
    /// </summary>
    void CountTime() {
        DateTime deadLine = SysUtility.TimeStampToDateTime(mRoomData.ReadyDeadline);
        TimeSpan ts = deadLine - GApplication.ServerDateTime;
        double time = ts.TotalSeconds;
        int min = ts.Minutes;
        int sec = ts.Seconds;
        timeCounter.text = string.Format("{0:00} : {1:00}",min,sec);
        if (time <= 0) {
            //客户端主动线下
            if (onTimeUp != null) {
                onTimeUp();
            }
            CancelInvoke("CountTime");
            Hide();
        }
    }

    void OnEnable() {
        if (started) {
            Start();
        }
    }
    #endregion

    #region 回调
    //选择了领袖卡
    void OnClickButtonSelectedLeaderCard(GameObject go) {
        // Disabling the clicked button marks it as waiting (see BtnLeaderCardClicked) while leader
        // cards load from the server.
        if (!LeaderCardMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getXcards());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else {
            OpenLeaderCardSelectContainer();
        }
    }

    /// <summary>
    /// Replaces the shared picker's onSelect so the choice comes back here, and preselects the
    /// current leaderCardID.
    /// </summary>
    public void OpenLeaderCardSelectContainer() {
        (selectedLeaderCard.GetComponent<UIButton>()).isEnabled = true;
        LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
        //重置回调
        container.onSelect = OnSelectLeaderCard;

        container.UpdateView(leaderCardID);
    }
    void OnSelectLeaderCard(int id) {
        //设置当前界面显示
        leaderCardID = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();

    }
    //选择了卡组
    void OnClickButtonSelectedCardSet(GameObject go) {
        if (!CardSetMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getAllCardSetList());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else {
            OpenCardSetSelectContainer();
        }
    }
    //牌库选择界面
    public void OpenCardSetSelectContainer() {
        (btnCardSet.GetComponent<UIButton>()).isEnabled = true;
        // With no valid card set a hint is shown instead of the picker; otherwise the room's
        // country goes to the picker with the current selection.
        int count = CardSetMgr.Instance.GetValidCount();
        if (count == 0) {
            HintContainer.Create(GameConfig.Prop.GetText(11102));
            return;
        }

        CardSetSelectContainer container = CardSetSelectContainer.Instance;
        //重置回调
        container.onSelect = OnSelectCardSet;

        container.UpdateView(cardSetID,mRoomData.country);
    }
    /// <summary>
    /// A set that is unknown or has a country the room rejects resets the selection to 0, so an
    /// ineligible set is never kept.
    /// </summary>
    void OnSelectCardSet(int sn) {
        CardSet cardset = CardSetMgr.Instance.GetItemBySn(sn);
        if (cardset == null || !mRoomData.CheckCountry(cardset.Country)) {
            sn = 0;
        }

        //设置当前界面显示
        cardSetID = sn;
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
    }

    /// <summary>
    /// 首次打开预约牌组面板，选中玩家当前的卡组和领袖卡
    /// </summary>
    public void InitSelection() {
        // Only data that is already loaded is preselected; anything else stays unselected until
        // the player picks it.
        if (CardSetMgr.Instance.IsLoaded) {
            OnSelectCardSet(PlayerData.CardSet);
        }
        if (LeaderCardMgr.Instance.IsLoaded) {
            OnSelectLeaderCard(PlayerData.Xcard);
        }
    }

    //准备开始
    public void OnClickBegin(GameObject go) {
        // Checks run in this order: a leader card is chosen (fails silently), the set exists and
        // is not empty, the set is valid, the leader card exists. The panel stays open after
        // onCommit.
        if (leaderCardID <= 0) {
            return;
        }
        CardSet cs = CardSetMgr.Instance.GetItemBySn(cardSetID);
        if (cs == null || cs.IsEmpty()) {
            HintContainer.Create(GameConfig.Prop.GetText(11103));//请选择卡牌
            return;
        }
        if (!cs.IsValid()) {
            HintContainer.Create(GameConfig.Prop.GetText(11101));//该卡组需要补充卡牌，无法开始
            return;
        }

        LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardID);
        if(leaderCard==null){
            return;
        }
        if (onCommit != null) {
            onCommit.Invoke(cardSetID, leaderCardID);
        }
    }

    public void StartMatch() {
        // Sets the static matching flags (mode 4) and the wait countdown before loading the Home
        // scene, then selects the card set; the room must exist.
        LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(m_roomID);
        //开始联赛等待,倒计时必须提前赋值
        MainContainer.pvpMatchingTrigger = true;
        MainContainer.pvpMatchingMode = 4;
        MainContainer.playOpenDoorAnim = true;
        MatchWaitContainer.waitStartCountDownTime = room.ReadyDeadline;
        BattleDoorPanel.StartLoadingLevel("Home", 0);
        Battle battle = Battle.Instance;
        battle.SelectCardSet(cardSetID);
    }
    #endregion


    #region 点击跳转CardSet界面
    void OnClickEnterCardSet(GameObject go) {
        // Opening the card set editor needs opened cards to be loaded; until then it requests
        // them, disables the button and shows loading.
        if (!OpenedCardMgr.Instance.IsLoaded) {
            btnEnterCardSet.isEnabled = false;
            Loading.Begin(0.4f);
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
        else {
            EnterCardSet();
        }
    }

    void OnClickEnterLeaderCard(GameObject go) {
        if (!LeaderCardMgr.Instance.IsLoaded) {
            btnEnterLeaderCard.isEnabled = false;
            Loading.Begin(0.4f);
            Server.Send(NetProtocol.Server.getXcards());
        }
        else {
            EnterLeaderCard();
        }
    }

    public void EnterCardSet() {
        // Leaves the league UI by loading a different scene.
        UIWindowManager.LoadScene("CardSet");
    }

    public void EnterLeaderCard() {
        UIWindowManager.LoadScene("LeaderCard");
    }
    #endregion
}
