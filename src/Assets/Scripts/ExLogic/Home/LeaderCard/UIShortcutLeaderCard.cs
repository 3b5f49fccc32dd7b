/*
 * Shows one leader card's name and icon, looked up by id in LeaderCardMgr. IsValid reports whether
 * the card still exists. When it does not, ProcInvalid removes the shortcut through its container,
 * or destroys it directly when there is no container. ProcUpdateView assumes the card exists.
 */
using UnityEngine;

public class UIShortcutLeaderCard : UIShortcut
{
	private int mCardId;
	private UISprite spriteIcon;
	private UISprite spriteBackground;
	private UILabel labelName;

	/// <summary>
	/// card.Icon is used directly as the index, so it must be 0 to 3.
	/// </summary>
	public static string[] IconList = new string[]{
		"flag_leader_card0",
		"flag_leader_card1",
		"flag_leader_card2",
		"flag_leader_card3",
	};
	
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
	
	public override bool IsValid()
	{
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mCardId);
		return card != null;
	}
	
	public override void ProcInvalid()
	{
		if(mContainer != null)
		{
			mContainer.DestroyShortcut(this);
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
	}
	
	public override void ProcUpdateView()
	{
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mCardId);
		labelName.text = card.Name;
		spriteIcon.spriteName = IconList[card.Icon];
	}
	
	public UISprite SpriteIcon
	{
		get
		{
			return spriteIcon;
		}
	}
	
	public UISprite SpriteBackground
	{
		get
		{
			return spriteBackground;
		}
	}
	
	public UILabel LabelName
	{
		get
		{
			return labelName;
		}
	}
	
	protected virtual void Awake()
	{
		// The icon sprite sits on this object itself, while children named Name and Background
		// must exist.
		spriteIcon = GetComponent<UISprite>();
		labelName = transform.Find("Name").GetComponent<UILabel>();
		spriteBackground = transform.Find("Background").GetComponent<UISprite>();
	}
}
