/*
 * Runs the quick-drill panel for one country and level. It shows the per-run reward and the cost
 * of one run or of all remaining runs, sends the fast-train request, and animates the rewards when
 * GetReward is called with the result. Init sets the country and level before anything else reads
 * them. Disabled buttons double as state: GetReward acts only if a purchase button is off, and the
 * leader-card and bag properties report their own buttons being off. Hide only sets a flag, and
 * the next Update plays the closing animation and sound once.
 */
using UnityEngine;
using System.Collections;

public class DrillFastContainer : MonoBehaviour{
    // ----- properties
    public static DrillFastContainer Instance
    {
        get
        {
            DrillFastContainer instance = GameObject.FindObjectOfType<DrillFastContainer>();
            // A panel already closing counts as absent, so a fresh one is created while the old
            // one shrinks away. An open panel has any pending Hide cancelled by clearing invalid
            // before the next Update sees it.
            if (instance == null || instance.destroyed)
            {
                instance = Create();
            }
            else
            {
                instance.invalid = false;
            }
            return instance;
        }
    }
    // ----- public 
    public float rewardInterval = 0.8f;
    public AudioClip openSound;
	public AudioClip closeSound;
    public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
    // ----- protected
    protected bool invalid;
    protected bool destroyed;
    // ----- private 
    UILabel labelPriceOne;
    UILabel labelPriceTime;
    MoneyReward moneyReward;
    RewardProp rewardProp;
    UIButton btnOne;
    UIButton btnTime;
    OwnCoin mOwnCoin;
    int mCountry;
    int mLevel;
    // ----- mono 
    static DrillFastContainer Create()
    {
        DrillMain main = FindObjectOfType<DrillMain>();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Drill/Drill_Fast_Container");
        GameObject container = NGUITools.AddChild(main.gameObject, prefab);
        return container.GetComponent<DrillFastContainer>();
    }

    public bool BtnLeaderCardClicked
    {
        get 
        {
            // True while the button is disabled, which OnClickEnterLeaderCard does when it sends
            // the leader-card request.
            return !mBtnEnterLeaderCard.isEnabled;
        }
    }

    public bool BtnBagClick
    {
        get 
        {
            // True while the bag button is disabled, which OnClickEnterBag does on each click that
            // passes its bootcamp check.
            return !mBtnEnterBag.isEnabled;
        } 
    }
    
    void Awake()
    {
        // labels
        labelPriceOne = transform.FindChild("MainContainer/Info/One/PriceOne/Number").GetComponent<UILabel>();
        labelPriceTime = transform.FindChild("MainContainer/Info/Time/PriceTime/Number").GetComponent<UILabel>();
        // rewards
        moneyReward = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();
        rewardProp = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        // own coin
        mOwnCoin = transform.FindChild("Own_Coin").GetComponent<OwnCoin>();
        // Leader Card and Bag
        mBtnEnterLeaderCard = transform.FindChild("ButtonLeaderCard").GetComponent<UIButton>();
        mBtnEnterBag = transform.FindChild("ButtonBag").GetComponent<UIButton>();

        UIEventListener.Get(mBtnEnterLeaderCard.gameObject).onClick = OnClickEnterLeaderCard;
        UIEventListener.Get(mBtnEnterBag.gameObject).onClick = OnClickEnterBag;
        // buttons
        btnOne = transform.FindChild("MainContainer/Info/One/BtnOne").GetComponent<UIButton>();
        btnTime = transform.FindChild("MainContainer/Info/Time/BtnTime").GetComponent<UIButton>();
        // add event
        UIEventListener.Get(btnOne.gameObject).onClick = OnClickButtonOne;
        UIEventListener.Get(btnTime.gameObject).onClick = OnClickButtonTime;
    }

    public void Hide()
    {
        invalid = true;
    }
    // ----- 
    public void Init(int country, int level)
    {
        mCountry = country;
        mLevel = level;
        UpdateView();
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    private UIButton mBtnEnterLeaderCard;
    private UIButton mBtnEnterBag;

    void Update()
    {
        // destroyed keeps this branch from running again on later frames while the object is still
        // alive.
        if (invalid && !destroyed)
        {
			Transform mainContainer = transform.FindChild("MainContainer");
			PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);			
			NGUITools.PlaySound(closeSound);
			destroyed = true;
        }
    }

