/*
 * Select slot that wraps a nested leader card shortcut. If the id has no card, the slot hides the
 * icon and name and shows the hint sprite. Otherwise it passes the id to the nested shortcut and
 * refreshes it. Binding to a container puts the toggle in group 11 and enables it, so only one
 * slot can be on.
 */
using UnityEngine;

public class UIShortcutLeaderCardSelect : UIShortcut
{
	public const string titleSelect = "cardset_select";
	private int mCardId;
	private UIShortcutLeaderCard leaderCardShortcut;
	private UISprite spriteHint;
	
	public int CardId
	{
		get
		{
			return mCardId;
		}
	}
	
	public virtual void Init(int cardId)
	{
		mCardId = cardId;
	}
	
	public override void ProcBindContainer ()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		toggle.group = 11;
		toggle.enabled = true;
	}
	
	public override void ProcUpdateView()
	{
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mCardId);
		if(card == null)
		{
			leaderCardShortcut.SpriteIcon.enabled = false;
			leaderCardShortcut.LabelName.enabled = false;
			spriteHint.enabled = true;
			spriteHint.spriteName = titleSelect;
		}
		else
		{
			leaderCardShortcut.SpriteIcon.enabled = true;
			leaderCardShortcut.LabelName.enabled = true;
			// Init must come before UpdateView so that the nested shortcut reads the new id.
			leaderCardShortcut.Init(mCardId);
			leaderCardShortcut.UpdateView();
			spriteHint.enabled = false;
		}
	}
	
	protected virtual void Awake()
	{
		leaderCardShortcut = transform.Find("Leader_Card").GetComponent<UIShortcutLeaderCard>();
		spriteHint = transform.Find("Hint").GetComponent<UISprite>();
	}
}
