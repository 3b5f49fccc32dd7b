/*
 * Drives one quest slot in the quest shortcut list, identified by a quest serial number. The slot
 * shows either a QuestItemInfo for a live quest or a QuestItemEmpty placeholder. Properties and
 * actions look the quest up in QuestMgr on each call, so a serial number with no quest behind it
 * counts as empty. Reward requests are sent to the server only for finished quests.
 */
using UnityEngine;

public class UIShortcutQuest : UIShortcut
{
    private int mQuestSn;
    private QuestItemInfo questItemInfo;
    private QuestItemEmpty questItemEmpty;

    public int QuestSn { get { return mQuestSn; } }
    /// <summary>
    /// Returns 0 when the quest no longer exists in QuestMgr.
    /// </summary>
    public int Tick
    {
        get
        {
            Quest quest = QuestMgr.Instance.GetQuestBySn(mQuestSn);
            if (quest != null)
            {
                return QuestMgr.Instance.GetQuestBySn(mQuestSn).Tick;
            }
            return 0;
        }
    }
    public bool IsEmpty
    {
        get
        {
            // A serial number of 0 or less marks a placeholder slot; the container creates these
            // with Init(0).
            if (mQuestSn > 0)
            {
                Quest quest = QuestMgr.Instance.GetQuestBySn(mQuestSn);
                return quest == null;
            }
            return true;
        }
    }
    #region interface
    public virtual void Init(int questSn)
    {
        mQuestSn = questSn;
    }

    public bool GetReward()
    {
        // Claims nothing while the slot shows the empty placeholder instead of quest info.
        if (!questItemInfo.gameObject.activeSelf) return false;
        return questItemInfo.GetReward();
    }

    public void Remove()
    {
        ((UIShortcutContainerQuest)mContainer).RemoveQuestBySn(mQuestSn);
    }
    #endregion

    #region template
    public virtual void Awake()
    {
        questItemInfo = GetComponentInChildren<QuestItemInfo>();
        questItemEmpty = GetComponentInChildren<QuestItemEmpty>();
        ForwardDepth(10);
    }
    public override void ProcUpdateView()
    {
        Quest quest = null;
        // Skips the lookup for placeholder serial numbers and falls through to the empty view.
        if (mQuestSn > 0)
        {
            quest = QuestMgr.Instance.GetQuestBySn(mQuestSn);
        }
        // Exactly one of the two child views is active afterwards. GetReward relies on this active
        // state.
        if (quest != null)
        {
            questItemEmpty.gameObject.SetActive(false);
            questItemInfo.gameObject.SetActive(true);
            questItemInfo.UpdateView(quest);
        }
        else
        {
            questItemInfo.gameObject.SetActive(false);
            questItemEmpty.gameObject.SetActive(true);
            questItemEmpty.UpdateView();
        }
    }
    public override void ProcBindContainer()
    {
        // Lets a drag on the slot scroll the list it belongs to.
        NGUITools.AddMissingComponent<UIDragScrollViewX>(gameObject);
    }
    #endregion template

    public bool RequestReward()
    {
        Quest quest = null;
        if (mQuestSn > 0)
        {
            quest = QuestMgr.Instance.GetQuestBySn(mQuestSn);
        }

        GLog.Log(string.Format("sn:{0} quest:{1}", mQuestSn, quest));
        // Sends a reward request only for an existing, finished quest. The return value tells the
        // caller whether a request went out.
        if (quest != null && quest.IsFinished())
        {
            //发送请求
            Server.Send(NetProtocol.Server.getTaskReward(mQuestSn));
            return true;
        }
        return false;
    }
}
