/*
 * Shows the monthly contest reward popup. UpdateView fills the top and bottom texts and the money,
 * black diamond and prop rewards from contest config for the player's level. Pressing the action
 * button sends a gift request. GetReward then plays the claim sequence: it flies each reward to
 * its owned widget and refreshes the bag's new-item badge. Only after that can a background click
 * close the popup or the bag button open the Bag level. Awake caches children by path, so the
 * prefab layout must match those paths.
 */
using UnityEngine;
using System.Collections;

public class ContestMothRewardInfo : MonoBehaviour
{
	private MoneyReward rewardMoney;
	private RewardProp rewardProp;
	private MoneyReward diamondReward;

	private UILabel topLabel;
	private UILabel bottomLabel;
	private UIBluredBackground blackBG;
	private UIButton btnBag;
	private UILabel labelNewBagCount;
	private OwnBlackDiamond mOwnBlackDiamond;
	private UIButton btnOpera;
	public AudioClip audioIngotExplode;
	public AudioClip audioIngotGain;
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;

	/// <summary>
	/// Reuses any existing instance; unlike the recruit windows, there is no destroyed flag to skip
	/// one that is closing.
	/// </summary>
	public static ContestMothRewardInfo Instance
	{
		get
		{
			ContestMothRewardInfo obj = FindObjectOfType(typeof(ContestMothRewardInfo)) as ContestMothRewardInfo;
			
			if (obj == null)
			{
				obj = Create();
			}
			
			return obj;
		}
	}

