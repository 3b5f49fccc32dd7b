/*
 * Prepares a race entry: the player gets a field from Init, picks a leader card and a card set,
 * then signs in to the room. Start asks the server for whichever of card sets and leader cards the
 * managers have not loaded, and fills the selection itself only when both are already loaded.
 * Before the edit buttons load the LeaderCard or CardSet scene, MemoryData stores the current
 * choice in RaceMain, and InitSelection restores it when raceState is SetUp. Buttons disable
 * themselves while a request or scene load is pending, and the ...Clicked properties report that
 * disabled state as "clicked".
 */
using UnityEngine;

public class RaceSetupPanel : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;
    private UIButton btnLeaderCard;
    private UIButton btnCardSet;
    private UIShortcutLeaderCardSelect selectedLeaderCard;
    private UIShortcutCardSetSelect selectedCardSet;
    private UIButton btnAtten;
    /// <summary>
    /// Leader card and card set choices start at 0 in Awake and change only through
    /// OnSelectLeaderCard and OnSelectCardSet.
    /// </summary>
    private int leaderCardID;
    private int cardSetID;
    /// <summary>
    /// Set by Init; it stays 0 until then, and OnClickBtnAtten looks up the race config with it.
    /// </summary>
    private int fieldId;

    /// <summary>
    /// Ends true only when both managers were already loaded at Start.
    /// </summary>
    private bool bIsLoad;
    private UIButton btnEnterLeader;
    private UIButton btnEnterCardSet;

    #region memberFunctions
    private static RaceSetupPanel instance = null;

    public int Field {
        get {
            return fieldId;
        }
    }

    /// <summary>
    /// True once OnClickButtonEnterLeader has disabled the enter button.
    /// </summary>
    public bool BtnEnterLeaderClicked {
        get {
            return !btnEnterLeader.isEnabled;
        }
    }

    public bool BtnEnterCardSetClicked {
        get {
            return !btnEnterCardSet.isEnabled;
        }
    }

    public static RaceSetupPanel GetInstance {
        get {
            if (instance != null && !instance.gameObject.activeInHierarchy)
                return null;
            return instance;
        }
    }

    public static RaceSetupPanel Instance {
        get {
            instance = FindObjectOfType<RaceSetupPanel>();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
    }

    private static RaceSetupPanel Create() {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject asset = Resources.Load<GameObject>("Prefabs/UI/Race/Race_Setup_Panel");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, asset);
        return NGUITools.AddMissingComponent<RaceSetupPanel>(go);
    }

    public void Hide() {
        var mainContainer = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
        NGUITools.PlaySound(closeSound);
        instance = null;
    }

    /// <summary>
    /// When either request goes out, InitSelection is skipped here because its data is not ready
    /// yet.
    /// </summary>
    void Start() {
        NGUITools.PlaySound(openSound);

        // 决斗信息之前只在LeaderCard场景中进行过加载（Boot和CardSet只是为了发protocol）
        // 但是如果在决斗场景中多次进行决斗的话，数据就只会在第一次进行加载
        // 当造牌册被重新载入时，重新加载决斗数据
        if (!CardSetMgr.Instance.IsLoaded) {
            bIsLoad = false;
            Server.Send(NetProtocol.Server.getAllCardSetList());
        } else {
            bIsLoad = true;
        }

        // 与上面CardSet的理由类似
        if (!LeaderCardMgr.Instance.IsLoaded) {
            bIsLoad = false;
            Server.Send(NetProtocol.Server.getXcards());
        } else {
            // The AND leaves bIsLoad as the card set check set it, so it stays false if card sets
            // were missing.
            bIsLoad &= true;
        }

        if (bIsLoad) {
            InitSelection();
        }
    }
    #endregion


    #region uiFunctions

    /// <summary>
    /// Awake zeroes fieldId, so this must run after the panel exists, as it does when called on the
    /// result of Instance.
    /// </summary>
    public void Init(int id) {
        fieldId = id;
    }

    private void Awake() {
        leaderCardID = 0;
        cardSetID = 0;
        fieldId = 0;

        btnAtten = transform.FindChild("MainContainer/ElseArea/ButtonAtten").GetComponent<UIButton>();
        btnLeaderCard = transform.FindChild("MainContainer/ElseArea/ButtonLeaderCard").GetComponent<UIButton>();
        btnCardSet = transform.FindChild("MainContainer/ElseArea/ButtonCardSet").GetComponent<UIButton>();
        selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
        selectedCardSet = btnCardSet.GetComponent<UIShortcutCardSetSelect>();
        btnEnterLeader = transform.Find("ButtonEnterLeader").GetComponent<UIButton>();
        btnEnterCardSet = transform.FindChild("ButtonEnterCardSet").GetComponent<UIButton>();

        UIEventListener.Get(btnLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;
        UIEventListener.Get(btnAtten.gameObject).onClick = OnClickBtnAtten;
        UIEventListener.Get(btnEnterLeader.gameObject).onClick = OnClickButtonEnterLeader;
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickButtonEnterCardSet;
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure; only the contract, range, card
    /// set and validity checks show a hint, and the rest return silently.
    /// </summary>
    private void OnClickBtnAtten(GameObject go) {
        // 签约选手不能参赛
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid)) {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }

        GameConfig.RaceData rd = GameConfig.Prop.propRoom2.Get(fieldId);
        // This is the exact opposite of the select panel's half-open test, so a field shown there
        // also passes here.
        if (PlayerData.Coin < rd.Range[0] || PlayerData.Coin >= rd.Range[1]) {
            HintContainer.Create(Localization.Get("Label_445"));
            return;
        }

        if (RaceRoomMgr.Instance.joiningData != null) {
            return;
        }

        RaceWaitPanel rwp = RaceWaitPanel.GetInstance;
        // Sign-in goes ahead only while the wait panel is in its PSRequest state.
        if (rwp.panelState != RaceWaitPanel.PanelState.PSRequest) {
            return;
        }

        if (leaderCardID <= 0) {
            return;
        }

        LeaderCard lc = LeaderCardMgr.Instance.GetCardById(leaderCardID);
        if (lc == null) {
            return;
        }

        // A card set id of 0 or an unknown sn gives null here, so an unselected set shows hint
        // 11923.
        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(cardSetID);
        if (cardSet == null || cardSet.IsEmpty()) {
            HintContainer.Create(GameConfig.Prop.GetText(11923));
            return;
        }

        // 赛牌不合法不准进赛场
        if (!cardSet.IsValid()) {
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }

        // The button is disabled before sending, so repeated clicks cannot send a second sign-in
        // until EnableBtnAtten turns it back on.
        EnableBtnAtten(false);
        Server.Send(NetProtocol.Server.roomSignIn2(fieldId, leaderCardID, cardSetID));
    }

    public void EnableBtnAtten(bool isActive) {
        btnAtten.isEnabled = isActive;
    }

    private void OnClickButtonEnterLeader(GameObject go) {
        // When BootcampMgr blocks this id, the click does nothing and the button stays enabled.
        if (BootcampMgr.Instance.CheckBlockById(10041))
            return;

        btnEnterLeader.isEnabled = false;
        Loading.Begin(.4f);

        // When leader cards are loaded, the choice is saved and the scene switches; otherwise only
        // the request is sent, with the button disabled and the loading screen shown.
        if (LeaderCardMgr.Instance.IsLoaded) {
            MemoryData();
            UIWindowManager.LoadScene("LeaderCard");
        } else {
            Server.Send(NetProtocol.Server.getXcards());
        }
    }

    private void OnClickButtonEnterCardSet(GameObject go) {
        if (BootcampMgr.Instance.CheckBlockById(10002))
            return;
        btnEnterCardSet.isEnabled = false;
        Loading.Begin(.4f);

        if (CardSetMgr.Instance.IsLoaded) {
            MemoryData();
            UIWindowManager.LoadScene("CardSet");
        } else {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
    }

    /// <summary>
    /// Setting SetUp makes InitSelection restore these ids after the edit scene instead of using
    /// the player's saved defaults.
    /// </summary>
    public void MemoryData() {
        RaceMain.raceStateData = new RaceRedirectData {
            field = fieldId,
            cardSetId = cardSetID,
            leaderCardId = leaderCardID,
        };
        RaceMain.raceState = RaceMain.RaceState.SetUp;
    }

    /// <summary>
    /// The button stays disabled while leader cards load; OpenLeaderCardSelectContainer turns it
    /// back on.
    /// </summary>
    private void OnClickButtonSelectedLeaderCard(GameObject go) {
        if (!LeaderCardMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getXcards());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(.4f);
        } else {
            OpenLeaderCardSelectContainer();
        }
    }

    public void OpenLeaderCardSelectContainer() {
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
        LeaderCardSelectContainer lcsc = LeaderCardSelectContainer.Instance;
        lcsc.onSelect = OnSelectLeaderCard;
        lcsc.UpdateView(leaderCardID);
    }

    /// <summary>
    /// The id is stored and pushed to the shortcut button, which redraws itself from it.
    /// </summary>
    private void OnSelectLeaderCard(int id) {
        leaderCardID = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }

    public void EnableBtnLeaderCard(bool isActive) {
        btnLeaderCard.isEnabled = isActive;
    }

    public bool BtnLeaderCardClicked {
        get {
            return !btnLeaderCard.isEnabled;
        }
    }

    private void OnClickButtonSelectedCardSet(GameObject go) {
        if (!CardSetMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getAllCardSetList());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(.4f);
        } else {
            OpenCardSetSelectContainer();
        }
    }

    /// <summary>
    /// The button is re-enabled first, so it is usable again even when the zero-valid-sets hint
    /// returns early.
    /// </summary>
    public void OpenCardSetSelectContainer() {
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;
        int validCnt = CardSetMgr.Instance.GetValidCount();
        if (validCnt == 0) {
            HintContainer.Create(GameConfig.Prop.GetText(11102));
            // 如果没有可用套牌方案 则提示用户删除并新建，但是新建套牌方案初始均为不合法的，故需要通过赛牌检查弹出框提示
            return;
        }
        CardSetSelectContainer csc = CardSetSelectContainer.Instance;
        csc.onSelect = OnSelectCardSet;
        csc.UpdateView(cardSetID);
    }

    private void OnSelectCardSet(int sn) {
        cardSetID = sn;
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
    }

    public void EnableBtnCardSet(bool isActive) {
        btnCardSet.isEnabled = isActive;
    }


    public bool BtnCardSetClicked {
        get {
            return !btnCardSet.isEnabled;
        }
    }

    #endregion


    #region functions

    /// <summary>
    /// The remembered state is used once: raceState moves to RaceMain, so the next call falls back
    /// to PlayerData. For example, a remembered set of sn 3 that is now empty becomes 0, which
    /// leaves no set selected.
    /// </summary>
    public void InitSelection() {
        int csn = 0, lcid = 0;
        if (RaceMain.raceState == RaceMain.RaceState.SetUp) {
            csn = RaceMain.raceStateData.cardSetId;
            lcid = RaceMain.raceStateData.leaderCardId;
            RaceMain.raceState = RaceMain.RaceState.RaceMain;
        } else {
            csn = PlayerData.CardSet;
            lcid = PlayerData.Xcard;
        }

        CardSet cs = CardSetMgr.Instance.GetItemBySn(csn);
        int csTmp = 0;
        if (cs == null || cs.IsEmpty()) {
            csTmp = 0;
        } else {
            csTmp = cs.Sn;
        }

        // Each choice is applied only when its manager is loaded, so one can be filled while the
        // other waits for data.
        if (CardSetMgr.Instance.IsLoaded)
            OnSelectCardSet(csTmp);
        if (LeaderCardMgr.Instance.IsLoaded)
            OnSelectLeaderCard(lcid);
    }

    /// <summary>
    /// 设置界面选过的CardSet记住，下次进来自动选中
    /// </summary>
    public void RememberCardSet() {
        PlayerData.CardSet = cardSetID;
    }
    #endregion
}
