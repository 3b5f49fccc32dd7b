/*
 * Fills the make-card list grid with one UIShortcutMakeCard per card id, reusing existing grid
 * children before creating new ones from the small-card prefab. It finds shortcuts by card id, and
 * it passes clicks on to the enclosing ProfitterMakeCardContainer.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerMakeCard : UIShortcutContainer
{
    private GameObject prefab;    

    /// <summary>
    /// A linear search that returns the first match. Every entry in mShortcutList must be a
    /// UIShortcutMakeCard, or the cast throws.
    /// </summary>
    public UIShortcutMakeCard GetShortcutById(int cardId)
    {
        foreach (UIShortcut obj in mShortcutList)
        {
            UIShortcutMakeCard shortcut = (UIShortcutMakeCard)obj;

            if (shortcut.CardId == cardId)
            {
                return shortcut;
            }
        }

        return null;
    }

    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Own_Small");
    }

    private Transform InstanceNode()
    {
        int count = mGrid.transform.childCount;
        float width = mGrid.cellWidth;
        GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);

        // New children are placed one cell width after the existing ones. For example, with 4
        // children and a cellWidth of 100, the new one sits at x = 400 until the grid repositions.
        go.transform.localPosition = new Vector3(width * count, 0);

        return go.transform;
    }

    public void UpdateView(List<int> data)
    {
        int childCount = mGrid.transform.childCount;
        int index = 0;
        int length = data.Count;
        for (int i = 0; i < length; i++)
        {
            Transform child = null;
            int id = 0;
            if (i < data.Count)
            {
                id = data[i];
            }

            if (i < childCount)
            {
                child = mGrid.transform.GetChild(i);
                child.gameObject.SetActive(true);
            }
            else
            {
                child = InstanceNode();
            }

            UIShortcutMakeCard shortcut = child.gameObject.AddMissingComponent<UIShortcutMakeCard>();
            shortcut.Init(id);
            this.AddShortcut(shortcut);

            index++;
        }

        // Hides the surplus children from the end. For example, with 5 existing children and 3
        // ids, i runs 5 and 4 and hides children 4 and 3.
        for (int i = childCount; i > index; i--)
        {
            Transform child = mGrid.GetChild(i - 1);
            child.gameObject.SetActive(false);
        }

        mGrid.repositionNow = true;
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutMakeCard makeShortcut = (UIShortcutMakeCard)shortcut;
        ProfitterMakeCardContainer container = GetComponentInParent<ProfitterMakeCardContainer>();
        container.OnClickShortcut(makeShortcut);
    }
}
