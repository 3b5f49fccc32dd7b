/*
 * Holds the drop card shortcuts for a battle panel, loading the Card_Battle_Drop prefab in Init
 * and exposing it through Prefab. Press, drag-over and toggle events from its shortcuts go to the
 * public delegates, each only when one is set. NeedDropCount counts the shortcuts whose toggle is
 * on, and children are sorted by awake time, earliest first.
 */
using UnityEngine;

public class UIShortcutContainerCardBattleDrop : UIShortcutContainer
{
    public delegate void OnPressShortcutDelegate(UIShortcut shortcut, bool isPress);
    public delegate void OnDragOverShortcutDelegate(UIShortcut shortcut, GameObject draggedObject);
    public delegate void OnToggleChangeDelegate(UIShortcutCardBattleDrop shortcut);

    public OnPressShortcutDelegate onPressShortcut;
    public OnDragOverShortcutDelegate onDragOverShortcut;
    public OnToggleChangeDelegate onToggleChange;
    private GameObject prefab;

    public GameObject Prefab
    {
        get { return prefab; }
    }

    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Card_Battle_Drop");
    }

    /// <summary>
    /// Casts every entry of mShortcutList, so the list must hold only UIShortcutCardBattleDrop
    /// items; an empty list gives 0.
    /// </summary>
    public int NeedDropCount
    {
        get {
            int count = 0;
            foreach (UIShortcut shortcut in mShortcutList) {
                if (((UIShortcutCardBattleDrop)shortcut).NeedDrop)
                    count += 1;
            }
            return count;
        }
    }

    public override void OnPressShortcut(UIShortcut shortcut, bool isPress)
    {
        if (onPressShortcut != null) {
            onPressShortcut(shortcut, isPress);
        }
    }

    public override void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject)
    {
        if (onDragOverShortcut != null) {
            onDragOverShortcut(shortcut, draggedObject);
        }
    }

    public virtual void OnToggleChange(UIShortcutCardBattleDrop shortcut)
    {
        if (onToggleChange != null) {
            onToggleChange(shortcut);
        }
    }

    public override void OnSortingChild(System.Collections.Generic.List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    private int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutCardBattleDrop shortcut0 = (UIShortcutCardBattleDrop)GetShortcutByTransform(trans0);
        UIShortcutCardBattleDrop shortcut1 = (UIShortcutCardBattleDrop)GetShortcutByTransform(trans1);

        return OnSortingShortcut(shortcut0, shortcut1);
    }

    /// <summary>
    /// Returns 1, -1 or 0 by comparing awake times, so cards created earlier come first; e.g. times
    /// 2.5 and 4.0 compare as -1.
    /// </summary>
    private int OnSortingShortcut(UIShortcutCardBattleDrop a, UIShortcutCardBattleDrop b)
    {
        int right = 0;
        int left = 0;
        int value = 1;

        if (a.AwakeTm > b.AwakeTm) {
            right = right + value;
        } else if (a.AwakeTm < b.AwakeTm) {
            left = left + value;
        }

        return right - left;
    }
}
