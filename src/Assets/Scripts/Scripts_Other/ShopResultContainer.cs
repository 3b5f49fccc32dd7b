/*
 * Plays the reward animation after a purchase. It spawns a copy of the bought goods where the
 * original sat, and flies each contained item to the bag button, the card-set button or the ingot
 * and coin counters. After a recharge it also awards VIP points. Callers get a fresh container
 * from Instance and must call SetGoods before Unity runs Start, because the Play coroutine reads
 * mGoodsObj and mType. The mFinished flag keeps Hide from removing the overlay until the sequence
 * ends. The two buttons it reveals then lead to the Bag or CardSet scene.
 */
using System.Collections.Generic;
using UnityEngine;
using GalaxyUtility;

public class ShopResultContainer : MonoBehaviour
{
    // SetGoods types besides the shop types: 4 a made card (Profitter).
    public enum ResultType { MakeCard = 4 }

    /// <summary>
    /// Each pair of clips (explode, gain) is passed to UIFlyTo.Begin for ingot, coin and VIP-score
    /// rewards respectively.
    /// </summary>
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioScoreExplode;
    public AudioClip audioScoreGain;

	/// <summary>
	/// Stays false while the sequence runs; Hide returns early until a finishing path sets it true.
	/// </summary>
	bool mFinished = false;
    /// <summary>
    /// Set by SetGoods when the achievement for that shop type has a count of zero. For recharge it
    /// doubles the VIP points; for other types it triggers the bootcamp steps and a getGoods
    /// message at the end.
    /// </summary>
    bool firstBuyGoods = false;
    int mGoodsId;
    /// <summary>
    /// Shop type from SetGoods, matching its prefab paths: 0 normal, 1 mystery, 2 recharge, 4 make
    /// card, 5 activity.
    /// </summary>
    int mType;
    GameObject mGoodsObj;

    UIButton btnCardSet;
    UIButton btnBag;
    OwnIngot ownIngot;
    OwnCoin ownCoin;
    
    /// <summary>
    /// Seconds between item animations, and the delay before the counters refresh to real values;
    /// after the VIP score the pause is doubled.
    /// </summary>
    public float rewardInterval = 0.8f;


    /// <summary>
    /// Every get creates a new container. An existing one is destroyed first only if its sequence
    /// has finished, because Hide returns early otherwise.
    /// </summary>
    public static ShopResultContainer Instance 
    {
        get
        {
            ShopResultContainer container = FindObjectOfType<ShopResultContainer>();
            if(container != null)
                container.Hide();

            container = Create();
            return container;
        }
    }

    static ShopResultContainer Create()
    {
        // Parents the prefab under the topmost NGUI root so the overlay draws above the current
        // screen.
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject resource = Resources.Load<GameObject>("Prefabs/UI/Shop/Shop_Result_Container");
        GameObject goContainer = NGUITools.AddChild(topRoot.gameObject, resource);
        goContainer.transform.localScale = Vector3.one;
        return goContainer.GetComponent<ShopResultContainer>(); 
    }

	public void Hide()
	{
		if(!mFinished)
			return;

        // After the overlay goes, every OwnCoin and OwnIngot in the scene is marked dirty so
        // displayed balances refresh.
        NGUITools.Destroy(this.gameObject);

        // set dirty
        OwnCoin[] ownCoins = FindObjectsOfType<OwnCoin>();
        foreach(var v in ownCoins)
            v.SetDirty();

        OwnIngot[] ownIngots = FindObjectsOfType<OwnIngot>();
        foreach(var v in ownIngots)
            v.SetDirty();
	}

    public void OnClickBackGround()
    {
        // Zero count on achievement 1100 means no first recharge yet; the salesman line is
        // replaced only for recharge results after that.
        bool monthFirst = AchievementMgr.Instance.GetItemById(1100).Num == 0;

        if(!monthFirst && mType == 2)
        {
            var recharge = FindObjectOfType<RechargeMain>();
            if(recharge)
                recharge.ReplaceSalesManTalk();
        }
    }

    /// <summary>
    /// Reads true once the click handler has disabled the button, which happens only when the
    /// bootcamp check does not block it.
    /// </summary>
    public bool BtnBagClicked
    {
        get {return !btnBag.isEnabled;}
    }

    public bool BtnCardSetClicked
    {
        get {return !btnCardSet.isEnabled;}
    }

