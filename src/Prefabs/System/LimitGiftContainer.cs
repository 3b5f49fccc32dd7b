/*
 * Shows a timed discount gift pack popup. Instance reuses a live copy or loads the prefab under
 * the top NGUI root; UpdateView then fills the prices, reward slots and countdown from an
 * achievement id. The buy button either sends a purchase request or offers to open Recharge.
 * UpdateGift runs fly, which animates each reward toward the card set button, the bag or a
 * resource counter, then refreshes the main container's limit activity or closes. Hide only sets a
 * flag, and Update plays the close animation once.
 */
using UnityEngine;
using System.Collections;

public class LimitGiftContainer : MonoBehaviour
{
    //singleton-------------------------
	public AudioClip openSound;
	public AudioClip closeSound;
    /// <summary>
    /// Set by Hide and cleared by Instance; Update reads it to start the closing animation.
    /// </summary>
    protected bool invalid = false;
    /// <summary>
    /// Set when the close animation starts, so Update runs it once and Instance builds a new popup
    /// instead of reusing this one.
    /// </summary>
    protected bool destroyed = false;
	private GameObject prefabItem;
    private GameObject btnBuy;
    /// <summary>
    /// Achievement id passed to UpdateView and sent with the buy request.
    /// </summary>
    private int aimId;
    private Achievement currentAchievement;
    private UILabel befPrice;
	private UILabel nowPrice;
	private UILabel remainTime;
	private LimitGiftNode[] giftNode;
	private UISprite discountSprite;
	/// <summary>
	/// Parsed reward entries. Index 0 is a sprite name or a card id and index 1 is the count. A
	/// null at index 2 selects the card path, and a fourth element selects the bag path.
	/// </summary>
	private System.Collections.Generic.List<string[]> allGift;
	/// <summary>
	/// False while fly runs, so Hide does nothing until the animations finish.
	/// </summary>
	private bool canHide = true;

    public static LimitGiftContainer Instance
    {
        get
        {
			// Reuses any popup still in the scene and clears its pending close; otherwise a new
			// one is loaded.
			LimitGiftContainer instance = FindObjectOfType<LimitGiftContainer>();
			if(instance==null || instance.destroyed)
				instance=Create();
			else
				instance.invalid=false;
            return instance;
        }
    }
    
    private static LimitGiftContainer Create()
    {       
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Reward/Limit_Gift_Container");
        UIRoot uiRoot = NGUIHelper.GetTopRoot();
        GameObject instance = NGUITools.AddChild(uiRoot.gameObject, prefab);
		LimitGiftContainer c = instance.GetComponent<LimitGiftContainer>();
        return c;
    }

    public void Hide()
    {
		if(canHide){
		    invalid = true;
		}
	}
	
	private void Awake()
	{
		// These child paths must match the prefab hierarchy, since every lookup is chained without
		// null checks.
		Transform mainContainer = transform.Find("MainContainer/Limit_Gift_Panel");
		befPrice = mainContainer.Find("BefPrice").GetComponentInChildren<UILabel>();
		nowPrice = mainContainer.Find("NowPrice").GetComponentInChildren<UILabel>();
		remainTime = mainContainer.Find("RemainTime/Time").GetComponent<UILabel>();
        btnBuy = mainContainer.Find("BtnBuy").gameObject;
		UIEventListener.Get(btnBuy).onClick = onButtonBuyClick;
		discountSprite = transform.Find("MainContainer/Background/Discount").GetComponent<UISprite>();
        // The order these nodes are returned in sets which slot shows which reward index.
        giftNode = transform.Find("MainContainer/Limit_Gift_Panel/Grid").GetComponentsInChildren<LimitGiftNode>();

        ownIngot = transform.Find("Own_Ingot").GetComponent<OwnElitePoint>();
        ownCoin = transform.Find("Own_Coin").GetComponent<OwnElitePoint>();
        ownElitePoint = transform.Find("Own_ElitePoint").GetComponent<OwnElitePoint>();
        ownExp = transform.Find("Own_Exp").GetComponent<OwnElitePoint>();
        ownSoul = transform.Find("Own_Soul").GetComponent<OwnElitePoint>();
        ownIron = transform.Find("Own_Iron").GetComponent<OwnElitePoint>();
        ownSkillPoint = transform.Find("Own_Skill_Point").GetComponent<OwnElitePoint>();
        ownBlackDiamond = transform.Find("Own_Black_Diamond").GetComponent<OwnElitePoint>();
        ownFragment = transform.Find("Own_Fragment").GetComponent<OwnElitePoint>();
        ownMinePower = transform.Find("Own_MinePower").GetComponent<OwnElitePoint>();

        cardSet = transform.Find("ButtonCardSet").gameObject;
        cardBox = transform.Find("ButtonBag").gameObject;

        UIEventListener.Get(cardSet.gameObject).onClick = onButtonCardSetClick;
        UIEventListener.Get(cardBox.gameObject).onClick = onButtonBagClick;
		
        // These shortcut buttons stay hidden until fly sends a reward toward them.
        cardSet.SetActive(false);
        cardBox.SetActive(false);
	}

