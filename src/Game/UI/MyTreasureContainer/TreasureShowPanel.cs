/*
 * Shows one country's mine: the chosen leader card and card set, hourly output, effective value, a
 * countdown, and speed-up and finish actions. Instance finds or creates the panel, and
 * Init(country) must come next, because UpdateView, the countdown and the click handlers all read
 * the mine it loads. Start asks the server for card sets and leader cards that are not loaded yet
 * and runs InitSelection only when both are ready. Selection changes and finish requests are sent
 * with the related button disabled. Public OnUpdate, Open and Enable methods let other code
 * refresh the selection or re-enable those buttons.
 */
using System;
using UnityEngine;

/// <summary>
/// 矿脉信息查看面板.
/// </summary>
public class TreasureShowPanel : MonoBehaviour
{
    private UIButton btnLeaderCard; //选择指挥官按钮
    private UIButton btnCardSet; //选择牌组按钮

    private UIShortcutLeaderCardSelect selectedLeaderCard; //被选择的指挥官
    private UIShortcutCardSetSelect selectedCardSet; // 被选择的牌组

    private UIButton btnSpeedUp; //矿脉加速按钮
    private UISprite speedIcom; //酒精图标
    private UILabel extractSpeed; // 酒精每小时产量
    private UISprite incomeIcom;//钢材图标
    private UILabel extractIncome; // 钢材每小时产量
    private UILabel lableTime; // 倒计时
    private UILabel lableEffective; // 有效值
    private UIButton btnFinish; //快速完成按钮

    private int myCountry; // 我的国家
    private CountryMine mine;// 矿脉数据信息

    private bool bIsLoad = false;
    
    /// <summary>
    /// Set by Instance and cleared by Hide.
    /// </summary>
    private static TreasureShowPanel instance = null;
    /// <summary>
    /// 得到静态示例.
    /// </summary>
    /// <value></value>
    public static TreasureShowPanel GetInstance
    {
        get
        {
            // Returns null for a panel that is inactive in the hierarchy and never creates one, so
            // callers can test whether the panel is showing.
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }
    public static TreasureShowPanel Instance
    {
        get 
        {
            // Searches the scene on every access, so a panel opened some other way is picked up
            // before a new one is created.
            instance = GameObject.FindObjectOfType<TreasureShowPanel>();
            if (null == instance)
            {
                instance = Create();
            }
            return instance;
        }
    }

    /// <summary>
    /// 动态加载示例.
    /// </summary>
    /// <returns></returns>
    private static TreasureShowPanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Mine/MyTreasure_Show_Panel");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        // AddMissingComponent adds the script only if the prefab lacks it.
        return NGUITools.AddMissingComponent<TreasureShowPanel>(go);
    }

    /// <summary>
    /// 主城隐藏显示
    /// </summary>
    public void Hide()
    {
        Transform mainContainer = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
        // Cleared at once so GetInstance returns null; the repeating countdown is stopped as well.
        instance = null;
        CancelInvoke("FinishCountDown");
    }


    public bool BtnEnterLeaderClicked
    {
        // True while the enter button stays disabled after its click handler turned it off.
        get { return !btnEnterLeader.isEnabled; }
    }

    public bool BtnEnterCardSetClicked
    {
        get { return !btnEnterCardSet.isEnabled; }
    }

