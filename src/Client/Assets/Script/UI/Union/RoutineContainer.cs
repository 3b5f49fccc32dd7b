/*
 * Runs the routine task popup, a single on-screen panel for the task list. Instance reuses an
 * existing panel or builds one from a prefab. Hide only raises a flag, and the next Update shrinks
 * and destroys the panel. UpdateView refreshes the task list through UIShortcutContainerRoutine
 * and sets the one action button. That button ends unfinished tasks, buys new ones, or claims all
 * rewards, depending on RoutineMgr data and PlayerData. Server replies are expected to call
 * GetReward and GetAllRoutineReward, which start the reward animations.
 */
using UnityEngine;
using System.Collections;

public class RoutineContainer : MonoBehaviour {
	public AudioClip openSound;
	public AudioClip closeSound;
	protected bool invalid = false;
	protected bool destroyed = false;

	/// <summary>
	/// A panel already marked destroyed counts as missing, so a new one is built. Otherwise invalid
	/// is reset. Reading Instance after Hide in the same frame, before Update runs, cancels the
	/// pending close.
	/// </summary>
	public static RoutineContainer Instance{
		get {
			RoutineContainer routineContainer = GameObject.FindObjectOfType<RoutineContainer>();
			if( routineContainer == null || routineContainer.destroyed){
				routineContainer = Create();
			}
			else{
				routineContainer.invalid = false;
			}
			return routineContainer;
		}
	}
	private static RoutineContainer Create() {
		var topRoot = NGUIHelper.GetTopRoot();
		var prefab = Resources.Load<GameObject>("Prefabs/UI/Routine/Routine_Container");
		var go = NGUITools.AddChild(topRoot.gameObject, prefab);
		return go.GetComponent<RoutineContainer>();
	}

	/// <summary>
	/// Sets a flag only. The shrink, the close sound and the destroyed mark all happen on the next
	/// Update, and after that the panel cannot reopen.
	/// </summary>
	public void Hide(){
		invalid = true;

		BootcampStepMgr.Instance.ExecuteAll();
	}

	private OwnBlackDiamond blackDiamond;
	private GoodsPrice rewardDiamond;
	private UIButton btnOpera;
	
	private UIShortcutContainerRoutine mShortcutContainer;
	
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	public float rewardInterval = 0.8f;
	
