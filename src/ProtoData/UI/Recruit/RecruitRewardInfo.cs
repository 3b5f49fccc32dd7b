/*
 * Shows one achievement reward entry: a coin or ingot amount, an item or card, a description and
 * progress toward a target, with a claim highlight once the target is met. Clicking the highlight
 * asks the Achievement to claim. GetReward, called from outside, plays the claim animation. For
 * each reward, a helper moves the target widget under the enclosing RecruitMain and stores its old
 * parent in transTmp. OnGetReward waits, moves the widget back and clears transTmp. These steps
 * must therefore run strictly one after another. It ends by refreshing the entry and, for hideable
 * achievements, fading it out.
 */
using UnityEngine;
using System.Collections;

public class RecruitRewardInfo : MonoBehaviour
{
	#region Editor
	public UILabel descriptionLabel;
	public UISprite spriteHighlight;
	public UISprite finished;
	public MoneyReward rewardMoney;
	public RewardProp rewardProp;
	public UILabel progress;

	public float tipsStay = 3f;
	public float rewardInterval = 0.8f;
	#endregion
	
	#region Field
	/// <summary>
	/// Holds the original parent of the widget currently moved for a fly animation. A GetReward*
	/// helper sets it, and OnGetReward restores it and clears it, so only one move can be pending
	/// at a time.
	/// </summary>
	private Transform transTmp;
	private Achievement mAchi;
	#endregion

	void Awake()
	{
		UIEventListener.Get(spriteHighlight.gameObject).onClick = OnClickButtonReward;
	}

	/// <summary>
	/// Coin wins over ingot and item wins over card. With Coin 100 and Ingot 5, only 100 coin is
	/// shown, as money type 0.
	/// </summary>
	public void UpdateView(Achievement achi)
	{
		mAchi = achi;

		GameConfig.StageDataReward rewardInfo = mAchi.Config.Reward;
		rewardMoney.gameObject.SetActive(rewardInfo.Coin > 0 || rewardInfo.Ingot > 0);
		if (rewardInfo.Coin > 0)
		{
			rewardMoney.UpdateView(0, rewardInfo.Coin);
		}
		else if (rewardInfo.Ingot > 0)
		{
			rewardMoney.UpdateView(1, rewardInfo.Ingot);
		}
		
		rewardProp.gameObject.SetActive(rewardInfo.ItemID > 0 || rewardInfo.CardID > 0);
		if (rewardInfo.ItemID > 0)
		{
			rewardProp.UpdateItemInfo(rewardInfo.ItemID, rewardInfo.ItemCount);
		}
		else if (rewardInfo.CardID > 0)
		{
			rewardProp.UpdateCardInfo(rewardInfo.CardID, rewardInfo.CardCount);
		}

		// The description's {0} receives the target count.
		descriptionLabel.text = string.Format( mAchi.Config.Description, mAchi.Config.Finish.Num);

		UpdatePre();
	}

	public void UpdatePre()
	{
		// The highlight shows when the target is reached but not yet claimed; the finished mark
		// shows when it is reached and claimed.
		spriteHighlight.gameObject.SetActive(mAchi.Num >= mAchi.Config.Finish.Num && !mAchi.IsFinished);
		finished.enabled = (mAchi.Num >= mAchi.Config.Finish.Num && mAchi.IsFinished);

		// Clamped so that overshooting reads as complete: Num 7 with a target of 5 shows "5/5".
		int num = Mathf.Min(mAchi.Num, mAchi.Config.Finish.Num);
		progress.text = num + "/" + mAchi.Config.Finish.Num;
	}
	
	private void OnClickButtonReward(GameObject go)
	{
		// Repeats the highlight condition, so a claim is requested only when the target is reached
		// and IsFinished is false.
		if (mAchi.Num >= mAchi.Config.Finish.Num && !mAchi.IsFinished)
			mAchi.GetReward();
	}

	/// <summary>
	/// Does not check claim conditions itself; it ends Loading and plays the animation.
	/// </summary>
	public void GetReward()
	{
		Loading.End();
		StartCoroutine(OnGetReward());
	}

