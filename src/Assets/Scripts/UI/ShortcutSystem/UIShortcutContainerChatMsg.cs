/*
 * Holds the chat bubble shortcuts of one chat window and finds a bubble by whether it is own and
 * by its timestamp. UpdateViewByTm redraws an own bubble once its message is settled, and a click
 * on any bubble is passed on as an OnClick message to the blurred background.
 */
using UnityEngine;

public class UIShortcutContainerChatMsg : UIShortcutContainerTable
{
	public UIShortcutChatMsg GetNode(bool isActive, int tm)
	{
		// Linear search that casts every shortcut to UIShortcutChatMsg, so only bubbles may be
		// added; returns the first match or null.
		foreach (UIShortcut shortcut in mShortcutList)
		{
			UIShortcutChatMsg msgShortcut = (UIShortcutChatMsg)shortcut;
			if (msgShortcut.IsActive == isActive && msgShortcut.Tm == tm)
			{
				return msgShortcut;
			}
		}
		return null;
	}

	public void UpdateViewByTm(int tm)
	{
		UIShortcutChatMsg msgShortcut = GetNode (true, tm);
		if (msgShortcut == null) 
		{
			return;
		}
			
		ChatInfo info = ChatInfoMgr.Instance.TryGetInfoByPid(msgShortcut.Pid);
		// 先把当前节点isSending的状态取消掉
		ChatNode node = info.GetNode (true, tm);
		if (!node.Sended) {
			node.Sended = false;
		}

		msgShortcut.CancelInvoke ();
		msgShortcut.UpdateView ();
	}


	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}

	public override void OnClickShortcut (UIShortcut shortcut)
	{
		UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
		bluredBg.bluredBg.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
