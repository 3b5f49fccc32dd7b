/*
 * Lets the player pick a leader card and a card set before accepting a fame challenge, then sends
 * both to the server. The chosen ids live in leaderCardID and cardSetID, and 0 means nothing has
 * been picked. Opening the full LeaderCard or CardSet scene first saves them into FameMain's
 * static state. When the panel comes back, InitSelection restores them once and otherwise falls
 * back to the player's defaults. Both managers must have loaded before a selection can be built.
 * When a list is missing, the buttons request it and stay disabled, and the Clicked properties
 * expose that waiting state.
 */
using UnityEngine;

public class FameAcceptSelectPanel : MonoBehaviour
{
    UIButton btnLeaderCard;				//队长卡牌
    UIButton btnCardSet;				//卡组
    UIShortcutLeaderCardSelect selectedLeaderCard;
    UIShortcutCardSetSelect selectedCardSet;
    UIButton btnSure;					//确定
    UILabel labelTip;                   //提示正在匹配
    UIButton btnEnterLeader;            //进入队长卡牌
    UIButton btnEnterCardSet;           //进入卡组
    GameObject objWidgetBG;
    /// <summary>
    /// Kept at 0 until a leader card is chosen; OnClickBtnSure does nothing while it is 0 or below.
    /// </summary>
    int leaderCardID;
    int cardSetID;
    /// <summary>
    /// Loaded lazily from Label_483 and used as a format string, with the dots filling its first
    /// placeholder.
    /// </summary>
    string strTip = string.Empty;
    string strPoint = string.Empty;
    /// <summary>
    /// Step of the dot animation; it cycles through 0 to 3.
    /// </summary>
    int count;

    /// <summary>
    /// True from a click on the enter button until something turns the button back on, because the
    /// click disables it.
    /// </summary>
    public bool BtnEnterLeaderClicked
    {
        get { return !btnEnterLeader.isEnabled; }
    }

    public bool BtnEnterCardSetClicked
    {
        get { return !btnEnterCardSet.isEnabled; }
    }

