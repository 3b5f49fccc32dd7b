/*
 * Shows one VIP level's daily rewards, score and coin, together with its level badge, and flies
 * them to their counters. UpdateView sets the badge and the colour-tagged title, hides reward
 * slots whose daily amount is zero, and repositions the grid. Clicking the badge forwards an
 * OnClick message to the object at Profile/Vip_Level, when one exists.
 */
using UnityEngine;

public class RewardVipLevelNode : MonoBehaviour
{
	private VipLevel vipLevel;
	private UILabel  title;
	private UIGrid grid;
	private RewardItem rewardScore;
	private RewardItem rewardCoin;
		
	// Use this for initialization
	void Awake ()
	{
		vipLevel 		= transform.Find("Vip_Level").GetComponent<VipLevel>();
		title 			= transform.Find("Title").GetComponent<UILabel>();
		grid 			= transform.Find("Grid").GetComponent<UIGrid>();
		rewardScore 	= grid.transform.Find("Reward_Score").GetComponent<RewardItem>();
		rewardCoin 		= grid.transform.Find("Reward_Coin").GetComponent<RewardItem>();
	}
	
	void Start()
	{
		UIEventListener.Get(vipLevel.SpriteLevel.gameObject).onClick = OnClickVipLevel;
	}
	
	private void OnClickVipLevel(GameObject go)
	{
		GameObject vip = GameObject.Find("Profile/Vip_Level");
		if(vip != null)
		{
			// DontRequireReceiver keeps SendMessage from raising an error when nothing on that
			// object handles OnClick.
			vip.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void UpdateView(GameConfig.VipData vipData, string titleText)
	{
		vipLevel.SetValue(vipData.Id);
		title.text = string.Format("[523706]{0}[-]", titleText);
		rewardScore.SetNum(vipData.ExpPD);
		rewardScore.gameObject.SetActive(vipData.ExpPD > 0);
		rewardCoin.SetNum(vipData.CoinPD);
		rewardCoin.gameObject.SetActive(vipData.CoinPD > 0);
		// 排序
		grid.repositionNow = true;
	}

	public void GetRewardScore(VipTitle target, AudioClip audioScoreExplode, AudioClip audioScoreGain)
	{
		UISprite sprite = rewardScore.GetIcon();
		UILabel vipPoint = target.GetPoint();
		int num = rewardScore.GetNum();
		
		UIFlyTo.Begin(sprite.gameObject, vipPoint.gameObject, 
			"Prefabs/UI/Battle/BattleResultScore", num, audioScoreExplode, audioScoreGain);
		
		// Every VipTitle in the scene is refreshed after 0.8 seconds, not only the target passed
		// in.
		foreach(VipTitle vt in GameObject.FindObjectsOfType<VipTitle>())
		{
			vt.UpdateAfterSeconds(0.8f);
		}
	}
	
	public void GetRewardCoin(AudioClip audioCoinExplode, AudioClip audioCoinGain)
	{
		UISprite sprite = rewardCoin.GetIcon();

		
		// The first OwnCoin found in the scene is the destination, and its counter is refreshed
		// after 0.8 seconds.
		OwnCoin own = GameObject.FindObjectOfType(typeof(OwnCoin)) as OwnCoin;
		UISprite targetSprite = own.GetIcon();
		int num = rewardCoin.GetNum();
		UIFlyTo.Begin(sprite.gameObject, targetSprite.gameObject, 
			"Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
		own.UpdateAfterSeconds(0.8f);
	}
}
