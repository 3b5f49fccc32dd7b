/*
 * Runs a popup that sells coins for ingots, in lots of one or ten, and plays the coin reward once
 * a purchase comes back. Instance finds a live popup or builds one from the prefab under the top
 * UI root. Hide only sets invalid, and the next Update scales the popup down and marks it
 * destroyed. A button click checks the ingot cost, starts loading, disables its own button and
 * sends the buy request. GetReward later reads which button is disabled to pick the lot, shows the
 * mask, flies coins to an OwnCoin counter and schedules UnLock three seconds later to restore the
 * counter, mask and buttons.
 */
using UnityEngine;

public class AchieveCoinContainer : MonoBehaviour
{
	public AudioClip openSound;
	public AudioClip closeSound;
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	
	/// <summary>
	/// Set by Hide and cleared when Instance reuses this popup; Update acts on it only while
	/// destroyed is still false.
	/// </summary>
	protected bool	invalid;
	protected bool	destroyed;
	
	private UILabel		labelTitle;
	private UILabel 	labelPriceOne;
	private UILabel 	labelPriceTen;
	
	private MoneyReward	moneyReward;
	private UIButton	btnOne;
	private UIButton	btnTen;
	private OwnCoin		mOwnCoin;
	
	/// <summary>
	/// Original parent of a scene OwnCoin moved into this popup's panel during a reward; while it
	/// is non-null, the counter has to be handed back by Hide or UnLock.
	/// </summary>
	Transform transTmp;
	
	/// <summary>
	/// A popup that is already closing is never reused, because destroyed stays true once set.
	/// Reuse clears invalid, so a Hide is dropped if Update has not yet run.
	/// </summary>
	public static AchieveCoinContainer Instance
	{
		get
		{
			AchieveCoinContainer _container = GameObject.FindObjectOfType<AchieveCoinContainer>();
			
			if (_container == null || _container.destroyed)
			{
				_container = AchieveCoinContainer.Create();
			}
			else
			{
				_container.invalid = false;
			}

			return _container;
		}
	}
	
	private static AchieveCoinContainer Create()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>(@"Prefabs/UI/Shop/Achieve_Coin_Container");
		GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
		
