/*
 * Manages the quest list popup as a UIShortcutContainer whose slots are UIShortcutQuest items in
 * an unsorted grid. UpdateView sorts QuestMgr's quests by Tick and reuses grid children in order,
 * creating new ones with InstanceNode. It binds each slot to a quest and destroys surplus
 * children. After every grid reposition, OnReposition adds an empty placeholder slot when there is
 * no empty slot and fewer than two children. Reward and removal calls find slots by quest serial
 * number.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIShortcutContainerQuest : UIShortcutContainer
{
    private GameObject prefab;

    #region template
    public static UIShortcutContainerQuest Instance
    {
        get
        {
            // Reuses the popup already in the scene or instantiates it under the first UIRoot
            // found.
            UIShortcutContainerQuest container = FindObjectOfType<UIShortcutContainerQuest>();
            if (container == null)
            {
                UIRoot root = FindObjectOfType<UIRoot>();
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Quest/Quest_Panel") as GameObject;
                GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                go.transform.parent = root.transform;
                go.transform.localScale = Vector3.one;
                container = go.GetComponent<UIShortcutContainerQuest>();
            }
            return container;
        }
    }
    #endregion template

    public UIShortcutQuest GetItemBySn(int questSn)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            // Every shortcut in this container is expected to be a UIShortcutQuest.
            UIShortcutQuest questItem = (UIShortcutQuest)shortcut;
            if (questItem.QuestSn == questSn)
            {
                return questItem;
            }
        }
        return null;
    }
    public bool GetReward(int sn)
    {
        UIShortcutQuest item = GetItemBySn(sn);
        if (item.GetReward()) return true;
        return false;
    }
    public void Hide()
    {
        // Scales the popup down and destroys it, then runs all pending bootcamp steps.
        PopupScale.ScaleDownAndDestory(GetComponentInChildren<PopupScale>().gameObject, gameObject);
        BootcampStepMgr.Instance.ExecuteAll();
    }
    private void OnBluredBgFinish()
    {

    }
    #region template
    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Quest/Quest_Item");
        UIBluredBackground background = GetComponent<UIBluredBackground>();
        background.onBluredBgFetched = OnBluredBgFinish;
        // No grid sorting, so rows stay in the child order UpdateView builds.
        mGrid.sorting = UIGrid.Sorting.None;
        mGrid.onReposition = OnReposition;
    }
    public Transform InstanceNode()
    {
        GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
        float height = mGrid.cellHeight;
        Vector3 originPos = go.transform.localPosition;
        // Places the new child below the others. childCount already includes the new child, so
        // with cellHeight 100 and two existing rows the new row moves 300 down.
        originPos.y -= height * mGrid.transform.childCount;
        go.transform.localPosition = originPos;
        // Makes sure the row has a quest shortcut even if the prefab lacks one.
        NGUITools.AddMissingComponent<UIShortcutQuest>(go);
        return go.transform;
    }
    public void UpdateView()
    {
        List<Quest> list = new List<Quest>();
        foreach (KeyValuePair<int, Quest> kvp in QuestMgr.Instance.Data)
        {
            list.Add(kvp.Value);
        }
        // Orders quests by ascending Tick; equal ticks compare as 0.
        list.Sort(delegate(Quest x, Quest y)
        {
            int lNumber = 0;
            int rNumber = 0;
            int baseWeight = 1;
            // compare tick
            if (x.Tick < y.Tick) rNumber += baseWeight;
            else if (x.Tick > y.Tick) lNumber += baseWeight;

            return lNumber - rNumber;
        });
        int getId = 0;
        int preChildCount = mGrid.transform.childCount;
        foreach (Quest quest in list)
        {
            // GetChild returns null past the last child, which triggers creation of a new row.
            Transform child = mGrid.GetChild(getId);
            if (child == null)
            {
                child = InstanceNode();
            }
            UIShortcutQuest questShortcut = child.GetComponent<UIShortcutQuest>();
            questShortcut.Init(quest.Sn);
            // Re-adds each bound slot; UpdateAllShortcut clears the list first so slots are not
            // added twice.
            AddShortcut(questShortcut);
            getId++;
        }
        // Destroys children left over from a longer previous list, from the end.
        for (int i = preChildCount; i > getId; i--)
        {
            Transform child = mGrid.GetChild(i - 1);
            NGUITools.Destroy(child.gameObject);
        }
        mGrid.repositionNow = true;
    }
    private void OnReposition()
    {
        bool weHaveEmpty = false;
        int childCount = mGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = mGrid.GetChild(i);
            UIShortcutQuest questShortcut = child.GetComponent<UIShortcutQuest>();
            if (questShortcut.IsEmpty)
            {
                weHaveEmpty = true;
            }
        }
        // Keeps at least two rows. One quest and no placeholder gives one child, so an empty slot
        // is added. The next reposition then finds the empty slot and stops.
        if (!weHaveEmpty && childCount < 2)
        {
            if (mGrid.animateSmoothly)
            {
                // 动画时禁止增加空任务 只能用invoke来实现延迟添加
                Invoke("AddEmptyQuest", 0.1f);
            }
            else
            {
                // Repositions at once so the placeholder is laid out in the same pass.
                AddEmptyQuest();
                mGrid.Reposition();
            }
        }
    }
    public override void UpdateAllShortcut()
    {
        mShortcutList.Clear();
        UpdateView();
    }
    #endregion template
    public void RemoveQuestBySn(int sn)
    {
        UIShortcutQuest item = GetItemBySn(sn);
        if (item != null)
        {
            // DestroyShortcut is called only for a slot that exists.
            DestroyShortcut(item);
        }
    }

    private void AddEmptyQuest()
    {
        Transform child = InstanceNode();
        UIShortcutQuest questShortcut = child.GetComponent<UIShortcutQuest>();
        // Serial number 0 makes the slot report IsEmpty and show the placeholder view.
        questShortcut.Init(0);
        AddShortcut(questShortcut);
        mGrid.repositionNow = true;
    }
}
