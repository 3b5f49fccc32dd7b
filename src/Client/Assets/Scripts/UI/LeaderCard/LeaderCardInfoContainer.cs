/*
 * Shows a popup for renaming a leader card and choosing its icon, then sends only the fields that
 * changed. Init must be called after Instance, because it uses the widgets cached in Awake and
 * stores the card id that the commit handler reads. Closing uses the same deferred pattern as the
 * other popups: Hide sets invalid and Update scales down and destroys once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderCardInfoContainer : MonoBehaviour {
	
	protected bool invalid = false;
	protected bool destroyed = false;

	public AudioClip openSound;
	public AudioClip closeSound;

	private UIButton btnCommit;
	private UIInput inputName;
	private UIGrid mGrid;

	private int mLeaderCardId;

	public static LeaderCardInfoContainer Instance {
		get {
			LeaderCardInfoContainer container = GameObject.FindObjectOfType<LeaderCardInfoContainer>();
			if (container == null || container.destroyed){
				container = Create();
			}else{
				container.invalid = false;
			}
			
			return container;
		}
	}
	
	private static LeaderCardInfoContainer Create(){
		UIRoot uiTopRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Info_Container");
		GameObject container = NGUITools.AddChild(uiTopRoot.gameObject, prefab);

		return container.GetComponent<LeaderCardInfoContainer>();
	}

	void Awake(){
		Transform tMainContainer = transform.Find("MainContainer");
		
		btnCommit = tMainContainer.Find("BtnCommit").GetComponent<UIButton>();
		UIEventListener.Get(btnCommit.gameObject).onClick = OnClickButtonCommit;

		inputName = tMainContainer.Find("Name/Input").GetComponent<UIInput>();
		
		mGrid = tMainContainer.Find("Icon/Grid").GetComponent<UIGrid>();
	}
	
	public void Hide(){
		this.invalid = true;
	}
	
	void Start(){
		NGUITools.PlaySound(openSound);
	}
	
	void Update(){
		if (invalid && !destroyed){
			PopupScale.ScaleDownAndDestory(this.transform.FindChild("MainContainer").gameObject, this.gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}		
	}
	
	void OnClickButtonCommit(GameObject go){
		string name = inputName.value;
		// Names longer than 4 characters are rejected with a hint, and the popup stays open.
		if(name.Length > 4){
			HintContainer.Create(GameConfig.Prop.GetText(21023, 4));
			return;
		}
		// The icon toggles share group 11, set in Init. The chosen icon is the grid index of the
		// shortcut that holds the active toggle.
		UIToggle toggle = UIToggle.GetActiveToggle(11);
		UIShortcutLeaderCard sc = toggle.GetComponentInParent<UIShortcutLeaderCard>();
		int icon = mGrid.GetIndex(sc.transform);

		bool send = false;
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mLeaderCardId);
		if(!name.Equals(card.Name)){
			Server.Send(NetProtocol.Server.updXcardName(mLeaderCardId, name));
			send = true;
		}
		if(card.Icon != icon){
			Server.Send(NetProtocol.Server.updXcardIcon(mLeaderCardId, icon));
			send = true;
		}
		// Loading starts only when at least one request went out; otherwise any running loading
		// indicator is ended.
		if(send){
			Loading.Begin(0.4f);
		}else{
			Loading.End();
		}
		
		Hide();
	}

	/// <summary>
	/// Puts every icon toggle in group 11 and marks as starting active only the one whose grid
	/// index equals the card's stored icon.
	/// </summary>
	public void Init(int cardId){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(cardId);
		inputName.defaultText = card.Name;
		inputName.value = card.Name;
		
		List<Transform> childList = mGrid.GetChildList();
		for(int i = 0; i < childList.Count; i++){
			UIToggle toggle = childList[i].GetComponentInChildren<UIToggle>();
			toggle.group = 11;
			toggle.startsActive = card.Icon == i;
		}

		mLeaderCardId = cardId;
	}
}
