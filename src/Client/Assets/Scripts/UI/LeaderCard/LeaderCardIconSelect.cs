/*
 * Shows a grid of icon choices for a leader card and sends the chosen icon's index to the server.
 * The first Update fills the grid, and each later Active call refills it. Active also hides the
 * target's sprites, which OnDisable shows again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderCardIconSelect : MonoBehaviour {
	
	public UIShortcutLeaderCard target;
	
	private UIGrid mGrid;
	private bool mStarted;
	
	void Awake(){
		mGrid = this.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
	}
	
	/// <summary>
	/// Fills the grid once, on the first frame, not in Awake.
	/// </summary>
	void Update(){
		if(!mStarted){
			InitIcons();
			mStarted = true;
		}
	}
	
	private void InitIcons(){
		string currentIconName = target.SpriteIcon.spriteName;
		List<string> iconList = new List<string>(UIShortcutLeaderCard.IconList);
		int currentIconIndex = iconList.IndexOf(currentIconName);
		
		List<Transform> childList = mGrid.GetChildList();
		// Child names must parse as integers, so "10" sorts after "9"; any other name makes
		// int.Parse throw.
		childList.Sort((x, y)=>{
			int n = int.Parse(x.name);
			int m = int.Parse(y.name);
			return n - m;
		});
		for(int i = 0; i < childList.Count; i++){
			UIShortcutLeaderCard card = childList[i].GetComponent<UIShortcutLeaderCard>();
			// Slot 0 gets the icon before the current one, so slot 1 shows the current icon; with
			// 5 children and current index 2, slot 0 gets (2+0+4)%5 = 1.
			card.SpriteIcon.spriteName = iconList[(currentIconIndex + i + childList.Count - 1) % childList.Count];
			UIEventListener.Get(card.SpriteBackground.gameObject).onClick = OnClickIcon;
		}
	}
	
	public void Active(){
		this.gameObject.SetActive(true);
		target.SpriteIcon.enabled = false;
		target.SpriteBackground.enabled = false;
		
		if(mStarted){
			InitIcons();
		}
	}
	
	private void OnClickIcon(GameObject go){
		UIShortcutLeaderCard card = go.GetComponentInParent<UIShortcutLeaderCard>();
		string name = card.SpriteIcon.spriteName;
		
		List<string> iconList = new List<string>(UIShortcutLeaderCard.IconList);
		int index = iconList.IndexOf(name);
		
		Loading.Begin(0.4f);
		LeaderCardMain main = base.GetComponentInParent<LeaderCardMain>();
		int id = main.SelectCardId;
		LeaderCard card2 = LeaderCardMgr.Instance.GetCardById(id);
		
		// Picking the card's existing icon closes the panel and ends the loading started above
		// without sending anything.
		if(card2.Icon == index){
			Loading.End();
			this.gameObject.SetActive(false);
			return;
		}
		// Loading is not ended here, and the panel stays open.
		Server.Send(NetProtocol.Server.updXcardIcon(id, index));
	}

	void OnDisable(){
		target.SpriteIcon.enabled = true;
		target.SpriteBackground.enabled = true;
	}
}
