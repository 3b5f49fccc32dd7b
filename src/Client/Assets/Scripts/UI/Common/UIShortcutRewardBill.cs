using UnityEngine;

// A shortcut listing the reward of one row (an item or a card, money, soul, black diamonds, skill points).
public class UIShortcutRewardBill : UIShortcut {
	protected RewardProp rewardProp;
	protected MoneyReward rewardMoney;
	protected MoneyReward rewardSoul;
	protected MoneyReward rewardBlackDiamond;
	protected MoneyReward rewardSkillPoint;

	public RewardProp RewardProp {
		get {
			return rewardProp;
		}
	}

	public MoneyReward RewardMoney {
		get {
			return rewardMoney;
		}
	}

	public MoneyReward RewardSoul {
		get {
			return rewardSoul;
		}
	}

	public MoneyReward RewardBlackDiamond {
		get {
			return rewardBlackDiamond;
		}
	}

	public MoneyReward RewardSkillPoint {
		get {
			return rewardSkillPoint;
		}
	}

	protected virtual void Awake() {
		rewardProp = transform.Find("Reward/RewardProp").GetComponent<RewardProp>();
		rewardMoney = transform.Find("Reward/RewardMoney").GetComponent<MoneyReward>();
		rewardSoul = transform.Find("Reward/RewardSoul").GetComponent<MoneyReward>();
		rewardBlackDiamond = transform.Find("Reward/RewardBlackDiamond").GetComponent<MoneyReward>();
		rewardSkillPoint = transform.Find("Reward/RewardSkillPoint").GetComponent<MoneyReward>();
	}

	public void UpdateReward(GameConfig.StageDataReward reward) {
		if (reward.ItemID > 0) {
			rewardProp.gameObject.SetActive(true);
			rewardProp.UpdateItemInfo(reward.ItemID, reward.ItemCount);
		} else if (reward.CardID != 0) {
			rewardProp.gameObject.SetActive(true);
			rewardProp.UpdateCardInfo(reward.CardID, reward.CardCount);
		} else {
			rewardProp.gameObject.SetActive(false);
		}

		// money: coins (0) or ingots (1)
		if (reward.Ingot > 0) {
			rewardMoney.gameObject.SetActive(true);
			rewardMoney.UpdateView(1, reward.Ingot);
		} else if (reward.Coin > 0) {
			rewardMoney.gameObject.SetActive(true);
			rewardMoney.UpdateView(0, reward.Coin);
		} else {
			rewardMoney.gameObject.SetActive(false);
		}

		UpdateMoney(rewardSoul, 2, reward.Soul);
		UpdateMoney(rewardBlackDiamond, 8, reward.BlackDiamond);
		UpdateMoney(rewardSkillPoint, 7, reward.SkillPoint);

		UIGrid grid = GetComponentInChildren<UIGrid>();
		if (grid != null) {
			grid.repositionNow = true;
		}
	}

	void UpdateMoney(MoneyReward money, int moneyType, int num) {
		if (num > 0) {
			money.gameObject.SetActive(true);
			money.UpdateView(moneyType, num);
		} else {
			money.gameObject.SetActive(false);
		}
	}
}
