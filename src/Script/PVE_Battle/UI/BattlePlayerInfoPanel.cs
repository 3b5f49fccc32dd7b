/*
 * Runs one player's side of the battle header: the portrait, the remaining-card pile and the chat
 * bubbles. mIsActive, set by Init, picks the owner's side or the opponent's side, and this changes
 * which portrait menu is shown and whose data is used. Placing the portrait or the card set starts
 * a tween and, on fixed timers, spawns and later removes Dash or Flash effect objects. When the
 * tween ends, the owning BattleVsMain or BattleAniMain is notified. Talk shows a timed speech
 * bubble unless this side has been muted through the block menu entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePlayerInfoPanel : MonoBehaviour 
{
	bool mIsActive;
	UIButton spritePortrait;
	Transform transGridPortriat;
	UISprite spriteSrcCardGroup;
	UISprite spriteSrcCardSingle;
	UISprite spriteSrcCardCouple;
	UIShortcutGrid srcCardGrid;
	UIGrid aniGrid;
	BubbleBox mBubbleTalk;
	
	/// <summary>
	/// At or above this many remaining cards the pile is drawn as the full group sprite.
	/// </summary>
	public int maxSourceCount = 3;
	/// <summary>
	/// Mutes this side's chat bubbles. The menu entries 11324 and 11325 switch it on and off.
	/// </summary>
	bool block;
	
	public UIButton SpritePortrait {
		get {
			return spritePortrait;
		}
		set {
			spritePortrait = value;
		}
	}
	
	public Transform gridPortrait {
		get {return transGridPortriat;}
	}
	
	float tipsDuration = 5f;
	float talkDuration = 5f;
	float friendRequestDuration = 15f;
	
	public void Init (bool isActive)
	{
		mIsActive = isActive;
	}
	
	public void Clear()
	{
		if(spritePortrait != null)
		{
			NGUITools.Destroy(spritePortrait.gameObject);
		}
		// Cancels every Invoke still pending on this component, such as the dash and flash steps.
		CancelInvoke();
	}
	void Awake ()
	{
		spriteSrcCardGroup = transform.FindChild("CardSource").GetComponent<UISprite>();
		spriteSrcCardSingle = transform.FindChild("CardSource/Single").GetComponent<UISprite>();
		spriteSrcCardCouple = transform.FindChild("CardSource/Couple").GetComponent<UISprite>();
		spriteSrcCardGroup.enabled = false;
		spriteSrcCardSingle.enabled = false;
		srcCardGrid = transform.FindChild("CardSource/Grid").GetComponent<UIShortcutGrid>();
		aniGrid = transform.FindChild("CardSource/AniGrid").GetComponent<UIGrid>();
		transGridPortriat = transform.FindChild("GridPortrait");
		// The single, couple and group sprites all show the same cost tip when clicked.
		UIEventListener.Get(spriteSrcCardSingle.gameObject).onClick = OnClickCardSource;
		UIEventListener.Get(spriteSrcCardCouple.gameObject).onClick = OnClickCardSource;
		UIEventListener.Get(spriteSrcCardGroup.gameObject).onClick = OnClickCardSource;
	}
	
	void OnClickPortrait (GameObject go)
	{
		// Portrait clicks do nothing while Battle.Instance.IsMine is true.
		if(Battle.Instance.IsMine)
		{
			return;
		}
		Dictionary<int, string> DicMenu = new Dictionary<int, string>();
		var battle = Battle.Instance;
		// The menu depends on the mode. Watching offers only 11307. The active side gets the five
		// chat entries. Otherwise 11308 is offered, plus 11309 in PVE, or a mute toggle and 11307
		// outside drill.
		if(battle.watchMode)
		{
			DicMenu.Add(11307, GameConfig.Prop.GetText(11307));
		}
		else if(mIsActive)
		{
			DicMenu.Add(11310, GameConfig.Prop.GetText(11310));
			DicMenu.Add(11312, GameConfig.Prop.GetText(11312));
			DicMenu.Add(11313, GameConfig.Prop.GetText(11313));
			DicMenu.Add(11311, GameConfig.Prop.GetText(11311));
			DicMenu.Add(11343, GameConfig.Prop.GetText(11343));
		}
		else
		{
			DicMenu.Add(11308, GameConfig.Prop.GetText(11308));
			if(battle.IsPVE)
			{
				DicMenu.Add(11309, GameConfig.Prop.GetText(11309));
			}
			else if(!battle.IsDrill)
			{
				if(block)
				{
					DicMenu.Add(11325, GameConfig.Prop.GetText(11325));
				}
				else
				{
					DicMenu.Add(11324, GameConfig.Prop.GetText(11324));
				}
				DicMenu.Add(11307, GameConfig.Prop.GetText(11307));
			}
		}
		MenuContainer.Create(spritePortrait.GetComponentInChildren<UISprite>(), DicMenu, OnClickMenu);
	}
	
	void OnClickCardSource (GameObject go)
	{
		var battle = Battle.Instance.battle2D;
		int cost = battle.OwnCardSetCost;
		// The tip shows the owner's card set cost on the active side and the opponent's cost
		// otherwise.
		if(!mIsActive)
		{
			cost = battle.OppCardSetCost;
		}
		BattleTips tips = BattleTips.Create(go.GetComponent<UISprite>(), GameConfig.Prop.GetText(11323, cost));
		tips.Invoke("Hide", tipsDuration);
	}
	
	void OnClickMenu (int menuId)
	{
		// While this side's bubble is still showing, a hint is shown instead and no menu action
		// runs.
		if(mBubbleTalk != null && mIsActive)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11329));
			return;
		}
		int[] texts = null;
		switch(menuId)
		{
		case 11343:
			// Some chat entries are withheld while BootcampMgr reports the given id as blocked;
			// the true argument is passed through to that check.
			if(BootcampMgr.Instance.CheckBlockById(10064, true))
			{
				return;
			}
			texts = GameConfig.DefineValue.LaughWords;
			break;
		case 11308:
			Battle.Instance.MakeFriend();
			break;
		case 11324:
		case 11325:
			block = !block;
			if(block && mBubbleTalk)
			{
				mBubbleTalk.Hide();
			}
			break;
		case 11309:
			var win = BattleTacticsShowPanel.Instance;
			// The Senior tactics view is used for stages up to the player's reached stage, or for
			// stages lost at least once; any other stage gets Lower.
			if(Battle.Instance.FieldId <= PlayerData.FightStage)
			{
				win.tacticsType = BattleTacticsShowPanel.TacticsType.Senior;
			}
			else
			{
				var data = PlayerData.GetBattleStageCount(Battle.Instance.FieldId);
				if(data == null)
				{
					win.tacticsType = BattleTacticsShowPanel.TacticsType.Lower;
				}
				else if(data.DefeatCount >= 1)
				{
					win.tacticsType = BattleTacticsShowPanel.TacticsType.Senior;
				}
				else
				{
					win.tacticsType = BattleTacticsShowPanel.TacticsType.Lower;
				}
			}
			win.UpdateView(Battle.Instance.FieldId);
			break;
		case 11310:
			texts = GameConfig.DefineValue.GreetWords;
			break;
		case 11312:
			if(BootcampMgr.Instance.CheckBlockById(10033, true))
			{
				return;
			}
			texts = GameConfig.DefineValue.PraiseWords;
			break;
		case 11313:
			if(BootcampMgr.Instance.CheckBlockById(10032, true))
			{
				return;
			}
			texts = GameConfig.DefineValue.PressWords;
			break;
		case 11311:
			texts = GameConfig.DefineValue.FaultWords;
			break;
		case 11307:
			int pid = Battle.Instance.oppInfo.Pid;
			// Queries the opponent's info, or the owner's when this is the active side.
			if(mIsActive)
			{
				pid = Battle.Instance.ownInfo.Pid;
			}
			Server.Send(NetProtocol.Server.queryOtherInfo(pid));
			break;
		default:
			break;
		}
		if(texts != null)
		{
			// 随机选择聊天内容
			int index = UnityEngine.Random.Range(0, texts.Length);
			Battle.Instance.TalkToOpp(texts[index]);
		}
	}
	
	public void Talk (int msgId, bool friendRequest)
	{
		if(block)
		{
			return;
		}
		if(spritePortrait == null)
		{
			return;
		}
		// Any bubble already showing is hidden, so only one is shown at a time.
		if(mBubbleTalk != null)
		{
			mBubbleTalk.Hide();
		}
		float duration = talkDuration;
		if(friendRequest)
		{
			mBubbleTalk = BubbleFriendBox.Create();
			// Friend requests stay up for 15 seconds; ordinary talk stays up for 5.
			duration = friendRequestDuration;
		}
		else
		{
			mBubbleTalk = BubbleBox.Create();
		}
		// OnFinishTalk is passed to the bubble and clears mBubbleTalk, which tells OnClickMenu
		// that no bubble is showing.
		mBubbleTalk.Init(spritePortrait.GetComponentInChildren<UISprite>(), GameConfig.Prop.GetText(msgId), OnFinishTalk);
		mBubbleTalk.Invoke("Hide", duration);
	}
	
	public void OnFinishTalk ()
	{
		mBubbleTalk = null;
	}
	
	void UpdateCardSource (int remain = 0)
	{
		// At most one sprite is lit. For example, a remaining count of 2 shows only the couple
		// sprite, 0 shows none, and 3 or more shows the group.
		spriteSrcCardGroup.enabled = remain >= maxSourceCount;
		spriteSrcCardSingle.enabled = remain == 1;
		spriteSrcCardCouple.enabled = remain == 2;
	}
	
	public UIShortcutCardBattle CreateNewCard(int cardRemain, GameObject prefab)
	{
		UpdateCardSource(cardRemain);
		
		// The card is made a sibling of the grid and given the grid's local transform, so it
		// appears where the pile is.
		GameObject newCard = NGUITools.AddChild(srcCardGrid.transform.parent.gameObject, prefab);
		newCard.transform.localScale = srcCardGrid.transform.localScale;
		newCard.transform.localPosition = srcCardGrid.transform.localPosition;
		newCard.transform.localRotation = srcCardGrid.transform.localRotation;
		
		return NGUITools.AddMissingComponent<UIShortcutCardBattle>(newCard);
	}

	public void FlyToCardSource (UIShortcutCardBattle shortcut, int cardRemain)
	{
		EventDelegate del = new EventDelegate(DestroyCard);
		del.oneShot = true;
		// The shortcut is bound as the delegate's first parameter, so DestroyCard receives it when
		// the tween ends.
		del.parameters[0].obj = shortcut;
		shortcut.Init(cardRemain);
		shortcut.transform.parent = transform;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		
		TweenTransform tween = TweenTransform.Begin(shortcut.gameObject, 0.5f, shortcut.gameObject.transform, srcCardGrid.transform);
		tween.onFinished.Add(del);		
	}
	
	public void DestroyCard (UIShortcutCardBattle shortcut = null)
	{
		if(shortcut == null)
		{
			return;
		}
		// The pile sprite is recomputed from the shortcut's CardId.
		UpdateCardSource(shortcut.CardId);
		NGUITools.Destroy(shortcut.gameObject);
	}
	
	public void FightStart (int cardTotal)
	{
		UpdateCardSource(cardTotal);
	}
	
	public void PlacePortrait (UIButton portrait)
	{
		spritePortrait = portrait;
		EventDelegate del = new EventDelegate(PutDownPortrait);
		del.oneShot = true;
		portrait.transform.parent = transGridPortriat;
		// The portrait is reparented first and then tweened from its own transform to the grid.
		// When the tween finishes, PutDownPortrait runs once.
		TweenTransform tween = TweenTransform.Begin(spritePortrait.gameObject, 0.5f, portrait.transform, transGridPortriat);
		tween.AddOnFinished(del);
		// The dash effect starts 0.15 seconds into the 0.5 second move.
		Invoke("StartDash", 0.15f);
	}
	
	void PutDownPortrait ()
	{
		var portraitScale = NGUITools.AddMissingComponent<UIButtonScale>(spritePortrait.gameObject);
		portraitScale.pressed = new Vector3(.95f, .95f, .95f);
		
		var vs = FindObjectOfType<BattleVsMain>();
		if(vs != null)
		{
			vs.OnPlacePortrait(mIsActive);
		}
		// Portrait clicks are only hooked up once the portrait has landed.
		EnablePortraitClick();
	}
	
	void StartDash ()
	{
		var dashRoot = spritePortrait.transform.parent;
		var obj = Resources.Load<GameObject>("Prefabs/UI/Dash");
		NGUITools.AddChild(dashRoot.gameObject, obj);
		// The dash object is removed 1.5 seconds after it is spawned.
		Invoke("ClearDash", 1.5f);
	}
	
	void ClearDash ()
	{
		var dashRoot = spritePortrait.transform.parent;
		// Only the first child whose name starts with Dash is removed.
		for(int i = 0; i < dashRoot.transform.childCount; i++)
		{
			var child = dashRoot.GetChild(i);
			if(child.name.StartsWith("Dash"))
			{
				NGUITools.Destroy(child.gameObject);
				break;
			}
		}
	}
	
	public void PlaceCardSet (UISprite star)
	{
		EventDelegate del = new EventDelegate(PutDownCardSet);
		del.oneShot = true;
		var parent = aniGrid.transform;
		star.transform.parent = parent;
		TweenTransform tween = TweenTransform.Begin(star.gameObject, 0.5f, star.transform, parent);
		tween.AddOnFinished(del);
		// The star fades to transparent while it moves, and the flash effect follows 0.3 seconds
		// later.
		TweenAlpha.Begin(star.gameObject, 0.5f, 0);
		Invoke("StartFlash", 0.3f);
	}
	
	void PutDownCardSet ()
	{
		var battleAni = NGUITools.FindInParents<BattleAniMain>(transform);
		battleAni.OnPlaceCardSet(mIsActive);
	}
	
	void StartFlash ()
	{
		var star = aniGrid.transform;
		var obj = Resources.Load<GameObject>("Prefabs/UI/Flash");
		NGUITools.AddChild(star.gameObject, obj);
		Invoke("ClearAni", 1f);
	}
	
	void ClearAni ()
	{
		foreach(Transform child in aniGrid.GetChildList())
		{
			// Removes both the flash effect and the star that PlaceCardSet moved into this grid.
			if(child.name.StartsWith("Flash") || child.name.StartsWith("Star"))
			{
				NGUITools.Destroy(child.gameObject);
			}
		}
	}
	
	public void EnablePortraitClick ()
	{
		if(spritePortrait == null)
		{
			return;
		}
		UIEventListener.Get(spritePortrait.gameObject).onClick = OnClickPortrait;
	}
}