    /// <summary>
    /// Seconds left until activity 16 stops; UpdateTime lowers it by one on each tick.
    /// </summary>
    long reTime;
    void UpdateTime(){
        if(remainTime != null){
            // With reTime at 1, this tick shows 0 and the next tick reaches -1, which closes the
            // popup.
            reTime -= 1;
            if(reTime < 0)
            {
                MainContainer main = FindObjectOfType<MainContainer>();
                main.transform.Find("FlexContainer/ButtonLimitGift").gameObject.SetActive(false);
                // Stops further ticks before this object and the main container's button go away.
                CancelInvoke("UpdateTime");
                Destroy(gameObject);  
                return;
            }   
            remainTime.text = TimerMgr.GetDHMSTime(reTime); 
        }
    }
	
	public void setPrice(string nPice, string bPrice)
	{
		nowPrice.text = nPice;
		befPrice.text = bPrice;
	}
	
	private void onButtonBuyClick(GameObject button)
	{
		// Price in ingots from the achievement's finish config. A player with fewer ingots gets a
		// confirm box that closes this popup and opens Recharge.
		int ingot = currentAchievement.Config.Finish.Ingot;
		if(PlayerData.Ingot >= ingot)
			Server.Send(NetProtocol.Server.buyDiscountGiftPack(this.aimId));
		else
			ConfirmBox.Create(GameConfig.Prop.GetText(13301, ingot),()=>{
				Destroy(gameObject);
				UIWindowManager.LoadScene("Recharge");
            });
	}
	
	private void Start()
	{
		NGUITools.PlaySound(openSound);
	}

	public void UpdateView(int aid){
        // Remaining time is activity 16's StopTm minus the current server timestamp.
        GameConfig.ActivityData  act = GameConfig.Prop.propActivity.Get(16);
        int tTime = GalaxyUtility.SysUtility.DateTimeToTimeStamp(GApplication.ServerDateTime);
        reTime = act.StopTm - tTime ;
		currentAchievement = AchievementMgr.Instance.GetItemById(aid);
		int num = currentAchievement.Config.Finish.Num;
		int ingot = currentAchievement.Config.Finish.Ingot;
		// The before price is ingot/num*10 using integer division. For example, ingot 60 and num 3
		// give 20*10 = 200, which is prefixed with the Label_508 text and wrapped in an NGUI color
		// tag.
		string befPrice = string.Format("[A52A2A]{0}[-]", Localization.Get("Label_508")+(ingot/num*10).ToString());
		setPrice(ingot.ToString(), befPrice);
		allGift = ActivityRewardItem.GetAllRewards(currentAchievement.Config.Reward);
		for(int i=0; i<allGift.Count; i++)
		{
			// Non-card entries show their sprite and hide the slot's card; card entries pass the
			// parsed id to the slot's CardSmall.
			if(allGift[i][2] != null)
			{
				giftNode[i].content.spriteName = allGift[i][0];
				giftNode[i].content.MakePixelPerfect();
                if (allGift[i].Length == 4)
                {
                    // The icon is drawn at 0.4 scale on all axes; the node's own scale is read but
                    // fully overwritten.
                    Vector3 scaleIndensity = giftNode[i].transform.localScale;
                    scaleIndensity.x = 0.4f;
                    scaleIndensity.y = 0.4f;
                    scaleIndensity.z = 0.4f;
                    giftNode[i].content.transform.localScale = scaleIndensity;
                }
                giftNode[i].cardSmall.gameObject.SetActive(false);
			}
			else
			{
				giftNode[i].cardSmall.UpdateView(int.Parse(allGift[i][0]));
			}
			
			giftNode[i].count.text = allGift[i][1];
		}
		
		// Slots beyond the reward count are hidden.
		for(int i=allGift.Count; i<giftNode.Length; i++)
			giftNode[i].gameObject.SetActive(false);
		
        discountSprite.spriteName = ActivityRewardItem.GetDiscountDialogIcon(num);
        aimId = aid;
        // The zero delay makes the first tick run at once, so the timer loses one second right
        // away and then one each second.
        InvokeRepeating("UpdateTime", 0f, 1f);

    }
	
