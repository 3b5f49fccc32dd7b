/*
 * Displays one day of the sign-in reward list and plays its collection effects. UpdateView fills
 * the title and the coin, ingot and item slots from a login config entry, and shows only slots
 * with a positive amount. It decides whether the day is signed by comparing the entry's Id with
 * the player's sign-in count, and stores that Id for the item tooltip. Pressing the item icon arms
 * a delayed ShowTips, and releasing cancels it. Each GetReward method flies one visible reward to
 * its on-screen counter and returns whether anything flew, so a caller can pace the steps.
 */
using UnityEngine;
using Net = NetProtocol;

public class RewardSigninNode : MonoBehaviour
{
	private UIButton content;
	private UILabel labelTitle;
	private UIGrid grid;
	private MoneyReward rewardCoin;
	private MoneyReward rewardIngot;
	private RewardProp rewardItem;
	private Transform  transSigned;

	/// <summary>
	/// Id of the login entry last passed to UpdateView. ShowTips looks up the item's text with it,
	/// so tips only match the slot after UpdateView has run.
	/// </summary>
	private int mIndex;

	/// <summary>
	/// Seconds the item icon must stay pressed before the tooltip appears. tipsStay is how long the
	/// tooltip lasts before Hide is invoked on it.
	/// </summary>
	public float tipsHold = 0.5f;
	public float tipsStay = 3.0f;
	
	// Use this for initialization
	void Awake ()
	{
		content 		= transform.Find("Button").GetComponent<UIButton>();
		transSigned 	= transform.Find("Signed");
		labelTitle 		= content.transform.Find("Title").GetComponent<UILabel>();
		grid 			= content.transform.Find("Grid").GetComponent<UIGrid>();
		rewardCoin 		= grid.transform.Find("Money_Reward_Coin").GetComponent<MoneyReward>();
		rewardIngot 	= grid.transform.Find("Money_Reward_Ingot").GetComponent<MoneyReward>();
		rewardItem 		= grid.transform.Find("Reward_Prop").GetComponent<RewardProp>();
	}

	private void ShowTips()
	{
		// There is nothing to describe when the item slot is hidden, which UpdateView does for
		// entries with no item.
		if(!NGUITools.GetActive(rewardItem))
		{
			return;
		}

		GameConfig.LoginData loginData = GameConfig.Prop.propLogin.Get(mIndex);
		if(loginData.Reward.ItemID > 0)
		{
			GameConfig.ItemData itemData   = GameConfig.Prop.propItem.Get(loginData.Reward.ItemID) as GameConfig.ItemData;
			UIWidget widget = rewardItem.ExtendBag;
			Tips tips = Tips.Create(widget, itemData.Comments, itemData.Name);
			tips.Invoke("Hide", tipsStay);
		}
	}

	private void OnPressExtendBag(GameObject go, bool isPress)
	{
		if(isPress)
		{
			// A press starts a delayed tooltip. Releasing before tipsHold seconds cancels it, so a
			// quick tap shows nothing.
			Invoke("ShowTips", tipsHold);
		}
		else
		{
			CancelInvoke("ShowTips");
		}
	}
	public void UpdateView(GameConfig.LoginData loginData)
	{
		int index = loginData.Id;
		labelTitle.text = GameConfig.Prop.GetText(13202, new object[] { GameConfig.Prop.ChineseNumber(index) });
		int todayCount = PlayerData.TodaySigninCount();
		
		rewardCoin.UpdateView(0, loginData.Reward.Coin);
		rewardCoin.gameObject.SetActive(loginData.Reward.Coin > 0);

		rewardIngot.UpdateView(1, loginData.Reward.Ingot);
		rewardIngot.gameObject.SetActive(loginData.Reward.Ingot > 0);
		
		rewardItem.UpdateItemInfo(loginData.Reward.ItemID, loginData.Reward.ItemCount);
		rewardItem.gameObject.SetActive(loginData.Reward.ItemID > 0);
		if(loginData.Reward.ItemID > 0)
		{
			// The handler is assigned rather than added, so repeated UpdateView calls do not stack
			// handlers.
			UIEventListener.Get(rewardItem.ExtendBag.gameObject).onPress = OnPressExtendBag; 
		}
		
		// Hiding slots changes the layout, so the grid is flagged to reposition.
		grid.repositionNow = true;
		
		// Days below today's count are signed, and the day equal to it depends on today's state.
		// For example, with a count of 3, Ids 1 and 2 are signed, Id 3 follows IsTodaySigned, and
		// Ids 4 and up are unsigned.
		bool todaySigned = index < todayCount;
		if(index == todayCount)
		{
			todaySigned = PlayerData.IsTodaySigned();
		}
		// A signed day's button is disabled and the Signed mark is shown instead.
		content.isEnabled = !todaySigned;
		transSigned.gameObject.SetActive(todaySigned);
		mIndex = index;
	}

	public void FlySignedSymbol()
	{
		transSigned.gameObject.SetActive(true);
		// The scale tween is restarted from the beginning so the mark animates even if it was
		// already visible.
		transSigned.GetComponent<TweenScale>().ResetToBeginning();
		transSigned.GetComponent<TweenScale>().PlayForward();
	}

	public bool GetRewardCoin(AudioClip audioCoinExplode, AudioClip audioCoinGain)
	{
		// Returns false when UpdateView hid the coin slot for a zero amount, so the caller can
		// skip its wait.
		if(!NGUITools.GetActive(rewardCoin.gameObject))
		{
			return false;
		}
		
		UISprite sprite = rewardCoin.GetIcon();
		int num = rewardCoin.GetNum();
		
		OwnCoin own = GameObject.FindObjectOfType(typeof(OwnCoin)) as OwnCoin;
		UISprite targetSprite = own.GetIcon();
		UIFlyTo.Begin(sprite.gameObject, targetSprite.gameObject, 
			"Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
		// The coin counter is refreshed after a 0.8 second delay rather than at once.
		own.UpdateAfterSeconds(0.8f);
		return true;
	}
	
	public bool GetRewardIngot(AudioClip audioIngotExplode, AudioClip audioIngotGain)
	{
		if(!NGUITools.GetActive(rewardIngot.gameObject))
		{
			return false;
		}
		
		UISprite sprite = rewardIngot.GetIcon();
		int num = rewardIngot.GetNum();
		
		OwnIngot own = GameObject.FindObjectOfType(typeof(OwnIngot)) as OwnIngot;
		UISprite targetSprite = own.GetIcon();
		UIFlyTo.Begin(sprite.gameObject, targetSprite.gameObject, 
			"Prefabs/UI/Battle/BattleResultIngot", num, audioIngotExplode, audioIngotGain);
		own.UpdateAfterSeconds(0.8f);
		return true;
	}

	public bool GetRewardBag()
	{
		if(!NGUITools.GetActive(rewardItem))
		{
			return false;
		}
		int num = rewardItem.GetNum();
		// The destination is looked up by the name ButtonBag on each call.
		GameObject newObj = UIFlyTo.Begin(rewardItem.gameObject, GameObject.Find("ButtonBag"), 
			"Prefabs/UI/Battle/BattleResultBag", num, null, null);
		// The spawned flying object takes the item's sprite.
		newObj.GetComponent<UISprite>().spriteName = rewardItem.ExtendBag.spriteName;
		return true;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
