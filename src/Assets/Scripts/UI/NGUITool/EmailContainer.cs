/*
 * Shows one mail with its title, linked content and reward items, and plays the claim sequence.
 * Instance returns a live popup or loads one under the top UI root. UpdateView reads the mail by
 * serial number from EmailMgr, shows only rewards with a positive amount, spreads them over the
 * frame width, and shows the claim button only while unclaimed rewards exist. The button disables
 * itself and sends fetchMailReward. GetReward re-enables it and starts OnGetReward, which plays
 * each reward animation in turn under a window mask and then refreshes this view and the mail
 * list. Hide flags the popup and Update closes it once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalteNo;


public class EmailContainer : MonoBehaviour
{
    /// <summary>
    /// The serial of the shown mail. It is set at the end of UpdateView and read by the button
    /// handler and the reward sequence.
    /// </summary>
    private int mSn;

    private UIGrid mGrid;

    private MoneyReward rewardCoin;
    private MoneyReward rewardIngot;
    private MoneyReward rewardSkillPoint;
    private MoneyReward rewardBlackDiamond;
    private RewardProp rewardExtendBag;
    private RewardProp rewardCard;

    private UILabel labelTitle;
    private UILabel labelContent;

    private Transform transMain;
    /// <summary>
    /// The original parent of the HUD element borrowed for the current fly animation. Each
    /// GetRewardX call overwrites it, so OnGetReward must restore it after each step before the
    /// next one starts.
    /// </summary>
    private Transform transTmp;

    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;

    /// <summary>
    /// The wait between reward animations. Counters refresh at half of it, for example 0.8 s with
    /// the default.
    /// </summary>
    public float rewardInterval = 1.6f;

    private UIButton btnReward;

    public AudioClip openSound;
    public AudioClip closeSound;

    protected bool invalid = false;
    protected bool destroyed = false;

    public int Sn
    {
        get { return mSn; }
    }

    public bool BtnRewardClicked
    {
        // Stays true from the claim click until GetReward re-enables the button.
        get { return !btnReward.isEnabled; }
    }

    #region Instance

    public static EmailContainer Instance
    {
        get
        {
            EmailContainer instance = UnityEngine.Object.FindObjectOfType<EmailContainer>();
            if (instance == null)
            {
                instance = Create();
            }
            else
            {
                // Clearing invalid cancels a Hide that Update has not yet acted on.
                instance.invalid = false;
            }
            return instance;
        }
    }

    private static EmailContainer Create()
    {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();

        GameObject go = Resources.Load<GameObject>("Prefabs/UI/Email/Email_Container");

        GameObject instance = NGUITools.AddChild(uiRoot.gameObject, go);

        return instance.GetComponent<EmailContainer>();
    }

    public void Hide()
    {
        invalid = true;
    }

    #endregion

    #region MonoBehaviour function

    void Awake()
    {
        transMain = transform.Find("MainContainer");
        mGrid = transMain.Find("Grid").GetComponent<UIGrid>();

        rewardCoin = mGrid.transform.Find("Reward_Coin").GetComponent<MoneyReward>();
        rewardIngot = mGrid.transform.Find("Reward_Ingot").GetComponent<MoneyReward>();
        rewardSkillPoint = mGrid.transform.Find("Reward_Skill_Point").GetComponent<MoneyReward>();
        rewardBlackDiamond = mGrid.transform.Find("Reward_Black_Diamond").GetComponent<MoneyReward>();
        rewardExtendBag = mGrid.transform.Find("Reward_ExtendBag").GetComponent<RewardProp>();
        rewardCard = mGrid.transform.Find("Reward_Card").GetComponent<RewardProp>();

        labelContent = transMain.Find("ScrollView/Content").GetComponent<UILabel>();
        labelTitle = transMain.Find("Title").GetComponent<UILabel>();
        btnReward = transMain.Find("ButtonReward").GetComponent<UIButton>();

        UIEventListener.Get(btnReward.gameObject).onClick = OnClickButtonReward;
        UIEventListener.Get(labelContent.gameObject).onClick = OnClickLabel; 
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transMain.gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    #endregion

    public void UpdateView(int sn)
    {
        Email email = EmailMgr.Instance.GetItemBySn(sn);

        // Wraps the content in NGUI colour markup. [-] ends the colour.
        labelContent.text = string.Format("[ffd7a4]{0}[-]", email.Content);
        labelTitle.text = email.Title;

        EmailReward rewards = email.RewardList;
        // With no reward list, the reward widgets keep whatever state they had before.
        if (rewards != null)
        {
            rewardCoin.gameObject.SetActive(rewards.Coin > 0);
            if (rewards.Coin > 0) rewardCoin.UpdateView(0, rewards.Coin);

            rewardIngot.gameObject.SetActive(rewards.Ingot > 0);
            if (rewards.Ingot > 0) rewardIngot.UpdateView(1, rewards.Ingot);

            rewardSkillPoint.gameObject.SetActive(rewards.SkillPoint > 0);
            if (rewards.SkillPoint > 0) rewardSkillPoint.UpdateView(7, rewards.SkillPoint);

            rewardBlackDiamond.gameObject.SetActive(rewards.BlackDiamond > 0);
            if (rewards.BlackDiamond > 0) rewardBlackDiamond.UpdateView(8, rewards.BlackDiamond);

            rewardExtendBag.gameObject.SetActive(rewards.ItemID > 0);
            if (rewards.ItemID > 0) rewardExtendBag.UpdateItemInfo(rewards.ItemID, rewards.ItemCount);

            rewardCard.gameObject.SetActive(rewards.CardID > 0);
            if (rewards.CardID > 0) rewardCard.UpdateCardInfo(rewards.CardID, rewards.CardCount);
        }

        // Splits the frame width evenly over the grid's listed children. For example, a width of
        // 600 and 3 children gives cells of 200. Zero children skips the division and hides the
        // button.
        int count = mGrid.GetChildList().Count;
        UIWidget frame = transMain.Find("Frame").GetComponent<UIWidget>();
        if (count > 0)
        {
            mGrid.cellWidth = ((float)frame.width) / ((float)count);
            mGrid.repositionNow = true;
        }

        btnReward.gameObject.SetActive(!email.IsRewarded && (count > 0));

        mSn = sn;
    }

    private void OnClickButtonReward(GameObject go)
    {
        var email = EmailMgr.Instance.GetItemBySn(mSn);
        // A missing or already claimed mail sends no request.
        if (email == null || email.IsRewarded)
            return;

        // The button stays disabled until GetReward, so repeated clicks send no second request.
        btnReward.isEnabled = false;
        Server.Send(NetProtocol.Server.fetchMailReward(mSn));
    }

    private void OnClickLabel(GameObject go)
    {
        if (labelContent != null)
        {
            // Gets the link under the last touch position. An empty result means no link was hit.
            string url = labelContent.GetUrlAtPosition(UICamera.lastWorldPosition);

            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }

    public void GetReward()
    {
        btnReward.isEnabled = true;
        Email email = EmailMgr.Instance.GetItemBySn(mSn);
        if (email == null)
        {
            return;
        }

        StartCoroutine(OnGetReward());
    }

    private bool GetRewardCoin()
    {
        // Returns false when the coin reward is hidden, so OnGetReward skips its wait. Otherwise
        // it moves the coin counter under transMain, saving the old parent in transTmp.
        // MarkParentAsChanged lets NGUI widgets pick up the new parent panel.
        if (!NGUITools.GetActive(rewardCoin))
            return false;

        OwnCoin ownerCoin = FindObjectOfType<OwnCoin>();
        transTmp = ownerCoin.transform.parent;
        ownerCoin.transform.parent = transMain;
        NGUITools.MarkParentAsChanged(ownerCoin.gameObject);

        UISprite ownerCoinIcon = ownerCoin.GetIcon();
        int curCoin = rewardCoin.GetNum();

        UIFlyTo.Begin(rewardCoin.gameObject, ownerCoinIcon.gameObject, "Prefabs/UI/Battle/BattleResultCoin", curCoin, audioCoinExplode, audioCoinGain);

        // The counter updates midway through the fly animation.
        ownerCoin.UpdateAfterSeconds(rewardInterval * 0.5f);

        return true;
    }

    private bool GetRewardIngot()
    {
        if (!NGUITools.GetActive(rewardIngot))
            return false;

        OwnIngot ownerIngot = FindObjectOfType<OwnIngot>();
        transTmp = ownerIngot.transform.parent;
        ownerIngot.transform.parent = transMain;
        NGUITools.MarkParentAsChanged(ownerIngot.gameObject);

        UISprite ownerIngotIcon = ownerIngot.GetIcon();
        int curIngot = rewardIngot.GetNum();

        UIFlyTo.Begin(rewardIngot.gameObject, ownerIngotIcon.gameObject, "Prefabs/UI/Battle/BattleResultIngot", curIngot, audioIngotExplode, audioIngotGain);

        ownerIngot.UpdateAfterSeconds(rewardInterval * 0.5f);

        return true;
    }

    private bool GetRewardSkillPoint()
    {
        if (!NGUITools.GetActive(rewardSkillPoint))
            return false;

        Transform transSkillPt = GameObject.Find("ButtonLeaderCard").transform;
        transTmp = transSkillPt.parent;
        transSkillPt.transform.parent = transMain;
        NGUITools.MarkParentAsChanged(transSkillPt.gameObject);

        int curPt = rewardSkillPoint.GetNum();

        UIFlyTo.Begin(rewardSkillPoint.gameObject, transSkillPt.gameObject, "Prefabs/UI/Battle/BattleResultSkillPoint", curPt, null, null);

        return true;
    }

    private bool GetRewardBlackDiamond()
    {
        if (!NGUITools.GetActive(rewardBlackDiamond))
            return false;

        OwnBlackDiamond ownerBlackDiamond = FindObjectOfType<OwnBlackDiamond>();
        // Unlike the other rewards, the black diamond counter is not reparented. It is faded to
        // full alpha over 0.5 s, and OnGetReward marks every instance dirty afterwards instead of
        // restoring a parent.
        TweenAlpha.Begin(ownerBlackDiamond.gameObject, 0.5f, 1.0f);

        UISprite ownerBlackDiamondIcon =ownerBlackDiamond.GetIcon();
        int curBlackDiamond = rewardBlackDiamond.GetNum();

        UIFlyTo.Begin(rewardBlackDiamond.gameObject, ownerBlackDiamondIcon.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", curBlackDiamond, audioCoinExplode, audioCoinGain);

        ownerBlackDiamond.UpdateAfterSeconds(rewardInterval * 0.5f);

        return true;
    }

    private bool GetRewardExtendBag()
    {
        if (!NGUITools.GetActive(rewardExtendBag))
            return false;

        Transform transBtnBag = GameObject.Find("ButtonBag").transform;
        transTmp = transBtnBag.parent;
        transBtnBag.parent = transMain;
        NGUITools.MarkParentAsChanged(transBtnBag.gameObject);

        UISprite RewardExtendBagIcon = rewardExtendBag.ExtendBag;
        int curExtendBag = rewardExtendBag.GetNum();

        GameObject instance = UIFlyTo.Begin(RewardExtendBagIcon.gameObject, transBtnBag.gameObject, "Prefabs/UI/Battle/BattleResultBag", curExtendBag, null, null);
        // The spawned flying sprite copies the reward's icon so it matches what the mail showed.
        instance.GetComponent<UISprite>().spriteName = RewardExtendBagIcon.spriteName;

        return true;
    }

    private bool GetRewardCard()
    {
        if (!NGUITools.GetActive(rewardCard))
            return false;

        Transform transBtnCardSet = GameObject.Find("ButtonCardSet").transform;
        transTmp = transBtnCardSet.parent;
        transBtnCardSet.parent = transMain;
        NGUITools.MarkParentAsChanged(transBtnCardSet.gameObject);

        CardSmall cardSmall = rewardCard.CardSmall;
        int curCardNum = rewardCard.GetNum();
        
        // The card widget itself flies, via a UIFlyTo added if missing, rather than a spawned
        // prefab.
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(cardSmall.gameObject);
        flyTo.FlyTo(cardSmall.gameObject, transBtnCardSet.gameObject, curCardNum, 1.0f);

        return true;
    }

    /// <summary>
    /// Runs coin, ingot, skill point, black diamond, bag and card in that order. Each visible
    /// reward waits rewardInterval and then goes back to its saved parent. The window mask stays up
    /// for the whole sequence.
    /// </summary>
    private IEnumerator OnGetReward()
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();

        mgr.ShowMask();

        if (GetRewardCoin())
        {
            yield return new WaitForSeconds(rewardInterval);

            // The counter is found under transMain and returned to the parent saved by
            // GetRewardCoin.
            OwnCoin ownerCoin = transMain.GetComponentInChildren<OwnCoin>();
            ownerCoin.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownerCoin.gameObject);
            transTmp = null;
        }

        if (GetRewardIngot())
        {
            yield return new WaitForSeconds(rewardInterval);

            OwnIngot ownerIngot = transMain.GetComponentInChildren<OwnIngot>();
            ownerIngot.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownerIngot.gameObject);
            transTmp = null;
        }

        if (GetRewardSkillPoint())
        {
            yield return new WaitForSeconds(rewardInterval);

            // Find looks only at direct children of transMain, where GetRewardSkillPoint placed
            // the button.
            Transform transBtn = transMain.transform.Find("ButtonLeaderCard");
            transBtn.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        if (GetRewardBlackDiamond())
        {
            yield return new WaitForSeconds(rewardInterval);

            OwnBlackDiamond[] ownerBlackDiamonds = FindObjectsOfType<OwnBlackDiamond>();
            foreach (var ownerBlackDiamond in ownerBlackDiamonds)
            {
                ownerBlackDiamond.SetDirty();
            }
        }

        if (GetRewardExtendBag())
        {
            yield return new WaitForSeconds(rewardInterval);

            Transform transBtn = transMain.transform.Find("ButtonBag");
            transBtn.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        if (GetRewardCard())
        {
            yield return new WaitForSeconds(rewardInterval);

            Transform transBtn = transMain.transform.Find("ButtonCardSet");
            transBtn.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        mgr.HideMask();

        // Re-reads the mail, so the button and reward widgets follow its current rewarded state.
        UpdateView(mSn);

        var container = FindObjectOfType<EmailListContainer>();
        if (container != null)
        {
            // The mail list, if open, refreshes the entry for this mail.
            container.UpdateViewBySn(mSn);
        }
    }
}
