/*
 * Keeps the record of played cards for one side as a thin wrapper over a record shortcut container
 * found in Awake. Calls made before Awake would hit a null container. AddRecord passes only an
 * index, while Add also passes the side flag set by Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCardHistoryPanel : MonoBehaviour
{
    private bool mIsActive = false;
    public bool IsActive { get { return mIsActive; } }

    private UIShortcutContainerCardBattleRecord mShortcutContainer;
    public void Init(bool isActive)
    {
        mIsActive = isActive; 
    }
    public void AddRecord(int cardId, int index)
    {
        mShortcutContainer.Add(cardId, index);
    }

    public Dictionary<int, int> GetAllCardId()
    {
        return mShortcutContainer.GetAllCardId();
    }

    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerCardBattleRecord>();
    }

    /// <summary>
    /// Unlike AddRecord, this passes mIsActive so the container knows which side the card belongs
    /// to.
    /// </summary>
    public void Add(int cardId, int slot)
    {
        mShortcutContainer.Add(cardId, mIsActive, slot);
    }

    public void Clear()
    {
		mShortcutContainer.DestroyAllShortcut();
    }
}
