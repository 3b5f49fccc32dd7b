/*
 * Shows one email in the list, with a read or unread icon, the title and a delete button. Init
 * binds the row to a serial number and resets any slide or spring left over from a reused row. The
 * row reads its email from EmailMgr each time it refreshes and reports itself invalid once that
 * email is gone, which makes its container destroy it.
 */
using UnityEngine;

public class UIShortcutEmailListInfo : UIShortcut
{
    int mSn;
    UISprite spriteIcon;
    UILabel labelTitle;
    UIButton btnDelete;
    
	/// <summary>
	/// Searches every registered shortcut container, but only email list ones, and returns the
	/// first row with this serial number or null.
	/// </summary>
	public static UIShortcutEmailListInfo GetItemBySn(int sn)
	{
        foreach (UIShortcutContainer cont in containerList)
        {
            if (cont is UIShortcutContainerEmailList)
            {
                UIShortcutEmailListInfo shortcut = ((UIShortcutContainerEmailList)cont).GetShortcutBySn(sn);
                if (shortcut != null)
                {
                    return shortcut;
                }
            }
        }

        return null;
	}

    public int Sn { get { return mSn; } }

    public void Init(int sn) 
    {
        mSn = sn;
        SetButtonDeleteVisible(false);

        // A reused row may still be slid open, so its x is put back to the drag's start; y and z
        // are left as they are.
        var slideDrag = GetComponent<UISlideDrag>();
        if (slideDrag != null)
        {
            Vector3 tp = transform.localPosition;
            tp.x = slideDrag.initPosition.x;
            transform.localPosition = tp;
        }

        var sp = GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }
    }
	
	void Start()
	{	
	}
	
	// Update is called once per frame
	void Update()
	{		
	}

    void Awake() 
    {
        spriteIcon = transform.Find("Icon").GetComponent<UISprite>();
        labelTitle = transform.Find("Title").GetComponent<UILabel>();
        btnDelete = transform.Find("Grid/BtnDelete").GetComponent<UIButton>();

        UIEventListener.Get(btnDelete.gameObject).onClick = OnClickButtonDelete;
    }
	
	public override void ProcUpdateView()
	{
        Email email = EmailMgr.Instance.GetItemBySn(mSn);
        // If the email has gone, the row keeps its old icon and title.
        if (email == null)
        {
            return;
        }

        spriteIcon.spriteName = email.IsRead ? "Email_Icon_Open" : "Email_Icon";
        labelTitle.text = email.Title;
	}

    public override bool IsValid() 
    {
        Email email = EmailMgr.Instance.GetItemBySn(mSn);
        return email != null;
    }

    public override void ProcInvalid() 
    {
        mContainer.DestroyShortcut(this);
    }

    public void SetButtonDeleteVisible(bool visible) 
    {
        btnDelete.gameObject.SetActive(visible);
    }

    void OnClickButtonDelete(GameObject go)
    {
        // Only sends the delete request; nothing here removes the row.
        Server.Send(NetProtocol.Server.delMail(mSn));
    }
}
