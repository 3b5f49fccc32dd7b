/*
 * Runs the popup for grabbing the mine held in CountryMineMgr.OtherData. The player picks a leader
 * card, may view the mine's leader card, and sends the grab request. As in the extract panel, the
 * leader-card list is fetched on demand, and a disabled button marks a pending request or scene
 * load. The chosen card is saved in MineContainer before leaving for the leader-card scene and in
 * PlayerData.MineXcard when grabbing, and InitSelection starts from one of them.
 */
using UnityEngine;

public class GrabTreasurePanel : MonoBehaviour
{
    private UIButton btnLeaderCard;
    private UIShortcutLeaderCardSelect selectedLeaderCard;
    private UIButton btnCheck;
    private UIButton btnGrab;
    private GameObject objCheckPay;
    private GameObject objCheckFee;

    private int leaderCardID;
    private bool bIsLoad;

    private UIButton btnEnterLeader;

    /// <summary>
    /// Set by Instance and cleared by Hide. GetInstance returns it without searching, or null while
    /// the panel is inactive in the hierarchy.
    /// </summary>
    private static GrabTreasurePanel instance = null;
    public bool BtnEnterLeaderClicked { get { return !btnEnterLeader.isEnabled; } }
    public static GrabTreasurePanel GetInstance
    {
        get
        {
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }

            return instance;
        }
    }

    /// <summary>
    /// Searches the scene on every call and instantiates the prefab when none is found.
    /// </summary>
    public static GrabTreasurePanel Instance
    {
        get
        {
            instance = GameObject.FindObjectOfType<GrabTreasurePanel>();

            if (instance == null)
            {
                instance = GrabTreasurePanel.Create();
            }

            return instance;
        }
    }

    private static GrabTreasurePanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Mine/Grab_Treasure_Panel");
        GameObject newObj = NGUITools.AddChild(root.gameObject, prefab);
        return newObj.AddMissingComponent<GrabTreasurePanel>();
    }

    /// <summary>
    /// Clears instance right away, so GetInstance returns null during the scale-down.
    /// </summary>
    public void Hide()
    {
        Transform MainContainer = base.transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(MainContainer.gameObject, base.gameObject);
        instance = null;
    }

    /// <summary>
    /// Caches widgets by fixed prefab paths and wires the clicks; a missing child throws here.
    /// </summary>
    void Awake()
    {
        btnLeaderCard = base.transform.FindChild("MainContainer/ButtonLeaderCard").GetComponent<UIButton>();
        selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
        btnCheck = base.transform.FindChild("MainContainer/ButtonCheck").GetComponent<UIButton>();
        btnGrab = base.transform.FindChild("MainContainer/ButtonGrab").GetComponent<UIButton>();
        objCheckPay = base.transform.FindChild("MainContainer/CoinCheck").gameObject;
        objCheckFee = base.transform.FindChild("MainContainer/PayLabel").gameObject;

        btnEnterLeader = base.transform.Find("ButtonEnterLeader").GetComponent<UIButton>();

        UIEventListener.Get(btnLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCheck.gameObject).onClick = OnClickButtonCheck;
        UIEventListener.Get(btnGrab.gameObject).onClick = OnClickButtonGrab;
        UIEventListener.Get(btnEnterLeader.gameObject).onClick = OnClickButtonEnterLeader;
    }

    /// <summary>
    /// Call this before Start's InitSelection, since it resets the card to 0.
    /// </summary>
    public void Init()
    {
        leaderCardID = 0;
        UpdateView();
    }

    /// <summary>
    /// The pay indicator shows when the mine's Query differs from the player's pid, and the fee
    /// label shows when they match, so exactly one of them is visible.
    /// </summary>
    public void UpdateView()
    {
        CountryMine data = CountryMineMgr.Instance.OtherData;
        objCheckPay.SetActive(data.Query != PlayerData.Pid);
        objCheckFee.SetActive(data.Query == PlayerData.Pid);
    }

    /// <summary>
    /// InitSelection runs here only if leader cards are loaded; otherwise this method only sends
    /// the request.
    /// </summary>
    void Start()
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            bIsLoad = false;
            Server.Send(NetProtocol.Server.getXcards());
        }
        else
        {
            bIsLoad = true;
        }

        if (bIsLoad)
        {
            InitSelection();
        }
    }

    void OnClickButtonCheck(GameObject go)
    {
        CountryMine data = CountryMineMgr.Instance.OtherData;
        if (!data.CheckCanAttack())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11953));
            return;
        }
        // The three-coin check applies only when Query is not the player.
        if (data.Query != PlayerData.Pid && PlayerData.Coin < 3)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10008));
            return;
        }
        // The card is looked up by the negated Xcard. If it is missing from config, the server is
        // asked and the check button stays disabled, which IsBtnCheckClick reports.
        GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(-data.Xcard);
        if (cardData == null)
        {
            EnableBtnCheck(false);
            Server.Send(NetProtocol.Server.mineQueryXcard());
        }
        else
        {
            CheckOtherLeaderCard();
        }
    }

    public void EnableBtnCheck(bool isActive)
    {
        btnCheck.isEnabled = isActive;
    }

    public bool IsBtnCheckClick()
    {
        return !btnCheck.isEnabled;
    }

    /// <summary>
    /// Shows the mine's card in a popup that closes when the background is tapped.
    /// </summary>
    public void CheckOtherLeaderCard()
    {
        CountryMine data = CountryMineMgr.Instance.OtherData;

        CardDisplay display = CardDisplay.Instance;
        display.EnableBackgroundClose(true);
        display.SetPopupScale(true);
        display.InitData(-data.Xcard);
    }

    /// <summary>
    /// Checks sign-in, attack permission, the mine timer, the chosen card and a MinePower of at
    /// least 2, in that order, stopping at the first failure.
    /// </summary>
    void OnClickButtonGrab(GameObject go)
    {
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
        {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }
        CountryMine data = CountryMineMgr.Instance.OtherData;
        if (!data.CheckCanAttack())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11953));
            return;
        }
        if (data.CheckTime() > 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11941));
            return;
        }
        if (leaderCardID <= 0)
        {
            return;
        }
        LeaderCard card = LeaderCardMgr.Instance.GetCardById(leaderCardID);
        if (card == null)
        {
            HintContainer.Create(GameConfig.Prop.GetText(15114));
            return;
        }
        if (PlayerData.MinePower < 2)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11942));
            return;
        }

        // The state is saved before sending, and the grab button is disabled so the request is not
        // sent twice.
        MemoryData();
        EnableBtnGrab(false);
        // Kept so that the next InitSelection outside the Grab state starts from this card.
        PlayerData.MineXcard = leaderCardID;
        Server.Send(NetProtocol.Server.mineRape(data.Sn, leaderCardID));
    }

    public void EnableBtnGrab(bool isActive)
    {
        btnGrab.isEnabled = isActive;
    }

    /// <summary>
    /// Disables the button and shows loading. If the list is loaded, it saves the card and loads
    /// the leader-card scene; otherwise it only requests the list.
    /// </summary>
    void OnClickButtonEnterLeader(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById(10041, true))
        {
            return;
        }
        btnEnterLeader.isEnabled = false;
        Loading.Begin(0.4f);
        if (LeaderCardMgr.Instance.IsLoaded)
        {
            MemoryData();
            UIWindowManager.LoadScene("LeaderCard");
            if (leaderCardID != 0)
            {
                LeaderCardMain.specialSelectCardId = leaderCardID;
            }
        }
        else
        {
            Server.Send(NetProtocol.Server.getXcards());
        }
    }

    /// <summary>
    /// Only the leader card is saved, together with the Grab state that InitSelection checks.
    /// </summary>
    public void MemoryData()
    {
        MineContainer.mineStateData = new MineRedirectData() { leaderCardId = leaderCardID };
        MineContainer.mineState = MineContainer.MineState.Grab;
    }

    /// <summary>
    /// If the list is missing, the button stays disabled until OpenLeaderCardSelectContainer
    /// re-enables it.
    /// </summary>
    void OnClickButtonSelectedLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else
        {
            OpenLeaderCardSelectContainer();
        }
    }

    public void OpenLeaderCardSelectContainer()
    {
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
        LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
        container.onSelect = OnSelectLeaderCard;
        container.UpdateView(leaderCardID);
    }

    void OnSelectLeaderCard(int id)
    {
        leaderCardID = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }

    public void EnableBtnLeaderCard(bool isActive)
    {
        btnLeaderCard.GetComponent<UIButton>().isEnabled = isActive;
    }

    public bool BtnLeaderCardClicked { get { return !btnLeaderCard.GetComponent<UIButton>().isEnabled; } }

    /// <summary>
    /// Takes the card saved in the Grab state (resetting that state) or else PlayerData.MineXcard.
    /// If the result is 0 or less, the first non-null card in dictionary order is used.
    /// </summary>
    public void InitSelection()
    {
        int queryLeaderCardID = 0;
        if (MineContainer.mineState == MineContainer.MineState.Grab)
        {
            queryLeaderCardID = MineContainer.mineStateData.leaderCardId;
            MineContainer.mineState = MineContainer.MineState.MineMain;
        }
        else
        {
            queryLeaderCardID = PlayerData.MineXcard;
        }

        if (queryLeaderCardID <= 0)
        {
            foreach (var item in LeaderCardMgr.Instance.Data.Values)
            {
                if (item != null)
                {
                    queryLeaderCardID = item.Id; break;
                }
            }
        }
        // The selection is applied only when leader cards are loaded.
        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnSelectLeaderCard(queryLeaderCardID);
        }
    }
}
