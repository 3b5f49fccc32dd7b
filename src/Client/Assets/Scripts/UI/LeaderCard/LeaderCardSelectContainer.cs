/*
 * Shows a popup listing leader cards and reports the chosen card through onSelect. It uses the
 * same deferred hide pattern as the other leader card popups. Create and Awake add the container
 * and shortcut components when the prefab lacks them.
 */
using UnityEngine;

public class LeaderCardSelectContainer : MonoBehaviour {
	
	public delegate void OnSelect(int sn);
	public OnSelect onSelect;
	
	protected bool invalid = false;
	protected bool destroyed = false;
	
	public AudioClip openSound;
	public AudioClip closeSound;
	
	private UIShortcutContainerLeaderCardSelect mShortcutContainer;
	
	public static LeaderCardSelectContainer Instance {
		get {
			LeaderCardSelectContainer container = GameObject.FindObjectOfType<LeaderCardSelectContainer>();
			if (container == null || container.destroyed){
				container = Create();
			}else{
				container.invalid = false;
			}
			
			return container;
		}
	}
	
	private static LeaderCardSelectContainer Create(){
		UIRoot uiTopRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Select_Container");
		GameObject container = NGUITools.AddChild(uiTopRoot.gameObject, prefab);

		return NGUITools.AddMissingComponent< LeaderCardSelectContainer>(container);
	}
	
	void Awake(){
		Transform tMainContainer = transform.Find("MainContainer");
		mShortcutContainer = NGUITools.AddMissingComponent<UIShortcutContainerLeaderCardSelect>(tMainContainer.gameObject);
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
	
	public void Hide(){
		this.invalid = true;
	}
	
	public void UpdateView(int selectedSn){
		mShortcutContainer.UpdateView(selectedSn);
	}
	
	/// <summary>
	/// Unknown ids are ignored, so onSelect only receives ids that LeaderCardMgr can resolve.
	/// </summary>
	public void SelectLeaderCard(int id){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(id);
		if(card == null){
			return;
		}

		// The delegate is copied to a local before the null check, and the local is invoked.
		OnSelect temp = onSelect;
		if(temp != null){
			temp(id);
		}

		UIBluredBackground bgd = this.GetComponent<UIBluredBackground>();
		// Sends OnClick to the blurred background object when there is one. DontRequireReceiver
		// avoids an error if nothing on that object handles it.
		if(bgd != null && bgd.bluredBg){
			bgd.bluredBg.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
