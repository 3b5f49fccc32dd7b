/*
 * Drives the battle screen: Start finds the hand, slot, shout, billboard and round panels under
 * this object and wires the begin, surrender and barrage buttons. Each round, WaitPut enables
 * dragging and starts a once-per-second countdown. PutOwnCard and OwnCardBackToHand move cards
 * between hand and slots, and in PVE each put is checked against the stage's forced-play rule. The
 * begin button or the countdown reaches RoundFinish, which closes the round and hands slot
 * positions to Battle.Instance. Opponent moves arrive through PutOppCard, OppWaitPutCard and
 * DropCard. CompleteBattle then runs a timed chain of talk, portrait explosion, stage dialog,
 * result panel and scene exit chosen by Battle.Instance.ModeId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleMain : MonoBehaviour
{
	public BattleCardHandPanel ownCardHandPanel;
	public BattleCardSlotPanel ownSlotPanel;
	public BattleSkillShout ownSkillShout;
	public BattleOppCardHandPanel oppCardHandPanel;
	public BattleOppCardSlotPanel oppSlotPanel;
	public BattleSkillShout oppSkillShout;

	public UIButton btnBegin;
	public UIButton btnSurrender;
	public UIButton btnBarrage;
	public UIToggle toggleHideBarrge;

	public BattleBillBoardPanel billboard;

	public BattleRoundPanel roundPanel;

	public AudioClip cardFly;

	/// <summary>
	/// Full-texture rectangle that SkillShout uses when the leader's card data has no UVRect of its
	/// own.
	/// </summary>
	public static Rect defaultUVRect = new Rect(0, 0, 1, 1);
	public bool isTargetLevel;

	/// <summary>
	/// Running card-set cost for the own side: FightStart seeds it from battle.ownInfo, PutOwnCard
	/// subtracts each placed card's Cost, and OwnCardBackToHand adds it back.
	/// </summary>
	private int mOwnCardSetCost;
	public int OwnCardSetCost
	{
		get{ return mOwnCardSetCost;}
		set{ mOwnCardSetCost = value;}
	}
	/// <summary>
	/// Same bookkeeping for the opponent: FightStart seeds it and PutOppCard subtracts the revealed
	/// card's Cost.
	/// </summary>
	private int mOppCardSetCost;
	public int OppCardSetCost 
	{
		get{ return mOppCardSetCost;}
		set{ mOppCardSetCost = value;}
	}

	/// <summary>
	/// Round deadline in GApplication.ServerTime units, set by WaitPut and read every second by
	/// RoundFinishCountDown.
	/// </summary>
	private int mRoundFinishTm;
	private UILabel labelCountDown;

	//仅在pve下检测此回合是否可以出牌
	private bool CheckPutCardReady(out int msgId, out string cardName)
	{
		// Both out values are set first so that every return path, including the non-PVE one,
		// leaves them defined.
		msgId = 0;
		cardName = string.Empty ;
		if(!Battle.Instance.IsPVE)
		{
			return true ;
		}

		int fieldId = Battle.Instance.FieldId;
		int round = Battle.Instance.Round;
		GameConfig.PutCardData putCard = null;
		// Takes the first rule whose Stage and Round match the current battle, but only while
		// PlayerData.FightStage is below this field, so a stage the player has already passed has
		// no forced-play rule.
		foreach (DictionaryEntry de in GameConfig.Prop.propPutCard)
		{
			GameConfig.PutCardData data = de.Value as GameConfig.PutCardData;
			if (data.Stage == fieldId && PlayerData.FightStage < fieldId && data.Round == round)
			{
				putCard = data;
				break;
			}
		}
		
		bool checkAlright = true;
		if (putCard != null)//此场次的此回合有强制出牌规则
		{
			//出牌规则
			List<int> putCardList = new List<int>();
			// Zero entries mark slots that must stay empty and are not required cards, so they are
			// left out of the list of cards still to be accounted for.
			foreach(int cardId in putCard.CardId)
			{
				if(cardId != 0)
				{
					putCardList.Add(cardId);
				}
			}

			//还在手牌中的去掉
			var shortcutCards = ownCardHandPanel.GetComponentsInChildren<UIShortcutCardBattle>();
			// Each matching hand card removes one occurrence of its id, and a leader card clears
			// one -1 entry. An id listed twice in the rule therefore needs two cards to clear it.
			foreach (UIShortcutCardBattle card in shortcutCards)
			{
				if (putCardList.Contains(card.CardId))
				{
					putCardList.Remove(card.CardId);
				}
				else if (card.IsLeaderCard && putCardList.Contains(-1))
				{
					putCardList.Remove(-1);
				}
			}

			//已出牌中的去掉
			BattleCardSlotPanel slotPanel = ownSlotPanel;
			// Only enabled slot cards count here, so a card in a disabled slot still leaves its
			// rule entry in the list.
			var slotCards = slotPanel.GetAllEnableShortcut();
			foreach (var slotCard in slotCards)
			{
				if (putCardList.Contains(slotCard.CardId))
				{
					putCardList.Remove(slotCard.CardId);
				}
				else if (slotCard.IsLeaderCard && putCardList.Contains(-1))
				{
					putCardList.Remove(-1);
				}
			}

			// A remaining entry means some required id matched neither a hand card nor an enabled
			// slot card, and the check passes without looking at the slot layout.
			if (putCardList.Count > 0)
			{
				//手牌中还有没出的强制牌
				//忽略了对战斗槽中还有其他牌的检测
				return true;
			}

			//已经没有强制牌在手中
			for (int slot = 0; slot < 4 ; ++slot)
			{
				// Rule entry N applies to slot N+1. A positive value needs that base id in the
				// slot, a negative value needs a leader card, and zero needs the slot empty.
				// Example: CardId {0, -1, 205, 0} fails when slot 1 holds anything, when slot 2
				// holds no leader card, or when slot 3 holds a card whose BaseId is not 205. The
				// first failing slot decides the message.
				int cardBaseId = putCard.CardId[slot];
				UIShortcutCardBattle battleSlot = slotPanel.GetShortcutBySlot(slot + 1);
				if (cardBaseId > 0)
				{
					//检测出了
					if (battleSlot == null || battleSlot.BaseId != cardBaseId)
					{
						checkAlright = false;
						msgId = 12106;
						cardName = GameConfig.Prop.propCard.Get(cardBaseId).Name;
						break;
					}
				}
				else if(cardBaseId < 0)
				{
					//检测带入
					if (battleSlot == null || !battleSlot.IsLeaderCard)
					{
						checkAlright = false;
						msgId = 12108;
						break;
					}
				}
				else
				{
					//检测中途退出
					if (battleSlot != null)
					{
						// A card in a slot the rule wants empty fails the check but leaves msgId
						// at 0.
						checkAlright = false;
					}
				}
			}//for
		}

		return checkAlright;
	}
	//退出战斗对话框
	void OnClickButtonSurrender(GameObject go)
	{
		//投降broadCast
		if (Battle.Instance.watchMode) {
            // In watch mode the button leaves the replay instead of surrendering. After
            // confirmation it stops BattleLog and loads the scene for ModeId 4, 7 or 8, and Home
            // for any other mode.
            ConfirmBox.Create(GameConfig.Prop.GetText(11781), () => {
                BattleLog.Instance.Terminate();
                if (Battle.Instance.ModeId == 4) { //League
                    UIWindowManager.LoadScene("League");
                } else if (Battle.Instance.ModeId == 7) { //Race
                    UIWindowManager.LoadScene("Race");
                } else if (Battle.Instance.ModeId == 8) { //Fame
                    UIWindowManager.LoadScene("Fame");
                } else {
                    UIWindowManager.LoadScene("Home");
                }
            });
		} else {
            // A normal player gets a confirm box whose accept action is Battle.QuitBattle.
            ConfirmBox.Create(GameConfig.Prop.GetText(11327), Battle.Instance.QuitBattle);
        }
	}

	void OnclickButtonBarrage(GameObject go)
	{
		BarrageSetupPanel.Instance.UpdatePay();
	}
	/// <summary>
	/// Passes the toggle state straight through, so a checked toggle hides every barrage and an
	/// unchecked one shows them.
	/// </summary>
	public void ToggleHideBarrageChange()
	{
		if (toggleHideBarrge.value == true)
		{
			ShowBarragePanel.Instance.HideAllBarrage(true);
		}
		else
		{
			ShowBarragePanel.Instance.HideAllBarrage(false);
		}
	}
	void OnClickButtonBegin(GameObject go)
	{
		// The button's TweenRotation stays enabled while ButtonBeginRotate is animating it, and
		// clicks during that animation are ignored.
		if (go.GetComponent<TweenRotation>().enabled)
		{
			return;
		}

		//新手
		BootcampStep stepBattleHeroInfo = BootcampStepMgr.Instance.GetExecutedItem();
		// While the bootcamp is executing its battle-hero-info step, the button does nothing.
		if (stepBattleHeroInfo is BootcampStepBattleHeroInfo)
		{
			return;
		}

		int getErrorMsgId;
		string getErrorCardName;
		bool putCardReady = CheckPutCardReady(out getErrorMsgId, out getErrorCardName) ;
		if(!putCardReady)
		{
			// The message id and card name come from CheckPutCardReady's failing slot and fill the
			// text template.
			HintContainer.Create(GameConfig.Prop.GetText(getErrorMsgId, getErrorCardName));
			return;
		}

		// With a card in main slot 2 the round ends at once. Otherwise the player must confirm
		// ending the round without a main card, unless bootcamp block 10029 stops the click
		// entirely.
		if (ownSlotPanel.HasShortcut(2))
		{
			RoundFinish();
		}
        else
        {
            if (BootcampMgr.Instance.CheckBlockById(10029, true))
            {
                return;
            }
			ConfirmBox.Create(GameConfig.Prop.GetText(11322), RoundFinish);
		}
	}
	public int[] FinishWaitPut()
	{
		// The countdown is cancelled first so RoundFinishCountDown cannot call RoundFinish a
		// second time for the same round.
		CancelInvoke("RoundFinishCountDown");
		labelCountDown.text = string.Empty;

		// The slot panel's per-slot positions become the return value, which RoundFinish hands to
		// Battle.FinishRound.
		int[] putPos = ownSlotPanel.FinishRound();

		btnBegin.gameObject.SetActive(false);
		ownCardHandPanel.EnableDrag(false);
		foreach (var card in ownCardHandPanel.GetAllShortcut())
		{
			card.Glow(false);
		}

		// The round panel moves on to the next round and the survival display on both slot panels
		// switches to history before the intro panel and bubble hints are cleared.
		FreshHistory();

		UIIntroducePanel introducePanel = this.GetComponent<UIIntroducePanel>();
		introducePanel.Hide();
		BubbleHint.Clear();

		return putPos;
	}
	public void FreshHistory()
	{
		//新的历史显示面板
		roundPanel.FreshToNewRound(Battle.Instance.Round, false);
		//回合结束 牌槽中冰冻卡牌变通常显示
		ownSlotPanel.SurvivalToHistory();
		oppSlotPanel.SurvivalToHistory();
	}
	void RoundFinish()
	{
		Battle battle = Battle.Instance ;
		// FinishWaitPut has to run before battle.FinishRound because it locks the hand and
		// collects the slot positions that FinishRound consumes.
		int[] putPos = FinishWaitPut();
		//其他人还没出牌，则等待正在读取时间
		battle.FinishRound(putPos);
		// The waiting indicator appears only when the opponent's cards have not arrived yet.
		if(battle.NeedWaitOppPutCard())
		{
			battle.battle3D.ShowWaiting(11318);
		}
	}
	void Awake()
	{
	}
	// Use this for initialization
	void Start()
	{
		// Every panel is looked up by its fixed child path, so renaming or moving a child in the
		// prefab breaks this lookup.
		ownCardHandPanel = transform.FindChild("AnchorBottom/OwnCardHandPanel").GetComponent<BattleCardHandPanel>();
		ownCardHandPanel.Init(true);
		// A spectator's bottom hand is turned around its Y axis.
		if (Battle.Instance.watchMode)
        {
            //强制置敌方手牌180度
            ownCardHandPanel.transform.rotation = new Quaternion(0, -180, 0, 1);
		}

		// Init(true) marks the bottom panels as the own side and Init(false) marks the top panels
		// as the opponent's.
		ownSlotPanel = transform.FindChild("AnchorBottom/OwnCardSlotPanel").GetComponent<BattleCardSlotPanel>();
		ownSlotPanel.Init(true);
		ownSkillShout = transform.Find("AnchorRight/Battle_Skill_Shout").GetComponent<BattleSkillShout>();

		oppCardHandPanel = transform.FindChild("AnchorTop/OppCardHandPanel").GetComponent<BattleOppCardHandPanel>();
		oppCardHandPanel.Init(false);
		oppSlotPanel = transform.FindChild("AnchorTop/OppCardSlotPanel").GetComponent<BattleOppCardSlotPanel>();
		oppSlotPanel.Init(false);
		oppSkillShout = transform.Find("AnchorLeft/Battle_Skill_Shout").GetComponent<BattleSkillShout>();

		btnBegin = transform.FindChild("AnchorCenter/BtnBegin").GetComponent<UIButton>();
		btnBegin.gameObject.SetActive(false);
		// The begin button starts hidden and WaitPut shows it each round.
		UIEventListener.Get(btnBegin.gameObject).onClick = OnClickButtonBegin;

		btnSurrender = transform.Find("AnchorTopLeft/BtnSurrender").GetComponent<UIButton>();
		btnSurrender.gameObject.SetActive(false);
		UIEventListener.Get(btnSurrender.gameObject).onClick = OnClickButtonSurrender;

		if (Battle.Instance.watchMode)
		{
            //目前监战只有这个按钮功能有区别
            UILocalize lab = btnSurrender.transform.Find("Label").GetComponent<UILocalize>();
            // In watch mode the surrender button keeps its click handler, but its label key
            // changes and OnClickButtonSurrender takes its watch-mode path.
            lab.key = "Label_273";
		}

		//观战模式下部分赛事才打开弹幕按钮
        if (Battle.Instance.watchMode)
        {
            // Start does not look up btnBarrage or toggleHideBarrge by path, so both must already
            // be assigned before Start runs. They are shown only when watching a race, fame or
            // league battle.
            if (Battle.Instance.IsRace || Battle.Instance.IsFame || Battle.Instance.IsLeague)
            {
				btnBarrage.gameObject.SetActive(true);
				toggleHideBarrge.gameObject.SetActive(true);
				UIEventListener.Get(btnBarrage.gameObject).onClick = OnclickButtonBarrage;
            }
			else
			{
				btnBarrage.gameObject.SetActive(false);
				toggleHideBarrge.gameObject.SetActive(false);
			}
        }
        else
        {
			btnBarrage.gameObject.SetActive(false);
			toggleHideBarrge.gameObject.SetActive(false);
        }

		labelCountDown = transform.Find("AnchorCenter/CountDown").GetComponent<UILabel>();

		billboard = transform.FindChild("AnchorCenter/Billboard").GetComponent<BattleBillBoardPanel>();

		roundPanel = transform.FindChild("AnchorLeft/BattleRoundPanel").GetComponent<BattleRoundPanel>();

		transform.Find("AnchorTopLeft/LogPanel").gameObject.SetActive(false);

		// Despite the variable name, this value sets the surrender button's visibility, which
		// bootcamp block 10028 suppresses.
		bool showBtnBegin = !BootcampMgr.Instance.CheckBlockById(10028, false) ;
		btnSurrender.gameObject.SetActive(showBtnBegin);
	}

	public void AddOwnHandCard(UIShortcutCardBattle shortcut)
	{
		ownCardHandPanel.AddHandCard(shortcut);
        // The scale and rotation are reset after the card is parented into the hand, so whatever
        // transform it arrived with is discarded.
        shortcut.transform.localScale = Vector3.one;
        shortcut.transform.localRotation = Quaternion.identity;

		//等待出牌中，或者加入英雄牌出牌中，刷新手牌可出牌状态
		if (Battle.Instance.waitPut)
		{
			// A card added during the put phase gets its outline refreshed immediately, so it can
			// glow at once if it is playable.
			GlowHandCardOutline();
		}
	}
	public void AddOppHandCard(UIShortcutCardBattle shortcut)
	{
		oppCardHandPanel.AddHandCard(shortcut);
        shortcut.transform.localScale = Vector3.one;
        shortcut.transform.localRotation = Quaternion.identity;
	}
	public void FightStart()
	{
		ownSlotPanel.FightStart();
		oppSlotPanel.FightStart();

		Battle battle = Battle.Instance;
		// Both costs restart from the battle info at fight start, and the put and return methods
		// adjust them from there.
		mOwnCardSetCost = battle.ownInfo.CardSetCost;
		mOppCardSetCost = battle.oppInfo.CardSetCost;
	}
	public void StartRound(int round)
	{
		//每个回合修改后变动
		billboard.StartRound(round);

		//初始选择完成 交换卡牌
		BattleSwapCardPanel battleSwapCardPanel = FindObjectOfType<BattleSwapCardPanel>();
		// The first StartRound also closes the opening swap-card panel if one still exists.
		if (battleSwapCardPanel != null)
		{
			battleSwapCardPanel.FinishSwapCard();
		}
	}
	public void GlowHandCardOutline()
	{
		if (!Battle.Instance.waitPut)
		{
			return ;
		}

		// All slot highlights are cleared first, then each playable card lights its target slot
		// again, so only slots that a glowing card could reach stay lit.
		BattleCardHandPanel handPanel = ownCardHandPanel ;
		BattleCardSlotPanel slotPanel = ownSlotPanel ;
		slotPanel.SetAllContainerHighlight(false);
		bool field = slotPanel.HasShortcut(2) ;
		var cards = handPanel.GetAllShortcut();
		foreach (var card in cards)
		{
			// Example with slot 2 occupied: a non-leader card aimed at slot 2 is retargeted to
			// slot 1, and a card aimed at slot 3 starts eligible. With slot 2 empty, only cards
			// aimed at slot 2 can glow.
			int targetSlot = card.BattleSlot ;
			bool glow = false;
			if (targetSlot == 2)
			{
				if (field && !card.IsLeaderCard)
				{
					targetSlot = 1;
				}
				glow = true ;
			}
			else
			{
				glow |= field ;
			}
			
			// Both ANDs apply after that: the target slot must be empty, enabled and visible, and
			// the PVE forced-play check must pass without showing a message.
			glow &= !slotPanel.HasShortcut(targetSlot) && slotPanel.IsContainerEnable(targetSlot) ;
			glow &= CheckPutOwnCard(card, targetSlot, false) && slotPanel.IsContainerVisible(targetSlot) ;
			card.Glow(glow);

			if (glow)
			{
				slotPanel.SetContainerHighlight(targetSlot, true);
			}
		}
	}
	public void WaitPut(int deadline)
	{
		ownSlotPanel.WaitPut();
		oppSlotPanel.WaitPut();

		//可以拖卡牌到出牌区 出牌区高亮
		ownCardHandPanel.EnableDrag(true);

		// Bootcamp steps run after dragging is enabled, so tutorial steps see the hand in its
		// put-phase state.
		BootcampStepMgr.Instance.ExecuteAll();

		btnBegin.gameObject.SetActive(true);
		ButtonBeginRotate();

		mRoundFinishTm = deadline;
		// The first tick runs immediately, so the label updates at once and not after a one-second
		// delay.
		InvokeRepeating("RoundFinishCountDown", 0f,1f);
	}

	private void RoundFinishCountDown()
	{
		// Example: with a deadline of 1000, ServerTime 985 shows "15" and the label is visible,
		// while ServerTime 970 gives 30 and the label is hidden. Once the deadline has passed, the
		// round ends automatically.
		float escape = mRoundFinishTm - GApplication.ServerTime;
		if (escape < 0)
		{
			RoundFinish();
		}
		else
		{
			int stepTime = Mathf.RoundToInt(escape);
			labelCountDown.text = stepTime.ToString();
			// The countdown label is visible only for the last 20 seconds.
			labelCountDown.gameObject.SetActive(stepTime <= 20);
		}
	}

	public bool WaitCancelPut()
	{
		// The result comes from the own slot panel's WaitCancelPut.
		return ownSlotPanel.WaitCancelPut();
	}

	public bool CheckPutOwnCard(UIShortcutCardBattle card,int slot,bool showMsg)
	{
		// Outside PVE every placement is allowed. In PVE the forced-play rule is found by the same
		// lookup that CheckPutCardReady uses.
		if (!Battle.Instance.IsPVE)
		{
			return true;
		}

		int getErrorMsgId = 0;
		string getErrorCardName = string.Empty;
		int fieldId = Battle.Instance.FieldId;
		int round = Battle.Instance.Round ;
		GameConfig.PutCardData putCard = null;
		foreach (DictionaryEntry de in GameConfig.Prop.propPutCard) {
            GameConfig.PutCardData data = de.Value as GameConfig.PutCardData;
			if (data.Stage == fieldId && PlayerData.FightStage < fieldId && data.Round == round)
			{
				putCard = data;
				break;
			}
		}
		if (putCard != null)//此场次的此回合有强制出牌规则
		{
			List<int> putCardList = new List<int>();
			foreach(int cardId in putCard.CardId)
			{
				if(cardId != 0)
				{
					putCardList.Add(cardId);
				}
			}

			var shortcutCards = ownCardHandPanel.GetComponentsInChildren<UIShortcutCardBattle>();
			foreach (var shortcutCard in shortcutCards)
			{
				if (putCardList.Contains(shortcutCard.CardId))
				{
					putCardList.Remove(shortcutCard.CardId);
				}
				else if (shortcutCard.IsLeaderCard && putCardList.Contains(-1))
				{
					putCardList.Remove(-1);
				}
			}

			var slotCards = ownSlotPanel.GetAllEnableShortcut();
			foreach (var slotCard in slotCards)
			{
				if (putCardList.Contains(slotCard.CardId))
				{
					putCardList.Remove(slotCard.CardId);
				}
				else if (slotCard.IsLeaderCard && putCardList.Contains(-1))
				{
					putCardList.Remove(-1);
				}
			}

			// A required id that matched neither a hand card nor an enabled slot card allows the
			// put.
			if (putCardList.Count > 0)
			{
				return true;//还有没出的强制牌
			}
			else if(CheckPutCardReady(out getErrorMsgId, out getErrorCardName))
			{
				// When the board already satisfies the whole rule, any further put is rejected
				// with message 12107.
				getErrorMsgId = 12107;
			}
			else
			{
				// The slot is 1-based, so rule entry slot-1 applies. When that entry is zero,
				// neither branch runs and the message id left by CheckPutCardReady decides the
				// result.
				int cardBaseId = putCard.CardId[slot - 1];
				if (cardBaseId < 0)
				{
					if (card.IsLeaderCard)
					{
						getErrorMsgId = 0;
					}
					else
					{
						getErrorMsgId = 12108;
					}
				}
				else if(cardBaseId > 0)
				{
					if(card.BaseId == cardBaseId)
					{
						getErrorMsgId = 0;
					}
					else
					{
						getErrorMsgId = 12106;
						getErrorCardName = GameConfig.Prop.propCard.Get(cardBaseId).Name;
					}
				}
			}

			// The hint appears only when showMsg is set. GlowHandCardOutline passes false so that
			// probing a card stays silent.
			if (getErrorMsgId > 0 && showMsg)
			{
				HintContainer.Create(GameConfig.Prop.GetText(getErrorMsgId, getErrorCardName));
			}

			// A message id of zero means the placement is allowed.
			return (getErrorMsgId == 0) ;
		}

		return  true;
	}

	public bool PutOwnCard(UIShortcutCardBattle card)
	{
		int retSlot = card.BattleSlot;
		// IsSlotEnable may redirect retSlot by reference, and the forced-play check runs against
		// that redirected slot before the enable result is used.
		bool slotEnable = ownSlotPanel.IsSlotEnable(ref retSlot, card.Support);
		if (!CheckPutOwnCard(card, retSlot, true))
		{
			return false ;
		}

		if (slotEnable)
		{
			// A leader card redirected to slot 1 is refused with a hint.
			if (card.IsLeaderCard && retSlot == 1) {
				HintContainer.Create(GameConfig.Prop.GetText(11330));
				return false;
			}

			ownSlotPanel.PutCard(retSlot, card);
			mOwnCardSetCost -= card.Cost ;

			// After a side-slot put, outlines refresh only when the battlefield has an own hero. A
			// main-slot put flips the begin button so it shows that the round can end.
			if (retSlot != 2)
			{
				if (Battle.Instance.battleField.GetHero(true) != null)
				{
					GlowHandCardOutline();
				}
			}
			else
			{
				ButtonBeginRotate();
			}
			return true;
		}

		return false;
	}

	public void OwnCardBackToHand(int slot,UIShortcutCardBattle card)
	{
		// Taking the main card back returns every enabled slot card to the hand as well, refunding
		// each Cost and letting it be dragged only during the put phase. The view then refreshes
		// and the begin button flips back.
		if (slot == 2)
		{
			var cards = ownSlotPanel.GetAllEnableShortcut();
			foreach (var c in cards)
			{
				ownCardHandPanel.AddHandCard(c);
				mOwnCardSetCost += c.Cost ;
				c.EnableDrag(Battle.Instance.waitPut);
			}

			ownSlotPanel.UpdateView(false);
			ButtonBeginRotate();
		}
		else
		{
			ownSlotPanel.UpdateModelBySlot(slot);
		}
		// The returned card itself is refunded and re-added last, then outlines are recomputed for
		// the new hand.
		ownCardHandPanel.AddHandCard(card);
		mOwnCardSetCost += card.Cost ;
		GlowHandCardOutline();
	}

	public void PutOppCard(int slot, int cardId)
	{
		// Opponent hand cards are anonymous, so any one of them is taken, given the real cardId,
		// and redrawn before it is placed and costed.
		UIShortcutCardBattle shortcut = oppCardHandPanel.RemoveRandomShortcut();
		shortcut.Init(cardId);
		shortcut.UpdateView();

		oppSlotPanel.PutCard(slot, shortcut);
		mOppCardSetCost -= shortcut.Cost ;
		AddHistory(false, cardId, slot);
	}
	//等待对手出牌，跳转战斗快照的话，需要跟着出牌艺术
	public void OppWaitPutCard ()
	{
		//等待出牌，显示
		UIShortcutCardBattle shortcut = oppCardHandPanel.RemoveRandomShortcut();
		// With no opponent hand card left, no waiting card is shown.
		if (shortcut == null)
		{
			return ;
		}

		oppSlotPanel.PutWaitCard(shortcut);
	}
	//跳转快照的情况下，battleLog快照的camp槽的出牌会使用。出牌方和快照的阵营一致
	public void PutCard(int slot, UIShortcutCardBattle card)
	{
		// IsActive alone decides which side's slot panel receives the card.
		if (card.IsActive)
		{
			ownSlotPanel.PutCard(slot, card);
		}
		else
		{
			oppSlotPanel.PutCard(slot, card);
		}
	}
	public void ClearHistory()
	{
		// Besides the history, all four hand and slot panels are emptied and any swap or drop
		// panel still in the scene is destroyed.
		roundPanel.ClearHistory();
		oppSlotPanel.Clear();
		ownSlotPanel.Clear();
		oppCardHandPanel.Clear();
		ownCardHandPanel.Clear();

		BattleSwapCardPanel battleSwapCardPanel = FindObjectOfType<BattleSwapCardPanel>();
		if (battleSwapCardPanel != null)
		{
			NGUITools.Destroy(battleSwapCardPanel.gameObject);
		}

		BattleDropCardPanel battleDrop = FindObjectOfType<BattleDropCardPanel>();
		if (battleDrop != null)
		{
			NGUITools.Destroy(battleDrop.gameObject);
		}
	}
	//isCamp isActive可能不一致,跳转战斗战报的时候两个艺术面板作为单独的processor
	public void AddHistory(bool isActive, int cardId, int slot)
	{
		roundPanel.AddHistory(isActive, cardId, slot);
	}
	public void DropCard(bool isActive, int cardId)
	{
		//与作用方一致
		if (isActive)
		{
			//有卡就从手牌移除、没卡可能是克制引起的
			UIShortcutCardBattle shortcut = ownCardHandPanel.GetShortcutByCardId(cardId, false);
			// The own card may be missing from the hand, and then nothing is shown or dropped.
			if (shortcut != null)
			{
				ownCardHandPanel.RemoveHandCard(shortcut);
				Battle.Instance.ShowAndDropCard(shortcut);
			}
		}
		else
		{
			// As with PutOppCard, a random opponent hand card is revealed as cardId before the
			// drop is shown.
			UIShortcutCardBattle shortcut = oppCardHandPanel.RemoveRandomShortcut();
			shortcut.Init(cardId);
			shortcut.UpdateView();
			Battle.Instance.ShowAndDropCard(shortcut);
		}
	}

	public List<UIShortcutCardBattle> WaitDrop(int cond, int op, int type, int value)
	{
		List<UIShortcutCardBattle> shortcuts = ownCardHandPanel.GetAllShortcut();
		List<UIShortcutCardBattle> ret = new List<UIShortcutCardBattle>();
		foreach (var shortcut in shortcuts)
		{
			// With cond 0 every hand card is taken. Otherwise only cards whose Match(type, op,
			// value) succeeds are removed from the hand and returned to the caller.
			if (cond == 0 || shortcut.Match(type, op, value))
			{
				ownCardHandPanel.RemoveHandCard(shortcut);
				ret.Add(shortcut);
			}
		}
		CardDisplay.Clear();
		return ret ;
	}

	public void FinishDropCard(bool isActive)
	{
		if (isActive)
		{
			// Only the own side re-enables dragging after a drop, and only if the put phase is
			// active.
			ownCardHandPanel.EnableDrag(Battle.Instance.waitPut);
		}
	}

	public delegate void OnBattleResultShowed ();
	/// <summary>
	/// Declared for result-shown listeners, but nothing in this class invokes it.
	/// </summary>
	public OnBattleResultShowed onBattleResultShowed ;
	public void CompleteBattle()
	{
		StartCoroutine(completeBattle());
	}

	//战斗结果显示协程
	private IEnumerator completeBattle()
	{
		//for draw reason
        if (!Battle.Instance.IsMine) {
            // When the battle is not IsMine and reason is 1 to 6, the draw-judge panel is shown
            // first.
            int _reason = Battle.Instance.reason;
            if (_reason > 0 && _reason < 7) {
                DrawJudgeInfo drawJudgeInfo = DrawJudgeInfo.Instance;
                yield return new WaitForSeconds(0.5f);
                drawJudgeInfo.UpdateView();

                float _time = Battle.Instance.reason;
                // The display time grows with reason as reason × 2.5 + 2 seconds. Example: reason
                // 2 waits 2 + 3 + 2 = 7 seconds before hiding.
                yield return new WaitForSeconds(_time + _time * 1.5f + 2);
                drawJudgeInfo.Hide();
                yield return new WaitForSeconds(0.5f);
            }
        }

		// The fixed sequence is battlefield end, loser's line, 1 s, portrait explosion, 2.5 s,
		// then the pre-result dialog.
		Battle.Instance.battleField.CompleteBattle();
		defeatTalk();

		yield return new WaitForSeconds(1);

		explodePortrait();

		yield return new WaitForSeconds(2.5f);
        
		playDialogBeforeResult();
	}
	
	//战斗失败的hero languageStage
	private void defeatTalk()
	{
		int _result = Battle.Instance.result;
		int[] _langStages = {
			11422, 11423, 11424, 11425, 11426
		};
		// Range with int arguments excludes the upper bound, so index 0–4 picks one of the five
		// lines.
		int _rand = UnityEngine.Random.Range(0, 5);

		// A result of -1 makes the own side speak. Any other result makes the opponent speak.
		bool _isOwn = _result == -1;

		Battle.Instance.battle3D.Talk(_isOwn, _langStages[_rand], false);
	}

	private void explodePortrait()
	{
		int _result = Battle.Instance.result;
		// UI
		UIButton _sprite;
		// The loser's portrait is the one that explodes: the own portrait when the result is -1,
		// otherwise the opponent's.
		if (_result == -1) {
			_sprite = Battle.Instance.battle3D.GetPlayerInfo(true).SpritePortrait;
		} else {
			_sprite = Battle.Instance.battle3D.GetPlayerInfo(false).SpritePortrait;
		}

		PortraitExplodePanel.Show(_sprite.transform.parent.gameObject, _sprite.gameObject);
	}

	private void playDialogBeforeResult()
	{
		int _fieldId = Battle.Instance.FieldId;
		int _result = Battle.Instance.result;
		// A result of 0 skips the stage dialog. Every other result plays a dialog and passes
		// showBattleResult as its callback.
		if (_result == 0) //投降
		{
			showBattleResult();
		}
		//pve失败弹剧情
		else if (_result == -1)
		{
			StageDialog.Play(_fieldId, isTargetLevel, StageDialog.DialogType.BEFORE_LOSE, showBattleResult);
		}
		else//胜利剧情
		{
			// Before the win dialog, any active bootcamp put-card or put-leader-card step whose
			// condition currently holds is deactivated.
			foreach(BootcampStep step in BootcampStepMgr.Instance.Data)
			{
				if (step.IsActive && step.CheckCondition())
				{
					if (step is BootcampStepPutCard || step is BootcampStepPutLeaderCard)
					{
						step.IsActive = false;
					}
				}
			}

			StageDialog.Play(_fieldId, isTargetLevel, StageDialog.DialogType.BEFORE_WIN, showBattleResult);
		}
	}

	//显示胜利/失败的窗口
	private void showBattleResult()
	{
		int _mode = Battle.Instance.ModeId;
		int _fieldId = Battle.Instance.FieldId;
		int _result = Battle.Instance.result;

		// Spectators get the watch result panel. Players get win or lose music plus a panel chosen
		// by ModeId. Every panel's background click goes to blackBackground.
		if (Battle.Instance.watchMode) {
            BattleWatchResult result = BattleWatchResult.Create();
            result.onClickBackground = blackBackground;
		} else {
            if (_result == -1) {
                // 失败
                UnityEngine.Object.FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Lose, false, true);

                switch (_mode) {
                    case 0: // pve
                        DefeatPanel defeatPanel = DefeatPanel.Create();
                        defeatPanel.onClickBackground = blackBackground;
                        defeatPanel.ShowPVEDefeatPanel();
                        defeatPanel.transform.Find("FailTipContainer").GetComponent<FailTipContainer>().UpdateInfo(
                            GameConfig.Prop.propStage.Get(_fieldId).FailTip
                        );
                        break;
                    case 1: // pvp
                        DefeatPanel defeatPanel2 = DefeatPanel.Create();
                        defeatPanel2.onClickBackground = blackBackground;
                        defeatPanel2.ShowPVPDefeatPanel();
                        int[] tip;
                        // Players above level 20 see the FailTip2 list from the match config, and
                        // others see FailTip.
                        if(PlayerData.Level > 20){
                            tip = GameConfig.Prop.propMatch.Get(_fieldId).FailTip2;
                        }else{
                            tip = GameConfig.Prop.propMatch.Get(_fieldId).FailTip;
                        }
                        defeatPanel2.transform.Find("FailTipContainer").GetComponent<FailTipContainer>().UpdateInfo(tip);
                        break;
                    case 2: // Climb
                    case 4: // League
                    case 6: // Mine
                    case 8: { // Fame
                            // Of the modes that share this case, only Fame (8) also asks the
                            // server to reload fame data.
                            if (_mode == 8) {
                                Server.Send(NetProtocol.Server.loadFamous());
                            }
                            DefeatPanel defeatPanel5 = DefeatPanel.Create();
                            defeatPanel5.onClickBackground = blackBackground;
                            defeatPanel5.ShowPVEDefeatPanel();
                            defeatPanel5.transform.Find("FailTipContainer").GetComponent<FailTipContainer>().UpdateInfo(null);
                            break;
                        }
                    case 3: // 争霸赛资格赛
                        // A contest qualifier counts the attempt on both loss and win, and counts
                        // the win only on victory.
                        PlayerData.ContestCount++;
                        ContestDefeatPanel contestDefeatPanel = ContestDefeatPanel.Create();
                        contestDefeatPanel.onClickBackground = blackBackground;
                        contestDefeatPanel.Show();
                        int[] tip2;
                        if(PlayerData.Level > 20){
                            tip2 = GameConfig.Prop.propMatch.Get(_fieldId).FailTip2;
                        }else{
                            tip2 = GameConfig.Prop.propMatch.Get(_fieldId).FailTip;
                        }
                        contestDefeatPanel.transform.Find("FailTipContainer").GetComponent<FailTipContainer>().UpdateInfo(tip2);
                        break;
                    case 5: // 试炼
                        DefeatPanel drillDefeatPanel = DefeatPanel.Create();
                        drillDefeatPanel.onClickBackground = blackBackground;
                        drillDefeatPanel.ShowPVEDefeatPanel();
                        drillDefeatPanel.transform.Find("FailTipContainer").GetComponent<FailTipContainer>().UpdateInfo(null);
                        break;
                    case 7: // 巅峰竞技场
                        RaceDefeatPanel pkDefeatPanel = RaceDefeatPanel.Create();
                        pkDefeatPanel.onClickBackground = blackBackground;
                        pkDefeatPanel.ShowRaceDefeatPanel();
                        break;
                    default:
                        break;
                }
            } else {
                // 胜利
                UnityEngine.Object.FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Win, false, false);

                switch (_mode) {
                    case 0: {
                            // pve
                            PVEVictoryPanel pveVictoryPanel = PVEVictoryPanel.Create(_fieldId);
                            pveVictoryPanel.onClickBackground = blackBackground;
                            pveVictoryPanel.Show(_fieldId, isTargetLevel);
                            break;
                        }
                    case 1: {
                            // pvp
                            PVPVictoryPanel pvpVictoryPanel = PVPVictoryPanel.Create();
                            pvpVictoryPanel.onClickBackground = blackBackground;
                            pvpVictoryPanel.Show();
                            break;
                        }
                    case 3: {
                            // 争霸赛资格赛
                            PlayerData.ContestCount++;
                            PlayerData.ContestCountWin++;
                            ContestVictoryPanel contestVictoryPanel = ContestVictoryPanel.Create();
                            contestVictoryPanel.onClickBackground = blackBackground;
                            contestVictoryPanel.Show();
                            break;
                        }
                    case 5: {
                            // 试炼
                            DrillVictoryPanel drillVictoryPanel = DrillVictoryPanel.Create();
                            drillVictoryPanel.onClickBackground = blackBackground;
                            drillVictoryPanel.Show();
                            break;
                        }
                    case 2: // Climb
                    case 4: { // League
                            VictoryPanel climb2VictoryPanel = VictoryPanel.Create();
                            climb2VictoryPanel.onClickBackground = blackBackground;
                            climb2VictoryPanel.Show();
                            break;
                        }
                    case 6: {
                            // 金矿
                            MineVictoryPanel mineVictoryPanel = MineVictoryPanel.Create();
                            mineVictoryPanel.onClickBackground = blackBackground;
                            mineVictoryPanel.Show();
                            break;
                        }
                    case 7: {
                            RaceVictoryPanel pkVictoryPanel = RaceVictoryPanel.Create();
                            pkVictoryPanel.onClickBackground = blackBackground;
                            pkVictoryPanel.Show();
                            break;
                        }
                    case 8: {
                            // A Fame win also asks the server to reload fame data before showing
                            // its panel.
                            Server.Send(NetProtocol.Server.loadFamous());
                            FameVitoryPanel famousVictoryPanel = FameVitoryPanel.Create();
                            famousVictoryPanel.onClickBackground = blackBackground;
                            famousVictoryPanel.Show();
                            break;
                        }
                }
            }
        }
	}

    private void blackBackground()
    {
        // Every result panel's background click ends up here, in the post-result dialog step.
        playDialogAfterResult();
    }

    void playDialogAfterResult()
    {
        int _fieldId = Battle.Instance.FieldId;
        int _result = Battle.Instance.result;
        bool isPVE = Battle.Instance.IsPVE;

        if (_result == 0) //投降
        {
            ExitBattleScene();
        }
        else if (_result == -1)//失败
        {
            // PVE losses and wins play an after-dialog that ends in CheckToExitBattleScene. Other
            // modes exit at once. A loss or win also creates a block cover after starting either
            // path.
            if (isPVE)
            {
                //失败弹剧情
                StageDialog.Play(_fieldId, isTargetLevel, StageDialog.DialogType.AFTER_LOSE, CheckToExitBattleScene);
            }
            else
            {
                ExitBattleScene();
            }
            BlockCover.Create(1);
        }
        else//胜利剧情
        {
            if (isPVE)
            {
                //胜利弹剧情 喜庆背景
                StageDialog.Play(_fieldId, isTargetLevel, StageDialog.DialogType.AFTER_WIN, CheckToExitBattleScene);
            }
            else
            {
                ExitBattleScene();
            }
            BlockCover.Create(1);
        }
    }

    private void CheckToExitBattleScene()
    {
        int _newStage = PlayerData.Stage;
        int _result = Battle.Instance.result;
        //如果玩家打了救助战，并且输了，就再请求一次
        if (_result < 0 && _newStage < 1)
        {
            // A loss while PlayerData.Stage is below 1 resends a LOW_HELP solo request for stage+1
            // with the first leader card instead of leaving. This needs LeaderCardMgr to list at
            // least one card.
            Server.Send(NetProtocol.Server.solo((int)Solo.Grade.LOW_HELP, _newStage + 1, LeaderCardMgr.Instance.GetList()[0].Id));
        }
        else
        {
            ExitBattleScene();
        }
    }

    private void ExitBattleScene()
    {
        //根据场景对应的ModeId获取scenename
        switch (Battle.Instance.ModeId)
        {
            case 0: //PVE
                UIWindowManager.LoadScene("PVE");
                break;
            case 1: //PVP
                UIWindowManager.LoadScene("PVP");
                break;
            case 2: //Climb
                // Climb returns to Home, not to a scene of its own.
                UIWindowManager.LoadScene("Home");
                break;
            case 4: //League
                UIWindowManager.LoadScene("League");
                break;
            case 3: //Contest
                UIWindowManager.LoadScene("Contest");
                break;
            case 5: //Endless
                UIWindowManager.LoadScene("Drill");
                break;
            case 6: //Mine
                UIWindowManager.LoadScene("Mine");
                break;
            case 7: //Race
                UIWindowManager.LoadScene("Race");
                break;
		    case 8: //Fame
		        UIWindowManager.LoadScene("Fame");
			    break;
            default:
                break;
        }

        // Main music and the card table reset run for any ModeId, including ones with no matching
        // scene.
        UnityEngine.Object.FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Main, true, false);
        GameConfig.Prop.propCard.Reset();
    }

	//出牌按钮根据主槽是否有牌翻转
	private void ButtonBeginRotate()
	{
		TweenRotation tween = btnBegin.GetComponent<TweenRotation>();
		// Forward means the main slot is filled and reverse means it is empty. OnClickButtonBegin
		// ignores clicks while this tween runs.
		if (ownSlotPanel.HasShortcut(2))
		{
			tween.PlayForward();
		}
		else
		{
			tween.PlayReverse();
		}
	}

	public void ButtonBeginRotateDone()
	{
		// Runs the bootcamp steps again once the button's rotation has finished.
		BootcampStepMgr.Instance.ExecuteAll();
	}

	//技能喊话，使用主槽卡牌的立绘
	public void SkillShout(bool isActive, int msgId)
	{
		// isActive picks the side. The portrait comes from that side's slot-2 card.
		BattleCardSlotPanel slotPanel = ownSlotPanel;
		BattleSkillShout skillShout = ownSkillShout;
		if (!isActive)
		{
			slotPanel = oppSlotPanel;
			skillShout = oppSkillShout;
		}

		UIShortcutCardBattle leader = slotPanel.GetShortcutBySlot(2);
		GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(leader.CardId);
		string artPath = cardData.ArtPath;
		Rect uvRect = defaultUVRect;
		bool flip = false;
		if (cardData.UVRect != null)
		{
			// The card's own UV rectangle and flip flag replace the defaults when configured.
			uvRect = new Rect(cardData.UVRect.Left, cardData.UVRect.Top, cardData.UVRect.Width, cardData.UVRect.Height);
			flip = cardData.UVRect.Flip > 0;
		}

		GameConfig.TextData textData = GameConfig.Prop.propText.Get(msgId);
		if (textData != null)
		{
			skillShout.UpdateView(artPath, uvRect, flip, textData.Msg);
			// The line's text is shown whenever the text id exists, and a voice plays only if the
			// text has one, chosen by the card's Sex argument.
			if (!string.IsNullOrEmpty(textData.Voice))
			{
				Battle.Instance.battleField.voiceMgr.PlaySkillShout(cardData.Args.Sex, textData.Voice);
			}
		}
	}
}
