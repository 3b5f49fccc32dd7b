/*
 * Keeps a horizontal grid of round entries for the battle record, sorted by a custom order.
 * AddNewRound instantiates the round prefab, initialises its UIShortcutBattleRound with both
 * sides' records and registers it, adding a horizontal slide drag when the grid gets its first
 * entry. OnSortingChild orders the children by round, ascending.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerBattleRound : UIShortcutContainer
{
    private GameObject prefab;

    void Awake()
    {
        // The prefab and the grid are looked up here, so AddNewRound relies on Awake having run.
        prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Round");
        mGrid = transform.FindChild("Grid").GetComponent<UIShortcutGrid>();
        mGrid.sorting = UIGrid.Sorting.Custom;
    }

    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    private int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutBattleRound shortcut0 = (UIShortcutBattleRound)GetShortcutByTransform(trans0);
        UIShortcutBattleRound shortcut1 = (UIShortcutBattleRound)GetShortcutByTransform(trans1);

        return OnSortingShortcut(shortcut0, shortcut1);
    }

    /// <summary>
    /// Returns 1, -1 or 0 as a.Round is greater, less or equal, giving ascending order; e.g. rounds
    /// 3 and 1 compare as 1.
    /// </summary>
    private int OnSortingShortcut(UIShortcutBattleRound a, UIShortcutBattleRound b)
    {
        int right = 0;
        int left = 0;
        int value = 1;

        if (a.Round > b.Round) {
            right = right + value;
        } else if (a.Round < b.Round) {
            left = left + value;
        }

        return right - left;
    }

    public Transform InstanceNode()
    {
        // Each new node starts one cell further left, at -cellWidth times the number of existing
        // children; e.g. with 2 children and a cell width of 100 it starts at x = -200 before the
        // grid repositions.
        int index = mGrid.transform.childCount;
        float cellWidth = mGrid.cellWidth;

        GameObject obj = Instantiate(prefab, mGrid.transform.position, Quaternion.identity) as GameObject;
        obj.transform.parent = mGrid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(-cellWidth * index, 0, 0);

        NGUITools.AddMissingComponent<UIShortcutBattleRound>(obj);
        return obj.transform;
    }

    public void AddNewRound(Dictionary<int,int> ownRecord, Dictionary<int,int> oppRecord, int round)
    {
        // The slide drag is set up when the grid has no children yet, i.e. on the first round
        // added.
        if (mGrid.transform.childCount == 0) {
            UISlideDrag slideDrag = NGUITools.AddMissingComponent<UISlideDrag>(gameObject);
            slideDrag.restriction = UIDragDropItem.Restriction.Horizontal;
            slideDrag.needClickFlex = true;
            slideDrag.grid = mGrid;
        }
        
        Transform trans = InstanceNode();
        UIShortcutBattleRound shortcut = trans.GetComponent<UIShortcutBattleRound>();
        shortcut.Init(ownRecord, oppRecord, round);
        AddShortcut(shortcut);

        mGrid.repositionNow = true;
    }
}
