/*
 * Confirmation dialog that also shows a name and is built from its own prefab. Instance and Create
 * mirror ConfirmBox, with the name label filled in before the shared message and buttons.
 */
using UnityEngine;

public class ConfirmFriendBox : ConfirmBox 
{
    public static ConfirmFriendBox Instance
	{
		get
		{
			ConfirmFriendBox instance = FindObjectOfType<ConfirmFriendBox>();
			// A missing or destroyed box is rebuilt; a reused box has its invalid flag cleared.
			if (instance == null || instance.destroyed)
			{
                instance = Create();
			}
			else
			{
				instance.invalid = false;
			}
			
			return instance;
		}
	}

    private static ConfirmFriendBox Create()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Confirm_Friend_Box");
		GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        // The scale is reset to one after the box is added under the root.
        obj.transform.localScale = Vector3.one;
		return obj.GetComponent<ConfirmFriendBox>();
	}

    protected UILabel labelName;

    protected override void Awake()
    {
        base.Awake();

        labelName = transform.FindChild("MainContainer/Name").GetComponent<UILabel>();
    }

    /// <summary>
    /// Overloads the base UpdateView rather than overriding it, because it takes an extra name
    /// argument.
    /// </summary>
    protected virtual void UpdateView(string name ,string msg, NotifyBox.NotifyBoxFunc onCommit, NotifyBox.NotifyBoxFunc onCancel, string commitText, string cancelText)
    {
        labelName.text = name;
        base.UpdateView(msg, onCommit, onCancel, commitText, cancelText);
    }

    public static void Create(string name, string msg, NotifyBox.NotifyBoxFunc onCommit = null, NotifyBox.NotifyBoxFunc onCancel = null, string commitText = null, string cancelText = null)
    {
        ConfirmFriendBox box = ConfirmFriendBox.Instance;
        box.UpdateView(name, msg, onCommit, onCancel, commitText, cancelText);
    }
}
