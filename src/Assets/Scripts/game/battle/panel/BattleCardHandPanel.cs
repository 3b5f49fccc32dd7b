/*
 * Wraps one side's hand of battle cards, held in a shortcut container whose grid lays them out.
 * Init decides whether the side is the interactive one. Only then is the grid's reposition
 * callback hooked, which restacks card depths, turns dragging on or off and advances bootcamp
 * steps. Added cards are tagged by leader status or card style, and lookups cast every container
 * entry to UIShortcutCardBattle. Clicking the panel background shows a timed tip with that side's
 * card set cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCardHandPanel : MonoBehaviour 
{
	private const string leaderCardTag = "BattleCardHandLeaderCard";
	private static string[] cardTags = { "BattleCardHandHero", "BattleCardHandEquip", "BattleCardHandMagic"};
	/// <summary>
	/// Depth given to the valid hand cards by list position: the first gets 20, the second 40, and
	/// so on.
	/// </summary>
	private static int[] slotDepth = new int[] {20, 40, 60, 80};
	
	private UIShortcutContainerCardBattleHand mShortcutContainer;
	protected UIDragDropRoot mDragDropRoot;

	/// <summary>
	/// Set by Init. It picks between own and opponent behaviour for sorting, glow and tips.
	/// </summary>
	protected bool mIsActive = false;
	private float tipsDuration = 5f;

	public UIShortcutContainerCardBattleHand ShortcutContainer { get { return mShortcutContainer; } }
	public UIDragDropRoot DragDropRoot { get { return mDragDropRoot; } }

	/// <summary>
	/// Grid callback, hooked only for the active side. While a drop is pending nothing changes.
	/// Otherwise drag follows waitPut and each valid card is moved to its slotDepth entry. For
	/// example, a card now at depth 25 in second place gets ForwardDepth(15) to reach 40.
	/// </summary>
	private void OnReposition()
	{
		if (Battle.Instance.waitDrop)
			return;
		EnableDrag(Battle.Instance.waitPut);
		int i = 0;
		foreach (UIShortcutCardBattle shortcut in GetAllShortcut())
		{
			int modifierDepth = slotDepth[i];
			shortcut.collider2D.enabled = true;
			shortcut.ForwardDepth(modifierDepth - shortcut.Depth);
			i++;
		}

		// While cards may be put, the running bootcamp step is skipped and all steps are run again
		// against the new hand layout.
		if (Battle.Instance.waitPut)
		{
			BootcampStep step = BootcampStepMgr.Instance.GetExecutedItem();
			if (step != null)
			{
				step.Skip();
			}
			BootcampStepMgr.Instance.ExecuteAll();
		}
	}
	public virtual void Init(bool isActive)
	{
		mIsActive = isActive;
		if (isActive)
		{
			// Only the active side uses custom sorting and the reposition hook. The opponent's
			// hand keeps insertion order.
			mShortcutContainer.Grid.sorting = UIGrid.Sorting.Custom;
			mShortcutContainer.Grid.onReposition = OnReposition;
		}
		else
		{
			mShortcutContainer.Grid.sorting = UIGrid.Sorting.None;
		}
	}
	void Awake()
	{
		mShortcutContainer = GetComponent<UIShortcutContainerCardBattleHand>();
		mDragDropRoot = GetComponentInChildren<UIDragDropRoot>();
		UIEventListener.Get(gameObject).onClick = OnClickBackBoard;
	}
	public void EnableDrag(bool value)
	{
		mShortcutContainer.EnableDrag(value);
	}
	public virtual void Clear()
	{
		// Destroys everything under the drag-drop root, which covers cards still being dragged,
		// then the cards held by the container.
		foreach (Transform child in mDragDropRoot.transform)
		{
			NGUITools.Destroy(child.gameObject);
		}

		mShortcutContainer.DestroyAllShortcut();
	}
	public void RemoveHandCard(UIShortcutCardBattle shortcut)
	{
		mShortcutContainer.RemoveShortcut(shortcut);
		// Forces the grid to relayout, which for the active side also calls OnReposition.
		mShortcutContainer.Grid.repositionNow = true;
		shortcut.tag = "Untagged";
		shortcut.Glow(false);
	}
	public virtual void AddHandCard(UIShortcutCardBattle shortcut)
	{
		mShortcutContainer.AddHandCard(shortcut, mIsActive);
		GameConfig.CardData config = shortcut.Config;
		// The style indexes cardTags: 0 hero, 1 equip, 2 magic. Leader cards ignore it and use
		// their own tag.
		int style = config.GetCardStyle();

		if (shortcut.IsLeaderCard)
		{
			shortcut.tag = leaderCardTag;
		}
		else
		{
			shortcut.tag = cardTags[style];
		}
		if (mIsActive)
			shortcut.InitGlowOutlineData(style, false);
	}
	public virtual List<UIShortcutCardBattle> GetAllShortcut()
	{
		List<UIShortcutCardBattle> listShortcut = new List<UIShortcutCardBattle>();

		// Every container entry is cast to UIShortcutCardBattle. Entries failing IsValid are left
		// out.
		foreach (UIShortcut item in mShortcutContainer.ShortcutList)
		{
			if (((UIShortcutCardBattle)item).IsValid())
				listShortcut.Add((UIShortcutCardBattle)item);
		}
		return listShortcut;
	}
	public UIShortcutCardBattle GetShortcutLeaderCard()
	{
		foreach (UIShortcut item in mShortcutContainer.ShortcutList)
		{
			UIShortcutCardBattle shortcut = (UIShortcutCardBattle)item;
			if (shortcut.IsLeaderCard)
				return shortcut;
		}
		return null;
	}
	public UIShortcutCardBattle GetShortcutByCardId(int cardId, bool isBaseId = false)
	{
		foreach (UIShortcut item in mShortcutContainer.ShortcutList)
		{
			UIShortcutCardBattle shortcut = (UIShortcutCardBattle)item;
			// isBaseId picks whether cardId is matched against BaseId or CardId. The first match
			// wins.
			if (isBaseId ? shortcut.BaseId == cardId : shortcut.CardId == cardId )
				return shortcut;
		}
		return null;
	}

	private void OnClickBackBoard(GameObject go)
	{
		ShowTips();
	}
	protected void ShowTips()
	{
		BattleMain battle = Battle.Instance.battle2D;
		// Shows the own side's card set cost for the active panel and the opponent's otherwise.
		// The tip hides itself after tipsDuration seconds.
		int total = battle.OwnCardSetCost;
		if (!mIsActive)
			total = battle.OppCardSetCost;

		BattleTips tips = BattleTips.Create(GetComponent<UISprite>(),
			GameConfig.Prop.GetText(11323, total));
		tips.Invoke("Hide", tipsDuration);
	}
}
