/*
 * Fills one stage-reward card of the reward panel from the stage reward table. UpdateView handles
 * a single stage reward, and UpdateGroupView handles the reward at the end of a group. Both write
 * the name and description, lay out up to two reward slots, choose the status overlay from the
 * player's progress, and record the reward id that the Get button requests. Clicking a slot opens
 * a card preview or an item tip; clicking Get sends the request and marks this node as the panel's
 * curNode.
 */
using UnityEngine;
using GameConfig;

/// <summary>
/// 关卡奖励节点
/// </summary>
public class PVEStageRewardNode : MonoBehaviour 
{
    private enum RewardStatus
    {
        HIDE,       //看不见
        NEW,        //未开放
        GET,        //可领取
        DONE        //已领取
    }

    /// <summary>
    /// The id sent by OnGetClick; it holds the group's end reward id when filled by
    /// UpdateGroupView.
    /// </summary>
    public int stageReward;

	// Use this for initialization
	void Start () 
    {
        // Only Reward1 and Reward2 are wired; each collider under them opens a card preview or an
        // item tip on click.
        for (int i = 1; i < 3; ++i)
        {
            Transform node = transform.Find(string.Format("Reward{0}", i));
            if (node != null)
            {
                foreach (BoxCollider2D box in node.GetComponentsInChildren<BoxCollider2D>())
                {
                    UIEventListener.Get(box.gameObject).onClick += OnClickReward;
                }
            }
        }

        UIEventListener.Get(transform.Find("Get").gameObject).onClick += OnGetClick;
    }

    public void UpdateView(StageRewardData rewardData)
    {
        if (rewardData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            StageData stageData = Prop.propStage.Get(rewardData.Stage);

            //update name
            transform.Find("Name").gameObject.GetComponent<UILabel>().text = rewardData.Name;
            //update description
            transform.Find("Desc").gameObject.GetComponent<UILabel>().text = rewardData.Desc;
            //update image
            transform.Find("IconFrame/Icon").gameObject.GetComponent<UISprite>().spriteName = stageData.Photo;
            //update stage reward status
            transform.Find("Get").gameObject.SetActive(false);
            // Get and Mask are both turned off first, so the NEW status shows neither.
            transform.Find("Mask").gameObject.SetActive(false);
            //update stage reward 
            UpdateStageRewardProp(rewardData.Reward);
            UpdateRewardStatus(rewardData);
            stageReward = rewardData.Id;
        }
    }

    public void UpdateGroupView(StageRewardGroup group)
    {
        if (group == null)
        {
            gameObject.SetActive(false);
        }else
        {
            StageRewardData rewardData = Prop.propStageReward.Get(group.EndStageRewardId);
            //update name
            transform.Find("Name").gameObject.GetComponent<UILabel>().text = rewardData.Name;
            //update description
            transform.Find("Desc").gameObject.GetComponent<UILabel>().text = rewardData.Desc;
            //update stage reward status
            transform.Find("Get").gameObject.SetActive(false);
            transform.Find("Mask").gameObject.SetActive(false);
            
            //update stage reward 
            UpdateStageRewardProp(rewardData.Reward);
            UpdateRewardStatus(rewardData);
            stageReward = group.EndStageRewardId;
        }
    }

    private void UpdateStageRewardProp(StageDataReward reward)
    {
        // Both slots are hidden first; only Reward2 is checked for existence.
        int totalReward = reward.TotalReward();

        transform.Find("Reward1").gameObject.SetActive(false);

        Transform tf = transform.Find("Reward2");

        if (tf != null)
        {
            tf.gameObject.SetActive(false);
        }

        int cardID = reward.CardID;
        int itemID = reward.ItemID;
        int coin = reward.Coin;
        int ingot = reward.Ingot;

        // Each slot takes the first kind not yet used, in the order coin, ingot, card, item. If
        // TotalReward gives 2 for a coin-and-item reward, Reward1 shows the coin and Reward2 the
        // item. Slots past totalReward stay hidden.
        for (int i = 0; i < totalReward; ++i)
        {
            tf = transform.Find(string.Format("Reward{0}", (i + 1)));
            if (tf != null)
            {
                tf.gameObject.SetActive(true);
                StageRewardProp rewardProp = tf.GetComponent<StageRewardProp>();

                if (coin > 0)
                {
                    rewardProp.UpdateCoin(reward.Coin);
                    coin = 0;
                }
                else if (ingot > 0)
                {
                    rewardProp.UpdateIngot(reward.Ingot);
                    ingot = 0;
                }
                else if (cardID != 0)
                {
                    rewardProp.UpdateCardInfo(reward.CardID, reward.CardCount);
                    cardID = 0;
                }
                else if (itemID != 0)
                {
                    rewardProp.UpdateItemInfo(reward.ItemID, reward.ItemCount);
                    itemID = 0;
                }
            }
        }
    }

    private void UpdateRewardStatus(StageRewardData rewardData)
    {
        switch (GetRewardStatus(rewardData))
        {
            case RewardStatus.NEW:
                break;
            case RewardStatus.GET:
                transform.Find("Get").gameObject.SetActive(true);
                break;
            case RewardStatus.DONE:
                transform.Find("Mask").gameObject.SetActive(true);
                transform.Find("Mask/Done").gameObject.SetActive(true);
                break;
            case RewardStatus.HIDE:
                transform.Find("Mask").gameObject.SetActive(true);
                transform.Find("Mask/Done").gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Compares the reward id with the player's current reward id and stage. With FightStageReward
    /// 20 and FightStage 5, reward 10 is DONE, and reward 30 is HIDE. Reward 20 is GET if its Stage
    /// is 5, but NEW if its Stage is 6.
    /// </summary>
    private RewardStatus GetRewardStatus(StageRewardData rewardData)
    {
        int curStage = PlayerData.FightStage;
        int curRewardId = PlayerData.FightStageReward;

        // 当前应领取的奖励节点大于正在查看的奖励节点
        if(rewardData.Id < curRewardId)
        {
            return RewardStatus.DONE;
        }

        // 该奖励节点可领取
        if(rewardData.Id == curRewardId)
        {
            // 关卡完成则可领取
            if(curStage >= rewardData.Stage)
            {
                return RewardStatus.GET;
            }

            // 关卡不可领取
            return RewardStatus.NEW;
        }

        return RewardStatus.HIDE;
    }

    private void OnClickReward(GameObject go)
    {
        // A card slot opens the CardDisplay popup for the slot's id. Any other slot shows the
        // item's name and comments in a tip that hides after two seconds.
        if (go.GetComponent<CardSmall>() != null)
        {
            int cardId = go.GetComponentInParent<StageRewardProp>().id;
            var cardDisplay = CardDisplay.Instance;
            cardDisplay.EnableBackgroundClose(true);
            cardDisplay.InitData(cardId);
            cardDisplay.SetPopupScale(true);
        }
        else
        {
            StageRewardProp prop = go.GetComponentInParent<StageRewardProp>();

            ItemData item = Prop.propItem.Get(prop.id);

            Tips tip = Tips.Create(go.GetComponent<UIWidget>(), item.Comments, item.Name);
            tip.Invoke("Hide", 2.0f);
        }
    }

    private void OnGetClick(GameObject go)
    {
        Server.Send(NetProtocol.Server.getStageReward(stageReward));
        PVEStageReward stageRewardPanel = FindObjectOfType<PVEStageReward>();
        // Lets the panel's GetRewardRoutine animate this node's rewards.
        stageRewardPanel.curNode = this;
    }

}
