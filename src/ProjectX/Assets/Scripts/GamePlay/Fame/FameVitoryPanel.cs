/*
 * Plays the fame victory screen in stages. Show waits until the blurred background is ready, then
 * the plate animates in and moves up, the reward appears, and the reward button fades in. Fame
 * players are shown 40 Coin and 3 fame score, while others are shown 30 Ingot. Clicking the reward
 * button flies the reward into the owned counter and, 1.6 seconds later, enables
 * click-to-continue, which calls onClickBackground once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FameVitoryPanel : MonoBehaviour
{	
	/// <summary>
	/// Reward amounts are used both for the displayed labels and for the fly-in animation count.
	/// </summary>
	public const int CoinRewardNum = 40;	
	public const int IngotRewardNum = 30;
	public const int FameScoreNum = 3;		

	[HideInInspector]
	public EventDelegate.Callback onClickBackground;
	public AudioClip	audioCoinExplode;	
	public AudioClip	audioCoinGain;
	public AudioClip	audioExpExplode;	
	public AudioClip	audioExpGain;

	void Awake()
	{
		GameObject reward = transform.FindChild("ButtonGetReward").gameObject;
		UIEventListener.Get(reward).onClick = onButtonGetRewardClick;
	}
	
	public static FameVitoryPanel Create()
	{
		// Returns an existing panel if one is in the scene; otherwise instantiates the prefab
		// under the top UI root.
		FameVitoryPanel instance = GameObject.FindObjectOfType<FameVitoryPanel>();
		
		if (instance == null)
		{
			UIRoot root = NGUIHelper.GetTopRoot();
			GameObject prefab = Resources.Load("Prefabs/UI/Battle/Fame_Victory_Panel") as GameObject;
			GameObject go = NGUITools.AddChild( root.gameObject, prefab );
			go.transform.localScale = Vector3.one;	
			instance = go.GetComponent<FameVitoryPanel>();
		}
	
		return instance;
	}
	
	public void Show()
	{
		UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
		// Only stores the callback; the animation starts when UIBluredBackground reports that the
		// blurred image is fetched.
		bluredBg.onBluredBgFetched = show;
	}
	
	void show()
	{
		StartCoroutine( playVictoryAnim() );
	}
	
	IEnumerator playVictoryAnim()
	{
		GameObject plate = transform.FindChild("VictoryPlate").gameObject;
		plate.animation.Play("VictoryPlateShow");
		
		// Waits for the full length of the show clip before the plate moves up 200 units and
		// shrinks to 0.8 scale over 0.3 s.
		yield return new WaitForSeconds( plate.animation.GetClip("VictoryPlateShow").length );
		
		float moveupTime = 0.3f;
		NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero, new Vector3(0, 200, 0), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL);
		NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		
		// 0.3 s of movement plus a 0.3 s pause, 0.6 s in total, before the rewards appear.
		yield return new WaitForSeconds(moveupTime + 0.3f);
	
		ShowReward();
	}
	
	void ShowReward()
	{
		StartCoroutine(OnShowReward());
	}
	
	IEnumerator OnShowReward()
	{
		GameObject coin = transform.Find("Reward/Coin").gameObject;
		GameObject ingot = transform.Find("Reward/Ingot").gameObject;
		GameObject rewardButton = transform.Find("ButtonGetReward").gameObject;
		GameObject rewardTitle = transform.Find("Reward/Title").gameObject;
		GameObject fameScore = transform.Find("Reward/FameScore").gameObject;
		
		NGUITools.AddMissingComponent<TweenColorAnim>(rewardTitle).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));	
		
		// The same PlayerIsFame test picks the branch in playGetRewardAnim, so the shown reward
		// and the flown one correspond.
		bool isFame = FameMgr.Instance.PlayerIsFame(PlayerData.Pid);
		if (isFame) {
			coin.GetComponentInChildren<UILabel>().text = CoinRewardNum.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>( coin ).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));		
			yield return new WaitForSeconds(0.5f);
			
			fameScore.transform.Find("num").GetComponent<UILabel>().text = string.Format("+{0}", FameScoreNum);
			NGUITools.AddMissingComponent<TweenColorAnim>(fameScore).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.5f);
		} else {
			ingot.GetComponentInChildren<UILabel>().text = IngotRewardNum.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>( ingot ).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.5f);
		}
		NGUITools.AddMissingComponent<TweenColorAnim>( rewardButton ).Play(new Color(1,1,1,0), new Color(1,1,1,1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
	}
	
	void addClickBackgroundFunc()
	{
		if (onClickBackground != null)
		{
			EventDelegate onClick = new EventDelegate(onClickBackground);
			// oneShot makes the background click fire onClickBackground a single time.
			onClick.oneShot = true;
			gameObject.GetComponent<UIBluredBackground>().click.Add( onClick );
		}
		GameObject cut2Continue = transform.FindChild("ClickToContinue").gameObject;
		cut2Continue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		cut2Continue.GetComponent<TweenScale>().PlayForward();
	}
	
	void onButtonGetRewardClick(GameObject button)
	{
		NGUIHelper.EnableButtonClick( button, false );
		NGUITools.AddMissingComponent<TweenColorAnim>(button).PlayAlphaOnly(1, 0, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		StartCoroutine( playGetRewardAnim() );
	}
	
	IEnumerator playGetRewardAnim()
	{
		bool isFame = FameMgr.Instance.PlayerIsFame(PlayerData.Pid);
		if (isFame) {
			// The counter first shows the balance minus the reward, floored at 0, and is refreshed
			// after 0.8 s; for example, 100 Coin shows 60 first.
			int old = Mathf.Max(0, PlayerData.Coin - CoinRewardNum);
			GameObject ownCoin = transform.FindChild("Own_Coin").gameObject;
			ownCoin.GetComponentInChildren<UILabel>().text = old.ToString();
			ownCoin.GetComponent<TweenAlpha>().PlayForward();

			UIFlyTo.Begin(transform.FindChild("Reward/Coin/Sprite").gameObject,
				ownCoin.transform.FindChild("Icon").gameObject,
				"Prefabs/UI/Battle/BattleResultCoin",
				CoinRewardNum,
				audioCoinExplode,
				audioCoinGain
			);

			ownCoin.GetComponent<OwnCoin>().UpdateAfterSeconds(0.8f);
		} else {
			int old = Mathf.Max(0, PlayerData.Ingot - IngotRewardNum);
			GameObject ownIngot = transform.FindChild("Own_Ingot").gameObject;			
			ownIngot.GetComponentInChildren<UILabel>().text = old.ToString();
			ownIngot.GetComponent<TweenAlpha>().PlayForward();
			
			UIFlyTo.Begin(transform.FindChild("Reward/Ingot/Sprite").gameObject,
				ownIngot.transform.FindChild("Icon").gameObject,
				"Prefabs/UI/Battle/BattleResultIngot",
				IngotRewardNum,
                audioExpExplode,
				audioExpGain
			);

			ownIngot.GetComponent<OwnIngot>().UpdateAfterSeconds(0.8f);
		}
		
		// After 1.6 s, the click-to-continue prompt fades in and the background click is armed.
		yield return new WaitForSeconds(1.6f);
		
		addClickBackgroundFunc();
	}
}
