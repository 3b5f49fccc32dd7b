/*
 * Shows a panel for finding another player's mine to plunder. It is in search state when there is
 * no attackable target mine, and in found state otherwise, with the gold or iron look chosen by
 * the target's mine mode. A search click sends `mineLoadOther` and starts `PlayCloudAnimation`.
 * That coroutine plays a cloud cover and a moving search button, then polls the `jsonMine` field
 * that `LoadOther` fills with the server reply. It feeds that reply to `CountryMineMgr` and
 * redraws via `UpdateView`. In found state, a once-per-second repeating invoke counts the target's
 * lock time down, and the static `isRedirecting` flag blocks searching and going back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//掠夺矿派对象容器/挂在SpoliateMineContainer
//判断是找到了(找到-状态)还是未找到(搜索-按钮)
public class SpoliateMineContainer : MonoBehaviour {
	//父级容器
	public MineContainer mineContainer;
	//两种背景图
	public Texture goldMineBG;
	public Texture ironMineBG;

	//找到了(找到-状态)
	GameObject foundObj;
	//搜索(搜索-按钮)
	GameObject searchObj;
	//返回按钮
	UIButton btnBack;
	//搜索的按钮
	UIButton btnSearch;
	//找到的按钮
	UIButton btnFound;
	//搜索-不够时的显示
	GameObject searchPayObj_1;
	//搜索-不够时显示的文字1
	UILabel labelSearchPay_1;
	//找到-不够时的显示
	GameObject searchPayObj_2;
	//找到-搜索功费
	UILabel labelSearchPay_2;
	//找到者-掠夺数量
	UILabel labelGrabNum;
	//掠夺数字的图标
	UISprite grabIcon;
	//搜索-重新搜索
	UIButton btnResearch;
	//当前背景图
	UITexture texBG;
	/// <summary>
	/// The cloud overlay faded in during a search; its texture depth is also used to lift the
	/// search button above it.
	/// </summary>
	TweenAlpha taCloud;
	//剩余时页
	UILabel labelTimePass;
	/// <summary>
	/// The remaining lock time in seconds, decreased by one on each `FinishCountDown` tick.
	/// </summary>
	int startTime_Seconds;
	string strMin;
	string strSecond;
	string str_1;
	
	void Awake () {
		foundObj = transform.FindChild ("Container/Found").gameObject;
		btnFound = foundObj.transform.FindChild ("FoundMine").GetComponent<UIButton> ();
		searchPayObj_2 = foundObj.transform.FindChild ("CoinPay").gameObject;
		labelSearchPay_2 = foundObj.transform.FindChild ("PayLabel").GetComponent<UILabel> ();
		grabIcon = foundObj.transform.FindChild ("GrabNum").GetComponent<UISprite> ();
		labelGrabNum = grabIcon.transform.FindChild ("Num").GetComponent<UILabel> ();
		btnResearch = foundObj.transform.FindChild ("ButtonReSearch").GetComponent<UIButton> ();
		labelTimePass = foundObj.transform.FindChild ("Time").GetComponent<UILabel> ();

		searchObj = transform.FindChild ("Container/Search").gameObject;
		btnSearch = searchObj.transform.FindChild ("SearchMine").GetComponent<UIButton> ();
		searchPayObj_1 = searchObj.transform.FindChild ("CoinPay").gameObject;
		labelSearchPay_1 = searchObj.transform.FindChild ("PayLabel").GetComponent<UILabel> ();

		btnBack = transform.FindChild ("Container/Btn_Back").GetComponent<UIButton> ();
		texBG = transform.FindChild ("Container/BG").GetComponent<UITexture> ();
		taCloud = transform.FindChild ("Container/Cloud").GetComponent<TweenAlpha> ();
		
		UIEventListener.Get (btnBack.gameObject).onClick = OnBtnBackClick;
		UIEventListener.Get (btnResearch.gameObject).onClick = OnBtnSearchClick;
		UIEventListener.Get (btnSearch.gameObject).onClick = OnBtnSearchClick;
		UIEventListener.Get (btnFound.gameObject).onClick = OnBtnFoundClick;

		strMin = Localization.Get ("Label_354");
		strSecond = Localization.Get ("Label_356");
		str_1 = Localization.Get ("Label_384");
	}
	
	public void UpdateView () {
		// Stops any running countdown first, so a previous target's timer cannot keep writing the
		// label after switching states.
		CancelInvoke ("FinishCountDown");
		GameConfig.VipData vipData = GameConfig.Prop.propVip.Get (PlayerData.VipLevel);
		// Free searches left are the VIP allowance minus searches used. For example, 5 free and 3
		// used leaves 2, shown with text 13404; at 0 or below, the coin-cost display is shown
		// instead.
		int searchNum = vipData.FreeMineQueryNum - PlayerData.MineQueryNum;
		CountryMine otherMine = CountryMineMgr.Instance.OtherData;
		if (otherMine == null || !otherMine.CheckCanAttack()) {
			foundObj.SetActive (false);
			searchObj.SetActive (true);

			if (searchNum <= 0) {
				searchPayObj_1.gameObject.SetActive (true);
				labelSearchPay_1.gameObject.SetActive (false);
			} else {
				searchPayObj_1.gameObject.SetActive (false);
				labelSearchPay_1.gameObject.SetActive (true);
				labelSearchPay_1.text = GameConfig.Prop.GetText (13404, searchNum);
			}
			texBG.mainTexture = ironMineBG;
		} else {
			foundObj.SetActive (true);
			searchObj.SetActive (false);

			if (searchNum <= 0) {
				searchPayObj_2.gameObject.SetActive (true);
				labelSearchPay_2.gameObject.SetActive (false);
			} else {
				searchPayObj_2.gameObject.SetActive (false);
				labelSearchPay_2.gameObject.SetActive (true);
				labelSearchPay_2.text = GameConfig.Prop.GetText (13404, searchNum);
			}
			UISprite foundSprite = btnFound.GetComponent<UISprite> ();
			GameConfig.MineralDate mineData = GameConfig.Prop.propMineral.Get (otherMine.Mode);
			// Mode 0 gets the gold sprites, the gold background and the coin icon; any other mode
			// gets the iron set.
			if (mineData.Mode == 0) {
				foundSprite.spriteName = "gold_Digging";
				btnFound.normalSprite = "gold_Digging";
				texBG.mainTexture = goldMineBG;
				grabIcon.spriteName = "icon_coin";
			} else {
				foundSprite.spriteName = "iron_Digging";
				btnFound.normalSprite = "iron_Digging";
				texBG.mainTexture = ironMineBG;
				grabIcon.spriteName = "icon_Iron";
			}
			// The target's `Speed` value is shown as the amount that can be grabbed.
			labelGrabNum.text = otherMine.Speed.ToString ();

			BeginCountDown ();
		}
	}

	//#PlayerData脚本调用该方法为得到更改数量后的
	public void UpdateSearchPay () {
		GameConfig.VipData vipData = GameConfig.Prop.propVip.Get (PlayerData.VipLevel);
		int searchNum = vipData.FreeMineQueryNum - PlayerData.MineQueryNum;
		if (searchNum > 0) {
			// Only a label that is currently visible is rewritten. Once free searches run out, the
			// found view is switched to its coin-cost display.
			if (labelSearchPay_1.gameObject.activeSelf) {
				labelSearchPay_1.text = GameConfig.Prop.GetText (13404, searchNum);
			}
			if (labelSearchPay_2.gameObject.activeSelf) {
				labelSearchPay_2.text = GameConfig.Prop.GetText (13404, searchNum);
			}
		} else {
			searchPayObj_2.gameObject.SetActive (true);
			labelSearchPay_2.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// 木的解锁倒计时/取得当前时间-倒计时
	/// </summary>
	void BeginCountDown () {
		CountryMine otherMine = CountryMineMgr.Instance.OtherData;
		System.TimeSpan ts = otherMine.GetLockTimePass ();
		// Only the Minutes and Seconds parts of the span are counted; for example, 4m30s gives
		// 270.
		startTime_Seconds = ts.Minutes * 60 + ts.Seconds;
		if (IsInvoking ("FinishCountDown")) {
			CancelInvoke ("FinishCountDown");
		}
		// A delay of 0 shows the first value at once, then it repeats every second.
		InvokeRepeating ("FinishCountDown", 0, 1);
	}
	
	void FinishCountDown () {
		// For example, starting at 2 it shows 2s, then 1s, then text 11953 and cancels itself.
		if (startTime_Seconds > 0) {
			labelTimePass.text = GetTimeStrigBySeconds (startTime_Seconds);
			startTime_Seconds--;
		} else {
			labelTimePass.text = GameConfig.Prop.GetText (11953);
			CancelInvoke ("FinishCountDown");
		}
	}

	//不管是从搜索界面到找到界面,还是在找到界面-搜索,通过动画控制具体该做什么
	//刷新搜索次数,是否花费金币
	public void OnBtnSearchClick (GameObject go) {
		if (isRedirecting){
			return;
		}
		GameConfig.VipData vipData = GameConfig.Prop.propVip.Get (PlayerData.VipLevel);
		int searchNum = vipData.FreeMineQueryNum - PlayerData.MineQueryNum;
		if (searchNum <= 0) {
			// When no free searches remain, at least 5 coins are required locally before the
			// request is sent.
			if (PlayerData.Coin < 5) {
				HintContainer.Create (GameConfig.Prop.GetText (10008));
				return;
			}
		}
		// Both buttons stay disabled until the end of `PlayCloudAnimation`, so a second request
		// cannot go out mid-animation.
		EnableBtnSearch (false);
		EnableBtnResearch (false);
		Server.Send (NetProtocol.Server.mineLoadOther ());
		StartCoroutine ("PlayCloudAnimation");
	}

	//搜索按钮的响应
	public void EnableBtnSearch (bool isActive) {
		btnSearch.transform.collider2D.enabled = isActive;
	}

	//重新搜索按钮的响应
	public void EnableBtnResearch (bool isActive) {
		btnResearch.isEnabled = isActive;
	}

	//包括搜索的木父级的放大,搜索的木放在上一层,播放动画
	IEnumerator PlayCloudAnimation () {
		taCloud.PlayForward ();
		mineContainer.OwnPower.GetComponent<TweenAlpha> ().PlayForward ();
		// After 0.2s the button is moved up to searchObj's parent and drawn one depth above the
		// cloud so it stays visible while "SearchMove" plays; `oldDepth` is kept for restoring.
		yield return new WaitForSeconds (0.2f);
		//拖动正在搜索的的那个动画
		btnSearch.transform.localPosition = new Vector3 (0, -60, 0);
		btnSearch.transform.parent = searchObj.transform.parent;
		UISprite spr = btnSearch.transform.GetComponent<UISprite> ();
		int oldDepth = spr.depth;
		spr.depth = taCloud.transform.GetComponent<UITexture> ().depth + 1;
		Animation anima = btnSearch.transform.animation;
		anima.Play ("SearchMove");

		yield return new WaitForSeconds (3f);
		//判断是否收到协议3015
		float startTimer = Time.time;
		// After the 3s animation, polls every frame until `LoadOther` supplies data or 14 more
		// seconds pass, so the wait is at most about 17.2s.
		while (string.IsNullOrEmpty (jsonMine) && Time.time - startTimer < 14) {
			yield return null;
		}

		//收到协议3015刷新界面
		if (!string.IsNullOrEmpty (jsonMine)) {
			//在正在掠夺时,不管是否已经不是敌人,本地清空搜索到的人的卡片
			CountryMine otherMine = CountryMineMgr.Instance.OtherData;
			if (otherMine != null) {
				// The previous target's card is removed under the negated `Xcard` key before the
				// new target data replaces it.
				GameConfig.Prop.propCard.Remove (-otherMine.Xcard);
			}
			CountryMineMgr.Instance.LoadOther (jsonMine);
			UpdateView ();

			// Cleared so the next search waits for a fresh reply rather than reusing this one.
			jsonMine = string.Empty;
		}
		// The button's position, parent and depth are restored, and the fades reversed, whether or
		// not a reply arrived.
		anima.Stop ();
		spr.depth = oldDepth;
		btnSearch.transform.parent = searchObj.transform;
		btnSearch.transform.localPosition = Vector3.zero;

		//这里点击按钮恢复是因为当中各种情况的不恢复
		EnableBtnSearch (true);
		EnableBtnResearch (true);
		
		//缩回效果
		mineContainer.OwnPower.GetComponent<TweenAlpha> ().PlayReverse ();
		taCloud.PlayReverse ();
	}
	
	//接收服务器返回的协议3015s
	string jsonMine = string.Empty;

	public void LoadOther (string strMine) {
		
		// Only stores the reply; parsing happens in the coroutine. A reply stored while no search
		// is running is consumed immediately by the next search's poll.
		jsonMine = strMine;
	}

	//找到-掠夺,打开新界面
	public void OnBtnFoundClick (GameObject go) {
		OpenGrabPanel ();
	}
	
	//找到的状态是请求得到的时间锁定还是按钮点击?
	public void OpenGrabPanel () {
		CountryMine otherMine = CountryMineMgr.Instance.OtherData;
		// Checks again because the lock may have changed since the view was drawn; a blocked
		// target shows text 11953.
		if (!otherMine.CheckCanAttack ()) {
			HintContainer.Create (GameConfig.Prop.GetText (11953));
			return;
		}
		// Opens and initializes the grab panel only when no visible one exists, so repeated clicks
		// do not create duplicates.
		if (GrabTreasurePanel.GetInstance == null) {
			//发送3021协议的判断在面板初始化
			GrabTreasurePanel.Instance.Init ();
		}
	}
	//点击后播放的动画/播放动画,没有动画回调Hide的方法
	public static bool isRedirecting = false;
	public void OnBtnBackClick (GameObject go) {
		if (isRedirecting) {
			return;
		}
		// Fades both this container and the parent container in reverse, then has the parent
		// refresh its grab state.
		gameObject.GetComponent<TweenAlpha>().PlayReverse();
		mineContainer.transform.GetComponent<TweenAlpha> ().PlayReverse ();
		mineContainer.UpdateGrabNew ();
	}

	//根据时间戳得到时分秒(小时不播放)
	string GetTimeStrigBySeconds (int seconds) {
		string timeString = string.Empty;
		// For example, 125 seconds gives minute 2 and second 5. Hours are dropped by the `% 60`,
		// and 0 seconds puts an empty string into `str_1`.
		int minute = (seconds / 60) % 60;
		int second = seconds % 60;
		string resultPassTime = string.Empty;
		if (minute > 0) {
			resultPassTime = minute + strMin + second + strSecond;
		} else if (second > 0){
			resultPassTime = second + strSecond;
		}
		timeString = string.Format (str_1, resultPassTime);
		return timeString;
	}
}
