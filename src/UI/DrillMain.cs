/*
 * Runs the drill screen: the player picks one of four countries, then a difficulty, then a prepare
 * panel from which a battle or quick training starts. Country buttons are tinted and gated by
 * CheckDrillOpen, which compares server time with each country's weekday schedule from the cron
 * config. Per-country progress (cleared level, remaining attempts, purchases) comes from
 * PlayerData integers that hold one decimal digit per country, read with GetNumByCountry. The
 * chosen country and difficulty combine into myDrillID (country * 10 + difficulty), which the
 * prepare panel, star lookup, tactics view and quick-training requests all reuse. drillState is
 * updated as each panel opens or closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrillMain: MonoBehaviour {
    #region NGUI拽到编辑器的脚本
    public UIGrid mCountryGrid;
    public GameObject mDifficultyPanel;
    public UIGrid mDiffcultyGrid;
    public UILabel challengeText;
    public UIButton btnBuy;

    public GameObject mPreparePanel;
    public UISprite oppPhoto;
    public UILabel oppName;
    public UILabel oppComment;
    public GameObject objLittleStar;
    public UILabel labelOverplusNum;
    public UIGrid mRewardGrid;

    public GameObject btnLeaderCard;
    public GameObject btnCardSet;


    public UIButton btnFastOne;
    public UIButton btnFastaAll;
    public UIButton btnFastBuy;

    public GameObject btnPlay;
    #endregion

    /// <summary>
    /// Selected country as set by OnCountryClick: 1 Wei, 2 Shu, 3 Wu, 4 Qun. It stays 0 until a
    /// country is chosen, and UpdateViewPre treats 0 as nothing selected.
    /// </summary>
    private int myCountry;
    /// <summary>
    /// Current leader card and card set choices. They are changed only through OnSelectLeaderCard
    /// and OnSelectCardSet, and OnClickBegin sends them with the sign-in.
    /// </summary>
    private int leaderCardID;
    private int cardSetID;
    /// <summary>
    /// Holds country * 10 + difficulty; for example Wu (3) at difficulty 4 gives 34. The
    /// quick-training requests recover the difficulty with % 10.
    /// </summary>
    private int myDrillID;

    /// <summary>
    /// Set at the end of Start. Unity calls OnEnable before Start, so on the first activation
    /// OnEnable skips InitSelection; later activations run it.
    /// </summary>
    public bool bIsStarded;

    #region 存储Startprepare的状态供锁屏判断
    public int drillState;
    #endregion

    /// <summary>
    /// Children of mRewardGrid, cached once in Awake and matched by name in InitPreparePanel.
    /// </summary>
    private List<Transform> rewardList;
    private UIShortcutLeaderCardSelect selectedLeaderCard;
    private UIShortcutCardSetSelect selectedCardSet;

    //二级界面的按钮用于返回上一级
    private UIButton btnEnterCardSet;
    private UIButton btnEnterLeaderCard;

    #region GETer and SETer for scene
    /// <summary>
    /// Reads as clicked while the button is disabled. The click handlers disable it while waiting
    /// for server data, and the open methods or EnableBtnCardSet / EnableBtnLeaderCard enable it
    /// again.
    /// </summary>
    public bool BtnCardSetClicked {
        get { return !btnCardSet.GetComponent<UIButton>().isEnabled; }
    }

    public bool BtnLeaderCardClicked {
        get { return !btnLeaderCard.GetComponent<UIButton>().isEnabled; }
    }

    /// <summary>
    /// Uses the same convention for the prepare panel's scene buttons, which OnClickEnterCardSet
    /// and OnClickEnterLeaderCard disable while loading.
    /// </summary>
    public bool IsEnterCardSetClicked {
        get { return !btnEnterCardSet.isEnabled; }
    }

    public bool IsEnterLeaderCardClicked {
        get { return !btnEnterLeaderCard.isEnabled; }
    }
    #endregion

    /// <summary>
    /// Resets the selection state, tints the country buttons and wires every NGUI click handler
    /// once. The child paths passed to Find must exist under this object, otherwise reading
    /// .gameObject or GetComponent on the null result throws.
    /// </summary>
    private void Awake() {
        //标识上次选择的魏蜀吴群
        myCountry = 0;
        leaderCardID = 0;
        cardSetID = 0;
        myDrillID = 0;

        drillState = 0;

        int crondId = 0;

        // Country children are matched by name to cron ids: Wei 8, Shu 9, Wu 10, Qun 11. The same
        // ids are used by OnCountryClick and GetCountryCronById.
        foreach (Transform country in mCountryGrid.GetChildList()) {
            if (country.name == "Shu") {
                crondId = 9;
            }
            else if (country.name == "Wei") {
                crondId = 8;
            }
            else if (country.name == "Wu") {
                crondId = 10;
            }
            else if (country.name == "Qun") {
                crondId = 11;
            }

            UISprite sprite = country.GetComponent<UISprite>();
            if (sprite != null) {
                if (CheckDrillOpen(crondId)) {
                    sprite.color = Color.white;
                }
                else {
                    sprite.color = Color.gray;
                }
            }

            // Every country button shares one handler, which tells the countries apart by the
            // clicked object's name.
            UIEventListener.Get(country.gameObject).onClick = OnCountryClick;
        }

        UIEventListener.Get(btnBuy.gameObject).onClick = OnBuyClick;

        //绑定cardSetPanel的回调
        UIEventListener.Get(btnLeaderCard).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCardSet).onClick = OnClickButtonSelectedCardSet;

        //绑定prepanel的开始按钮
        UIEventListener.Get(btnPlay).onClick = OnClickBegin;

        //绑定快速训练的回调
        UIEventListener.Get(btnFastaAll.gameObject).onClick = OnClickButtonTime;
        // The quick-training buy button reuses the same purchase flow as btnBuy.
        UIEventListener.Get(btnFastBuy.gameObject).onClick = OnBuyClick;

        UIEventListener.Get(transform.Find("DrillPanel/ButtonHome").gameObject).onClick = onButtonHomeClick;
        UIEventListener.Get(transform.Find("DrillPanel/Container/BtnHelp").gameObject).onClick = OnClickButtonRule;

        //二级界面按钮
        btnEnterLeaderCard = transform.Find("PreparePanel/ButtonLeaderCard").GetComponent<UIButton>();
        UIEventListener.Get(btnEnterLeaderCard.gameObject).onClick = OnClickEnterLeaderCard;

        btnEnterCardSet = transform.Find("PreparePanel/ButtonCardSet").GetComponent<UIButton>();
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickEnterCardSet;

        UIEventListener.Get(transform.Find("PreparePanel/MainContainer/ButtonTactics").gameObject).onClick = OnClickTactics;

        //初始化武将和卡组选择
        selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
        selectedCardSet = btnCardSet.GetComponent<UIShortcutCardSetSelect>();

        rewardList = mRewardGrid.GetChildList();
    }

    /// <summary>
    /// Repeats Awake's tinting without rebinding handlers, so availability is refreshed as server
    /// time moves on. It is called on every enable and whenever the choose panel closes.
    /// </summary>
    void GrayCountry()
    {
        int crondId = 0;

        foreach (Transform country in mCountryGrid.GetChildList())
        {
            if (country.name == "Shu")
            {
                crondId = 9;
            }
            else if (country.name == "Wei")
            {
                crondId = 8;
            }
            else if (country.name == "Wu")
            {
                crondId = 10;
            }
            else if (country.name == "Qun")
            {
                crondId = 11;
            }

            UISprite sprite = country.GetComponent<UISprite>();
            if (sprite != null)
            {
                if (CheckDrillOpen(crondId))
                {
                    sprite.color = Color.white;
                }
                else
                {
                    sprite.color = Color.gray;
                }
            }
        }
    }

    void Start() {
        // 如果出战卡组和武将未初始化，自动向服务器发起请求载入数据
        if (!CardSetMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
        if (!LeaderCardMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getXcards());
        }
        bIsStarded = true;
    }

    /// <summary>
    /// Runs on every activation. It opens the battle door unless a home redirect is pending, runs
    /// and then clears the window manager's onLoaded callbacks and redirect, resets the selection
    /// after the first Start, and retints the countries.
    /// </summary>
    void OnEnable() {
        if (string.IsNullOrEmpty(UIWindowManager.homeRedirect)) {
            BattleDoorPanel.OpenDoor(null);
        }
        EventDelegate.Execute(UIWindowManager.onLoaded);
        UIWindowManager.ClearRedirect();
        // 每次切换到练兵界面都默认出战卡组和武将

        if (bIsStarded) {
            InitSelection();
        }

        GrayCountry();
    }

    void onButtonHomeClick(GameObject button) {
        BattleDoorPanel.StartLoadingLevel("Home", 0f);
        MainContainer.playOpenDoorAnim = true;
    }

    void OnClickButtonRule(GameObject go) {
        var c = BattleRuleContainer.Instance;
        c.UpdateView(new int[] { 6 });
    }

    /// <summary>
    /// Maps the clicked name to its cron id, country-name text id and country number; if the cron
    /// entry is missing, nothing happens. When the country is open, it is remembered and the
    /// difficulty panel opens. Otherwise a hint lists the opening weekdays and the hour.
    /// </summary>
    void OnCountryClick(GameObject go) {
        int id = 0;
        int name = 0;
        int country = 0;
        switch (go.name) {
            case "Shu":
                id = 9;
                name = 10013;
                country = 2;
                break;
            case "Wei":
                id = 8;
                name = 10014;
                country = 1;
                break;
            case "Wu":
                id = 10;
                name = 10015;
                country = 3;
                break;
            case "Qun":
                id = 11;
                name = 10016;
                country = 4;
                break;
            default:
                break;
        }

        GameConfig.CronData crondata = GameConfig.Prop.propCron.Get(id);
        if (crondata == null) {
            return;
        }

        string strday = crondata.Wday;
        string[] day = strday.Split(',');

        if (CheckDrillOpen(id)) {
            myCountry = country;
            OpenChoosePanel();
        }
        else
        {
            string weekday = string.Empty;
            // Each listed weekday becomes text. Day 0 gets its own text entry and the other days a
            // Chinese numeral, and the last entry uses a different text template from the earlier
            // ones.
            for (int i = 0; i < day.Length; i++) {
                int d = int.Parse(day[i]);
                string num = d == 0 ? GameConfig.Prop.GetText(15104) : GameConfig.Prop.ChineseNumber(d);

                if (i == day.Length - 1) {
                    weekday += GameConfig.Prop.GetText(15105, num);
                }
                else {
                    weekday += GameConfig.Prop.GetText(15106, num);
                }
            }

            // The hour is zero-padded below 10: "5" becomes "05:00", while "18" keeps its own
            // string and becomes "18:00".
            int h = int.Parse(crondata.Hour);
            string hour = string.Format("{0}:00", h < 10 ? string.Format("0{0}", h) : crondata.Hour);
            HintContainer.Create(GameConfig.Prop.GetText(15101, GameConfig.Prop.GetText(name), weekday, hour));
        }
    }

    /// <summary>
    /// Fills the difficulty rows first, then makes the panel visible and plays the pop-up scale.
    /// </summary>
    public void OpenChoosePanel() {
        InitChoosePanel();
        NGUIHelper.SetAlpha(mDifficultyPanel, 1f);
        AddOpenPanelAnimation(mDifficultyPanel.transform.FindChild("MainContainer").gameObject, null);

        drillState = (int)GameConfig.DrillState.CHOOSE_PANEL_OPEN;
    }

    public void CloseChoosePanel() {
        // Alpha is cleared only in the animation callback, so the panel stays visible while it
        // shrinks.
        AddClosePanelAnimation(mDifficultyPanel.transform.FindChild("MainContainer").gameObject, CloseChoosePanelCallBack);
        GrayCountry();
        drillState = (int)GameConfig.DrillState.CHOOSE_PANEL_CLOSE;
    }

    void CloseChoosePanelCallBack() {
        NGUIHelper.SetAlpha(mDifficultyPanel, 0f);
    }

    /// <summary>
    /// Shades each difficulty row, in grid order starting at 1, by the country's cleared level lv.
    /// Rows above lv + 1 are grey and starless, row lv + 1 is the next playable one, and rows up to
    /// lv show 0 to 3 stars. Example: with lv 2, rows 1 and 2 are starred, row 3 is playable and
    /// rows 4 onward are grey.
    /// </summary>
    void InitChoosePanel() {
        GameConfig.PropDrill propDrill = GameConfig.Prop.propDrill;
        GameConfig.DrillReward reward;

        int index = 1;
        int lv = GetNumByCountry(PlayerData.TrainLv, myCountry);
        foreach (Transform tran in mDiffcultyGrid.GetChildList()) {
            UISprite[] list = tran.GetComponentsInChildren<UISprite>();
            if (index > lv + 1) {
                foreach (UISprite spr in list) {
                    spr.color = Color.gray;
                }
                tran.Find("LittleStar").gameObject.SetActive(false);
            }
            else if (index == lv + 1) {
                foreach (UISprite spr in list) {
                    spr.color = Color.white;
                }
                GameObject obj = tran.Find("LittleStar").gameObject;
                obj.SetActive(true);
                tran.Find("LittleStar").gameObject.SetActive(false);
            }
            else {
                foreach (UISprite spr in list) {
                    spr.color = Color.white;
                }
                GameObject obj = tran.Find("LittleStar").gameObject;
                obj.SetActive(true);
                // The row's drill id is built the same way as myDrillID, country * 10 + row index.
                int starNum = GetStarNum(myCountry * 10 + index);

                for (int i = 1; i <= 3; i++) {
                    UISprite sprite = obj.transform.Find("Star_" + i).GetComponent<UISprite>();

                    if (i <= starNum) {
                        sprite.spriteName = "star";
                    }
                    else {
                        sprite.spriteName = "nostar";
                    }
                }
            }

            // Reward config is read for every row, and the row's click handler is rebound on every
            // refresh.
            reward = propDrill.Get(myCountry * 10 + index).Reward;

            UIEventListener.Get(tran.gameObject).onClick = OnDifficultClick;

            // The money slot shows coins when any are set and skill points otherwise, so a row
            // with both shows only coins.
            if (reward.Coin != 0 || reward.SkillPoint != 0) {
                MoneyReward moneyReward = tran.FindChild("Reward/Money_Reward").GetComponent<MoneyReward>();
                NGUIHelper.SetAlpha(moneyReward.gameObject, 1f);

                if (reward.Coin != 0) {
                    moneyReward.UpdateView(0, reward.Coin);
                }
                else if (reward.SkillPoint != 0) {
                    moneyReward.UpdateView(7, reward.SkillPoint);
                }
            }
            else {
                Transform moneyReward = tran.FindChild("Reward/Money_Reward");
                NGUIHelper.SetAlpha(moneyReward.gameObject, 0f);
            }

            //统一道具
            if (reward.ItemID != 0) {
                RewardProp itemBag = tran.FindChild("Reward/RewardProp").GetComponent<RewardProp>();
                NGUIHelper.SetAlpha(itemBag.gameObject, 1f);
                itemBag.UpdateItemInfo(reward.ItemID, reward.ItemCount);
            }
            else {
                Transform itemBag = tran.FindChild("Reward/RewardProp");
                NGUIHelper.SetAlpha(itemBag.gameObject, 0f);
            }

            index++;
        }

        // Refreshes the remaining-attempt text and the buy button for the chosen country.
        UpdateViewPre();
    }

    public void UpdateCoutryGray() {
        GrayCountry();
    }

    /// <summary>
    /// 从服务器中请求新数据后更新界面
    /// </summary>
    public void UpdateViewPre() {
        // No country chosen yet. GetNumByCountry expects a country from 1 to 4.
        if (myCountry == 0) {
            return;
        }

        int train = GetNumByCountry(PlayerData.TrainNum, myCountry);
        challengeText.text = GameConfig.Prop.GetText(15107, train);

        // The buy button appears only when no attempts remain. When shown, it is enabled again
        // after a purchase request disabled it.
        NGUITools.SetActive(btnBuy.gameObject, train <= 0);

        if (btnBuy.gameObject.activeSelf) {
            btnBuy.isEnabled = true;
        }
    }

    /// <summary>
    /// The purchase number is the number already bought plus 1, and its ingot price comes from
    /// propAnyTime; with 2 bought, countBuy is 3 and the third entry's price applies. A price of -1
    /// ends with a hint showing the count already bought. Too few ingots offers to close the panel
    /// and go to recharge. Otherwise an expense dialog confirms and then sends buyTrain.
    /// </summary>
    void OnBuyClick(GameObject go) {
        // Does nothing outside the country's open days.
        if (!CheckDrillOpen(GetCountryCronById(myCountry))) {
            return;
        }

        int countBuy = GetNumByCountry(PlayerData.TrainBuy, myCountry) + 1;
        int price = GameConfig.Prop.propAnyTime.Get(countBuy).DrillCostIngot;

        if (price == -1) {
            countBuy--;
            HintContainer.Create(GameConfig.Prop.GetText(15108, countBuy));
        }
        else if (PlayerData.Ingot < price) {
            ConfirmBox.Create(GameConfig.Prop.GetText(13301, price), () => {
                AddClosePanelAnimation(mDifficultyPanel.transform.FindChild("MainContainer").gameObject, GoRechargeCallBack);
            }, null);
            return;
        }
        else {
            countBuy--;
            ExpendBox.Create(GameConfig.Prop.GetText(15109, countBuy), 1, price, (() => {
                // Both buy buttons stay disabled until UpdateViewPre or UpdatePrepareFastTrain
                // enables them again.
                btnBuy.isEnabled = false;
                btnFastBuy.isEnabled = false;
                Server.Send(NetProtocol.Server.buyTrain(myCountry));
            }), null);
        }
    }

    /// <summary>
    /// Runs after the close animation: hides the difficulty panel, then switches to the recharge
    /// scene.
    /// </summary>
    void GoRechargeCallBack() {
        NGUIHelper.SetAlpha(mDifficultyPanel, 0f);
        UIWindowManager.LoadScene("Recharge", null);
    }

    /// <summary>
    /// Row names carry the difficulty as the part after '_'. Names without that part, or with a
    /// non-number there, are ignored, as are clicks while the country is closed.
    /// </summary>
    void OnDifficultClick(GameObject go) {
        if (!CheckDrillOpen(GetCountryCronById(myCountry))) {
            return;
        }

        int train = GetNumByCountry(PlayerData.TrainNum, myCountry);

        string[] strs = go.name.Split('_');
        if (strs == null || strs.Length < 2) {
            return;
        }

        int difficult = 0;
        if (Int32.TryParse(strs[1], out difficult)) {
            train = GetNumByCountry(PlayerData.TrainLv, myCountry);
            // Only difficulties up to one past the cleared level may be chosen; with level 2
            // cleared, difficulty 4 is refused with a hint.
            if (difficult > train + 1) {
                HintContainer.Create(GameConfig.Prop.GetText(15102));
                return;
            }

            // Example: Shu (2) at difficulty 3 gives drill id 23.
            myDrillID = myCountry * 10 + difficult;

            OpenPreparePanel();
        }
    }

    /// <summary>
    /// Registers the card set with Battle and records the drill id before sending the sign-in
    /// request.
    /// </summary>
    void OnSignIn(int cardSet, int leaderCard, int drillId) {
        Battle.Instance.SelectCardSet(cardSet);
        Battle.battleDrillId = drillId;
        Server.Send(NetProtocol.Server.signIn(5, cardSet, leaderCard, drillId));
    }

    /// <summary>
    /// Fills the prepare panel from myDrillID before it becomes visible and pops up.
    /// </summary>
    public void OpenPreparePanel() {
        InitPreparePanel();
        NGUIHelper.SetAlpha(mPreparePanel, 1f);
        AddOpenPanelAnimation(mPreparePanel.transform.FindChild("MainContainer").gameObject, null);

        drillState = (int)GameConfig.DrillState.PRE_PARE_PANEL_OPEN;
    }

    public void ClosePreparePanel() {
        AddClosePanelAnimation(mPreparePanel.transform.FindChild("MainContainer").gameObject, ClosePreparePanelCallBack);

        // The difficulty panel is still shown underneath, so the state returns to
        // CHOOSE_PANEL_OPEN and its attempt count is refreshed.
        drillState = (int)GameConfig.DrillState.CHOOSE_PANEL_OPEN;
        UpdateViewPre();
    }

    void ClosePreparePanelCallBack() {
        NGUIHelper.SetAlpha(mPreparePanel, 0f);
    }

    void InitPreparePanel() {
        // Resets the leader card and card set choice, refreshes stars and quick-training buttons,
        // then fills the opponent info and rewards from the drill config for myDrillID.
        InitSelection();

        UpdatePreparePre();
        GameConfig.DrillData drillData = GameConfig.Prop.propDrill.Get(myDrillID);
        oppPhoto.spriteName = drillData.Photo;
        oppName.text = drillData.Name;
        oppComment.text = drillData.Comment;


        GameConfig.DrillReward reward = drillData.Reward;

        // Reward entries are matched by object name (Coin, SkillPoint, CardBag), and each one is
        // hidden when its amount or item id is 0. The grid is then repositioned so the visible
        // entries are laid out again.
        foreach (Transform tran in rewardList) {
            if (tran.name == "Coin") {
                if (reward.Coin != 0) {
                    NGUITools.SetActive(tran.gameObject, true);
                    tran.FindChild("NumCoin").GetComponent<UILabel>().text = reward.Coin.ToString();
                }
                else {
                    NGUITools.SetActive(tran.gameObject, false);
                }
            }
            else if (tran.name == "SkillPoint") {
                if (reward.SkillPoint != 0) {
                    NGUITools.SetActive(tran.gameObject, true);
                    tran.FindChild("NumSkillPoint").GetComponent<UILabel>().text = reward.SkillPoint.ToString();
                }
                else {
                    NGUITools.SetActive(tran.gameObject, false);
                }
            }
            else if (tran.name == "CardBag") {
                if (reward.ItemID != 0) {
                    NGUITools.SetActive(tran.gameObject, true);
                    GameConfig.ItemData item = GameConfig.Prop.propItem.Get(reward.ItemID);
                    tran.GetComponent<UISprite>().spriteName = item.Icon;
                    tran.FindChild("NumBag").GetComponent<UILabel>().text = reward.ItemCount.ToString();
                }
                else {
                    NGUITools.SetActive(tran.gameObject, false);
                }
            }
        }

        mRewardGrid.repositionNow = true;
    }

    public void UpdatePreparePre() {
        UpdatePrepareStar();
        UpdatePrepareFastTrain();
    }

    public void UpdatePrepareFastTrain() {
        // Enables all three quick buttons first. The one-run and all-runs buttons are then shown
        // only when attempts remain and the buy button only when none do. The all-runs label
        // carries the remaining count.
        btnFastOne.isEnabled = true;
        btnFastaAll.isEnabled = true;
        btnFastBuy.isEnabled = true;

        int train = GetNumByCountry(PlayerData.TrainNum, myCountry);
        labelOverplusNum.text = string.Format(Localization.Get("Label_382"), train);
        btnFastaAll.gameObject.SetActive(train > 0);
        btnFastOne.gameObject.SetActive(train > 0);
        btnFastBuy.gameObject.SetActive(train <= 0);

        if (train > 0) {
            btnFastaAll.GetComponentInChildren<UILabel>().text = string.Format(Localization.Get("Label_351"), train);

            // The one-run handler is bound here rather than in Awake, and only once attempts
            // exist.
            UIEventListener.Get(btnFastOne.gameObject).onClick = OnClickButtonOne;
        }
    }

    public void UpdatePrepareStar() {
        // Fills the prepare panel's three star sprites from the current drill's achievement
        // progress.
        int starNum = GetStarNum(myDrillID);

        for (int i = 1; i <= 3; i++) {
            UISprite sprite = objLittleStar.transform.Find("Star_" + i).GetComponent<UISprite>();

            if (i <= starNum) {
                sprite.spriteName = "star";
            }
            else {
                sprite.spriteName = "nostar";
            }
        }
    }

    #region 二级面板的开启与初始化
    /// <summary>
    /// 点击武将出战的按钮
    /// </summary>
    /// <param name="go"></param>
    void OnClickButtonSelectedLeaderCard(GameObject go) {
        // If leader cards are not loaded yet, it requests them, disables the button and shows
        // loading. Otherwise the selector opens directly.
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
    /// Lets other code toggle the button, which also flips BtnCardSetClicked and
    /// BtnLeaderCardClicked.
    /// </summary>
    public void EnableBtnCardSet(bool isActive) {
        btnCardSet.GetComponent<UIButton>().isEnabled = isActive;
    }

    public void EnableBtnLeaderCard(bool isActive) {
        btnLeaderCard.GetComponent<UIButton>().isEnabled = isActive;
    }

    /// <summary>
    /// 打开界面选择武将出战
    /// </summary>
    public void OpenLeaderCardSelectContainer() {
        // Enables the button again after it was disabled while the data loaded.
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;

        LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
        // The container reports the choice back through OnSelectLeaderCard and receives
        // leaderCardID as the current choice.
        container.onSelect = OnSelectLeaderCard;
        container.UpdateView(leaderCardID);
    }

    /// <summary>
    /// 手动选择将领时回调。
    /// </summary>
    /// <param name="id"></param>
    void OnSelectLeaderCard(int id) {
        // Stores the id and redraws the shortcut button; this is the only place leaderCardID
        // changes after Awake.
        leaderCardID = id;
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }

    /// <summary>
    /// 点击卡组出战的按钮
    /// </summary>
    /// <param name="go"></param>
    void OnClickButtonSelectedCardSet(GameObject go) {
        // Same loading guard as the leader card button, using the card set list.
        if (!CardSetMgr.Instance.IsLoaded) {
            Server.Send(NetProtocol.Server.getAllCardSetList());
            go.GetComponent<UIButton>().isEnabled = false;
            Loading.Begin(0.4f);
        }
        else {
            OpenCardSetSelectContainer();
        }
    }

    /// <summary>
    /// 打开界面选择卡组出战
    /// </summary>
    public void OpenCardSetSelectContainer() {
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;

        // Stops with a hint naming the country when it has no valid card set, so the selector is
        // not opened.
        if (CardSetMgr.Instance.GetValidCountryCount(myCountry) == 0) {
            HintContainer.Create(GameConfig.Prop.GetText(15115, GameConfig.Prop.GetCountryNameById(myCountry)));
            return;
        }

        CardSetSelectContainer container = CardSetSelectContainer.Instance;
        container.onSelect = OnSelectCardSet;
        container.UpdateView(cardSetID, myCountry);
    }

    /// <summary>
    /// 点选卡组时回调。
    /// </summary>
    /// <param name="sn"></param>
    void OnSelectCardSet(int sn) {
        // Stores the serial and redraws the shortcut button; OnClickBegin later looks the set up
        // by this value.
        cardSetID = sn;
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
    }

    public void InitSelection() {
        // The default is the player's saved card set, used only when it exists, is not empty and
        // belongs to myCountry, and 0 otherwise. The leader card defaults to PlayerData.Xcard.
        // Each default is applied only when its manager has finished loading.
        CardSet set = CardSetMgr.Instance.GetItemBySn(PlayerData.CardSet);
        int cardSetSn = 0;

        if (set == null || set.IsEmpty() || set.Country != myCountry) {
            cardSetSn = 0;
        }
        else {
            cardSetSn = set.Sn;
        }

        if (CardSetMgr.Instance.IsLoaded)
            OnSelectCardSet(cardSetSn);

        if (LeaderCardMgr.Instance.IsLoaded)
            OnSelectLeaderCard(PlayerData.Xcard);
    }

    #endregion

    /// <summary>
    /// 开始战斗
    /// </summary>
    /// <param name="go"></param>
    public void OnClickBegin(GameObject go) {
        // Checks run in this order and the first failure stops: already signed in, country closed,
        // no attempts left, no leader card chosen, missing or empty set, invalid set, set from
        // another country, and unknown leader card.
        if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid)) {
            HintContainer.Create(GameConfig.Prop.GetText(11606));
            return;
        }

        if (!CheckDrillOpen(GetCountryCronById(myCountry))) {
            return;
        }

        int train = GetNumByCountry(PlayerData.TrainNum, myCountry);
        if (train <= 0) {
            HintContainer.Create(GameConfig.Prop.GetText(15103));
            return;
        }

        if (leaderCardID <= 0) {
            return;
        }

        CardSet set = CardSetMgr.Instance.GetItemBySn(cardSetID);
        if (set == null || set.IsEmpty()) {
            HintContainer.Create(GameConfig.Prop.GetText(11103));
            return;
        }
        if (!set.IsValid()) {
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }

        // The country match is skipped only when myCountry is -1.
        if (myCountry != -1) {
            if (set.Country != myCountry) {
                HintContainer.Create(GameConfig.Prop.GetText(15110, GameConfig.Prop.GetCountryNameById(myCountry)));
                return;
            }
        }

        LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardID);
        if (leaderCard == null) {
            return;
        }
        OnSignIn(cardSetID, leaderCardID, myDrillID);
    }
    #region 二级界面
    void OnClickEnterCardSet(GameObject go) {
        // The card set scene needs opened-card data. Without it, the button is disabled, loading
        // starts, the request is sent, and the method returns without entering.
        if (!OpenedCardMgr.Instance.IsLoaded) {
            btnEnterCardSet.isEnabled = false;
            Loading.Begin(0.4f);
            Server.Send(NetProtocol.Server.getAllOpenedCards());
            return;
        }

        EnterCardSet();
    }

    /// <summary>
    /// Same pattern for the leader card scene, which waits for the leader card data instead.
    /// </summary>
    void OnClickEnterLeaderCard(GameObject go) {
        if (!LeaderCardMgr.Instance.IsLoaded) {
            btnEnterLeaderCard.isEnabled = false;
            Loading.Begin(0.4f);
            Server.Send(NetProtocol.Server.getXcards());
            return;
        }

        EnterLeaderCard();
    }

    public void EnterCardSet() {
        UIWindowManager.LoadScene("CardSet", null);
    }

    public void EnterLeaderCard() {
        UIWindowManager.LoadScene("LeaderCard", null);
    }

    void OnClickTactics(GameObject go) {
        // Shows the tactics panel for the currently chosen drill id.
        var c = DrillTacticsShowPanel.Instance;
        c.UpdateView(myDrillID);
    }
    #endregion
    #region 快速训练事件

    void OnClickButtonOne(GameObject go) {
        // Quick training needs three stars on this drill and at least one attempt. It sends the
        // difficulty as myDrillID % 10 (34 gives 4) with a count of 1.
        int starNum = GetStarNum(myDrillID);
        if (starNum < 3) {
            HintContainer.Create(GameConfig.Prop.GetText(11106));
            return;
        }

        int train = GetNumByCountry(PlayerData.TrainNum, myCountry);
        if (train <= 0) {
            HintContainer.Create(GameConfig.Prop.GetText(15103));
            return;
        }
        Loading.Begin(0.4f);
        btnFastOne.isEnabled = false;
        Server.Send(NetProtocol.Server.fastTrain(myCountry,myDrillID%10,1));
    }
    void OnClickButtonTime(GameObject go)
    {
        // Uses the same checks, but requests every remaining attempt at once.
        int starNum = GetStarNum(myDrillID);
        if (starNum < 3)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11106));
            return;
        }

        int train = GetNumByCountry(PlayerData.TrainNum, myCountry);
        if (train <= 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(15103));
            return;
        }
        Loading.Begin(0.4f);
        btnFastaAll.isEnabled = false;
        Server.Send(NetProtocol.Server.fastTrain(myCountry, myDrillID % 10, train));
    }

    public void OpenFastFinishRewardPanel(int num) {
        // num is a packed per-country value like the PlayerData fields, and the chosen country's
        // digit is the count shown. The per-run drill reward is copied field by field into a
        // StageDataReward for the popup.
        Loading.End();

        int train = GetNumByCountry(num, myCountry);

        GameConfig.StageDataReward reward = new GameConfig.StageDataReward();
        GameConfig.DrillReward drillReward = GameConfig.Prop.propDrill.Get(myDrillID).Reward;
        reward.Coin = drillReward.Coin;
        reward.Ingot = drillReward.Ingot;
        reward.ItemID = drillReward.ItemID;
        reward.ItemCount = drillReward.ItemCount;
        reward.SkillPoint = drillReward.SkillPoint;

        PopularFastFinishReward.Create(train,
            string.Format(Localization.Get("Label_352"), GameConfig.Prop.GetCountryName(myCountry), train),
            reward, null);
    }

    #endregion


    #region 静态


    public static bool CheckDrillOpen(int country) {
        // The argument is a cron id from 8 to 11, which is what every caller here passes, not a
        // country number. Server time is shifted back by the cron hour, so each open day starts at
        // that hour and lasts 24 hours. Example: days "1,3" and hour 5; Tuesday 03:00 becomes
        // Monday 22:00, DayOfWeek 1 (Sunday is 0), so the drill is open.
        GameConfig.CronData crond = GameConfig.Prop.propCron.Get(country);

        string wday = crond.Wday;
        int hour = int.Parse(crond.Hour);

        string[] day = wday.Split(',');

        bool bOpen = false;

        DateTime dt = GApplication.ServerDateTime;
        DateTime dtTime = dt.AddHours(-hour);
        int weekDay = Convert.ToInt32(dtTime.DayOfWeek);

        for (int i = 0; i < day.Length; i++) {
            int d = int.Parse(day[i]);

            if (weekDay == d) {
                bOpen = true;
            }
        }
        return bOpen;
    }

    public static int GetCountryCronById(int country) {
        // Maps countries 1 to 4 to cron ids 8 to 11, the same pairing OnCountryClick uses; any
        // other value falls back to 8.
        if (country == 1) {
            return 8;
        }
        else if (country == 2) {
            return 9;
        }
        else if (country == 3) {
            return 10;
        }
        else if (country == 4) {
            return 11;
        }

        return 8;
    }

    public static int GetNumByCountry(int data, int country) {
        // Reads the country's decimal digit: country 1 is the units digit, 2 the tens digit, and
        // so on. Example: data 3021 and country 2 give 3021 / 10 = 302, then 302 % 10 = 2. Each
        // country therefore holds a value from 0 to 9.
        return data / (int)Mathf.Pow(10, country - 1) % 10;
    }

    /// <summary>
    /// 获取对应关卡的三星情况
    /// </summary>
    /// <param name="drillId"></param>
    /// <returns></returns>
    public int GetStarNum(int drillId) {
        // The star count is the progress of the first drill achievement whose config id equals the
        // drill's ChgAche, or 0 when none matches.
        int starNum = 0;
        var d = GameConfig.Prop.propDrill.Get(drillId);
        foreach (var ac in AchievementMgr.Instance.Data) {
            if (ac.Config.Id == d.ChgAche && ac.IsDrill) {
                starNum = ac.Num;
                break;
            }
        }
        return starNum;
    }
    public void AddOpenPanelAnimation(GameObject target, ScaleAnim.OnAnimFinished callBack) {
        // Scales from 0 through a 1.1 overshoot to 1 over 0.3 seconds at full alpha.
        // AddMissingComponent returns an existing ScaleAnim when there is one, so a later call
        // replaces its settings and callback.
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(target);
        anim.minScale = 0f;
        anim.maxScale = 1.1f;
        anim.destScale = 1f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        anim.onAnimFinished = callBack;
        anim.Play();
    }

    public void AddClosePanelAnimation(GameObject target, ScaleAnim.OnAnimFinished callBack) {
        // Shrinks to 0.01 while fading. The panels here are hidden with alpha 0 in the callback
        // rather than deactivated.
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(target);
        anim.minScale = 0f;
        anim.maxScale = 1.1f;
        anim.destScale = 0.01f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        anim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        anim.onAnimFinished = callBack;
        anim.Play();
    }
    #endregion
}
