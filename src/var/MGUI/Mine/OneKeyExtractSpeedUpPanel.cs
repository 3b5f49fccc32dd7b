/*
 * Drives a popup that speeds up every owned mine at once, paid in either coin or ingot. The panel
 * is a scene singleton that `Create` builds from a prefab placed under the top NGUI root. `Awake`
 * caches its widgets and binds the button. `UpdateView` fills the default text, and toggle changes
 * flow through `OnToggleChange` into `UpdateAllPay`, which reads the selected mode from
 * `GetSpeedMode`. A click checks the player's balance, disables the button and sends the speed-up
 * request; re-enabling it is left to callers of `EnableBtnSpeedUp`.
 */
using UnityEngine;

public class OneKeyExtractSpeedUpPanel : MonoBehaviour {
	#region 静态访问
	static OneKeyExtractSpeedUpPanel instance = null;
	public static OneKeyExtractSpeedUpPanel GetInstance {
		get {
			// Reports a panel that exists but sits inactive in the hierarchy as absent, and unlike
			// `Instance` it never creates one.
			if (instance != null && !instance.gameObject.activeInHierarchy) {
				return null;
			}
			return instance;
		}
	}
	
	//单例模式该方法会自动创建单例，而静态属性Instance则不会自动创建
	public static OneKeyExtractSpeedUpPanel Instance {
		get {
			// Searches the scene on every access and overwrites the cached field; it creates a new
			// panel only when none is found.
			instance = GameObject.FindObjectOfType (typeof(OneKeyExtractSpeedUpPanel)) as OneKeyExtractSpeedUpPanel;
			if (instance == null) {
				instance = Create ();
			}
			return instance;
		}
	}
	
	//程序主动创建面板方法
	static OneKeyExtractSpeedUpPanel Create () {
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject> ("Prefabs/UI/Mine/OneKey_Extract_SpeedUp_Panel");
		GameObject child = NGUITools.AddChild (topRoot.gameObject,prefab);
		// Attaches this script when the prefab lacks it, so `Awake` runs on the new child.
		return NGUITools.AddMissingComponent<OneKeyExtractSpeedUpPanel> (child);
	}
	
	//程序主动关闭面板方法
	public void Hide () {
		Transform mainBg = transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory (mainBg.gameObject, gameObject);
		// Clearing the static makes `GetInstance` return null once the panel is closing.
		instance = null;
	}
	#endregion
	
	#region Mono回调
	private UIButton btnSpeedUp;
	private UISprite payIcom;
	private UILabel payLabel;
	//一键加速的标题
	private UILabel payTitle;
	//标题1中加速比
	private UILabel labelSpeedRate_1;
	//标题2中加速比
	private UILabel labelSpeedRate_2;

	void Awake() {
		btnSpeedUp = transform.FindChild ("MainContainer/ElseArea/ButtonSpeedUp").GetComponent<UIButton> ();
		payIcom = transform.FindChild ("MainContainer/TypeArea/Pay").GetComponent<UISprite> ();
		payLabel = transform.FindChild ("MainContainer/TypeArea/Pay/Num").GetComponent<UILabel> ();
		payTitle = transform.FindChild ("MainContainer/TypeArea/PayTitle").GetComponent<UILabel> ();
		labelSpeedRate_1 = transform.FindChild ("MainContainer/TypeArea/Grid/Type_1/Desc").GetComponent<UILabel> ();
		labelSpeedRate_2 = transform.FindChild ("MainContainer/TypeArea/Grid/Type_2/Desc").GetComponent<UILabel> ();

		UIEventListener.Get (btnSpeedUp.gameObject).onClick = OnClickBtnSpeedUp;
		strPayTitle = Localization.Get ("Label_381");
	}

	//在start函数中防止点击到一半,隐藏该界面
	private bool isStart;
	private string strPayTitle;

	void Start () {
		// Toggles fire `OnToggleChange` during their own initialization, before `Start`; the flag
		// makes those early calls do nothing.
		isStart = true;
	}
	#endregion