    void Awake()
    {
        leaderCardID = 0;
        cardSetID = 0;
        btnLeaderCard = transform.FindChild("MainContainer/ElseArea/ButtonLeaderCard").GetComponent<UIButton>();
        btnCardSet = transform.FindChild("MainContainer/ElseArea/ButtonCardSet").GetComponent<UIButton>();
        selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
        selectedCardSet = btnCardSet.GetComponent<UIShortcutCardSetSelect>();
        labelTip = transform.FindChild("MainContainer/ElseArea/Tip").GetComponent<UILabel>();
        btnSure = transform.FindChild("MainContainer/ElseArea/ButtonSure").GetComponent<UIButton>();
        objWidgetBG = transform.Find("WidgetBackground").gameObject;
        btnEnterLeader = transform.Find("ButtonEnterLeader").GetComponent<UIButton>();
        btnEnterCardSet = transform.FindChild("ButtonEnterCardSet").GetComponent<UIButton>();

        UIEventListener.Get(btnLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;
        UIEventListener.Get(btnEnterLeader.gameObject).onClick = OnClickButtonEnterLeader;
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickButtonEnterCardSet;
        UIEventListener.Get(btnSure.gameObject).onClick = OnClickBtnSure;
    }

    /// <summary>
    /// Only requests what is missing; the selection itself is built later, in Init, once both lists
    /// are loaded.
    /// </summary>
    void Start()
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
        }
    }

    /// <summary>
    /// Resets the panel: stops any dot animation, hides the matching overlay and tip, and builds
    /// the selection if the data is ready.
    /// </summary>
    public void Init()
    {
        if (IsInvoking("PointAnim"))
        {
            CancelInvoke("PointAnim");
        }

        // If either manager has not loaded yet, the current picks are left untouched here.
        if (CardSetMgr.Instance.IsLoaded && LeaderCardMgr.Instance.IsLoaded)
        {
            InitSelection();
        }

        if (objWidgetBG.activeSelf)
        { 
            objWidgetBG.SetActive(false);
        }
        labelTip.gameObject.SetActive(false);
    }

    public void UpdateView()
    {

    }

    /// <summary>
    /// Turns the 2D box colliders of this panel's active children on or off together.
    /// </summary>
    void EnableAllCollider(bool isAcvity)
    {
        foreach (var item in transform.GetComponentsInChildren<BoxCollider2D>())
        {
            item.enabled = isAcvity;
        }
    }

    #region 匹配提示
    /// <summary>
    /// Shows the overlay and tip and restarts the dots from count 0. PointAnim runs at once and
    /// then every 0.3 seconds.
    /// </summary>
    public void BeginCount()
    {
        if (string.IsNullOrEmpty(strTip))
        {
            strTip = Localization.Get("Label_483");
        }
        objWidgetBG.SetActive(true);
        labelTip.gameObject.SetActive(true);
        // Cancelling first stops a second repeating invoke from stacking on top of one already
        // running.
        if (IsInvoking("PointAnim"))
        {
            CancelInvoke("PointAnim");
        }
        count = 0;
        InvokeRepeating("PointAnim", 0.0f, 0.3f);
    }

    /// <summary>
    /// Trace: count 0 gives an empty string, 1 gives ".", 2 gives "..", 3 gives "...". Then count
    /// wraps to 0 and the dots clear.
    /// </summary>
    void PointAnim()
    {
        if (count == 0)
        {
            strPoint = string.Empty;
        }
        else
        {
            strPoint += ".";
        }
        labelTip.text = string.Format(strTip, strPoint);
        count = (count + 1) % 4;
    }
    #endregion

    /// <summary>
    /// The checks run in order. A PvP match or league room shows a hint. A missing leader returns
    /// without a message. A missing or empty card set, or an invalid one, shows a hint. Only when
    /// all pass is the button disabled and the requests sent.
    /// </summary>
    void OnClickBtnSure(GameObject go)
    {
        if (MainContainer.pvpMatching || LeagueRoomMgr.Instance.GetRoomByPid(PlayerData.Pid) != null)	
	    {
		    HintContainer.Create (GameConfig.Prop.GetText(11608));     //正在主场PVP匹配中，不能进行该操作				
            return;
	    }
        if (leaderCardID <= 0)
	    {
		   return;   //队长没有选择   
	    }
        LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardID);
        if (leaderCard == null)
        {
            return;   //队长卡牌没找到   
        }
        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(cardSetID);   //根据Sn获取卡组
        if (cardSet == null || cardSet.IsEmpty())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11923));   //请设置布阵
            return;
        }
        if (!cardSet.IsValid())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11101));    //卡组不合法
            return;
        }
        btnSure.isEnabled = false;
        // The team is set before accept is sent, so the accept request follows the set-card
        // request.
        Server.Send(NetProtocol.Server.famousSetCard(0, PlayerData.Pid, leaderCardID, cardSetID));   //发送请求，为沙场活动设置队伍
        Server.Send(NetProtocol.Server.famousAccept());  //发送请求，接受指定玩家的沙场挑战
        Battle.Instance.SelectCardSet(cardSetID);    //选择卡组
    }

    /// <summary>
    /// The button is disabled before the branch, so it stays off while the leader card list is
    /// requested and BtnEnterLeaderClicked reads true.
    /// </summary>
    void OnClickButtonEnterLeader(GameObject go)
    {
        //如果按钮被阻挡显示黑框
        if (BootcampMgr.Instance.CheckBlockById(10041, true)) 
        {
            return;
        }

        btnEnterLeader.isEnabled = false;
        Loading.Begin(0.4f);
        if (LeaderCardMgr.Instance.IsLoaded)
        {
            // Saving before the scene load lets InitSelection restore these picks when the fame
            // panel returns.
            MemoryData();
            UIWindowManager.LoadScene("LeaderCard", null);
            if (leaderCardID != 0)  //如果选择了队长卡
            {
                // A static field, so the LeaderCard scene can read the current leader card after
                // the load begins.
                LeaderCardMain.specialSelectCardId = leaderCardID;
            }
        }
        else
        {
            Server.Send(NetProtocol.Server.getXcards());   //请求队长卡信息
        }
    }

    void OnClickButtonEnterCardSet(GameObject go)
    {
        //如果按钮被阻挡显示黑框
        if (BootcampMgr.Instance.CheckBlockById(10002, true))    //指引id：10002
        {
            return;
        }

        // Same pattern as the leader button: the button stays off while the card set list is
        // fetched.
        btnEnterCardSet.isEnabled = false;
        Loading.Begin(0.4f);
        if (CardSetMgr.Instance.IsLoaded)   //卡组管理器已经加载数据
        {
            MemoryData();
            UIWindowManager.LoadScene("CardSet",null);
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());   //请求卡组管理器获取全部卡组数据
        }
    }

    /// <summary>
    /// Overwrites any earlier saved state. InitSelection reads it only while fameState is
    /// FameAcceptSelect.
    /// </summary>
    public void MemoryData()   //保存数据
    {
        FameMain.fameStateData = new FameRedirectData { cardSetId = cardSetID, leaderCardId = leaderCardID };  //保存数据
        FameMain.fameState = FameMain.FameState.FameAcceptSelect;                                                                   //保存状态为沙场同意选择状态
    }

    /// <summary>
    /// While the list is missing, the clicked button stays disabled and a loading screen shows.
    /// BtnLeaderCardClicked then reads true until OpenLeaderCardSelectContainer turns the button
    /// back on.
    /// </summary>
    void OnClickButtonSelectedLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());  //如果队长卡牌没加载，获取队长卡牌
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else
        {
            OpenLeaderCardSelectContainer();
        }
    }

    public void OpenLeaderCardSelectContainer()      //打开队长卡选择格子
    {
        // Turns back on a button that a pending load left disabled.
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
        LeaderCardSelectContainer lcsc = LeaderCardSelectContainer.Instance;
        // The shared container's callback is replaced on every open, so only this panel receives
        // the pick.
        lcsc.onSelect = OnSelectLeaderCard;
        lcsc.UpdateView(leaderCardID);
    }

    void OnSelectLeaderCard(int id)
    {
        // The id is taken as given; it is checked only when the player confirms.
        leaderCardID = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }

    public void EnableBtnLeaderCard(bool isActive)
    {
        btnLeaderCard.isEnabled = isActive;
    }

    public bool BtnLeaderCardClicked
    {
        get { return !btnLeaderCard.isEnabled; }
    }


    void OnClickButtonSelectedCardSet(GameObject go)
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());   //如果卡组没加载
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else
        {
            OpenCardSetSelectContainer();
        }
	}

    public void OpenCardSetSelectContainer()
    {
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;
        CardSetSelectContainer csms = CardSetSelectContainer.Instance;
        csms.onSelect = OnSelectCardSet;
        csms.UpdateView(cardSetID, 0);
    }

    void OnSelectCardSet(int sn)
    {
        cardSetID = sn;
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
    }

    public void EnableBtnCardSet(bool isActive)
    {
        btnCardSet.isEnabled = isActive;
    }


    public bool BtnCardSetClicked
    {
        get { return !btnCardSet.isEnabled; }
    }

    /// <summary>
    /// Restores the saved picks only once, because it switches fameState back to FameMain. For
    /// example, a saved cardSetId of 5 and leaderCardId of 12 are restored, and the next call uses
    /// PlayerData.CardSet and PlayerData.Xcard instead.
    /// </summary>
    public void InitSelection()   //初始化选择
    {
        int curCardSetSn = 0;
        int curLeaderCardId = 0;
        if (FameMain.fameState == FameMain.FameState.FameAcceptSelect)
        {
            curCardSetSn = FameMain.fameStateData.cardSetId;   //获取保存下的卡组ID
            curLeaderCardId = FameMain.fameStateData.leaderCardId;  //获取保存下的队长卡组ID
            FameMain.fameState = FameMain.FameState.FameMain;  //沙场变为主界面状态
        }
        else
        {
            curCardSetSn = PlayerData.CardSet;
            curLeaderCardId = PlayerData.Xcard; //否则获取玩家默认的队长卡组ID和布阵ID
        }
        int cardSetId = 0;   //设置卡组ID
        CardSet cs = CardSetMgr.Instance.GetItemBySn(curCardSetSn);  //根据序列ID获取布阵
        // A card set that is unknown, empty or has Sn 0 becomes 0 (unpicked). The leader id is
        // passed on without any check.
        if (curCardSetSn == 0 || cs == null || cs.IsEmpty())      //如果没找到布阵或布阵为空
        {
            cardSetId = 0;   //卡组ID设为0
        }
        else
        {
            cardSetId = cs.Sn;
        }
        // Init calls this only when both managers are loaded, but other callers may not, so each
        // pick is guarded on its own.
        if (CardSetMgr.Instance.IsLoaded)
        {
            OnSelectCardSet(cardSetId);   //选择卡组ID
        }
        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnSelectLeaderCard(curLeaderCardId);   //选择队长卡ID
        }
    }
}