	// UNITY
    void Awake()
    {
        // Both buttons start hidden; Play activates one only when an item of that kind flies to
        // it.
        btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
        btnCardSet.gameObject.SetActive(false);

        btnBag = transform.FindChild("ButtonBag").GetComponent<UIButton>();
        btnBag.gameObject.SetActive(false);

        ownIngot = transform.Find("Own_Ingot").GetComponent<OwnIngot>();
        // Counters start invisible and are faded in only when a money reward targets them.
        ownIngot.GetComponent<UIWidget>().alpha = 0f;

        ownCoin = transform.Find("Own_Coin").GetComponent<OwnCoin>();
        ownCoin.GetComponent<UIWidget>().alpha = 0f;
        

        UIEventListener.Get(btnCardSet.gameObject).onClick = onButtonCardSetClick;
        UIEventListener.Get(btnBag.gameObject).onClick = onButtonBagClick;
    }

    /// <summary>
    /// Records the source position so the copy appears over the goods that were bought. For
    /// example, type 1 loads the mystery prefab and reads achievement 2021. All colliders on the
    /// copy are disabled so it ignores clicks, and it stays inactive until Play shows it.
    /// </summary>
    public void SetGoods(GameObject srcObject, int goodsId, int type)
    {
        var vecSrc = srcObject.transform.position;
        string path = string.Empty;
        switch(type)
        {
            case 0:
                path = "Prefabs/UI/Shop/Goods_Normal";
                firstBuyGoods = AchievementMgr.Instance.GetItemById(2011).Num == 0;
                break;
            case 1:
                path = "Prefabs/UI/Shop/Goods_Mystery";
                firstBuyGoods = AchievementMgr.Instance.GetItemById(2021).Num == 0;
                break;
            case 2:
                path = "Prefabs/UI/Shop/Goods_Recharge";
                firstBuyGoods = AchievementMgr.Instance.GetItemById(1100).Num == 0;
                break;
            case 4:
                path = "Prefabs/UI/Profitter/Profitter_Make_Card_Item";
                firstBuyGoods = false;
                break;
            case 5:
                path = "Prefabs/UI/Shop/Goods_Activity";
                firstBuyGoods = false;
                break;
            default:
                // An unknown type only logs; path stays empty and loading continues with it.
                GLog.Error("Error Shop Type for ShopResultContainer : " + type);
                break;
        }

        var resource = Resources.Load<GameObject>(path);
        mGoodsObj = NGUITools.AddChild(gameObject, resource);
        mGoodsObj.transform.position = vecSrc;
        mGoodsObj.GetComponent<GoodsBase>().UpdateView(goodsId);
        mGoodsObj.collider2D.enabled = false;
        foreach(BoxCollider2D collider in mGoodsObj.GetComponentsInChildren<BoxCollider2D>())
            collider.enabled = false;
        
        mGoodsId = goodsId;
        mType = type;
        mGoodsObj.SetActive(false);
    }

    void Start()
    {
        StartCoroutine(Play());
    }

