using UnityEngine;

// One VIP level of the VIP info list: its level, its gift and the button that takes the gift once the
// player has reached the level (getVipLevelGift); GetReward plays the taking when the server granted it.
public class VipLevelInfo : MonoBehaviour {
	int mLevel;
	bool mWaitReward = false;		// the player asked for this level's gift

	VipLevel vipLevel;
	UILabel labelComments;
	RewardProp rewardProp;
	MoneyReward rewardIngot;
	UIButton btnGetReward;
	GameObject objTaken;

	void Awake() {
		vipLevel = GetComponentInChildren<VipLevel>();
		labelComments = transform.Find("Description").GetComponent<UILabel>();
		rewardProp = transform.Find("Reward/Reward_Prop").GetComponent<RewardProp>();
		rewardIngot = transform.Find("Reward/Money_Reward").GetComponent<MoneyReward>();
		btnGetReward = transform.Find("ButtonGetReward").GetComponent<UIButton>();
		objTaken = transform.Find("Taken").gameObject;
		UIEventListener.Get(btnGetReward.gameObject).onClick = OnClickGetReward;
	}

	public void UpdateView(int level) {
		mLevel = level;
		GameConfig.VipData data = GameConfig.Prop.propVip.Get(level);
		vipLevel.SetValue(level);
		if (data == null) {
			return;
		}
		labelComments.text = data.Comments;

		GameConfig.VipDataReward reward = data.Reward;
		if (reward != null && reward.ItemID > 0) {
			rewardProp.gameObject.SetActive(true);
			rewardProp.UpdateItemInfo(reward.ItemID, reward.ItemCount);
		} else if (reward != null && reward.CardID != 0) {
			rewardProp.gameObject.SetActive(true);
			rewardProp.UpdateCardInfo(reward.CardID, reward.CardCount);
		} else {
			rewardProp.gameObject.SetActive(false);
		}
		if (reward != null && reward.Ingot > 0) {
			rewardIngot.gameObject.SetActive(true);
			rewardIngot.UpdateView(1, reward.Ingot);
		} else {
			rewardIngot.gameObject.SetActive(false);
		}

		bool taken = level <= PlayerData.VipGiftLevel;
		objTaken.SetActive(taken);
		btnGetReward.gameObject.SetActive(!taken);
		btnGetReward.isEnabled = !taken && level == PlayerData.VipGiftLevel + 1 && level <= PlayerData.VipLevel;
	}

	void OnClickGetReward(GameObject go) {
		mWaitReward = true;
		btnGetReward.isEnabled = false;
		Server.Send(NetProtocol.Server.getVipLevelGift());
	}

	// the gift this row asked for has been granted: show it taken
	public bool GetReward() {
		if (!mWaitReward || mLevel > PlayerData.VipGiftLevel) {
			return false;
		}
		mWaitReward = false;
		UpdateView(mLevel);
		return true;
	}
}