    private void Awake()
    {
        btnLeaderCard = transform.FindChild("MainContainer/ElseArea/ButtonLeaderCard").GetComponent<UIButton>();
        btnCardSet = transform.FindChild("MainContainer/ElseArea/ButtonCardSet").GetComponent<UIButton>();

        selectedLeaderCard = btnLeaderCard.GetComponent<UIShortcutLeaderCardSelect>();
        selectedCardSet = btnCardSet.GetComponent<UIShortcutCardSetSelect>();

        speedIcom = transform.FindChild("MainContainer/DescriptionArea/RewardSpeed").GetComponent<UISprite>();
        extractSpeed = speedIcom.transform.GetComponentInChildren<UILabel>();

        incomeIcom = transform.FindChild("MainContainer/DescriptionArea/RewardIncome").GetComponent<UISprite>();
        extractIncome = incomeIcom.transform.GetComponentInChildren<UILabel>();
        lableTime = transform.FindChild("MainContainer/DescriptionArea/Time").GetComponent<UILabel>();

        lableEffective = transform.FindChild("MainContainer/ElseArea/Effective").GetComponent<UILabel>();

        btnSpeedUp = transform.FindChild("MainContainer/ElseArea/ButtonSpeedUp").GetComponent<UIButton>();
        btnFinish = transform.FindChild("MainContainer/ElseArea/ButtonFinish").GetComponent<UIButton>();

        // These two buttons sit directly under the panel root, not under MainContainer.
        btnEnterLeader = transform.Find("ButtonEnterLeader").GetComponent<UIButton>();
        btnEnterCardSet = transform.FindChild("ButtonEnterCardSet").GetComponent<UIButton>();

        UIEventListener.Get(btnLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;
        UIEventListener.Get(btnCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;

        UIEventListener.Get(btnFinish.gameObject).onClick = OnClickBtnFinish;

        UIEventListener.Get(btnEnterLeader.gameObject).onClick = OnClickButtonEnterLeader;
        UIEventListener.Get(btnEnterCardSet.gameObject).onClick = OnClickButtonEnterCardSet;


        // Unit and countdown texts are read once here for GetTimeStrigBySeconds.
        strHour = Localization.Get("Label_353");
        strMin = Localization.Get("Label_354");
        strSecond = Localization.Get("Label_356");

        str_1 = Localization.Get("Label_371");
        str_2 = Localization.Get("Label_372");
    }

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
            // bIsLoad ends true only when both managers are loaded. Card sets loaded but leader
            // cards not gives false, and card sets not loaded stays false through the && even when
            // leader cards are.
            bIsLoad = true && bIsLoad;
        }

        if (bIsLoad)
        {
            // With data still missing, InitSelection is skipped here.
            InitSelection();
        }
    }
    /// <summary>
    /// 挖矿面板初始化.
    /// </summary>
    /// <param name="country"></param>
    public void Init(int country)
    {
        myCountry = country;//设置国家
        // Every later use of mine depends on this lookup.
        mine = CountryMineMgr.Instance.GetMineByCountry(myCountry);

        UpdateView();

        BeginCountDown();
    }
    
    /// <summary>
    /// 更新面板.
    /// </summary>
    public void UpdateView()
    {
        UILabel lable = btnSpeedUp.transform.GetComponentInChildren<UILabel>();
        // The speed-up handler is attached only while no speed-up is active; otherwise a click
        // does nothing.
        if (mine.IsSpeedUp() == false)//矿脉加速 点击事件注册
        {
            lable.text = Localization.Get("Label_373");
            UIEventListener.Get(btnSpeedUp.gameObject).onClick = OnClickBtnSpeedUp;
        }
        else
        {
            lable.text = Localization.Get("Label_374");
            UIEventListener.Get(btnSpeedUp.gameObject).onClick = null;
        }
        
        // 右侧信息显示.
        if (CardSetMgr.Instance.IsLoaded)
        {
            UpdateEffective();
        }
        else//牌组没准备好之前 初始化信息
        {
            // Without card sets, the effective value shows 0 and income uses Speed × (SpeedRate ×
            // Hour − AttackCount). With Speed 10, SpeedRate 1.5, Hour 8 and AttackCount 2, that is
            // 10 × (12 − 2) = 100.
            GameConfig.MineralDate minerData;
            minerData = GameConfig.Prop.propMineral.Get(mine.Mode);
            lableEffective.text = "0";
            if (minerData.Mode == 0)
            {
                speedIcom.spriteName = "icon_coin";
                incomeIcom.spriteName = "icon_coin";
            }
            else
            {
                speedIcom.spriteName = "icon_Iron";
                incomeIcom.spriteName = "icon_Iron";
            }
            // The (int) cast truncates: 10 × 1.5 shows 15, and 10 × 1.55 = 15.5 also shows 15.
            extractSpeed.text = ((int)(mine.Speed * mine.SpeedRate)).ToString();
            extractIncome.text = ((int)(mine.Speed * (mine.SpeedRate * minerData.Hour - mine.AttackCount))).ToString();
                
        }



    }

