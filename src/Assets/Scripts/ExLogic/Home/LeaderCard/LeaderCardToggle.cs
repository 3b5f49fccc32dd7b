/*
 * Shows one leader card entry in the card list. UpdateView binds the id and sets the name, and
 * UpdateNewCount refreshes only the NewCount badge for the bound id. The badge shows when the
 * player has at least 2 skill points and the card's Point is above 0. An unknown id logs an error
 * and leaves the previous id and view in place.
 */
using UnityEngine;

public class LeaderCardToggle : MonoBehaviour 
{
	private int mLeaderCardId;
	private UILabel labelName;
	private GameObject labelCount;

	public int LeaderCardId
	{
		get
		{
			return mLeaderCardId;
		}
	}

	void Awake()
	{
		labelName = transform.Find("Label").GetComponent<UILabel>();
		labelCount = transform.FindChild("NewCount").gameObject;
	}

	public void UpdateView(int leaderCardId)
	{
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(leaderCardId);
		if(card == null)
		{
			GLog.Error("no leader card : " + leaderCardId);
			return;
		}
		labelName.text = card.Name;
		mLeaderCardId = leaderCardId;
		labelCount.SetActive(PlayerData.SkillPoint >= 2 && card.Point > 0);
	}
	public void UpdateNewCount()
	{
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mLeaderCardId);
		if(card == null)
		{
			GLog.Error("no leader card : " + mLeaderCardId);
			return;
		}
		labelCount.SetActive(PlayerData.SkillPoint >= 2 && card.Point > 0);
	}
}
