/*
 * Runs the treasure box popup. The player opens a box, then watches the won money or item fly to
 * its counter or to the bag button. Instance finds or creates the single panel. Awake wires
 * TreasureBox callbacks so that starting an opening locks box and background clicks. The reward
 * coroutines, started by ShowMoneyReward or ShowItemReward, play timed steps and end with
 * OnFinishOpen, which unlocks those clicks again. UpdateView resets the panel to its idle state,
 * and the bag button can load the Bag scene or request item data first.
 */
using UnityEngine;
using System.Collections;
using GalaxyUtility;

public class TreasureBoxPanel : MonoBehaviour {
	private UILabel labelNum;
	private TreasureBox treasureBox;
	private OwnIngot mOwnIngot;
	private OwnCoin mOwnCoin;
	private UIButton btnBag;

	// 网络通信返回后显示 宝箱有多少钱
	public bool showRewardTitle = false;
	private UILabel mRewardTitle;

	public static TreasureBoxPanel Instance{
		get {
			TreasureBoxPanel panel = GameObject.FindObjectOfType<TreasureBoxPanel>();
			if(panel == null){
				panel = Create();
			}
			return panel;
		}
	}
	private static TreasureBoxPanel Create() {
		GLog.Log(string.Format("TreasureBoxPanel.Create"));
		var topRoot = NGUIHelper.GetTopRoot();
		var prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Treasure_Box_Panel");
		var go = NGUITools.AddChild(topRoot.gameObject, prefab);
		return go.GetComponent<TreasureBoxPanel>();
	}

	/// <summary>
	/// True once the bag button has been pressed, because the click handler disables it and nothing
	/// here enables it again.
	/// </summary>
	public bool BtnBagClicked{
		get {
			return !btnBag.isEnabled;
		}
	}

	public bool IsOpening{
		get {
			return treasureBox.IsOpening;
		}
	}

	void Awake(){
		labelNum = transform.Find("MainContainer/Gem/Num").GetComponent<UILabel>();
		treasureBox = transform.Find("MainContainer/Treasure_Box").GetComponent<TreasureBox>();
		treasureBox.onStartOpenTreasureBox = OnStartOpen;
		treasureBox.onClickOpenedTreasureBox = OnClickEmpty;
		labelNum.text = PlayerData.Stone.ToString();

		mRewardTitle = transform.Find("MainContainer/RewardTitle").GetComponent<UILabel>();
		mOwnIngot = transform.Find ("MainContainer/Own_Ingot").GetComponent<OwnIngot>();
		mOwnCoin = transform.Find ("MainContainer/Own_Coin").GetComponent<OwnCoin>();
		btnBag = transform.Find ("MainContainer/ButtonBag").GetComponent<UIButton>();
		UIEventListener.Get (btnBag.gameObject).onClick = OnClickButtonBag;
	}

	public void Hide(){
		PopupScale.ScaleDownAndDestory(GetComponentInChildren<PopupScale>().gameObject, gameObject);
	}
	
	/// <summary>
	/// The box never shows more than 5 stones. For example, Stone = 8 shows 5 and Stone = 3 shows
	/// 3. The coin and ingot counters, the reward title and the bag button are hidden until a
	/// reward sequence shows them again.
	/// </summary>
	public void UpdateView(){
		var maxStone = Mathf.Min(5, PlayerData.Stone);
		treasureBox.UpdateView(maxStone);
		mOwnIngot.GetComponent<UIWidget>().alpha = 0.0f;
		mOwnCoin.GetComponent<UIWidget>().alpha = 0.0f;
		mRewardTitle.alpha = 0.0f;
		btnBag.gameObject.SetActive(false);
	}

	private void OnClickEmpty(){
		UpdateView();
	}

	/// <summary>
	/// Clicks stay locked until a reward coroutine reaches OnFinishOpen.
	/// </summary>
	private void OnStartOpen(){
		treasureBox.EnableBoxClick(false);
		var bluredBg = GetComponent<UIBluredBackground>();
		bluredBg.enabledClick = false;
	}

	private void OnFinishOpen(){
		treasureBox.EnableBoxClick(true);
		var bluredBg = GetComponent<UIBluredBackground>();
		bluredBg.enabledClick = true;
	}

	//点击背包，打开背包
	private void OnClickButtonBag(GameObject go){
		if( BootcampMgr.Instance.CheckBlockById(10006) ) return;
		// Disabling the button stops repeated clicks, and it also makes BtnBagClicked report true.
		btnBag.isEnabled = false;

		Loading.Begin(0.4f);
		// 场景已被加载过， 直接跳入场景
		var extendMgr = ExtendBagMgr.Instance;
		if(extendMgr.IsLoaded){
			StartCoroutine(GApplication.LoadLevel("Bag"));
		}
		else{
			Server.Send(NetProtocol.Server.getItem());
		}
	}

	// moneyType：0 金币， 1 钻石
	public void ShowMoneyReward(int moneyType, int moneyNum){
		StartCoroutine(OnShowMoneyReward(moneyType, moneyNum));
	}

