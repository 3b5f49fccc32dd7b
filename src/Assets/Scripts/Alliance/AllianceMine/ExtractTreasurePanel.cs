/*
 * Runs the popup where a player starts extracting from a country mine. The player picks a leader
 * card and a card set, and chooses gold or iron and a duration from two NGUI toggle groups; the
 * panel shows the resulting extraction speed and sends the mine action to the server. Mode and
 * duration are combined as mode * 10 + hour, and that one key is used both for the mineral config
 * lookup and for the request. Card lists are fetched on demand, and a clicked button stays
 * disabled while its request or scene load is pending. Before leaving for the leader-card or
 * card-set scene, the choices are saved in MineContainer's static state, and InitSelection
 * restores them once when the panel starts again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtractTreasurePanel : MonoBehaviour
{
    private UIButton btnLeaderCard;
    private UIButton btnCardSet;
    /// <summary>
    /// These components sit on the same objects as btnLeaderCard and btnCardSet, so enabling their
    /// UIButton re-enables those buttons.
    /// </summary>
    private UIShortcutLeaderCardSelect selectedLeaderCard;
    private UIShortcutCardSetSelect selectedCardSet;
    private UIButton btnExtract;
    private UISprite speedIcon;
    private UILabel extractSpeed;
    private UIGrid timeGrid;

    //Data
    private int leaderCardID;
    private int cardSetID;
    private int myCountry;
    /// <summary>
    /// Set in Start, and true only when both the card-set and the leader-card lists were already
    /// loaded.
    /// </summary>
    private bool bIsLoad;

    private UIButton btnEnterLeader;
    private UIButton btnEnterCardSet;

    /// <summary>
    /// The value is kept and sent as the tens digit of the mineral key.
    /// </summary>
    private enum MINE_MODE
    {
        GOLD_MODE = 0,
        IRON_MODE = 1,
    }

    /// <summary>
    /// This is the units digit of the mineral key; for example, iron with large gives 1 * 10 + 3 =
    /// 13.
    /// </summary>
    private enum TIME_MODE
    {
        SMALL_MINE = 1,
        MIDDLE_MINE = 2,
        LARGE_MINE = 3,
    }

    /// <summary>
    /// These are the NGUI toggle group numbers of the mine-type set and the duration set.
    /// </summary>
    private enum TOGGLE_MODE
    {
        GOLD_IRON = 16,
        TIME_KEEP = 17,
    }

    /// <summary>
    /// These substrings are searched for in toggle object names to tell which option is on.
    /// </summary>
    private const string MINE_GOLD_MODE = "Type_1";
    private const string MINE_IRON_MODE = "Type_2";
    private const string MINE_SMALL_MODE = "Time_1";
    private const string MINE_MID_MODE = "Time_2";
    private const string MINE_FULL_MODE = "Time_3";

    /// <summary>
    /// Sprite names for the time toggles, chosen by mine type and toggle index.
    /// </summary>
    private static class MINE_MODE_ICON
    {
        public const string IRON_MODE_SMALL = "small_iron_mine";
        public const string IRON_MODE_MID = "middle_iron_mine";
        public const string IRON_MODE_FULL = "large_iron_mine";
        public const string GOLD_MODE_SMALL = "small_gold_mine";
        public const string GOLD_MODE_MID = "middle_gold_mine";
        public const string GOLD_MODE_FULL = "large_gold_mine";
    }

    /// <summary>
    /// Set by Instance and cleared by Hide.
    /// </summary>
    private static ExtractTreasurePanel instance = null;
    /// <summary>
    /// A button disabled after its click serves as the flag that a scene load or a request is under
    /// way.
    /// </summary>
    public bool BtnEnterLeaderClicked { get { return !btnEnterLeader.isEnabled; } }
    public bool BtnEnterCardSetClicked { get { return !btnEnterCardSet.isEnabled; } }

    /// <summary>
    /// Does not search the scene; it returns the last found panel, or null while that panel is
    /// inactive in the hierarchy.
    /// </summary>
    public static ExtractTreasurePanel GetInstance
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
    /// Searches the scene on every call and instantiates the prefab when no panel exists, so
    /// reading it always yields a panel.
    /// </summary>
    public static ExtractTreasurePanel Instance
    {
        get
        {
            instance = GameObject.FindObjectOfType<ExtractTreasurePanel>();

            if (instance == null)
            {
                instance = ExtractTreasurePanel.Create();
            }

            return instance;
        }
    }

    /// <summary>
    /// Instantiates the prefab under the top NGUI root and makes sure the component is on the new
    /// object.
    /// </summary>
    private static ExtractTreasurePanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Mine/Extract_Treasure_Panel");
        GameObject newObj = NGUITools.AddChild(root.gameObject, prefab);
        return newObj.AddMissingComponent<ExtractTreasurePanel>();
    }

    /// <summary>
    /// instance is cleared at once, so GetInstance returns null during the scale-down; pending
    /// bootcamp steps run afterwards.
    /// </summary>
    public void Hide()
    {
        Transform MainContainer = base.transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(MainContainer.gameObject, base.gameObject);
        instance = null;
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// Caches widgets by fixed paths inside the prefab and wires the click handlers; a missing
    /// child throws here.
    /// </summary>
    void Awake()
    {
        leaderCardID = 0;
        cardSetID = 0;
        btnLeaderCard = base.transform.FindChild("MainContainer/ElseArea/ButtonLeaderCard").GetComponent<UIButton>();
        btnCardSet = base.transform.FindChild("MainContainer/ElseArea/ButtonCardSet").GetComponent<UIButton>();
        selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
        selectedCardSet = btnCardSet.GetComponent<UIShortcutCardSetSelect>();
        speedIcon = base.transform.FindChild("MainContainer/ElseArea/Coin").GetComponent<UISprite>();
        extractSpeed = speedIcon.transform.GetComponentInChildren<UILabel>();
        btnExtract = base.transform.FindChild("MainContainer/ElseArea/ButtonExtract").GetComponent<UIButton>();
        timeGrid = base.transform.FindChild("MainContainer/TimeArea/Grid").GetComponent<UIGrid>();

        btnEnterLeader = base.transform.Find("ButtonEnterLeader").GetComponent<UIButton>();
        btnEnterCardSet = base.transform.FindChild("ButtonEnterCardSet").GetComponent<UIButton>();

        UIEventListener.Get(btnLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;
        UIEventListener.Get(btnExtract.gameObject).onClick = OnClickBtnExtract;
        UIEventListener.Get(btnEnterLeader.gameObject).onClick = OnClickButtonEnterLeader;
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickButtonEnterCardSet;
        
        Transform MainContainer = base.transform.Find("MainContainer");
        MainContainer.GetComponent<PopupScale>().onPopup = onPopupScale;
    }

    /// <summary>
    /// Requests any list that is not loaded yet. InitSelection runs here only when both lists are
    /// present; otherwise this method only sends the requests.
    /// </summary>
    void Start()
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            bIsLoad = false;
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
        else
        {
            bIsLoad = true;
        }
        
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            bIsLoad = false;
            Server.Send(NetProtocol.Server.getXcards());
        }
        else
        {
            // Stays false when the card-set list was missing.
            bIsLoad = true && bIsLoad;
        }

        if (bIsLoad)
        {
            InitSelection();
        }
    }

    void onPopupScale()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// myCountry feeds the extract request and the card-set filtering in InitSelection and
    /// OpenCardSetSelectContainer.
    /// </summary>
    public void Init(int country)
    {
        myCountry = country;
        UpdateView();
    }
    
    public void UpdateView()
    {
        ToggleChangeTimeWithMineMode();
    }

    /// <summary>
    /// Only the speed is recomputed here; time icons and labels change through UpdateView.
    /// </summary>
    public void ToggleMineModeChange()
    {
        UpdateExtractSpeed();
    }

    /// <summary>
    /// Shows 0 unless the list is loaded, the chosen set exists, is non-empty and valid, and both
    /// toggle groups have a choice.
    /// </summary>
    public void UpdateExtractSpeed()
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            extractSpeed.text = "0";
            return;
        }
        bool check = true;
        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(cardSetID);
        if (cardSet == null || cardSet.IsEmpty())
        {
            check = false;
        }
        else if (!cardSet.IsValid())
        {
            check = false;
        }
        int mode = GetMineMode();
        if (mode < 0)
        {
            check = false;
        }
        int hour = GetMineHour();
        if (hour < 0)
        {
            check = false;
        }
        if (check)
        {
            // For example, gold with middle duration gives the key 0 * 10 + 2 = 2.
            GameConfig.MineralDate mineral = GameConfig.Prop.propMineral.Get(mode * 10 + hour);
            if (mineral.Mode == (int)MINE_MODE.GOLD_MODE)
            {
                speedIcon.spriteName = "icon_coin";
            }
            else
            {
                speedIcon.spriteName = "icon_Iron";
            }
            // The speed is a base value plus the card-set score divided by a divisor; for example,
            // 5 + 1000 / 100 = 15.
            extractSpeed.text = (mineral.OperatorOfSpeed1 + (cardSet.GetScore() / mineral.OperatorOfSpeed2)).ToString();
        }
        else
        {
            extractSpeed.text = "0";
        }
    }

    /// <summary>
    /// Grid children 0, 1 and 2 stand for small, middle and large. Icons follow the current mine
    /// type, and labels come from the config hours.
    /// </summary>
    public void ToggleChangeTimeWithMineMode()
    {
        UISprite icon;
        UILabel label;
        UIButton btn;
        List<Transform> timeToggleList = timeGrid.GetChildList();
        for (int i = 0; i < timeToggleList.Count; i++)
        {
            icon = timeToggleList[i].GetComponent<UISprite>();
            btn = timeToggleList[i].GetComponent<UIButton>();
            label = timeToggleList[i].Find("Label").GetComponent<UILabel>();
            // With no mine type chosen (-1), the gold icons and gold config keys are used.
            int mineMode = GetMineMode();
            string sprite = GetTimeIconById(i, mineMode);
            icon.spriteName = sprite;
            btn.normalSprite = sprite;
            label.text = GetTimeLabelById(i);
        }
    }

    /// <summary>
    /// The checks run in order and stop at the first failure with a hint. A missing or unknown
    /// leader card returns without a hint.
    /// </summary>
    void OnClickBtnExtract(GameObject go)
    {
        int check = CountryMineMgr.Instance.CheckStateByCountry(myCountry);
        if (check > 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11928));
            return;
        }
        int mode = GetMineMode();
        if (mode < 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11921));
            return;
        }
        int hour = GetMineHour();
        if (hour < 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11922));
            return;
        }
        if (leaderCardID <= 0)
        {
            return;
        }
        LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardID);
        if (leaderCard == null)
        {
            return;
        }
        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(cardSetID);
        if (cardSet == null || cardSet.IsEmpty())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11923));
            return;
        }
        if (!cardSet.IsValid())
        {	//  当前卡组有失效卡牌，不能操作
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }
        // Disabled before sending so that repeated clicks do not send again; EnableBtnExtract
        // turns it back on.
        EnableBtnExtract(false);
        Server.Send(NetProtocol.Server.mineAction(myCountry, mode * 10 + hour, leaderCardID, cardSetID));
    }

    public void EnableBtnExtract(bool isActive)
    {
        btnExtract.isEnabled = isActive;
    }

    /// <summary>
    /// Disables the button and shows loading. If the list is loaded, it saves the selections and
    /// loads the leader-card scene; otherwise it only requests the list.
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
                // Handed over only when a card is chosen; with 0, specialSelectCardId is left as
                // it was.
                LeaderCardMain.specialSelectCardId = leaderCardID;
            }
        }
        else
        {
            Server.Send(NetProtocol.Server.getXcards());
        }
    }

    void OnClickButtonEnterCardSet(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById(10002, true))
        {
            return;
        }
        btnEnterCardSet.isEnabled = false;
        Loading.Begin(0.4f);
        if (CardSetMgr.Instance.IsLoaded)
        {
            MemoryData();
            UIWindowManager.LoadScene("CardSet");
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
    }

    /// <summary>
    /// The Extract state set here is what InitSelection checks before reading the saved data back.
    /// </summary>
    public void MemoryData()
    {
        MineContainer.mineStateData = new MineRedirectData() { country = myCountry, cardSetId = cardSetID, leaderCardId = leaderCardID, mineMode = GetMineMode(), timeMode = GetMineHour(), };
        MineContainer.mineState = MineContainer.MineState.Extract;
    }

    /// <summary>
    /// If the list is missing, the button stays disabled while the request is pending;
    /// OpenLeaderCardSelectContainer re-enables it.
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
        // This is the same object as btnLeaderCard, so enabling it ends the pending state.
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
        LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
        container.onSelect = OnSelectLeaderCard;
        container.UpdateView(leaderCardID);
    }

    /// <summary>
    /// The leader card does not enter the speed formula, so the speed is not recomputed here.
    /// </summary>
    void OnSelectLeaderCard(int id)
    {
        leaderCardID = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }

    public void EnableBtnLeaderCard(bool isActive)
    {
        btnLeaderCard.isEnabled = isActive;
    }

    public bool BtnLeaderCardClicked { get { return !btnLeaderCard.isEnabled; } }

    void OnClickButtonSelectedCardSet(GameObject go)
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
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
        // Re-enabled first, so the button works again even when no valid set exists.
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;
        // With zero valid sets for the country, a hint naming the country is shown and no selector
        // opens.
        int validCount = CardSetMgr.Instance.GetValidCountryCount(myCountry);
        if (validCount == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(15115, GameConfig.Prop.GetCountryNameById(myCountry)));
            return;
        }
        CardSetSelectContainer container = CardSetSelectContainer.Instance;
        container.onSelect = OnSelectCardSet;
        container.UpdateView(cardSetID, myCountry);
    }

    void OnSelectCardSet(int sn)
    {
        cardSetID = sn;
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
        // The speed depends on the card-set score, so it is refreshed on every selection.
        UpdateExtractSpeed();
    }

    public void EnableBtnCardSet(bool isActive)
    {
        btnCardSet.isEnabled = isActive;
    }

    public bool BtnCardSetClicked { get { return !btnCardSet.isEnabled; } }

    /// <summary>
    /// Restores saved selections when returning in the Extract state; otherwise it starts with no
    /// card set and the player's current Xcard.
    /// </summary>
    public void InitSelection()
    {
        int queryCardSetID = 0;
        int queryLeaderCardID = 0;

        if (MineContainer.mineState == MineContainer.MineState.Extract)
        {
            queryCardSetID = MineContainer.mineStateData.cardSetId;
            queryLeaderCardID = MineContainer.mineStateData.leaderCardId;
            string queryMineMode = string.Empty;
            if (MineContainer.mineStateData.mineMode == (int)ExtractTreasurePanel.MINE_MODE.GOLD_MODE) queryMineMode = ExtractTreasurePanel.MINE_GOLD_MODE;
            else if (MineContainer.mineStateData.mineMode == (int)ExtractTreasurePanel.MINE_MODE.IRON_MODE) queryMineMode = ExtractTreasurePanel.MINE_IRON_MODE;
            string queryTimeMode = string.Empty;
            if (MineContainer.mineStateData.timeMode == (int)ExtractTreasurePanel.TIME_MODE.SMALL_MINE) queryTimeMode = ExtractTreasurePanel.MINE_SMALL_MODE;
            else if (MineContainer.mineStateData.timeMode == (int)ExtractTreasurePanel.TIME_MODE.MIDDLE_MINE) queryTimeMode = ExtractTreasurePanel.MINE_MID_MODE;
            else if (MineContainer.mineStateData.timeMode == (int)ExtractTreasurePanel.TIME_MODE.LARGE_MINE) queryTimeMode = ExtractTreasurePanel.MINE_FULL_MODE;

            // Scans every NGUI toggle and turns on, within each group, the ones whose name
            // contains the saved option.
            foreach (UIToggle toggle in UIToggle.list)
            {
                if (toggle != null)
                {
                    if (toggle.group == (int)ExtractTreasurePanel.TOGGLE_MODE.GOLD_IRON)
                    {
                        if (toggle.gameObject.name.Contains(queryMineMode))
                        {
                            toggle.value = true;
                        }
                    }
                    else if (toggle.group == (int)ExtractTreasurePanel.TOGGLE_MODE.TIME_KEEP)
                    {
                        if (toggle.gameObject.name.Contains(queryTimeMode))
                        {
                            toggle.value = true;
                        }
                    }
                }
            }

            // Reset so that the saved data is restored only once.
            MineContainer.mineState = MineContainer.MineState.MineMain;
        }
        else
        {
            queryCardSetID = 0;
            queryLeaderCardID = PlayerData.Xcard;
        }

        int cardSetID = 0;
        CardSet defaultCardSet = CardSetMgr.Instance.GetItemBySn(queryCardSetID);
        // A saved set is kept only if it exists, is non-empty and belongs to this country.
        // Otherwise the highest-scoring non-empty set of the country is picked, or 0 if there is
        // none.
        if (queryCardSetID == 0 ||  defaultCardSet == null || defaultCardSet.IsEmpty() || defaultCardSet.Country != myCountry)
        {
            List<CardSet> cardSetList = new List<CardSet>();
            foreach (var item in CardSetMgr.Instance.Data.Values)
            {
                if (item != null && !item.IsEmpty() && item.Country == myCountry)
                {
                    cardSetList.Add(item);
                }
            }
            if (cardSetList.Count > 0)
            {
                cardSetList.Sort(
                (x, y) =>
                {
                    // Sorts by descending score, so sets scoring 300 and 500 put the 500 set
                    // first.
                    return (y.GetScore() - x.GetScore());
                });
                cardSetID = cardSetList[0].Sn;
            }
        }
        else
        {
            cardSetID = defaultCardSet.Sn;
        }
        // A selection is applied only for a loaded list; for an unloaded manager, the current IDs
        // are kept.
        if (CardSetMgr.Instance.IsLoaded)
        {
            OnSelectCardSet(cardSetID);
        }

        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnSelectLeaderCard(queryLeaderCardID);
        }
    }


    /// <summary>
    /// Returns 0 for gold and 1 for iron. It returns -1 if nothing in the group is on or the name
    /// matches neither.
    /// </summary>
    int GetMineMode()
    {
        int mode = -1;
        UIToggle toggle = UIToggle.GetActiveToggle((int)TOGGLE_MODE.GOLD_IRON);
        if (toggle != null && toggle.value)
        {
            string toggleName = toggle.gameObject.name;
            if (toggleName.Contains(MINE_GOLD_MODE))
            {
                mode = (int)MINE_MODE.GOLD_MODE;
            }
            else if (toggleName.Contains(MINE_IRON_MODE))
            {
                mode = (int)MINE_MODE.IRON_MODE;
            }
        }
        return mode;
    }

    /// <summary>
    /// Returns 1, 2 or 3 for small, middle or large, or -1 when no duration is chosen.
    /// </summary>
    int GetMineHour()
    {
        UIToggle toggle = UIToggle.GetActiveToggle((int)TOGGLE_MODE.TIME_KEEP);
        if (toggle != null && toggle.value)
        {
            string toggleName = toggle.gameObject.name;
            if (toggleName.Contains(MINE_SMALL_MODE))
            {
                return (int)TIME_MODE.SMALL_MINE;
            }
            else if (toggleName.Contains(MINE_MID_MODE))
            {
                return (int)TIME_MODE.MIDDLE_MINE;
            }
            else if (toggleName.Contains(MINE_FULL_MODE))
            {
                return (int)TIME_MODE.LARGE_MINE;
            }
        }
        return -1;
    }

    /// <summary>
    /// Builds the same key as the extract request: iron at index 2 gives 1 * 10 + 2 + 1 = 13, and
    /// gold at index 0 gives 1.
    /// </summary>
    string GetTimeLabelById(int id)
    {
        int mode = 0;
        int mineMode = GetMineMode();
        if (mineMode == (int)ExtractTreasurePanel.MINE_MODE.IRON_MODE)
        {
            mode = mineMode * 10 + id + 1;
        }
        else
        {
            mode = id + 1;
        }
        GameConfig.MineralDate mineral = GameConfig.Prop.propMineral.Get(mode);
        return mineral.Hour + Localization.Get("Label_353");
    }

    /// <summary>
    /// Indexes above 2 get an empty sprite name.
    /// </summary>
    string GetTimeIconById(int id, int mode)
    {
        if (mode == (int)ExtractTreasurePanel.MINE_MODE.IRON_MODE)
        {
            if (id == 0)
            {
                return ExtractTreasurePanel.MINE_MODE_ICON.IRON_MODE_SMALL;
            }
            else if (id == 1)
            {
                return ExtractTreasurePanel.MINE_MODE_ICON.IRON_MODE_MID;
            }
            else if (id == 2)
            {
                return ExtractTreasurePanel.MINE_MODE_ICON.IRON_MODE_FULL;
            }
        }
        else
        {
            if (id == 0)
            {
                return ExtractTreasurePanel.MINE_MODE_ICON.GOLD_MODE_SMALL;
            }
            else if (id == 1)
            {
                return ExtractTreasurePanel.MINE_MODE_ICON.GOLD_MODE_MID;
            }
            else if (id == 2)
            {
                return ExtractTreasurePanel.MINE_MODE_ICON.GOLD_MODE_FULL;
            }
        }
        return string.Empty;
    }
}