	IEnumerator OnGetReward()
	{
		// The entry must sit under a RecruitMain, which supplies the audio clips and hosts the
		// moved widgets during the flights.
		RecruitMain container = GetComponentInParent<RecruitMain>();
		UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
		mgr.ShowMask();
		// The coin and ingot branches exclude each other, because rewardMoney holds only one money
		// type. The card and bag branches wait twice rewardInterval, which is 1.6s by default.
		if (GetRewardCoin(container))
		{
			yield return new WaitForSeconds(rewardInterval);
			// Found under the container because GetRewardCoin moved it there.
			OwnCoin ownCoin = container.GetComponentInChildren<OwnCoin>();
			ownCoin.transform.parent = transTmp;
			NGUITools.MarkParentAsChanged(ownCoin.gameObject);
			transTmp = null;
		}

		if (GetRewardIngot(container))
		{
			yield return new WaitForSeconds(rewardInterval);
			OwnIngot ownIngot = container.GetComponentInChildren<OwnIngot>();
			ownIngot.transform.parent = transTmp;
			NGUITools.MarkParentAsChanged(ownIngot.gameObject);
			transTmp = null;
		}

		if (GetRewardCard(container))
		{
			yield return new WaitForSeconds(rewardInterval * 2f);
			// A direct child lookup works because GetRewardCard moved ButtonCardSet straight under
			// the container.
			Transform transBtn = container.transform.Find("ButtonCardSet");
			transBtn.parent = transTmp;
			NGUITools.MarkParentAsChanged(transBtn.gameObject);
			transTmp = null;
		}

		if (GetRewardExtendBag(container))
		{
			yield return new WaitForSeconds(rewardInterval * 2f);
			Transform transBtn = container.transform.Find("ButtonBag");
			transBtn.parent = transTmp;
			NGUITools.MarkParentAsChanged(transBtn.gameObject);
			transTmp = null;
		}
		
		mgr.HideMask();

		// Update Pre
		UpdatePre();

		// Entries whose Cond.Hide is above 0 fade to transparent over 0.5s after a 0.5s pause.
		if (mAchi.Config.Cond.Hide > 0)
		{
			yield return new WaitForSeconds(0.5f);
			TweenColorAnim tweenAlpha = gameObject.AddComponent<TweenColorAnim>();
			tweenAlpha.PlayAlphaOnly(1f, 0f, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
			yield return new WaitForSeconds(0.5f);
		}
	}

	private bool GetRewardCoin(RecruitMain container)
	{
		// Returns false and changes nothing unless the money widget is active and holds coin (type
		// 0). On true, the caller must wait and then restore transTmp.
		if (!NGUITools.GetActive(rewardMoney))
		{
			return false;
		}
		
		if (rewardMoney.GetMoneyType() != 0)
		{
			return false;
		}
		
		AudioClip rewardExplode = container.audioCoinExplode;
		AudioClip rewardGain = container.audioCoinGain;
		
		OwnCoin ownCoin = FindObjectOfType<OwnCoin>();
		
		// Change parent temporary for Fly animation
		transTmp = ownCoin.transform.parent;
		ownCoin.transform.parent = container.transform;
		NGUITools.MarkParentAsChanged(ownCoin.gameObject);
		
		UISprite destIcon = ownCoin.GetIcon();
		int num = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject, destIcon.gameObject,
			"Prefabs/UI/Battle/BattleResultCoin", num, rewardExplode, rewardGain);

		ownCoin.UpdateAfterSeconds(rewardInterval);
		return true;
	}

	private bool GetRewardIngot(RecruitMain container)
	{
		if (!NGUITools.GetActive(rewardMoney))
		{
			return false;
		}
		
		if (rewardMoney.GetMoneyType() != 1)
		{
			return false;
		}
		
		AudioClip rewardExplode = container.audioIngotExplode;
		AudioClip rewardGain = container.audioIngotGain;
		
		OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
		
		// Change parent temporary for Fly animation
		transTmp = ownIngot.transform.parent;
		ownIngot.transform.parent = container.transform;
		NGUITools.MarkParentAsChanged(ownIngot.gameObject);
		
		UISprite destIcon = ownIngot.GetIcon();
		int num = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject, destIcon.gameObject,
			"Prefabs/UI/Battle/BattleResultIngot", num, rewardExplode, rewardGain);

		ownIngot.UpdateAfterSeconds(rewardInterval);
		return true;
	}

	private bool GetRewardCard(RecruitMain container)
	{
		if (!NGUITools.GetActive(rewardProp.CardSmall))
		{
			return false;
		}
		
		// A scene object named ButtonCardSet must exist; it is looked up across the whole scene.
		Transform transCardSet = GameObject.Find("ButtonCardSet").transform;
		
		// Change parent temporary for fly animation
		transTmp = transCardSet.parent;
		transCardSet.parent = container.transform;
		NGUITools.MarkParentAsChanged(transCardSet.gameObject);
		
		CardSmall fromCardSmall = rewardProp.CardSmall;
		int num = rewardProp.GetNum();
		
		UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(fromCardSmall.gameObject);
		flyTo.FlyTo(fromCardSmall.gameObject, transCardSet.gameObject, num, 1f);
		
		return true;
	}

	private bool GetRewardExtendBag(RecruitMain container)
	{
		if (!NGUITools.GetActive(rewardProp.ExtendBag))
		{
			return false;
		}
		
		Transform transBtn = GameObject.Find("ButtonBag").transform;
		
		// Change parent temporary for Fly animation
		transTmp = transBtn.parent;
		transBtn.parent = container.transform;
		NGUITools.MarkParentAsChanged(transBtn.gameObject);
		
		UISprite fromBag = rewardProp.ExtendBag;
		int num = rewardProp.GetNum();
		GameObject obj = UIFlyTo.Begin(fromBag.gameObject, transBtn.gameObject,
			"Prefabs/UI/Battle/BattleResultBag", num);
		// Gives the flying copy the bag reward's sprite so that it matches what was shown.
		obj.GetComponent<UISprite>().spriteName = fromBag.spriteName;

		return true;
	}
}