	public void UpdateGift()
	{
        // fly reads allGift and giftNode, so UpdateView must have run first.
        StartCoroutine("fly"); 
    }
	
	IEnumerator fly()
	{
		canHide=false;
		MainContainer mainContainer = FindObjectOfType<MainContainer>();
		for(int i=0; i< allGift.Count; i++)
		{
			if (allGift[i][2] == null)//card
            {
                // A new Card_Small copy at 0.6 scale flies to the card set button over 1 second.
                // The slot's content is destroyed, and DestoryCard removes the copy one second
                // later.
                var prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Small");
                destroyGo = NGUITools.AddChild(giftNode[i].gameObject, prefab);
                Vector3 scaleIndensity = destroyGo.transform.localScale;
                scaleIndensity.x = 0.6f;
                scaleIndensity.y = 0.6f;
                scaleIndensity.z = 0.6f;
                destroyGo.transform.localScale = scaleIndensity;
                var cardSmall = destroyGo.GetComponent<CardSmall>();
                cardSmall.UpdateView(int.Parse(allGift[i][0]));
                var flyTo = NGUITools.AddMissingComponent<UIFlyTo>(destroyGo);
				
				cardSet.SetActive(true);
				
                flyTo.FlyTo(destroyGo, cardSet, int.Parse(allGift[i][1]), 1.0f);
				Destroy(giftNode[i].contentAll);
				
				Invoke("DestoryCard",1.0f);
			}
            else
            {
	            // Four-element rewards fly to the bag and update the main container's bag count;
	            // the rest fly to a resource counter.
	            if(allGift[i].Length == 4)
				{
					StartCoroutine(StartCardBoxFly(i));
					mainContainer.UpdateNewCountExtendBag();
				}
				else
				{
					StartCoroutine(StartFly(i));
				}
			}
			if(giftNode[i].count != null)
					giftNode[i].count.transform.gameObject.SetActive(false);
		}

		// The 2 second wait covers the concurrent flights, including StartFly's two 1 second
		// steps, before the buy button is hidden.
		yield return new WaitForSeconds(2.0f);
		btnBuy.SetActive(false);
        canHide = true;
        Achievement firstAchiev= AchievementMgr.Instance.GetItemById(20501);
        // The next pack id is 20501 plus the Num of achievement 20501; for example, Num 2 gives
        // 20503. If that pack exists with a nonzero Finish.Num, the limit activity reloads.
        // Otherwise hint 22311 appears, and the popup and its main container button are removed.
        int aimId = firstAchiev.Num + 20501;
        Achievement aimAchieve = AchievementMgr.Instance.GetItemById(aimId);
        if (aimAchieve != null && aimAchieve.Config.Finish.Num != 0)
        {
            mainContainer.UpdateLimitActivity();

        }
        else
        {
            setPrice(null, null);
            HintContainer.Create(GameConfig.Prop.GetText(22311));
            mainContainer.transform.Find("FlexContainer/ButtonLimitGift").gameObject.SetActive(false);
            Destroy(gameObject);  
        }
		
	}

    private GameObject destroyGo = null;
    /// <summary>
    /// Removes the card copy most recently created in fly.
    /// </summary>
    void DestoryCard()
    {
        Destroy(destroyGo);
    }

    IEnumerator StartCardBoxFly(int i)
    {
        cardBox.SetActive(true);
        int count = int.Parse(allGift[i][1]);
        // Caps the number of flying icons at 50; for example, 120 gives 50.
        if (count >= 50)
        {
            count = 50;
        }

        UIFlyTo.Begin(giftNode[i].gameObject, cardBox, allGift[i][2], count, audioExplode, audioGain);

        yield return new WaitForSeconds(1f);
		giftNode[i].content.gameObject.SetActive(false);
    }