		return obj.GetComponent<AchieveCoinContainer>();
	}
	
	private void Awake()
	{
		labelTitle		= base.transform.FindChild("MainContainer/AnchorCenter/Title").GetComponent<UILabel>();
		labelPriceOne	= base.transform.FindChild("MainContainer/AnchorCenter/PriceOne/Number").GetComponent<UILabel>();
		labelPriceTen	= base.transform.FindChild("MainContainer/AnchorCenter/PriceTen/Number").GetComponent<UILabel>();
		
		moneyReward		= base.transform.FindChild("MainContainer/AnchorCenter/Money_Reward").GetComponent<MoneyReward>();
		mOwnCoin		= base.transform.FindChild("MainContainer/AnchorTop/Own_Coin").GetComponent<OwnCoin>();
		// The popup's own counter stays hidden; it is only shown when no other OwnCoin exists in
		// the scene.
		mOwnCoin.gameObject.SetActive(false);
		btnOne			= base.transform.FindChild("MainContainer/AnchorCenter/BtnOne").GetComponent<UIButton>();
		btnTen			= base.transform.FindChild("MainContainer/AnchorCenter/BtnTen").GetComponent<UIButton>();
		
		UIEventListener.Get(btnOne.gameObject).onClick	= OnClickButtonOne;
		UIEventListener.Get(btnTen.gameObject).onClick	= OnClickButtonTen;
	}
	
	public void Hide()
	{
		invalid	= true;
		
		// A borrowed scene counter goes back under its original parent before the popup closes, so
		// it does not stay a child of this popup.
		if (transTmp != null)
		{
			OwnCoin ownCoin = GetComponentInChildren<OwnCoin>();
			if(ownCoin != null)
			{
				ownCoin.transform.parent = transTmp.transform;
				NGUITools.MarkParentAsChanged(ownCoin.gameObject);
			}
		}
		
	}
	
	void Start ()
	{
		NGUITools.PlaySound(openSound);
	}
	
	void Update()
	{
		// destroyed is set right away, so the close animation and sound start only once while
		// Update keeps running during the scale-down.
		if (invalid && !destroyed)
		{
			
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(closeSound);
			
			destroyed = true;
		}
	}
	
	private void GetRewardCoin(int rate)
	{
		// For example, a reward number of 50 with rate 10 adds 500 coins.
		int coinAdded	= moneyReward.GetNum() * rate;
		
		OwnCoin localCoin = GameObject.FindObjectOfType<OwnCoin >();
		if(localCoin != null)
		{
			// Only the first reward borrows the counter. A repeat reward while transTmp is set
			// reuses the already moved counter and keeps the first saved parent.
			if(transTmp == null)
			{
				transTmp = localCoin.transform.parent;
				UIPanel uiPanel = NGUITools.FindInParents<UIPanel>(base.transform);
				localCoin.transform.parent = uiPanel.transform;
				NGUITools.MarkParentAsChanged(localCoin.gameObject);
			}
		}
		else
		{
			mOwnCoin.gameObject.SetActive(true);
			// Shows the balance minus this reward, so 1500 with 500 added reads 1000.
			// UpdateAfterSeconds below is then asked to refresh it.
			mOwnCoin.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - coinAdded).ToString();
			localCoin = mOwnCoin;
		}

		UISprite iconADJUST = localCoin.GetIcon();
		UIFlyTo.Begin(moneyReward.gameObject, iconADJUST.gameObject,
		              "Prefabs/UI/Battle/BattleResultCoin",
		              coinAdded, 
		              audioCoinExplode, 
		              audioCoinGain);
		
		localCoin.UpdateAfterSeconds(0.8f);
	}
	/// <summary>
	/// Runs through Invoke from GetReward. It undoes the counter borrowing, or hides the fallback
	/// counter, then removes the mask and re-enables both buttons.
	/// </summary>
	private void UnLock()
	{
		if (transTmp != null)
		{
			OwnCoin ownCoin = GetComponentInChildren<OwnCoin>();
			ownCoin.transform.parent = transTmp;
			NGUITools.MarkParentAsChanged(ownCoin.gameObject);
			transTmp = null;
		}
		else
		{
			mOwnCoin.gameObject.SetActive(false);
		}
		
		UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager >();
		mgr.HideMask();
		
		btnOne.isEnabled	= true;
		btnTen.isEnabled	= true;
	}
	/// <summary>
	/// The disabled button tells which purchase is pending: btnOne gives rate 1 and is checked
	/// first, btnTen gives 10. With both buttons enabled, nothing happens and false is returned.
	/// </summary>
	public bool GetReward()
	{
		int rate = 0;
		if (!btnOne.isEnabled) 
		{
			rate = 1;
		} 
		else if (!btnTen.isEnabled) 
		{
			rate = 10;
		}
		if (rate > 0)
		{
			float delay = 0f;
			
			Loading.End();
			
			UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager >();
			mgr.ShowMask();
			
			GetRewardCoin(rate);
			delay	+= 3;
			
			// Cancelling a pending UnLock first means a second reward within three seconds
			// restarts the timer instead of queueing two unlocks.
			base.CancelInvoke("UnLock");
			base.Invoke("UnLock", delay);
		}
		return rate > 0;
	}
	private void OnClickButtonOne(GameObject go)
	{
		int cost = PlayerData.BuyCoinCost();
		
		if (!PlayerData.CheckIngot(cost, base.gameObject, 0))
		{
			return;
		}
		
		Loading.Begin(0.4f, null); //when get rewards ,remove loading
		
		// The button stays disabled until UnLock, and that state is what GetReward reads to choose
		// the lot size.
		btnOne.isEnabled	= false;
		Server.Send(NetProtocol.Server.buyCoin(1));
	}
	void OnClickButtonTen(GameObject go)
	{
		int cost = PlayerData.BuyCoinCost(10);
		
		if (!PlayerData.CheckIngot(cost, base.gameObject, 0))
		{
			return;
		}
		
		Loading.Begin(0.4f, null);
		
		btnTen.isEnabled	= false;
		Server.Send(NetProtocol.Server.buyCoin(10));
	}
	
	public void UpdateView()
	{
		int numBought = PlayerData.TodayBuyCoinCount();
		// The title shows today's purchase count, and the price labels are refreshed from
		// PlayerData each call.
		labelTitle.text	= GameConfig.Prop.GetText(10213, numBought);
		
		int priceOne	= PlayerData.BuyCoinCost();
		labelPriceOne.text	= priceOne.ToString();
		
		int priceTen	= PlayerData.BuyCoinCost(10);
		labelPriceTen.text	= priceTen.ToString();
	}
}
