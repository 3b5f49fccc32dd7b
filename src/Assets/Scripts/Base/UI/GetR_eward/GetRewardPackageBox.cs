/*
 * Shows a popup listing the contents of one gift entry and hands the rewards out when the player
 * confirms. Create reuses the live box or adds the prefab under the top UI root, then UpdateView
 * reads the gift config, builds rewardArr in a fixed order and fills one grid child per reward
 * kind. The commit button shows a hint, calls the commit callback and starts GetReward, which one
 * frame later calls the finish callback and sets invalid. Update then sees invalid, plays the
 * close sound and scales the popup down before destroying it; Hide reaches the same close without
 * the one-frame wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetRewardPackageBox : MonoBehaviour
{
    protected enum RewardType
    {
        None,
        Coin,
        Ingot,
        Card,
        CardPack,
        SkillPoint,
    }

    public AudioClip openSound;
    public AudioClip closeSound;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;

    /// <summary>
    /// invalid asks Update to close the box on its next frame. destroyed records that the close has
    /// started, so the scale-down runs once and Instance stops reusing this object.
    /// </summary>
    protected bool invalid = false;
    protected bool destroyed = false;
    public delegate void NotifyBoxFunc();
    public delegate void FinishGetReward();

    private int _rewardID;
    private GameConfig.StageDataReward reward;
    /// <summary>
    /// Reward kinds in the current gift, in the order they take grid slots.
    /// </summary>
    protected List<RewardType> rewardArr;

    public UILabel _rewardTitle;
    public UIGrid _rewardGrid;
    public UIButton _commitBtn;
    public UILabel _labelCommit;

    protected NotifyBoxFunc OnCommit;
    protected FinishGetReward OnFinish;

    public static GetRewardPackageBox Instance
    {
        get
        {
            GetRewardPackageBox obj = FindObjectOfType<GetRewardPackageBox>();
            // A box that is already scaling down counts as gone, so a fresh one is built. A reused
            // box has invalid cleared, which cancels a close requested earlier in the same frame.
            if (obj == null || obj.destroyed)
            {
                obj = Create();
            }
            else
            {
                obj.invalid = false;
            }
            return obj;
        }
    }

    private static GetRewardPackageBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        // The prefab must stay at this Resources path.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Reward/Get_Reward_Package_Box");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        return go.GetComponent<GetRewardPackageBox>();
    }

    public void Hide()
    {
        GameConfig.GiftData data = GameConfig.Prop.propGift.Get(_rewardID);
        // Shows the same hint as the commit button and calls the finish callback at once; the
        // commit callback is not called here.
        HintContainer.Create(GameConfig.Prop.GetText(21102, data.Title));
        if (OnFinish != null) OnFinish();
        invalid = true;
    }

    private void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    private void Awake()
    {
        rewardArr = new List<RewardType>();
        UIEventListener.Get(_commitBtn.gameObject).onClick = OnClickCommit;
    }

    private void Update()
    {
        // The destroyed flag keeps the close from starting again while the scale-down runs.
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    private void OnClickCommit(GameObject go)
    {
        GameConfig.GiftData data = GameConfig.Prop.propGift.Get(_rewardID);
        HintContainer.Create(GameConfig.Prop.GetText(21102, data.Title));
        if (OnCommit != null) OnCommit();
        // Started by name, so the coroutine method must keep the name GetReward.
        StartCoroutine("GetReward");
    }

    /// <summary>
    /// Callbacks replace any left by an earlier call on a reused box. A null textCommit falls back
    /// to config text 10003.
    /// </summary>
    protected void UpdateView(int rewardID, string textCommit = null, NotifyBoxFunc onCommit = null, FinishGetReward onFinish = null)
    {
        _rewardID = rewardID;
        OnCommit = onCommit;
        OnFinish = onFinish;

        if (textCommit != null)
        {
            _labelCommit.text = textCommit;
        }
        else
        {
            _labelCommit.text = GameConfig.Prop.GetText(10003);
        }
        GameConfig.GiftData data = GameConfig.Prop.propGift.Get(_rewardID);
        reward = data.Reward;
        _rewardTitle.text = data.Title;

        // The list is cleared first because a reused box keeps it. The order is coin, ingot, item
        // pack, card, skill point. A gift with coins and a card gives [Coin, Card], so grid child
        // 0 shows the coins and child 1 the card.
        rewardArr.Clear();
        if (reward.Coin != 0)
            rewardArr.Add(RewardType.Coin);
        if (reward.Ingot != 0)
            rewardArr.Add(RewardType.Ingot);
        if (reward.ItemID != 0)
            rewardArr.Add(RewardType.CardPack);
        if (reward.CardID != 0)
            rewardArr.Add(RewardType.Card);
        if (reward.SkillPoint != 0)
            rewardArr.Add(RewardType.SkillPoint);

        List<Transform> rewards = _rewardGrid.GetChildList();
        for (int i = 0; i < rewards.Count; ++i)
        {
            // Grid children beyond the reward count are hidden. Rewards beyond the child count get
            // no slot.
            if (i + 1 <= rewardArr.Count)
            {
                UpdateReward(rewards[i], rewardArr[i]);
            }
            else
            {
                UpdateReward(rewards[i], RewardType.None);
            }
        }
        _rewardGrid.repositionNow = true;
    }

    private void UpdateReward(Transform trans, RewardType type)
    {
        if (type == RewardType.None)
        {
            NGUITools.SetActive(trans.gameObject, false);
            return;
        }

        // Each slot holds all three widgets under these exact child names. All three are switched
        // on, then the case switches off the two it does not use.
        MoneyReward coins = trans.FindChild("Money_Reward").GetComponent<MoneyReward>();
        RewardProp card = trans.FindChild("Reward_Prop").GetComponent<RewardProp>();
        MoneyReward skillPoint = trans.FindChild("Skill_Point_Reward").GetComponent<MoneyReward>();
        NGUITools.SetActive(trans.gameObject, true);
        NGUITools.SetActive(coins.gameObject, true);
        NGUITools.SetActive(card.gameObject, true);
        NGUITools.SetActive(skillPoint.gameObject, true);
        switch (type)
        {
            case RewardType.Coin:
                NGUITools.SetActive(card.gameObject, false);
                NGUITools.SetActive(skillPoint.gameObject, false);
                coins.UpdateView(MoneyReward.Type.Coin, reward.Coin);
                break;
            case RewardType.Ingot:
                NGUITools.SetActive(card.gameObject, false);
                NGUITools.SetActive(skillPoint.gameObject, false);
                coins.UpdateView(MoneyReward.Type.Ingot, reward.Ingot);
                break;
            case RewardType.Card:
                NGUITools.SetActive(coins.gameObject, false);
                NGUITools.SetActive(skillPoint.gameObject, false);
                // Only card slots get a click handler, which opens the card preview.
                UIEventListener.Get(trans.gameObject).onClick = OnCardClick;
                card.UpdateCardInfo(reward.CardID, reward.CardCount);
                break;
            case RewardType.CardPack:
                NGUITools.SetActive(coins.gameObject, false);
                NGUITools.SetActive(skillPoint.gameObject, false);
                card.UpdateItemInfo(reward.ItemID, reward.ItemCount);
                break;
            case RewardType.SkillPoint:
                NGUITools.SetActive(coins.gameObject, false);
                NGUITools.SetActive(card.gameObject, false);
                skillPoint.UpdateView(MoneyReward.Type.SkillPoint, reward.SkillPoint);
                break;
        }
    }

    private IEnumerator GetReward()
    {
        yield return null;
        if (OnFinish != null) OnFinish();
        invalid = true;
    }

    public void OnCardClick(GameObject go)
    {
        CardDisplay cardDis = CardDisplay.Instance;
        cardDis.InitData(reward.CardID);
        cardDis.SetPopupScale(true);
        cardDis.EnableBackgroundClose(true);
    }


    public static void Create(int rewardID, string strCommit = null, NotifyBoxFunc onCommit = null, FinishGetReward onFinish = null)
    {
        // Either reuses the open box, replacing its content and callbacks, or builds a new one.
        GetRewardPackageBox prefab = Instance;
        prefab.UpdateView(rewardID, strCommit, onCommit, onFinish);
    }
}
