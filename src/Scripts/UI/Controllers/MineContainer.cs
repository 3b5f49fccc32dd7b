/*
 * Drives the mine main screen: Awake finds the four country mine buttons and the other controls by
 * child path, wires their clicks, paints every button from CountryMineManager data, and then uses
 * the static mineState and mineStateData to jump straight to the extract, show, grab or plunder
 * view. Each mine button shows one of three looks: idle, digging or dug. While any mine digs, one
 * repeating timer refreshes the countdowns every second and repaints a mine once when it reaches
 * its end. Clicking a mine opens the extract panel or the settlement panel, or sends a reap
 * request that disables the button. GetFinishReward plays the reward animation and re-enables that
 * button, and isRewarding blocks further reaps until the animation ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaldeLio.Table;

public class MineContainer : MonoBehaviour
{
    /// <summary>
    /// 进入矿产界面的状态
    /// </summary>
    public enum MineState
    {
        MineMain,//主界面
        SpoliateMine,//掠夺界面
        Extract,//开采界面
        Show,//开采成功界面
        Grab,//抢夺界面
    }

    /// <summary>
    /// This is static, so a value set before this component wakes decides which sub-view Awake
    /// opens. OpenSpoliatePanel resets SpoliateMine to MineMain after one use. This class never
    /// resets the Extract, Show or Grab values.
    /// </summary>
    public static MineState mineState = MineState.MineMain;
    /// <summary>
    /// Only its country field is read in this class, to tell the extract or show panel which mine
    /// to open.
    /// </summary>
    public static MineRedirectData mineStateData = new MineRedirectData();

    //战败界面
    public SpoliateMineContainer spoliateMineContainer;

    
    private UIButton btnHome;
    private UIButton btnRule;

    private UIButton btnOneKeySpeedUp;
    private UIButton btnDefensiveLog;
    private UIButton btnSpoliate;

    private UIButton btnMineShu;
    private UIButton btnMineWu;
    private UIButton btnMineWei;
    private UIButton btnMineQun;

    private UIButton btnMakeEquip;
    private UIButton btnOneKeyFinish;

    private OwnMinePower ownMinePower;
    public OwnMinePower OwnPower { get { return ownMinePower; } }

    private OwnIron ownIron;
    private OwnCoin ownCoin;

    void Awake()
    {
        // Every lookup here depends on the child existing at this exact path. If a node is
        // renamed, FindChild returns null and the chained GetComponent call throws.
        btnHome = transform.FindChild("Container/ButtonHome").GetComponent<UIButton>();
        btnRule = transform.FindChild("Container/Btn_Rule").GetComponent<UIButton>();

        btnOneKeySpeedUp = transform.FindChild("Container/Btn_OneKeySpeedUp").GetComponent<UIButton>();
        btnDefensiveLog = transform.FindChild("Container/Btn_DefensiveLog").GetComponent<UIButton>();
        btnSpoliate = transform.FindChild("Container/Btn_Spoliate").GetComponent<UIButton>();

        // The object names of these four buttons must contain Mine_Shu, Mine_Wu, Mine_Wei or
        // Mine_Qun, because GetcountryByName maps a clicked object back to its country by
        // substring.
        btnMineShu = transform.FindChild("Container/Mine_Shu").GetComponent<UIButton>();
        btnMineWu = transform.FindChild("Container/Mine_Wu").GetComponent<UIButton>();
        btnMineWei = transform.FindChild("Container/Mine_Wei").GetComponent<UIButton>();
        btnMineQun = transform.FindChild("Container/Mine_Qun").GetComponent<UIButton>();

        btnMakeEquip = transform.FindChild("Container/Btn_MakeEquip").GetComponent<UIButton>();
        btnOneKeyFinish = transform.FindChild("Container/Btn_OneKeyFinish").GetComponent<UIButton>();

        // Unlike the other lookups, the mine power display is searched for under the parent, so it
        // sits beside this container rather than inside it.
        ownMinePower = transform.parent.FindChild("Power/Own_Power").GetComponent<OwnMinePower>();
        ownIron = transform.FindChild("Container/Own_Iron").GetComponent<OwnIron>();
        ownCoin = transform.FindChild("Container/Own_Coin").GetComponent<OwnCoin>();

        UIEventListener.Get(btnHome.gameObject).onClick = OnBtnHomeClick;
        // All four mine buttons share one handler, which tells them apart by the clicked object's
        // name.
        UIEventListener.Get(btnMineShu.gameObject).onClick = OnBtnMineClick;
        UIEventListener.Get(btnMineWei.gameObject).onClick = OnBtnMineClick;
        UIEventListener.Get(btnMineWu.gameObject).onClick = OnBtnMineClick;
        UIEventListener.Get(btnMineQun.gameObject).onClick = OnBtnMineClick;

        UIEventListener.Get(btnOneKeySpeedUp.gameObject).onClick = OnBtnOneKeySpeedUpClick;
        UIEventListener.Get(btnSpoliate.gameObject).onClick = OnBtnSpoliateClick;
        UIEventListener.Get(btnDefensiveLog.gameObject).onClick = OnBtnDefensiveLogClick;

        UIEventListener.Get(btnMakeEquip.gameObject).onClick = OnBtnMakeEquipClick;
        UIEventListener.Get(btnRule.gameObject).onClick = OnBtnRuleClick;

        UIEventListener.Get(btnOneKeyFinish.gameObject).onClick = OnBtnOneKeyFinishClick;

        // The buttons are painted and the New markers set before any redirect below opens a panel
        // over them.
        UpdateView();
        UpdateNew();

        UIWindowManager.homeRedirect = string.Empty;

        //根据状态进行界面切换
        if (mineState == MineState.Extract)
        {
            ExtractTreasurePanel window = ExtractTreasurePanel.Instance;
            window.Init(mineStateData.country);            
        }
        else if (mineState == MineState.Show)
        {
            TreasureShowPanel window = TreasureShowPanel.Instance;
            window.Init(mineStateData.country);
        }
        else if (mineState == MineState.Grab)
        {
            // Grab goes through a coroutine because the grab panel may only open after the plunder
            // container has been shown and updated, with a short wait in between.
            StartCoroutine("RedirectToGrabPanel");
        }
        else if (mineState == MineState.SpoliateMine)
        {
            // Unlike the Grab path, this path calls ClearOtherData before the plunder view opens.
            // The view opens at once, without the fade.
            CountryMineMgr.Instance.ClearOtherData();
            OpenSpoliatePanel(false);
        }
    }

    /// <summary>
    /// Keeps SpoliateMineContainer.isRedirecting set for the whole redirect. It opens the plunder
    /// view instantly, waits 0.1 s, opens the grab panel, and clears the flag only after
    /// OpenGrabPanel has returned.
    /// </summary>
    IEnumerator RedirectToGrabPanel()
    {
        SpoliateMineContainer.isRedirecting = true;
        OpenSpoliatePanel(false);
        yield return new WaitForSeconds(0.1F);
        spoliateMineContainer.OpenGrabPanel();
        SpoliateMineContainer.isRedirecting = false;
    }
    
    /// <summary>
    /// The tutorial hooks run in Start, after the Awake calls of the loaded scene have wired its
    /// objects, so the guide steps find the buttons already set up.
    /// </summary>
    void Start()
    {
        //新手引导
        BootcampMgr.Instance.OnSceneEnter();
        BootcampStepMgr.Instance.OnSceneLoaded();
        BootcampStepMgr.Instance.ExecuteAll();
    }    

    public void UpdateView()
    {
        // The loop assumes the CountryType values for Shu, Wei, Wu and Qun are the ints 1 to 4. A
        // null mine from GetMineByCountry is painted as idle.
        for (int country = 1; country <= 4; country++)
        {
            CountryMine node = CountryMineMgr.Instance.GetMineByCountry(country);
            UpdateOneButton(node, country);
        }

        ownMinePower.SetDirty();
    }

    public void UpdateNew()
    {
        UpdateLogNew();
        UpdateGrabNew();
    }

    public void UpdateLogNew()
    {
        // Each New marker is a child named New under its button, and it is shown while the
        // matching manager check returns true.
        GameObject mineLogNew = btnDefensiveLog.transform.Find("New").gameObject;
        mineLogNew.SetActive(CountryMineMgr.Instance.CheckLogNew());
    }

    public void UpdateGrabNew()
    {
        GameObject mineGrabNew = btnSpoliate.transform.Find("New").gameObject;
        mineGrabNew.SetActive(CountryMineMgr.Instance.CheckGrabNew());
    }

    /// <summary>
    /// Repaints one mine button from its node. A null node means idle, CheckTime 0 means digging
    /// and 1 means finished, while -1 only logs the times and leaves the button as it was. Pass
    /// country when node is null. With the default -1, the button comes from node.Country, so node
    /// must then be non-null.
    /// </summary>
    public void UpdateOneButton(CountryMine node, int country = -1)
    {
        UIButton button;
        if (country != -1)
        {
            button = GetButtonByCountry(country);
        }
        else
        {
            button = GetButtonByCountry(node.Country);
        }

        // GetComponentInChildren also checks the button's own object before its children, so this
        // picks the first UISprite found in that order.
        UISprite sprite = button.transform.GetComponentInChildren<UISprite>();
        GameObject speedUpIcon = button.transform.Find("SpeedUp_Icon").gameObject;
        GameObject timeMark = button.transform.Find("Time").gameObject;
        UILabel buttonDesc = button.transform.Find("Desc/Label").GetComponent<UILabel>();

        if (node == null)
        {
            //空闲
            sprite.spriteName = "mine_NotDig";
            // normalSprite is set as well, so the button keeps the new image after its hover or
            // press state ends.
            button.normalSprite = "mine_NotDig";
            
            GameObject gold = button.transform.Find("HighLightGold").gameObject;
            GameObject iron = button.transform.Find("HighLightIron").gameObject;
            // The activeSelf checks skip SetActive calls that would change nothing.
            if (gold.activeSelf) gold.SetActive(false);
            if (iron.activeSelf) iron.SetActive(false);
            if (speedUpIcon.activeSelf) speedUpIcon.SetActive(false);
            if (timeMark.activeSelf) timeMark.SetActive(false);

            buttonDesc.text = Localization.Get("Label_367");
            buttonDesc.color = Color.white;
        }
        else
        {
            int state = node.CheckTime();
            if (state == 0)
            {
                //挖矿中
                GameConfig.MineralDate data = GameConfig.Prop.propMineral.Get(node.Mode);
                // Mode 0 in the mineral table selects the gold images, and any other mode selects
                // the iron images.
                if (data.Mode == 0)
                {
                    sprite.spriteName = "gold_Digging";
                    button.normalSprite = "gold_Digging";
                }
                else
                {
                    sprite.spriteName = "iron_Digging";
                    button.normalSprite = "iron_Digging";
                }                

                speedUpIcon.SetActive(node.IsSpeedUp());
                if (speedUpIcon.activeSelf)
                {
                    // A rate of exactly 1.2 picks the first speed-up icon. Any other boosted rate
                    // picks the second.
                    if (node.SpeedRate == 1.2)
                        speedUpIcon.GetComponent<UISprite>().spriteName = "mine_speedup_icon_1";
                    else
                        speedUpIcon.GetComponent<UISprite>().spriteName = "mine_speedup_icon_2";
                }

                if (!timeMark.activeSelf) timeMark.SetActive(true);

                if (node.IsSpeedUp())
                {
                    // Label_378 is a format string, and SpeedRate fills its {0}.
                    buttonDesc.text = string.Format(Localization.Get("Label_378"), node.SpeedRate);
                }
                else
                {
                    buttonDesc.text = Localization.Get("Label_380");
                }
                buttonDesc.color = Color.yellow;

                // One repeating timer serves all four mines. The IsInvoking check stops a second
                // digging mine from starting another one, so the countdowns tick once per second
                // after a 1 s delay.
                if (!IsInvoking("BeginOneMineTimeCount"))
                {
                    InvokeRepeating("BeginOneMineTimeCount", 1, 1);
                }

            }
            else if (state == 1)
            {
                //挖矿完成
                GameConfig.MineralDate data = GameConfig.Prop.propMineral.Get(node.Mode);
                // A finished mine lights only the highlight that matches its mode and turns the
                // other one off.
                GameObject gold = button.transform.Find("HighLightGold").gameObject;
                GameObject iron = button.transform.Find("HighLightIron").gameObject;
                if (data.Mode == 0)
                {
                    sprite.spriteName = "gold_Dug";
                    button.normalSprite = "gold_Dug";

                    if (!gold.activeSelf) gold.SetActive(true);
                    if (iron.activeSelf) iron.SetActive(false);
                }
                else
                {                    
                    sprite.spriteName = "iron_Dug";
                    button.normalSprite = "iron_Dug";

                    if (gold.activeSelf) gold.SetActive(false);
                    if (!iron.activeSelf) iron.SetActive(true);
                }

                if (speedUpIcon.activeSelf) speedUpIcon.SetActive(false);
                if (timeMark.activeSelf) timeMark.SetActive(false);

                buttonDesc.text = Localization.Get("Label_366");
                buttonDesc.color = Color.white;               

            }
            else if (state == -1)
            {
                // Logs the start, end and server times, the mode and the time offset. The button
                // is not repainted.
                GLog.Error(string.Format("Client time wrong!StartTime = {0}, EndTime = {1}, NowTime = {2}, MineMode = {3}, TimeOffset = {4}", node.TmStart, node.TmEnd, GApplication.ServerTime, node.Mode, GApplication.serverTimeOffset));
            }
        }
    }

    /// <summary>
    /// Runs every second through InvokeRepeating. For each digging mine it writes the remaining
    /// time into the button's Time/Label. For a finished mine it repaints the button once, and
    /// node.IsTimeUpToUpdate acts as a latch so the repaint does not repeat on later ticks.
    /// </summary>
    void BeginOneMineTimeCount()
    {
        //矿产开采中，计时
        for (int country = 1;country <= 4;country++)
        {
            CountryMine node = CountryMineMgr.Instance.GetMineByCountry(country);
            if (node == null) continue;
            int state = node.CheckTime();
            if (state == 0)
            {
                TimeSpan time = node.GetExtractOverplusTime();
                // For example, 1 h 2 min 3 s gives 3600 + 120 + 3 = 3723 seconds. A negative span
                // gives a negative total, and then the label is left unchanged.
                int seconds = time.Hours * 3600 + time.Minutes * 60 + time.Seconds;
                if (seconds >= 0)
                {
                    UIButton button = GetButtonByCountry(country);
                    UILabel buttonDesc = button.transform.Find("Time/Label").GetComponent<UILabel>();
                    buttonDesc.text = GetTimeStringBySeconds(seconds);
                }
            }
            else if(state == 1)
            {
                if (!node.IsTimeUpToUpdate)
                {
                    UpdateOneButton(node);
                    node.IsTimeUpToUpdate = true;
                }                
            }
        }        
    }

    public void OnBtnMineClick(GameObject go)
    {
        // The state here comes from CheckStateByCountry, not from CheckTime. 0 opens the extract
        // panel, 1 opens the settlement panel, and any other value sends a reap request.
        int country = GetcountryByName(go.name);

        int state = CountryMineMgr.Instance.CheckStateByCountry(country);
        if (state == 0)
        {
            //空闲状态，进入开采界面
            int id = GetBootcampIdByCountry(country);
            // The tutorial can block this mine. If CheckBlockById returns true, the click ends
            // without opening a panel.
            if (BootcampMgr.Instance.CheckBlockById(id, true)) return;

            // The panel is created and initialised only when GetInstance reports none, so a second
            // click leaves an open panel alone.
            if (ExtractTreasurePanel.GetInstance == null)
            {
                ExtractTreasurePanel window = ExtractTreasurePanel.Instance;
                window.Init(country);
            }
        }
        else if (state == 1)
        {
            //挖矿结束，进入结算界面
            if (TreasureShowPanel.GetInstance == null)
            {
                TreasureShowPanel window = TreasureShowPanel.Instance;
                window.Init(country);
            }            
        }
        else
        {
            //挖矿完成，进入采集界面
            if (isRewarding) return;
            CountryMine mine = CountryMineMgr.Instance.GetMineByCountry(country);
            EnableButton(go.GetComponent<UIButton>(), false);
            Server.Send(NetProtocol.Server.mineReap(mine.Sn));
        }
    }

    public void EnableButton(UIButton btn,bool isActive)
    {
        btn.isEnabled = isActive;
    }

    public void OnBtnOneKeySpeedUpClick(GameObject go)
    {
        //加速开采，矿石
        int[] num = CountryMineMgr.Instance.AllMineSpeedUpCount(1, 0);
        // Only element 0 of the counts from AllMineSpeedUpCount(1, 0) is checked. When it is 0, a
        // hint is shown instead of the panel.
        if (num[0] == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11929));
            return;
        }

        if (OneKeyExtractSpeedUpPanel.GetInstance == null)
        {
            OneKeyExtractSpeedUpPanel window = OneKeyExtractSpeedUpPanel.Instance;
            window.UpdateView();
        }
        
    }

    public void OnBtnSpoliateClick(GameObject go)
    {
        OpenSpoliatePanel();
    }

    /// <summary>
    /// Crossfades this container out and the plunder container in. When isAnimation is false, both
    /// TweenAlpha components jump to their end values: this container to alpha 0 and the plunder
    /// container to alpha 1, each with factor 1. The switch is then instant, which is what the
    /// redirects in Awake use.
    /// </summary>
    void OpenSpoliatePanel(bool isAnimation = true)
    {
        if (isAnimation)
        {
            this.gameObject.GetComponent<TweenAlpha>().PlayForward();
            (spoliateMineContainer.transform).GetComponent<TweenAlpha>().PlayForward();
        }
        else
        {
            TweenAlpha tweenAlpha = this.gameObject.GetComponent<TweenAlpha>();
            tweenAlpha.value = 0;
            tweenAlpha.tweenFactor = 1;

            tweenAlpha = (spoliateMineContainer.transform).GetComponent<TweenAlpha>();
            tweenAlpha.value = 1;
            tweenAlpha.tweenFactor = 1;
        }

        spoliateMineContainer.UpdateView();

        //在掠夺界面执行一次后就改为正常状态，否则回退时会又进入掠夺界面
        if (mineState == MineState.SpoliateMine)
        {
            mineState = MineState.MineMain;
        }
    }

    public void OnBtnDefensiveLogClick(GameObject go)
    {
        // If LoadMineLog returns true, this click opens nothing. The log opens at once only when
        // it returns false.
        if (!CountryMineMgr.Instance.LoadMineLog())
        {
            OpenDefensiveLog();
        }
    }

    /// <summary>
    /// Reports the log button as clicked while it is disabled, so its enabled flag serves as a
    /// pending marker. EnableDefensiveLogClick sets the flag, and OpenDefensiveLog turns it back
    /// on.
    /// </summary>
    public bool IsBtnDefensiveLogClick()
    {
        return !btnDefensiveLog.isEnabled;
    }

    public void EnableDefensiveLogClick(bool isAvtive)
    {
        btnDefensiveLog.isEnabled = isAvtive;
    }

    public void OpenDefensiveLog()
    {
        EnableDefensiveLogClick(true);
        // If CheckLogShow is false, a hint is shown in place of the record panel.
        if (CountryMineMgr.Instance.CheckLogShow())
        {
            if (DefenseRecordPanel.GetInstance == null)
            {
                DefenseRecordPanel window = DefenseRecordPanel.Instance;
                window.UpdateView();
            }
        }
        else
        {
            HintContainer.Create(GameConfig.Prop.GetText(11915));
        }
    }

    public void OnBtnHomeClick(GameObject go)
    {
        StartCoroutine(GApplication.LoadLevel("Home"));
    }

    public void OnBtnMakeEquipClick(GameObject go)
    {
        MakeEquipPanel.Instance.Init(3, 0);
    }

    public void OnBtnOneKeyFinishClick(GameObject go)
    {
        int pay = 0;
        // AllMineFinishCount returns the serial numbers of the mines that can be finished and
        // writes the total cost into pay. An empty list shows a hint and stops here.
        List<int> allFinishArr = CountryMineMgr.Instance.AllMineFinishCount(out pay);
        if (allFinishArr.Count <= 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11933));
            return;
        }

        // The confirm box shows the count and the cost. On confirm, one mineFinish request is sent
        // per serial number, so two mines send two requests.
        ExpendBox.Create(GameConfig.Prop.GetText(11934, allFinishArr.Count), 1, pay, delegate
        {
            // The closure captures pay and allFinishArr as they were computed when the box opened.
            // The balance check happens only on confirm.
            if (PlayerData.Ingot < pay)
            {
                HintContainer.Create(GameConfig.Prop.GetText(10009));
                return;
            }

            foreach (int sn in allFinishArr)
            {
                Server.Send(NetProtocol.Server.mineFinish(sn));
            }
        });
    }

    public void OnBtnRuleClick(GameObject go)
    {
        var window = BattleRuleContainer.Instance;
        window.UpdateView(new int[] { 8 });
    }

    private bool isRewarding = false;
    /// <summary>
    /// Sets isRewarding before the coroutine starts, so OnBtnMineClick rejects further reaps
    /// straight away. OnGetReward clears the flag at its end.
    /// </summary>
    public void GetFinishReward(int country)
    {
        isRewarding = true;
        StartCoroutine(OnGetReward(country));
    }
    IEnumerator OnGetReward(int country)
    {
        UIButton btn = GetButtonByCountry(country);                
        MoneyReward moneyReward = btn.transform.Find("Money_Reward").GetComponent<MoneyReward>();

        CountryMine mine = CountryMineMgr.Instance.GetMineByCountry(country);
        GameConfig.MineralDate data = GameConfig.Prop.propMineral.Get(mine.Mode);

        // Reward = Speed × SpeedRate × (Hour − 0.8 × AttackCount), truncated to an int. For
        // example, with no attacks, Speed 50, SpeedRate 1.5 and Hour 10 give 750, and each attack
        // removes 0.8 hours' worth.
        int num = (int)(mine.Speed * mine.SpeedRate * (data.Hour - mine.AttackCount * 0.8f));
        if (data.Mode == 0)
        {
            moneyReward.UpdateView(0, num);
        }
        else
        {
            moneyReward.UpdateView((int)MoneyType.Iron, num);
        }

        TweenAlpha ta = moneyReward.transform.GetComponent<TweenAlpha>();
        ta.PlayForward();

        yield return new WaitForSeconds(0.5F);

        // Each helper returns true only when the reward object is active and holds that helper's
        // money type. The type cannot be both, so at most one of the two 1.6 s waits runs.
        if (GetRewardCoin(moneyReward))
        {
            yield return new WaitForSeconds(1.6F);//动画平滑显示
        }

        if (GetRewardIron(moneyReward))
        {
            yield return new WaitForSeconds(1.6F);//动画平滑显示
        }
        
        // Fades the reward out, re-enables the button disabled in OnBtnMineClick and repaints
        // every button. Only after that does it clear isRewarding and let the tutorial continue.
        ta.PlayReverse();
        EnableButton(btn, true);
        UpdateView();
        isRewarding = false;

        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// 收取奖励铜
    /// </summary>
    /// <returns></returns>
    private bool GetRewardCoin(MoneyReward rewardMoney)
    {
        if (!NGUITools.GetActive(rewardMoney)) return false;
        if (rewardMoney.GetMoneyType() != MoneyType.Coin) return false;

        int num = rewardMoney.GetNum();

        // The label first shows the balance minus the reward, clamped at 0. For example, 1000
        // coins with a 300 reward shows 700. The icon then flies in, ownCoin is asked to refresh
        // after 0.8 s, and HideOwnCoin fades the display 1.6 s later.
        int coin = Mathf.Max(0, (PlayerData.Coin - num));

        ownCoin.transform.GetComponentInChildren<UILabel>().text = coin.ToString();

        TweenAlpha ta = ownCoin.transform.GetComponent<TweenAlpha>();
        ta.PlayForward();

        UISprite sprite = ownCoin.transform.FindChild("Icon").GetComponent<UISprite>();
        UIFlyTo.Begin(rewardMoney.gameObject, sprite.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num, null, null);

        ownCoin.UpdateAfterSeconds(0.8F);

        Invoke("HideOwnCoin", 1.6F);

        return true;
    }

    void HideOwnCoin()
    {
        TweenAlpha ta = ownCoin.transform.GetComponent<TweenAlpha>();
        ta.PlayReverse();
    }

    /// <summary>
    /// 收取奖励铁
    /// </summary>
    /// <returns></returns>
    private bool GetRewardIron(MoneyReward rewardMoney)
    {
        if (!NGUITools.GetActive(rewardMoney)) return false;
        if (rewardMoney.GetMoneyType() != MoneyType.Iron) return false;

        int num = rewardMoney.GetNum();

        // This mirrors the coin path: the label shows the iron balance minus the reward, clamped
        // at 0, before the fly-in and the delayed refresh.
        int iron = Mathf.Max(0, (PlayerData.Iron - num));

        ownIron.transform.GetComponentInChildren<UILabel>().text = iron.ToString();

        TweenAlpha ta = ownIron.transform.GetComponent<TweenAlpha>();
        ta.PlayForward();

        UISprite sprite = ownIron.transform.FindChild("Icon").GetComponent<UISprite>();
        UIFlyTo.Begin(rewardMoney.gameObject, sprite.gameObject, "Prefabs/UI/Battle/BattleResultIron", num, null, null);

        ownIron.UpdateAfterSeconds(0.8F);

        Invoke("HideOwnIron", 1.6F);

        return true;
    }

    void HideOwnIron()
    {
        TweenAlpha ta = ownIron.transform.GetComponent<TweenAlpha>();
        ta.PlayReverse();
    }

    public void UpdateMinePower()
    {
        ownMinePower.SetDirty();
    }    

    /// <summary>
    /// Any value other than the four countries returns null.
    /// </summary>
    public UIButton GetButtonByCountry(int country)
    {
        if (country == (int)CountryType.Shu)
        {
            return btnMineShu;
        }
        else if (country == (int)CountryType.Wei)
        {
            return btnMineWei;
        }
        else if (country == (int)CountryType.Wu)
        {
            return btnMineWu;
        }
        else if (country == (int)CountryType.Qun)
        {
            return btnMineQun;
        }

        return null;
    }

    /// <summary>
    /// Matches by substring, so any object whose name contains one of these names counts. A name
    /// with no match returns 0.
    /// </summary>
    public static int GetcountryByName(string name)
    {
        if (name.Contains("Mine_Shu")) return (int)CountryType.Shu;
        if (name.Contains("Mine_Wei")) return (int)CountryType.Wei;
        if (name.Contains("Mine_Wu")) return (int)CountryType.Wu;
        if (name.Contains("Mine_Qun")) return (int)CountryType.Qun;
        return 0;
    }

    /// <summary>
    /// Returns the tutorial step id that OnBtnMineClick checks when an idle mine is clicked.
    /// Unknown countries return 0.
    /// </summary>
    public static int GetBootcampIdByCountry(int country)
    {
        int id = 0;
        if (country == (int)CountryType.Wei)
        {
            id = 10067;
        }
        else if(country == (int)CountryType.Shu)
        {
            id = 10066;
        }
        else if(country == (int)CountryType.Wu)
        {
            id = 10068;
        }
        else if(country == (int)CountryType.Qun)
        {
            id = 10069;
        }

        return id;
    }

    /// <summary>
    /// 通过秒数得到时分秒的时间格式
    /// </summary>
    /// <returns>The time string by seconds.</returns>
    /// <param name="seconds">Seconds.</param>
    private string GetTimeStringBySeconds(int seconds)
    {
        string returnStr = string.Empty;
        // Pads each part to two digits, so 3723 gives 01:02:03. Hours above 99 keep all their
        // digits.
        int hours = seconds / 3600;
        string hourStr = hours >= 10 ? hours.ToString() : string.Format("0{0}", hours);
        int minutes = seconds / 60 % 60;
        string minutesStr = minutes >= 10 ? minutes.ToString() : string.Format("0{0}", minutes);
        int remainSeconds = seconds % 60;
        string remainSecondsStr = remainSeconds >= 10 ? remainSeconds.ToString() : string.Format("0{0}", remainSeconds);

        returnStr = hourStr + ":" + minutesStr + ":" + remainSecondsStr;

        return returnStr;
    }
}
