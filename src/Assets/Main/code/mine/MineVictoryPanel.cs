/*
 * Plays the victory panel after a mine battle and hands out its single resource reward. Create
 * reuses a panel already in the scene or instantiates the prefab under the top UI root. Show only
 * arms a callback, and the plate animation starts once the blurred background reports it is ready.
 * After the plate settles, the mineral config for CountryMineMgr.Instance.OtherData decides the
 * reward: mode 0 shows coin and mode 1 shows iron, each followed by the reward button. With no
 * data or any other mode, the panel goes straight to the click-to-continue prompt, which is also
 * where pressing the button ends after the reward icons fly to the owned counter.
 */
using System.Collections;
using UnityEngine;

public class MineVictoryPanel : MonoBehaviour
{

    [HideInInspector]
    public EventDelegate.Callback onClickBackground = null;
	
	/// <summary>
	/// These clips are passed to UIFlyTo.Begin; the Exp pair is the one used for the iron flight in
	/// mode 1.
	/// </summary>
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	public AudioClip audioExpExplode;
	public AudioClip audioExpGain;
	
	#region life cycle
	
	void Awake ()
	{
		// The ButtonGetReward child must exist in the prefab, otherwise reading gameObject on the
		// null result throws here.
		GameObject button = transform.FindChild("ButtonGetReward").gameObject;
		UIEventListener.Get(button).onClick = onButtonGetRewardClick;
	}
	
	/// <summary>
	/// Returns the panel already in the scene if there is one, so calling it twice while the panel
	/// exists yields the same instance rather than a second prefab.
	/// </summary>
	public static MineVictoryPanel Create()
	{
		MineVictoryPanel panel = GameObject.FindObjectOfType<MineVictoryPanel>();
		if(panel == null){
			UIRoot root = NGUIHelper.GetTopRoot();
			GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Mine_Victory_Panel");
			GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
			obj.transform.localScale = Vector3.one;
			panel = obj.GetComponent<MineVictoryPanel>();
		}
		
		return panel;
	}
	
	#endregion
	
	#region function	
	
	public void Show()
	{
        UIBluredBackground background = GetComponent<UIBluredBackground>();
        // Nothing plays yet: playVictoryAnim starts only when UIBluredBackground invokes this
        // callback, and assigning it replaces any earlier callback.
        background.onBluredBgFetched = new UIBluredBackground.OnBluredBgFetched(show);
	}
	
	void show()
	{		
        StartCoroutine(playVictoryAnim());
	}
	
	IEnumerator playVictoryAnim()
	{
		GameObject plate = transform.FindChild("VictoryPlate").gameObject;
		plate.animation.Play("VictoryPlateShow");
		// Waiting the clip's own length keeps the move-up from overlapping the show clip.
		yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);
		