	/// <summary>
	/// With a title the whole sequence takes 3.8 seconds, and without one it takes 2.8: 0.5 s stone
	/// count, 0.5 s reward reveal, 0.8 s flight and 1.0 s pause, plus 1.0 s for the title. Any
	/// moneyType other than 0 or 1 skips the counter animation but still ends in OnFinishOpen.
	/// </summary>
	private IEnumerator OnShowMoneyReward(int moneyType, int moneyNum){
		UILabelCounter.Begin(labelNum, 0.5f, PlayerData.Stone);
		yield return new WaitForSeconds(0.5f);
		
		treasureBox.ShowMoneyReward(moneyType, moneyNum);
		yield return new WaitForSeconds(0.5f);
		
		var moneyReward = treasureBox.MoneyReward;
		var tweenColorAnim = moneyReward.gameObject.AddMissingComponent<TweenColorAnim>();
		tweenColorAnim.PlayAlphaOnly(1.0f, 0.0f, 0.2f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));

		switch (moneyType){
		case 0:
	         // The counter first shows the total minus the reward. PlayerData appears to already
	         // include the reward, so the flight and the later SetDirty refresh visibly add it.
	         mOwnCoin.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - moneyNum).ToString();
			 var transSfx = mOwnCoin.transform.FindChild("IncreaseSfx");
			 TweenAlpha.Begin(mOwnCoin.gameObject, 0.5f, 1.0f);
			 if(transSfx != null){
                TweenAlpha.Begin(transSfx.gameObject, 0.5f, 1.0f);
			 }
		     UIFlyTo.Begin(moneyReward.gameObject, mOwnCoin.GetIcon().gameObject, "Prefabs/UI/Battle/BattleResultCoin", moneyNum, audioCoinExplode, audioCoinGain);
		     yield return new WaitForSeconds(0.8f);
			
			// For coins, every OwnCoin in the scene is marked dirty. The ingot case only refreshes
			// this panel's counter.
			var ownCoins = FindObjectsOfType<OwnCoin>();
			foreach(var ownCoin in ownCoins){
				ownCoin.SetDirty();
			}
			if(transSfx != null){
				var spriteAnim = transSfx.gameObject.AddMissingComponent<SpriteAnim>();
				spriteAnim.PlayLoop(30, 1.0f);
			}
			break;
		case 1:
			mOwnIngot.GetComponentInChildren<UILabel>().text = (PlayerData.Ingot - moneyNum).ToString();
			var transSfx1 = mOwnIngot.transform.FindChild("IncreaseSfx");
			TweenAlpha.Begin(mOwnIngot.gameObject, 0.5f, 1.0f);
			if(transSfx1 != null){
				TweenAlpha.Begin(transSfx1.gameObject, 0.5f, 1.0f);
			}
			UIFlyTo.Begin(moneyReward.gameObject, mOwnIngot.GetIcon().gameObject, "Prefabs/UI/Battle/BattleResultIngot", moneyNum, audioCoinExplode, audioCoinGain);
			yield return new WaitForSeconds(0.8f);
			
			mOwnIngot.SetDirty();
			if(transSfx1 != null){
				var spriteAnim = transSfx1.gameObject.AddMissingComponent<SpriteAnim>();
				spriteAnim.PlayLoop(30, 1.0f);
			}
			break;
		}
		yield return new WaitForSeconds(1.0f);

		if(showRewardTitle){
			int msgId = moneyType == 0 ? 11201 : 11202;
			mRewardTitle.text = GameConfig.Prop.GetText(msgId, moneyNum);
			mRewardTitle.GetComponent<TweenAlpha>().ResetToBeginning();
			mRewardTitle.GetComponent<TweenAlpha>().PlayForward();
			yield return new WaitForSeconds(1.0f);
		}

		OnFinishOpen();
	}

	public void ShowItemReward(int itemId, int num){
		StartCoroutine(OnShowItemReward(itemId, num));
	}

	/// <summary>
	/// The item flies to the bag button, using the extend bag's sprite. Without a title, clicks
	/// unlock when the UIFlyTo on rewardProp reports its animation finished. With a title, they
	/// unlock after two fixed one-second waits instead.
	/// </summary>
	private IEnumerator OnShowItemReward(int itemId, int num){
		UILabelCounter.Begin(labelNum, 0.5f, PlayerData.Stone);
		yield return new WaitForSeconds(0.5f);
			
		treasureBox.ShowItemReward(itemId, num);
		yield return new WaitForSeconds(0.5f);
		
		var rewardProp = treasureBox.RewardProp;
		var tweenColorAnim = rewardProp.gameObject.AddMissingComponent<TweenColorAnim>();
		tweenColorAnim.PlayAlphaOnly(1.0f, 0.0f, 0.2f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));

		btnBag.gameObject.SetActive(true);
		var prefab = UIFlyTo.Begin(rewardProp.gameObject, btnBag.gameObject, "Prefabs/UI/Battle/BattleResultBag", num);
		prefab.GetComponent<UISprite>().spriteName = rewardProp.ExtendBag.spriteName;

		if(showRewardTitle){
			yield return new WaitForSeconds(1.0f);
			mRewardTitle.text = GameConfig.Prop.GetText(11203, num);
			mRewardTitle.GetComponent<TweenAlpha>().ResetToBeginning();
			mRewardTitle.GetComponent<TweenAlpha>().PlayForward();
			yield return new WaitForSeconds(1.0f);
			OnFinishOpen();
		}
		else{
			rewardProp.GetComponent<UIFlyTo>().onAnimFinished = OnFinishOpen;
		}
	}

	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	public AudioClip audioIngotExplode;
	public AudioClip audioIngotGain;
}
