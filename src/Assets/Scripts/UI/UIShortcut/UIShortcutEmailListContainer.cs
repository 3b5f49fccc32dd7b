/*
 * Keeps the email list table in step with EmailMgr's data. UpdateView reuses existing rows by
 * index, adds rows from the prefab, destroys spare rows, and then asks the table to sort and lay
 * out again. The table calls back before and after each layout to hide and then show the delete
 * buttons, and it adds a horizontal slide drag to each row once. The custom sort puts unread mail
 * first, then mail with an unclaimed reward, then higher serial numbers. Clicking a row shows that
 * email and tells the server it was read.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerEmailList : UIShortcutContainerTable 
{	
	/// <summary>
	/// Row prefab loaded in Init and used by UpdateView when there are more emails than rows.
	/// </summary>
	GameObject prefab;
    /// <summary>
    /// Linear scan that returns the first row with this serial number, or null. Every shortcut is
    /// cast, so the list must hold only email rows.
    /// </summary>
    public UIShortcutEmailListInfo GetShortcutBySn(int sn)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutEmailListInfo shortcutEx = (UIShortcutEmailListInfo)shortcut;
            if (shortcutEx.Sn == sn)
            {
                return shortcutEx;
            }
        }

        return null;
    }

    void OnPreReposition()
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            ((UIShortcutEmailListInfo)shortcut).SetButtonDeleteVisible(false);
        }

    }

    void OnReposition()
    {
        // Smooth animation is switched back on here after UpdateView turned it off for the
        // rebuild.
        mTable.animateSmoothly = true;

        foreach (UIShortcut shortcut in mShortcutList)
        {
            ((UIShortcutEmailListInfo)shortcut).SetButtonDeleteVisible(true);

            var slideDrag = shortcut.GetComponent<UISlideDrag>();
            if (slideDrag == null) 
            {
                // The drag is added only the first time, so rows reused across updates keep their
                // one drag component.
                slideDrag = shortcut.gameObject.AddComponent<UISlideDrag>();
                slideDrag.restriction = UIDragDropItem.Restriction.Horizontal;
                slideDrag.grid = shortcut.GetComponentInChildren<UIGrid>();
                slideDrag.maxSlideCount = 1;
                slideDrag.direction = UIWidget.Pivot.Left;
                slideDrag.needClickFlex = false;
            }
        }
    }
	
	protected override void Init()
	{
		mTable.onCustomSorting = OnSortingTransform;
        mTable.onPreReposition = OnPreReposition;
        mTable.onReposition = OnReposition;
		prefab = Resources.Load<GameObject>("Prefabs/UI/Email/Email_List_Info");
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update() 
	{
		
	}
	
	/// <summary>
	/// The email view is updated first. A read request is sent only if the email is still unread.
	/// </summary>
	public override void OnClickShortcut(UIShortcut shortcut) 
	{
        UIShortcutEmailListInfo shortcutEx = (UIShortcutEmailListInfo)shortcut;
        int sn = shortcutEx.Sn;
        	
		EmailContainer ec = EmailContainer.Instance;
		ec.UpdateView(sn);
		Email email = EmailMgr.Instance.GetItemBySn(sn);
		if(email.IsRead==false)
		{
			Server.Send(NetProtocol.Server.readMail(sn));
		}
	}

	int OnSortingTransform(Transform trans0, Transform trans1)
	{
		UIShortcutEmailListInfo shortcut0 = (UIShortcutEmailListInfo)GetShortcutByTransform(trans0);
		UIShortcutEmailListInfo shortcut1 = (UIShortcutEmailListInfo)GetShortcutByTransform(trans1);
        return OnSortingShortcut(shortcut0, shortcut1);
	}
	

	/// <summary>
	/// Builds weights as bits: higher serial number is worth 1, reward claimed or absent is 2, read
	/// is 4, and the lower total sorts first. Example: email0 has sn 10, is unread and has an
	/// unclaimed reward; email1 has sn 7, is read and has no reward. email0 gets 0 and email1 gets
	/// 1+2+4=7, so the result is -7 and email0 comes first.
	/// </summary>
	int OnSortingShortcut(UIShortcutEmailListInfo shortcut0, UIShortcutEmailListInfo shortcut1)
	{
		int priority0 = 0;
		int priority1 = 0;
		
		int priorityBase = 1;
		
		Email email0 = EmailMgr.Instance.GetItemBySn(shortcut0.Sn);
		Email email1 = EmailMgr.Instance.GetItemBySn(shortcut1.Sn);
		
		// higher sn at front
		if(shortcut0.Sn<shortcut1.Sn)
		{
			priority0 += priorityBase;
		}
		else if(shortcut0.Sn>shortcut1.Sn)
		{
			priority1 += priorityBase;
		}
		priorityBase *= 2;
			
		
		// unrewarded one at front
		if((email0.HasReward==false) || email0.IsRewarded)
		{
			priority0 += priorityBase;
		}
		
		if( (email1.HasReward==false) || email1.IsRewarded)
		{
			priority1 += priorityBase;
		}
		priorityBase *= 2;
		
		if(email0.IsRead)
		{
			priority0 += priorityBase;
		}
		if(email1.IsRead)
		{
			priority1 += priorityBase;
		}
		
		return priority0 - priority1;
	}

	
	/// <summary>
	/// Does nothing until EmailMgr has loaded. Sorting is off while rows are reused and added, and
	/// custom sorting is set again only at the end.
	/// </summary>
	public void UpdateView()
	{
		EmailMgr em = EmailMgr.Instance;
		if (!em.IsLoaded)
		{
			return;
		}
		
		// Disable sorting temporarily
		mTable.animateSmoothly = false;
		mTable.sorting = UITable.Sorting.None;
		
		// Get existing transform list
		List<Transform> transList = mTable.GetChildList();
		int listSize = transList.Count;
		int count = 0;
		
		foreach(Email email in em.Data.Values)
		{
			int sn = email.Sn;
			UIShortcutEmailListInfo shortcut = null;
			
			// Reused rows are refreshed here; new rows are only initialised before they are handed
			// to AddShortcut.
			if(count < transList.Count)
			{
				GameObject go = transList[count].gameObject;
				shortcut = NGUITools.AddMissingComponent<UIShortcutEmailListInfo>(go);
                shortcut.Init(sn);
                shortcut.UpdateView();
			}
			else
			{
				GameObject go = NGUITools.AddChild(mTable.gameObject, prefab);				
                shortcut = NGUITools.AddMissingComponent<UIShortcutEmailListInfo>(go);
                shortcut.Init(sn);
                AddShortcut(shortcut);
			}

			count++;
		}
		
		// Destroy spare transforms
		for (int i=listSize; i>count; i--)
		{
			Transform t = transList[i-1];
            DestroyShortcut(t.GetComponent<UIShortcut>());
		}

		// reorder		
		mTable.sorting = UITable.Sorting.Custom;
		mTable.repositionNow = true;
	}
}
