/*
 * Runs the recharge shop screen. On enable it requests shop type 2's goods, plays entry tweens and
 * clears the list; ResetData with a goods list then stores the ids and rebuilds the cards through
 * UpdateView, and ResetData with one goods id hands that card to ShopResultContainer. Cards call
 * ShowDetail and BuyGoods, which map the card's grid position back into data. A salesman speech
 * bubble is driven by InvokeRepeating, a delayed-close coroutine and ScaleAnim callbacks, with
 * IsSalesmaTalking following its visibility. Exit reverses the tweens and runs the caller's
 * callback when the background tween ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GearCore;
using Norvanex;
using BootCamp;

public class RechargeMain : MonoBehaviour
{
    /// <summary>
    /// ResetData ignores any call whose type differs from this value, which is also the type
    /// requested on enable.
    /// </summary>
    private const int shopType = 2;

    private UIGrid listGrid;
    private UIScrollViewX scrollView;

    private UITexture texBackground;

    private GameObject prefabRecharge;

    /// <summary>
    /// Goods ids in display order; index i matches grid child i, which ShowDetail and BuyGoods rely
    /// on.
    /// </summary>
    private List<int> data = new List<int>();

    public AudioClip goodsEnter;
    public AudioClip goodsLeave;
    public AudioClip buyGoods;

    public float leaveStrength = 0.1f;

    // We use 2 layer's gameobject to control salesman's talk4 alpha & position & scale.
    private GameObject salesmanTalkGo;
    private GameObject salesmanTalkMain;

    private UILabel salesmanTalkText;
    private bool isSalesmanTalking;
    public bool IsSalesmaTalking
    {
        get
        {
            return isSalesmanTalking;
        }
        set
        {
            isSalesmanTalking = value;
            // The setter only fades the bubble's alpha; it does not stop animations, timers or
            // coroutines.
            if (this.salesmanTalkGo)
            {
                if (isSalesmanTalking)
                    NGUIHelper.SetAlpha(this.salesmanTalkGo, 1.0f);
                else
                    NGUIHelper.SetAlpha(this.salesmanTalkGo, 0f);
            }
        }
    }
    private GoodsBase GetGoodsById(int goodsId)
    {
        GoodsBase goods = null;
        // Linear scan returning the first child whose GoodsId matches, or null; every grid child
        // is expected to carry a GoodsBase.
        foreach (Transform t in listGrid.GetChildList())
        {
            GoodsBase g = t.GetComponent<GoodsBase>();
            if (g.GoodsId == goodsId)
            {
                goods = g;
                break;
            }
        }
        return goods;
    }

    private void OnExit()
    {
        UIWindowManager UIManager = FindObjectOfType<UIWindowManager>();
        UIManager.HideMask();
    }

    public void Exit(EventDelegate onFinish)
    {
        NGUITools.PlaySound(goodsLeave);
        UIWindowManager UIManager = FindObjectOfType<UIWindowManager>();
        // The mask stays up until OnExit hides it when a tween on a UITexture target finishes.
        UIManager.ShowMask();

        EventDelegate del = new EventDelegate(OnExit);
        del.oneShot = true;
        foreach (UIPlayTween t in GetComponentsInChildren<UIPlayTween>())
        {
            t.Play(false);
            // Only tweens whose target has a UITexture get the callbacks, so the mask hides and
            // onFinish runs when that background tween ends.
            if (t.tweenTarget.GetComponent<UITexture>() != null)
            {
                EventDelegate.Add(t.onFinished, del);
                EventDelegate.Add(t.onFinished, onFinish);
            }
        }

        StopSalesmanTalk();
    }

    private void OnClickBtnTopLeft(GameObject go)
    {
        EventDelegate del = new EventDelegate(BackToMain);
        del.oneShot = true;
        Exit(del);
    }

    private void BackToMain()
    {
        UIWindowManager.LoadScene("Home", null);
    }

    // Use this for initialization
    void Awake()
    {
        UIEventListener.Get(this.transform.Find("BtnTopLeft").gameObject).onClick = OnClickBtnTopLeft;

        this.scrollView = transform.Find("Items/ScrollView").GetComponent<UIScrollViewX>();
        this.listGrid = scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        this.texBackground = transform.Find("Background").GetComponent<UITexture>();

        this.prefabRecharge = Resources.Load<GameObject>("Prefabs/UI/Shop/Goods_Recharge");

        this.salesmanTalkGo = transform.FindChild("SalesmanBubbleHint").gameObject;
        this.salesmanTalkMain = salesmanTalkGo.transform.FindChild("MainContainer").gameObject;
        this.salesmanTalkText = salesmanTalkMain.transform.FindChild("Message").GetComponent<UILabel>();
    }

    void OnEnable()
    {
        // The goods list comes back later through ResetData; achievements are requested when not
        // yet loaded, since the cards and OnEnterRecharge read achievement entries.
        Server.Send(NetProtocol.Server.getGoods(shopType));
        if (!AchievementMgr.Instance.IsLoaded)
            Server.Send(NetProtocol.Server.loadAche());

        NGUITools.PlaySound(goodsEnter);
        foreach (UIPlayTween t in GetComponentsInChildren<UIPlayTween>())
        {
            t.Play(true);
            if (t.tweenTarget.GetComponent<UITexture>() != null)
            {
                EventDelegate del = new EventDelegate(OnEnterRecharge);
                del.oneShot = true;
                EventDelegate.Add(t.onFinished, del);
            }
        }

        foreach (Transform tf in this.listGrid.GetChildList())
        {
            // remove childs immediately
            NGUITools.Destroy(tf.gameObject);
        }

        // Scrolling stays off until OnEnterRecharge runs at the end of the entry tween.
        this.scrollView.enabled = false;
        this.texBackground.GetComponent<TweenAlpha>().PlayForward();

        // Any active enter-recharge tutorial step is finished as soon as the screen opens.
        foreach (BootcampStep step in BootcampStepMgr.Instance.Data)
        {
            if (!step.IsActive)
                continue;
            if (step is BootcampStepEnterRecharge)
            {
                step.Finish();
            }
        }
    }

    void OnDestroy()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }
    void OnDisable()
    {
        BootcampMgr.Instance.OnSceneLeave();
    }

    private void OnEnterRecharge()
    {
        BootcampMgr.Instance.OnSceneEnter();
        BootcampStepMgr.Instance.ExecuteAll();
        this.scrollView.enabled = true;

        // While achievement 1100's Num is 0 the bubble opens once with text 13123 and stays, with
        // no timer; otherwise the random talk cycle starts after 1.5 s and repeats every 25 s.
        if (AchievementMgr.Instance.GetItemById(1100).Num == 0)
        {
            OpenSalasmanTalk();
            return;
        }
        StopSalesmanTalk();
        InvokeRepeating("UpdateSalesmanTalkInvoke", 1.5f, 25f);
    }

    public void UpdateSalesmanTalkInvoke()
    {
        // Passing a finish callback makes OpenSalasmanTalk pick a random line and, after the
        // pop-up animation, start the 20 s delayed close.
        OpenSalasmanTalk(OpenSalasmanTalkFinish);
    }

    public void StopSalesmanTalk()
    {
        IsSalesmaTalking = false;
        if (IsInvoking("UpdateSalesmanTalkInvoke"))
            CancelInvoke("UpdateSalesmanTalkInvoke");

        // StopCoroutine with a string stops only coroutines started by the same name string, which
        // is how OpenSalasmanTalkFinish starts this one.
        StopCoroutine("DelayCloseSalesmanTalk");
    }

    /// <summary>
    /// Unlike StopSalesmanTalk, this leaves the bubble visible and plays the shrink animation;
    /// IsSalesmaTalking turns false only when that animation ends.
    /// </summary>
    public void DelayStopSalesmanTalk()
    {
        if (IsInvoking("UpdateSalesmanTalkInvoke"))
            CancelInvoke("UpdateSalesmanTalkInvoke");

        StopCoroutine("DelayCloseSalesmanTalk");
        CloseSalasmanTalk();
    }

    public void OpenSalasmanTalk(ScaleAnim.OnAnimFinished onFinish = null)
    {
        IsSalesmaTalking = true;

        if (onFinish == null)
            salesmanTalkText.text = GameConfig.Prop.GetText(13123);
        else
        {
            // The false return happens only for an empty chosen text; then the repeating timer is
            // cancelled and nothing animates.
            if (!WhatTheSalesmanWillTalk())
            {
                CancelInvoke("UpdateSalesmanTalkInvoke");
                return;
            }
        }

        // Scale
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(salesmanTalkMain);
        anim.minScale = 0f;
        anim.maxScale = 1.1f;
        anim.destScale = 1f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;

        anim.onAnimFinished = onFinish;
        anim.Play();
    }

    public void OpenSalasmanTalkFinish()
    {
        // delay close
        StartCoroutine("DelayCloseSalesmanTalk");
    }

    public IEnumerator DelayCloseSalesmanTalk()
    {
        // One cycle: the bubble pops open in 0.3 s, closes 20 s after that, and the next open
        // comes 25 s after the previous one.
        yield return new WaitForSeconds(20f);
        CloseSalasmanTalk();
    }

    public void CloseSalasmanTalk()
    {
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(salesmanTalkMain);
        anim.minScale = 0f;
        anim.maxScale = 1.1f;
        anim.destScale = 0.01f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        anim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        anim.onAnimFinished = CloseSalasmanTalkFinish;
        anim.Play();
    }

    public void CloseSalasmanTalkFinish()
    {
        IsSalesmaTalking = false;
    }

    public bool WhatTheSalesmanWillTalk()
    {
        string talkStr = string.Empty;
        // The integer Random.Range excludes its maximum, so talkNum is 0..4 and one of the texts
        // 13011 to 13015 is always chosen.
        int talkNum = UnityEngine.Random.Range(0, 5);
        if (talkNum == 0)
            talkStr = GameConfig.Prop.GetText(13011);
        else if (talkNum == 1)
            talkStr = GameConfig.Prop.GetText(13012);
        else if (talkNum == 2)
            talkStr = GameConfig.Prop.GetText(13013);
        else if (talkNum == 3)
            talkStr = GameConfig.Prop.GetText(13014);
        else if (talkNum == 4)
            talkStr = GameConfig.Prop.GetText(13015);
        else
            talkStr = string.Empty;

        if (talkStr == string.Empty)
            return false;

        this.salesmanTalkText.text = talkStr;
        return true;
    }

    // Reopen Salesman Talk 
    public void ReplaceSalesManTalk()
    {
        // Shrinks the current bubble and restarts the cycle, so the next line appears 1.5 s later.
        DelayStopSalesmanTalk();
        InvokeRepeating("UpdateSalesmanTalkInvoke", 1.5f, 25f);
    }

    public void ResetData(int type, GameConfig.RechargeData[] list)
    {
        if (type != shopType)
        {
            return;
        }
        // Ids keep the incoming list's order; StoreManager is asked for product data before the
        // cards are rebuilt.
        data.Clear();
        foreach (GameConfig.RechargeData info in list)
        {
            data.Add(info.Id);
        }

        StoreManager.RequestProductData();
        UpdateView();
    }

    public void ResetData(int type, int goodsId)
    {
        if (type != shopType)
        {
            return;
        }

        // Loading.End runs for every result of this shop type, even when the id is not in data.
        Loading.End();
        int goodsIdx = data.IndexOf(goodsId);
        if (goodsIdx < 0)
        {
            return;
        }

        GoodsBase goods = GetGoodsById(goodsId);
        if (goods != null)
        {
            ShopResultContainer container = ShopResultContainer.Instance;
            container.SetGoods(goods.gameObject, goodsId, shopType);
        }
    }

    public void UpdateView()
    {
        // Existing children are reused by index and missing ones are instantiated from the prefab;
        // surplus children are destroyed from the end, e.g. 5 children and 3 ids reuse 0 to 2 and
        // destroy 4 then 3.
        int listChilds = listGrid.transform.childCount;
        for (int i = 0; i < data.Count; i++)
        {
            Transform tf;
            if (i < listChilds)
            {
                tf = listGrid.transform.GetChild(i);
            }
            else
            {
                tf = NGUITools.AddChild(listGrid.gameObject, prefabRecharge).transform;
            }

            GoodsBase goods = tf.GetComponent<GoodsBase>();
            goods.UpdateView(data[i]);

            BoxCollider2D[] bcs = tf.GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D b in bcs)
            {
                b.gameObject.AddComponent<UIDragScrollViewX>();
            }
        }
        for (int i = listChilds; i > data.Count; i--)
        {
            NGUITools.Destroy(listGrid.transform.GetChild(i - 1).gameObject);
        }
        listGrid.repositionNow = true;
    }

    public void ShowDetail(GoodsRecharge goodsRecharge, int itemIdx)
    {
        int idx = listGrid.GetIndex(goodsRecharge.transform);
        if (this.data == null || idx < 0 || idx >= this.data.Count)
        {
            return;
        }

        int goodsId = data[idx];
        GameConfig.RechargeData rechargeData = GameConfig.Prop.propRecharge.Get(goodsId);

        if (rechargeData == null)
        {
            return;
        }
        if (itemIdx >= rechargeData.Goods.Length)
        {
            return;
        }

        GameConfig.RechargeDataGoods goods = rechargeData.Goods[itemIdx];
        // Only slots with an ItemID get a tip; money and month-card slots return here.
        if (goods.ItemID <= 0)
        {
            return;
        }
        GameConfig.ItemData item = GameConfig.Prop.propItem.Get(goods.ItemID);

        // The tip is anchored to the slot's ExtendBag widget.
        UIWidget obj = goodsRecharge.GetItemWidget(itemIdx);
        Tips.Create(obj, item.Comments, item.Name);
    }

    public void BuyGoods(GoodsRecharge goodsRecharge)
    {
        int idx = listGrid.GetIndex(goodsRecharge.transform);
        if (this.data == null || idx < 0 || idx >= this.data.Count)
        {
            return;
        }
        int goodsId = data[idx];
        GameConfig.RechargeData rechargeData = GameConfig.Prop.propRecharge.Get(goodsId);

        if (rechargeData == null)
        {
            return;
        }

        // The purchase itself goes to StoreManager with the config entry, and the buy sound plays
        // once that call returns.
        StoreManager.PurchaseProduct(rechargeData);
        NGUITools.PlaySound(buyGoods);
    }
}