    public System.Collections.IEnumerator Play()
    {
        // Input is masked for the whole sequence. HideMask runs at the end: directly for
        // non-recharge types, or in GetFirstRechageReward for recharge.
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        mgr.ShowMask();

        mGoodsObj.SetActive(true);
        // Hides the present label, make button or progress bar, so the copy shows only its
        // contents.
        switch(mType)
        {
            case 0:
                GoodsNormal normalGoods = mGoodsObj.GetComponent<GoodsNormal>();
                normalGoods.LabelPresent.gameObject.SetActive(false);
                break;
            case 1:
                break;
            case 2:
                GoodsRecharge rechargeGoods = mGoodsObj.GetComponent<GoodsRecharge>();
                rechargeGoods.LabelPresent.gameObject.SetActive(false);
                break;

            case 4:
                GoodsMakeCardItem makeCardGoods = mGoodsObj.GetComponent<GoodsMakeCardItem>();
                makeCardGoods.BtnMake.gameObject.SetActive(false);
                makeCardGoods.Progress.gameObject.SetActive(false);
                break;
            case 5:
                GoodsActivity goodsActivity = mGoodsObj.GetComponent<GoodsActivity>();
                goodsActivity.LabelPresent.gameObject.SetActive(false);
                break;
            default:
                GLog.Error("Error Shop Type for ShopResultContainer : " + mType);
                break;
        }
        mFinished = false;

        yield return null;

        // Counts GoodsItem children in order and indexes the config Goods arrays for types 0 and
        // 2, so child order must match config order.
        int index = 0;
        foreach(var item in mGoodsObj.GetComponentsInChildren<GoodsItem>())
        {
            UIGrid grid = NGUITools.FindInParents<UIGrid>(item.transform);
            UISprite extendBag = item.ExtendBag;
            CardSmall cardSmall = item.CardSmall;
            MoneyReward moneyReward = null;
            UISprite monthCard = null;
            if(item is RechargeItem)
            {
                RechargeItem tmpRecharge = (RechargeItem)item;
                moneyReward = tmpRecharge.MoneyReward;
                monthCard = tmpRecharge.MonthCard;
            }
            
            // Declared per item and defaults to 1. A bag item takes its quantity from config by
            // type (0: Goods[index].Num, 1: Item.Num, 2: Goods[index].ItemCount); other types keep
            // 1. A card item on a type other than 1 or 4 keeps whatever the bag branch set.
            int num = 1;
            UIFlyTo flyTo = null;
            if(extendBag.gameObject.activeSelf)
            {
                btnBag.gameObject.SetActive(true);
                switch(mType)
                {
                    case 0:
                        {
                            GameConfig.GoodsData data = GameConfig.Prop.propGoods.Get(mGoodsId);
                            num = data.Goods[index].Num;
                        }
                        break;
                    case 1:
                    {
                        GameConfig.GoodsDataX data = GameConfig.Prop.propGoodsX.Get(mGoodsId);
                        num = data.Item.Num;
                    }
                        break;
                    case 2:
                    {
                        GameConfig.RechargeData data = GameConfig.Prop.propRecharge.Get(mGoodsId);
                        num = data.Goods[index].ItemCount;
                    }
                        break;
                }

                // Shrinks the bag icon to half size before it flies to the bag button.
                extendBag.transform.localScale = Vector3.one * 0.5f;
                flyTo = NGUITools.AddMissingComponent<UIFlyTo>(grid.gameObject);
                flyTo.FlyTo(
                    extendBag.gameObject,
                    btnBag.gameObject,
                    SysUtility.RewardFlyBagNum(num),
                    1f
                );
            }

            if(cardSmall.gameObject.activeSelf)
            {
                btnCardSet.gameObject.SetActive(true);
                switch(mType)
                {
                    case 1:
                    {
                        GameConfig.GoodsDataX data = GameConfig.Prop.propGoodsX.Get(mGoodsId);
                        num = data.Card.Num;
                    }
                        break;
                    case 4:
                        num = 1;
                        break;
                }

                flyTo = NGUITools.AddMissingComponent<UIFlyTo>(grid.gameObject);
                flyTo.FlyTo(
                    cardSmall.gameObject,
                    btnCardSet.gameObject,
                    SysUtility.RewardFlyCardNum(num),
                    1f
                );
            }

            // The counter first shows the balance minus the reward, then UpdateAfterSeconds
            // restores the real value as the icons land. For example, PlayerData.Ingot 500 and
            // goods.Ingot 120 show 380 while 120 ingots fly. Ingot is checked first, so an entry
            // with both flies only ingots.
            if(moneyReward != null && moneyReward.gameObject.activeSelf)
            {
                var goods = GameConfig.Prop.propRecharge.Get(mGoodsId).Goods[index];
                if(goods.Ingot > 0)
                {
                    UISprite icon = ownIngot.GetIcon();
                    UILabel content = ownIngot.GetComponentInChildren<UILabel>();
                    content.text = (PlayerData.Ingot - goods.Ingot).ToString();
                    TweenAlpha.Begin(ownIngot.gameObject, 0.5f, 1.0f);
                    ownIngot.UpdateAfterSeconds(rewardInterval);

                    num = goods.Ingot;
                    UIFlyTo.Begin(
                        moneyReward.gameObject,
                        icon.gameObject,
                        "Prefabs/UI/Battle/BattleResultIngot",
                        num,
                        audioIngotExplode, audioIngotGain);
                }
                else if(goods.Coin > 0)
                {
                    UISprite icon = ownCoin.GetIcon();
                    OwnCoin tmpOwnCoin = ownCoin.GetComponent<OwnCoin>();
                    tmpOwnCoin.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - goods.Coin).ToString();
                    TweenAlpha.Begin(ownCoin.gameObject, 0.5f, 1.0f);
                    ownCoin.UpdateAfterSeconds(rewardInterval);

                    num = goods.Coin;
                    UIFlyTo.Begin(
                        moneyReward.gameObject,
                        icon.gameObject,
                        "Prefabs/UI/Battle/BattleResultCoin",
                        num,
                        audioCoinExplode, audioCoinGain);
                }
            }

            // A month-card item can fly only ingots; a coin amount on it is not animated.
            if(monthCard != null && monthCard.gameObject.activeSelf)
            {
                var goods = GameConfig.Prop.propRecharge.Get(mGoodsId).Goods[index];
                if(goods.Ingot > 0)
                {
                    UISprite icon = ownIngot.GetIcon();
                    OwnIngot tmpOwnIngot = ownIngot.GetComponent<OwnIngot>();
                    tmpOwnIngot.GetComponentInChildren<UILabel>().text = (PlayerData.Ingot - goods.Ingot).ToString();
                    TweenAlpha.Begin(ownIngot.gameObject, 0.5f, 1.0f);
                    ownIngot.UpdateAfterSeconds(rewardInterval);

                    num = goods.Ingot;
                    UIFlyTo.Begin(
                        monthCard.gameObject,
                        icon.gameObject,
                        "Prefabs/UI/Battle/BattleResultIngot",
                        num,
                        audioIngotExplode, audioIngotGain);
                }
            }

            // Hides the item in the copy and waits before the next one. For example, three items
            // at 0.8s take 2.4s, plus 0.8s after HasRecieved.
            item.gameObject.SetActive(false);            
            index++;
            
            yield return new WaitForSeconds(rewardInterval);
        }

