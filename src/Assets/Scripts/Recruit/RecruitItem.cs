/*
 * Shows one recruit entry: a chain of achievements for an item id, with a progress bar, milestone
 * labels, the reward of the current tier and the animation that plays when that reward is claimed.
 * UpdateView must run first, because it stores the item id and achievement list that UpdateReward,
 * the click handlers and the reward coroutine all read. UpdateReward chooses showRewardNum, the
 * tier whose reward is shown, and sets mItemState to Reward when that tier can be claimed. After a
 * claim, GetReward starts OnGetReward, which flies each shown reward to its counter or button in
 * turn and uses transTmp to park and restore each target's parent. It then calls UpdateReward to
 * move on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecruitItem : MonoBehaviour
{
    public enum ItemState
    {
        Default,
        Reward,
        Rewarding,
    }

    public UILabel itemTitle;
    public ProgressRoll progress;
    public UISlider progressBg;
    public UISprite progressFrame;
    public GameObject beginDegree;
    public GameObject endDegree;
    public UILabel descriptionLabel;

    /// <summary>
    /// Default means nothing can be claimed, and Reward means the shown tier can be claimed.
    /// Rewarding blocks further claims until UpdateReward recomputes the state.
    /// </summary>
    ItemState mItemState;
    /// <summary>
    /// Seconds a reward item tip stays up before Hide is invoked on it.
    /// </summary>
    public float tipsStay = 3;
    /// <summary>
    /// Each flight in OnGetReward waits twice this value, 1.6 seconds with the default.
    /// </summary>
    public float rewardInterval = 0.8f;

    UISprite spriteHighlight;

    UIGrid rewardGrid;
    UISprite rewardPhoto;
    MoneyReward rewardMoney;
    RewardProp rewardProp;
    MoneyReward rewardSkillPoint;
    MoneyReward BlackDiamondReward;

    /// <summary>
    /// Original parent of the HUD element a GetReward helper moved under the container. OnGetReward
    /// puts the element back and clears this field before the next helper overwrites it.
    /// </summary>
    Transform transTmp;
    int mItemId;

    /// <summary>
    /// Achievements for mItemId in tier order. The bar's count, title and description come from
    /// index 0, and the last entry's finish value is the bar's maximum.
    /// </summary>
    List<Achievement> achArr;

    void Awake()
    {
        showRewardNum = 0;
        progress.SetTween(ProgressRoll.TweenDirection.Forward);

        spriteHighlight = transform.Find("Main/Highlight").GetComponent<UISprite>();

        rewardGrid = transform.Find("Main/Grid").GetComponent<UIGrid>();
        rewardPhoto = rewardGrid.transform.Find("Photo").GetComponent<UISprite>();
        rewardMoney = rewardGrid.transform.Find("Reward/Money_Reward").GetComponent<MoneyReward>();
        rewardProp = rewardGrid.transform.Find("Reward/Reward_Prop").GetComponent<RewardProp>();
        rewardSkillPoint = rewardGrid.transform.Find("Reward/Skill_Point_Reward").GetComponent<MoneyReward>();
        BlackDiamondReward = rewardGrid.transform.Find("Reward/BlackDiamond_Reward").GetComponent<MoneyReward>();

        // Clicking the entry or its highlight opens the achievement list; clicking the bag or card
        // icon of the prop reward shows its tip.
        UIEventListener.Get(gameObject).onClick = OnClickButtonShow;
        UIEventListener.Get(spriteHighlight.gameObject).onClick = OnClickButtonShow;
        if (rewardProp.ExtendBag!=null)
        {
            UIEventListener.Get(rewardProp.ExtendBag.gameObject).onClick = OnClickRewardProp;
        }
        if (rewardProp.CardSmall!=null)
        {
            UIEventListener.Get(rewardProp.CardSmall.gameObject).onClick = OnClickRewardProp;
        }
    }

    void OnClickRewardProp(GameObject go)
    {
        ShowTips();
    }

    public void UpdateView(int itemId)
    {
        mItemId = itemId;
        achArr = AchievementMgr.Instance.GetOneRecruitItemAchievementList(itemId);
        // achArr must hold at least one achievement, or these index reads throw
        // ArgumentOutOfRangeException.
        int finishPoint = achArr[achArr.Count - 1].Config.Finish.Num;
        // Progress is capped at the last tier's target. With targets 10, 50 and 100 and a count of
        // 130, the bar shows 100/100 and progressBg.value is 1.
        int currentPoint = Mathf.Min(achArr[0].Num, finishPoint);
        
        UILabelCounter lable = progress.GetComponentInChildren<UILabelCounter>();

        // The first {0} is inserted literally, so the counter's format keeps a {0} placeholder,
        // for example "{0}/100".
        lable.strFormat=string.Format("{0}/{1}", "{0}", finishPoint);
        progress.SetPoint(currentPoint, finishPoint);
        progressBg.value = (float)currentPoint / finishPoint;

        int progressWidth = progressFrame.width;
        GameObject tmp;
        for (int i = 0; i < achArr.Count; ++i)
        {
            // Only tiers with Submark 1 get a milestone label. The last tier reuses endDegree, and
            // each earlier one is a copy of beginDegree.
            if (achArr[i].Config.Submark == 1)
            {
                if (i < achArr.Count - 1)
                {
                    tmp = NGUITools.AddChild(beginDegree.transform.parent.gameObject, beginDegree);
                    Vector3 position = beginDegree.transform.localPosition;
                    float percent = (float)achArr[i].Config.Finish.Num / (float)finishPoint;
                    // Positions below 4% of the bar are pushed to 4%. On a 400-wide frame, a
                    // target of 2 out of 100 moves the copy 16 units right instead of 8, and 50
                    // out of 100 moves it 200.
                    float realPercent = percent < 0.04f ? 0.04f : percent;
                    position.x += progressWidth * realPercent;
                    tmp.transform.localPosition = position;
                }
                else
                {
                    tmp = endDegree;
                }
                tmp.GetComponent<UILabel>().text = achArr[i].Config.Finish.Num.ToString();
            }
        }
        tmp = null;

        itemTitle.text = achArr[0].Config.Subtypetitle;
        descriptionLabel.text = achArr[0].Config.Sumdescription;
        UpdateReward();
        rewardGrid.repositionNow = true;
    }

    int showRewardNum;

    public void UpdateReward()
    {
        bool canReward = false;
        showRewardNum = 0;
        for (int i = 0; i < achArr.Count; ++i)
        {
            // Tiers are checked in order. A reached and already claimed tier points the display at
            // the next one, capped at the last index. The first reached but unclaimed tier is
            // shown and stops the scan. With three tiers, tier 0 claimed and tier 1 reached but
            // unclaimed, showRewardNum ends at 1 and the state is Reward; if no tier is reached,
            // it stays 0.
            if (achArr[i].Num >= achArr[i].Config.Finish.Num)
            {
                if (achArr[i].IsFinished)
                {
                    showRewardNum = i + 1 > achArr.Count - 1 ? achArr.Count - 1 : i + 1;
                }
                else
                {
                    canReward = true;
                    mItemState = ItemState.Reward;
                    showRewardNum = i;
                    break;
                }
            }
        }
        if (canReward == false)
        {
            mItemState = ItemState.Default;
        }
        // Keeps the index within achArr for the lookups below.
        showRewardNum = Mathf.Min(showRewardNum, achArr.Count - 1);
        GameConfig.StageDataReward reward = achArr[showRewardNum].Config.Reward;
        if (reward.Photo>0)
        {
            rewardPhoto.spriteName = GameConfig.Prop.propPortrait.Get(reward.Photo).Photo;
            rewardPhoto.GetComponent<UIButton>().normalSprite = rewardPhoto.spriteName;
        }
        
        rewardPhoto.gameObject.SetActive(reward.Photo > 0);
        // Coin and ingot share one money widget, and coin wins when both are set. Money type 0 is
        // coin and 1 is ingot, which GetRewardCoin and GetRewardIngot check. The prop widget
        // likewise prefers ItemID over CardID.
        rewardMoney.gameObject.SetActive(reward.Coin > 0 || reward.Ingot > 0);
        if (reward.Coin > 0)
        {
            rewardMoney.UpdateView(0, reward.Coin);
        }
        else if (reward.Ingot > 0)
        {
            rewardMoney.UpdateView(1, reward.Ingot);
        }
        rewardProp.gameObject.SetActive(reward.ItemID > 0 || reward.CardID > 0);
        if (reward.ItemID > 0)
        {
            rewardProp.UpdateItemInfo(reward.ItemID, reward.ItemCount);
        }
        else if (reward.CardID > 0)
        {
            rewardProp.UpdateCardInfo(reward.CardID, reward.CardCount);
        }
        rewardSkillPoint.gameObject.SetActive(reward.SkillPoint > 0);
        if (reward.SkillPoint>0)
        {
            rewardSkillPoint.UpdateView(7, reward.SkillPoint);
        }

        BlackDiamondReward.gameObject.SetActive(reward.BlackDiamond > 0);
        if (reward.BlackDiamond > 0)
        {
            BlackDiamondReward.UpdateView(8, reward.BlackDiamond);
        }

        // The highlight appears only while a reached tier is unclaimed.
        spriteHighlight.gameObject.SetActive(canReward);
    }

    void OnClickButtonReward(GameObject go)
    {
        // Claims are accepted only in the Reward state. Switching to Rewarding before GetReward
        // makes repeated clicks do nothing until UpdateReward runs again.
        if (mItemState != ItemState.Reward)
        {
            return;
        }
        Achievement achievement = achArr[showRewardNum];
        if (achievement.CheckFinish())
        {
            mItemState = ItemState.Rewarding;
            achievement.GetReward();
        }
    }

    public void GetReward()
    {
        Loading.End();
        StartCoroutine(OnGetReward());
    }

    IEnumerator OnGetReward()
    {
        RecruitMain container = GetComponentInParent<RecruitMain>();
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();

        // The window mask stays up for the whole sequence and is hidden only after the last reward
        // has flown.
        mgr.ShowMask();

        if (GetRewardPhoto())
        {
            yield return new WaitForSeconds(rewardInterval * 2);
        }

        // Each helper returns true only when it started something for its reward. The wait lets
        // that finish; the counter moved under the container is then found there and returned to
        // the parent saved in transTmp.
        if (GetRewardCoin(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2);
            OwnCoin ownCoin = container.GetComponentInChildren<OwnCoin>();
            ownCoin.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownCoin.gameObject);
            transTmp = null;
        }
        if (GetRewardIngot(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2);
            OwnIngot ownIngot = container.GetComponentInChildren<OwnIngot>();
            ownIngot.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownIngot.gameObject);
            transTmp = null;
        }
        if (GetRewardCard(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2);
            Transform transBtn = container.transform.Find("ButtonCardSet");
            transBtn.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }
        if (GetRewardExtendBag(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2);
            Transform transBtn = container.transform.Find("ButtonBag");
            transBtn.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }
        if (GetRewardSkillPoint(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2);
            Transform transBtn = container.transform.Find("ButtonLeaderCard");
            transBtn.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        // The black diamond counter fades in, receives the flight, is refreshed after one second
        // and fades out a second later; its parent is not changed.
        if (NGUITools.GetActive(BlackDiamondReward))
        {
            OwnBlackDiamond obd = container.transform.Find("MainContainer/Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
            obd.gameObject.AddMissingComponent<TweenColorAnim>().Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_UP));
            int num = BlackDiamondReward.GetNum();
            UIFlyTo.Begin(BlackDiamondReward.gameObject, obd.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", num);
            yield return new WaitForSeconds(1f);
            obd.SetDirty();
            yield return new WaitForSeconds(1f);
            obd.gameObject.AddMissingComponent<TweenColorAnim>().Play(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
        }

        mgr.HideMask();
        // Update reward board.
        UpdateReward();
    }

    bool GetRewardPhoto()
    {
        if (!NGUITools.GetActive(rewardPhoto))
        {
            return false;
        }
        GameConfig.AchievementData configAchievement = achArr[showRewardNum].Config;
        string photoName = GameConfig.Prop.propPortrait.Get(configAchievement.Reward.Photo).Name;
        // The photo reward has no flight; it only shows a hint built from text 14015 with the
        // achievement title and the photo's name.
        HintContainer.Create(GameConfig.Prop.GetText(14015, configAchievement.Title, photoName));
        return true;
    }

    bool GetRewardCoin(RecruitMain container)
    {
        if (NGUITools.GetActive(rewardMoney) == false)
        {
            return false;
        }
        // Only a coin reward is handled here; an ingot reward is left to GetRewardIngot.
        if (rewardMoney.GetMoneyType() != 0)
        {
            return false;
        }

        AudioClip coinExplodeSound = container.audioCoinExplode;
        AudioClip coinGainSound = container.audioCoinGain;
        OwnCoin ownCoin = FindObjectOfType<OwnCoin>();
        transTmp = ownCoin.transform.parent;
        // The coin counter is moved under the container while the coins fly, with its old parent
        // kept in transTmp. It is told to update after rewardInterval seconds.
        ownCoin.transform.parent = container.transform;
        NGUITools.MarkParentAsChanged(ownCoin.gameObject);
        UISprite spriteIcon = ownCoin.GetIcon();
        int num = rewardMoney.GetNum();

        UIFlyTo.Begin(rewardMoney.gameObject, spriteIcon.gameObject,
            "Prefabs/UI/Battle/BattleResultCoin", num, coinExplodeSound, coinGainSound);
        ownCoin.UpdateAfterSeconds(rewardInterval);

        return true;
    }

    bool GetRewardIngot(RecruitMain container)
    {
        if (NGUITools.GetActive(rewardMoney) == false)
        {
            return false;
        }
        if (rewardMoney.GetMoneyType() != 1)
        {
            return false;
        }
        
        AudioClip ingotExplodeSound = container.audioIngotExplode;
        AudioClip ingotGainSound = container.audioIngotGain;
        OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
        transTmp = ownIngot.transform.parent;
        ownIngot.transform.parent = container.transform;
        NGUITools.MarkParentAsChanged(ownIngot.gameObject);
        UISprite spriteIcon = ownIngot.GetIcon();
        int num = rewardMoney.GetNum();
        UIFlyTo.Begin(rewardMoney.gameObject, spriteIcon.gameObject,
            "Prefabs/UI/Battle/BattleResultIngot", num, ingotExplodeSound, ingotGainSound);
        ownIngot.UpdateAfterSeconds(rewardInterval);

        return true;
    }

    bool GetRewardCard(RecruitMain container)
    {
        if (NGUITools.GetActive(rewardProp.CardSmall) == false)
        {
            return false;
        }
        // The card set button is found by name anywhere in the scene and reparented the same way,
        // then receives a card flight with the reward count.
        Transform transBtn = GameObject.Find("ButtonCardSet").transform;

        transTmp = transBtn.parent;
        transBtn.parent = container.transform;
        NGUITools.MarkParentAsChanged(transBtn.gameObject);

        int num = rewardProp.GetNum();
        UIFlyTo flyTo = rewardProp.CardSmall.gameObject.AddMissingComponent<UIFlyTo>();
        flyTo.FlyTo(rewardProp.CardSmall.gameObject, transBtn.gameObject, num, 1);
        return true;
    }

    bool GetRewardExtendBag(RecruitMain container)
    {
        if (NGUITools.GetActive(rewardProp.ExtendBag) == false)
        {
            return false;
        }
        Transform transBtn = GameObject.Find("ButtonBag").transform;

        transTmp = transBtn.parent;
        transBtn.parent = container.transform;
        NGUITools.MarkParentAsChanged(transBtn.gameObject);
        UISprite btnSprite = rewardProp.ExtendBag;
        int num = rewardProp.GetNum();
        GameObject goFly = UIFlyTo.Begin(btnSprite.gameObject, transBtn.gameObject,
            "Prefabs/UI/Battle/BattleResultBag", num);
        // The flying copy takes the bag reward's sprite so it matches the icon shown.
        goFly.GetComponent<UISprite>().spriteName = btnSprite.spriteName;
        return true;
    }

    bool GetRewardSkillPoint(RecruitMain container)
    {

        if (NGUITools.GetActive(rewardSkillPoint) == false)
        {
            return false;
        }
        Transform transBtn = GameObject.Find("ButtonLeaderCard").transform;
        transTmp = transBtn.parent;
        transBtn.parent = container.transform;
        NGUITools.MarkParentAsChanged(transBtn.gameObject);

        int num = rewardSkillPoint.GetNum();
        UIFlyTo.Begin(rewardSkillPoint.gameObject, transBtn.gameObject, 
            "Prefabs/UI/Battle/BattleResultSkillPoint", num);

        return true;
    }

    void ShowTips()
    {
        // Tips apply only while the prop reward is shown. An item opens a text tip anchored at the
        // bag icon and hidden after tipsStay seconds; a card opens the card popup with background
        // close enabled.
        if (NGUITools.GetActive(rewardProp) == false)
        {
            return ;
        }
        Achievement achievement = achArr[showRewardNum];
        if (achievement == null)
        {
            return;
        }
        GameConfig.StageDataReward reward = achievement.Config.Reward;
        if (reward.ItemID > 0)
        {
            GameConfig.ItemData itemData = GameConfig.Prop.propItem.Get(reward.ItemID);
            UIWidget widget = rewardProp.ExtendBag;
            Tips tips = Tips.Create(widget, itemData.Comments, itemData.Name);
            tips.Invoke("Hide", tipsStay);
        }
        else if (reward.CardID > 0)
        {
            CardDisplay cardDisplay = CardDisplay.Instance;
            cardDisplay.InitData(reward.CardID);
            cardDisplay.SetPopupScale(true);
            cardDisplay.EnableBackgroundClose(true);
        }
        
    }

    void OnClickButtonShow(GameObject go)
    {
        AchievementListContainer container = AchievementListContainer.Instance;
        container.Init(mItemId);
    }

    public void CheckProgressThumb(UISlider slider)
    {
        //show or hide thumb of progress slider
        Transform thumb = slider.thumb;
        UISprite thumbSprite = thumb.Find("Thumb").GetComponent<UISprite>();
        // Example: values of 0.03 and 0.97 hide the thumb, and 0.5 shows it.
        thumbSprite.enabled = slider.value > 0.05 && slider.value < 0.95;
    }
}
