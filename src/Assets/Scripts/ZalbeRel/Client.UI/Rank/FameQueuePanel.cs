/*
 * Shows the challenger queue of one fame: UpdateView sets the portrait and count, picks which of
 * the jump, attend and exit buttons the local player sees, and syncs the grid rows with the queue.
 * The buttons check the open window, then send cut-in or cancel requests or open FameMain's
 * request panel. RequestUpdateFameQueue reloads a fame record, and a cancel started from the
 * attend flow makes one reload target the old fame instead of the shown one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FameQueuePanel : MonoBehaviour {
	
	private UIGrid gridVideoItem;
	private GameObject prefabVideoItem;
	private UIScrollView scrollView;

	private UISprite spritePortrait;
	private UILabel labelDesc;
	private UIButton btnJump;
	private UIButton btnAttend;
	private UIButton btnExit;
	
	private FameMain fameMain;
	
	/// <summary>
	/// Set by the attend flow so the next RequestUpdateFameQueue reloads specialUpdateFame once.
	/// </summary>
	private bool specialUpdateRequest = false;
	private int specialUpdateFame = 0;

	private int iFamePid;

	///	<summary>
	///	获取当前挑战队列所属名人Pid
	///	</summary>

	public int FamePid {
		get {
			return iFamePid;
		}
	}

	void Awake() {
		gridVideoItem = transform.Find("MainContainer/ScrollView/Grid").GetComponent<UIGrid>();
		scrollView = transform.Find("MainContainer/ScrollView").GetComponent<UIScrollView>();
		prefabVideoItem =  Resources.Load("Prefabs/UI/Fame/FameQueueItem") as GameObject;

		spritePortrait = transform.Find("MainContainer/DescArea/Portrait").GetComponent<UISprite>();
		labelDesc = transform.Find("MainContainer/DescArea/desc").GetComponent<UILabel>();
		btnJump = transform.Find("MainContainer/DescArea/BtnJump").GetComponent<UIButton>();
		btnAttend = transform.Find("MainContainer/DescArea/BtnAttend").GetComponent<UIButton>();
		btnExit = transform.Find("MainContainer/DescArea/BtnExit").GetComponent<UIButton>();

		// Stays null when no FameMain is in the scene; the handlers check it before use.
		fameMain = FindObjectOfType(typeof(FameMain)) as FameMain;
	}

	public void UpdateView(int famePid) {
		iFamePid = famePid;

		int queueCount = FameMgr.Instance.GetOneFameQueueCount(iFamePid);
		Fame fame = FameMgr.Instance.GetOneFameByPid(iFamePid);

		spritePortrait.spriteName = fame.PhotoPath;
		labelDesc.text = string.Format(Localization.Get("Label_470"), queueCount);

		// A fame sees no buttons. A queued player, with order 0 or more, gets exit, plus jump
		// unless already first; a player not in this queue gets only attend.
		if ( FameMgr.Instance.PlayerIsFame(PlayerData.Pid) ) {
			btnJump.gameObject.SetActive(false);
			btnAttend.gameObject.SetActive(false);
			btnExit.gameObject.SetActive(false);
		}
		else {
			int queueOrder = FameMgr.Instance.GetOnePlayerOrderInFameQueue(iFamePid, PlayerData.Pid);
			
			if ( queueOrder >= 0 ) {
				btnAttend.gameObject.SetActive(false);
				btnJump.gameObject.SetActive(queueOrder > 0);
				btnExit.gameObject.SetActive(true);
			}
			else {
				btnJump.gameObject.SetActive(false);
				btnAttend.gameObject.SetActive(true);
				btnExit.gameObject.SetActive(false);
			}
		}

		// Buttons are re-enabled and rehooked on each refresh because the click handlers disable
		// them while a request is pending.
		if ( btnJump.gameObject.activeSelf ) {
			btnJump.isEnabled = true;
			UIEventListener.Get(btnJump.gameObject).onClick = OnBtnJumpClick;
		}
		
		if ( btnAttend.gameObject.activeSelf ) {
			btnAttend.isEnabled = true;
			UIEventListener.Get(btnAttend.gameObject).onClick = OnBtnAttendClick;
		}

		if ( btnExit.gameObject.activeSelf ) {
			btnExit.isEnabled = true;
			UIEventListener.Get(btnExit.gameObject).onClick = OnBtnExitClick;
		}

		// Existing rows are reused by index, missing ones are made from the prefab, and leftover
		// rows are destroyed from the end. Example: 5 rows and 3 entries reuse rows 0 to 2 and
		// destroy rows 4 then 3; 2 rows and 4 entries add 2 rows and destroy none.
		List<Transform> itemChildList = gridVideoItem.GetChildList();
		int originCount = itemChildList.Count;
		int childListIndex = 0;
		
		for ( int i = 0; i < queueCount; i++ ) {
			
			Transform tran = null;

			if ( childListIndex < originCount ) {
				tran = itemChildList[childListIndex];
			}
			
			if ( tran == null ) {
				tran = NGUITools.AddChild(gridVideoItem.gameObject, prefabVideoItem).transform;
			}
			
			FameQueueItem item = tran.GetComponent<FameQueueItem>(); 
			item.UpdateView(iFamePid, i);

			childListIndex ++;
		}
		
		for ( int i = originCount; i > childListIndex; i-- ) {
			Transform tran = itemChildList[i-1];
			NGUITools.Destroy(tran.gameObject);
		}
		
		scrollView.ResetPosition();
		gridVideoItem.repositionNow = true;
	}

	///	<summary>
	///	jump按钮点击
	///	</summary>

	private void OnBtnJumpClick(GameObject go) {
		
		if ( !FameMain.CheckFameOpen() ) {
			HintContainer.Create(GameConfig.Prop.GetText(11610));
			return;
		}

		int orderInQueue = FameMgr.Instance.GetOnePlayerOrderInFameQueue(iFamePid, PlayerData.Pid);
		
		// Order 0 is already first and a negative order means not queued, so neither can cut in.
		if ( orderInQueue <= 0 ) {
			return;
		}
		
		// The place of the player who would be pushed back sets both the price and the place name
		// in the confirmation text.
		int T1 = FameMgr.Instance.GetWillRejectPlayerPlace(iFamePid, orderInQueue);
		int T2 = FameMain.GetRejectPlacePay(T1);
		
		ExpendBox.Create(GameConfig.Prop.GetText(11603, FameMain.GetPlaceName(T1), T2), 1, T2, delegate() { 
			// Ingot is checked again when the player confirms; only then is the button disabled
			// and the cut-in sent.
			if (PlayerData.Ingot < T2)
			{
				HintContainer.Create(GameConfig.Prop.GetText(10009));
			}
			else
			{
				btnJump.isEnabled = false;
				Server.Send(NetProtocol.Server.famousCutIn(iFamePid));
			}
		}, null, null, null);
	}

	///	<summary>
	///	报名按钮点击
	///	</summary>

	private void OnBtnAttendClick(GameObject go) {

		if ( !FameMain.CheckFameOpen() ) {
			HintContainer.Create(GameConfig.Prop.GetText(11610));
			return;
		}

		// A player with no challenges left cannot sign up.
		if ( PlayerData.FamousCount <= 0 ) {
			HintContainer.Create(Localization.Get("Label_475"));
			return;
		}
		
		// A player already signed up to another fame must confirm leaving that queue, whose
		// 1-based position is shown, before the request panel opens for this fame.
		if ( FameMgr.Instance.CheckIsSignIn(PlayerData.Pid) ) {
			Fame oldFame = FameMgr.Instance.FindSignInFame(PlayerData.Pid);
			Fame newFame = FameMgr.Instance.GetOneFameByPid(iFamePid);
			int queueOrder = FameMgr.Instance.GetOnePlayerOrderInFameQueue(oldFame.pid, PlayerData.Pid);
			
			ConfirmBox.Create(GameConfig.Prop.GetText(11609, oldFame.name, queueOrder + 1, newFame.name), delegate() { 
				// These flags make the next RequestUpdateFameQueue reload the old fame's queue
				// rather than the shown one.
				specialUpdateRequest = true;
				specialUpdateFame = oldFame.pid;
				Server.Send(NetProtocol.Server.famousCancel(oldFame.pid));

				if ( fameMain != null ) {
					fameMain.OpenFameRequestPanel(this.iFamePid);
				}
			}, null, null, null);
		}
		else {
			if ( fameMain != null ) {
				fameMain.OpenFameRequestPanel(this.iFamePid);
			}
		}
	}

	///	<summary>
	///	退出按钮点击
	///	</summary>

	private void OnBtnExitClick(GameObject go) {
    		
		if ( !FameMain.CheckFameOpen() ) {
			HintContainer.Create(GameConfig.Prop.GetText(11610));
			return;
		}

		int orderInQueue = FameMgr.Instance.GetOnePlayerOrderInFameQueue(iFamePid, PlayerData.Pid);
		// A cancel is sent only for a player who is actually in this queue.
		if ( orderInQueue < 0 ) {
			return;
		}
		
		btnExit.isEnabled = false;
		Server.Send(NetProtocol.Server.famousCancel(iFamePid));
	}

	public void RequestUpdateFameQueue() {
		// The old fame is reloaded once after an attend-flow cancel, and the shown fame otherwise;
		// a stored 0 falls back to the shown fame.
		FameMain.iBtnState = 0;

		int famousPid = 0;
		
		if ( this.specialUpdateRequest ) {
			famousPid = this.specialUpdateFame;
			this.specialUpdateRequest = false;
			this.specialUpdateFame = 0;
		}
		else {
			famousPid = this.iFamePid;
		}

		if ( famousPid == 0 ) {
			famousPid = this.iFamePid;
		}

		Loading.Begin();
		Server.Send(NetProtocol.Server.loadFamousBySn(famousPid));
	}
}