    private void UpdateEffective()
    {
        // Reloads the mine so the shown values follow the latest manager state.
        mine = CountryMineMgr.Instance.GetMineByCountry(myCountry);
        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(mine.CardSet);
        // When no card set exists for the stored sn, the effective value shows 0.
        if (null != cardSet)
        {
            lableEffective.text = cardSet.GetScore().ToString();
        }
        else
        {
            lableEffective.text = "0";
        }

        GameConfig.MineralDate minerData;
        minerData = GameConfig.Prop.propMineral.Get(mine.Mode);
        // mode == 酒精 else 钢铁
        if (minerData.Mode == 0)
        {
            speedIcom.spriteName = "icon_coin";
            incomeIcom.spriteName = "icon_coin";
        }
        else
        {
            speedIcom.spriteName = "icon_Iron";
            incomeIcom.spriteName = "icon_Iron";
        }
        extractSpeed.text = ((int)(mine.Speed * mine.SpeedRate)).ToString();
        // Here each attack counts as 0.8 hours. With Speed 10, SpeedRate 1.5, Hour 8 and
        // AttackCount 2, the result is 15 × (8 − 1.6) = 96.
        extractIncome.text = ((int)(mine.Speed * mine.SpeedRate * (minerData.Hour - mine.AttackCount * 0.8f))).ToString();
    }
    /// <summary>
    /// 开始倒计时计时.
    /// </summary>
    private void BeginCountDown()
    {
        TimeSpan timeSpan = mine.GetExtractOverplusTime();
        // Built from the Hours, Minutes and Seconds components; for example, 1 h 2 min 5 s gives
        // 3725.
        startTime_Seconds = timeSpan.Hours * 3600 + timeSpan.Minutes * 60 + timeSpan.Seconds;
        // The first tick runs at once, then one runs every second until Hide cancels it.
        InvokeRepeating("FinishCountDown", 0.0f, 1.0f);
    }



    /// <summary>
    /// 倒计时 每秒一次.
    /// </summary>
    private void FinishCountDown()
    {
        //剩余时间文本
        lableTime.text = GetTimeStrigBySeconds(startTime_Seconds);
        // Shows the value before decrementing and stops at 0, so the final text keeps showing zero
        // time.
        if (startTime_Seconds > 0)
        {
            startTime_Seconds--;
        }
    }