    IEnumerator StartFly(int i){
		// Element 0 of the target type is used as the counter icon, and element 1 is parsed as the
		// new total.
		string[] types = ActivityRewardItem.GetTargetType(allGift[i][0]);
		string name = allGift[i][0];
		
		MainContainer maincontainer = FindObjectOfType<MainContainer>();
		PlayerDataTitle title = maincontainer.GetComponentInChildren<PlayerDataTitle>();
	    OwnElitePoint target = null;
        // Default sounds. The coin and ingot cases switch to their own pair and also count up the
        // title bar label.
        audioExplode = audioSoleExplode;
        audioGain = audioSoleGain;
	    if("icon_exp".Equals(name)){
			target = ownExp;
	    }else if("money_bag".Equals(name)){
		    audioExplode = audioCoinExplode;
		    audioGain = audioCoinGain;
		    UILabel coinLable = title.transform.Find("Own_Coin/Number").GetComponent<UILabel>();
		    UILabelCounter.Begin(coinLable, 1f, int.Parse(types[1]));
		    target = ownCoin;
	    }else if("ingot_box".Equals(name)){
		    audioExplode = audioIngotExplode;
		    audioGain = audioIngotGain;
		    UILabel ingotLable = title.transform.Find("Own_Ingot/Number").GetComponent<UILabel>();
		    UILabelCounter.Begin(ingotLable, 1f, int.Parse(types[1]));
		    target = ownIngot;
	    }else if("skill_point_box".Equals(name)){
		    target = ownSkillPoint;
	    }else if("black_diamond_box".Equals(name)){
		    target = ownBlackDiamond;
	    }else if("soul_bottle".Equals(name)){
		    target = ownSoul;
	    }else if("fragment_box".Equals(name)){
		    target = ownFragment;
	    }else if("icon_IronBag".Equals(name)){
		    target = ownIron;
	    }else if("icon_MinePower".Equals(name)){
		    target = ownMinePower;
	    }else if("elitePoint_box".Equals(name)){
		    target = ownElitePoint;
	    }
		
		// The chosen counter fades in through its TweenAlpha.
		TweenAlpha ta=target.GetComponent<TweenAlpha>();
        ta.PlayForward();
		
	    target.SetIcon(types[0]);
	    // The starting value is the total minus the reward. For example, a total of 500 with a
	    // reward of 100 starts at 400, icons fly for 1 second, and the number then counts to 500
	    // over 1 second. A negative start skips the animation and leaves the content visible.
	    int origin = int.Parse(types[1])-int.Parse(allGift[i][1]);
		
	    if(origin >=0)
	    {
		    target.SetMoeny(origin, int.Parse(allGift[i][1]));

		    UISprite icon = target.transform.FindChild("Icon").GetComponent<UISprite>();
		    UILabel labelNumber = target.transform.Find("Number").GetComponent<UILabel>();
		    int count = int.Parse(allGift[i][1]);
            if (count >= 50)
            {
                count = 50;
            }
            UIFlyTo.Begin(giftNode[i].gameObject, icon.gameObject, allGift[i][2], count, audioExplode, audioGain);
		    yield return new WaitForSeconds(1f);

		    UILabelCounter.Begin(labelNumber, 1f, int.Parse(types[1]));
		    yield return new WaitForSeconds(1f);
		    giftNode[i].content.gameObject.SetActive(false);
	    }
    }

    void moveFinish()
    {
        // Destroys the Gift/Content object of each slot that showed a reward.
        for (int i = 0; i < allGift.Count; i++)
        {
            Destroy(giftNode[i].transform.Find("Gift/Content").gameObject);
        }
    }

    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;
    public AudioClip audioSoleExplode;
    public AudioClip audioSoleGain;
    /// <summary>
    /// Sound pair last chosen by StartFly; StartCardBoxFly uses whatever pair is set at that
    /// moment.
    /// </summary>
    private AudioClip audioExplode;
    private AudioClip audioGain;

    private OwnBlackDiamond mOwnBlackDiamond;
    private MoneyReward diamondReward;

    // player info
    private OwnElitePoint ownIngot;
    private OwnElitePoint ownCoin;
    private OwnElitePoint ownElitePoint;
    private OwnElitePoint ownExp;
    private OwnElitePoint ownSoul;
    private OwnElitePoint ownIron;
    private OwnElitePoint ownSkillPoint;
    private OwnElitePoint ownBlackDiamond;
    private OwnElitePoint ownFragment;
    private OwnElitePoint ownMinePower;

    private GameObject cardSet;
    private GameObject cardBox;

    private void onButtonCardSetClick(GameObject button)
    {
        // The CardSet scene opens only once the opened-card manager has loaded, but the popup
        // closes either way.
        if (OpenedCardMgr.Instance.IsLoaded)
        {
            UIWindowManager.LoadScene("CardSet");
        }
        Destroy(transform.gameObject);        
    }

    private void onButtonBagClick(GameObject button)
    {
        // The Bag scene opens only once ExtendBagMgr has loaded; this popup stays open.
        if (ExtendBagMgr.Instance.IsLoaded)
        {
            UIWindowManager.LoadScene("Bag", null);
        }
    }

    private void Update()
    {
        // The destroyed flag ensures the scale-down and close sound happen once, even though
        // invalid stays true.
        if (invalid && !destroyed)
		{
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
    }
}
