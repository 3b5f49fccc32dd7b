/*
 * Wraps one node of the genius tree together with its connector line sprites. UpdateView refreshes
 * the node and lights its head lines when it can be upgraded. In that case it also asks the parent
 * LeaderCardMain to light the tail lines of a learned prerequisite.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderCardGeniusUpgrade : MonoBehaviour{
	
	private LeaderCardGenius genius;
	public List<UISprite> headLineList = new List<UISprite>();
	public List<UISprite> tailLineList = new List<UISprite>();
	
	public LeaderCardGenius Genius{
		get{
			return genius;
		}
	}
	
	void Awake(){
		genius = this.transform.Find("Leader_Card_Genius").GetComponent<LeaderCardGenius>();
		// Lets drags that start on the node still scroll the surrounding scroll view.
		NGUITools.AddMissingComponent<UIDragScrollView>(genius.gameObject);
	}
	
	public void UpdateView(int cardId, int geniusId){
		genius.UpdateView(cardId, geniusId, true);

		// Tails start unlit here and are lit later only by a child node calling
		// HighlightParentTail.
		this.HighlightTail(false);
		bool canUpgrade = genius.CanUpgrade;
		this.HighlightHead(canUpgrade);
		if(canUpgrade){
			LeaderCardMain main = base.GetComponentInParent<LeaderCardMain>();
			main.HighlightParentTail(geniusId);
		}
	}
	
	public void HighlightHead(bool value){
		foreach(UISprite spirte in headLineList){
			spirte.enabled = value;
		}
	}
	
	public void HighlightTail(bool value){
		foreach(UISprite spirte in tailLineList){
			spirte.enabled = value;
		}
	}
}