        mGoodsObj.GetComponent<GoodsBase>().HasRecieved();

        yield return new WaitForSeconds(rewardInterval);
        
        // recharge goods special
        if(mType == 2)
        {
            var goods = GameConfig.Prop.propRecharge.Get(mGoodsId).Goods[0];
            VipTitle vipTitle = FindObjectOfType<VipTitle>();
            int addScore = goods.VipPoint;
            if(firstBuyGoods)
                addScore *= 2;
            UIFlyTo.Begin(mGoodsObj, vipTitle.Level.gameObject, "Prefabs/UI/Battle/BattleResultScore", addScore, audioScoreExplode, audioScoreGain);
            vipTitle.UpdateAfterSeconds(rewardInterval);

            yield return new WaitForSeconds(rewardInterval * 2);

            if(goods.MonthCard > 0)
            {
                int daysLeft = PlayerData.MonthCardDaysLeft();
                if(PlayerData.IsTodayMonthCardSigned())
                    --daysLeft;

                NotifyBox.Create(
                    GameConfig.Prop.GetText(13017, daysLeft), 
                    GetFirstRechageReward,
                    null
                    );
            }
            else
                GetFirstRechageReward();
        }
        else
        {
            // Sets finished before the first-buy steps run. firstBuyGoods is cleared so the
            // bootcamp steps and the getGoods message fire once per container.
            mFinished = true;

            if(firstBuyGoods)
            {
                BootcampStepMgr.Instance.ExecuteAll();
                Server.Send(NetProtocol.Server.getGoods(mType));
                firstBuyGoods = false;
            }

            mgr.HideMask();
        }
    }

    /// <summary>
    /// Fades out the FirstRecharge panel if it is active, then marks the sequence finished and
    /// lifts the input mask.
    /// </summary>
    void GetFirstRechageReward()
    {
        Transform recharge = transform.Find("FirstRecharge");
        if(NGUITools.GetActive(recharge.gameObject))
            TweenAlpha.Begin(recharge.gameObject, 1.0f, 0.0f);

        mFinished = true;
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        mgr.HideMask();
    }

    System.Collections.IEnumerator OnGetFirstRechageReward()
    {
        firstBuyGoods = false;

        int achievementId = 1100;
        var data = GameConfig.Prop.propAchievement.Get(achievementId);
        var reward = data.Reward;

        Transform trans = base.transform.Find("FirstRecharge");
        UIButton button = trans.Find("ButtonReward").GetComponent<UIButton>();

        trans.gameObject.SetActive(true);
        
        button.GetComponent<UIWidget>().alpha= 0f;
        UILabel title = trans.Find("Title").GetComponent<UILabel>();
        title.text = GameConfig.Prop.GetText(13124);

        RewardProp prop = trans.Find("Reward_Prop").GetComponent<RewardProp>();
        if(reward.CardID > 0)
            prop.UpdateCardInfo(reward.CardID, reward.CardCount);
        else if(reward.ItemID > 0)
            prop.UpdateItemInfo(reward.ItemID, reward.ItemCount);

        TweenScale ts = prop.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.PlayForward();

        yield return new WaitForSeconds(rewardInterval);

        TweenAlpha.Begin(button.gameObject, 0.5f, 1f);
        UIEventListener.Get(button.gameObject).onClick = OnClickGetFirstRechargeReward;

        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        mgr.HideMask();
        yield break;
    }

    void OnClickGetFirstRechargeReward(GameObject go)
    {
        go.collider2D.enabled = false;
        TweenAlpha.Begin(go, 0.5f, 0f);

        StartCoroutine(OnGetFirstRechargeRewardCard());
    }

    System.Collections.IEnumerator OnGetFirstRechargeRewardCard()
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        mgr.ShowMask();

        Transform trans = base.transform.Find("FirstRecharge");
        RewardProp prop = trans.Find("Reward_Prop").GetComponent<RewardProp>();

        GameObject goSrc = null;
        GameObject goTar = null;

        int num = prop.GetNum();
        if(NGUITools.GetActive(prop.CardSmall))
        {
            goTar = btnCardSet.gameObject;
            goSrc = prop.CardSmall.gameObject;
        }
         else if(NGUITools.GetActive(prop.ExtendBag))
        {
            goTar = btnBag.gameObject;
            goSrc = prop.ExtendBag.gameObject;
        }                  

        goTar.SetActive(true);
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(trans.gameObject);
        flyTo.FlyTo(goSrc, goTar, SysUtility.RewardFlyBagNum(num), 1f);

        prop.gameObject.SetActive(false);

        yield return new WaitForSeconds(rewardInterval * 2);

        mFinished = true;
        mgr.HideMask();
    }


    /// <summary>
    /// Bootcamp block 10002 can stop the click. The button is disabled first so BtnCardSetClicked
    /// reads true. If opened cards are not loaded, this method only sends the request and does not
    /// change scene.
    /// </summary>
    void onButtonCardSetClick(GameObject button)
    {    
        if(BootcampMgr.Instance.CheckBlockById(10002, true))
            return;

        button.GetComponent<UIButton>().isEnabled = false;
        if(OpenedCardMgr.Instance.IsLoaded)
        {
            EnterCardSet();
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }
    
    /// <summary>
    /// Same pattern for the bag, with bootcamp block 10006. The Bag scene loads here only when
    /// ExtendBagMgr is already loaded; otherwise only the item request is sent.
    /// </summary>
    void onButtonBagClick(GameObject button)
    {
        if(BootcampMgr.Instance.CheckBlockById(10006, true))
            return;

        button.GetComponent<UIButton>().isEnabled = false;
        if(ExtendBagMgr.Instance.IsLoaded)
        {
           UIWindowManager.LoadScene("Bag");
        }
        else
        {
            Server.Send(NetProtocol.Server.getItem());
        }
    }

    /// <summary>
    /// Exits the screen that owns this purchase type and passes a one-shot callback that opens
    /// CardSet. Types with no case, such as 3, exit nothing and the callback never runs.
    /// </summary>
    public void EnterCardSet()
    {
        EventDelegate callback = new EventDelegate(OnEnterCardSet);
        callback.oneShot = true;
        switch(mType)
        {
            case 0:
            case 1:
            case 5:
                ShopMain shop = FindObjectOfType<ShopMain>();
                shop.Exit(callback);
                break;
            case 2:
                RechargeMain rm = FindObjectOfType<RechargeMain>();
                rm.Exit(callback);
                break;
            case 4:
                ProfitterMain profitter = FindObjectOfType<ProfitterMain>();
                profitter.Exit(callback);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hide removes the overlay only if the sequence has finished; otherwise the container stays
    /// after the scene load is requested.
    /// </summary>
    void OnEnterCardSet()
    {
        UIWindowManager.LoadScene("CardSet");
        Hide();
    }
}