	#region UI事件函数
	//每次打开界面都刷新
	public void UpdateView () {
		// Element 0 is the count shown in the title. The pay label reads "0" until a toggle is
		// chosen, because `UpdateAllPay` asks with arguments (2, mode) rather than (1, 0).
		int[] muyaArray = CountryMineMgr.Instance.AllMineSpeedUpCount (1, 0);
		payTitle.text = string.Format (strPayTitle, muyaArray [0]);
		payLabel.text = "0";

		GameConfig.MineralDate mineDate = GameConfig.Prop.propMineral.Get (1);
		string strSpeedRate = Localization.Get ("Label_378");
		// Rates come from mineral config entry 1: Type_1 shows the coin rate and Type_2 the ingot
		// rate, matching mode 0 and mode 1 in `GetSpeedMode`.
		labelSpeedRate_1.text = string.Format (strSpeedRate, mineDate.SpeedUpByCoinRate);
		labelSpeedRate_2.text = string.Format (strSpeedRate, mineDate.SpeedUpByIngotRate);
	}

	public void OnToggleChange () {
		//在进入游戏时,#UIButton脚本调用该方法
		if (isStart) {
			UpdateAllPay ();
		}
	}

	/// <summary>
	/// 一键加速,刷新花费/取得当前选择项的所花付费
	/// </summary>
	public void UpdateAllPay () {
		int speedMode = GetSpeedMode ();
		if (speedMode < 0) {
			return;
		}
		int[] muyaArray = CountryMineMgr.Instance.AllMineSpeedUpCount (2, speedMode);
		payTitle.text = string.Format (strPayTitle, muyaArray [0]);
		if (speedMode == 0) {
			payIcom.spriteName = "icon_coin";
		} else if (speedMode == 1) {
			payIcom.spriteName = "icon_ingot";
		}
		// Element 1 of the same array is the price, shown next to the coin or ingot icon.
		payLabel.text = muyaArray [1].ToString ();
	}

	/// <summary>
	/// 一键加速,点击事件.(点击一定发送3031协议,用后台的判断结果刷新矿的界面,有的需要购买再次刷新)
	/// 先判断是否购买,在发送矿修改的协议
	/// </summary>
	void OnClickBtnSpeedUp (GameObject go) {
		int speedMode = GetSpeedMode ();
		if (speedMode < 0){
			HintContainer.Create (GameConfig.Prop.GetText (11927));
			return;
		}
		int[] muyaArray = CountryMineMgr.Instance.AllMineSpeedUpCount (2, speedMode);
		// A count of 0 means nothing needs speeding up, so the click ends silently with no hint.
		if (muyaArray[0] == 0) {
			//不需要消耗木材,直接return
			return;
		}
		if (speedMode == 0) {
			//判断当前金币是否够购买
			if (PlayerData.Coin < muyaArray [1]) {
				HintContainer.Create (GameConfig.Prop.GetText (10008));
				return;
			}
		} else if (PlayerData.Ingot < muyaArray [1]) {
			//判断当前钻石是否够购买
			HintContainer.Create (GameConfig.Prop.GetText (10009));
			return;
		}
		// The button is disabled before sending so repeated clicks cannot send duplicates; it
		// stays off until `EnableBtnSpeedUp(true)` is called.
		EnableBtnSpeedUp (false);
		Server.Send (NetProtocol.Server.mineSpeedAll (speedMode));
	}

	/// <summary>
	/// 是根据返回的结果来控制btn为禁用
	/// 真正的界面刷新在mineSpeed时
	/// </summary>
	public void EnableBtnSpeedUp (bool isActive) {
		btnSpeedUp.isEnabled = isActive;
	}

	/// <summary>
	/// 得到当前选择的是哪个速度模式,错误返回-1
	/// </summary>
	/// <returns>The speed mode.</returns>
	int GetSpeedMode () {
		//出现toggle没有事件回调,onClick,协议回应 - 界面不刷新
		UIToggle toggle = UIToggle.GetActiveToggle (19);
		// Looks only at toggle group 19. For example, an active toggle named "Type_2" yields 1; no
		// active toggle, or a name matching neither type, yields -1.
		if (toggle != null && toggle.value) {
			string goName = toggle.gameObject.name;
			if (goName.Contains ("Type_1")) {
				return 0;
			} else if (goName.Contains ("Type_2")) {
				return 1;
			}
		}
		return -1;
	}
	#endregion
}
