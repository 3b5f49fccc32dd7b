/*
 * Shows a one-to-one chat window with another player, identified by mPid. Instance finds or builds
 * the window, and UpdateView clears it and loads the stored history from ChatInfoMgr. Each message
 * becomes an own or opponent bubble shortcut in a table, with a time header inserted once per
 * hour. Sending adds the message locally before telling the server, so it appears at once. Closing
 * is deferred: Hide only sets a flag, and the next Update scales the window down, destroys it and
 * marks it destroyed so Instance builds a fresh one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatContainer : MonoBehaviour
{
	private const int segment = 50;
	/// <summary>
	/// Hour keys that InstanceNode builds as yyyyMMddHH numbers; a header is added only for the
	/// first message of each hour. Messages at 10:05 and 10:40 of one day share a header, and one
	/// at 11:02 gets a new one. UpdateView clears these together with the rows.
	/// </summary>
	private List<int> dayList = new List<int>();

	private UISprite spritePortrait;
	private UILabel labelName;
	private UILabel labelContestLevel;
	private UIScrollView scrollView;
	private UITable tableMsg;
	private UIInput input;
	private UIButton btnSend;

	/// <summary>
	/// Bubble and header prefabs, loaded in Awake and shared by every window.
	/// </summary>
	private static GameObject mPrefabOwnMsg;
	private static GameObject mPrefabOppMsg;
	private static GameObject mPrefabDateTime;

	public AudioClip openSound;
	public AudioClip closeSound;

	/// <summary>
	/// invalid asks Update to close the window; destroyed marks that closing has begun, which makes
	/// Instance build a new window instead of returning this one.
	/// </summary>
	protected bool invalid;
	protected bool destroyed;

	private UIShortcutContainerChatMsg mShortcutContainer;

	public int Pid {
		get { return mPid; }
	}

	/// <summary>
	/// Returns the window in the scene, or builds one if there is none or the one found is closing.
	/// Clearing invalid cancels a Hide made earlier in the same frame that Update has not yet acted
	/// on.
	/// </summary>
	public static ChatContainer Instance
	{
		get
		{
			ChatContainer c = GameObject.FindObjectOfType<ChatContainer>();
			if (c == null || c.destroyed)
			{
				c = Create();
			}

			c.invalid = false;
			return c;
		}
	}

	private static ChatContainer Create()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Interface/Chat_Container");
		GameObject node = NGUITools.AddChild(root.gameObject, prefab);
		return node.GetComponent<ChatContainer>();
	}

	/// <summary>
	/// Only flags the window; the close itself happens in the next Update.
	/// </summary>
	public void Hide()
	{
		invalid = true;
	}

	private void OnClickPortrait(GameObject go)
	{
		int pid = this.mPid;
		Server.Send(NetProtocol.Server.queryOtherInfo(pid));
	}

	private void OnClickButtonSend(GameObject go)
	{
		string comment = input.value;
		comment = comment.Trim();
		// Blank or whitespace-only input is ignored and left in the box.
		if (string.IsNullOrEmpty(comment))
		{
			return;
		}

		// 如果需要过滤，弹出错误
		if (WordFilter.NeedFilter(comment))
		{
			// Text caught by the word filter is not sent and stays in the box; a hint from the
			// config text table is shown instead.
			HintContainer.Create(GameConfig.Prop.GetText(21402));
			return;
		}

		// 清空输入框
		input.value = string.Empty;

		// 发送消息
		SendMsg(comment);
	}

	/// <summary>
	/// The timestamp is the server time plus the number of messages to this player still sending,
	/// so sends within one second get distinct tm values. For example, server time 1000 with two
	/// pending gives 1002. The pair (own, tm) is how UpdateViewByTm and the resend button find this
	/// bubble and its ChatNode again.
	/// </summary>
	public void SendMsg(string comment)
	{
		ChatInfoMgr mgr = ChatInfoMgr.Instance;
		int sendingCount = mgr.GetSendingCountByPid(mPid);
		int tm = GApplication.ServerTime + sendingCount;

		// 先在本地添加消息
		ChatNode node = new ChatNode(PlayerData.Pid, comment, tm);
		// Stored and drawn before the server call, so the bubble appears without waiting for the
		// server.
		mgr.AddNewMsgfByPid(mPid, node);
		AddNewMsg(node);

		Server.Send(NetProtocol.Server.say(mPid, tm, comment));
	}

	// Use this for initialization
	void Awake ()
	{
		// Child widgets are found by path, so the prefab must keep this hierarchy.
		this.spritePortrait = transform.Find("MainContainer/PlayerInfo/Portrait").GetComponent<UISprite>();
		UIEventListener.Get(this.spritePortrait.gameObject).onClick = OnClickPortrait;

		this.labelName = transform.Find("MainContainer/PlayerInfo/Name").GetComponent<UILabel>();
		this.labelContestLevel = transform.Find("MainContainer/PlayerInfo/ContestLevel").GetComponent<UILabel>();

		this.scrollView = transform.Find("MainContainer/ScrollView").GetComponent<UIScrollView>();
		this.tableMsg = transform.Find("MainContainer/ScrollView/Table").GetComponent<UITable>();

		this.input = transform.Find ("MainContainer/Input").GetComponent<UIInput> ();
		this.btnSend = transform.Find ("MainContainer/ButtonSend").GetComponent<UIButton> ();
		UIEventListener.Get(this.btnSend.gameObject).onClick = OnClickButtonSend;

		this.mShortcutContainer = GetComponent<UIShortcutContainerChatMsg>();

		// Only the first window to wake loads these; later windows reuse them.
		if (mPrefabOwnMsg == null)
		{
			mPrefabOwnMsg = Resources.Load<GameObject>("Prefabs/UI/Interface/Chat_Own_Msg");
		}
		if (mPrefabOppMsg == null)
		{
			mPrefabOppMsg = Resources.Load<GameObject>("Prefabs/UI/Interface/Chat_Opp_Msg");
		}
		if (mPrefabDateTime == null)
		{
			mPrefabDateTime = Resources.Load<GameObject>("Prefabs/UI/Interface/Chat_DateTime");
		}
	}

	private int mPid;
	/// <summary>
	/// Switches the window to the conversation with pid by resetting the hour keys and destroying
	/// every row in the table. If Start has already run it reloads at once; otherwise Start's own
	/// Init loads it. Calling this right after Instance therefore loads the history only once.
	/// </summary>
	public void UpdateView(int pid)
	{
		this.mPid = pid;
		this.dayList.Clear();

		List<Transform> list = this.tableMsg.GetChildList();
		foreach (Transform child in list)
		{
			NGUITools.Destroy(child.gameObject);
		}

		if (mStarted)
		{
			Init();
		}
	}

	/// <summary>
	/// Set by Start after its Init; tells UpdateView whether it must call Init itself.
	/// </summary>
	private bool mStarted = false;
	private void Init()
	{
		ChatInfo info = ChatInfoMgr.Instance.TryGetInfoByPid(mPid);
		// With no stored conversation for this player, the window stays empty and no sound plays.
		if (info == null)
		{
			return;
		}

		// 初始化头像
		spritePortrait.spriteName = info.PhotoPath;
		UIButton button = spritePortrait.GetComponent<UIButton>();
		if (button != null)
		{
			button.normalSprite = spritePortrait.spriteName;
		}

		labelName.text = info.Name;
		labelContestLevel.text = info.ContestTitle;

		List<ChatNode> list = info.MsgList;
		// With history, the coroutine builds the rows behind a mask and pops the window up
		// afterwards; with none, only the open sound is played here.
		if (list.Count > 0)
		{
			StartCoroutine(OnInit(list));
		}
		// 播放Open声音
		else
		{
			NGUITools.PlaySound(openSound);
		}
	}

	/// <summary>
	/// Called by PopupScale when the popup finishes, so the bubble table is laid out at its final
	/// scale.
	/// </summary>
	private void OnPopupScale()
	{
		mShortcutContainer.Table.repositionNow = true;
	}

	private IEnumerator OnInit(List<ChatNode> list)
	{
		// 初始化PopupScale
		Transform transMain = transform.Find("MainContainer");
		// The main panel stays invisible and its automatic popup is off while rows are built; the
		// popup is replayed at the end.
		transMain.GetComponent<UIWidget>().alpha = 0;
		transMain.GetComponent<PopupScale>().playOnStart = false;
		transMain.GetComponent<PopupScale>().onPopup = OnPopupScale;

		// 屏蔽屏幕
		UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager>();
		mgr.ShowMask();

		Loading.Begin(0.4f, null);

		// 实例化
		int count = list.Count;
		for (int i = 0; i < count; ++i)
		{
			// Pauses 0.05 s before every 20th row (i = 19, 39, ...), so a long history is spread
			// over frames.
			if ((i + 1) % 20 == 0)
			{
				yield return new WaitForSeconds(0.05f);
			}

			ChatNode node = list[i];
			// Opening the history marks each message read; the unread counts are refreshed at the
			// end.
			node.SetRead();
			InstanceNode(node);
		}

		tableMsg.Reposition();

		// Waits for the table layout to settle before measuring.
		yield return new WaitForSeconds(0.5f);

		// 获取总体的real height
		// 判断长度是否超过了scroll height
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(tableMsg.transform, !tableMsg.hideInactive);
		float realHeight = bounds.size.y;

		// 判断ScrollView的高度
		Vector2 size = scrollView.panel.GetViewSize();
		float viewHeight = size.y;

		// The scroll bar moves to 1, the end where the newest messages are, only when the rows are
		// taller than the visible area.
		if (realHeight > viewHeight)
		{
			scrollView.verticalScrollBar.value = 1;
		}

		Loading.End();
		mgr.HideMask();

		// Turning the panel off and back on through PopupScale plays the popup now that the
		// content is ready.
		transMain.gameObject.SetActive(false);
		PopupScale.SetActive(transMain.gameObject, true);

		// initialize finish
		UIShortcutFriendListInfo shortcut = UIShortcutFriendListInfo.GetItemByPid(mPid);
		if (shortcut != null)
		{
			shortcut.UpdateNewMsgCount();
		}

		MainContainer mainContainer = GameObject.FindObjectOfType<MainContainer>();
		if (mainContainer != null)
		{
			mainContainer.UpdateNewFriend();
		}
	}

	/// <summary>
	/// Adds one row: first a time header if this message opens a new hour, then an own or opponent
	/// bubble chosen by node.IsActive. The bubble is registered with the shortcut container under
	/// (IsActive, Tm).
	/// </summary>
	private void InstanceNode(ChatNode node)
	{
		System.DateTime dateTime = GalaxyUtility.SysUtility.TimeStampToDateTime(node.Tm);
		int val = int.Parse(dateTime.ToString("yyyyMMddHH")); // 做为时间标记性
		if (!dayList.Contains(val))
		{
			dayList.Add(val);
			GameObject goDateTime = NGUITools.AddChild(tableMsg.gameObject, mPrefabDateTime);
			goDateTime.GetComponent<ChatDateTime>().UpdateView(node.Tm);
		}

		GameObject prefab = mPrefabOwnMsg;
		if (!node.IsActive)
		{
			prefab = mPrefabOppMsg;
		}

		GameObject go = NGUITools.AddChild(tableMsg.gameObject, prefab);
		UIShortcutChatMsg shortcut = NGUITools.AddMissingComponent<UIShortcutChatMsg>(go.gameObject);
		shortcut.Init(node.IsActive, node.Tm);
		mShortcutContainer.AddShortcut(shortcut);
	}

	// PUBLIC METHODS=======================================================
	// --------------------------------------------------------------------
	public void AddNewMsg(ChatNode node)
	{
		node.SetRead();
		StartCoroutine(OnAddNewMsg(node));
	}

	private IEnumerator OnAddNewMsg(ChatNode node)
	{
		// The view follows the new message only if the user was near the bottom (scroll value
		// above 0.9) or the content did not yet fill the view, so reading older messages is not
		// interrupted.
		bool bottom = scrollView.verticalScrollBar.value > 0.9f;

		// 获取总体的real height
		// 判断长度是否超过了scroll height
		UIPanel panel = scrollView.panel;
		float realHeight = scrollView.bounds.size.y;
		float viewHeight = panel.GetViewSize().y;

		if (realHeight < viewHeight)
		{
			bottom = true;
		}

		InstanceNode(node);
		tableMsg.Reposition();

		// Gives the table time to lay out before the new content height is measured.
		yield return new WaitForSeconds(0.5f);

		// Check scrolling
		realHeight = scrollView.bounds.size.y;
		viewHeight = panel.GetViewSize().y;
		if (realHeight > viewHeight && bottom)
		{
			// Moves the content so its bottom edge meets the bottom of the visible area. That
			// bottom is the clip centre minus half the view height, less the soft-clip edge. With
			// centre 0, height 400 and softness 4 it is -196, so content whose bottom is at -300
			// moves up by 104, animated by SpringPanel.
			float halfViewSize = viewHeight * 0.5f;
			Vector4 clip = panel.finalClipRegion;
			if (scrollView.panel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				halfViewSize -= scrollView.panel.clipSoftness.y;
			}

			float contentMin = scrollView.bounds.min.y;
			float viewMin = clip.y - halfViewSize;

			// 位置划拉结束
			Vector3 pos = scrollView.transform.localPosition;
			pos.y += (viewMin - contentMin);
			SpringPanel.Begin(scrollView.gameObject, pos, 8f);
		}
	}
		
	void Start ()
	{
		// Loads the conversation that was set before Start; after this, UpdateView reloads
		// directly because mStarted is true.
		Init ();
		mStarted = true;
	}


	void Update ()
	{
		// Runs once per close because destroyed blocks a second pass; the main screen's new-friend
		// state is refreshed before the window scales down and is destroyed.
		if (this.invalid && !this.destroyed)
		{
			MainContainer mainContainer = GameObject.FindObjectOfType<MainContainer>();
			if (mainContainer != null)
			{
				mainContainer.UpdateNewFriend();
			}

			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, this.gameObject);
			NGUITools.PlaySound(closeSound);

			this.destroyed = true;
		}
	}

	public void UpdateViewByTm(int tm)
	{
		// Passes a confirmation for the own message with timestamp tm to the bubble container,
		// which cancels that bubble's pending timers and redraws it.
		this.mShortcutContainer.UpdateViewByTm(tm);
	}
}
