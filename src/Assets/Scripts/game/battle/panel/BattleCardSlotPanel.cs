/*
 * Runs one side's four battlefield card slots (Army, Hero, Equip, Magic), each with a drop
 * container, highlight texture and flash animation. Slot arrays are indexed by slot number, and
 * index 0 is left empty. During the put phase, WaitPut and UpdateView decide which containers show
 * and accept drops. PutCard reparents a card into a slot, and OnPutCard queues it in listPutCard.
 * OnReposition and PutCardEnterField then drain that queue one card at a time, with a flash and a
 * 0.2s delay, starting battlefield coroutines through UpdateModelBySlot. FinishRound reports the
 * card id per slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCardSlotPanel : MonoBehaviour 
{
	private bool mIsActive = false;
	public bool IsActive { get { return mIsActive; } }
	public AudioClip cardEnterField;
	public AudioClip heroEnterField;

	/// <summary>
	/// Length 5 so slot numbers index directly. Every loop starts at 1.
	/// </summary>
	private UIDragDropContainer[] battleSlotContainer = new UIDragDropContainer[5];
	private UITexture[] battleSlotHighlight = new UITexture[5];

	private Animation[] battleSlotFlash = new Animation[5];

	/// <summary>
	/// Cards placed in slots and waiting to run their enter-field effect, in playing order.
	/// </summary>
	private List<UIShortcutCardBattle> listPutCard = new List<UIShortcutCardBattle>();

	public void Init(bool isActive)
	{
		mIsActive = isActive;
		// The opponent's slot sprites are hidden, and the active side's containers start hidden
		// until the put phase shows them.
		for (int i = 1; i < battleSlotContainer.Length; ++i)
	    {
			UISprite[] sprites = battleSlotContainer[i].gameObject.GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in sprites)
			{
				sprite.enabled = isActive;
			}
	    }

		SetAllContainerVisible(!isActive);

	}
	public void Clear()
	{
		foreach (UIShortcutCardBattle item in GetAllShortcut())
		{
			NGUITools.Destroy(item.gameObject);
		}

		listPutCard.Clear();

		SetAllContainerHighlight(false);
		for (int i = 1; i < battleSlotFlash.Length; ++i)
		{
			Animation flash = GetFlashBySlot(i);
			if (flash != null)
			{
				NGUIHelper.SetAlpha(flash.gameObject, 0f);

				TweenAlpha tAlpha = flash.GetComponent<TweenAlpha>();
				if (tAlpha != null)
					tAlpha.enabled = false;
			}
			
		}
		// Cancels a pending PutCardEnterField scheduled by OnReposition, so no card enters the
		// field after the board is cleared.
		CancelInvoke();
	}

    public void SetAllContainerVisible(bool visible)
    {
		for (int i = 1; i < battleSlotContainer.Length; ++i)
		{
			UIDragDropContainer container = battleSlotContainer[i];
			container.gameObject.SetActive(visible);
		}
    }

	public void SetAllContainerHighlight(bool highlight)
	{
		for (int i = 1; i < battleSlotContainer.Length; ++i)
	    {
	        SetContainerHighlight(i, highlight);
	    }
	}
	public void SetContainerHighlight(int slot, bool highlight)
	{
		UITexture texHighLight = battleSlotHighlight[slot];
		if (texHighLight == null)
			return;
		texHighLight.gameObject.SetActive(highlight);
		if (highlight)
		{
			// The highlight's alpha tween restarts each time it is shown.
			TweenAlpha alpha = texHighLight.GetComponent<TweenAlpha>();
			alpha.ResetToBeginning();
		}
	}
	
	public void FightStart()
	{
		for (int i = 1; i < battleSlotContainer.Length; ++i)
		{
			UIDragDropContainer container = battleSlotContainer[i];
			UIShortcutGrid shortcutGrid = container.reparentTarget.GetComponent<UIShortcutGrid>();
			// From fight start, each slot grid's relayout calls OnReposition. That is how
			// PutCardEnterField chains to the next queued card.
			shortcutGrid.onReposition = OnReposition;
		}
	}

	public List<UIShortcutCardBattle> GetAllShortcut()
	{
		List<UIShortcutCardBattle> shortcutList = new List<UIShortcutCardBattle>();
		for (int i = 1; i < battleSlotContainer.Length; ++i)
		{
			UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
			if (shortcut != null)
				shortcutList.Add(shortcut);
		}
		return shortcutList;
	}
	public List<UIShortcutCardBattle> GetAllEnableShortcut()
	{
		List<UIShortcutCardBattle> shortcutList = new List<UIShortcutCardBattle>();
		for (int i = 1; i < battleSlotContainer.Length; ++i)
		{
			if (IsContainerEnable(i))
			{
				UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
				if (shortcut != null)
					shortcutList.Add(shortcut);
			}
		}
		return shortcutList;
	}
	public void DropAllSlotShortcut()
	{
		for (int i = 1; i < battleSlotContainer.Length; ++i)
		{
			UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
			if (shortcut != null && shortcut.IsValid())
			{
				Battle.Instance.DropSlotCard(shortcut);
			}
		}
	}
	public void DestroyShortcutBySlot(int slot)
	{
		UIShortcutCardBattle shortcut = GetShortcutBySlot(slot);
		if (shortcut != null && shortcut.IsValid())
		{
			// Dropping the card also reopens its bootcamp steps for the active side. Their steps
			// are marked inactive and not executed, so they can trigger again.
			Battle.Instance.DropSlotCard(shortcut);
			if (mIsActive)
			{
				List<BootcampStep> list = BootcampStepMgr.Instance.GetBoocampStepPutCardById(shortcut.IsLeaderCard, shortcut.BaseId);
				foreach (BootcampStep step in list)
				{
					step.IsActive = false;
					step.Executed = false;
				}
			}
		}
	}

	protected virtual void Awake()
	{
		// Index 0 is empty and skipped, so slots 1 to 4 map to Army, Hero, Equip and Magic. Each
		// expects children named like "ArmySlot/Container" and "ArmyFlash".
		string[] slotNames = new string[] {string.Empty, "Army", "Hero", "Equip", "Magic"};
		for (int i = 0; i < slotNames.Length; ++i )
		{
			if (string.IsNullOrEmpty(slotNames[i]))
				continue;

			string slotName = string.Format("{0}Slot", slotNames[i]);
			Transform tranSlot = transform.FindChild(slotName);
			battleSlotContainer[i] = tranSlot.transform.FindChild("Container").GetComponent<UIDragDropContainer>();
			battleSlotHighlight[i] = battleSlotContainer[i].GetComponentInChildren<UITexture>();
			battleSlotHighlight[i].color = GlowOutline.GetColorBySlot(i);
			battleSlotHighlight[i].gameObject.SetActive(false);

			string flashName = string.Format("{0}Flash", slotNames[i]);
			battleSlotFlash[i] = tranSlot.transform.FindChild(flashName).GetComponent<Animation>();
		}
	}

	/// <summary>
	/// slot may be rewritten. If the hero slot is taken and support &gt; 0, slot becomes the army
	/// slot, and the answer is whether that slot is visible and empty. An empty non-hero slot needs
	/// a hero on the field and a visible container. An empty hero slot needs only a visible
	/// container. Any other taken slot returns false.
	/// </summary>
	public bool IsSlotEnable(ref int slot, int support)
	{
		UIShortcutCardBattle shortcut = GetShortcutBySlot(slot);
		if (shortcut != null)
		{
			if (slot == (int)SlotType.SLOT_HERO && support > 0 )
			{
				slot = (int)SlotType.SLOT_ARMY;
				shortcut = GetShortcutBySlot(slot);
				return IsContainerVisible(slot) && shortcut == null;
			}
		}
		else if (slot != (int)SlotType.SLOT_HERO)
		{
			bool hasHero = this.HasShortcut((int)SlotType.SLOT_HERO);
			return hasHero && this.IsContainerVisible(slot);
		}
		return shortcut == null && IsContainerVisible(slot);
	}

	public bool HasShortcut(int slot)
	{
		UIShortcutCardBattle shortcut = GetShortcutBySlot(slot);
		return shortcut != null;
	}

	public bool IsContainerEnable(int slot)
	{
		UIDragDropContainer container = GetContainerBySlot(slot);
		if (container == null)
			return false;
		// A container with an enabled collider can still be refused by this side's hero, if one is
		// on the field.
		if (container.collider2D.enabled)
		{
			BattleHero hero = Battle.Instance.battleField.GetHero(mIsActive);
			if (hero != null)
				return hero.CanPutSlotCard(slot);
		}
		return container.collider2D.enabled;
	}
	public bool IsContainerVisible(int slot)
	{
		UIDragDropContainer container = GetContainerBySlot(slot);
		if (container == null)
			return false;
		return NGUITools.GetActive(container);
	}

	public bool CheckContainerEnable(int slot)
	{
		// Only the active side's empty slots can accept a card. In PVE, a field beyond
		// PlayerData.FightStage can hide a slot through its stage data.
		if (mIsActive && !HasShortcut(slot))
		{
			bool isPVE = Battle.Instance.IsPVE;
			int fieldId = Battle.Instance.FieldId;
			if (isPVE && fieldId > PlayerData.FightStage)
			{
				GameConfig.StageData stageData = GameConfig.Prop.propStage.Get(fieldId);
				if (stageData.IsSlotHide(slot))
					return false;
			}
			return true;
		}
		return false;
	}

	public void EnableDrag(bool value)
	{
		UIShortcutCardBattle[] shortcutList = GetComponentsInChildren<UIShortcutCardBattle>();
		foreach (UIShortcutCardBattle item in shortcutList)
		{
			item.EnableDrag(value);
		}

	}

	public UIDragDropContainer GetContainerBySlot(int slot)
	{
		return battleSlotContainer[slot];
	}
	public Animation GetFlashBySlot(int slot)
	{
		return battleSlotFlash[slot];
	}

	public UIShortcutCardBattle GetShortcutBySlot(int slot)
	{
		UIDragDropContainer container = GetContainerBySlot(slot);
		// Cards live under reparentTarget when it is set. A slot holds one card, and the grid's
		// first child is taken as that card.
		Transform reparent = container.reparentTarget ? container.reparentTarget : container.transform;
		UIShortcutGrid shortcutGrid = reparent.GetComponent<UIShortcutGrid>();
		Transform trans = shortcutGrid.GetChild(0);
		if (trans != null)
			return trans.GetComponent<UIShortcutCardBattle>();
		return null;
	}
	public UIShortcutCardBattle GetShortcutByCardId(int cardId, bool isBaseId = false)
	{
		foreach (UIShortcutCardBattle item in GetAllShortcut())
		{
			if (isBaseId ? item.BaseId == cardId : item.CardId == cardId)
				return item;
		}
		return null;
	}

	public int GetSlot(UIDragDropContainer container)
	{
		for (int i = 1; i < battleSlotContainer.Length; ++i )
		{
			if (battleSlotContainer[i] == container)
				return i;
		}
		return -1;
	}
	public int GetSlot(UIShortcutCardBattle shortcut)
	{
		for (int i = 1; i < battleSlotContainer.Length; ++i )
		{
			UIShortcutCardBattle temp = GetShortcutBySlot(i);
			if (temp == shortcut)
				return i;
		}
		return -1;
	}

	public void SurvivalToHistory()
	{
		BattleMain battle2D = Battle.Instance.battle2D;
		for (int i = 1; i < battleSlotContainer.Length; i++)
		{
			UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
			// Cards still sitting in disabled slots are copied into the battle history together
			// with their slot number.
			if (!IsContainerEnable(i) && shortcut != null && shortcut.IsValid())
			{
				battle2D.AddHistory(mIsActive, shortcut.CardId, i);
			}
		}
	}

	public void WaitPut()
	{
		for (int i = 1; i < battleSlotContainer.Length; ++i )
		{
			UIDragDropContainer container = battleSlotContainer[i];
			// The collider state set here is what IsContainerEnable reads for the rest of the
			// round.
			container.collider2D.enabled = CheckContainerEnable(i);
		}
		UpdateView();

		if (mIsActive)
			EnableDrag(true);
	}

	public bool WaitCancelPut()
	{
		if (!mIsActive)
			return false;
		bool hasShortcut = false;
		for (int i = 1; i < battleSlotContainer.Length; ++i )
		{
			if (IsContainerEnable(i))
			{
				UIDragDropContainer container = battleSlotContainer[i];
				container.gameObject.SetActive(true);
				// Returns true only when the hero slot was enabled, and so reshown.
				if (i == (int)SlotType.SLOT_HERO)
					hasShortcut = true;
			}
		}
		return hasShortcut;
	}
	
	public int[] FinishRound()
	{
		EnableDrag(false);
		// A pending cancel-put first queues the cards still in slots and starts their reveal.
		if (Battle.Instance.waitCancelPut)
		{
			PushAllToList();
			OnReposition();
		}
		// Index 0 is always 0. For example, with a hero in an enabled slot and the rest empty,
		// only the hero's entry holds a card id.
		int[] cardIdList = new int[5];
		for (int i = 1; i < battleSlotContainer.Length; ++i )
		{
			UIDragDropContainer container = battleSlotContainer[i];
			UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
			if (IsContainerEnable(i))
			{
				if (shortcut != null)
				{
					cardIdList[i] = shortcut.CardId;
				}
				else
				{
					cardIdList[i] = 0;
				}

				// Containers whose card is not queued are hidden. Queued cards keep theirs visible
				// until PutCardEnterField hides them.
				if (!listPutCard.Contains(shortcut))
				{
					container.gameObject.SetActive(false);
				}
			}
			else
			{
				cardIdList[i] = 0;
				container.gameObject.SetActive(false);
			}
		}
		return cardIdList;
	}
	[ContextMenu("UpdateView")]
    public void UpdateView(bool glowOutline = true)
	{
		// Only acts during the put phase.
		if (!Battle.Instance.waitPut)
			return;

		int slot = (int)SlotType.SLOT_HERO;
		bool hasShortcut = HasShortcut(slot);

		// An active side with no hero yet shows only the hero container, so the hero must be
		// placed first.
		if (mIsActive && !hasShortcut)
		{
			for (int i = 1; i < 5; ++i )
			{
				UIDragDropContainer container = this.GetContainerBySlot(i);
				container.gameObject.SetActive(i == (int)SlotType.SLOT_HERO);
			}
		}
		else
		{
			for (int i = 1; i < 5; ++i )
			{
				UIDragDropContainer container = this.GetContainerBySlot(i);
				UIShortcutCardBattle shortcut = this.GetShortcutBySlot(i);
				bool enable = false;
				if (shortcut != null)
				{
					// A filled slot stays visible while its card is still moving or waiting to
					// enter the field. An empty slot stays visible on the opponent's side, or if
					// it is enabled on the active side.
					enable = shortcut.IsMoving() || listPutCard.Contains(shortcut);
					if (enable)
						GLog.Log(string.Format("Card:{0} is Moving To Slot:{1} {2}", shortcut.CardId, i, mIsActive));
				} 
				else
				{
					enable = !mIsActive || IsContainerEnable(i);
				}
				container.gameObject.SetActive(enable);
			}
		}
		
		if (glowOutline)
			Battle.Instance.battle2D.GlowHandCardOutline();
	}

	public void PutCard(int slot, UIShortcutCardBattle shortcut)
	{
		// Turns off clicks on the cards already in slots while the new card is placed.
		foreach (UIShortcutCardBattle item in GetAllShortcut())
		{
			if (NGUITools.GetActive(item.gameObject))
				item.collider2D.enabled = false;
		}

		UIDragDropContainer container = GetContainerBySlot(slot);
		container.gameObject.SetActive(true);
		Transform reparent = container.reparentTarget ? container.reparentTarget : container.transform;
		shortcut.transform.parent = reparent;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		// During the put phase the card is registered at once. Otherwise the active side's card
		// starts flipped 180° on Y and rotates to the slot's rotation over 0.2s before OnPutCard
		// runs.
		if (Battle.Instance.waitPut)
		{
			OnPutCard(shortcut);
		}
		else
		{
			if (shortcut.IsActive)
				shortcut.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		
			EventDelegate delegateFinish = new EventDelegate(OnPutCard);
			delegateFinish.oneShot = true;
			// The one-shot delegate carries the card as its parameter, so OnPutCard receives it
			// when the tween ends.
			delegateFinish.parameters[0].obj = shortcut;
			TweenRotation.Begin(shortcut.gameObject, 0.2f, reparent.transform.localRotation).AddOnFinished(delegateFinish);
		}
	}
	private void OnPutCard(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null)
			return;
		Transform reparent = shortcut.transform.parent;
		listPutCard.Add(shortcut);

		// During the put phase the card snaps to unit scale. Otherwise it tweens its transform
		// onto the slot over 0.3s and then calls OnReposition to start the reveal.
		if (Battle.Instance.waitPut)
		{
			shortcut.transform.localScale = Vector3.one;
		}
		else
		{

			TweenTransform tScale = TweenTransform.Begin(shortcut.gameObject, 0.3f, shortcut.transform, reparent);
			EventDelegate onFinished = new EventDelegate(OnReposition);
			onFinished.oneShot = true;
			tScale.AddOnFinished(onFinished);
		}
	}

	/// <summary>
	/// Runs only while waitCancelPut is set, and clears it at the end, so it acts once per cancel.
	/// Visible, unqueued, non-moving slot cards are queued with clicks off.
	/// </summary>
	private void PushAllToList()
	{
		Battle battle = Battle.Instance;
		if (battle.waitCancelPut)
		{
			for (int i = 1; i < 5; ++i)
			{
				UIShortcutCardBattle shortcut = GetShortcutBySlot(i);
				if (shortcut == null)
					continue;
				if (IsContainerVisible(i) && !listPutCard.Contains(shortcut) && !shortcut.IsMoving())
				{
					listPutCard.Add(shortcut);
					shortcut.collider2D.enabled = false;
				}

			}
			
			// The comparator puts a hero-slot card first. If x is in the hero slot, y1 becomes 1
			// and the result is -1. Cards in other slots compare as equal.
			listPutCard.Sort((UIShortcutCardBattle x, UIShortcutCardBattle y) =>
			{
				int x1 = 0;
				int y1 = 0;
				int value = 1;
				int slot1 = GetSlot(x);
				int slot2 = GetSlot(y);
				if (slot1 == (int)SlotType.SLOT_HERO)
				{
					y1 += value;
				}
				if (slot2 == (int)SlotType.SLOT_HERO)
				{
					x1 += value;
				}
				return x1 - y1;
			});
			battle.waitCancelPut = false;
		}
	}

	public void OnReposition()
	{
		Battle battle = Battle.Instance;
		// During the put phase, an empty queue means nothing is waiting to enter.
		if (battle.waitPut && listPutCard.Count == 0)
			return;

		PushAllToList();
		if (listPutCard.Count <= 0)
			return;

		// The first queued card's flash fades in over 0.2s, and that card enters the field after
		// the same delay.
		Invoke("PutCardEnterField", 0.2f);
		UIShortcutCardBattle shoutcut = listPutCard[0];
		int slot = GetSlot(shoutcut);
		if (slot < 0)
			return;

		Animation flash = GetFlashBySlot(slot);
		TweenAlpha.Begin(flash.gameObject, 0.2f, 1f);
	}
	private UIShortcutCardBattle PopPutList()
	{
		if (listPutCard.Count <= 0)
			return null;
		// Discards queue heads that are null or no longer in any slot. It returns the first card
		// still in a slot, or null if none is left.
		do 
		{
			UIShortcutCardBattle shortcut = listPutCard[0];
			listPutCard.Remove(shortcut);
			if (shortcut != null && GetSlot(shortcut) >= 0)
				return shortcut;
		} while (listPutCard.Count > 0);

		return null;
	}

	public void PutCardEnterField()
	{
		UIShortcutCardBattle shortcut = PopPutList();
		if (shortcut == null)
			return;
		shortcut.collider2D.enabled = true;
		int slot = GetSlot(shortcut);
		this.UpdateModelBySlot(slot);
		
		Animation flash = GetFlashBySlot(slot);
		TweenAlpha.Begin(flash.gameObject, 0.3f, 0f);

		// After its effect starts, the slot's container is hidden.
		UIDragDropContainer container = GetContainerBySlot(slot);
		container.gameObject.SetActive(false);
		if (listPutCard.Count > 0)
		{
			// Drops stale entries until the queue head is a card still in a slot. Relayouting that
			// card's grid calls OnReposition, which schedules its own entry.
			do 
			{
				shortcut = listPutCard[0];
				if (shortcut == null || GetSlot(shortcut) < 0)
				{
					listPutCard.Remove(shortcut);
					shortcut = null;
				}
				else
				{
					break;
				}
			} while (listPutCard.Count > 0);
			if (shortcut != null)
			{
				slot = GetSlot(shortcut);
				container = GetContainerBySlot(slot);
				UIShortcutGrid shortcutGrid = container.reparentTarget.GetComponent<UIShortcutGrid>();
				shortcutGrid.repositionNow = true;
			}
		}
	}
	public void UpdateModelBySlot(int slot)
	{
		bool hasHero = this.HasShortcut((int)SlotType.SLOT_HERO);
		switch (slot)
		{
			case (int)SlotType.SLOT_HERO:
				// A hero card always enters the field, and the view is refreshed so the other
				// slots can open. Army, equip and magic cards return early when there is no hero,
				// which also skips the bootcamp step run below.
				StartCoroutine(Battle.Instance.battleField.HeroCardEnterField(mIsActive));
				NGUITools.PlaySound(heroEnterField);
				this.UpdateView();
				break;
			case (int)SlotType.SLOT_ARMY:
				if (!hasHero)
					return;
				StartCoroutine(Battle.Instance.battleField.SupportCardEnterField(mIsActive));
				NGUITools.PlaySound(cardEnterField);
				break;
			case (int)SlotType.SLOT_EQUIP:
				if (!hasHero)
					return;
				StartCoroutine(Battle.Instance.battleField.EquipmentCardEnterField(mIsActive));
				NGUITools.PlaySound(cardEnterField);
				break;
			case (int)SlotType.SLOT_MAGIC:
				if (!hasHero)
					return;
				StartCoroutine(Battle.Instance.battleField.MagicEnterField(mIsActive));
				NGUITools.PlaySound(cardEnterField);
				break;
			default:
				break;
		}
		

		// During the put phase, the active side reruns all bootcamp steps after each card enters
		// the field.
		if (Battle.Instance.waitPut && IsActive)
		{
			BootcampStepMgr.Instance.ExecuteAll();
		}
	}
}
