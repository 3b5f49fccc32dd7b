/*
 * Popup shown while a challenge is prepared: Init writes the opponent name into the message,
 * selects the card set of the player's queue entry and runs a ten-second countdown label. Instance
 * finds or creates the popup, GetInstance only returns an existing active one, and Hide animates
 * it away and clears the cached reference.
 */
using UnityEngine;

//挑战者高亮时小框跳出显示信息 Fame_Prepare_Box

public class FamePrepareBox : MonoBehaviour {

	public AudioClip openSound;
	public AudioClip closeSound;

	private UILabel labelMsg;
	private UILabel labelDesc;
	private int timeCount;
	private string sMsg = string.Empty;
	private string sDesc = string.Empty;

	private static FamePrepareBox instance = null;

	///	<summary>
	///	单例引用
	///	</summary>

	public static FamePrepareBox GetInstance {
		get {
			// An inactive popup is reported as null; this getter never searches or creates.
			if ( instance != null && !instance.gameObject.activeInHierarchy ) {
				return null;
			}
			else {
				return instance;
			}
		}
	}
	
	public static FamePrepareBox Instance {
		get {
			// Searches the scene on every access and creates a popup only if none exists.
			instance = FindObjectOfType(typeof(FamePrepareBox)) as FamePrepareBox;
			if ( instance == null ) {
				instance = Create();
			}

			return instance;
		}
	}

	///	<summary>
	///	创建一个实例
	///	</summary>

	private static FamePrepareBox Create() {
		UIRoot uiRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load("Prefabs/UI/Fame/Fame_Prepare_Box") as GameObject;
		GameObject go = NGUITools.AddChild(uiRoot.gameObject, prefab);
		return NGUITools.AddMissingComponent<FamePrepareBox>(go);
	}

	///	<summary>
	///	关闭面板
	///	</summary>

	public void Hide() {
		Transform mainContainerTran = transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory(mainContainerTran.gameObject, gameObject);
		NGUITools.PlaySound(closeSound);

		// Cleared so GetInstance stops returning a popup that is being destroyed.
		instance = null;
	}

	void Start () {
		NGUITools.PlaySound(openSound);
	}

	void Awake() {
		labelMsg = transform.Find("MainContainer/Message").GetComponent<UILabel>();
		labelDesc = transform.Find("MainContainer/Desc").GetComponent<UILabel>();
	}

	public void Init(string name) {
		sMsg = Localization.Get("Label_480");
		sDesc = Localization.Get("Label_481");

		labelMsg.text = string.Format(sMsg, name);
		
		// Cancelling first keeps a second Init from running two countdowns at once.
		if ( IsInvoking("TimeCounter") ) {
			CancelInvoke("TimeCounter");
		}
		
		FameQueue queue = FameMgr.Instance.GetOneFameQueueByPid(PlayerData.Pid);
		
		if ( queue != null ) {
			Battle.Instance.SelectCardSet(queue.arg.sn);
		}
		
		timeCount = 10;
		labelDesc.text = string.Format(sDesc, timeCount);
		
		InvokeRepeating("TimeCounter", 1f, 1f);
	}

	/// <summary>
	/// Ticks once a second: starting from 10, the label shows 9 after one second and 0 after ten;
	/// the next tick finds 0 and stops the repeat.
	/// </summary>
	private void TimeCounter() {
		if ( timeCount > 0 ) {
			-- timeCount;
			labelDesc.text = string.Format(sDesc, timeCount);
		}
		else {
			timeCount = 0;
			labelDesc.text = string.Format(sDesc, timeCount);
			
			CancelInvoke("TimeCounter");
		}
	}
}
