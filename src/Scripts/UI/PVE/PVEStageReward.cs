/*
 * Runs the stage-reward panel for the current stage group. Start finds up to three reward nodes
 * plus the group-end node, hooks up the card-set and bag buttons, and fills everything through
 * UpdateView. When a node's Get button is clicked, that node is stored in curNode. GetReward then
 * plays each of its rewards flying to the coin, ingot, card-set or bag target. Hide sets a flag
 * that Update turns into a single closing animation, and may open a newly unlocked stage group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVEStageReward : MonoBehaviour 
{
    private const int MaxRewardNode = 3;

	/// <summary>
	/// Stays -1 until the first UpdateView resolves it; after that the panel keeps showing the same
	/// group.
	/// </summary>
	private int groupId = -1;
    private PVEStageRewardNode[] rewardNode = new PVEStageRewardNode[MaxRewardNode];
    private PVEStageRewardNode groupReward;
    public PVEStageRewardNode curNode;
    /// <summary>
    /// Set by Hide and acted on in Update; destroyed makes sure the close sound and animation run
    /// only once.
    /// </summary>
    private bool invalid = false;
    private bool destroyed = false;

    public AudioClip rewardSound;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;
    public AudioClip openSound;
    public AudioClip closeSound;

    public bool BtnBagClicked
    {
        // Each button disables itself when clicked, so a disabled button reads as already clicked.
        get
        {
            UIButton btnBag = transform.Find("ButtonBag").GetComponent<UIButton>();
            return !btnBag.isEnabled;
        }
    }

    public bool BtnCardSetClicked
    {
        get
        {
            UIButton btnCardSet = transform.Find("ButtonCardSet").GetComponent<UIButton>();
            return !btnCardSet.isEnabled;
        }
    }

    private void OnPopup()
    {
        BootcampStepMgr.Instance.ExecuteAll();
    }

    private void Awake()
    {
        PopupScale scale = transform.Find("MainContainer").GetComponent<PopupScale>();
        scale.onPopup = OnPopup;
    }

	// Use this for initialization
	void Start () 
    {
        NGUITools.PlaySound(openSound);

        for (int i = 0; i < MaxRewardNode; ++i)
        {
            Transform node = transform.Find(string.Format("MainContainer/RewardNode{0}", (i + 1)));
            if (node != null)
            {
                rewardNode[i] = node.GetComponent<PVEStageRewardNode>();
            }
        }
        groupReward = transform.Find("MainContainer/StageReward").GetComponent<PVEStageRewardNode>();
        UIEventListener.Get(transform.FindChild("ButtonCardSet").gameObject).onClick = onButtonCardSetClick;
        UIEventListener.Get(transform.FindChild("ButtonBag").gameObject).onClick = onButtonBagClick;

        // The owned-coin and owned-ingot displays stay invisible until a coin or ingot reward is
        // collected.
        NGUIHelper.SetAlpha(transform.Find("Own_Coin").gameObject, 0);
        NGUIHelper.SetAlpha(transform.Find("Own_Ingot").gameObject, 0);
        
        UpdateView();
	}

    private void Update()
    {
        if (invalid && !destroyed)
        {
            NGUITools.PlaySound(closeSound);
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            destroyed = true;
        }
    }

    public void UpdateView()
    {
        int rewardId = PlayerData.FightStageReward;

        if (groupId < 0)
        {
            GameConfig.StageRewardData srd = GameConfig.Prop.propStageReward.Get(rewardId);

            // When the reward id has no entry, it falls back to the first id of the previous ten,
            // using integer division: id 37 gives (3 - 1) * 10 = 20.
            if (srd == null)
            {
                srd = GameConfig.Prop.propStageReward.Get((rewardId / 10 - 1) * 10);
            }

            groupId = srd.Group;
        }

        GameConfig.StageRewardGroup srg = GameConfig.Prop.propStageReward.GetGroupById(groupId);

        // The group's i-th stage reward fills rewardNode[i]; slots whose RewardNode child was not
        // found are skipped.
        for (int i = 0; i < srg.stageRewards.Count; ++i)
        {
            if (rewardNode[i] != null)
            {
                rewardNode[i].UpdateView(GameConfig.Prop.propStageReward.Get(srg.stageRewards[i]));
            }
        }
        groupReward.UpdateGroupView(srg);

        transform.Find("MainContainer/Title").GetComponent<UILabel>().text = GameConfig.Prop.propStageReward.Get(srg.BeginStageRewardId).Name;
    }

    public void Hide()
    {
        invalid = true;

        // When newStageGroup is positive and a PVEMain is in the scene, that scene is told to open
        // the new stage group.
        if (PlayerData.newStageGroup > 0)
        {
            PVEMain scene = FindObjectOfType<PVEMain>();

            if (scene != null)
            {
                scene.OpenNewStageGroup();
            }
        }
    }

    public void GetReward()
    {
        NGUITools.PlaySound(rewardSound);
        UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
        // The background collider is switched off for the whole routine and switched back on when
        // it ends, including the early exit when no node was chosen.
        bluredBg.bluredBg.collider2D.enabled = false;

        StartCoroutine(GetRewardRoutine());
    }

    public IEnumerator GetRewardRoutine()
    {
        if (curNode == null)
        {
            GetComponent<UIBluredBackground>().bluredBg.collider2D.enabled = true;
            yield break;
        }

        // Rewards are handed out one at a time with 0.8 seconds between them, the same delay the
        // owned-coin and owned-ingot displays wait before updating.
        foreach (StageRewardProp prop in curNode.gameObject.GetComponentsInChildren<StageRewardProp>())
        {
            switch (prop.rewardType)
            {
                case StageRewardProp.RewardType.COIN:
                    NGUIHelper.SetAlpha(transform.Find("Own_Coin").gameObject, 1);
                    GetCoinReward(prop.GetSprite(), prop.GetNum());
                    break;
                case StageRewardProp.RewardType.INGOT:
                    NGUIHelper.SetAlpha(transform.Find("Own_Ingot").gameObject, 1);
                    GetIngotReward(prop.GetSprite(), prop.GetNum());
                    break;
                case StageRewardProp.RewardType.CARD:
                    transform.Find("ButtonCardSet").gameObject.SetActive(true);
                    GetCardReward(prop.cardSmall.gameObject, 1);
                    break;
                case StageRewardProp.RewardType.BAG:
                    transform.Find("ButtonBag").gameObject.SetActive(true);
                    GetBagReward(prop.extendBag.gameObject, 1);
                    break;
                default:
                    break;
            }

            yield return new WaitForSeconds(0.8f);
        }

        UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
        bluredBg.bluredBg.collider2D.enabled = true;

        // As in OnPopup, the bootcamp steps are executed, here once every reward animation has
        // been started.
        BootcampStepMgr.Instance.ExecuteAll();

        yield return null;
    }

    /// <summary>
    /// Get Coin Reward
    /// </summary>
    public void GetCoinReward(UISprite sourceIcon, int num)
    {
        OwnCoin ownCoin = FindObjectOfType<OwnCoin>();
        UISprite destIcon = ownCoin.GetIcon();

        UIFlyTo.Begin(sourceIcon.gameObject, destIcon.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num,
            audioCoinExplode, audioCoinGain);
        // The owned total refreshes 0.8 seconds later rather than at once.
        ownCoin.UpdateAfterSeconds(0.8f);
    }

    /// <summary>
    /// Get Ingot Reward
    /// </summary>
    public void GetIngotReward(UISprite sourceIcon, int num)
    {
        OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
        UISprite destIcon = ownIngot.GetIcon();

        UIFlyTo.Begin(sourceIcon.gameObject, destIcon.gameObject, "Prefabs/UI/Battle/BattleResultIngot", num,
            audioIngotExplode, audioIngotGain);
        ownIngot.UpdateAfterSeconds(0.8f);
    }

    public void GetCardReward(GameObject sourceObject, int num)
    {
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(sourceObject);
        GameObject destObject = transform.FindChild("ButtonCardSet").gameObject;

        flyTo.FlyTo(sourceObject, destObject, num, 0.6f);
    }

    public void GetBagReward(GameObject sourceObject, int num)
    {
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(sourceObject);
        GameObject destObject = transform.FindChild("ButtonBag").gameObject;

        flyTo.FlyTo(sourceObject, destObject, num, 0.5f);
    }

    private void onButtonCardSetClick(GameObject button)
    {
        // A blocking bootcamp step stops the click before the button is disabled.
        if (BootcampMgr.Instance.CheckBlockById(BootcampMgr.BootcampStep.NEW_CARD_SET_GET, true)) return;

        button.GetComponent<UIButton>().isEnabled = false;

        // Opens the card-set scene at once if the opened cards are loaded; otherwise it asks the
        // server for them.
        if (OpenedCardMgr.Instance.IsLoaded)
        {
            UIWindowManager.LoadScene("CardSet");
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }

    private void onButtonBagClick(GameObject button)
    {
        if (BootcampMgr.Instance.CheckBlockById(BootcampMgr.BootcampStep.BTN_DRESSING_SWITCH, true)) return;
        button.GetComponent<UIButton>().isEnabled = false;

        // Same pattern as the card-set button, using the bag items.
        if (ExtendBagMgr.Instance.IsLoaded)
        {
            UIWindowManager.LoadScene("Bag");
        }
        else
        {
            Server.Send(NetProtocol.Server.getItem());
        }
    }
}