    private void OnClickBtnSpeedUp(GameObject go)
    {
        // A positive CheckTime result blocks the action and shows text 11930.
        if (mine.CheckTime() > 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11930));
            return;
        }

        // Opens the speed-up panel only when none is already showing.
        if (ExtractSpeedUpPanel.GetInstance == null)
        {
            ExtractSpeedUpPanel extractSpeedUpPanel = ExtractSpeedUpPanel.Instance;
            extractSpeedUpPanel.Init(myCountry);
        }
    }

    private void OnClickBtnFinish(GameObject go)
    {
        if (mine.CheckTime() > 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11931));
            return;
        }

        // The cost is read before the dialog opens, so the confirm check uses this same amount.
        int money = mine.FinshPay();
        string messageFormat = GameConfig.Prop.GetText(11932);


        NotifyBox.NotifyBoxFunc func = () => {
            // Ingots are checked at confirm time; too few shows text 10009 and leaves the button
            // as it is.
            if (PlayerData.Ingot < money)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10009));
            }
            else
            {
                // Disabled before the request so it cannot be sent twice; the cancel callback
                // re-enables the button.
                EnableBtnFinish(false);
                Server.Send(NetProtocol.Server.mineFinish(mine.Sn));
            }
        };
        NotifyBox.NotifyBoxFunc cancelFunc = () => {
            EnableBtnFinish(true);
        };
        ExpendBox.Create(messageFormat, 1, money, func, cancelFunc);//1支出 2充值 
    }
    /// <summary>
    /// 快速完成按钮状态更改
    /// </summary>
    /// <param name="isActive"></param>
    public void EnableBtnFinish(bool isActive)
    {
        btnFinish.isEnabled = isActive;
    }

    private UIButton btnEnterLeader;
    private UIButton btnEnterCardSet;

    private void OnClickButtonEnterLeader(GameObject go)
    {
        // A true result from CheckBlockById stops the click.
        if (BootcampMgr.Instance.CheckBlockById(10041, true))
        {
            return;
        }
        // Disabled, with a loading screen. If leader cards are missing, only the request is sent
        // and the button stays disabled.
        btnEnterLeader.isEnabled = false;
        Loading.Begin(0.4f);
        if (LeaderCardMgr.Instance.IsLoaded)
        {
            // MemoryData runs before the scene load so the mine state is saved first.
            MemoryData();
            UIWindowManager.LoadScene("LeaderCard", null);
            int selCardId = CountryMineMgr.Instance.GetLeaderCardByCountry(myCountry);
            if (selCardId != 0)
            {
                // 0 means no leader card is set, so the preselection is left unchanged.
                LeaderCardMain.specialSelectCardId = selCardId;
            }

        }
        else
        {
            Server.Send(NetProtocol.Server.getXcards());
        }
    }
    private void OnClickButtonEnterCardSet(GameObject go)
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
            UIWindowManager.LoadScene("CardSet", null);
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
    }
    /// <summary>
    /// 界面跳转到卡牌界面之前保留当前数据.
    /// </summary>
    public void MemoryData()
    {
        // A fresh record holding only the country.
        MineContainer.mineStateData = new MineRedirectData();
        MineContainer.mineStateData.country = myCountry;
        MineContainer.mineState = MineContainer.MineState.Show;
    }


    private void OnClickButtonSelectedLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
            // The selector button stays disabled until OpenLeaderCardSelectContainer turns it back
            // on.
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
        // Re-enables the button that a click with missing data disabled.
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;
        LeaderCardSelectContainer selectContainer = LeaderCardSelectContainer.Instance;
        selectContainer.onSelect = OnSelectLeaderCard;
        selectContainer.UpdateView(CountryMineMgr.Instance.GetLeaderCardByCountry(myCountry));
    }

    private void OnSelectLeaderCard(int id)
    {
        CountryMine mine = CountryMineMgr.Instance.GetMineByCountry(myCountry);
        // No request is sent for the card already shown, and the current card set is sent along
        // unchanged.
        if (mine != null && id != selectedLeaderCard.CardId)
        {
            EnableBtnLeaderCard(false);
            Server.Send(NetProtocol.Server.mineChangeCard(mine.Sn, id, mine.CardSet));
        }

    }

    public void OnUpdateLeaderCard(int id)
    {
        // Skipping an unchanged id avoids rebuilding the button view.
        if (selectedLeaderCard.CardId == id)
        {
            return;
        }
        selectedLeaderCard.Init(id);
        selectedLeaderCard.UpdateView();
    }
    /// <summary>
    /// 更改指挥官快捷按钮状态.
    /// </summary>
    /// <param name="isActive"></param>
    public void EnableBtnLeaderCard(bool isActive)
    {
        btnLeaderCard.isEnabled = isActive;
    }

    public bool BtnLeaderCardClicked
    {
        get { return !btnLeaderCard.isEnabled; }
    }

    private void OnClickButtonSelectedCardSet(GameObject go)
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
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;
        int cardSetCount = CardSetMgr.Instance.GetValidCountryCount(myCountry);
        if (cardSetCount == 0)
        {
            // With no valid card set for this country, text 15115 with the country name is shown
            // instead of the selector.
            HintContainer.Create(GameConfig.Prop.GetText(15115, GameConfig.Prop.GetCountryNameById(myCountry)));
        }
        else
        {
            CardSetSelectContainer selectContainer = CardSetSelectContainer.Instance;
            selectContainer.onSelect = OnSelectCardSet;
            selectContainer.UpdateView(CountryMineMgr.Instance.GetCardSetByCountry(myCountry), myCountry);
        }
    }

    private void OnSelectCardSet(int sn)
    {
        CountryMine mine = CountryMineMgr.Instance.GetMineByCountry(myCountry);
        if (mine != null && sn != selectedCardSet.Sn)
        {
            EnableBtnCardSet(false);
            // The current leader card (mine.Xcard) is sent along, so only the card set changes.
            Server.Send(NetProtocol.Server.mineChangeCard(mine.Sn, mine.Xcard, sn));
        }
    }

    public void OnUpdateCardSet(int sn)
    {
        if (selectedCardSet.Sn == sn)
        {
            return;
        }
        selectedCardSet.Init(sn);
        selectedCardSet.UpdateView();
        // Effective value and output depend on the card set, so they are refreshed here.
        UpdateEffective();
    }
    /// <summary>
    /// 更改牌组快捷按钮状态.
    /// </summary>
    /// <param name="isActive"></param>
    public void EnableBtnCardSet(bool isActive)
    {
        btnCardSet.isEnabled = isActive;
    }
    public bool BtnCardSetClicked
    {
        get { return !btnCardSet.isEnabled; }
    }

    public void InitSelection()
    {
        if (MineContainer.mineState == MineContainer.MineState.Show)//如果正在查看矿脉
        {
            MineContainer.mineState = MineContainer.MineState.MineMain;//就去Mine界面看详细
        }
        
        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(CountryMineMgr.Instance.GetCardSetByCountry(myCountry));
        int szn = 0;
        // A card set that is missing, empty or belongs to another country counts as none (sn 0).
        if (cardSet == null || cardSet.IsEmpty() || cardSet.Country != myCountry)
        {
            szn = 0;
        }
        else
        {
            szn = cardSet.Sn;
        }

        if (CardSetMgr.Instance.IsLoaded)
        {
            OnUpdateCardSet(szn);
            // Called again because OnUpdateCardSet returns early, without calling UpdateEffective,
            // when the sn is unchanged.
            UpdateEffective();//更新牌组有效值
        }
        
        

        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnUpdateLeaderCard(CountryMineMgr.Instance.GetLeaderCardByCountry(myCountry));
        }
    }


    private string strHour;
    private string strMin;
    private string strSecond;
    /// <summary>
    /// Remaining countdown seconds, set by BeginCountDown and lowered by FinishCountDown.
    /// </summary>
    private int startTime_Seconds;

    private string str_1;
    private string str_2;

    private string GetTimeStrigBySeconds(int seconds)
    {
        string strTime = string.Empty;
        // Example: 3725 s gives hour 1, minter 2, second 5, and all three parts are shown. 125 s
        // shows only minutes and seconds, and 0 leaves the text empty.
        int hour = seconds / 3600;
        int minter = seconds / 60 % 60;
        int second = seconds % 60;
        string overplusHint = string.Empty;
        if (hour > 0)
        {
            overplusHint = hour + strHour + minter + strMin + second + strSecond;
        }
        else if (minter > 0)
        {
            overplusHint = minter + strMin + second + strSecond;
        }
        else if (second > 0)
        {
            overplusHint = second + strSecond;
        }
        // The text is empty only at zero seconds, and only then is str_1 formatted with it; str_2
        // is appended in every case.
        if (string.IsNullOrEmpty(overplusHint))
        {
            overplusHint = string.Format(str_1, overplusHint);
        }     
        strTime = overplusHint + str_2;

        return strTime;
    }

}
