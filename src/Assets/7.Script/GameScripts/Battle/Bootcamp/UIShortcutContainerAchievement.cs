/*
 * Keeps a grid of achievement rows in step with the achievement manager. Existing row objects are
 * reused by position, and rows are created or destroyed only for the difference. UpdateView is a
 * coroutine that pauses after each newly created row, so large lists are built over several
 * frames. It also locks scrolling when fewer than five rows are shown, and restores the scroll
 * view's own settings otherwise. Looking up a row by achievement id walks the registered
 * shortcuts, each of which must be an achievement row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShortcutContainerAchievement : UIShortcutContainer {

    GameObject prefabInfo;
    /// <summary>
    /// Set once the scroll view's original movement has been captured, so later calls never
    /// overwrite it with the locked setting.
    /// </summary>
    bool mMovementSaved;
    UIScrollView.Movement mDefaultMovement;
    Vector2 mDefaultCustomMovement;

    public GameObject PrefabInfo
    {
        get
        {
            return prefabInfo;
        }
    }

    void OnReposition()
    {
        // Turns on smooth animation once the grid has repositioned, so moves after that point
        // animate.
        mGrid.animateSmoothly = true;
    }

    protected override void Init()
    {
        mGrid.onReposition = OnReposition;
        prefabInfo = Resources.Load<GameObject>("Prefabs/UI/Achievement/Achievement_List_Info");
    }

    public Transform InstanceNode()
    {
        int childCount = mGrid.transform.childCount;
        float height = mGrid.cellHeight;

        GameObject child = NGUITools.AddChild(mGrid.gameObject, prefabInfo);
		// Places the child one cell up per existing child; UpdateView then overwrites the y to put
		// it in its row.
		child.transform.localPosition = new Vector3(0f, height * childCount, 0f);

		var component = child.GetComponent<UIShortcutAchievement>();
        return child.transform;
    }

    public override void OnSortingChild(List<Transform> list)
    {
    }

    int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutAchievement shortcut0 = (UIShortcutAchievement)GetShortcutByTransform(trans0);
        UIShortcutAchievement shortcut1 = (UIShortcutAchievement)GetShortcutByTransform(trans1);
        return OnSortingShortcut(shortcut0, shortcut1);
    }

    int OnSortingShortcut(UIShortcutAchievement a, UIShortcutAchievement b)
    {
        Achievement achievement0 = AchievementMgr.Instance.GetItemById(a.Id);
		Achievement achievement1 = AchievementMgr.Instance.GetItemById(b.Id);
		return OnSortingAchievement(achievement0,achievement1);
    }

    /// <summary>
    /// Scores each side with weights 1, 2, 4 and 8 and returns the difference, so a higher weight
    /// always outweighs all lower ones combined (1+2+4 = 7). In order of priority, these sort
    /// first: an achievement that is not IsFinished, then one passing CheckFinish, then the lower
    /// Index, then the lower id. Example: take an unfinished a0 with a larger id against a finished
    /// a1, with equal Index and neither passing CheckFinish. This gives 1 - 8 = -7, so a0 comes
    /// first.
    /// </summary>
    int OnSortingAchievement(Achievement achievement0, Achievement achievement1)
    {
        int result0 = 0;
        int result1 = 0;
        int tmp = 1;
        {
            int si0 = achievement0.Id;  //cfg id
            int si1 = achievement1.Id;

            GameConfig.AchievementData c0 = achievement0.Config;
            GameConfig.AchievementData c1 = achievement1.Config;

            if (si0 < si1)
            {
                result1 += tmp;
            }
            else if (si0 > si1)
            {
                result0 += tmp;
            }
            tmp += tmp;
            if (c0.Index < c1.Index)
            {
                result1 += tmp;
            }
            else if (c0.Index > c1.Index)
            {
                result0 += tmp;
            }
            tmp += tmp;
            if (achievement0.CheckFinish())
            {
                result1 += tmp;
            }


            if (achievement1.CheckFinish())
            {
                result0 += tmp;
            }
            tmp += tmp;


            if (!achievement0.IsFinished)
            {
                result1 += tmp;
            }


            if (!achievement1.IsFinished)
            {
                result0 += tmp;
            }

        }
        return result0 - result1;
    }

    public IEnumerator UpdateView(int parentId)
    {
        int oldCount = mGrid.transform.childCount;
        int newCount = 0;
        bool isNew = false;
        AchievementMgr manager = AchievementMgr.Instance;
        List<Achievement> list = manager.Data;
		// Sorts by target count, smallest first, which sets the row order.
		list.Sort((Achievement x, Achievement y) => { return x.Config.Finish.Num - y.Config.Finish.Num; });
        List<Transform> childList = mGrid.GetChildList();
        List<int> idList = new List<int>();
        foreach (Achievement a in list)
        {
            // A parent id of 0 takes every achievement.
            if (a.Parent == parentId || parentId == 0)
            {
                idList.Add(a.Id);
            }
        }
        foreach (int id in idList)
        {
            Achievement achievement = manager.GetItemById(id);
            if (achievement == null)
            {
                continue;
            }
            // Only achievements that are shown on the list or marked IsFriendRecruit, and that
            // pass CheckCondition, get a row.
            if (achievement.ShowOnList || achievement.IsFriendRecruit)
            {
                if (achievement.CheckCondition())
                {
                    Transform child = null;
                    isNew = false;
                    // Rows are reused in order: the n-th shown achievement takes the n-th existing
                    // child, and only positions beyond the old count get a new object.
                    if (newCount < oldCount)
                    {
                        child = childList[newCount];
                    }
                    if (child == null)
                    {
                        child = InstanceNode();
                        Vector3 pos = child.transform.localPosition;
                        pos.y = -mGrid.cellHeight * newCount;
                        child.transform.localPosition = pos;
                        isNew = true;
                    }
                    UIShortcutAchievement shortcut = child.GetComponent<UIShortcutAchievement>();
                    shortcut.Init(achievement.Id);
                    AddShortcut(shortcut);
                    newCount++;

                    if (isNew)
                    {
                        // Yielding a new row pauses the coroutine until the next frame.
                        yield return child.gameObject;
                    }
                }
            }
        }
        // Destroys leftover children from the end; with 7 old and 4 new rows, indices 6, 5 and 4
        // are removed.
        for (int i = oldCount; i > newCount; i--)
        {
            Transform child = childList[i - 1];
            NGUITools.Destroy(child.gameObject);
        }

        {
            UIScrollViewX scrollView = transform.Find("MainContainer/ScrollView").GetComponent<UIScrollViewX>();
            if (scrollView != null)
            {
                if (!mMovementSaved)
                {
                    mDefaultMovement = scrollView.movement;
                    mDefaultCustomMovement = scrollView.customMovement;
                    mMovementSaved = true;
                }
                // With fewer than five rows, Custom movement with a zero vector stops the view
                // from scrolling.
                if (newCount < 5)
                {
                    scrollView.movement = UIScrollView.Movement.Custom;
                    scrollView.customMovement = Vector2.zero;
                }
                else
                {
                    scrollView.movement = mDefaultMovement;
                    scrollView.customMovement = mDefaultCustomMovement;
                }
            }
        }

        mGrid.repositionNow = true;
    }

    public UIShortcutAchievement GetShortcutById(int id)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            // Casts every shortcut, so only achievement rows may be added to this container.
            UIShortcutAchievement s = (UIShortcutAchievement)shortcut;
            if (s.Id == id)
            {
                return s;
            }
        }
        return null;
    }

	void Start()
	{
	}

	void Update()
	{
	}
}
