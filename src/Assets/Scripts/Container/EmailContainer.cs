/*
 * Forwards view refreshes to the email list shortcut container on the same GameObject, which Awake
 * caches, so Awake must run before either update call.
 */
using UnityEngine;

public class EmailListContainer : MonoBehaviour
{
	UIShortcutContainerEmailList mShortcutContainer;

	public bool IsShow()
	{		
		TweenPosition tw = GetComponent<TweenPosition>();
		// Reports shown only when the tween has reached its end position; at the start or
		// mid-tween it returns false.
		return transform.localPosition == tw.to;
	}
	void Awake()
	{
		mShortcutContainer = GetComponent<UIShortcutContainerEmailList>();
	}
	
	void Update()
	{		
	}
			
    public void UpdateView() 
    {                
       mShortcutContainer.UpdateView();        
    }

    public void UpdateViewBySn(int sn)
    {
        UIShortcutEmailListInfo shortcut = mShortcutContainer.GetShortcutBySn(sn);
        if (shortcut == null)
        {
            return;
        }

        shortcut.UpdateView();
        // A single row's content can change its height, so the table is asked to lay out again.
        mShortcutContainer.Table.repositionNow = true;
    }


}
