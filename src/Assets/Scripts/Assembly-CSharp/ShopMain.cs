/*
 * Drives a shop screen with several tabbed stores: it requests each store's goods list from the
 * server, builds one grid item per goods id, and handles details, purchases, paid and timed
 * refreshes, and a salesman speech bubble. OnEnable schedules InitEvent, which selects the tab for
 * the static shopType and calls EnterShop. EnterShop rebinds listGrid, scrollView and
 * texBackground to the active store, and the rest of the class works through those fields. Server
 * replies come back through the two ResetData overloads, which update the data list that grid
 * indexes map onto. Leaving goes through Exit, which plays the close tweens before the caller's
 * scene load runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopMain : MonoBehaviour
{
    /// <summary>
    /// Tab toggles in child order; a toggle's index is used as shopType, except index 2, which maps
    /// to the activity store.
    /// </summary>
    private List<UIToggle> toggleTypes;
    private UIButton btnMain;
    private UIGrid listGrid;
    private UIScrollViewX scrollView;
    /// <summary>
    /// Holding grid for goods being animated out during a refresh; items are moved here so the live
    /// grid can be rebuilt at once.
    /// </summary>
    private UIShortcutGrid removeGrid;
    private UITexture texBackground;
    private GameObject prefabNormal;
    private Transform transNormal;
    private GameObject prefabMystery;
    private Transform transMystery;
    private UIWidget widgetDelay;
    private GameObject prefabActivity;
    private Transform transActivity;
    /// <summary>
    /// Faded in and out as a whole by the IsSalesmaTalking setter.
    /// </summary>
    private GameObject salesmanTalkGo;        // 带有一层mask
    /// <summary>
    /// Target of the ScaleAnim that pops the bubble open and shut.
    /// </summary>
    private GameObject salesmanTalkMain;      // 说话内容
    private UILabel salesmanTalkText;
    private bool isSalesmanTalking = false;

    /// <summary>
    /// Goods ids in the same order as listGrid's children, so a grid index is also an index here;
    /// in the mystery store a sold entry is stored negated.
    /// </summary>
    private List<int> data = new List<int>();
    /// <summary>
    /// Indexed by shopType, so shopType must name a slot that Awake filled with a transform and not
    /// one of the null entries.
    /// </summary>
    private List<Transform> transShops = new List<Transform>();
    /// <summary>
    /// Set once InitEvent has run and cleared in OnDisable, so tab setup and EnterShop happen once
    /// per enable.
    /// </summary>
    private bool mStart;

    /// <summary>
    /// Static, so the chosen store survives scene loads; OnExit puts it back to the mystery store.
    /// </summary>
    public static int shopType = (int)ShopType.Mystery;
    public string strFresh = "59:59";
    public float freshStrength = 0.2f;
    public float freshRemoveStrength = 16.0f;
    public float freshRemoveDelay = 0.01f;
    public float leaveStrength = 0.1f;
    public AudioClip goodsEnter;
    public AudioClip goodsLeave;
    public AudioClip buyGoods;
    /// <summary>
    /// Server hours of the timed mystery refresh; FreshDelay takes the first entry later than now,
    /// so the values must be ascending.
    /// </summary>
    public static float[] GoodsRefreshHour = new float[] { 9.0f, 12.0f, 18.0f, 21.0f };
    /// <summary>
    /// Set by Fresh; the next full goods list then also scrolls the view.
    /// </summary>
    bool waitFresh = false;       // 正在等待通信
    /// <summary>
    /// Set while the old store's fade-out plays during a tab switch, so EnterShop is deferred until
    /// that fade ends.
    /// </summary>
    bool waitSwitch = false;      // 重置当前商品时使用
    /// <summary>
    /// Refresh hour FreshDelay computed on its previous tick; zero until the first tick, so that
    /// tick never triggers a refresh.
    /// </summary>
    float lastGoodsRefreshHour = 0;

    public bool IsSalesmaTalking
    {
        get
        {
            return isSalesmanTalking;
        }
        set
        {
            // The flag is stored even when the bubble object is missing; only the alpha change is
            // skipped.
            isSalesmanTalking = value;
            if (salesmanTalkGo)
            {
                if (isSalesmanTalking)
                {
                    NGUIHelper.SetAlpha(salesmanTalkGo, 1);
                }
                else
                {
                    NGUIHelper.SetAlpha(salesmanTalkGo, 0.0f);
                }
            }
        }
    }

    /// <summary>
    /// Linear search of the current grid; returns the first child whose GoodsId matches, or null.
    /// </summary>
    GoodsBase GetGoodsById(int goodsId)
    {
        GoodsBase goods = null;
        var grid = listGrid;
        foreach (Transform childTrans in grid.GetChildList())
        {
            GoodsBase g = childTrans.GetComponent<GoodsBase>();
            if (g.GoodsId == goodsId)
            {
                goods = g;
                break;
            }
        }
        return goods;
    }

    public GoodsBase GetGoodsByIndex(int index)
    {
        GoodsBase goods = null;

        var grid = listGrid;
        var childList = grid.GetChildList();
        // An index at or past the child count gives null instead of throwing.
        if (index < childList.Count)
        {
            goods = childList[index].GetComponent<GoodsBase>();
        }

        return goods;
    }

    /// <summary>
    /// Runs as a one-shot handler when the close tween finishes; clearing onChange stops
    /// deselection during teardown from calling OnToggleChanged.
    /// </summary>
    void OnExit()
    {
        foreach (var itemType in toggleTypes)
        {
            itemType.onChange.Clear();
        }
        shopType = (int)ShopType.Mystery;

        UIWindowManager Main = FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
        Main.HideMask();
    }
    /// <summary>
    /// Plays the current store's tweens in reverse and runs OnExit and then onFinish when a tween
    /// that targets a UITexture ends. Both delegates are one-shot, so they fire once. The mask
    /// shown here and the disabled buttons block input until the scene changes.
    /// </summary>
    public void Exit(EventDelegate onFinish)
    {
        StopSalesmanTalk();

        NGUITools.PlaySound(goodsLeave);
        UIWindowManager main = FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
        main.ShowMask();

        var onFinish2 = new EventDelegate(OnExit);
        onFinish2.oneShot = true;

        int indexType = shopType;
        Transform tShop = transShops[indexType];
        var popups = tShop.GetComponentsInChildren<UIPlayTween>();
        foreach (var pop in popups)
        {
            pop.Play(false);
            // Only texture-target tweens get the handlers, so the finish callbacks are tied to the
            // background animation.
            if (pop.tweenTarget.GetComponent<UITexture>() != null)
            {
                EventDelegate.Add(pop.onFinished, onFinish2);
                EventDelegate.Add(pop.onFinished, onFinish);
            }
        }
        btnMain.isEnabled = false;
        foreach (var itemType in toggleTypes)
        {
            itemType.GetComponent<UIButton>().isEnabled = false;
        }
    }
    void OnClickOwnIngot(GameObject go)
    {
        LoadRecharge();
    }
    void LoadRecharge()
    {
        // One-shot, so the recharge scene loads once even if several tweens finish.
        var onFinished = new EventDelegate(OnLoadRecharge);
        onFinished.oneShot = true;
        Exit(onFinished);
    }
    void OnLoadRecharge()
    {
        UIWindowManager.LoadScene("Recharge");
    }
    void OnClickBtnTopLeft(GameObject go)
    {
        BackToMain();
        StopSalesmanTalk();
    }
    void BackToMain()
    {
        var onFinished = new EventDelegate(OnBackToMain);
        onFinished.oneShot = true;
        Exit(onFinished);
    }
    void OnBackToMain()
    {
        UIWindowManager.LoadScene("Home");
    }

    /// <summary>
    /// Caches children and prefabs and builds transShops in the index order that shopType uses. It
    /// has to run before OnEnable, because OnEnable enables btnMain and the cached toggles.
    /// </summary>
    void Awake()
    {
        btnMain = transform.Find("BtnTopLeft").GetComponent<UIButton>();
        UIEventListener.Get(btnMain.gameObject).onClick = OnClickBtnTopLeft;

        Transform container = transform.Find("Toggle");
        toggleTypes = new List<UIToggle>(container.GetComponentsInChildren<UIToggle>());
        foreach (var itemType in toggleTypes)
        {
            // A shared non-zero group makes the toggles act as radio buttons, so selecting one
            // turns the previous one off.
            itemType.group = 5;
        }
        removeGrid = transform.Find("RemoveGrid").GetComponent<UIShortcutGrid>();

        prefabNormal = Resources.Load<GameObject>("Prefabs/UI/Shop/Goods_Normal");
        transNormal = transform.Find("Normal");

        prefabMystery = Resources.Load<GameObject>("Prefabs/UI/Shop/Goods_Mystery");
        transMystery = transform.Find("Mystery");
        // The paid-refresh button sits in the mystery store panel only.
        UIEventListener.Get(transMystery.Find("DelayPanel/BtnFresh").gameObject).onClick = ListFresh;

        prefabActivity = Resources.Load<GameObject>("Prefabs/UI/Shop/Goods_Activity");
        transActivity = transform.Find("Activity");

        salesmanTalkGo = transform.FindChild("SalesmanBubbleHint").gameObject;
        salesmanTalkMain = salesmanTalkGo.transform.FindChild("MainContainer").gameObject;
        salesmanTalkText = salesmanTalkMain.transform.FindChild("Message").GetComponent<UILabel>(); ;

        transShops.Add(transNormal);
        transShops.Add(transMystery);
        // Empty slots keep the activity store at the index its shopType value points to.
        transShops.Add(null);       // 无限物品炼成
        transShops.Add(null);       // 限定物品炼成
        transShops.Add(null);       // 徽记特设
        transShops.Add(transActivity);

        UpdateRefreshGoodsButton();
        // 活动功能（只在活动活动端做处理）
        Activity activity = ActivityMgr.Instance.GetItemById((int)ActivityProtocal.ActivityID.Particular_event);
        // The activity tab is shown only while that event is running; if the event ends while the
        // screen is open, EnterShop and BuyGoods catch it.
        if (activity != null && activity.IsRunning())
        {
            transform.Find("Toggle").Find("Activity").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Toggle").Find("Activity").gameObject.SetActive(false);
        }
    }

    void Start()
    {
        Transform tNormal = transNormal.transform;

        // Every collider under the currency display opens the recharge flow.
        var ownIngot = tNormal.transform.Find("Own_Ingot").GetComponent<OwnIngot>();
        foreach (var c in ownIngot.GetComponentsInChildren<BoxCollider2D>())
        {
            UIEventListener.Get(c.gameObject).onClick = OnClickOwnIngot;
        }
    }

    void OnEnable()
    {
        btnMain.isEnabled = true;
        foreach (var itemType in toggleTypes)
        {
            itemType.GetComponent<UIButton>().isEnabled = true;
        }

        // 请求成就数据
        if (AchievementMgr.Instance.IsLoaded == false)
        {
            // ListFresh reads achievement data, so it is requested here when it is not loaded yet.
            Server.Send(NetProtocol.Server.loadAche());
        }

        // 加载倒计时刷新
        Invoke("InitEvent", 0.2f);
        InvokeRepeating("FreshDelay", 0, 1);
    }

    void OnDestroy()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }

    /// <summary>
    /// Resetting mStart lets InitEvent set up again on the next enable; CancelInvoke also stops the
    /// salesman timer and the FreshDelay clock.
    /// </summary>
    void OnDisable()
    {
        mStart = false;
        BootcampMgr.Instance.OnSceneLeave();

        CancelInvoke();
        StopAllCoroutines();
    }

    public void InitEvent()
    {
        if (mStart == false)
        {
            // Converts shopType back to a tab index, the reverse of the mapping in
            // OnToggleChanged.
            int type = shopType;
            if (type == (int)ShopType.Activity)
            {
                type = 2;     // 活动商店对应第三个页签
            }

            for (int i = 0; i < toggleTypes.Count; i++)
            {
                // Values are set before the onChange handler is attached, so this initial
                // selection doesn't run OnToggleChanged; EnterShop is called directly below
                // instead.
                toggleTypes[i].value = (type == i);
            }
            var onChangeCb = new EventDelegate(OnToggleChanged);
            foreach (var itemType in toggleTypes)
            {
                EventDelegate.Add(itemType.onChange, onChangeCb);
            }
            EnterShop();

            mStart = true;
        }
    }

    /// <summary>
    /// Asks the server for the active store's goods, opens its panel and clears the old grid. Goods
    /// arrive later through ResetData(int, string). It rebinds the scrollView, texBackground and
    /// listGrid fields, so everything else works on the store named by shopType after this runs.
    /// </summary>
    void EnterShop()
    {
        // 如果是活动页，需要提示有当前活动关闭的可能
        if (shopType == (int)ShopType.Activity)
        {
            Activity activity = ActivityMgr.Instance.GetItemById((int)ActivityProtocal.ActivityID.Particular_event);
            if (activity == null || !activity.IsRunning())
            {
                // Only warns; browsing goes on, and BuyGoods refuses the purchase.
                HintContainer.Create(GameConfig.Prop.GetText(22005));
            }
        }
        Transform tShop = transShops[shopType];
        Server.Send(NetProtocol.Server.getGoods(shopType));

        NGUITools.PlaySound(goodsEnter);

        UIWindowManager Main = FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
        Main.ShowMask();

        var popups = tShop.GetComponentsInChildren<UIPlayTween>();
        foreach (var pop in popups)
        {
            pop.Play(true);
            if (pop.tweenTarget.GetComponent<UITexture>() != null)
            {
                var onFinished = new EventDelegate(OnEnterShop);
                onFinished.oneShot = true;
                EventDelegate.Add(pop.onFinished, onFinished);
            }
        }

        scrollView = tShop.Find("Items/ScrollView").GetComponent<UIScrollViewX>();
        // Scrolling stays off until OnEnterShop runs at the end of the open animation.
        scrollView.enabled = false;
        texBackground = tShop.Find("Background").GetComponent<UITexture>();
        listGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        foreach (var goods in listGrid.GetChildList())
        {
            NGUITools.Destroy(goods.gameObject);
        }

        texBackground.GetComponent<TweenAlpha>().PlayForward();
        // Ends a tab switch that OnToggleChanged started: the tabs are clickable again and later
        // toggle-on events call EnterShop directly.
        if (waitSwitch)
        {
            foreach (var itemType in toggleTypes)
            {
                itemType.collider2D.enabled = true;
            }
            waitSwitch = false;
        }
    }

    /// <summary>
    /// Runs once when the open animation finishes: it starts tutorial steps, unlocks scrolling and
    /// the mask, then starts the salesman timer.
    /// </summary>
    void OnEnterShop()
    {
        BootcampMgr.Instance.OnSceneEnter();
        BootcampStepMgr.Instance.ExecuteAll();

        scrollView.enabled = true;

        UIWindowManager main = FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
        main.HideMask();

        // No salesman talk while the mystery-store intro step is the executed tutorial step, or in
        // the normal store before achievement 7 is finished.
        if (shopType == (int)ShopType.Mystery)      // 神秘商店
        {
            BootcampStep stepExecuted = BootcampStepMgr.Instance.GetExecutedItem();
            if (stepExecuted != null && stepExecuted is BootcampStepIntroShopMystery)
            {
                return;
            }
        }
        else if (shopType == (int)ShopType.Normal && AchievementMgr.Instance.HasFinishedById(7) == false)      // 商店 && 没完成 ID为7成就的步骤（用于双击解释）
        {
            return;
        }

        StopSalesmanTalk();
        // First bubble after 1.5 s, then every 25 s; StopSalesmanTalk clears any earlier timer
        // first, so only one is running.
        InvokeRepeating("UpdateSalesmanTalkInvoke", 1.5f, 25.0f); // 25秒间隔
    }

    public void UpdateSalesmanTalkInvoke()
    {
        OpenSalasmanTalk();
    }

    /// <summary>
    /// Hides the bubble at once through the alpha setter, with no close animation, and cancels both
    /// the repeat timer and the pending auto-close.
    /// </summary>
    public void StopSalesmanTalk()
    {
        IsSalesmaTalking = false;

        if (IsInvoking("UpdateSalesmanTalkInvoke"))
        {
            CancelInvoke("UpdateSalesmanTalkInvoke");
        }

        StopCoroutine("DelayCloseSalesmanTalk");
    }

    /// <summary>
    /// Like StopSalesmanTalk, but closes the bubble through the shrink animation; the alpha drops
    /// when that animation ends.
    /// </summary>
    public void DelayStopSalesmanTalk()
    {
        if (IsInvoking("UpdateSalesmanTalkInvoke"))
        {
            CancelInvoke("UpdateSalesmanTalkInvoke");
        }

        StopCoroutine("DelayCloseSalesmanTalk");
        CloseSalasmanTalk();
    }

    /// <summary>
    ///  展开推销员气泡框
    /// </summary>
    public void OpenSalasmanTalk()
    {
        // The bubble becomes visible before text is chosen; if no text is found, the repeat timer
        // is cancelled but the flag stays set.
        IsSalesmaTalking = true;

        if (WhatTheSalesmanWillTalk() == false)
        {
            CancelInvoke("UpdateSalesmanTalkInvoke");
            return;
        }

        // The ScaleAnim component is added on first use and reused after that, so each field is
        // set again on every open.
        var scale = NGUITools.AddMissingComponent<ScaleAnim>(salesmanTalkMain);
        scale.minScale = 0;
        scale.maxScale = 1.1f;
        scale.destScale = 1.0f;
        scale.time = 0.3f;
        scale.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        scale.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        scale.onAnimFinished = OpenSalasmanTalkFinish;
        scale.Play();
    }
    public void OpenSalasmanTalkFinish()
    {
        // Started by name, so StopCoroutine("DelayCloseSalesmanTalk") in the stop methods can
        // cancel it.
        StartCoroutine("DelayCloseSalesmanTalk");
    }
    public IEnumerator DelayCloseSalesmanTalk()
    {
        // The bubble stays open 20 s and then shrinks; with the 25 s repeat, the next bubble
        // follows about 5 s after it closes.
        yield return new WaitForSeconds(20);
        CloseSalasmanTalk();
    }

    /// <summary>
    ///  收起推销员气泡框
    /// </summary>
    public void CloseSalasmanTalk()
    {
        var scale = NGUITools.AddMissingComponent<ScaleAnim>(salesmanTalkMain);
        scale.minScale = 0;
        scale.maxScale = 1.1f;
        scale.destScale = 0.01f;
        scale.time = 0.3f;
        scale.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        scale.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        scale.onAnimFinished = CloseSalasmanTalkFinish;
        scale.Play();
    }
    public void CloseSalasmanTalkFinish()
    {
        // Ends the chain open, wait, close: the alpha goes to 0 once the shrink has played.
        IsSalesmaTalking = false;
    }

    /// <summary>
    /// Picks one of five text ids for the current store and writes it to the bubble label. It
    /// returns false, and leaves the label as it was, when no text was chosen.
    /// </summary>
    public bool WhatTheSalesmanWillTalk()
    {
        string strTalk = string.Empty;
        // The integer form of Random.Range excludes the upper bound, so growLevel is 0 to 4 and
        // each else branch below is never taken.
        int growLevel = UnityEngine.Random.Range(0, 5);
        if (shopType == (int)ShopType.Normal)       // 普通
        {
            if (growLevel == 0)
            {
                strTalk = GameConfig.Prop.GetText(13001);
            }
            else if (growLevel == 1)
            {
                strTalk = GameConfig.Prop.GetText(13002);
            }
            else if (growLevel == 2)
            {
                strTalk = GameConfig.Prop.GetText(13003);
            }
            else if (growLevel == 3)
            {
                strTalk = GameConfig.Prop.GetText(13004);
            }
            else if (growLevel == 4)
            {
                strTalk = GameConfig.Prop.GetText(13005);
            }
            else
            {
                strTalk = string.Empty;
            }
        }
        else if (shopType == (int)ShopType.Mystery)
        {
            if (growLevel == 0)
            {
                strTalk = GameConfig.Prop.GetText(13006);
            }
            else if (growLevel == 1)
            {
                strTalk = GameConfig.Prop.GetText(13007);
            }
            else if (growLevel == 2)
            {
                strTalk = GameConfig.Prop.GetText(13008);
            }
            else if (growLevel == 3)
            {
                strTalk = GameConfig.Prop.GetText(13009);
            }
            else if (growLevel == 4)
            {
                strTalk = GameConfig.Prop.GetText(13010);
            }
            else
            {
                strTalk = string.Empty;
            }
        }
        else if (shopType == (int)ShopType.Activity)
        {
            if (growLevel == 0)
            {
                strTalk = GameConfig.Prop.GetText(22201);
            }
            else if (growLevel == 1)
            {
                strTalk = GameConfig.Prop.GetText(22202);
            }
            else if (growLevel == 2)
            {
                strTalk = GameConfig.Prop.GetText(22203);
            }
            else if (growLevel == 3)
            {
                strTalk = GameConfig.Prop.GetText(22204);
            }
            else if (growLevel == 4)
            {
                strTalk = GameConfig.Prop.GetText(22205);
            }
            else
            {
                strTalk = string.Empty;
            }
        }

        // True for any store other than the three handled above, and for an empty configured text.
        if (strTalk == string.Empty)
        {
            return false;
        }

        salesmanTalkText.text = strTalk;
        return true;
    }

    /// <summary>
    /// Handles both the toggle turning off and the one turning on. When the off event comes first,
    /// it leaves the store still named by shopType and sets waitSwitch. The following on event then
    /// only records the new shopType, and EnterShop runs when the background fade-out ends.
    /// </summary>
    public void OnToggleChanged()
    {
        UIToggle toggle = UIToggle.current;
        if (toggle.value)
        {
            shopType = toggleTypes.IndexOf(toggle);

            // 页面映射
            if (shopType == 2)
            {
                // Reverse of the mapping in InitEvent.
                shopType = (int)ShopType.Activity;              // 第三个页签对应活动商店
            }

            if (waitSwitch)
            {
                return;
            }
            EnterShop();
        }
        else
        {
            foreach (var itemType in toggleTypes)
            {
                // Tab colliders stay off until EnterShop clears waitSwitch, so a second switch
                // can't start mid-animation.
                itemType.collider2D.enabled = false;
            }
            int indexType = shopType;
            Transform tShop = transShops[indexType];
            var popups = tShop.GetComponentsInChildren<UIPlayTween>();
            foreach (var pop in popups)
            {
                pop.Play(false);
            }
            // Pushes the list as it leaves, with the strength set by leaveStrength.
            scrollView.Scroll(leaveStrength);
            TweenAlpha tween = texBackground.GetComponent<TweenAlpha>();

            var onFinished = new EventDelegate(EnterShop);
            onFinished.oneShot = true;
            // One-shot, so a later PlayForward of the same tween in EnterShop does not call
            // EnterShop again.
            tween.AddOnFinished(onFinished);
            tween.PlayReverse();
            waitSwitch = true;
        }

        // 刷或关闭推销员浮层框
        DelayStopSalesmanTalk();
    }
    /// <summary>
    /// Click handler for the paid mystery refresh. It checks, in order: a tutorial block, the
    /// purchase achievement count, the daily refresh cap, the ingot balance, and the last minute of
    /// the hour. Only then does it show the cost dialog, whose confirm calls Fresh(true).
    /// </summary>
    void ListFresh(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById((int)BootcampCheckPointType.BuyGoodsCheckPoint, true))
        {
            return;
        }

        if (AchievementMgr.Instance.GetItemById((int)AchievementID.BuyGoods).Num == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(13019));
            return;
        }

        int refreshGoods = PlayerData.RefreshBuyGoods;
        // RefreshGoodsXCost is indexed by how many refreshes are already used, so its length is
        // the cap; UpdateRefreshGoodsButton uses the same test.
        if (refreshGoods >= GameConfig.DefineValue.RefreshGoodsXCost.Length)
        {
            HintContainer.Create(GameConfig.Prop.GetText(13027));
            return;
        }

        if (!PlayerData.CheckIngot(GameConfig.DefineValue.RefreshGoodsXCost[refreshGoods]))
        {
            var confirm = ConfirmBox.Instance;
            confirm.SetCommit(LoadRecharge);
            return;
        }

        DateTime nowServerDateTime = GApplication.ServerDateTime;
        // Example at mm:ss 59:10: 3550 seconds into the hour, 50 remain, fewer than 60, so the
        // click is ignored with no message.
        int nowSecondOfHour = nowServerDateTime.Minute * 60 + nowServerDateTime.Second;
        int nextSecondOfHour = 60 * 60 - nowSecondOfHour;
        if (nextSecondOfHour < 60)
        {
            return;
        }

        string expendeText = GameConfig.Prop.GetText(13021, refreshGoods);
        ExpendBox.Create(expendeText, 1, GameConfig.DefineValue.RefreshGoodsXCost[refreshGoods], () => Fresh(true));
    }
    /// <summary>
    /// Runs every second: it writes the next timed-refresh time to the label and calls Fresh(false)
    /// when that time has moved on since the last tick.
    /// </summary>
    void FreshDelay()
    {
        Transform tDelay = transMystery.Find("DelayPanel/Delay");
        if (tDelay == null)
        {
            return;
        }

        // Hour:Min
        DateTime nowServerDateTime = GApplication.ServerDateTime;
        // Hour as a fraction, for example 12:30 gives 12.5, which makes the loop below pick 18.
        float nowHour = nowServerDateTime.Hour + nowServerDateTime.Minute / 60.0f;
        // Used when no entry is later than now, for example 22.0, so the countdown wraps to the
        // first hour of the next day.
        float nextHour = GoodsRefreshHour[0];        // 第二天早上9点开始刷

        foreach (var targetHour in GoodsRefreshHour)
        {
           if (nowHour < targetHour)
           {
               nextHour = targetHour;
               break;
           }
        }

        // For whole-hour entries the minute argument is 0, for example 18.0 gives 18 and 1080 % 60
        // = 0.
        string strTime = GameConfig.Prop.GetText(13018, (int)nextHour, (int)(Math.Ceiling(nextHour * 60) % 60));
        tDelay.GetComponent<UILabel>().text = strTime;

        // nextHour changes once the clock passes a refresh hour, for example 18 becomes 21 at
        // 18:00, and that triggers a refresh.
        if (lastGoodsRefreshHour > 0 && nextHour != lastGoodsRefreshHour)
        {
            Fresh(false);
        }
        lastGoodsRefreshHour = nextHour;
    }
    /// <summary>
    /// Moves every current item into removeGrid and animates it out, then asks the server for
    /// either a paid reroll (force) or the current list. The reply reaches ResetData(int, string),
    /// which rebuilds listGrid; waitFresh makes that reply also scroll the view.
    /// </summary>
    void Fresh(bool force)
    {
        // 移除child的邦定事件
        foreach (var child in listGrid.GetChildList())
        {
            var sp = child.GetComponent<SpringPosition>();
            if (sp != null)
            {
                // The spring is turned off so RemoveGoods, which skips items with a running
                // spring, picks this item up; the colliders are turned off so it can't be clicked
                // while leaving.
                sp.enabled = false;
            }
            foreach (var collider2D in child.GetComponentsInChildren<BoxCollider2D>())
            {
                collider2D.enabled = false;
            }

            child.parent = removeGrid.transform;
            NGUITools.MarkParentAsChanged(child.gameObject);
        }

        StartCoroutine(RemoveGoods());
        Loading.Begin();
        waitFresh = true;
        if (force)
        {
            Server.Send(NetProtocol.Server.refreshGoods());
        }
        else
        {
            Server.Send(NetProtocol.Server.getGoods(shopType));
        }
    }
    /// <summary>
    /// Server reply to a purchase: it ignores other stores, ends the loading indicator (even if the
    /// id is not listed), and hands the item to the result display. In the mystery store the entry
    /// is negated, so BuyGoods' confirm check finds it gone and ShowDetail uses Mathf.Abs.
    /// </summary>
    public void ResetData(int type, int goodsId)
    {
        if (type != shopType)
        {
            return;
        }
        Loading.End();

        int i = data.IndexOf(goodsId);
        if (i < 0)
        {
            return;
        }

        GoodsBase goods = GetGoodsById(goodsId);
        if (goods != null)
        {
            if (type == (int)ShopType.Mystery)
            {
                data[i] = -goodsId;     // now set to selled
                if (goods != null)      // refresh the ui
                {
                    goods.UpdateView(-goodsId);
                }
            }
            var sscontainer = ShopResultContainer.Instance;
            sscontainer.SetGoods(goods.gameObject, goodsId, shopType);
        }
    }

    /// <summary>
    /// Server reply with the full list, a JSON int array such as [3,7,12]; it replaces data in
    /// order and rebuilds the grid to match.
    /// </summary>
    public void ResetData(int type, string jsonGoods)
    {
        if (type != shopType)
        {
            return;
        }

        var goods = LitJson.JsonMapper.ToObject<int[]>(jsonGoods);
        data.Clear();
        foreach (var goodsId in goods)
        {
            data.Add(goodsId);
        }

        UpdateView();

        if (waitFresh)      // 刷新，滚动
        {
            scrollView.Scroll(freshStrength);
            waitFresh = false;
        }
    }

    /// <summary>
    /// Runs when a removal spring finishes. It destroys the first child of removeGrid rather than
    /// the one that finished, but one item goes per finished spring, so the counts balance.
    /// </summary>
    void DestroyGoods()
    {
        var gridRemove = removeGrid.GetChildList();
        if (gridRemove.Count == 0)
        {
            return;
        }

        NGUITools.Destroy(gridRemove[0].gameObject);
    }
    /// <summary>
    /// Starts one spring toward the local origin per item, spaced by freshRemoveDelay, and plays
    /// the enter sound for each.
    /// </summary>
    IEnumerator RemoveGoods()
    {
        foreach (var child in removeGrid.GetChildList())
        {
            var sp = child.GetComponent<SpringPosition>();
            // Items already springing from an earlier refresh are left to finish their own
            // animation.
            if (sp != null && sp.enabled)
            {
                continue;
            }

            sp = SpringPosition.Begin(child.gameObject, Vector3.zero, freshRemoveStrength);
            sp.onFinished = DestroyGoods;
            NGUITools.PlaySound(goodsEnter);
            yield return new WaitForSeconds(freshRemoveDelay);
        }
    }
    /// <summary>
    /// Makes the grid match data. It reuses existing children by index, adds new ones from the
    /// active store's prefab, and destroys any extra children from the end.
    /// </summary>
    void UpdateView()
    {
        GameObject prefab = prefabNormal;
        if (shopType == (int)ShopType.Mystery)
        {
            prefab = prefabMystery;
        }
        else if (shopType == (int)ShopType.Activity)
        {
            prefab = prefabActivity;
        }


        var grid = listGrid;
        int childCount = grid.transform.childCount;
        for (int i = 0; i < data.Count; i++)
        {
            Transform target = grid.GetChild(i);
            // A null child means the index is past the current children, so a new item is created.
            if (target == null)
            {
                GameObject add = NGUITools.AddChild(grid.gameObject, prefab);
                target = add.transform;
            }
            GoodsBase script = target.GetComponent<GoodsBase>();
            script.UpdateView(data[i]);

            // add some handle...
            BoxCollider2D[] colliders = target.GetComponentsInChildren<BoxCollider2D>();
            foreach (var collider in colliders)
            {
                // Added only if missing, so drags that start on an item still scroll the list.
                NGUITools.AddMissingComponent<UIDragScrollViewX>(collider.gameObject);
            }
        }

        // update extra
        for (int i = childCount; i > data.Count; i--)
        {
            NGUITools.Destroy(grid.GetChild(i - 1).gameObject);
        }

        grid.repositionNow = true;
    }

    /// <summary>
    /// The item's grid index selects its id in data. Only item entries with a positive id show a
    /// tooltip; itemIdx past the goods array is ignored.
    /// </summary>
    public void ShowDetail(GoodsNormal goodsNormal, int itemIdx)
    {
        int index = listGrid.GetIndex(goodsNormal.transform);
        if (data == null || index < 0 || index >= data.Count)
        {
            return;
        }
        int idx = data[index];

        GameConfig.GoodsData g = GameConfig.Prop.propGoods.Get(idx);
        if (g == null) { return; }
        if (itemIdx >= g.Goods.Length) { return; }
        var goods = g.Goods[itemIdx];
        if (goods.Id > 0)
        {
            GameConfig.ItemData i = GameConfig.Prop.propItem.Get(goods.Id);
            UIWidget w = goodsNormal.GetItemWidget(itemIdx);
            Tips.Create(w, i.Comments, i.Name);
        }
    }
    /// <summary>
    /// Checks the goods config, the activity state and the ingot balance, then shows an ingot cost
    /// dialog; only its confirm sends the purchase to the server.
    /// </summary>
    public void BuyGoods(GoodsNormal goodsNormal)
    {
        int index = listGrid.GetIndex(goodsNormal.transform);
        if (data == null || index < 0 || index >= data.Count)
        {
            return;
        }
        int goodsId = data[index];

        GameConfig.GoodsData g = GameConfig.Prop.propGoods.Get(goodsId);
        if (g == null) { return; }
        // 如果是活动页，活动已关闭时不能购买
        if (shopType == (int)ShopType.Activity)
        {
            Activity activity = ActivityMgr.Instance.GetItemById((int)ActivityProtocal.ActivityID.Particular_event);
            if (activity == null || !activity.IsRunning())
            {
                HintContainer.Create(GameConfig.Prop.GetText(22005));
                return;
            }
        }
        NGUITools.PlaySound(buyGoods);
        if (!PlayerData.CheckIngot(g.Ingot))
        {
            var confirm = ConfirmBox.Instance;
            confirm.SetCommit(LoadRecharge);
            return;
        }

        bool allValid = true;

        var prop = GameConfig.Prop.propItem;
        // Holds count and name pairs, for example two valid items give [n1, name1, n2, name2];
        // text 10204 is used only when every entry has a positive id, otherwise 10203.
        ArrayList parameters = new ArrayList();
        foreach (var goods in g.Goods)
        {
            int itemId = goods.Id;
            int itemNum = goods.Num;
            if (itemId > 0)
            {
                GameConfig.ItemData item = prop.Get(itemId);
                parameters.Add(itemNum);
                parameters.Add(item.ColoredName);
            }
            else
            {
                allValid = false;
            }
        }

        int txtId = 10203;
        if (allValid)
        {
            txtId = 10204;
        }


        string expendeText = GameConfig.Prop.GetText(txtId, parameters.ToArray());
        ExpendBox.Create(expendeText, (int)IngotType.OBJ_INGOT, g.Ingot,
            () => Server.Send(NetProtocol.Server.buyGoods(shopType, goodsId)));
    }
    /// <summary>
    /// Mathf.Abs keeps details available for entries marked sold by ResetData. Items show a tooltip
    /// and cards open the card display, whose close handler is OnCardDisplayPopdown.
    /// </summary>
    public void ShowDetail(GoodsMystery goodsMystery)
    {
        int index = listGrid.GetIndex(goodsMystery.transform);
        if (data == null || index < 0 || index >= data.Count)
        {
            return;
        }

        int goodsId = Mathf.Abs(data[index]);

        GameConfig.GoodsDataX g = GameConfig.Prop.propGoodsX.Get(goodsId);
        if (g == null) { return; }

        if (g.Item.Id > 0)
        {
            GameConfig.ItemData i = GameConfig.Prop.propItem.Get(g.Item.Id);
            UIWidget w = goodsMystery.GetItemWidget();
            Tips.Create(w, i.Comments, i.Name);
        }
        else if (g.Card.Id > 0)
        {
            var cardDisplay = CardDisplay.Instance;
            cardDisplay.EnableBackgroundClose(true);
            cardDisplay.InitData(g.Card.Id);
            PopupScale popup = cardDisplay.transform.Find("MainContainer").GetComponent<PopupScale>();
            popup.enabled = true;
            popup.onPopdown = OnCardDisplayPopdown;
        }
    }

    public void OnCardDisplayPopdown()
    {
        // Same achievement-7 gate that OnEnterShop applies before starting the salesman timer.
        if (shopType == (int)ShopType.Normal && AchievementMgr.Instance.HasFinishedById(7) == false)      // 商店 && 没完成 ID为7的成就
        {
            return;
        }
        InvokeRepeating("SalesmanTalk", 1.5f, 25.0f); // 25秒间隔
    }

    /// <summary>
    /// Prices in coins first and switches to ingots only if coins fall short and an ingot price
    /// exists. For example, with 500 coins against an 800-coin, 20-ingot entry it asks for 20
    /// ingots with text 13016. Items and cards use different dialogs with the same confirm checks.
    /// </summary>
    public void BuyGoods(GoodsMystery goodsMystery)
    {
        int index = listGrid.GetIndex(goodsMystery.transform);
        if (data == null || index < 0 || index >= data.Count)
        {
            return;
        }
        int goodsId = data[index];

        GameConfig.GoodsDataX goodsData = GameConfig.Prop.propGoodsX.Get(goodsId);
        if (goodsData == null) { return; }

        NGUITools.PlaySound(buyGoods);
        int costType = 0;
        int needTotal = goodsData.Coin;
        int id = 10205;
        if (PlayerData.Coin < needTotal)
        {
            if (goodsData.Ingot > 0)
            {
                costType = 1;
                needTotal = goodsData.Ingot;
                id = 13016;
            }
            else
            {
                HintContainer.Create(GameConfig.Prop.GetText(10008));
                return;
            }
        }

        var pItem = GameConfig.Prop.propItem;
        var pCard = GameConfig.Prop.propCard;

        ArrayList parameters = new ArrayList();
        if (goodsData.Item.Id > 0)
        {
            GameConfig.ItemData item = pItem.Get(goodsData.Item.Id);
            parameters.Add(goodsData.Item.Num);
            parameters.Add(item.ColoredName);

            string expendeText = GameConfig.Prop.GetText(id, parameters.ToArray());
            ExpendBox.Create(expendeText, costType, needTotal, delegate
                {
                    // Checked again when the dialog is confirmed, because a purchase reply may
                    // have marked this id sold since the dialog opened.
                    if (data.IndexOf(goodsId) < 0)
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(13020));
                        return;
                    }

                    // The ingot balance is also checked again at confirm time, since it may have
                    // changed while the dialog was open.
                    if (costType == (int)IngotType.OBJ_INGOT && !PlayerData.CheckIngot(goodsData.Ingot))
                    {
                        var confirm = ConfirmBox.Instance;
                        confirm.SetCommit(LoadRecharge);
                        return;
                    }
                    Server.Send(NetProtocol.Server.buyGoods(shopType, goodsId));
                });
        }
        else if (goodsData.Card.Id > 0)
        {
            GameConfig.CardData card = pCard.Get(goodsData.Card.Id);
            parameters.Add(goodsData.Card.Num);
            parameters.Add(card.ColoredName);

            string expendeText = GameConfig.Prop.GetText(id, parameters.ToArray());
            ExpendCardBox cardBox = ExpendCardBox.Create(expendeText, costType, needTotal, delegate
                {
                    if (data.IndexOf(goodsId) < 0)
                    {
                        HintContainer.Create(GameConfig.Prop.GetText(13020));
                        return;
                    }

                    if (costType == (int)IngotType.OBJ_INGOT && !PlayerData.CheckIngot(goodsData.Ingot))
                    {
                        var confirm = ConfirmBox.Instance;
                        confirm.SetCommit(LoadRecharge);
                        return;
                    }
                    Server.Send(NetProtocol.Server.buyGoods(shopType, goodsId));
                });
            // Called after Create so the dialog shows the card.
            cardBox.InitData(goodsData.Card.Id);
        }
    }

    public void UpdateRefreshGoodsButton()
    {
        var button = transform.Find("Mystery/DelayPanel/BtnFresh").GetComponent<UIButton>();

        // Same cap test as ListFresh; call this after RefreshBuyGoods changes to keep the button
        // state current.
        if (PlayerData.RefreshBuyGoods >= GameConfig.DefineValue.RefreshGoodsXCost.Length)
        {
            button.isEnabled = false;
        }
        else
        {
            button.isEnabled = true;
        }
    }

    /// <summary>
    /// Same as the normal-store detail, but reads goods from propGoodsNew.
    /// </summary>
    public void ShowDetail(GoodsActivity goodsActivity, int itemIdx)
    {
        int index = listGrid.GetIndex(goodsActivity.transform);
        if (data == null || index < 0 || index >= data.Count)
        {
            return;
        }
        int idx = data[index];

        GameConfig.GoodsData g = GameConfig.Prop.propGoodsNew.Get(idx);
        if (g == null) { return; }
        if (itemIdx >= g.Goods.Length) { return; }
        var goods = g.Goods[itemIdx];
        if (goods.Id > 0)
        {
            GameConfig.ItemData i = GameConfig.Prop.propItem.Get(goods.Id);
            UIWidget w = goodsActivity.GetItemWidget(itemIdx);
            Tips.Create(w, i.Comments, i.Name);
        }
    }
    /// <summary>
    /// Same flow as the normal-store purchase, using propGoodsNew and without the activity-running
    /// check.
    /// </summary>
    public void BuyGoods(GoodsActivity goodsActivity)
    {
        int index = listGrid.GetIndex(goodsActivity.transform);
        if (data == null || index < 0 || index >= data.Count)
        {
            return;
        }
        int goodsId = data[index];

        GameConfig.GoodsData g = GameConfig.Prop.propGoodsNew.Get(goodsId);
        if (g == null) { return; }
        NGUITools.PlaySound(buyGoods);
        if (!PlayerData.CheckIngot(g.Ingot))
        {
            var confirm = ConfirmBox.Instance;
            confirm.SetCommit(LoadRecharge);
            return;
        }

        bool allValid = true;

        var prop = GameConfig.Prop.propItem;
        ArrayList parameters = new ArrayList();
        foreach (var goods in g.Goods)
        {
            int itemId = goods.Id;
            int itemNum = goods.Num;
            if (itemId > 0)
            {
                GameConfig.ItemData item = prop.Get(itemId);
                parameters.Add(itemNum);
                parameters.Add(item.ColoredName);
            }
            else
            {
                allValid = false;
            }
        }

        int txtId = 10203;
        if (allValid)
        {
            txtId = 10204;
        }


        string expendeText = GameConfig.Prop.GetText(txtId, parameters.ToArray());
        ExpendBox.Create(expendeText, (int)IngotType.OBJ_INGOT, g.Ingot,
            () => Server.Send(NetProtocol.Server.buyGoods(shopType, goodsId)));
    }
}
