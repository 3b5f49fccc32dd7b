/*
 * Panel for the daily VIP reward. It shows the current level's rewards and, when a higher level is
 * configured, the next level's rewards with an estimate of the days needed to reach it. Awake
 * takes the grid's first two children as the current and upgrade nodes. Clicking the take button
 * disables it, starts loading and sends the daily-gift request. GetReward ends loading, notifies a
 * parent container and runs a coroutine that masks input, flies the current level's score and then
 * its coin with rewardInterval pauses, and refreshes the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net = NetProtocol;

public class RewardVipSigninPanel : MonoBehaviour
{
	private RewardVipLevelNode currentVipLevel;
	private RewardVipLevelNode upgradeVipLevel;

	private VipTitle vipTitle;
	private UIGrid grid;
	private UIButton btnOpera;
	private UILabel  labelTaken;
	private bool mStarted;
	/// <summary>
	/// This is true while a request is pending: the click disables the button, and labelTaken is
	/// shown only once today's VIP reward is taken.
	/// </summary>
	public bool IsBtnOperaClicked{
		get{ return !btnOpera.isEnabled && !NGUITools.GetActive(labelTaken.gameObject); }
	}

	public AudioClip audioScoreExplode;
	public AudioClip audioScoreGain;
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	
	public float rewardInterval = 0.8f;

	// Use this for initialization
	void Awake ()
	{
		vipTitle 		= transform.Find("Vip_Title").GetComponent<VipTitle>();
		grid 			= transform.Find("Grid").GetComponent<UIGrid>();
		foreach(Transform child in grid.transform)
		{
			// Children beyond the first two are ignored.
			if(currentVipLevel == null)
			{
				currentVipLevel = child.GetComponent<RewardVipLevelNode>();
			}else if(upgradeVipLevel == null){
				upgradeVipLevel = child.GetComponent<RewardVipLevelNode>();
			}
		}
		btnOpera = transform.Find("BtnTakeReward").GetComponent<UIButton>();
		UIEventListener.Get(btnOpera.gameObject).onClick = OnClickTakeReward;
		labelTaken = transform.Find("Taken").GetComponent<UILabel>();
	}
	
	void Start()
	{
		UIEventListener.Get(vipTitle.Level.SpriteLevel.gameObject).onClick = OnClickVipLevel;
		
		UpdateView();
		mStarted = true;
	}
	
	void OnEnable()
	{
		if(mStarted)
		{
			UpdateView();
		}
	}
	
	public void UpdateView()
	{
		GameConfig.PropVip propVip = GameConfig.Prop.propVip;
		int currentLevel = PlayerData.VipLevel;
		GameConfig.VipData vipData = propVip.Get(currentLevel);
		
		currentVipLevel.UpdateView(vipData, GameConfig.Prop.GetText(13205));
		
		
		int level = currentLevel + 1;
		int count = propVip.Count;
		// A next level exists only while level < Count. For example, with Count 10 and current
		// level 9, level 10 fails the test and the upgrade node is hidden.
		if(level < count)
		{
			int currentPoint = vipData.ExpPD;
			vipData = propVip.Get(level) as GameConfig.VipData;
			upgradeVipLevel.UpdateView(vipData, GameConfig.Prop.GetText(13206, new object[] {level}));
			int needVipPoint = vipData.Exp - PlayerData.VipPoint;
			// The days needed are the missing points divided by the current level's daily points,
			// rounded up. For example, 250 missing points at 100 per day gives 3.
			int needDays = (int) Mathf.CeilToInt((float)needVipPoint/(float)currentPoint);
			labelTaken.text = string.Format("[523706]{0}[-]", 
				GameConfig.Prop.GetText(13105, new object[] {needDays, level} ) );
		}
		else
		{
			// At the last level there is no estimate, but the label is still activated when
			// signed, now showing empty text.
			labelTaken.text = string.Empty;
		}
		upgradeVipLevel.gameObject.SetActive(level < count);
		grid.repositionNow = true;

		bool todaySigned = PlayerData.IsTodayVipSigned();
		// The button is re-enabled because a click left it disabled.
		btnOpera.isEnabled = true;
		btnOpera.gameObject.SetActive(!todaySigned);
		labelTaken.gameObject.SetActive(todaySigned);
	}
	
	private void OnClickVipLevel(GameObject go)
	{
		GameObject vip = GameObject.Find("Profile/Vip_Level");
		if(vip != null)
		{
			vip.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnClickTakeReward(GameObject go)
	{
		if(PlayerData.IsTodayVipSigned())
		{
			return;
		}
		btnOpera.isEnabled = false;
		Loading.Begin(0.4f);
		Server.Send(Net.Server.getVipDayGift());
	}
	
	public void GetReward()
	{
		Loading.End();
		
		RewardInfoContainer container = GetComponentInParent<RewardInfoContainer>();
		if(container != null)
		{
			container.UpdateNewVipSignin();
		}
		StartCoroutine(OnGetReward());
	}
	
	private IEnumerator OnGetReward()
	{
		// 屏蔽点击
		UIWindowManager mgr = GameObject.FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
		mgr.ShowMask();

		currentVipLevel.GetRewardScore(vipTitle, audioScoreExplode, audioScoreGain);
		// Both waits are unconditional, because UpdateView leaves no check here for a hidden slot.
		yield return new WaitForSeconds(rewardInterval);

		currentVipLevel.GetRewardCoin(audioCoinExplode, audioCoinGain);
		yield return new WaitForSeconds(rewardInterval);

		// 恢复窗口
		mgr.HideMask();
		
		UpdateView();
	}
}
