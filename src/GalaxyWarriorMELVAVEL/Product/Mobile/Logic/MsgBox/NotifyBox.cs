/*
 * Shows a message popup with an optional commit button, and is exposed to Lua. Create(msg, ...)
 * gets the live box through Instance, which builds one from the prefab if none exists or the found
 * one is closing, and then fills in the text and button. BtnCommitClick marks the box confirmed
 * and closing. Update then starts the close animation once, and the commit callback runs from
 * OnDestroy when the object is destroyed. Subclasses override the virtual steps and reuse the
 * invalid, destroyed and confirm flags.
 */
using SLua;
using System;
using UnityEngine;

[CustomLuaClass]
public class NotifyBox : MonoBehaviour
{
	public delegate void NotifyBoxFunc();

	protected UILabel labelMsg;

	protected UILabel labelBtnCommit;

	protected NotifyBox.NotifyBoxFunc pm;

	[DoNotToLua]
	public AudioClip openSound;

	[DoNotToLua]
	public AudioClip closeSound;

	protected bool invalid;

	protected bool destroyed;

	protected bool confirm;

	/// <summary>
	/// NGUI color markup; {0} receives the message text.
	/// </summary>
	public string msgFmt = "[40280E]{0}[-]";

	[DoNotToLua]
	public bool bootcampStepTrigger = true;

	public static NotifyBox Instance
	{
		get
		{
			NotifyBox notifyBox = UnityEngine.Object.FindObjectOfType<NotifyBox>();
			if (notifyBox == null || notifyBox.destroyed)
			{
				notifyBox = NotifyBox.Create();
			}
			else
			{
				// Reusing a box resets both flags, so a close or confirm on this box that has not
				// yet finished is dropped.
				notifyBox.invalid = false;
				notifyBox.confirm = false;
			}
			return notifyBox;
		}
	}

	private static NotifyBox Create()
	{
		UIRoot topRoot = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Notify_Box");
		GameObject obj = NGUITools.AddChild(topRoot.gameObject, original);
		obj.transform.localScale = Vector3.one;
		return obj.GetComponent<NotifyBox>();
	}

	public virtual void Hide()
	{
		this.invalid = true;
	}

	protected virtual void OnPopupScale()
	{
		// Once the popup animation finishes, pending bootcamp steps run unless the flag is
		// cleared.
		if (this.bootcampStepTrigger)
		{
			BootcampStepMgr.Instance.ExecuteAll();
		}
	}

	protected virtual void Awake()
	{
		Transform transform = base.transform.FindChild("MainContainer");
		this.labelMsg = transform.FindChild("Message").GetComponent<UILabel>();
		this.labelBtnCommit = transform.FindChild("BtnCommit/Label").GetComponent<UILabel>();
		PopupScale componentInChildren = transform.GetComponentInChildren<PopupScale>();
		componentInChildren.onPopup = new ScaleAnim.OnAnimFinished(this.OnPopupScale);
	}

	protected virtual void Start()
	{
		NGUITools.PlaySound(this.openSound);
	}

	protected virtual void Update()
	{
		if (this.invalid && !this.destroyed)
		{
			PopupScale.ScaleDownAndDestory(base.transform.FindChild("MainContainer").gameObject, base.gameObject);
			NGUITools.PlaySound(this.closeSound);
			this.destroyed = true;
		}
	}

	protected virtual void UpdateView(string msg, NotifyBox.NotifyBoxFunc onCommit, string commitText)
	{
		this.labelMsg.text = string.Format(this.msgFmt, msg);
		// With no callback the commit button is hidden; a null commitText falls back to configured
		// text 10003.
		if (onCommit == null)
		{
			base.transform.FindChild("MainContainer/BtnCommit").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("MainContainer/BtnCommit").gameObject.SetActive(true);
			this.pm = onCommit;
		}
		if (commitText != null)
		{
			this.labelBtnCommit.text = commitText;
		}
		else
		{
			this.labelBtnCommit.text = GameConfig.Prop.GetText(10003, new object[0]);
		}
	}

	[DoNotToLua]
	public virtual void BtnCommitClick()
	{
		this.invalid = true;
		this.confirm = true;
	}

	public static void Create(string msg, NotifyBox.NotifyBoxFunc onCommit = null, string commitText = null)
	{
		NotifyBox instance = NotifyBox.Instance;
		instance.UpdateView(msg, onCommit, commitText);
	}

	protected virtual void OnDestroy()
	{
		// Runs only when the box was closed through commit, so closing through Hide never calls
		// the callback.
		if (this.confirm && this.pm != null)
		{
			this.pm();
		}
	}
}