	private static ContestMothRewardInfo Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Reward/ContestMonthReward");
		GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
		go.name = "ContestMonthReward(Clone)";
		// AddMissingComponent returns the prefab's component, or adds one if it is absent.
		return NGUITools.AddMissingComponent<ContestMothRewardInfo>(go);
	}

	public void Hide()
	{
		Transform trans = transform.Find("MainContainer");
		PopupScale.ScaleDownAndDestory(trans.gameObject, gameObject);
	}

	void Awake()
	{
		rewardMoney = transform.FindChild("MainContainer/Grid/Money_Reward").GetComponent<MoneyReward>();
		rewardProp = transform.FindChild("MainContainer/Grid/Reward_Prop").GetComponent<RewardProp>();
		diamondReward = transform.FindChild("MainContainer/Grid/BlackDiamond_Reward").GetComponent<MoneyReward>();
		topLabel = transform.FindChild("MainContainer/TopLabel").GetComponent<UILabel>();
		bottomLabel = transform.FindChild("MainContainer/BottomLabel").GetComponent<UILabel>();

		btnBag = transform.Find("WidgetContainer/ButtonBag").GetComponent<UIButton>();
		mOwnBlackDiamond = transform.Find("Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
		labelNewBagCount = btnBag.transform.Find("New").GetComponent<UILabel>();
		// Hidden first; UpdateNewCountExtendBag shows it only when a positive count is known.
		labelNewBagCount.gameObject.SetActive(false);
		UpdateNewCountExtendBag();

		blackBG = transform.GetComponent<UIBluredBackground>();
		// Background clicks stay off until OnGetReward has finished.
		blackBG.enabledClick = false;

		btnOpera = transform.FindChild("MainContainer/BtnOpera").GetComponent<UIButton>();
		UIEventListener.Get(btnOpera.gameObject).onClick = OnBtnOpraClick;
	}
	
	public bool GetReward()
	{
		// Returns false without animating when the button component is disabled; otherwise it
		// starts the sequence and returns true.
		if (!btnOpera.enabled)
		{
			return false;
		}
		// Coroutines here are started by method name, so renaming OnGetReward, GetRewardIngot,
		// GetRewardBlackDiamond or CoinFlash would stop them from starting without any compile
		// error.
		StartCoroutine("OnGetReward");
		return true;
	}
	
	IEnumerator OnGetReward()
	{
		// Money and black diamond fly together. The prop follows 0.2s later and the badge refresh
		// 0.5s after that, so closing is enabled about 2.7s after the start.
		StartCoroutine("GetRewardIngot");
		StartCoroutine("GetRewardBlackDiamond");
		yield return new WaitForSeconds(0.2f);

		GetRewardProp();
		yield return new WaitForSeconds(0.5f);

		UpdateNewCountExtendBag();
		yield return new WaitForSeconds(2f);

		blackBG.enabledClick = true;
		UIEventListener.Get(btnBag.gameObject).onClick = onButtonBagClick;
		UIEventListener.Get(transform.FindChild("MainContainer/BG").gameObject).onClick = OnBGClick;
	}

	private void OnBGClick(GameObject go)
	{
		Hide();
	}

	private void OnBtnOpraClick(GameObject go)
	{
		btnOpera.isEnabled = false;
		Server.Send(global::NetProtocol.Server.getContestGift());
	}

	private void onButtonBagClick(GameObject button)
	{
		// A true result from the bootcamp check stops the bag from opening.
		if (BootcampMgr.Instance.CheckBlockById(10006, true))
		{
			return ;
		}
		
		transform.FindChild("WidgetContainer").gameObject.SetActive(false);
		Loading.Begin(0.4f);
		
		// When bag data is loaded, the Bag level loads directly; otherwise items are requested
		// from the server instead.
		if (ExtendBagMgr.Instance.IsLoaded)
		{
			StartCoroutine(GApplication.LoadLevel("Bag"));
		}
		else
		{
			Server.Send(global::NetProtocol.Server.getItem());
		}
	}

	public void UpdateNewCountExtendBag()
	{
		int num = 0;
		// Counts below 100 show as digits and larger ones as "99+"; for example, 42 gives "42" and
		// 150 gives "99+".
		int flag = 100;		// Equal to server
		string flagString = "99+";
		ExtendBagMgr extendBagMgr = ExtendBagMgr.Instance;
		if (extendBagMgr.IsLoaded)
		{
			// While the bootcamp check blocks id 10006, num stays 0 and the badge is hidden.
			if (!BootcampMgr.Instance.CheckBlockById(10006, false))
			{
				num = extendBagMgr.GetNewNum();
				if (num < flag)
				{
					labelNewBagCount.text = num.ToString();
				}
				else
				{
					labelNewBagCount.text = flagString;
				}
			}
			labelNewBagCount.gameObject.SetActive(num > 0);
	}
	else
	{
		// If the bag is not loaded yet, items are requested and the badge stays hidden. Awake can
		// therefore send this request when the popup opens.
		Server.Send(global::NetProtocol.Server.getItem());
		labelNewBagCount.gameObject.SetActive(false);
	}
	}

	public void UpdateView()
	{
		GameConfig.ContestData rewardData = GameConfig.Prop.propContest.Get(PlayerData.ContestLevel);
		topLabel.text = GameConfig.Prop.GetText(11005, rewardData.Title);

		// The bottom text uses the level 10 below the current one, clamped to 1: level 15 uses 5,
		// and level 8 uses 1.
		GameConfig.ContestData rewardData2 = GameConfig.Prop.propContest.Get(PlayerData.ContestLevel - 10 < 1 ? 1 : PlayerData.ContestLevel - 10);
		bottomLabel.text = GameConfig.Prop.GetText(11006, rewardData2.Title);
		
		GameConfig.ContestDataReward rewardInfo = rewardData.Reward;
		UILabel addMoney = rewardMoney.transform.FindChild("ShowReward").GetComponent<UILabel>();
		UILabel addDiamond = diamondReward.transform.FindChild("ShowReward").GetComponent<UILabel>();
		// Here ingot wins over coin. Money type 1 is ingot and 0 is coin, matching the branches in
		// GetRewardIngot.
		if (rewardInfo.Ingot > 0)
		{
			addMoney.text = string.Format("{0}{1}", rewardInfo.Ingot, GameConfig.Prop.GetText(10010));
			rewardMoney.UpdateView(1, rewardInfo.Ingot);
		}
		else if (rewardInfo.Coin > 0)
		{
			addMoney.text = string.Format("{0}{1}", rewardInfo.Coin, GameConfig.Prop.GetText(10011));
			rewardMoney.UpdateView(0, rewardInfo.Coin);
		}
		rewardMoney.gameObject.SetActive(rewardInfo.Ingot > 0 || rewardInfo.Coin > 0);

        if (rewardInfo.BlackDiamond > 0)
        {
            addDiamond.text = string.Format("{0}{1}", rewardInfo.BlackDiamond, GameConfig.Prop.GetText(10017));
            diamondReward.UpdateView(8, rewardInfo.BlackDiamond);
        }
        diamondReward.gameObject.SetActive(rewardInfo.BlackDiamond > 0);

		// The item wins over the card for the prop slot.
		if (rewardInfo.ItemID > 0)
		{
			rewardProp.UpdateItemInfo(rewardInfo.ItemID, rewardInfo.ItemCount);
		}
		else if (rewardInfo.CardID > 0)
		{
			rewardProp.UpdateCardInfo(rewardInfo.CardID, rewardInfo.CardCount);
		}
		rewardProp.gameObject.SetActive(rewardInfo.ItemID > 0 || rewardInfo.CardID > 0);
	}
	
	IEnumerator CoinFlash()
	{
		yield return new WaitForSeconds(1f);
		NGUITools.AddMissingComponent<SpriteAnim>(transform.FindChild("Own_Coin/IncreaseSfx").gameObject).PlayLoop(30, 1f);
	}

	/// <summary>
	/// Despite its name, this handles coin (type 0) as well as ingot (type 1); any other type only
	/// yields once.
	/// </summary>
	IEnumerator GetRewardIngot()
	{
		int num = rewardMoney.GetNum();
		UISprite icon = rewardMoney.GetIcon();
		int moneyType = rewardMoney.GetMoneyType();
		if (moneyType == 0)
		{
			GameObject ownCoin = transform.FindChild("Own_Coin").gameObject;
			// The label first shows the final total. After 0.5s it counts up from the total minus
			// the reward; for example, Coin 1500 with 200 rewarded counts from 1300 to 1500 over
			// 1s. This relies on PlayerData already including the reward.
			ownCoin.GetComponentInChildren<UILabel>().text = PlayerData.Coin.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(ownCoin).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			StartCoroutine("CoinFlash");
			UIFlyTo.Begin(icon.gameObject, ownCoin.transform.FindChild("Icon").gameObject, "Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
			yield return new WaitForSeconds(0.5f);
			GameObject coinNum = transform.FindChild("Own_Coin/Number").gameObject;
			LabelNumValueChange labelValueChange = NGUITools.AddMissingComponent<LabelNumValueChange>(coinNum);
			labelValueChange.ChangeValueFromTo(PlayerData.Coin - num, PlayerData.Coin, 1f);
		}
		else if (moneyType == 1)
		{
			GameObject ownIngot = transform.FindChild("Own_Ingot").gameObject;
			ownIngot.GetComponentInChildren<UILabel>().text = PlayerData.Ingot.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(ownIngot).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			UIFlyTo.Begin(icon.gameObject, ownIngot.transform.FindChild("Icon").gameObject, "Prefabs/UI/Battle/BattleResultIngot", num, audioIngotExplode, audioIngotGain);
			yield return new WaitForSeconds(0.5f);
			GameObject coinNum = transform.FindChild("Own_Ingot/Number").gameObject;
			LabelNumValueChange labelValueChange = NGUITools.AddMissingComponent<LabelNumValueChange>(coinNum);
			labelValueChange.ChangeValueFromTo(PlayerData.Ingot - num, PlayerData.Ingot, 1f);
		}

        yield return null;
	}

    public IEnumerator GetRewardBlackDiamond()
    {
        // Fades the owned black diamond widget in over 0.5s and marks it dirty before the flight
        // starts.
        TweenAlpha.Begin(mOwnBlackDiamond.gameObject, 0.5f, 1f);
        mOwnBlackDiamond.SetDirty();
        
        UISprite icon = mOwnBlackDiamond.GetIcon();
        int num = diamondReward.GetNum();
        UIFlyTo.Begin(diamondReward.gameObject, icon.gameObject,
            "Prefabs/UI/Battle/BattleResultBlackDiamond", num, audioIngotExplode, audioIngotGain);

        yield return new WaitForSeconds(0.5f);

        // After the flight, every OwnBlackDiamond in the scene is marked dirty, not only this
        // popup's.
        OwnBlackDiamond[] diamonds = FindObjectsOfType<OwnBlackDiamond>();
        foreach (var diamond in diamonds)
        {
            diamond.SetDirty();
        }
    }

	/// <summary>
	/// Fades WidgetContainer in and flies the reward's ExtendBag sprite to the bag button, copying
	/// its sprite name onto the flying object.
	/// </summary>
	public void GetRewardProp()
	{
		int num = rewardProp.GetNum();
		UISprite fromBag = rewardProp.ExtendBag;
		
		GameObject go = transform.FindChild("WidgetContainer").gameObject;
		NGUITools.AddMissingComponent<TweenColorAnim>(go).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		GameObject obj = UIFlyTo.Begin(fromBag.gameObject, btnBag.gameObject, "Prefabs/UI/Battle/BattleResultBag", num);
		obj.GetComponent<UISprite>().spriteName = fromBag.spriteName;
	}
}
