/*
 * Shows one quest's title, coin and skill-point rewards, description and progress, and plays the
 * reward collection. A button click asks UIShortcutQuest.RequestReward; if that succeeds, the
 * button is turned off and loading starts. A later GetReward call then runs OnGetReward, which
 * flies coins and then skill points to their counters, puts the moved widgets back, and finally
 * unlocks and removes the quest shortcut. transTmp holds the original parent of whichever widget
 * is currently moved, so the coin step must finish restoring before the skill-point step
 * overwrites it.
 */
using UnityEngine;
using System.Collections;

public class QuestItemInfo : MonoBehaviour 
{
    private UILabel labelTitle;
    private UIGrid grid;
    private MoneyReward moneyReward;
    private MoneyReward skillPointReward;
    private UILabel labelDescription;
    private UILabel labelCount;
    private UIButton btnOpera;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;

    private Transform transTmp;

    /// <summary>
    /// The leader-card button is moved under this item's panel for the length of the flight. Its
    /// old parent is kept in transTmp so OnGetReward can move it back.
    /// </summary>
    private bool GetRewardSkillPoint()
    {
        if (!NGUITools.GetActive(skillPointReward))
        {
            return false;
        }

        Transform trans_leader_card = GameObject.Find("ButtonLeaderCard").transform;
        transTmp = trans_leader_card.transform.parent;
        UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
        trans_leader_card.transform.parent = panel.transform;
        NGUITools.MarkParentAsChanged(trans_leader_card.gameObject);
        int num = skillPointReward.GetNum();
        UIFlyTo.Begin(skillPointReward.gameObject, trans_leader_card.gameObject, "Prefabs/UI/Battle/BattleResultSkillPoint", num);

        return true;
    }

    /// <summary>
    /// Does nothing and returns false when the coin reward is hidden. Otherwise it moves the
    /// OwnCoin display into this panel, flies the coin count to its icon, and has the display
    /// update after 0.8 s, which is the same wait OnGetReward uses.
    /// </summary>
    private bool GetRewardCoin()
    {
        if (!NGUITools.GetActive(moneyReward))
        {
            return false;
        }

        OwnCoin coin = GameObject.FindObjectOfType<OwnCoin>();
        transTmp = coin.transform.parent;
        UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
        coin.transform.parent = panel.transform;
        NGUITools.MarkParentAsChanged(coin.gameObject);
        UISprite icon = coin.GetIcon();

        int num = moneyReward.GetNum();
        UIFlyTo.Begin(moneyReward.gameObject, icon.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);

        coin.UpdateAfterSeconds(0.8f);

        return true;
    }

    private void UnLock()
    {
        UIWindowManager manager = GameObject.FindObjectOfType<UIWindowManager>();
        manager.HideMask();

        btnOpera.isEnabled = true;

        UIShortcutQuest shortcut = NGUITools.FindInParents<UIShortcutQuest>(transform);
        shortcut.Remove();
    }

    /// <summary>
    /// A still-enabled button means no reward request is pending, so the call is refused and
    /// returns false.
    /// </summary>
    public bool GetReward()
    {
        if (btnOpera.isEnabled)
        {
            return false;
        }

        StartCoroutine(OnGetReward());

        return true;
    }

    IEnumerator OnGetReward() 
    {
        Loading.End();

        UIWindowManager manager = GameObject.FindObjectOfType<UIWindowManager>();
        manager.ShowMask();

        if (GetRewardCoin())
        {
            yield return new WaitForSeconds(0.8f);

            UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
            OwnCoin ownCoin = panel.GetComponentInChildren<OwnCoin>();
            // The coin display is found again inside this panel, where GetRewardCoin put it, and
            // is returned to the parent stored in transTmp.
            ownCoin.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(ownCoin.gameObject);
            transTmp = null;
        }
        if (GetRewardSkillPoint())
        {
            yield return new WaitForSeconds(0.8f);

            UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
            // Find only looks at direct children, which works because GetRewardSkillPoint moved
            // the button straight under the panel.
            Transform transBtn = panel.transform.Find("ButtonLeaderCard");
            transBtn.transform.parent = transTmp;
            NGUITools.MarkParentAsChanged(transBtn.gameObject);
            transTmp = null;
        }

        // The mask shown at the start is hidden in UnLock, whichever rewards were present.
        this.UnLock();
    }

    private void Awake()
    {
        labelTitle = transform.FindChild("Title").GetComponent<UILabel>();
        grid = transform.Find("Grid").GetComponent<UIGrid>();
        moneyReward = grid.transform.Find("Money_Reward").GetComponent<MoneyReward>();
        skillPointReward = grid.transform.Find("Skill_Point_Reward").GetComponent<MoneyReward>();
        labelDescription = transform.FindChild("Description").GetComponent<UILabel>();
        labelCount = transform.FindChild("Count/Label").GetComponent<UILabel>();
        btnOpera = transform.FindChild("BtnOpera").GetComponent<UIButton>();

        UIEventListener.Get(btnOpera.gameObject).onClick = OnClickButtonOpera;
    }

    public void UpdateView(Quest quest) 
    {
        GameConfig.TaskData config = quest.Config;
        labelTitle.text = config.Name;

        GameConfig.TaskDataReward reward = config.Reward;
        // Each reward widget is shown only for a positive amount. Codes 0 and 7 are MoneyReward's
        // Coin and SkillPoint.
        moneyReward.gameObject.SetActive(reward.Coin > 0);
        if (reward.Coin > 0)
        {
            moneyReward.UpdateView(0, reward.Coin);
        }

        skillPointReward.gameObject.SetActive(reward.SkillPoint > 0);
        if (reward.SkillPoint > 0)
        {
            skillPointReward.UpdateView(7, reward.SkillPoint);
        }

        grid.repositionNow = true;

        labelDescription.text = config.Comments;

        labelCount.text = quest.GetProcessText();

        // The claim button is shown only when quest.Count is zero.
        btnOpera.gameObject.SetActive(quest.Count == 0);
    }

	private void OnClickButtonOpera(GameObject go)
	{
        UIShortcutQuest shortcut = NGUITools.FindInParents<UIShortcutQuest>(transform);
        if (shortcut.RequestReward())
        {
            btnOpera.isEnabled = false;
            Loading.Begin(0.4f);
        }
	}
}
