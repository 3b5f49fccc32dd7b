/*
 * Draws one chat bubble, identified by whether the local player sent it and by its timestamp. Text
 * and state are read fresh from ChatInfoMgr on each draw, through the partner id of the enclosing
 * ChatContainer. The text goes into whichever of the single-line or multi-line labels fits. For
 * own messages, a sending spinner appears after 0.4 s if the message is still pending and stays
 * until 20 s after its timestamp. A resend button appears once the message is neither sending nor
 * sent; resending posts a new message and drops this one.
 */
using UnityEngine;

public class UIShortcutChatMsg : UIShortcut
{
	private bool mIsActive;		// 是否是自己发送
	private int mTm;
	private bool mSending;

	private UILabel labelMultiLine;
	private UILabel labelSingleLine;
	// 发送中
	private UISprite spriteSending;
	// 发送失败
	private UIButton btnResend;

	public bool IsActive
	{
		get { return mIsActive; }
	}

	public int Tm
	{
		get { return mTm; }
		set { mTm = value; }
	}

	public int Pid
	{
		get
		{
			// Requires the bubble to sit under a ChatContainer.
			ChatContainer container = this.GetComponentInParent<ChatContainer>();
			return container.Pid;
		}
	}

	public bool Sending
	{
		get { return mSending; }
	}

	private void Awake()
	{
		this.labelMultiLine = transform.Find("MultiLine").GetComponent<UILabel>();
		this.labelSingleLine = transform.Find("SingleLine").GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void Init(bool isActive, int tm)
	{
		mIsActive = isActive;
		mTm = tm;
	}

	public override bool IsValid()
	{
		// Becomes invalid once the conversation or the message is gone, which leads the container
		// to destroy this bubble through ProcInvalid.
		int pid = this.Pid;
		ChatInfo info = ChatInfoMgr.Instance.TryGetInfoByPid(pid);
		if (info == null)
		{
			return false;
		}

		ChatNode node = info.GetNode(mIsActive, mTm);
		if (node == null)
		{
			return false;
		}

		return true;
	}

	public override void ProcBindContainer()
	{
		// send msg
		if (mIsActive)
		{
			// The container's UpdateViewByTm cancels this with CancelInvoke if the message settles
			// first.
			Invoke("ShowSending", 0.4f);
		}
	}

	private void ShowSending()
	{
		// Uses the spinner and resend button that ProcUpdateView looks up, so ProcUpdateView must
		// have run first.
		int pid = this.Pid;
		ChatInfo info = ChatInfoMgr.Instance.TryGetInfoByPid(pid);
		if (info == null)
		{
			return;
		}

		ChatNode node = info.GetNode(mIsActive, mTm);
		if (node == null)
		{
			return;
		}

		if (node.IsSending)
		{
			// Shows the spinner until 20 s after the message timestamp, then redraws; for tm 1000
			// and server time 1005 the redraw comes after 15 s. Once that time has passed, nothing
			// is shown here.
			int finish = node.Tm + 20;
			int now = GApplication.ServerTime;
			if (finish > now)
			{
				this.spriteSending.gameObject.SetActive(true);
				this.btnResend.gameObject.SetActive(false);
				Invoke("UpdateView", finish - now);
			}
		}
	}

	public override void ProcInvalid()
	{
		mContainer.DestroyShortcut(this);
	}

	public override void ProcUpdateView()
	{
		int pid = this.Pid;
		ChatInfo info = ChatInfoMgr.Instance.TryGetInfoByPid(pid);
		if (info == null)
		{
			return;
		}

		ChatNode node = info.GetNode(mIsActive, mTm);
		if (node == null)
		{
			return;
		}

		string comment = node.Comment;
		this.labelMultiLine.text = comment;
		this.labelSingleLine.text = comment;

		// Both labels get the text. If the multi-line label comes out taller, the text wraps and
		// that label is shown; otherwise the single-line one is.
		bool b = this.labelMultiLine.height > this.labelSingleLine.height;
		labelMultiLine.gameObject.SetActive(b);
		labelSingleLine.gameObject.SetActive(!b);

		// 发送状态的处理
		if (mIsActive)
		{			
			UILabel label = labelMultiLine;
			if (NGUITools.GetActive(labelSingleLine))
			{
				label = labelSingleLine;
			}

			// The spinner and resend button are children of whichever label is showing.
			this.spriteSending = label.transform.Find("Sending").GetComponent<UISprite>();
			this.btnResend = label.transform.Find("Resend").GetComponent<UIButton>();
			UIEventListener.Get(this.btnResend.gameObject).onClick = OnClickButtonResend;

			if (node.IsSending || node.Sended)
			{				
				// The spinner is hidden here even while sending; only ShowSending turns it on.
				this.spriteSending.gameObject.SetActive(false);
				this.btnResend.gameObject.SetActive(false);
			}
			else
			{
				this.spriteSending.gameObject.SetActive(false);
				this.btnResend.gameObject.SetActive(true);
			}
		}
	}

	private void OnClickButtonResend(GameObject go)
	{
		int pid = this.Pid;
		ChatInfo info = ChatInfoMgr.Instance.TryGetInfoByPid(pid);
		if (info == null)
		{
			return;
		}

		ChatNode node = info.GetNode(mIsActive, mTm);
		if (node == null)
		{
			return;
		}

		// 重新发送新消息
		string comment = node.Comment;
		// The text goes out as a new message with a fresh timestamp and bubble, so the old node
		// and this bubble are then removed.
		ChatContainer container = mContainer.GetComponent<ChatContainer>();
		container.SendMsg(comment);

		// 移除消息
		info.RemoveNode(node);

		// 自己销毁
		mContainer.DestroyShortcut(this);
	}
}
