/*
 * Shows one achievement row: a progress bar over the whole chain of stages that AchievementMgr
 * returns for an item id, number marks for sub-goals, and the reward of the stage in focus.
 * UpdateView loads the chain and lays out the bar, then UpdateReward picks the focused stage and
 * sets the Reward or Default state. A click claims directly when the chain has one stage, or opens
 * AchievementListContainer otherwise. When the claim reply arrives, GetReward runs OnGetReward,
 * which animates each reward kind in a fixed order and ends with UpdateReward. achArr and
 * showRewardNum are shared by all of these, so UpdateView must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using GAchievement = GameConfig.AchievementData;

public class AchievementItem : MonoBehaviour
{
    /// <summary>
    /// Default means nothing to claim; Reward means a reached stage waits to be claimed; Rewarding
    /// means a claim was sent, which blocks further claim clicks until UpdateReward resets the
    /// state.
    /// </summary>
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

    ItemState mItemState;

    UISprite spriteHighlight;
    UISprite spriteFinished;

    UIGrid rewardGrid;
    UISprite rewardPhoto;
    MoneyReward rewardMoney;
    RewardProp rewardProp;
    MoneyReward rewardSkillPoint;
    MoneyReward BlackDiamondReward;

    /// <summary>
    /// Original parent of the widget lifted under the container during a reward animation. A
    /// GetReward* method sets it, and OnGetReward restores and clears it, so only one widget can be
    /// lifted at a time.
    /// </summary>
    Transform transTmp;
    int mItemId;

    /// <summary>
    /// Stages of this item's chain; the last entry holds the overall target and the whole-chain
    /// finished flag.
    /// </summary>
    List<Achievement> achArr;

    /// <summary>
    /// Index into achArr of the stage whose reward is displayed and claimed.
    /// </summary>
    int showRewardNum;

    public float tipsStay = 3.0f;
    /// <summary>
    /// OnGetReward waits twice this after each reward kind, which is 1.6 s by default.
    /// </summary>
    public float rewardInterval = 0.8f;

    void Awake()
    {
        showRewardNum = 0;
        progress.SetTween(ProgressRoll.TweenDirection.Forward);
        spriteHighlight = transform.Find("Main/Highlight").GetComponent<UISprite>();
        spriteFinished = transform.Find("Main/Finished").GetComponent<UISprite>();

        rewardGrid = transform.Find("Main/Grid").GetComponent<UIGrid>();
        rewardPhoto = rewardGrid.transform.Find("Photo").GetComponent<UISprite>();
        rewardMoney = rewardGrid.transform.Find("Reward/Money_Reward").GetComponent<MoneyReward>();
        rewardProp = rewardGrid.transform.Find("Reward/Reward_Prop").GetComponent<RewardProp>();
        rewardSkillPoint = rewardGrid.transform.Find("Reward/Skill_Point_Reward").GetComponent<MoneyReward>();
        BlackDiamondReward = rewardGrid.transform.Find("Reward/BlackDiamond_Reward").GetComponent<MoneyReward>();

        // Both prop icons open the same tip; ShowTips chooses between the item tip and the card
        // display from the reward data.
        if (rewardProp.ExtendBag != null)
        {
            UIEventListener.Get(rewardProp.ExtendBag.gameObject).onClick = OnClickRewardProp;
        }
        if (rewardProp.CardSmall != null)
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
        achArr = AchievementMgr.Instance.GetOneItemAchievementList(itemId);

        var label = spriteHighlight.transform.GetComponentInChildren<UILabel>();
        // A single-stage chain is claimed straight from the highlight; longer chains open the
        // stage list from either the row or the highlight instead.
        if (achArr.Count == 1)
        {
            UIEventListener.Get(spriteHighlight.gameObject).onClick = OnClickButtonReward;
            label.text = Localization.Get("Label_18");
        }
        else
        {
            UIEventListener.Get(gameObject).onClick = OnClickButtonShow;
            UIEventListener.Get(spriteHighlight.gameObject).onClick = OnClickButtonShow;
            label.text = Localization.Get("Label_347");

        }

        // The bar spans the whole chain: its maximum is the last stage's target and its value is
        // the first entry's count capped at that maximum. For example, a count of 150 against a
        // final target of 100 shows 100/100 and a full bar.
        var maxNum = achArr[achArr.Count - 1].Config.Finish.Num;
        var tmpNum = Mathf.Min(achArr[0].Num, (int)maxNum);

        // 进度条
        progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}", maxNum);
        // The escaped braces above turn the label format into, for example, "{0}/100", so the
        // counter fills the left side with the animated value.
        progress.SetPoint(tmpNum, maxNum);

        progressBg.value = (float)tmpNum / maxNum;

        int bgWidth = progressFrame.width;

        // Each stage with Submark 1 gets a number label. Inner stages clone beginDegree and shift
        // it right by their share of the frame width; the last stage reuses endDegree.
        for (int iSubmark = 0; iSubmark < achArr.Count; iSubmark++)
        {
            if (achArr[iSubmark].Config.Submark == 1)
            {
                GameObject degree;
                if (iSubmark < achArr.Count - 1)
                {
                    degree = NGUITools.AddChild(beginDegree.transform.parent.gameObject, beginDegree);
                    var localPos = beginDegree.transform.localPosition;

                    var localx = (float)achArr[iSubmark].Config.Finish.Num / (int)maxNum;
                    // Shares below 0.04 are raised to 0.04. With maxNum 100 and a width of 500, a
                    // target of 2 gives 0.02, which is lifted to 0.04, so the offset is 20 units
                    // instead of 10.
                    var min = localx < 0.04f ? 0.04f : localx;
                    localPos.x += bgWidth * min;
                    degree.transform.localPosition = localPos;
                }
                else
                {
                    degree = endDegree;
                }
                degree.GetComponent<UILabel>().text =
                    ((int)achArr[iSubmark].Config.Finish.Num).ToString();
            }
        }

        itemTitle.text = achArr[0].Config.Subtypetitle;
        descriptionLabel.text = achArr[0].Config.Sumdescription;

        UpdateReward();
        rewardGrid.repositionNow = true;
    }

    /// <summary>
    /// Scans the stages in order. A reached and claimed stage moves the focus to the next one,
    /// capped at the last index. The first reached but unclaimed stage stops the scan in the Reward
    /// state. With three stages, where stage 0 is claimed and stage 1 is reached but unclaimed,
    /// showRewardNum becomes 1; with all three claimed it stays at 2.
    /// </summary>
    public void UpdateReward()
    {
        bool isRewardTagShow = false;
        showRewardNum = 0;

        for (int i = 0; i < achArr.Count; i++)
        {
            if (achArr[i].Num >= achArr[i].Config.Finish.Num)
            {
                if (achArr[i].IsFinished)
                {
                    showRewardNum = i + 1 > achArr.Count - 1 ? achArr.Count-1 : i + 1;
                }
                else
                {
                    isRewardTagShow = true;
                    mItemState = ItemState.Reward;
                    showRewardNum = i;
                    break;
                }
            }
        }

        if (!isRewardTagShow)
        {
            mItemState = ItemState.Default;
        }

        showRewardNum = Mathf.Min(showRewardNum, achArr.Count-1);
        var data = achArr[showRewardNum].Config.Reward;

        if (data.Photo > 0)
        {
            rewardPhoto.spriteName = GameConfig.Prop.propPortrait.Get(data.Photo).Photo;
            rewardPhoto.GetComponent<UIButton>().normalSprite = rewardPhoto.spriteName;
        }
        rewardPhoto.gameObject.SetActive(data.Photo > 0 ? true : false);

        // Coin wins over ingot in the single money widget; GetRewardCoin and GetRewardIngot tell
        // them apart by money type 0 and 1.
        rewardMoney.gameObject.SetActive(data.Coin > 0 || data.Ingot > 0);
        if (data.Coin > 0)
        {
            rewardMoney.UpdateView(0, data.Coin);
        }
        else if (data.Ingot > 0)
        {
            rewardMoney.UpdateView(1, data.Ingot);
        }

        rewardProp.gameObject.SetActive(data.ItemID > 0 || data.CardID > 0);
        if (data.ItemID > 0)
        {
            rewardProp.UpdateItemInfo(data.ItemID, data.ItemCount);
        }
        else if (data.CardID > 0)
        {
            rewardProp.UpdateCardInfo(data.CardID, data.CardCount);
        }

        rewardSkillPoint.gameObject.SetActive(data.SkillPoint > 0);
        if (data.SkillPoint > 0)
        {
            rewardSkillPoint.UpdateView(7, data.SkillPoint);
        }

        BlackDiamondReward.gameObject.SetActive(data.BlackDiamond > 0);
        if(data.BlackDiamond>0)
        {
            BlackDiamondReward.UpdateView(8, data.BlackDiamond);
        }

        // The finished mark follows only the last stage, so it appears once the whole chain is
        // claimed.
        spriteHighlight.gameObject.SetActive(isRewardTagShow);
        spriteFinished.enabled = achArr[achArr.Count-1].IsFinished;

        // The tag marks rows that hold a claimable reward.
        if (isRewardTagShow)
        {
            tag = "AchievementItem";
        }
        else
        {
            tag = "Untagged";
        }
    }

    /// <summary>
    /// Clicks in Default or Rewarding do nothing, so a second click during a pending claim sends
    /// nothing.
    /// </summary>
    void OnClickButtonReward(GameObject go)
    {
        // 未达到领取条件
        if (mItemState != ItemState.Reward)
        {
            return;
        }

        var item = achArr[showRewardNum];

        // 判断条件足够后再发送领取奖励请求
        if (item.CheckFinish())
        {
            // Rewarding stays until the reply reaches GetReward, whose coroutine ends in
            // UpdateReward and resets the state.
            mItemState = ItemState.Rewarding;
            item.GetReward();
        }
    }

    // 领取奖励得到回应
    public void GetReward()
    {
        Loading.End();
        StartCoroutine(OnGetReward());
    }

    /// <summary>
    /// Runs the reward kinds one after another under a UI mask, since they share transTmp. Each
    /// GetReward* call lifts its target widget under the AchievementMain container and starts a fly
    /// animation. After 2 × rewardInterval, the widget returns to the parent saved in transTmp.
    /// Black diamonds fade the owned counter in, fly, refresh it and fade it out without any
    /// reparenting. UpdateReward then moves the row to its next stage.
    /// </summary>
    System.Collections.IEnumerator OnGetReward()
    {
        AchievementMain container = GetComponentInParent<AchievementMain>();
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();

        mgr.ShowMask();

        if (GetRewardPhoto())
        {
            yield return new WaitForSeconds(rewardInterval * 2.0f);
        }

        if (GetRewardCoin(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2.0f);

            // Found under the container, where GetRewardCoin moved it, then put back under its
            // original parent.
            OwnCoin ownCoin = container.GetComponentInChildren<OwnCoin>();
            ownCoin.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownCoin.gameObject);
            transTmp = null;
        }

        if (GetRewardIngot(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2.0f);
            OwnIngot ownIngot = container.GetComponentInChildren<OwnIngot>();
            ownIngot.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownIngot.gameObject);
            transTmp = null;
        }

        if (GetRewardCard(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2.0f);
            Transform transBtn = container.transform.Find("ButtonCardSet");
            transBtn.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        if (GetRewardExtendBag(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2.0f);
            Transform transBtn = container.transform.Find("ButtonBag");
            transBtn.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        if (GetRewardSkillPoint(container))
        {
            yield return new WaitForSeconds(rewardInterval * 2.0f);
            Transform transBtn = container.transform.Find("ButtonLeaderCard");
            transBtn.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        // Fades in over 1 s and flies the count, refreshes the counter after 1 s, waits 1 s more,
        // then fades out.
        if(NGUITools.GetActive(BlackDiamondReward))
        {
            OwnBlackDiamond obd = container.transform.Find("MainContainer/Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
        
            TweenColorAnim twColor = NGUITools.AddMissingComponent<TweenColorAnim>(obd.gameObject);
            twColor.Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1, GCurve.GetCurve(GCurve.CurveType.SPEED_UP), null);

            int num = BlackDiamondReward.GetNum();

            UIFlyTo.Begin(BlackDiamondReward.gameObject, obd.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", num);
            yield return new WaitForSeconds(1);

            obd.SetDirty();
            yield return new WaitForSeconds(1);

            twColor.Play(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), 1, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN), null);
        }

        mgr.HideMask();

        UpdateReward();
    }

    /// <summary>
    /// Photo rewards have no fly animation; instead a hint text is built from the achievement title
    /// and the portrait name.
    /// </summary>
    bool GetRewardPhoto()
    {
        if (!NGUITools.GetActive(rewardPhoto))
        {
            return false;
        }

        GAchievement data = achArr[showRewardNum].Config;
        string portraitName = GameConfig.Prop.propPortrait.Get(data.Reward.Photo).Name;

        HintContainer.Create(GameConfig.Prop.GetText(14015, data.Title, portraitName));

        return true;
    }

    /// <summary>
    /// Acts only when the money widget shows coins (type 0). The owned-coin widget is lifted under
    /// the container so the flying coins land on its icon, and it refreshes its value after
    /// rewardInterval.
    /// </summary>
    bool GetRewardCoin(AchievementMain container)
    {
        if (!NGUITools.GetActive(rewardMoney))
        {
            return false;
        }
        if (rewardMoney.GetMoneyType() != 0)
        {
            return false;
        }

        AudioClip coinExplodeaudio = container.audioCoinExplode;
        AudioClip coinGainaudio = container.audioCoinGain;

        OwnCoin ownCoin = FindObjectOfType<OwnCoin>();
        transTmp = ownCoin.transform.parent;
        ownCoin.transform.parent = container.transform;
        NGUITools.MarkParentAsChanged(ownCoin.gameObject);
        UISprite coinIcon = ownCoin.GetIcon();
        int num = rewardMoney.GetNum();

        UIFlyTo.Begin(rewardMoney.gameObject, coinIcon.gameObject,
           "Prefabs/UI/Battle/BattleResultCoin", num, coinExplodeaudio, coinGainaudio);

        ownCoin.UpdateAfterSeconds(rewardInterval);

        return true;
    }

    /// <summary>
    /// Same steps as GetRewardCoin, for ingots (type 1), using the ingot sounds and prefab.
    /// </summary>
    bool GetRewardIngot(AchievementMain container)
    {
        if (!NGUITools.GetActive(rewardMoney))
        {
            return false;
        }
        if (rewardMoney.GetMoneyType() != 1)
        {
            return false;
        }

        AudioClip coinExplodeaudio = container.audioIngotExplode;
        AudioClip coinGainaudio = container.audioIngotGain;

        OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
        transTmp = ownIngot.transform.parent;
        ownIngot.transform.parent = container.transform;

        NGUITools.MarkParentAsChanged(ownIngot.gameObject);
        UISprite coinIcon = ownIngot.GetIcon();
        int num = rewardMoney.GetNum();

        UIFlyTo.Begin(rewardMoney.gameObject, coinIcon.gameObject,
           "Prefabs/UI/Battle/BattleResultIngot", num, coinExplodeaudio, coinGainaudio);

        ownIngot.UpdateAfterSeconds(rewardInterval);
        return true;
    }

    /// <summary>
    /// The small card itself flies to the card-set button, which is lifted under the container for
    /// the animation.
    /// </summary>
    bool GetRewardCard(AchievementMain container)
    {
        if (!NGUITools.GetActive(rewardProp.CardSmall))
        {
            return false;
        }

        Transform transBtn = GameObject.Find("ButtonCardSet").transform;
        transTmp = transBtn.parent;
        transBtn.parent = container.transform;
        NGUITools.MarkParentAsChanged(transBtn.gameObject);

        CardSmall card = rewardProp.CardSmall;
        int num = rewardProp.GetNum();

        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(card.gameObject);
        flyTo.FlyTo(card.gameObject, transBtn.gameObject, num);

        return true;
    }

    bool GetRewardExtendBag(AchievementMain container)
    {
        if (!NGUITools.GetActive(rewardProp.ExtendBag))
        {
            return false;
        }

        Transform transBtn = GameObject.Find("ButtonBag").transform;
        transTmp = transBtn.parent;
        transBtn.parent = container.transform;
        NGUITools.MarkParentAsChanged(transBtn.gameObject);

        UISprite bagIcon = rewardProp.ExtendBag;
        int num = rewardProp.GetNum();

        // The flying object takes the bag icon's sprite, so it matches the shown reward.
        GameObject go = UIFlyTo.Begin(bagIcon.gameObject, transBtn.gameObject, 
            "Prefabs/UI/Battle/BattleResultBag", num);
        go.GetComponent<UISprite>().spriteName = bagIcon.spriteName;

        return true;
    }

    bool GetRewardSkillPoint(AchievementMain container)
    {
        if (!NGUITools.GetActive(rewardSkillPoint))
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

    /// <summary>
    /// Only prop rewards have tips. Items show a text tip over the bag icon that hides after
    /// tipsStay seconds; cards open the shared card display as a popup that closes from its
    /// background.
    /// </summary>
    void ShowTips()
    {
        if (!NGUITools.GetActive(rewardProp))
        {
            return;
        }

        Achievement item = achArr[showRewardNum];
        if (item == null)
        {
            return;
        }
        GameConfig.StageDataReward data = item.Config.Reward;
        if (data.ItemID > 0)
        {
            GameConfig.ItemData prop = GameConfig.Prop.propItem.Get(data.ItemID);
            UIWidget widget = rewardProp.ExtendBag;
            Tips tips = Tips.Create(widget, prop.Comments, prop.Name);
            tips.Invoke("Hide", tipsStay);
        }
        else if (data.CardID > 0)
        {
            CardDisplay cardDisplay = CardDisplay.Instance;
            cardDisplay.InitData(data.CardID);
            cardDisplay.SetPopupScale(true);
            cardDisplay.EnableBackgroundClose(true);
        }
    }

    void OnClickButtonShow(GameObject go)
    {
        AchievementListContainer container = AchievementListContainer.Instance;
        container.Init(mItemId);
    }

    /// <summary>
    /// The thumb shows only for values strictly between 0.05 and 0.95, so a value of 0.03 or 0.97
    /// hides it.
    /// </summary>
    public void CheckProgressThumb(UISlider slider)
    {
        Transform thumb = slider.thumb;
        UISprite thumbSprite = thumb.Find("Thumb").GetComponent<UISprite>();
        thumbSprite.enabled = slider.value > 0.05 && slider.value < 0.95;
    }
}