    // inner check, is it the coin type.
    private bool GetRewardCoin(int times)
    {
        // Runs only when the money reward is shown as coins. The flying amount is the per-run
        // amount times the runs granted; e.g. 50 coins over 3 runs flies 150. The coin total
        // refreshes after rewardInterval.
        if (NGUITools.GetActive(moneyReward) && moneyReward.GetMoneyType() == (int)Currency.Type.Coin)
        {
            int num = moneyReward.GetNum() * times;
            // target owncoin
            TweenAlpha.Begin(mOwnCoin.gameObject, 0.5f, 1.0f);
            UISprite target = mOwnCoin.GetIcon();
            UIFlyTo.Begin(moneyReward.gameObject, target.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
            // update coin
            mOwnCoin.UpdateAfterSeconds(rewardInterval);
            return true;
        }
        else
        {
            return false;
        }
    }

    // inner check, is it skill point type
    private bool GetRewardSkillPoint(int times)
    {
        if (NGUITools.GetActive(moneyReward) && moneyReward.GetMoneyType() == (int)Currency.Type.SkillPoint)
        {
            int num = moneyReward.GetNum() * times;
            // target player interface button
            mBtnEnterLeaderCard.gameObject.SetActive (true) ;
            UISprite target = mBtnEnterLeaderCard.GetComponent<UISprite>();
            UIFlyTo.Begin(moneyReward.gameObject, target.gameObject, "Prefabs/UI/Battle/BattleResultSkillPoint", num, audioCoinExplode, audioCoinGain);
            return true;
        }
        else
        {
            return false;
        }
    }

    // inner check, is it extend bag type.
    private bool GetRewardBag(int times)
    {
        // Only item rewards whose ExtendBag sprite is active fly to the bag button, and the flying
        // copy takes that sprite's name so it shows the same icon.
        if (NGUITools.GetActive(rewardProp) && NGUITools.GetActive(rewardProp.ExtendBag))
        {
            int num = rewardProp.GetNum() * times;
            UISprite sprite = rewardProp.ExtendBag;
            mBtnEnterBag.gameObject.SetActive (true) ;
            UISprite target = mBtnEnterBag.GetComponent<UISprite>();
            GameObject bag = UIFlyTo.Begin(sprite.gameObject, target.gameObject, "Prefabs/UI/Battle/BattleResultBag", num, audioCoinExplode, audioCoinGain);
            bag.GetComponent<UISprite>().spriteName = sprite.spriteName;
            return true;
        }
        else
        {
            return false;
        }
    }

    public void GetReward(int diffTrainNum)
    {
        // Acts only while a request from this panel is outstanding, meaning at least one purchase
        // button was disabled by its click handler; a result arriving when both are enabled is
        // ignored.
        if (!btnOne.isEnabled && !btnTime.isEnabled)
        {
            return;
        }
        Loading.End();
        btnOne.isEnabled = true;
        btnTime.isEnabled = true;
        // times is the number of runs granted for this country, read from diffTrainNum through
        // DrillMain.GetNumByCountry.
        int times = DrillMain.GetNumByCountry(diffTrainNum, mCountry);
        StartCoroutine(OnGetReward(times));
    }

    // delay 
    IEnumerator OnGetReward(int times)
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        // The mask stays up for the whole sequence. Each reward that applies plays and is followed
        // by a rewardInterval pause, so coins plus a bag item keep it up about 1.6 s with the
        // default 0.8. Coin and skill point can't both apply, because UpdateView shows the money
        // reward as a single type.
        mgr.ShowMask();
        // delay 
        if (GetRewardCoin(times))
        {
            yield return new WaitForSeconds(rewardInterval);
        }
        // ----- special case 
        if (GetRewardSkillPoint(times))
        {
            yield return new WaitForSeconds(rewardInterval);
        }
        // ----- special case 
        if (GetRewardBag(times))
        {
            yield return new WaitForSeconds(rewardInterval);
        }
        mgr.HideMask();
        // update reward 
        UpdateView();
    }