	void Awake () {
		mShortcutContainer = GetComponent<UIShortcutContainerRoutine>();
		blackDiamond = transform.Find("Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
		
		rewardDiamond = transform.Find("MainContainer/Goods_Price").GetComponent<GoodsPrice>();
		btnOpera = transform.Find("MainContainer/ButtonOpera").GetComponent<UIButton>();
		UIEventListener.Get(btnOpera.gameObject).onClick = OnClickButtonOpera;
	}

	void Start () {
		NGUITools.PlaySound(openSound);
	}

	void Update () {
		// The destroyed check makes the close run only once, even though invalid stays true.
		if(invalid && !destroyed){
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}
	
	/// <summary>
	/// The button label is a text id. With unfinished tasks it uses 15012. With none, it uses 15001
	/// when TaskTime is 0 and 15008 otherwise.
	/// </summary>
	public void UpdateView(){
		var container = this;
		container.StartCoroutine(mShortcutContainer.UpdateView());

		int btnOperaKey = 15008;
		if(PlayerData.TaskTime == 0){
			btnOperaKey = 15001;
		}

		int notFinishedCount = 0;
		int finishedCount = 0;
		var routineMgr = RoutineMgr.Instance;
		foreach(var routine in routineMgr.Data.Values){
			if(routine.NotFinished()){
				notFinishedCount ++;
			}
			if(routine.CanGetReward()){
				finishedCount ++;
			}
		}

		if(notFinishedCount > 0){
			btnOperaKey = 15012;
		}
		// Hidden only when no task is unfinished and at least one reward can be claimed. For
		// example, 0 unfinished and 2 claimable hides the button, while 1 unfinished and 2
		// claimable shows it.
		btnOpera.gameObject.SetActive(finishedCount == 0 && notFinishedCount == 0 || notFinishedCount > 0);
		if(NGUITools.GetActive(btnOpera)){
			btnOpera.GetComponentInChildren<UILabel>().text = GameConfig.Prop.GetText(btnOperaKey);
		}
	}

	/// <summary>
	/// The priority matches UpdateView. Unfinished tasks lead to TaskOver. Otherwise, a nonzero
	/// TaskTime leads to BuyRoutines, and 0 leads to claiming all rewards.
	/// </summary>
	private void OnClickButtonOpera(GameObject go){
		int notFinishedCount = 0;
		var routineMgr = RoutineMgr.Instance;
		foreach(var routine in routineMgr.Data.Values){
			if(routine.NotFinished()){
				notFinishedCount ++;
			}
		}

		bool canNewTask = true;
		if(PlayerData.TaskTime == 0){
			canNewTask = false;
		}
		if(notFinishedCount > 0){
			TaskOver(notFinishedCount);
		}
		else if(canNewTask){
			BuyRoutines();
		}
		else{
			GetAllFinishedReward();
		}
	}
	
	/// <summary>
	/// The cost is 50 ingots per unfinished task, so 3 unfinished tasks cost 150. The request is
	/// sent only after the player confirms in the ExpendBox.
	/// </summary>
	private void TaskOver(int notCount){
		if( BootcampMgr.Instance.CheckBlockById(10062) ) return;
		if(!PlayerData.CheckIngot(notCount * 50, gameObject)) return;
		
		ExpendBox.Create(GameConfig.Prop.GetText(15011, notCount),
                         1, notCount*50, delegate(){
			Server.Send(NetProtocol.Server.buyTaskOver());
		}, null);
	}
	
	/// <summary>
	/// The price comes from QuestCreateCost, indexed by the current TaskNum. Once TaskNum reaches
	/// the array length, a hint is shown and nothing is bought. A price of 0 skips both the
	/// bootcamp block and the ingot check.
	/// </summary>
	private void BuyRoutines(){
		var curNum = PlayerData.TaskNum;
		int[] costArray = GameConfig.DefineValue.QuestCreateCost;
		
		if(curNum >= costArray.Length){
			HintContainer.Create(GameConfig.Prop.GetText(15007));
			return;
		}
		var needIngot = costArray[curNum];
		if(needIngot > 0){
			if( BootcampMgr.Instance.CheckBlockById(10051) ) return;
			if(!PlayerData.CheckIngot(needIngot, gameObject)) return;
		}
		ExpendBox.Create(GameConfig.Prop.GetText(15010, curNum), 1,
                         needIngot, delegate() {
			Server.Send(NetProtocol.Server.buyTask());
		}, null);
	}

	/// <summary>
	/// The mask blocks input during the coin flight. The wait happens only when GetRewardIngot
	/// actually started a flight, so the delay is skipped if the reward widget is hidden.
	/// </summary>
	IEnumerator OnGetReward(UIShortcutRoutine shortcut){
		var mgr = FindObjectOfType<UIWindowManager>();
		mgr.ShowMask();
		bool flyReward = shortcut.GetRewardIngot(audioCoinExplode, audioCoinGain);
		if(flyReward){
			yield return new WaitForSeconds(rewardInterval);
		}
		mgr.HideMask();
		shortcut.UpdateView();
	}
	
	/// <summary>
	/// If no shortcut has this sn, nothing happens. The cast assumes every shortcut in the list is
	/// a UIShortcutRoutine.
	/// </summary>
	public void GetReward(int sn){
		foreach(UIShortcut child in mShortcutContainer.ShortcutList){
			var shortcut = child as UIShortcutRoutine;
			if(shortcut.Sn == sn){
				StartCoroutine(OnGetReward(shortcut));
				break;
			}
		}
	}
	
	/// <summary>
	/// Every routine must be finished before the request goes out. If even one is not, a hint is
	/// shown instead. With no routines at all, the request is sent.
	/// </summary>
	private void GetAllFinishedReward(){
		var routineMgr = RoutineMgr.Instance;
		foreach(var routine in routineMgr.Data.Values){
			if(!routine.IsFinished()){
				HintContainer.Create(GameConfig.Prop.GetText(15009));
				return;
			}
		}
		
		Server.Send(NetProtocol.Server.getAllTaskReward());
	}

	public void GetAllRoutineReward(){
		StartCoroutine(OnGetAllRoutineReward());
	}
	/// <summary>
	/// The black diamond counter fades in from alpha 0. Icons then fly to it from the reward price.
	/// The counter is refreshed after rewardInterval, and the panel view is refreshed after the
	/// same delay, before the mask is lifted.
	/// </summary>
	private IEnumerator OnGetAllRoutineReward(){
		var mgr = FindObjectOfType<UIWindowManager>();
		mgr.ShowMask();
		NGUIHelper.SetAlpha(blackDiamond.gameObject, 0.0f);
		TweenAlpha.Begin(blackDiamond.gameObject, 0.5f, 1.0f);

		var sourceIcon = rewardDiamond.GetIcon();
		var num = rewardDiamond.GetNum();
		var targetIcon = blackDiamond.GetIcon();

		UIFlyTo.Begin(sourceIcon.gameObject, targetIcon.gameObject,
		              "Prefabs/UI/Battle/BattleResultBlackDiamond", num, audioCoinExplode, audioCoinGain);
		blackDiamond.UpdateAfterSeconds(rewardInterval);
		yield return new WaitForSeconds(rewardInterval);
		UpdateView();
		mgr.HideMask();
	}

}
