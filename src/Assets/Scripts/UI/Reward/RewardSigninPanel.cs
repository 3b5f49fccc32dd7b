/*
 * Lays out the daily sign-in rewards and runs the claim sequence. Awake collects the grid's nodes
 * in child order and appends one separate node last, so list index Id - 1 must line up with the
 * login config Ids. UpdateView refreshes every node and swaps the sign-in button for a count label
 * once today is signed. A click disables the button, starts a loading indicator and sends the
 * sign-in request. GetReward ends the loading, notifies a parent RewardInfoContainer if there is
 * one, and runs a coroutine that masks input, plays the signed mark and each reward flight, then
 * refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net = NetProtocol;

public class RewardSigninPanel : MonoBehaviour
{
	private UIButton btnOpera;
	private UILabel  labelCount;
	private List<RewardSigninNode> list;
	private bool mStarted;

	public bool IsBtnOperaClicked{
		// This is true while a request is pending: the click disables the button, and the count
		// label appears only once today is signed.
		get{ return !btnOpera.isEnabled && !NGUITools.GetActive(labelCount.gameObject); }
	}

	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	public AudioClip audioIngotExplode;
	public AudioClip audioIngotGain;
	
	public float rewardInterval = 0.8f;

	// Use this for initialization
	void Awake ()
	{
		btnOpera  = transform.Find("BtnSignIn").GetComponent<UIButton>();
		UIEventListener.Get(btnOpera.gameObject).onClick = OnClickTakeReward;
		labelCount = transform.Find("LabelCount").GetComponent<UILabel>();
		
		list = new List<RewardSigninNode>();
		UIGrid grid = transform.Find("Grid").GetComponent<UIGrid>();
		foreach(Transform child in grid.transform)
		{
			list.Add(child.GetComponent<RewardSigninNode>());
		}
		list.Add(transform.Find("Reward_SignIn_Node").GetComponent<RewardSigninNode>());
	}
	
	void Start ()
	{
		UpdateView();
		mStarted = true;
	}
	
	void Update ()
	{
	
	}

	void OnEnable()
	{
		// OnEnable also runs before Start on the first activation, and Start refreshes anyway. The
		// flag limits OnEnable refreshes to later re-enables.
		if(mStarted)
		{
			UpdateView();
		}
	}
	
	public void UpdateView()
	{
		GameConfig.PropLogin propLogin = GameConfig.Prop.propLogin;
		foreach(DictionaryEntry entry in propLogin)
		{
			GameConfig.LoginData loginData = entry.Value as GameConfig.LoginData;
			// Ids are 1-based, so Id 1 fills list[0]. Every configured Id must fall within the
			// collected node count.
			list[loginData.Id - 1].UpdateView(loginData);
		}
		
		bool todaySigned = PlayerData.IsTodaySigned();
		// The button is re-enabled because a click left it disabled.
		btnOpera.isEnabled = true;
		btnOpera.gameObject.SetActive(!todaySigned);
		
		labelCount.text = string.Format("[523706]{0}[-]", 
			GameConfig.Prop.GetText(13201, new object[] { PlayerData.TodaySigninCount() } ));
		labelCount.gameObject.SetActive(todaySigned);
	}
	
	private void OnClickTakeReward(GameObject go)
	{
		if(PlayerData.IsTodaySigned())
		{
			return;
		}
		btnOpera.isEnabled = false;
		Loading.Begin(0.4f);
		Server.Send(Net.Server.getSignInGift());
	}
	
	public void GetReward()
	{
		Loading.End();
		
		RewardInfoContainer container = GetComponentInParent<RewardInfoContainer>();
		if(container != null)
		{
			container.UpdateNewSignin();
		}
		StartCoroutine(OnGetReward());
	}
	
	private IEnumerator OnGetReward()
	{
		// 屏蔽点击
		UIWindowManager mgr = GameObject.FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
		mgr.ShowMask();

		int count = PlayerData.TodaySigninCount();
		// The coroutine indexes with count - 1, so a count of 3 selects list[2], the node given Id
		// 3.
		RewardSigninNode node = list[count - 1];
		node.FlySignedSymbol();
		yield return new WaitForSeconds(rewardInterval);

		// Each step waits only if something flew, so absent rewards add no delay.
		bool flyReward = node.GetRewardCoin(audioCoinExplode, audioCoinGain);
		if(flyReward)
		{
			yield return new WaitForSeconds(rewardInterval);
		}

		flyReward = node.GetRewardIngot(audioIngotExplode, audioIngotGain);
		if(flyReward)
		{
			yield return new WaitForSeconds(rewardInterval);
		}

		flyReward = node.GetRewardBag();
		if(flyReward)
		{
			yield return new WaitForSeconds(rewardInterval);
		}
		// 恢复窗口
		mgr.HideMask();
		
		UpdateView();
	}
}