    void OnClickButtonOne(GameObject go)
    {        
        // check by train times
        int count = DrillMain.GetNumByCountry(PlayerData.TrainNum, mCountry);
        // The remaining-run digit for this country has to be positive before any request is made.
        if(count <= 0){
            // already empty
            HintContainer.Create(GameConfig.Prop.GetText(15103));
            return;
        }
        int price = GameConfig.DefineValue.DrillFastCost;
        // CheckIngot decides whether the player can pay, and on false nothing is sent.
        if (!PlayerData.CheckIngot(price, gameObject))
        {
            return;
        }
        Loading.Begin(0.4f);
        // Disabling the button blocks double taps and also marks the request as pending for
        // GetReward.
        btnOne.isEnabled = false;
        Server.Send(NetProtocol.Server.fastTrain(mCountry, mLevel, 1));
    }
    void OnClickButtonTime(GameObject go)
    {
        // check by train times
        int count = DrillMain.GetNumByCountry(PlayerData.TrainNum, mCountry);
        if(count <= 0){
            // already empty
            HintContainer.Create(GameConfig.Prop.GetText(15103));
            return;
        }
        // Buying all remaining runs costs the single-run price times their count, e.g. 10 ingots ×
        // 3 runs = 30, and the request asks for that many runs.
        int price = GameConfig.DefineValue.DrillFastCost * count;
        if (!PlayerData.CheckIngot(price, gameObject))
        {
            return;
        }
        Loading.Begin(0.4f);
        btnTime.isEnabled = false;
        Server.Send(NetProtocol.Server.fastTrain(mCountry, mLevel,
                                                 count));
    }

    public void UpdateView()
    {
        // check by train times
        int count = DrillMain.GetNumByCountry(PlayerData.TrainNum, mCountry);

        int price = GameConfig.DefineValue.DrillFastCost;
        labelPriceOne.text = price.ToString();

        int sum = price * count;
        labelPriceTime.text = sum.ToString();

        // The all-runs button label is filled with the current remaining count.
        btnTime.GetComponentInChildren<UILabel>().text = GameConfig.Prop.GetText(15112, count);
        // reward
        GameConfig.DrillReward reward = GameConfig.Prop.propDrill.Get(mCountry * 10 + mLevel).Reward;
        if (reward.Coin != 0)
        {
            moneyReward.UpdateView((int)Currency.Type.Coin, reward.Coin);
            moneyReward.gameObject.SetActive(true);
        }
        else if (reward.SkillPoint != 0)
        {
            moneyReward.UpdateView((int)Currency.Type.SkillPoint, reward.SkillPoint);
            moneyReward.gameObject.SetActive(true);
        }
        else
        {
            moneyReward.gameObject.SetActive(false);
        }

        if (reward.ItemID != 0)
        {
            rewardProp.UpdateItemInfo(reward.ItemID, reward.ItemCount);
            rewardProp.gameObject.SetActive(true);
        }
        else
        {
            rewardProp.gameObject.SetActive(false);
        }
        
        // relocalate
        moneyReward.GetComponentInParent<UIGrid>().repositionNow = true;
    }

	void OnClickEnterLeaderCard(GameObject go)
	{
		// Leader-card data is fetched on first use, with the button disabled while the request
		// runs; once the data is loaded, the scene is entered directly.
		if(!LeaderCardMgr.Instance.IsLoaded) {
            mBtnEnterLeaderCard.isEnabled =  false ;
			Loading.Begin(0.4f);
			Server.Send(NetProtocol.Server.getXcards());
		}
		else {
			EnterLeaderCard();
		}
	}

	public void EnterLeaderCard(){
		NGUITools.Destroy(gameObject);
		UIWindowManager.LoadScene("LeaderCard", null);
	}

	void OnClickEnterBag(GameObject button)
	{
        // A true result from the bootcamp check stops the click before the button is disabled.
        if (BootcampMgr.Instance.CheckBlockById(10006, true))
        {
            return;
        }
        button.GetComponent<UIButton>().isEnabled = false;
		// The Bag scene loads at once when bag data is already loaded; otherwise only the item
		// request is sent and the button stays disabled.
		if(ExtendBagMgr.Instance.IsLoaded)
			Application.LoadLevel("Bag");
		else
			Server.Send(NetProtocol.Server.getItem());
	}
}