		const float moveupTime = 0.3f;
		// Move and shrink run in parallel over the same 0.3s, so the plate ends 200 units higher
		// at 0.8 scale.
		NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero,
		                                                        new Vector3(0, 200, 0), 
		                                                        moveupTime, 
		                                                        GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR),
		                                                        TweenPosAnim.Space.LOCAL);
		
		NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 
		                                                         0.8f*Vector3.one,
		                                                         moveupTime, 
		                                                         GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR) 
			                                                 );

		// 0.3s for the move plus a 0.3s pause before the reward appears.
		yield return new WaitForSeconds(moveupTime+0.3f);	
		// Without mine data there is no reward to show or claim, so the prompt is armed at once.
		if(CountryMineMgr.Instance.OtherData != null){
			ShowReward ();
		}else{
			addClickBackgroundFunc();
		}
	}

	void ShowReward()
	{
		StartCoroutine(OnShowReward());
	}

	IEnumerator OnShowReward()
	{
		GameObject coin = transform.Find("Reward/Coin").gameObject;
		GameObject iron = transform.Find("Reward/Iron").gameObject;
		GameObject rewardButton = transform.Find("ButtonGetReward").gameObject;
		GameObject rewardTitle = transform.Find("Reward/Title").gameObject;

		CountryMine mine = CountryMineMgr.Instance.OtherData;
		// data.Mode picks the resource, while mine.Speed is the amount both displayed here and
		// flown in playGetRewardAnim.
		GameConfig.MineralDate data = GameConfig.Prop.propMineral.Get(mine.Mode);

		NGUITools.AddMissingComponent<TweenColorAnim>(rewardTitle).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));

		bool isShowBtn = false;
		// Modes 0 and 1 exclude each other, so at most one reward fades in; any other mode leaves
		// isShowBtn false.
		if(data.Mode == 0){
			isShowBtn = true;
			coin.GetComponentInChildren<UILabel>().text = mine.Speed.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(coin).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.5f);	
		}
		if(data.Mode == 1){
			isShowBtn = true;
			iron.GetComponentInChildren<UILabel>().text = mine.Speed.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(iron).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.5f);	
		}

		if (isShowBtn) {
			NGUITools.AddMissingComponent<TweenColorAnim>(rewardButton).Play(new Color(1,1,1,0), new Color(1,1,1,1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}else{
			// With no reward the button stays hidden and could never be pressed, so the prompt
			// must be armed here or the panel would never close.
			addClickBackgroundFunc();
		}
	}

	private void addClickBackgroundFunc()
	{
		if(onClickBackground != null){
			EventDelegate evenFun = new EventDelegate(onClickBackground);
			// oneShot removes the handler after its first call, so one background click fires
			// onClickBackground once.
			evenFun.oneShot = true;
			gameObject.GetComponent<UIBluredBackground>().click.Add(evenFun);
		}

		
		GameObject clickBackToContinue = transform.FindChild("ClickToContinue").gameObject;

		TweenColorAnim tweenColorAnim = clickBackToContinue.AddComponent<TweenColorAnim>();
		tweenColorAnim.PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		TweenScale scale = clickBackToContinue.GetComponent<TweenScale>();
		scale.PlayForward();
	}

	private void onButtonGetRewardClick(GameObject button)
	{
		// Disabling the button first stops a second click from starting a second reward flight.
		NGUIHelper.EnableButtonClick(button, false);
		NGUITools.AddMissingComponent<TweenColorAnim>(button).PlayAlphaOnly(1, 0, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		
		StartCoroutine(playGetRewardAnim());
	}	
	
	IEnumerator playGetRewardAnim()
	{
		CountryMine mine = CountryMineMgr.Instance.OtherData;
		GameConfig.MineralDate data = GameConfig.Prop.propMineral.Get(mine.Mode);
		
		int iNum = mine.Speed;
		bool isShow = false;
		 
		if(data.Mode == 0){
			isShow = true;
			// The counter starts at the balance minus the reward, clamped at zero; with Coin 150
			// and Speed 50 it shows 100, and with Coin 30 it shows 0, then OwnCoin refreshes it
			// after 0.8s.
			int old = Mathf.Max(0, PlayerData.Coin - iNum);
			GameObject ownCoin = transform.FindChild("Own_Coin").gameObject;
			ownCoin.GetComponentInChildren<UILabel>().text = old.ToString();
			ownCoin.GetComponent<TweenAlpha>().PlayForward();

			UIFlyTo.Begin(transform.FindChild("Reward/Coin/Sprite").gameObject, ownCoin.transform.FindChild("Icon").gameObject, "Prefabs/UI/Battle/BattleResultCoin", iNum, audioCoinExplode, audioCoinGain);
			
			ownCoin.GetComponent<OwnCoin>().UpdateAfterSeconds(0.8f);
		}
		
		if(data.Mode == 1){
			isShow = true;
			int old = Mathf.Max(0, PlayerData.Iron - iNum);
			GameObject ownIron = transform.FindChild("Own_Iron").gameObject;
			ownIron.GetComponentInChildren<UILabel>().text = old.ToString();
			ownIron.GetComponent<TweenAlpha>().PlayForward();
			
			UIFlyTo.Begin(transform.FindChild("Reward/Iron/BattleResultGem").gameObject, ownIron.transform.FindChild("Icon").gameObject, "Prefabs/UI/Battle/BattleResultIron", iNum, audioExpExplode, audioExpGain);
			
			ownIron.GetComponent<OwnIron>().UpdateAfterSeconds(0.8f);		
		}
		
		if(isShow){
			// The 1.6s wait lets the flight and the counter refresh finish before the prompt
			// appears; when neither mode matched, the prompt comes at once.
			yield return new WaitForSeconds(1.6f);						
		}
						
		addClickBackgroundFunc();
	}
	
	#endregion
}
