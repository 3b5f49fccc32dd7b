/*
 * Static handlers for incoming protocol messages: each public method is named after one message,
 * usually takes the player id first, and receives its payload as integers, strings or JSON text. A
 * typical handler logs the payload, writes it into PlayerData or a singleton manager, then looks
 * up whichever UI components are alive with FindObjectOfType and refreshes them. It also finishes
 * any UI flow the player started, when that component's clicked flag is set. Many handlers call
 * Loading.End so the spinner shown while a request was pending is dismissed. valueInt and valueStr
 * route generic value updates by name to the matching val* handler. Managers must be initialised
 * in onLogin before the IsLoaded guards in other handlers can pass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GalaxyNet;
using GalaxyNet.Utils;
using GalaxyUtility;
using LitJson;
using GameConfig;

namespace NetProtocol
{
	public static class Client
	{
		static NotifyBox.NotifyBoxFunc nm = null;

		/// <summary>
		/// Diagnostic handler that only writes its three arguments to the log; it touches no game
		/// state.
		/// </summary>
		public static void Hello(int a, int b, string str)
		{
			GLog.Log(string.Format("Hello {0} {1} {2}", a, b, str));
		}

		/// <summary>
		/// Hands the echo reply to the Server singleton, which decides what an echo round trip
		/// means.
		/// </summary>
		public static void Echo()
		{
			global::Server.Instance.OnEcho();
		}

		/// <summary>
		/// Accepts a report message and deliberately does nothing with it, so the message is
		/// consumed without effect.
		/// </summary>
		public static void report(int pid, string str)
		{
		}

		/// <summary>
		/// The parameter text is a JSON array of mixed values; it is turned into an object[] and
		/// passed with the message id, so the message box can fill its template from those values
		/// in order.
		/// </summary>
		public static void addMsg(int pid, int msgId, string jsonParams)
		{
			object[] dataParam = JsonMapper.ToObject<object[]>(jsonParams);
			MessageBox.Create(msgId, dataParam);
		}

		/// <summary>
		/// The result is routed to a CreateCharacterContainer only if one is in the scene;
		/// otherwise the code, name and photo are dropped.
		/// </summary>
		public static void createCharacter(int pid, int code, string name, int photo)
		{
			CreateCharacterContainer ctn = UnityEngine.Object.FindObjectOfType<CreateCharacterContainer>();
			if (ctn != null) {
				ctn.OnResult(code, name, photo);
			}
		}

		/// <summary>
		/// The server time is applied first so that serverTimeOffset, logged next, already reflects
		/// the new sync. The hourly recover timer is started last so it works from the corrected
		/// clock.
		/// </summary>
		public static void getTime(int pid, int time)
		{
			GApplication.SyncTimeFromServer(time);
			GLog.Log(string.Format("<color=yellow>SyncServerTime {0} offset({1})</color>", time, GApplication.serverTimeOffset));

			PlayerData.AddHourRecoverTimer();
		}

		/// <summary>
		/// Shows a broadcast banner; the type value picks the banner style inside
		/// BroadcastContainer.
		/// </summary>
		public static void notify(int pid, int type, string msg)
		{
			BroadcastContainer.Create(type, msg);
		}

		/// <summary>
		/// Full achievement list. The manager is loaded before any view is refreshed, so each badge
		/// and panel below reads the new data.
		/// </summary>
		public static void loadAche(int pid, string jsonAchievementList)
		{
			GLog.Log(string.Format("<color=orange>loadAche:{0}</color>", jsonAchievementList));

			AchievementNum[] achievementList = JsonMapper.ToObject<AchievementNum[]>(jsonAchievementList);
			AchievementMgr.Instance.LoadAll(achievementList);

			// The main screen recomputes its achievement, recruit, activity and limited activity
			// badges. If the player had clicked the achievement button while the list was loading,
			// the panel opens now.
			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				mainCtn.UpdateNewAchievement();
                mainCtn.UpdateNewRecruit();
                mainCtn.UpdateNewActivity();
				mainCtn.UpdateLimitActivity();
				if (mainCtn.BtnAchievementClicked) {
					mainCtn.OpenAchievementPanel();
				}
			}

			// The card book's reward bag depends on achievement progress, so it is rebuilt from
			// the freshly loaded list.
			CardBookPanel cardBook = UnityEngine.Object.FindObjectOfType<CardBookPanel>();
			if (cardBook != null) {
				cardBook.UpdateRewardBag();
			}

			AchievementListContainer achievementListCtn = UnityEngine.Object.FindObjectOfType<AchievementListContainer>();
			if (achievementListCtn != null) {
				achievementListCtn.UpdateView();
			}
		}

		/// <summary>
		/// Single achievement update: aid picks the achievement, num is its progress and flag is
		/// passed through to the manager unchanged.
		/// </summary>
		public static void updAche(int pid, int aid, int num, int flag)
		{
			GLog.Log(string.Format("updAche:{0} {1} {2}", aid, num, flag));

			AchievementMgr mgr = AchievementMgr.Instance;
			mgr.UpdateAchievementById(aid, num, flag);

			// The card book asks for its reward bag again only when its QueryRewardExtendBag flag
			// is set, i.e. while it is waiting for this update.
			CardBookPanel cardBook = UnityEngine.Object.FindObjectOfType<CardBookPanel>();
			if (cardBook != null && cardBook.QueryRewardExtendBag) {
				cardBook.GetRewardBag();
			}

			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
                mainCtn.UpdateNewAchievement();
                mainCtn.UpdateNewRecruit();
                mainCtn.UpdateNewActivity();
			}

            // When the gift pack activity screen is open, the reward for this achievement is shown
            // and the coin and ingot counters are marked dirty, because the reward may have
            // changed both currencies.
            GiftPack1ActivityContainer packageCtn = UnityEngine.Object.FindObjectOfType<GiftPack1ActivityContainer> ();
            if (packageCtn != null) {
                packageCtn.GetReward (aid);

                OwnCoin own = UnityEngine.Object.FindObjectOfType<OwnCoin>();
                own.SetDirty();
                OwnIngot ownIngot = UnityEngine.Object.FindObjectOfType<OwnIngot>();
                ownIngot.SetDirty();
            }

			// The limited gift and recharge screens also depend on achievement state and redraw if
			// present.
			LimitGiftContainer limitGiftCtn = UnityEngine.Object.FindObjectOfType<LimitGiftContainer>();
			if(limitGiftCtn != null)
			{
				limitGiftCtn.UpdateGift();
			}

			RechargeMain rechargeCtn = UnityEngine.Object.FindObjectOfType<RechargeMain>();
			if (rechargeCtn != null) {
				rechargeCtn.UpdateView();
			}
		}

        /// <summary>
        /// Limited sale card info: cid is the card, and num, flag and cost are passed straight to
        /// the sale screen. The loading spinner ends first because this reply completes a request.
        /// </summary>
        public static void limitSellInfo(int pid, int cid, int num, int flag, int cost)
        {
            GLog.Log (string.Format ("limitSellInfo: {0} {1} {2}", cid, num, flag));

			GameConfig.Loading.End ();

            LimitSellActivityContainer buyCtn = UnityEngine.Object.FindObjectOfType<LimitSellActivityContainer> ();
            if (buyCtn != null) {
                buyCtn.UpdateCard (cid, num, flag, cost);
            }
        }

        /// <summary>
        /// Only result 0 is handled: a hint is shown and the card slot is cleared by writing zeros
        /// for num, flag and cost. Any other result is silently ignored.
        /// </summary>
        public static void buyLimitSell(int pid, int cid, int result)
        {
            if (result == 0) {
                HintContainer.Create (GameConfig.Prop.GetText (22006));
                LimitSellActivityContainer buyCtn = UnityEngine.Object.FindObjectOfType<LimitSellActivityContainer> ();
                if (buyCtn != null) {
                    buyCtn.UpdateCard (cid, 0, 0, 0);
                }
            }
        }

		/// <summary>
		/// Single and batched event messages both go through the same AddEvent call; GApplication
		/// is given the raw string in both cases.
		/// </summary>
		public static void syncEvent(int pid, string eventString)
		{
			GApplication.AddEvent(eventString);
		}

		public static void syncEvents(int pid, string eventsString)
		{
			GApplication.AddEvent(eventsString);
		}

		/// <summary>
		/// Reloads the whole extended bag from JSON, then finishes any navigation the player
		/// started while waiting.
		/// </summary>
		public static void getItem(int pid, string jsonItems)
		{
			ExtendBagMgr mgr = ExtendBagMgr.Instance;
			mgr.LoadAll(jsonItems);
			
			// If the main screen's bag button is pending, the Bag scene opens with a fade;
			// otherwise only the new item badge updates. The later panels do the same check for
			// their own bag buttons and switch scenes directly.
			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				if (mainCtn.BtnBagClicked) {
					mainCtn.LoadLevelFadeoutLoading("Bag");
				} else {
					mainCtn.UpdateNewCountExtendBag();
				}
			}

			CardBookPanel cardBook = UnityEngine.Object.FindObjectOfType<CardBookPanel>();
			if (cardBook != null && cardBook.BtnBagClicked) {
				cardBook.LoadLevelFadeoutLoading("Bag");
			} 

			ShopResultContainer shopResult = UnityEngine.Object.FindObjectOfType<ShopResultContainer>();
			if (shopResult != null && shopResult.BtnBagClicked) {
				UIWindowManager.LoadScene("Bag");
			} 

			PVEStageReward pveStageReward = UnityEngine.Object.FindObjectOfType<PVEStageReward>();
			if (pveStageReward != null && pveStageReward.BtnBagClicked) {
				UIWindowManager.LoadScene("Bag");
			} 

			TreasureBoxPanel treasureBox = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
			if (treasureBox != null && treasureBox.BtnBagClicked) {
				UIWindowManager.LoadScene("Bag");
			}

			DrillFastContainer drillFast = UnityEngine.Object.FindObjectOfType<DrillFastContainer>();
			if (drillFast != null && drillFast.BtnBagClick) {
				UIWindowManager.LoadScene("Bag");
			}

			SingleRechargeContainer singleRecharge = UnityEngine.Object.FindObjectOfType<SingleRechargeContainer>();
			if (singleRecharge != null && singleRecharge.BtnBagClick) {
				UIWindowManager.LoadScene("Bag");
			}

			// When the Bag scene is already showing, it redraws from the reloaded manager data.
			BagMain bagCtn = UnityEngine.Object.FindObjectOfType<BagMain>();
			if (bagCtn != null) {
				bagCtn.UpdateView();
			}
		}

		/// <summary>
		/// Sets one item count to an absolute value. If the bag manager has not been loaded yet the
		/// update is dropped, since there is no baseline to compare against.
		/// </summary>
		public static void itemNum(int pid, int id, int num)
		{
			GLog.Log(string.Format("itemNum : id={0} num={1}", id, num));

			ExtendBagMgr mgr = ExtendBagMgr.Instance;
			if (!mgr.IsLoaded) {
				return;
			}

			// The difference is taken before ChangeItemNum overwrites the stored count. For
			// example, stored 3 and new num 5 give delta 2; stored 5 and new num 5 give 0.
			int delta = num - mgr.GetItemNumById(id);

			mgr.ChangeItemNum(id, num);

			// Only a gain is shown as a treasure box reward, and only while the box is playing its
			// opening. Decreases and unchanged counts just refresh the bag.
			if (delta > 0) {
				TreasureBoxPanel treasureBox = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
				if (treasureBox != null && treasureBox.IsOpening) {
					treasureBox.ShowItemReward(id, delta);
				}
			}

			BagMain ctn = UnityEngine.Object.FindObjectOfType<BagMain>();
			if (ctn != null) {
				ctn.UpdateView();
			}
		}

		/// <summary>
		/// Cards gained by opening packs. The bag screen is updated before the manager check, so
		/// the opening animation or one-click result still shows when the card manager is not
		/// loaded.
		/// </summary>
		public static void addCard(int pid, string jsonOpenedCardList)
		{
			GLog.Log(string.Format("addCard : {0}", jsonOpenedCardList));

			GameConfig.Loading.End();

			OpenedCard[] ncards = JsonMapper.ToObject<OpenedCard[]>(jsonOpenedCardList);

			BagMain bag = UnityEngine.Object.FindObjectOfType<BagMain>();
			if (bag != null) {
				// IsOneClickOpenBag picks between the batch result view and the normal per-bag
				// card reveal.
				if (bag.IsOneClickOpenBag) {
					bag.OpenOneClickResult(ncards);
                } else {
					bag.UpdateOpenCardBag(ncards);
				}
			}

			// When OpenedCardMgr has not been loaded, counting the cards is skipped. A later full
			// load will include them anyway.
			OpenedCardMgr mgr = OpenedCardMgr.Instance;
			if (!mgr.IsLoaded) {
				return;
			}

            // Each entry adds Num copies of card Cid to the collection. Entries with the same Cid
            // accumulate through repeated AddCardById calls.
            int i, n = ncards.Length;
			for (i=0; i<n; ++i) {
				OpenedCard opc = ncards[i];
				mgr.AddCardById(opc.Cid, opc.Num);
			}

			CardCollectContainer ctn = UnityEngine.Object.FindObjectOfType<CardCollectContainer>();
			if (ctn != null) {
				ctn.UpdateView();
			}

			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				mainCtn.UpdateNewCountOpenedCard();
			}

            // The treasure result panel and the equipment panel both receive only the first card
            // of the list. The reward type 4 passed to the treasure panel is the one used for
            // cards.
            ProfitterTreasureResult treasureResultPanel = UnityEngine.Object.FindObjectOfType<ProfitterTreasureResult>();
            if (treasureResultPanel != null) {
                treasureResultPanel.GetReward(4, ncards[0].Cid);
            }

			// Owning new cards can complete collection achievements, so special achievements are
			// rechecked after the counts change.
			AchievementMgr.Instance.UpdateSpecialAchievement();

            MakeEquipPanel makePanel = UnityEngine.Object.FindObjectOfType<MakeEquipPanel>();
            if (makePanel != null) {
                makePanel.GetCard(ncards[0].Cid);
            }

            // Soul counters are marked dirty on every instance in the scene, not just the first
            // one found.
            OwnSoul[] souls = UnityEngine.Object.FindObjectsOfType<OwnSoul> ();
            foreach (OwnSoul soul in souls) {
                soul.SetDirty ();
            }

            // Lets the limited sale activity apply its reward state through a static call, so this
            // runs even when that screen is closed.
            LimitSellActivityContainer.MyGetReward ();
		}

		/// <summary>
		/// Same card counting as addCard, but for cards gained by using an item. It does not touch
		/// the bag screen and returns before parsing if the card manager is not loaded.
		/// </summary>
		public static void addCardByUseItem(int pid, string jsonOpenedCardList)
		{
			GLog.Log(string.Format("addCardByUseItem : {0}", jsonOpenedCardList));

			OpenedCardMgr mgr = OpenedCardMgr.Instance;
			if (!mgr.IsLoaded) {
				return;
			}

			OpenedCard[] ncards = JsonMapper.ToObject<OpenedCard[]>(jsonOpenedCardList);
			int i, n = ncards.Length;
			for (i=0; i<n; ++i) {
				OpenedCard opc = ncards[i];
				mgr.AddCardById(opc.Cid, opc.Num);
			}
			
			CardCollectContainer ctn = UnityEngine.Object.FindObjectOfType<CardCollectContainer>();
			if (ctn != null) {
				ctn.UpdateView();
			}

			AchievementMgr.Instance.UpdateSpecialAchievement();
		}
		
		/// <summary>
		/// Matchmaking sign-in reply. Only code 0 with modes 1, 2 or 3 starts a match, on the PVP,
		/// friend challenge or contest screen; the other codes and modes end the spinner and do
		/// nothing else.
		/// </summary>
		public static void signIn(int pid, int code, int mode)
		{
			GLog.Log(string.Format("<color=orange>signIn code={0} mode={1}</color>", code, mode));

			GameConfig.Loading.End();

			switch (code) {
			case 0: // succ
				switch (mode) {
				case 1:
					PVPMain pvp = UnityEngine.Object.FindObjectOfType<PVPMain>();
					if (pvp != null) {
						pvp.StartMatch();
					}
					break;
				case 3:
					ContestMain contest = UnityEngine.Object.FindObjectOfType<ContestMain>();
					if (contest != null) {
						contest.StartMatch();
					}
					break;
				case 2:
					FriendChallengeContainer friCha = UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>();
					if (friCha  != null) {
						friCha.StartMatch();
					}
					break;
				case 4:
					break;
				case 5:
					break;
				}
				break;
			case 1: // playerData invalid
				break;
			case 2: // have no card set or leader
				break;
			case 3: // no free pve match
				break;
			}
		}

		/// <summary>
		/// The server confirmed leaving the queue, so the waiting screen closes if it is showing.
		/// </summary>
		public static void signOut(int pid, int code)
		{
			GLog.Log(string.Format("<color=orange>signOut code={0}</color>", code));

			MatchWaitContainer ctn = UnityEngine.Object.FindObjectOfType<MatchWaitContainer>();
			if (ctn != null) {
				ctn.QuitMatch();
			}
		}

		/// <summary>
		/// A real battle takes priority over a replay: an active battle log is terminated before
		/// the battle is entered.
		/// </summary>
		public static void enterBattle(int pid, int oppId, int mode, int field)
		{
			GLog.Log(string.Format("<color=yellow>enterBattle {0} {1} {2} {3}</color>", pid, oppId, mode, field));

			if (BattleLog.Instance.Active) {
				BattleLog.Instance.Terminate();
			}

			Battle.Instance.OnEnterBattle(oppId, mode, field);
		}

		/// <summary>
		/// Replay entry. If the player is in a live battle the replay is abandoned instead of
		/// entered, so a live fight is never interrupted by a replay.
		/// </summary>
		public static void enterBattleLog(int pid, int oppId, int mode, int field)
		{
			GLog.Log(string.Format("<color=yellow>enterBattleLog {0} {1} {2} {3}</color>", pid, oppId, mode, field));

			if (PlayerData.IsInBattle) {
				BattleLog.Instance.Terminate();
				return;
			}

			Battle.Instance.OnEnterBattle(oppId, mode, field);
		}

		/// <summary>
		/// Opponent details arrive as JSON; they are parsed into PlayerInfo and handed to the
		/// battle as enemy information. playerInfo below does the same for the own side.
		/// </summary>
		public static void enemyInfo(int pid, string jsonInfo)
		{
			GLog.Log(string.Format("<color=yellow>enemyInfo {0}</color>", jsonInfo));
			
			PlayerInfo info = JsonMapper.ToObject<PlayerInfo>(jsonInfo);
			Battle.Instance.OnEnemyInfo(info);
		}
		
		public static void playerInfo(int pid, string jsonInfo)
		{
			GLog.Log(string.Format("<color=yellow>playerInfo {0}</color>", jsonInfo));
			
			PlayerInfo info = JsonMapper.ToObject<PlayerInfo>(jsonInfo);
			Battle.Instance.OnPlayerInfo(info);
		}

		/// <summary>
		/// The server reports counts from the sender's point of view. When pid is not the local
		/// player's battle pid, the two counts are swapped, so OnFightStart always receives (own,
		/// opponent).
		/// </summary>
		public static void FightStart(int pid, int ownCardCount, int oppCardCount)
		{
			GLog.Log(string.Format("FightStart : {0} {1}", ownCardCount, oppCardCount));

			if (Battle.Instance.ownInfo.Pid == pid) {
				Battle.Instance.OnFightStart(ownCardCount, oppCardCount);
			} else {
				Battle.Instance.OnFightStart(oppCardCount, ownCardCount);
			}
		}

		/// <summary>
		/// The battle message handlers from here on forward their arguments to the Battle singleton
		/// almost unchanged, usually dropping pid when the battle does not need to know the owner.
		/// </summary>
		public static void getCard(int pid, int cid)
		{
			Battle.Instance.OnGetCard(pid, cid);
		}

		public static void roundStart(int pid, int round, int ownRemain, int oppRemain)
		{
			Battle.Instance.OnRoundStart(round, ownRemain, oppRemain);
		}

		public static void waitPut(int pid, int startTm)
		{
			Battle.Instance.OnWaitPut(startTm);
		}

		public static void waitPutOther(int pid)
		{
			Battle.Instance.OnWaitPutOther();
		}

		public static void waitSwap(int pid)
		{
			Battle.Instance.OnWaitSwap();
		}

		public static void attack(int pid, int step, int aid, int bid)
		{
			Battle.Instance.OnAttack(step, aid, bid);
		}

		/// <summary>
		/// Skill or effect firing forwards all nine values in their original order, including pid,
		/// so the battle can tell whose card fired.
		/// </summary>
		public static void fire(int pid, int bid, int step, int effect, int earg1, int earg2, int slot, int skill, int round)
		{
			Battle.Instance.OnFire(pid, bid, step, effect, earg1, earg2, slot, skill, round);
		}

		/// <summary>
		/// Discard prompt: condition, operator, type, value, force flag and the condition text are
		/// all kept for the battle to build its selection rule.
		/// </summary>
		public static void waitDrop(int pid, int cond, int op, int type, int value, int force, string strCond)
		{
			Battle.Instance.OnWaitDrop(pid, cond, op, type, value, force, strCond);
		}

		public static void setHp(int pid, int hp)
		{
			Battle.Instance.OnSetHp(pid, hp);
		}

		/// <summary>
		/// Zone moves are named source-to-target (desk, hand, off, remain). Each maps to one Battle
		/// callback, for example desk to off becomes OnDelCard by slot and hand to desk becomes
		/// OnPutCard with slot and card.
		/// </summary>
		public static void deskToOff(int pid, int slot)
		{
			Battle.Instance.OnDelCard(pid, slot);
		}

		public static void handToOff(int pid, int cid)
		{
			Battle.Instance.OnDropCard(pid, cid);
		}

		public static void offToHand(int pid, int cid)
		{
			Battle.Instance.OnRecoverCard(pid, cid);
		}

		public static void remainToHand(int pid, int cid)
		{
			Battle.Instance.OnFetchCard(pid, cid);
		}

		public static void handToDesk(int pid, int slot, int cid)
		{
			Battle.Instance.OnPutCard(pid, slot, cid);
		}

		public static void offToDesk(int pid, int slot, int cid)
		{
			Battle.Instance.OnRevivalCard(pid, slot, cid);
		}

		/// <summary>
		/// Extra defense messages share one Battle call and differ only in the last argument: 1 for
		/// setExtraDef and 2 for setExtraDefTurn.
		/// </summary>
		public static void setExtraDef(int pid, int value)
		{
			Battle.Instance.OnSetExtraDefense(pid, value, 1);
		}

		public static void setExtraDefTurn(int pid, int value)
		{
			Battle.Instance.OnSetExtraDefense(pid, value, 2);
		}

		public static void setExtraAtk(int pid, int value)
		{
			Battle.Instance.OnSetExtraAttack(pid, value);
		}

		/// <summary>
		/// Battle end: both players' ids and statuses plus the star result are forwarded; the
		/// leading pid is not used.
		/// </summary>
		public static void accomplete(int pid, int aPid, int aStatus, int bPid, int bStatus, int star)
		{
			Battle.Instance.OnAccomplete(aPid, aStatus, bPid, bStatus, star);
		}

        /// <summary>
        /// A separate message carries the reason for the battle ending, which the battle stores
        /// alongside the result.
        /// </summary>
        public static void accompleteReason(int pid, int reason, string reasonArg)
        {
            Battle.Instance.GetAccompleteReasonData(reason, reasonArg);
        }

		public static void waitRound(int pid)
		{
			Battle.Instance.OnWaitRound();
		}

		/// <summary>
		/// In-battle chat: dpid is the speaking player and msgId picks the phrase.
		/// </summary>
		public static void talk(int pid, int dpid, int msgId)
		{
			Battle.Instance.Talk(dpid, msgId);
		}

		public static void sfx(int pid, int id)
		{
			// battle sound effect
		}

		/// <summary>
		/// The quit message is handled as the player giving up; msgId is not used.
		/// </summary>
		public static void quitBattle(int pid, int msgId)
		{
			Battle.Instance.PlayerGiveUp();
		}

		// show card
		
		public static void showCardHand(int pid, int cardId)
		{
			// The second argument to OnShowCard selects the source zone: 0 for hand, 1 for the
			// remaining deck, 2 for the off pile and 3 for cards shown on their way to the deck.
			Battle.Instance.OnShowCard(pid, 0, cardId);
		}
		
		public static void showCardRemain(int pid, int cardId)
		{
			Battle.Instance.OnShowCard(pid, 1, cardId);
		}
		
		public static void showCardOff(int pid, int cardId)
		{
			Battle.Instance.OnShowCard(pid, 2, cardId);
		}

		// units flying to top or bottom of the desk

		public static void offToRemainTop(int pid, int cardId)
		{
			Battle.Instance.OnShowCard(pid, 3, cardId);
		}
		
		public static void offToRemainBot(int pid, int cardId)
		{
			Battle.Instance.OnShowCard(pid, 3, cardId);
		}
		
		/// <summary>
		/// Hand to deck uses the reverse card animation, while desk to deck in the two handlers
		/// below uses the return animation by slot.
		/// </summary>
		public static void handToRemain(int pid, int cardId)
		{
			Battle.Instance.OnReverseCard(pid, cardId);
		}
		
		public static void deskToRemainTop(int pid, int slot)
		{
			Battle.Instance.OnReturnCard(pid, slot);
		}
		
		public static void deskToRemainBot(int pid, int slot)
		{
			Battle.Instance.OnReturnCard(pid, slot);
		}

		// battle log

		public static void ackFightStatus(int pid, string json)
		{
			// Battle log status snapshot, passed on as raw JSON for Battle to parse.
			GLog.Log("ackFightStatus " + json);

			Battle.Instance.OnAckFightStatus(json);
		}

		/************************
		 */
		public static void loadElite(int pid, string json)
		{
			// Replaces the whole elite stage list with the parsed array.
			GLog.Log(string.Format("loadElite: {0}", json));

			EliteData[] elites = JsonMapper.ToObject<EliteData[]>(json);
			PlayerData.loadElite(elites);
		}

		public static void updateElite(int pid, string json)
		{
			GLog.Log(string.Format("updateElite: {0}", json));

			// Single elite stage update keyed by Stage: an unknown stage is added as a whole, a
			// known one has only Star, Num and Reset copied into the existing object, so other
			// references to that object see the change.
			EliteData elite = JsonMapper.ToObject<EliteData>(json);

			EliteData data = PlayerData.getElite(elite.Stage);
			if (data == null) 
			{
				PlayerData.addElite(elite);
			}
			else
			{
				data.Star = elite.Star;
				data.Num = elite.Num;
				data.Reset = elite.Reset;
			}

			PVEMain pveMain = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pveMain != null)
			{
				// The PVE screen refreshes only the quick info for the updated stage.
				pveMain.UpdateEliteQucikInfo(elite.Stage);
			}
		}

		public static void refreshElite(int pid)
		{
			GLog.Log("refreshElite");

			// Resets elite data, then refreshes the PVE quick info with stage 0; the same 0 is
			// passed by the elite point handlers below.
			PlayerData.refreshElite();

			PVEMain pveMain = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pveMain != null)
			{
				pveMain.UpdateEliteQucikInfo(0);
			}
		}

		public static void eliteQuickFinish(int pid, int stage, int num)
		{
			GLog.Log(string.Format("eliteQuickFinish stage({0}) num({1})", stage, num));

			// Hands the quick finish result to the reward popup singleton, which shows it for the
			// given stage and count.
			EliteQuickFinishReward.Instance.Init(stage, num);
		}

		/************************
		 */
		public static void loadFights(int pid, string jsonData)
		{
			// Fight list messages are only logged; the data is not stored.
			GLog.Log(string.Format("loadFights: {0}", jsonData));
		}

		/// <summary>
		/// Replay chunk. A negative step signals a failed load and shows a hint instead of adding
		/// data.
		/// </summary>
		public static void loadLog(int step, int toPid, byte[] data)
		{
			if (step < 0) {
				HintContainer.Create(Localization.Get("Label_482"));
				return;
			}

			// The raw bytes are wrapped in a Packet over the whole array, starting at offset 0, so
			// its Type can be logged and the battle log can replay it at the given step.
			Packet packet = new Packet();
			packet.Set(data.Length, data, 0);

			GLog.Log(string.Format("loadLog: step({0}) toPid({1}) packet({2})", step, toPid, Utility.translatePacketType(packet.Type)));

			BattleLog.Instance.AddLog(step, packet);
		}

		/// <summary>
		/// Code 0 means the review was accepted: it is added to the replay as the player's own and
		/// the barrage setup panel is hidden if it exists.
		/// </summary>
		public static void addReview(int pid, int code, string saying)
		{
			GLog.Log(string.Format("addReview: {0}", code));

			if (code == 0) 
			{
				BattleLog.Instance.ownReview(saying);

				if(BarrageSetupPanel.GetInstance != null)
				{
					BarrageSetupPanel.GetInstance.Hide();
				}
			}
		}

		public static void loadReview(int pid, string jsonData)
		{
			GLog.Log(string.Format("loadReview: {0}", jsonData));

			BattleLog.Instance.AddReview(jsonData);
		}

		/************************
		 */
		public static void getAllOpenedCards(int pid, int finish, string jsonOpenedCardList)
		{
			OpenedCardMgr mgr = OpenedCardMgr.Instance;
			mgr.LoadAll(jsonOpenedCardList, finish);

			// With a nonzero finish, the spinner ends and the main screen either opens CardSet for
			// a pending click or updates its new card badge.
			if (finish > 0) {
				GameConfig.Loading.End();
			
				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					if (mainCtn.BtnCardSetClicked) {
						mainCtn.LoadLevelFadeoutLoading("CardSet");
                    } else {
						mainCtn.UpdateNewCountOpenedCard();
                    }

					CardCollectContainer cardCollect = UnityEngine.Object.FindObjectOfType<CardCollectContainer>();
					if (cardCollect != null) {
						cardCollect.UpdateView();
                    }

					CharacterInfoPanel charInfoPanel = UnityEngine.Object.FindObjectOfType<CharacterInfoPanel>();
					if (charInfoPanel != null && charInfoPanel.BtnCardCollectClicked) {
						charInfoPanel.OpenCardCollect();
					}

                    // When an activity screen is open, its scale animation is stopped before any
                    // scene switch. Each activity variant found then sets UIButtonReturn.special
                    // and loads CardSet.
                    ActivityContainer actContainer = UnityEngine.Object.FindObjectOfType<ActivityContainer>();
                    if (actContainer != null)
                    {
                    	ScaleAnim scale = actContainer.transform.GetComponentInChildren<ScaleAnim>();
                    	if(scale != null)
                    		scale.enabled = false;
						scale = null;
                    
                        FirstRechargeActivityContainer firstRecharge = UnityEngine.Object.FindObjectOfType<FirstRechargeActivityContainer>();
                        if (firstRecharge != null) 
                        {
                            // The first recharge activity object is destroyed before the scene
                            // load rather than hidden.
                            NGUITools.Destroy(firstRecharge.gameObject);
                            UIButtonReturn.special = true;
                            UIWindowManager.LoadScene("CardSet");
                        }

						GeneralActivityContainer generalCtn = UnityEngine.Object.FindObjectOfType<GeneralActivityContainer>();
                        if (generalCtn != null)
                        {
	                    	scale = generalCtn.transform.GetComponentInChildren<ScaleAnim>();
	                    	if(scale != null)
	                    		scale.enabled = false;
							scale = null;
							UIButtonReturn.special = true;
                            UIWindowManager.LoadScene("CardSet");
                        }

						SingleRechargeContainer singleRecharge = UnityEngine.Object.FindObjectOfType<SingleRechargeContainer>();
						if(singleRecharge != null)
						{
							scale = singleRecharge.transform.GetComponentInChildren<ScaleAnim>();
							if(scale != null)
								scale.enabled = false;
							scale = null;
							UIButtonReturn.special = true;
							UIWindowManager.LoadScene("CardSet");
						}
                    }
				} else {
					// Without a main screen, the first panel with a pending card set click handles
					// the navigation and the handler returns, so at most one of these five panels
					// acts.
					PVEStageReward pveStageReward = UnityEngine.Object.FindObjectOfType<PVEStageReward>();
					if (pveStageReward != null && pveStageReward.BtnCardSetClicked) {
						UIWindowManager.LoadScene("CardSet");
						return;
					}

					CardStage cardStage = UnityEngine.Object.FindObjectOfType<CardStage>();
					if (cardStage != null && cardStage.BtnCardSetClicked) {
						cardStage.StartEnterCardSet();
						return;
					}

					ShopResultContainer shopResult = UnityEngine.Object.FindObjectOfType<ShopResultContainer>();
					if (shopResult != null && shopResult.BtnCardSetClicked) {
						shopResult.EnterCardSet();
						return;
					}

					BlackCardGoodsContainer blackCardGoods = UnityEngine.Object.FindObjectOfType<BlackCardGoodsContainer>();
					if (blackCardGoods != null && blackCardGoods.BtnCardSetClicked) {
						blackCardGoods.EnterCardSet();
						return;
					}

					BagOneClickContainer oneClickCtn = UnityEngine.Object.FindObjectOfType<BagOneClickContainer>();
					if (oneClickCtn != null && oneClickCtn.BtnOperaClicked) {
						CardOneClickSelectContainer.Open();
						return;
					}

					// The card book, PVE and PVP screens are updated only when none of the panels
					// above handled the click.
					CardBookPanel cardBook = UnityEngine.Object.FindObjectOfType<CardBookPanel>();
					if (cardBook != null) {
						cardBook.ResetData();
						cardBook.UpdateNewCount();
					}

					PVEMain pveMain = UnityEngine.Object.FindObjectOfType<PVEMain>();
					if (pveMain != null && pveMain.IsEnterCardSetClicked) {
						pveMain.EnterCardSet();
					}

					PVPMain pvpMain = UnityEngine.Object.FindObjectOfType<PVPMain>();
					if (pvpMain != null && pvpMain.IsEnterCardSetClicked) {
						pvpMain.EnterCardSet();
					}
				}
			}
		}

		/// <summary>
		/// Reloads every card set, then lets each open setup screen refresh its choices. A screen
		/// with a pending select click opens the card set picker, and one with a pending enter
		/// click goes to the CardSet scene.
		/// </summary>
		public static void getAllCardSetList(int pid, string jsonCardSetList)
		{
			CardSetMgr mgr = CardSetMgr.Instance;
			mgr.LoadAll(jsonCardSetList);

			UIShortcutContainerCardSet cardSetList = UnityEngine.Object.FindObjectOfType<UIShortcutContainerCardSet>();
			if (cardSetList != null) {
				cardSetList.UpdateAllShortcut();
			}

			FriendChallengeContainer friendCha = UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>();
			if (friendCha != null) {
				if (friendCha.IsSelectedCardSetClicked) {
					friendCha.OpenCardSetSelectContainer(); 
				} else {
					friendCha.UpdateView();
				}
			}

			// InitSelection runs before the clicked check on each screen, so the picker opens with
			// up-to-date choices.
			ContestMain contest = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if (contest != null) {
				contest.InitSelection();
				if (contest.IsSelectedCardSetClicked) {
					contest.OpenCardSetSelectContainer();
				}
			}

			PVPMain pvp = UnityEngine.Object.FindObjectOfType<PVPMain>();
			if (pvp != null) {
				pvp.InitSelection();
				if (pvp.IsSelectedCardSetClicked) {
					pvp.OpenCardSetSelectContainer();
				}
			}

			PVEMain pve = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pve != null) {
				pve.InitSelection();
				if (pve.IsSelectedCardSetClicked) {
					pve.OpenCardSetSelectContainer();
				}
			}

			PrePareMatchPanel prepareMatch = UnityEngine.Object.FindObjectOfType<PrePareMatchPanel>();
			if (prepareMatch != null) {
				prepareMatch.InitSelection();
				if (prepareMatch.BtnCardSetClicked) {
					prepareMatch.OpenCardSetSelectContainer();
				}

				if (prepareMatch.IsEnterCardSetClicked) {
					prepareMatch.EnterCardSet();
				}
			}

			DrillMain drillCtn = UnityEngine.Object.FindObjectOfType<DrillMain>();
			if (drillCtn != null) {
				drillCtn.InitSelection();
				if (drillCtn.BtnCardSetClicked) {
					drillCtn.OpenCardSetSelectContainer();
				}
				if (drillCtn.IsEnterCardSetClicked) {
					drillCtn.EnterCardSet ();
				}
				// The drill screen's card set button is re-enabled unconditionally, after any
				// earlier click disabled it while the list loaded.
				drillCtn.EnableBtnCardSet (true);
			}

			// The treasure, race and fame screens share one pattern: a pending enter click saves
			// the screen state with MemoryData and loads CardSet; otherwise the selection is
			// rebuilt and the picker opens if its button was clicked, re-enabling that button.
			ExtractTreasurePanel extractTreasure = ExtractTreasurePanel.GetInstance;
			if (extractTreasure != null) {
				if (extractTreasure.BtnEnterCardSetClicked) {
					extractTreasure.MemoryData();
					UIWindowManager.LoadScene("CardSet");
				} else {
					extractTreasure.InitSelection ();
					if (extractTreasure.BtnCardSetClicked) {
						extractTreasure.OpenCardSetSelectContainer ();
						extractTreasure.EnableBtnCardSet (true);
					}
				}
			}

			TreasureShowPanel treasureShow = TreasureShowPanel.GetInstance;
			if (treasureShow != null) {
				if (treasureShow.BtnEnterCardSetClicked) {
					treasureShow.MemoryData();
					UIWindowManager.LoadScene("CardSet");
				} else {
					treasureShow.InitSelection ();
					if (treasureShow.BtnCardSetClicked) {
						treasureShow.OpenCardSetSelectContainer ();
						treasureShow.EnableBtnCardSet (true);
					}
				}
			}

			RaceSetupPanel myRace = RaceSetupPanel.GetInstance;
			if (myRace != null) {
				if(myRace.BtnEnterCardSetClicked)
				{
					myRace.MemoryData();
					UIWindowManager.LoadScene("CardSet");
				}
				else{
					myRace.InitSelection();
					if (myRace.BtnCardSetClicked) {
						myRace.OpenCardSetSelectContainer();
						myRace.EnableBtnCardSet(true);
					}
				}
			}

			// The two fame panels are only handled while their GameObject is active, since
			// FindObjectOfType can return them when they are not showing.
			FameRequestPanel fameRequest = UnityEngine.Object.FindObjectOfType<FameRequestPanel> ();
			if(fameRequest != null && fameRequest.gameObject.activeSelf)
			{
				if(fameRequest.BtnEnterCardSetClicked)
				{
					fameRequest.MemoryData();
					UIWindowManager.LoadScene("CardSet");
				}
				else{
					fameRequest.InitSelection();
					if(fameRequest.BtnCardSetClicked)
					{
						fameRequest.OpenCardSetSelectContainer();
						fameRequest.EnableBtnCardSet(true);
					}
				}
			}

			FameAcceptSelectPanel fameAcceptSelect = UnityEngine.Object.FindObjectOfType<FameAcceptSelectPanel>();
			if(fameAcceptSelect != null && fameAcceptSelect.gameObject.activeSelf)
			{
				if(fameAcceptSelect.BtnEnterCardSetClicked)
				{
					fameAcceptSelect.MemoryData();
					UIWindowManager.LoadScene("CardSet");
				}
				else{
					fameAcceptSelect.InitSelection();
					if(fameAcceptSelect.BtnCardSetClicked)
					{
						fameAcceptSelect.OpenCardSetSelectContainer();
						fameAcceptSelect.EnableBtnCardSet(true);
					}
				}
			}
			
			// The spinner is ended last, after every screen has reacted to the new list.
			GameConfig.Loading.End();
		}

		/// <summary>
		/// Here code 0 reports a failed save. Both a failure and an unknown sn return before
		/// Loading.End, so the spinner is only ended on success.
		/// </summary>
		public static void saveCardSetData(int pid, int code, int sn)
		{
			if (code == 0) {
				GLog.Log("saveCardSetData fail");
				return;
			}

			CardSet cardSet = CardSetMgr.Instance.GetItemBySn(sn);
			if (cardSet == null) {
				return;
			}

			GLog.Log(string.Format("saveCardSetData {0} success", sn));

			GameConfig.Loading.End();

			// The success hint with the card set's name appears only when the detail panel started
			// the save. The static saving flag is cleared so a later save from elsewhere shows
			// nothing.
			if (CardSetDetailPanel.saving) {
				HintContainer.Create(GameConfig.Prop.GetText(10220, cardSet.Name));
				CardSetDetailPanel.saving = false;
			}
		}

		/// <summary>
		/// Registers a new empty card set under the server's sn, then moves the card set panel into
		/// its create state and starts the create form with the same sn.
		/// </summary>
		public static void createNewCardSet(int pid, int sn)
		{
			CardSetMgr mgr = CardSetMgr.Instance;
			mgr.CreateNew(sn);

			CardSetPanel panel = UnityEngine.Object.FindObjectOfType<CardSetPanel>();
			if (panel != null) {
				panel.EnterState(CardSetPanel.CARD_SET_STATE.CREATE_CARD_SET);
				panel.CreatePanel.InitData(sn);
			}
		}

		/// <summary>
		/// Composing adds exactly one copy of the card, then redraws any shortcut showing that card
		/// in the collection or in a set, plays the compose animation and refreshes the collection.
		/// </summary>
		public static void compose(int pid, int cid)
		{
			OpenedCardMgr mgr = OpenedCardMgr.Instance;
			mgr.AddCardById(cid, 1);

			UIShortcutOpenedCard sc = UIShortcutOpenedCard.GetItemById(cid);
			if (sc != null) {
				sc.UpdateView();
			}

			UIShortcutSetCard sc2 = UIShortcutSetCard.GetItemById(cid);
			if (sc2 != null) {
				sc2.UpdateView();
			}

			CardRecastContainer recast = UnityEngine.Object.FindObjectOfType<CardRecastContainer>();
			if (recast != null) {
				recast.PlayCompose();
			}

			CardCollectContainer cardcollction = UnityEngine.Object.FindObjectOfType<CardCollectContainer>();
			if(cardcollction != null)
			{
				cardcollction.UpdateView();
			}
		}

		/// <summary>
		/// RemoveCardById reports success through its return value and, separately through reset,
		/// whether card sets were affected. The two are handled independently below.
		/// </summary>
		public static void decompose(int pid, int cid)
		{
			bool reset = false;
			if (OpenedCardMgr.Instance.RemoveCardById(cid, out reset)) {
				UIShortcutSetCard sc = UIShortcutSetCard.GetItemById(cid);
				if (sc != null) {
					sc.UpdateView();
				}
					
				UIShortcutOpenedCard sc2 = UIShortcutOpenedCard.GetItemById(cid);
				if (sc2 != null) {
					sc2.UpdateView();
				}
				
				CardRecastContainer recast = UnityEngine.Object.FindObjectOfType<CardRecastContainer>();
				if (recast != null) {
					recast.PlayDecompose();
				}

                // Decomposing yields souls, so every soul counter is marked dirty.
                OwnSoul[] souls = UnityEngine.Object.FindObjectsOfType<OwnSoul> ();
                foreach (OwnSoul soul in souls) {
                    soul.SetDirty ();
                }

				CardCollectContainer cardcollction = UnityEngine.Object.FindObjectOfType<CardCollectContainer>();
				if(cardcollction != null)
				{
					cardcollction.UpdateView();
				}
			}

			// When the removal changed card sets, every set shortcut is rebuilt, even if the
			// removal itself returned false.
			if (reset) {
				UIShortcutContainerCardSet list = UnityEngine.Object.FindObjectOfType<UIShortcutContainerCardSet>();
				if (list != null) {
					list.UpdateAllShortcut();
				}
			}
		}
		
		/// <summary>
		/// Batch decompose only plays the selection container's tween; card and soul counts are
		/// expected to arrive through other messages.
		/// </summary>
		public static void decomposeAll(int pid)
		{
			CardOneClickSelectContainer ctn = UnityEngine.Object.FindObjectOfType<CardOneClickSelectContainer>();
			if (ctn != null) {
				ctn.PlayTween();
			}
		}

		/// <summary>
		/// Loads the full mail list, then updates the list view and the new mail badges in both the
		/// system panel and the main screen.
		/// </summary>
		public static void loadMail(int pid, string jsonEmailList)
		{
			EmailMgr mgr = EmailMgr.Instance;
			mgr.LoadAll(jsonEmailList);

			EmailListContainer ctn = UnityEngine.Object.FindObjectOfType<EmailListContainer>();
			if (ctn != null) {
				ctn.UpdateView();
			}

			SystemPanel panel = UnityEngine.Object.FindObjectOfType<SystemPanel>();
			if (panel != null) {
				panel.UpdateNewEmail();
			}

			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				mainCtn.UpdateNewEmail();
			}
		}

		/// <summary>
		/// Code 0 marks the mail read at the current server time and redraws only that row plus the
		/// badges. The comments on the other codes name failures that change nothing.
		/// </summary>
		public static void readMail(int pid, int sn, int code)
		{
			Email email = EmailMgr.Instance.GetItemBySn(sn);
			if (email == null) {
				return;
			}

			switch (code) {
			case 0: // succ
				email.ReadTm = GApplication.ServerTime;

				EmailListContainer ctn = UnityEngine.Object.FindObjectOfType<EmailListContainer>();
				if (ctn != null) {
					ctn.UpdateViewBySn(sn);
				}

				SystemPanel panel = UnityEngine.Object.FindObjectOfType<SystemPanel>();
				if (panel != null) {
					panel.UpdateNewEmail();
				}

				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewEmail();
				}
				break;
			case 1: // email sn invalid
				break;
			case 2: // attachment re-fetch
				break;
			case 3: // deadline expired
				break;
			}
		}
		
		/// <summary>
		/// The spinner ends before the lookup, so it is dismissed even when sn is unknown or the
		/// fetch failed.
		/// </summary>
		public static void fetchMailReward(int pid, int sn, int code)
		{
			GameConfig.Loading.End();

			Email email = EmailMgr.Instance.GetItemBySn(sn);
			if (email == null) {
				return;
			}

			switch (code) {
			case 0: // succ
				email.FetchTm = GApplication.ServerTime;

				// The reward animation plays only if the open mail view shows this same sn and its
				// reward button was the one clicked.
				EmailContainer tcn = UnityEngine.Object.FindObjectOfType<EmailContainer>();
				if (tcn != null && tcn.Sn == sn && tcn.BtnRewardClicked) {
					tcn.GetReward();
				}

				SystemPanel panel = UnityEngine.Object.FindObjectOfType<SystemPanel>();
				if (panel != null) {
					panel.UpdateNewEmail();
				}

				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewEmail();
				}
				break;
			case 1: // email sn invalid
				break;
			case 2: // attachment re-fetch
				break;
			case 3: // deadline expired
				break;
			}
		}

		/// <summary>
		/// Deletion only acts on code 0 with a loaded manager. The list redraws only if the mail
		/// was actually removed, while the badges update in either case.
		/// </summary>
		public static void delMail(int pid, int sn, int code)
		{
			switch (code) {
			case 0: // succ
				EmailMgr mgr = EmailMgr.Instance;
				if (!mgr.IsLoaded) {
					break;
				}
				
				if (mgr.RemoveItemBySn(sn)) {
					EmailListContainer ctn = UnityEngine.Object.FindObjectOfType<EmailListContainer>();
					if (ctn != null) {
						ctn.UpdateView();
					}
				}
				
				SystemPanel panel = UnityEngine.Object.FindObjectOfType<SystemPanel>();
				if (panel != null) {
					panel.UpdateNewEmail();
				}

				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewEmail();
				}
				break;
			}
		}

		#region FamousClassis
		/// <summary>
		/// Loads the fame list, then updates the fame screen's button grid, challenge count and
		/// main view.
		/// </summary>
		public static void loadFamous(int pid, string jsonFamousList)
		{
			GLog.Log(string.Format("<color=yellow>loadFamous:{0}</color>", jsonFamousList));
			FameMgr.Instance.LoadFameList(jsonFamousList);

			FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
			if(fameCtn != null)
			{
				fameCtn.UpdateBtnGrid();
				fameCtn.UpdateChallangeNum();
				fameCtn.UpdateView();
			}
		}

		/// <summary>
		/// One fame entry with its queue and fights. The queue length is copied into anode.queueNum
		/// before the entry is updated in the manager, so list views show the current queue size.
		/// </summary>
		public static void loadFamousBySn(int pid, string jsonOneFamousMSG)
		{
			GameConfig.Loading.End();
			GLog.Log(string.Format("<color=yellow>loadFamousBySn:{0}</color>", jsonOneFamousMSG));
			FameMSG oneFameMsg = JsonMapper.ToObject<FameMSG>(jsonOneFamousMSG);
			if(oneFameMsg != null)
			{
				FameMgr.Instance.LoadOneFameMSG(oneFameMsg);

				FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
				if(fameCtn != null)
				{
					int queueNum = 0;
					if(oneFameMsg.queue != null)
					{
						queueNum = oneFameMsg.queue.Length;
					}
					oneFameMsg.anode.queueNum = queueNum;
					FameMgr.Instance.UpdateOneFame(oneFameMsg.anode);

					// The queue panel redraws only when it is active and shows this same fame
					// owner.
					FameQueuePanel queueCtn = UnityEngine.Object.FindObjectOfType<FameQueuePanel>();
					if(queueCtn != null && queueCtn.gameObject.activeSelf && oneFameMsg.anode.pid == queueCtn.FamePid)
					{
						queueCtn.UpdateView(oneFameMsg.anode.pid);
					}

					fameCtn.UpdateView();

					// An active accept panel closes if the local player no longer has an opponent
					// in any queue, and redraws otherwise.
					FameAcceptPanel acceptCtn = UnityEngine.Object.FindObjectOfType<FameAcceptPanel>();
					if(acceptCtn != null && acceptCtn.gameObject.activeSelf)
					{
						FameQueue myOpponent = FameMgr.Instance.FindOpponent(PlayerData.Pid);
						if(myOpponent == null)
						{
							fameCtn.ClosePanel(acceptCtn.gameObject);
						}
						else
						{
							acceptCtn.UpdateView();
						}
					}

					// FameMain.iBtnState records which button started the request: 1 for video, 2
					// for queue, 3 for accept battle. Each branch re-enables the clicked button
					// and clears its flag; the panel opens only when the state matches that
					// button.
					if(fameCtn.IsCurClickVideoBtnClicked && FameMain.iBtnState == 1)
					{
						fameCtn.EnableCurClickVideo(true);
						fameCtn.ClearBtnCurClickVideo();
						// The video panel opens only when the entry has at least one recorded
						// fight; otherwise a hint is shown.
						if(oneFameMsg.fights != null && oneFameMsg.fights.Length > 0)
						{
							fameCtn.OpenFameVideoPanel(oneFameMsg.anode.pid, true);
						}
						else
						{
							HintContainer.Create(Localization.Get("Label_469"));
						}
					}
					else if(fameCtn.IsCurClickVideoBtnClicked && FameMain.iBtnState != 1)
					{
						fameCtn.EnableCurClickVideo(true);
						fameCtn.ClearBtnCurClickVideo();
					}

					if(fameCtn.IsCurClickQueueBtnClicked && FameMain.iBtnState == 2)
					{
						fameCtn.EnableCurClickQueue(true);
						fameCtn.ClearBtnCurClickQueue();
						fameCtn.OpenFameQueuePanel(oneFameMsg.anode.pid, true);
					}
					else if(fameCtn.IsCurClickQueueBtnClicked && FameMain.iBtnState != 2)
					{
						fameCtn.EnableCurClickQueue(true);
						fameCtn.ClearBtnCurClickQueue();
					}

					if(fameCtn.IsBtnAcceptBattleClicked && FameMain.iBtnState == 3)
					{
						fameCtn.EnableBtnAcceptBattle(true);
						// iBtnState is reset to 0 after accept handling, whether or not the state
						// matched, so a stale state cannot trigger a later branch.
						FameMain.iBtnState = 0;
						FameQueue myOpponent = FameMgr.Instance.FindOpponent(PlayerData.Pid);
						if(myOpponent == null)
						{
							HintContainer.Create(Localization.Get("Label_476"));
						}
						else
						{
							fameCtn.OpenFameAcceptPanel(true);
						}
					}
					else if(fameCtn.IsBtnAcceptBattleClicked && FameMain.iBtnState != 3)
					{
						fameCtn.EnableBtnAcceptBattle(true);
						FameMain.iBtnState = 0;
					}
				}
			}
		}

		/// <summary>
		/// Code 0 closes the active request panel through FameMain and asks an active queue panel
		/// to refresh. Other codes only end the spinner.
		/// </summary>
		public static void famousSignIn(int pid, int code)
		{
			GameConfig.Loading.End();
			GLog.Log(string.Format("<color=yellow>famousSignIn:{0}</color>", code));

			if(code == 0)
			{
				FameRequestPanel reqCtn = UnityEngine.Object.FindObjectOfType<FameRequestPanel>();
				if(reqCtn != null && reqCtn.gameObject.activeSelf)
				{
					FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
					if(fameCtn != null)
					{
						fameCtn.ClosePanel(reqCtn.gameObject);
					}
				}

				FameQueuePanel queueCtn = UnityEngine.Object.FindObjectOfType<FameQueuePanel>();
				if(queueCtn != null && queueCtn.gameObject.activeSelf)
				{
					queueCtn.RequestUpdateFameQueue();
				}
			}
		}
		
		/// <summary>
		/// Cancelling a queue slot only asks an active queue panel to refresh; no local data is
		/// changed.
		/// </summary>
		public static void famousCancel(int pid, int code)
		{
			GameConfig.Loading.End();
			GLog.Log(string.Format("<color=yellow>famousCancel:{0}</color>", code));

			if(code == 0)
			{
				FameQueuePanel queueCtn = UnityEngine.Object.FindObjectOfType<FameQueuePanel>();
				if(queueCtn != null && queueCtn.gameObject.activeSelf)
				{
					queueCtn.RequestUpdateFameQueue();
				}
			}
		}
		
		/// <summary>
		/// aid took a place ahead of bid in the queue. The local player gets one hint when they are
		/// aid and a named hint when they are bid, the name read from aid's queue entry.
		/// </summary>
		public static void famousCutIn(int pid, int aid, int bid)
		{
			GameConfig.Loading.End();
			GLog.Log(string.Format("<color=yellow>famousCutIn:{0}, {1}</color>", aid, bid));

			if(PlayerData.Pid == aid)
			{
				HintContainer.Create(GameConfig.Prop.GetText(11601));
			}
			else if(PlayerData.Pid == bid)
			{
				FameQueue fame = FameMgr.Instance.GetOneFameQueueByPid(aid);
				if(fame != null)
				{
					HintContainer.Create(GameConfig.Prop.GetText(11602, fame.name));
				}
			}

			FameQueuePanel queueCtn = UnityEngine.Object.FindObjectOfType<FameQueuePanel>();
			if(queueCtn != null && queueCtn.gameObject.activeSelf)
			{
				queueCtn.RequestUpdateFameQueue();
			}
		}
		
		/// <summary>
		/// bid &gt; 0 names the rejected player in a hint and closes an active accept panel;
		/// otherwise a generic hint is shown. Either way the player's own fame entry is requested
		/// again.
		/// </summary>
		public static void famousReject(int pid, int bid)
		{
			GameConfig.Loading.End();
			GLog.Log(string.Format("<color=yellow>famousReject:{0}</color>", bid));

			if(bid > 0)
			{
				FameQueue fame = FameMgr.Instance.GetOneFameQueueByPid(bid);
				if(fame != null)
				{
					HintContainer.Create(string.Format(Localization.Get("Label_477"), fame.name));
				}

				FameAcceptPanel acceptCtn = UnityEngine.Object.FindObjectOfType<FameAcceptPanel>();
				if(acceptCtn != null && acceptCtn.gameObject.activeSelf)
				{
					FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
					if(fameCtn != null)
					{
						fameCtn.ClosePanel(acceptCtn.gameObject);
					}
				}
			}
			else
			{
				HintContainer.Create(Localization.Get("Label_466"));
			}
			
			global::Server.Send(Server.loadFamousBySn(PlayerData.Pid));
		}

		/// <summary>
		/// Sent to the player who was rejected. Only when the rejecting fame owner is known is a
		/// hint shown and that owner's entry requested again.
		/// </summary>
		public static void famousBeReject(int pid, int bid)
		{
			GLog.Log(string.Format("<color=yellow>famousBeReject:{0}</color>", bid));
			Fame fame = FameMgr.Instance.GetOneFameByPid(bid);
			if(fame != null)
			{
				HintContainer.Create(string.Format(Localization.Get("Label_478"), fame.name));
				global::Server.Send(Server.loadFamousBySn(fame.pid));
			}
		}
	
		public static void famousSetCard(int pid, int code)
		{

		}
		
		/// <summary>
		/// aid is the challenger and bid the accepting side. The challenger's active selection
		/// panel starts counting down, the accepting side sees a prepare box with the opponent's
		/// name, and anyone else gets a hint, has both fame panels closed and requests their own
		/// entry again.
		/// </summary>
		public static void famousAccept(int pid, int aid, int bid)
		{
			GLog.Log(string.Format("<color=yellow>famousAccept:{0} and {1}</color>", aid, bid));
			
			if(PlayerData.Pid == aid)
			{
				FameAcceptSelectPanel panel = UnityEngine.Object.FindObjectOfType<FameAcceptSelectPanel>();
				if(panel != null && panel.gameObject.activeSelf)
				{
					panel.BeginCount();
				}
			}
			else if(PlayerData.Pid == bid)
			{
				Fame opponent = FameMgr.Instance.GetOneFameByPid(aid);
				if(opponent != null)
				{
					FamePrepareBox box = FamePrepareBox.Instance;
					box.Init(opponent.name);
				}
			}
			else
			{
				HintContainer.Create(Localization.Get("Label_476"));
				FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
				if(fameCtn != null)
				{
					FameAcceptPanel acceptCtn = UnityEngine.Object.FindObjectOfType<FameAcceptPanel>();
					if(acceptCtn != null && acceptCtn.gameObject.activeSelf)
					{
						fameCtn.ClosePanel(acceptCtn.gameObject);
					}
					
					FameAcceptSelectPanel panel = UnityEngine.Object.FindObjectOfType<FameAcceptSelectPanel>();
					if(panel != null && panel.gameObject.activeSelf)
					{
						fameCtn.ClosePanel(panel.gameObject);
					}
				}
				
				global::Server.Send(Server.loadFamousBySn(PlayerData.Pid));
			}
		}
		#endregion
		#region FriendClalss
		/// <summary>
		/// Reloads the friend list, then redraws the friend list and race invite views if open.
		/// </summary>
		public static void loadFriend(int pid, string jsonFriendList)
		{
			GLog.Log(string.Format("load friend : {0}", jsonFriendList));
			
			FriendInfoMgr mgr = FriendInfoMgr.Instance;
			mgr.LoadAll(jsonFriendList);
			
			FriendListContainer ctn = UnityEngine.Object.FindObjectOfType<FriendListContainer>();
			if (ctn != null) {
				ctn.UpdateView();
			}

			RaceFriendInvitePanel raceFriendInvitePanel = UnityEngine.Object.FindObjectOfType<RaceFriendInvitePanel>();
			if (raceFriendInvitePanel != null) {
				raceFriendInvitePanel.UpdateView();
			}
		}
		
		/// <summary>
		/// AddRequest returns false for a request already known, so the hint, list row and badge
		/// appear only for a new one.
		/// </summary>
		public static void beInvited(int pid, string name, int dpid)
		{
			if (FriendInfoMgr.Instance.AddRequest(dpid, name)) {
				HintContainer.Create(GameConfig.Prop.GetText(14107, name));
				
				FriendListContainer ctn = UnityEngine.Object.FindObjectOfType<FriendListContainer>();
				if (ctn != null) {
					ctn.AddRequest(dpid);
				}
				
				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewFriend();
				}
			}

			// While a BattleField exists the request is also passed to the battle so it can be
			// shown there, even when it was a duplicate.
			BattleField battleField = UnityEngine.Object.FindObjectOfType<BattleField>();
			if (battleField != null) {
				Battle.Instance.AddFriendRequest(dpid);
			}
		}
		
		public static void inviteFriend(int pid, string name, int result)
		{
			switch (result) {
			case 0: // succ
				HintContainer.Create(GameConfig.Prop.GetText(14106, name));
				break;
			case 1: // the same
				HintContainer.Create(GameConfig.Prop.GetText(14105, name));
				break;
			case 2: // can't find name
				HintContainer.Create(GameConfig.Prop.GetText(14102));
				break;
			case 3: // re-invite
				HintContainer.Create(GameConfig.Prop.GetText(14103, name));
				break;
			case 4: // already friend
				HintContainer.Create(GameConfig.Prop.GetText(14104, name));
				break;
			case 5: // friend list is full
				HintContainer.Create(GameConfig.Prop.GetText(14110, name));
				break;
			case 6: // in street gang matching
				HintContainer.Create(GameConfig.Prop.GetText(14121));
				break;
			}
		}
		
		/// <summary>
		/// AddItem returns true when the new friend replaced a pending request. The request row is
		/// then removed before the friend row is added, so the same player never shows twice.
		/// </summary>
		public static void addFriend(int pid, string jsonFriendInfo)
		{
			GLog.Log(string.Format("add friend {0}", jsonFriendInfo));
			
			FriendInfo dinfo = JsonMapper.ToObject<FriendInfo>(jsonFriendInfo);
			
			int dpid = dinfo.Pid;
			bool reset = FriendInfoMgr.Instance.AddItem(dinfo);
			
			FriendListContainer ctn = UnityEngine.Object.FindObjectOfType<FriendListContainer>();
			if (ctn != null) {
				if (reset) {
					ctn.RemoveRequestByPid(dpid);
				}
				
				ctn.AddFriendInfo(dpid);
			}
			
			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				mainCtn.UpdateNewFriend();
			}
			
			HintContainer.Create(GameConfig.Prop.GetText(14108, dinfo.Name));
		}
		
		/// <summary>
		/// The list row is removed only if the manager actually had that friend.
		/// </summary>
		public static void delFriend(int pid, int dpid)
		{
			if (FriendInfoMgr.Instance.RemoveItemByPid(dpid)) {
				FriendListContainer ctn = UnityEngine.Object.FindObjectOfType<FriendListContainer>();
				if (ctn != null) {
					ctn.RemoveFriendInfoByPid(dpid);
				}
			}
		}
		
		/// <summary>
		/// Reply to a match request sent to a friend. An unknown dpid is logged as an error and
		/// ignored; otherwise the code picks the hint text.
		/// </summary>
		public static void ackQueryFriendMatch(int pid, int dpid, int code)
		{
			FriendInfo dinfo = FriendInfoMgr.Instance.GetItemByPid(dpid);
			if (dinfo == null) {
				GLog.Error(string.Format("dpid : {0} is not friend", dpid));
				return;
			}
			
			switch (code) {
			case 0: // agree
				HintContainer.Create(GameConfig.Prop.GetText(14129, dinfo.Name));
				break;
			case 1: // reject
				HintContainer.Create(GameConfig.Prop.GetText(14124, dinfo.Name));
				break;
			case 2: // leave
				HintContainer.Create(GameConfig.Prop.GetText(14126, dinfo.Name));
				break;
			case 3: // outline
				HintContainer.Create(GameConfig.Prop.GetText(14125, dinfo.Name));
				// Code 3 also marks the friend offline and tells the row's table to reposition,
				// since the row may move in the sorted list.
				dinfo.Online = 0;
				UIShortcutFriendListInfo sc = UIShortcutFriendListInfo.GetItemByPid(dpid);
				if (sc != null) {
					sc.UpdateView();
					sc.Container.Table.repositionNow = true;
				}
				break;
			case 4: // is runing
				HintContainer.Create(GameConfig.Prop.GetText(14127, dinfo.Name));
				break;
			}
		}
		
		/// <summary>
		/// A friend asks to fight. A confirm box sends ackFriendQuery with 0 on accept and 1 on
		/// decline, and decline also shows a hint.
		/// </summary>
		public static void friendQuery(int pid, int dpid)
		{
			FriendInfo friend = FriendInfoMgr.Instance.GetItemByPid(dpid);
			if (friend == null) {
				GLog.Error(string.Format("dpid : {0} is not friend", dpid));
				return;
			}

			HintContainer.Create(GameConfig.Prop.GetText(14135, friend.Name));

			ConfirmBox.Create(GameConfig.Prop.GetText(14128, friend.Name), () => {
				global::Server.Send(Server.ackFriendQuery(dpid, 0));
			}, () => {
				HintContainer.Create(GameConfig.Prop.GetText(14130, friend.Name));
				global::Server.Send(Server.ackFriendQuery(dpid, 1));
			});

			// Receiving the request proves the friend is online and not fighting, so both fields
			// are set and the row redraws before the player answers.
			friend.Fighting = 0;
			friend.Online = 1;

			UIShortcutFriendListInfo sc = UIShortcutFriendListInfo.GetItemByPid(dpid);
			if (sc != null) {
				sc.UpdateView();
				sc.Container.Table.repositionNow = true;
			}
		}
		
		/// <summary>
		/// Only a positive agree value shows a hint.
		/// </summary>
		public static void ackFriendQuery(int pid, int dpid, int agree)
		{
			FriendInfo dinfo = FriendInfoMgr.Instance.GetItemByPid(dpid);
			if (dinfo == null) {
				GLog.Error(string.Format("dpid : {0} is not friend", dpid));
				return;
			}
			
			if (agree > 0) {
				HintContainer.Create(GameConfig.Prop.GetText(14131, dinfo.Name));
				return;
			}
		}
		
		/// <summary>
		/// Both sides agreed, so the friend challenge container opens for that friend. Unknown
		/// friends are ignored.
		/// </summary>
		public static void friendMatch(int pid, int dpid)
		{
			FriendInfo dinfo = FriendInfoMgr.Instance.GetItemByPid(dpid);
			if (dinfo == null) {
				GLog.Error(string.Format("dpid : {0} is not friend", dpid));
				return;
			}
			
			FriendChallengeContainer ctn = FriendChallengeContainer.Instance;
			ctn.Init(dpid);
		}
		
		/// <summary>
		/// The challenge view closes only if it belongs to this friend. If a PVP match was just
		/// triggered, that trigger flag is consumed; otherwise an ongoing match wait is quit.
		/// </summary>
		public static void cancelFriendMatch(int pid, int dpid)
		{
			FriendInfo dinfo = FriendInfoMgr.Instance.GetItemByPid(dpid);
			if (dinfo != null) {
				HintContainer.Create(GameConfig.Prop.GetText(14133, dinfo.Name));
			}
			
			FriendChallengeContainer ctn = UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>();
			if (ctn != null && ctn.Pid == dpid) {
				ctn.ForceHide();
			}

			if (MainContainer.pvpMatchingTrigger) {
				MainContainer.pvpMatchingTrigger = false;
			} else if (MainContainer.pvpMatching) {
				MatchWaitContainer matchCtn = UnityEngine.Object.FindObjectOfType<MatchWaitContainer>();
				if (matchCtn != null) {
					matchCtn.QuitMatch();
				}
			}
		}

		/// <summary>
		/// Chat messages prefixed with "[ROOM_READY]" come from roomReady on the opponent's side.
		/// The 12 characters of the prefix are cut off and the rest is shown as the opponent's
		/// name.
		/// </summary>
		public static void say(int pid, int dpid, int tm, string str)
		{
			GLog.Log(string.Format("player pid={0} say:{1}", dpid, str));

            if (str.StartsWith("[ROOM_READY]")) {
                string name = str.Substring(12);
                HintContainer.Create(GameConfig.Prop.GetText(11728, name));
                return;
            }

			// A negative dpid marks the local player's own message echoed back. The node's author
			// becomes the local pid and the conversation key becomes the positive id, e.g. dpid
			// -42 stores a message from self in conversation 42.
			int node_pid = dpid;
			if (dpid < 0) {
				node_pid = PlayerData.Pid;
				dpid = -dpid;
			}

			ChatNode node = new ChatNode(node_pid, str, tm);
			ChatInfoMgr.Instance.AddNewMsgfByPid(dpid, node);

			// If the chat window is open on that conversation the message is appended there;
			// otherwise the friend row's unread count and the main badge update.
			ChatContainer chatCtn = UnityEngine.Object.FindObjectOfType<ChatContainer>();
			if (chatCtn != null && chatCtn.Pid == dpid) {
				chatCtn.AddNewMsg(node);
			} else {
				UIShortcutFriendListInfo sc = UIShortcutFriendListInfo.GetItemByPid(dpid);
				if (sc != null) {
					sc.UpdateNewMsgCount();
				}

				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewFriend();
				}
			}
		}
		
		/// <summary>
		/// Delivery result for a sent message, located by its send time tm. Unknown times are
		/// ignored.
		/// </summary>
		public static void sayAck(int pid, int tm, int code)
		{
			ChatInfo info = ChatInfoMgr.Instance.GetInfoByTm(true, tm);
			if (info == null) {
				return;
			}

			int node_pid = info.Pid;

			// Code 0 marks the matching node as sent. Code 1 marks the friend offline, repositions
			// their row and shows a hint, returning early if they are no longer a friend.
			switch (code) {
			case 0: // succ
				ChatNode node = info.GetNode(true, tm);
				node.Sended = true;
				break;
			case 1: // outline
				FriendInfo friend = FriendInfoMgr.Instance.GetItemByPid(node_pid);
				if (friend == null) {
					return;
				}

				friend.Online = 0;

				UIShortcutFriendListInfo sc = UIShortcutFriendListInfo.GetItemByPid(node_pid);
				if (sc != null) {
					sc.UpdateView();
					sc.Container.Table.repositionNow = true;
				}

				HintContainer.Create(GameConfig.Prop.GetText(14138));
				break;
			}

			// An open chat window on the same friend redraws the message sent at tm so its
			// delivery mark changes.
			ChatContainer chatCtn = UnityEngine.Object.FindObjectOfType<ChatContainer>();
			if (chatCtn != null && chatCtn.Pid == node_pid) {
				chatCtn.UpdateViewByTm(tm);
			}
		}
		#endregion

        public static void recruitConfirm(int pid, int bid, string name)
        {
            RecruitMain rim = UnityEngine.Object.FindObjectOfType<RecruitMain>();
            if (rim != null) {
                rim.OnRecruitConfirm(bid, name);
            }
        }

		/// <summary>
		/// A nonzero code is stored as the recruiter; zero shows a failure hint instead.
		/// </summary>
		public static void recruit(int pid, int recruit)
		{
			GLog.Log(string.Format("<color=red>Recruit code: {0}</color>", recruit));

			if (recruit != 0) {
				PlayerData.Recruiter = recruit;
			} else {
				HintContainer.Create(GameConfig.Prop.GetText(14206));
			}
		}

		/// <summary>
		/// Reloads all leader cards, then finishes whatever flow was waiting for them.
		/// </summary>
		public static void getXcards(int pid, string jsonLeaderCardList)
		{
			LeaderCardMgr mgr = LeaderCardMgr.Instance;
			mgr.LoadAll(jsonLeaderCardList);
			
			GameConfig.Loading.End();
			
			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				if (mainCtn.BtnLeaderCardClicked) {
					UIWindowManager.LoadScene("LeaderCard");
				} else {
					mainCtn.UpdateNewLeaderCard();
				}
			}
			
			FriendChallengeContainer friendCha = UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>();
			if (friendCha != null) {
				if (friendCha.IsSelectedCardSetClicked) {
					friendCha.OpenCardSetSelectContainer(); 
				} else {
					friendCha.UpdateView();
				}
			}
			
			ContestMain contest = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if (contest != null) {
				contest.InitSelection();
			}
			
			// enterFirstBattle is set by queryStatus when the first battle needs leader cards that
			// were not loaded yet. It is cleared before the battle starts so it runs only once.
			if (PlayerData.enterFirstBattle) {
				PlayerData.enterFirstBattle = false;
				PlayerData.EnterFirstBattle();
			} 
			
			PVEMain pve = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pve != null && pve.IsEnterLeaderCardClicked) {
				pve.EnterLeaderCard();
			}
			
			PVPMain pvp = UnityEngine.Object.FindObjectOfType<PVPMain>();
			if (pvp != null && pvp.IsEnterLeaderCardClicked) {
				pvp.EnterLeaderCard();
			}
			
			PrePareMatchPanel prepareMatch = UnityEngine.Object.FindObjectOfType<PrePareMatchPanel>();
			if (prepareMatch != null) {
				prepareMatch.InitSelection();
				if (prepareMatch.BtnLeaderCardClicked) {
					prepareMatch.OpenLeaderCardSelectContainer();
				}
				
				if (prepareMatch.IsEnterLeaderCardClicked) {
					prepareMatch.EnterLeaderCard();
				}
			}
			
			DrillMain drillCtn = UnityEngine.Object.FindObjectOfType<DrillMain>();
			if (drillCtn != null) {
				drillCtn.InitSelection();
				if (drillCtn.BtnLeaderCardClicked) {
					drillCtn.OpenLeaderCardSelectContainer();
				}
				if (drillCtn.IsEnterLeaderCardClicked) {
					drillCtn.EnterLeaderCard ();
				}
				drillCtn.EnableBtnLeaderCard (true);
                // The fast drill view is checked only when the drill screen exists.
                DrillFastContainer drillFastCtn = UnityEngine.Object.FindObjectOfType<DrillFastContainer> ();
                if (drillFastCtn != null && drillFastCtn.BtnLeaderCardClicked) {
                    drillFastCtn.EnterLeaderCard ();
                }
            }
			
			// The treasure screens save their state and open the LeaderCard scene on a pending
			// enter click. When the mine state already has a leader card, that card is preselected
			// on the new scene.
			ExtractTreasurePanel extractTreasure = ExtractTreasurePanel.GetInstance;
			if (extractTreasure != null) {
				if (extractTreasure.BtnEnterLeaderClicked) {
					extractTreasure.MemoryData();
					UIWindowManager.LoadScene("LeaderCard");
					if (MineContainer.mineStateData.leaderCardId != 0) {
						LeaderCardMain.specialSelectCardId = MineContainer.mineStateData.leaderCardId;
					}
				} else {
					extractTreasure.InitSelection ();
					if (extractTreasure.BtnLeaderCardClicked) {
						extractTreasure.OpenLeaderCardSelectContainer ();
						extractTreasure.EnableBtnLeaderCard (true);
					}
				}
			}
			
			TreasureShowPanel treasureShow = TreasureShowPanel.GetInstance;
			if (treasureShow != null) {
				if (treasureShow.BtnEnterLeaderClicked) {
					treasureShow.MemoryData();
					UIWindowManager.LoadScene("LeaderCard");
					if (MineContainer.mineStateData.leaderCardId != 0) {
						LeaderCardMain.specialSelectCardId = MineContainer.mineStateData.leaderCardId;
					}
				} else {
					treasureShow.InitSelection ();
					if (treasureShow.BtnLeaderCardClicked) {
						treasureShow.OpenLeaderCardSelectContainer();
						treasureShow.EnableBtnLeaderCard (true);
					}
				}
			}
			
			GrabTreasurePanel grabTreasure = GrabTreasurePanel.GetInstance;
			if (grabTreasure != null) {
				if (grabTreasure.BtnEnterLeaderClicked) {
					grabTreasure.MemoryData();
					UIWindowManager.LoadScene("LeaderCard");
					if (MineContainer.mineStateData.leaderCardId != 0) {
						LeaderCardMain.specialSelectCardId = MineContainer.mineStateData.leaderCardId;
					}
				} else {
					grabTreasure.InitSelection ();
					if (grabTreasure.BtnLeaderCardClicked) {
						grabTreasure.OpenLeaderCardSelectContainer ();
						grabTreasure.EnableBtnLeaderCard (true);
					}
				}
			}
			
			// The race and fame panels follow the same save-or-reselect pattern, without the mine
			// preselection.
			RaceSetupPanel myRace = RaceSetupPanel.GetInstance;
			if (myRace != null) {
				if(myRace.BtnEnterLeaderClicked)
				{
					myRace.MemoryData();
					UIWindowManager.LoadScene("LeaderCard");
				}
				else{
					myRace.InitSelection();
					if (myRace.BtnLeaderCardClicked) {
						myRace.OpenLeaderCardSelectContainer();
						myRace.EnableBtnLeaderCard(true);
					}
				}
			}
			
			FameRequestPanel fameRequest = UnityEngine.Object.FindObjectOfType<FameRequestPanel> ();
			if(fameRequest != null && fameRequest.gameObject.activeSelf)
			{
				if(fameRequest.BtnEnterLeaderClicked)
				{
					fameRequest.MemoryData();
					UIWindowManager.LoadScene("LeaderCard");
				}
				else{
					fameRequest.InitSelection();
					if(fameRequest.BtnLeaderCardClicked)
					{
						fameRequest.OpenLeaderCardSelectContainer();
						fameRequest.EnableBtnLeaderCard(true);
					}
				}
			}
			
			FameAcceptSelectPanel fameAcceptSelect = UnityEngine.Object.FindObjectOfType<FameAcceptSelectPanel>();
			if(fameAcceptSelect != null && fameAcceptSelect.gameObject.activeSelf)
			{
				if(fameAcceptSelect.BtnEnterLeaderClicked)
				{
					fameAcceptSelect.MemoryData();
					UIWindowManager.LoadScene("LeaderCard");
				}
				else{
					fameAcceptSelect.InitSelection();
					if(fameAcceptSelect.BtnLeaderCardClicked)
					{
						fameAcceptSelect.OpenLeaderCardSelectContainer();
						fameAcceptSelect.EnableBtnLeaderCard(true);
					}
				}
			}
		}
		
		/// <summary>
		/// A card definition arrives in config form. It is converted to JSON, parsed and added to
		/// the card config table so later lookups by that card succeed.
		/// </summary>
		public static void addXcard(int pid, string jsonCardDataProp)
		{
			string json = GalaxyUtility.StrUtility.ResetConfigToJson(jsonCardDataProp);
			GLog.Log(string.Format("addXCard : {0}", json));
			GameConfig.CardData cardData = JsonMapper.ToObject<GameConfig.CardData>(json);
			
			GameConfig.PropCard mgr = GameConfig.Prop.propCard;
			mgr.AddData(cardData);
		}
		
		/// <summary>
		/// n is the leader card count before this message. For a player who already had cards, each
		/// new card shows a hint with the creation cost read from LeaderCardCreateCost[n]; for
		/// example, with two cards already owned, n is 2.
		/// </summary>
		public static void getXcard(int pid, string jsonLeaderCard)
		{
			GLog.Log(string.Format("getXcard : {0}", jsonLeaderCard));
			
			LeaderCardMgr mgr = LeaderCardMgr.Instance;
			GameConfig.Loading.End();
			
			// n is not updated inside the loop, so every card in one message uses the same cost
			// index.
			int n = mgr.Data.Count;
			int sn = 0;
			LeaderCard[] cards = JsonMapper.ToObject<LeaderCard[]>(jsonLeaderCard);
			foreach (LeaderCard card in cards) {
				if (n > 0) {
					int cost = GameConfig.DefineValue.LeaderCardCreateCost[n];
					HintContainer.Create(GameConfig.Prop.GetText(10305, cost, card.Name));
				}
				
				// sn ends up as the id of the last card in the message; that card is the one shown
				// on the leader card screen.
				sn = card.Id;
				mgr.UpdateOne(card);
			}
			
			LeaderCardMain main = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			if (main != null) {
				LeaderCardToggleTable tran =  UnityEngine.Object.FindObjectOfType<LeaderCardToggleTable>();
				tran.ResetData();
				main.UpdateView(sn);
			}
			
			ContestMain contest = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if (contest != null) {
				contest.InitSelection();
				if (contest.IsSelectedLeaderCardClicked) {
					contest.OpenLeaderCardSelectContainer();
				}
			}
			
			PVPMain pvp = UnityEngine.Object.FindObjectOfType<PVPMain>();
			if (pvp != null) {
				pvp.InitSelection();
				if (pvp.IsSelectedLeaderCardClicked) {
					pvp.OpenLeaderCardSelectContainer();
				}
			}
			
			PVEMain pve = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pve != null) {
				pve.InitSelection();
				if (pve.IsSelectedLeaderCardClicked) {
					pve.OpenLeaderCardSelectContainer();
				}
			}
		}
		
		/// <summary>
		/// The old card is read before UpdateOne replaces it. A hint appears when its talent list
		/// goes from more than one entry down to exactly one.
		/// </summary>
		public static void updXcard(int pid, string jsonLeaderCard)
		{
			GLog.Log(string.Format("updXcard : {0}", jsonLeaderCard));

			GameConfig.Loading.End();

			LeaderCardMgr mgr = LeaderCardMgr.Instance;
			
			LeaderCard[] cards = JsonMapper.ToObject<LeaderCard[]>(jsonLeaderCard);
			foreach (LeaderCard card in cards) {
				LeaderCard oldCard = mgr.GetCardById(card.Id);
				List<int> oldGenius = oldCard.GeniusData;
				List<int> newGenius = card.GeniusData;
				if (oldGenius.Count > 1 && newGenius.Count == 1)
					HintContainer.Create (GameConfig.Prop.GetText (10323, oldCard.Name));
				mgr.UpdateOne(card);
			}
			
			LeaderCardMain main = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			if (main != null) {
				// The leader card screen is only flagged to update, not redrawn here.
				main.updateNow = true;
			}
		}
		
		/// <summary>
		/// Sets the mode on the local card and shows a hint naming it through ArmyModeName[mode].
		/// Unknown card ids end silently after the spinner is dismissed.
		/// </summary>
		public static void updXcardMode(int pid, int leaderCardId, int mode)
		{
			GLog.Log(string.Format("updXcardMode : {0} {1}", leaderCardId, mode));
			
			GameConfig.Loading.End();
			
			LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardId);
			if (leaderCard == null) {
				return;
			}
			
			leaderCard.Mode = mode;
			
			HintContainer.Create(GameConfig.Prop.GetText(10331, GameConfig.Prop.stringTable.ArmyModeName[mode]));
			
			LeaderCardMain main = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			if (main != null) {
				main.UpdateMode();
			}
		}
		
		/// <summary>
		/// For each card, talent ids in the new list but not the old one are newly learned. Each
		/// gets a hint with its cost and name, and the last one found is animated after UpdateOne
		/// stores the card.
		/// </summary>
		public static void updXcardLearn(int pid, string jsonLeaderCard)
		{
			GLog.Log(string.Format("updXcardLearn : {0}", jsonLeaderCard));
			
			GameConfig.Loading.End();

			int learnId = 0;
			LeaderCardMgr mgr = LeaderCardMgr.Instance;			
			LeaderCard[] cards = JsonMapper.ToObject<LeaderCard[]>(jsonLeaderCard);
			
			LeaderCardMain main = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			foreach (LeaderCard card in cards) {
				// learnId is reset per card, so a card with no new talents never triggers the
				// animation.
				learnId = 0;
				//check learned genius
				LeaderCard oldCard = mgr.GetCardById(card.Id);
				List<int> oldGenius = oldCard.GeniusData;
				List<int> newGenius = card.GeniusData;
				foreach (int id in newGenius) {
					if (oldGenius.Contains(id) == false) {
						learnId = id;
						GameConfig.GeniusData data = GameConfig.Prop.propGenius.Get(id);
						HintContainer.Create(GameConfig.Prop.GetText(10316, data.Cost, data.Name));
					}
				}
				
				mgr.UpdateOne(card);
				
				if (main != null && learnId > 0) {
					main.LearnGenius(card.Id, learnId);
				}
			}
		}
		
		/// <summary>
		/// Icon and name changes update the local card object and redraw the leader card info. A
		/// rename also resets the toggle table so its labels show the new name.
		/// </summary>
		public static void updXcardIcon(int pid, int leaderCardId, int iconId)
		{
			GLog.Log(string.Format("updXcardIcon : {0} {1}", leaderCardId, iconId));
			
			GameConfig.Loading.End();
			
			LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardId);
			if (leaderCard == null) {
				return;
			}
			
			leaderCard.Icon = iconId;
			
			LeaderCardMain scripte = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			if (scripte != null) {
				scripte.UpdateInfo();
			}
		}
		
		public static void updXcardName(int pid, int leaderCardId, string name)
		{
			GLog.Log(string.Format("updXcardName : {0} {1}", leaderCardId, name));
			
			GameConfig.Loading.End();
			
			LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(leaderCardId);
			if (leaderCard == null) {
				return;
			}
			
			leaderCard.Name = name;
			
			LeaderCardMain scripte = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			if (scripte != null) {
				LeaderCardToggleTable tran =  UnityEngine.Object.FindObjectOfType<LeaderCardToggleTable>();
				tran.ResetData();
				
				scripte.UpdateInfo();
			}
		}
		
		public static void buySkillPoint(int pid, int num)
		{
			// The hint reports 20 ingots per skill point bought; for example, num 3 gives 60.
			int ingot = num * 20;
			
			HintContainer.Create(GameConfig.Prop.GetText(10307, ingot, num));
		}
		
		/// <summary>
		/// League rooms arrive in pages and an empty JSON array marks the end. The manager gets
		/// every page with the end flag, and UI work runs only on that final empty page.
		/// </summary>
		public static void roomLoadSelf(int pid, string jsonRoomList)
		{
			bool end = jsonRoomList.Equals("[]");
			
			LeagueRoomMgr mgr = LeagueRoomMgr.Instance;
			mgr.LoadSelf(jsonRoomList, end);
			
			if (end) {
				GameConfig.Loading.End();
				
				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewLeague();
				}
				
				LeagueMain ctn = UnityEngine.Object.FindObjectOfType<LeagueMain>();
				if (ctn != null && ctn.IsButtonOpenMineClicked) {
					ctn.OpenSelfPanel();
				}
			}
		}
		
		/// <summary>
		/// On the final page, a pending room click on the main screen enters the league and a
		/// pending refresh on the league screen redraws it.
		/// </summary>
		public static void roomLoadOpen(int pid, string jsonRoomList)
		{
			GLog.Log(string.Format("<color=orange>roomLoadOpen {0}</color>", jsonRoomList));
			
			bool end = jsonRoomList.Equals("[]");
			
			LeagueRoomMgr mgr = LeagueRoomMgr.Instance;
			mgr.LoadOpen(jsonRoomList, end);
			
			if (end) {
				GameConfig.Loading.End();
				
				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null && mainCtn.BtnRoomClicked) {
					mainCtn.EnterLeague();
				}
				
				LeagueMain ctn = UnityEngine.Object.FindObjectOfType<LeagueMain>();
				if (ctn != null && ctn.IsButtonFresh) {
					ctn.UpdateView();
				}
			}
		}
		
		/// <summary>
		/// A positive id means the room was created. The room is built from the sponsor form's
		/// data, and the form closes only if the manager accepted it. Otherwise the form just
		/// closes.
		/// </summary>
		public static void roomCreate(int pid, int id)
		{
			GameConfig.Loading.End();
			
			SponsorMatchPanel sponsorCtn = UnityEngine.Object.FindObjectOfType<SponsorMatchPanel>();
			
			LeagueRoomMgr mgr = LeagueRoomMgr.Instance;
			if (id > 0) {
				if (sponsorCtn != null) {
					LeagueRoom room = sponsorCtn.GetLeagueRoom(id);
					if (mgr.AddRoom(room)) {
						sponsorCtn.Hide();
					}
				}
				
				LeagueMain mainCtn = UnityEngine.Object.FindObjectOfType<LeagueMain>();
				if (mainCtn != null) {
					mainCtn.UpdateView();
				}
				
				LeagueOwnContainer rankCtn = UnityEngine.Object.FindObjectOfType<LeagueOwnContainer>();
				if (rankCtn != null) {
					rankCtn.UpdateView();
				}
			} else if (sponsorCtn != null) {
				sponsorCtn.Hide();
			}
		}
		
		/// <summary>
		/// The room being joined is taken from the league screen's SigninRoomSn, so nothing happens
		/// when that screen is gone.
		/// </summary>
		public static void roomSignIn(int pid, int code)
		{
			GameConfig.Loading.End();
			
			LeagueMain ctn = UnityEngine.Object.FindObjectOfType<LeagueMain>();
			if (ctn == null) {
				return;
			}
			
			LeagueRoomMgr mgr = LeagueRoomMgr.Instance;
			
			switch (code) {
			// On success the player is added to the room and its timer starts. A hint shows the
			// room's fee, and the league, rank and search views redraw.
			case 0: // success
				LeagueRoom room = mgr.GetRoomBySn(ctn.SigninRoomSn);
				room.Signin(PlayerData.Pid);
				room.OpenTimer();
				HintContainer.Create(GameConfig.Prop.GetText(11721, room.pay));
				ctn.UpdateView();
				
				LeagueOwnContainer rankCtn = UnityEngine.Object.FindObjectOfType<LeagueOwnContainer>();
				if (rankCtn != null) {
					rankCtn.UpdateView();
				}

				SearchResultBox box = UnityEngine.Object.FindObjectOfType<SearchResultBox>();
				if (box != null) {
					UIShortcutLeagueRoom sc = box.GetComponentInChildren<UIShortcutLeagueRoom>();
					if (sc != null) {
						sc.UpdateView();
					}
				}
				break;
			case 1: // type invalid
				break;
			case 2: // already sign in
				break;
			case 3: // signin limit expired
				break;
			case 4: // lv limited ?
				break;
			}
		}
		
		/// <summary>
		/// On code 0 the prepare panel starts the match and a chat line with the "[ROOM_READY]"
		/// prefix and the player's name is sent to the room opponent, which say turns into a hint.
		/// The panel hides for every code.
		/// </summary>
		public static void roomReady(int pid, int code)
		{
			GameConfig.Loading.End();
			
			PrePareMatchPanel panel = UnityEngine.Object.FindObjectOfType<PrePareMatchPanel> ();
			if (code == 0) {
				panel.StartMatch ();

                int oppid = LeagueRoomMgr.Instance.GetRoomByPid(pid).GetOpponent(pid);
                string s1 = string.Format("[ROOM_READY]{0}", PlayerData.Name);
                int ts = GApplication.ServerTime;
                global::Server.Send(Server.say(oppid, ts, s1));
            }

            panel.Hide();
		}
		
		/// <summary>
		/// Cancels the local player's sign-up and stops the room timer when the room is known, then
		/// shows a hint and redraws the league views. Only code 0 does anything.
		/// </summary>
		public static void roomCancel(int pid, int code, int roomSn)
		{
			LeagueRoomMgr mgr = LeagueRoomMgr.Instance;
			LeagueRoom room = mgr.GetRoomBySn(roomSn);
			
			switch (code) {
			case 0: { // success

				if (room != null) {
					room.CancelSignin(PlayerData.Pid);
					room.CloseTimer();
				}
				
				HintContainer.Create(GameConfig.Prop.GetText(11722));
				
				LeagueMain mainCtn = UnityEngine.Object.FindObjectOfType<LeagueMain>();
				if (mainCtn != null) {
					mainCtn.UpdateView();
				}
				
				LeagueOwnContainer rankCtn = UnityEngine.Object.FindObjectOfType<LeagueOwnContainer>();
				if (rankCtn != null) {
					rankCtn.UpdateView();
				}

				SearchResultBox box = UnityEngine.Object.FindObjectOfType<SearchResultBox>();
				if (box != null) {
					UIShortcutLeagueRoom sc = box.GetComponentInChildren<UIShortcutLeagueRoom>();
					if (sc != null) {
						sc.UpdateView();
					}
				}
				break; }
			}
		}
		
		/// <summary>
		/// turn is an int array: index 0 is the step, 1 and 2 are the two player ids and 4 is
		/// compared with the local pid. Index 3 is not read here.
		/// </summary>
		public static void roomMatch(int pid, int roomSn, string jsonTurn)
		{
			GLog.Log(string.Format("<color=orange>roomMatch {0} {1}</color>", roomSn, jsonTurn));
			
			int[] turn = JsonMapper.ToObject<int[]>(jsonTurn);
			
			int step = turn[0];
			int ownPid = turn[1];
			int oppPid = turn[2];
			int condStep = turn[4];
			int myPid = PlayerData.Pid;
			
			// nopPid is the local player's opponent in this turn, or 0 when the local player is
			// not one of the two.
			int nopPid = 0;
			if (ownPid == myPid) {
				nopPid = oppPid;
			} else if (oppPid == myPid) {
				nopPid = ownPid;
			}
			
			// The hint appears only at step 0, when the local player is in this turn and index 4
			// equals the local pid.
			if (nopPid > 0 && condStep == myPid && step == 0) {
				HintContainer.Create(GameConfig.Prop.GetText(11719));
			}
			
			LeagueRoom room = LeagueRoomMgr.Instance.GetRoomBySn(roomSn);
			if (room != null) {
				int idx = room.GetTurnIndex(ownPid);
				
				int[][] arr = room.turns;
				// room.turns grows to hold index idx, keeping existing rows. For example, with idx
				// 3 and two stored rows, a four-row array is made, rows 0 and 1 are copied over,
				// and row 3 receives the turn.
				if (arr == null || arr.GetLength(0) <= idx) {
					int[][] t = new int[idx + 1][];
					if (arr != null) {
						arr.CopyTo(t, 0);
					}
					arr = t;
					room.turns = arr;
				}
				
				arr[idx] = turn;
				
				LeagueMapContainer ctn = UnityEngine.Object.FindObjectOfType<LeagueMapContainer>();
				if (ctn != null && ctn.RoomSn == roomSn) {
					ctn.UpdateView();
				}
			}
			
			// A room match quits any waiting screen that belongs to room matching.
			MatchWaitContainer mwc = UnityEngine.Object.FindObjectOfType<MatchWaitContainer>();
			if (mwc != null && MainContainer.pvpMatchingMode == Global.PVP_MODE.ROOM) {
				mwc.QuitMatch();
			}
		}
		
		/// <summary>
		/// Loads or replaces one room from JSON and redraws the league and rank views for that
		/// room.
		/// </summary>
		public static void roomLoadBySn(int pid, string jsonLeagueRoom)
		{
			GLog.Log(string.Format("<color=orange>roomLoadBySn {0}</color>", jsonLeagueRoom));
			
			LeagueRoom room = LeagueRoomMgr.Instance.LoadOne(jsonLeagueRoom);
			
			LeagueMain ctn = UnityEngine.Object.FindObjectOfType<LeagueMain>();
			if (ctn != null) {
				ctn.UpdateView(room);
			}
			
			LeagueOwnContainer rankCtn = UnityEngine.Object.FindObjectOfType<LeagueOwnContainer>();
			if (rankCtn != null) {
				rankCtn.UpdateView(room);
			}
		}
		
		public static void roomCancelReady(int pid)
		{
			MatchWaitContainer ctn = UnityEngine.Object.FindObjectOfType<MatchWaitContainer>();
			if (ctn != null) {
				ctn.QuitMatch();
			}
		}
		#region Login
		/// <summary>
		/// A nonzero code is passed to the loader screen; code 0 is only logged.
		/// </summary>
		public static void register(int code)
		{
			GLog.Log(string.Format("OnRegister {0}", code));
			if(code != 0)
			{
				LoaderMain loaderMain = UnityEngine.Object.FindObjectOfType<LoaderMain>();
				if(loaderMain != null)
				{
					loaderMain.OnRegisterResult(code);
				}
			}
		}
		
		/// <summary>
		/// Player data is loaded before the login result is reported, so listeners of the result
		/// already see the data.
		/// </summary>
		public static void onLogin(int pid, string jsonPlayerData)
		{
			GLog.Log(string.Format("PlayerData {0}", jsonPlayerData));
			
			PlayerData.Load(jsonPlayerData);
			
			Login.Instance.LoginResult(Login.Result.SUCCESS);
			
			// The managers are initialised only on the first login of the session. The flag is
			// then cleared, so a reconnect keeps the data they already hold.
			if (PlayerData.firstLogin) {
				// init mgrs
				OpenedCardMgr.Instance.Init();
				LeaderCardMgr.Instance.Init();
				ExtendBagMgr.Instance.Init();
				CardSetMgr.Instance.Init();
				QuestMgr.Instance.Init();
				FriendInfoMgr.Instance.Init();
				ChatInfoMgr.Instance.Init();
				BootcampMgr.Instance.Init(); // init bootcamped list 
				BootcampStepMgr.Instance.Init(); // init playerdata resource list
				RoutineMgr.Instance.Init();
				AchievementMgr.Instance.Init();
				LeagueRoomMgr.Instance.Init();
				RaceRoomMgr.Instance.Init();
				FameMgr.Instance.Init();
                PlayerData.InitLoadExtraTabTm();
			}
			
			PlayerData.firstLogin = false;
			
			// After each login the famous list and the online gift config for entry 0 are
			// requested.
			global::Server.Send(Server.queryFamous());

			global::Server.Send (Server.getOnlineGiftProp (0));
		}
		
		public static void onPlayerData(int pid, string jsonPlayerData)
		{
			GLog.Log(string.Format("onPlayerData {0}", jsonPlayerData));
			
			PlayerData.Load(jsonPlayerData);
		}
		
		/// <summary>
		/// The failure code is cast straight to Login.Result, so server codes must match that
		/// enum's values.
		/// </summary>
		public static void onLoginFail(int code)
		{
			GLog.Log(string.Format("[LOGIN] onLoginFail code({0})", code));
			
			Login.Instance.LoginResult((Login.Result)code);
		}
		
		/// <summary>
		/// Status check after connecting. The branches are tried in order: status 3 resumes a
		/// battle, a battle scene ends by disconnect, photo 0 goes to character creation, stage
		/// below 1 starts the first battle, the Loader scene goes to Home or Race, and any other
		/// scene gets refreshed.
		/// </summary>
		public static void queryStatus(int pid, int status, int gameid)
		{
			GLog.Log(string.Format("OnQueryStatus status({0})", status));

			if (status == 3) {
				GameConfig.Loading.End();

				// goto battle scene
				global::Server.Send(Server.queryFightStatus());

				FriendChallengeContainer friend = UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>();
				if (friend != null) {
					friend.ForceHide();
				}
			} 
			// check current scene
			else if (PlayerData.IsInBattle) {
				GameConfig.Loading.End();
				Battle.Instance.EndBattleByDisconnect();
			} else if (PlayerData.Photo == 0) {
				UnityEngine.Application.LoadLevelAsync("First");
			} else if (PlayerData.Stage < 1) {
				// The first battle needs leader cards. If they are not loaded yet, they are
				// requested and the enterFirstBattle flag defers the battle until getXcards
				// handles the reply.
				if (!LeaderCardMgr.Instance.IsLoaded) {
					global::Server.Send(Server.getXcards());
					PlayerData.enterFirstBattle = true;
				} else {
					PlayerData.EnterFirstBattle();
				}
			} else if (UnityEngine.Application.loadedLevelName.Equals("Loader")) {
				// check if disconnected from race map
				if(PlayerPrefs.HasKey("RaceJoiningRoomId")){
					// A saved race room id means the player left during a race, so card sets,
					// opened cards and race rooms are reloaded before the Race scene opens on its
					// map.
					RaceMain.raceState = RaceMain.RaceState.Map;
					global::Server.Send(Server.getAllCardSetList());
					global::Server.Send (Server.getAllOpenedCards ());
					RaceRoomMgr.Load ();
					UIWindowManager.LoadScene("Race");
				}
				else
					UIWindowManager.LoadScene("Home");
			} else {
				GameConfig.Loading.End();

				// prevent somehow error
				if (MainContainer.pvpMatching) {
					// A matching state left over from before the disconnect is cleared: through
					// the wait screen if it exists, otherwise by resetting the flag directly.
					HintContainer.Create(GameConfig.Prop.GetText(21025));
					MatchWaitContainer ctn = UnityEngine.Object.FindObjectOfType<MatchWaitContainer>();
					if (ctn != null) {
						ctn.QuitMatch();
					} else {
						MainContainer.pvpMatching = false;
					}
				}
				FriendChallengeContainer friend = UnityEngine.Object.FindObjectOfType<FriendChallengeContainer>();
				if (friend != null) {
					friend.ForceHide();
				}

				// Per scene, the data that scene shows is requested again so it matches the server
				// after the reconnect.
				if (UnityEngine.Application.loadedLevelName.Equals("Home")) {
					// refresh all menu
					MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
					if (mainCtn != null) {
						mainCtn.UpdateView();
						global::Server.Send(Server.loadAche());
					}

					global::Server.Send(Server.roomLoadOpen());
					global::Server.Send(Server.roomLoadSelf());
				} else if (UnityEngine.Application.loadedLevelName.Equals("Bag")) {
					// refresh all menu
					global::Server.Send(Server.getItem());
					global::Server.Send(Server.getAllOpenedCards());

					BagMain ctn = UnityEngine.Object.FindObjectOfType<BagMain>();
					if (ctn != null && ctn.state != BagMain.State.Default) {
						ctn.ReturnToBagContainer();
					}
                } else if (UnityEngine.Application.loadedLevelName.Equals("Race")) {
                    if (PlayerPrefs.HasKey("RaceJoiningRoomId")) {
                        RaceMain.raceState = RaceMain.RaceState.Map;
                    } else {
                        RaceWaitPanel panel = RaceWaitPanel.GetInstance;
                        if (panel != null && panel.panelState == RaceWaitPanel.PanelState.Start) {
                            RaceRoomMgr.Instance.ClearJoiningData();
                            panel.ClosePanel();
                        }
                    }
                }
			}
		}
		#endregion
		/// <summary>
		/// The update check result is passed to the ServerObject in the scene.
		/// </summary>
		public static void newVersion(int pid, int versionCode)
		{
			GLog.Log(string.Format("newVersion: {0}", versionCode));
			
			Updater.UPDATEFLAG flag = Updater.CheckUpdate(versionCode);
			
			UnityEngine.Object.FindObjectOfType<ServerObject>().OnUpdateVersion(flag);
		}

		/// <summary>
		/// Loads the player's own mines. A pending mine click, or a routine shortcut about to jump
		/// to Mine, opens the Mine scene.
		/// </summary>
		public static void mineLoadSelf(int pid, string jsonMineList)
		{
			GLog.Log(string.Format("<color=yellow>mineLoadSelf:{0}</color>", jsonMineList));
			
			CountryMineMgr mgr = CountryMineMgr.Instance;
			mgr.LoadSelf(jsonMineList);
			
			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				if (mainCtn.BtnMineClicked) {
					mainCtn.LoadLevelFadeoutLoading("Mine");
				} else {
					UIShortcutContainerRoutine sc = UnityEngine.Object.FindObjectOfType<UIShortcutContainerRoutine>();
					if (sc != null && sc.IsWillJumpThisScenes("Mine")) {
						mainCtn.LoadLevelFadeoutLoading("Mine");
					}
				}
			}
			
			MineContainer ctn = UnityEngine.Object.FindObjectOfType<MineContainer>();
			if (ctn != null) {
				ctn.UpdateView();
				ctn.UpdateNew();
			}
		}
		
		public static void mineLoadOther(int pid, string jsonMine)
		{
			GLog.Log(string.Format("<color=yellow>mineLoadOther:{0}</color>", jsonMine));
			
			SpoliateMineContainer ctn = UnityEngine.Object.FindObjectOfType<SpoliateMineContainer>();
			if (ctn != null) {
				ctn.LoadOther(jsonMine);
			}
		}
		
		/// <summary>
		/// Replaces one mine from JSON. Its TmStart is shifted back by 20 while the mine button
		/// redraws and forward again afterwards, so the stored value is left as it was.
		/// </summary>
		public static void mineAction(int pid, string jsonMine)
		{
			GLog.Log(string.Format("<color=yellow>mineAction:{0}</color>", jsonMine));
			
			CountryMine mine = CountryMineMgr.Instance.LoadOne(jsonMine);
            mine.TmStart -= 20;
			MineContainer ctn = UnityEngine.Object.FindObjectOfType<MineContainer>();
            if (ctn != null && mine != null) {
                ctn.UpdateOneButton(mine);
            }
			
			// An open extraction panel is hidden and a hint is shown, as the action is finished.
			ExtractTreasurePanel etp = ExtractTreasurePanel.GetInstance;
			if (etp != null) {
				etp.Hide();
				HintContainer.Create(GameConfig.Prop.GetText(11935));
			}
			
            mine.TmStart += 20;

			GameConfig.Loading.End();
		}

		/// <summary>
		/// Loads the mine log and opens the defense log only if its button was the one clicked.
		/// </summary>
		public static void mineLog(int pid, string jsonMineLog)
		{
			GameConfig.Loading.End();
			
			CountryMineMgr.Instance.LoadAllLog(jsonMineLog);
			
			MineContainer mineCtn = UnityEngine.Object.FindObjectOfType<MineContainer>();
			if (mineCtn != null && mineCtn.IsBtnDefensiveLogClick()) {
				mineCtn.OpenDefensiveLog();
			}
		}
	
		/// <summary>
		/// Records the new leader card, card set and speed for a mine, then updates the treasure
		/// view and re-enables whichever of its buttons was clicked.
		/// </summary>
		public static void mineChangeCard(int pid, int minesn, int xcardsn, int cardsetsn, int speed)
		{
			CountryMineMgr mgr = CountryMineMgr.Instance;
			mgr.MineChangeCard(minesn, xcardsn, cardsetsn, speed);
			
			TreasureShowPanel treasureShow = TreasureShowPanel.GetInstance;
			if (treasureShow != null) {
				treasureShow.OnUpdateLeaderCard(xcardsn);
				treasureShow.OnUpdateCardSet(cardsetsn);
				
				if(treasureShow.BtnCardSetClicked){
					treasureShow.EnableBtnCardSet(true);
				}
				
				if(treasureShow.BtnLeaderCardClicked){
					treasureShow.EnableBtnLeaderCard(true);
				}
			}
			
			GameConfig.Loading.End();
		}
		
		public static void mineSpeed(int pid, int minesn, int speedrate)
		{
			CountryMineMgr mgr = CountryMineMgr.Instance;
			// The speed rate arrives as an integer in tenths; for example, 15 becomes 1.5.
			mgr.MineSpeedUp(minesn, speedrate / 10.0);
			
			ExtractSpeedUpPanel eSP = ExtractSpeedUpPanel.GetInstance;
			if (eSP != null) {
				eSP.Hide();
			}
			
			TreasureShowPanel treasureShow = TreasureShowPanel.GetInstance;
			if (treasureShow != null) {
				treasureShow.UpdateView();
				MineContainer mineCtn = UnityEngine.Object.FindObjectOfType<MineContainer>();
				if (mineCtn != null) {
					mineCtn.UpdateView();
				}
			}
			
			GameConfig.Loading.End();
		}
		
		/// <summary>
		/// Closes the one-key speed-up panel and redraws the mine screen.
		/// </summary>
		public static void mineSpeedOver(int pid)
		{
			OneKeyExtractSpeedUpPanel oneKeyExtractSpeedUpPanel = OneKeyExtractSpeedUpPanel.GetInstance;
			if (oneKeyExtractSpeedUpPanel != null) {
				oneKeyExtractSpeedUpPanel.Hide();
			}
			
			MineContainer mineCtn = UnityEngine.Object.FindObjectOfType<MineContainer>();
			if (mineCtn != null) {
				mineCtn.UpdateView();
			}
		}
		
		/// <summary>
		/// Another player's leader card definition is added to the card config like addXcard. The
		/// mine manager is marked as having checked the other player, and the grab panel redraws.
		/// </summary>
		public static void mineQueryXcard(int pid, string jsonCardDataProp)
		{
            GameConfig.Loading.End();
			string json = GalaxyUtility.StrUtility.ResetConfigToJson(jsonCardDataProp);
			GLog.Log(string.Format("mineQueryXcard : {0}", json));
			GameConfig.CardData cardData = JsonMapper.ToObject<GameConfig.CardData>(json);

			GameConfig.PropCard mgr = GameConfig.Prop.propCard;
			mgr.AddData(cardData);

			CountryMineMgr.Instance.MarkCheckOther();
			
			GrabTreasurePanel grabTreasure = GrabTreasurePanel.GetInstance;
			// The implicit Unity object test is used here, so a destroyed panel counts as absent.
			if (grabTreasure) {
				grabTreasure.UpdateView();
				grabTreasure.CheckOtherLeaderCard();
                if (grabTreasure.IsBtnCheckClick()) {
                    grabTreasure.EnableBtnCheck(true);
                }
			}
		}
		
		/// <summary>
		/// The reward is shown from the mine's data before RemoveOne deletes it; in the reverse
		/// order the lookup would find nothing.
		/// </summary>
		public static void mineReap(int pid, int sn)
		{
			GameConfig.Loading.End();
			
			MineContainer mineCtn = UnityEngine.Object.FindObjectOfType<MineContainer>();
			if (mineCtn != null) {
				mineCtn.GetFinishReward(CountryMineMgr.Instance.GetCountryBySn(sn));
			}
			
			CountryMineMgr.Instance.RemoveOne(sn);
		}
		
		/// <summary>
		/// Finishes the mine in the manager, then shifts TmEnd back by 20 while the button redraws
		/// and restores it afterwards.
		/// </summary>
		public static void mineFinish(int pid, int minesn)
		{
			GameConfig.Loading.End();
			
			CountryMine mine = CountryMineMgr.Instance.FinishMine(minesn);
			
			mine.TmEnd -= 20;
			TreasureShowPanel treasureShow = TreasureShowPanel.GetInstance;
			if (treasureShow != null) {
				treasureShow.Hide();
				
			}
			
			MineContainer mineCtn = UnityEngine.Object.FindObjectOfType<MineContainer>();
			if (mineCtn != null) {
				mineCtn.UpdateOneButton(mine);
			}
			
			mine.TmEnd += 20;
		}
		
		/// <summary>
		/// Keeps another player's mine data through the manager; no view is refreshed.
		/// </summary>
		public static void mineLoad(int pid, string jsonMine)
		{
			GLog.Log(string.Format("<color=yellow>mineLoad:{0}</color>", jsonMine));
			
			CountryMineMgr.Instance.LoadOtherOld(jsonMine);
		}
		
		/// <summary>
		/// Result of cancelling a PVP match: 0 is logged as success and anything else as an error.
		/// </summary>
		public static void nomatch(int pid, int retCode)
		{
			if (retCode == 0) {
				GLog.Log("pvp match canceled.");
			} else {
				GLog.Error("cancel pvp match error.");
			}
		}
		
		/// <summary>
		/// Generic integer update: name "X" is routed to the public method valX, so for example
		/// "Coin" calls valCoin. The first method with that name is invoked with (pid, value) and
		/// the search stops.
		/// </summary>
		public static void valueInt(int pid, string name, int value)
		{
			GLog.Log(string.Format("valInt:{0} {1}", name, value));
			
			string funcName = string.Format("val{0}", name);
			
			Type t = typeof(Client);
			System.Reflection.MethodInfo[] mi_s = t.GetMethods();
			
			ArrayList paramArray = new ArrayList();
			paramArray.Add(pid);
			paramArray.Add(value);
			
			// The target must take (int, int). Names with no matching method are dropped without
			// any message beyond the log line.
			foreach (System.Reflection.MethodInfo m in mi_s) {
				if (m.Name.Equals(funcName)) {
					m.Invoke(null, paramArray.ToArray());
					return;
				}
			}
		}
		
		/// <summary>
		/// String version of the same dispatch. The val method must take (int, string), as
		/// valSingleRecharge, valPhotos and valMakeCard do.
		/// </summary>
		public static void valueStr(int pid, string name, string value)
		{
			GLog.Log(string.Format("valueStr:{0} {1}", name, value));
			
			string funcName = string.Format("val{0}", name);
			
			Type t = typeof(Client);
			System.Reflection.MethodInfo[] mi_s = t.GetMethods();
			
			ArrayList paramArray = new ArrayList();
			paramArray.Add(pid);
			paramArray.Add(value);
			
			foreach (System.Reflection.MethodInfo m in mi_s) {
				if (m.Name.Equals(funcName)) {
					m.Invoke(null, paramArray.ToArray());
					return;
				}
			}
		}
		
		/// <summary>
		/// Stores the soul count and marks every soul counter dirty.
		/// </summary>
		public static void valSoul(int pid, int value)
		{
			GLog.Log(string.Format("valSoul:{0}", value));
			
			PlayerData.Soul = value;
			OwnSoul[] dataValues = UnityEngine.Object.FindObjectsOfType<OwnSoul>();
			foreach (OwnSoul item in dataValues) {
				item.SetDirty();
			}
		}

        public static void valGenius(int pid, int value)
        {
            GLog.Log(string.Format("valGenius:{0}", value));

            PlayerData.Genius = value;
        }
        #region AddValue
        public static void valCoin(int pid, int value)
		{
            // The difference is taken before the new value is stored. With 100 coins and value
            // 130, delta is 30; with value 80, delta is -20.
            int delta = value - PlayerData.Coin;
			GLog.Log(string.Format("valCoin:{0}", value));
			
			PlayerData.Coin = value;
			// A loss only redraws the counters. A gain, or no change, is shown as reward type 0 in
			// an opening treasure box and in the treasure result panel.
			if (delta < 0) {
				OwnCoin[] dataValues = UnityEngine.Object.FindObjectsOfType<OwnCoin>();
				foreach (OwnCoin item in dataValues) {
					item.SetDirty();
				}
			} else {
				TreasureBoxPanel box = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
				if(box != null && box.IsOpening)
				{
					box.ShowMoneyReward(0, delta);
				}
				
				ProfitterTreasureResult treasureResultPanel = UnityEngine.Object.FindObjectOfType<ProfitterTreasureResult>();
				if(treasureResultPanel != null)
                {
					treasureResultPanel.GetReward(0, delta);
				}
			}
		}
		
		public static void valIngot(int pid, int value)
		{
			GLog.Log(string.Format("valIngot:{0}", value));
			
			// Ingots follow the coin logic with reward type 1.
			int delta = value - PlayerData.Ingot;
			PlayerData.Ingot = value;
			if (delta < 0) {
				OwnIngot[] dataValues = UnityEngine.Object.FindObjectsOfType<OwnIngot>();
				foreach (OwnIngot item in dataValues) {
					item.SetDirty();
				}
			} else {
				TreasureBoxPanel box = UnityEngine.Object.FindObjectOfType<TreasureBoxPanel>();
				if(box != null && box.IsOpening)
				{
					box.ShowMoneyReward(1, delta);
				}
				
				ProfitterTreasureResult treasureResultPanel = UnityEngine.Object.FindObjectOfType<ProfitterTreasureResult>();
				if(treasureResultPanel != null){
					treasureResultPanel.GetReward(1, delta);
				}
			}
		}
		
		public static void valVipLevel(int pid, int value)
		{
			GLog.Log(string.Format("valVipLevel:{0}", value));
			
			// Every VIP title is marked dirty only when the level went down; the player title, VIP
			// info, badges and reward info redraw in every case.
			int delta = value - PlayerData.VipLevel;
			
			PlayerData.VipLevel = value;
			
			PlayerDataTitle playerData = UnityEngine.Object.FindObjectOfType<PlayerDataTitle>();
			if (playerData != null) {
				playerData.UpdateView();
			}
			
			if (delta < 0) {
				VipTitle[] vipTitle = UnityEngine.Object.FindObjectsOfType<VipTitle>();
				foreach (VipTitle value2 in vipTitle) {
					value2.SetDirty();
				}
			}

			VipInfoContainer vipInfo = UnityEngine.Object.FindObjectOfType<VipInfoContainer>();
			if (vipInfo != null) {
				vipInfo.UpdateView();
			}

			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewCount();
			}

			RewardInfoContainer rc = UnityEngine.Object.FindObjectOfType<RewardInfoContainer>();
			if(rc != null)
			{
				rc.UpdateNew();
			}
		}
		
		public static void valVipPoint(int pid, int value)
		{
			GLog.Log(string.Format("valVipPoint:{0}", value));
			
			int delta = value - PlayerData.VipLevel;
			
			PlayerData.VipPoint = value;
			
            if (delta < 0) {
				VipTitle[] vipTitle = UnityEngine.Object.FindObjectsOfType<VipTitle>();
				foreach (VipTitle value2 in vipTitle) {
					value2.SetDirty();
				}
			}
		}
		
		/// <summary>
		/// GetReward returns whether the VIP info screen played a reward; only when it did not is
		/// the view redrawn.
		/// </summary>
		public static void valVipGiftLevel(int pid, int value)
		{
			GLog.Log(string.Format("valVipGiftLevel:{0}", value));
			
			PlayerData.VipGiftLevel = value;

			VipInfoContainer vipInfo = UnityEngine.Object.FindObjectOfType<VipInfoContainer>();
			if (vipInfo != null) {
				if (!vipInfo.GetReward()) {
					vipInfo.UpdateView();
				}
			}

			PlayerDataTitle playerData = UnityEngine.Object.FindObjectOfType<PlayerDataTitle>();
			if (playerData != null) {
				playerData.UpdateNewVipGift();
			}
		}

		public static void valCardSet(int pid, int value)
		{
			GLog.Log(string.Format("valCardSet:{0}", value));
			PlayerData.CardSet = value;
		}

        public static void valXcard(int pid, int value)
        {
            GLog.Log(string.Format("valXcard:{0}", value));
            PlayerData.Xcard = value;
        }

        public static void valResetXcardCount(int pid, int value)
        {
            GLog.Log(string.Format("valResetXcardCount:{0}", value));
            PlayerData.ResetXcardCount = value;
        }

        public static void valStone(int pid, int value)
        {
            GLog.Log(string.Format("PlayerData.Stone:{0}", value));

            PlayerData.Stone = value;
        }

        public static void valStage(int pid, int value)
        {
            GLog.Log(string.Format("PlayerData.Stage:{0}", value));

            PlayerData.Stage = value;

            // After the stage changes, the pending tutorial steps are run again, as some are
            // unlocked by stage progress.
            BootcampStepMgr.Instance.ExecuteAll();

            // newStage is set only when the next stage lies in the same reward group as this one,
            // so a group boundary does not set it.
            int gid = GameConfig.Prop.propStageReward.GetGroupByStageId(value).Id;
            StageRewardGroup nextGroup = GameConfig.Prop.propStageReward.GetGroupByStageId(PlayerData.NextStage(value, false));
            if (nextGroup != null && gid == nextGroup.Id)
                PlayerData.newStage = value;

            PVEMain panel = UnityEngine.Object.FindObjectOfType<PVEMain>();
            if (panel != null) {
                panel.CheckStageRewardStatus();
            }

            MainContainer mainctn = UnityEngine.Object.FindObjectOfType<MainContainer>();
            if (mainctn != null) {
                mainctn.UpdateNewCount();
            }

			RewardInfoContainer reward = UnityEngine.Object.FindObjectOfType<RewardInfoContainer>();
			if(reward != null)
			{
				reward.UpdateNew();
			}
        }

        public static void valStageReward(int pid, int value)
        {
            GLog.Log(string.Format("PlayerData.StageReward:{0}", value));

            PlayerData.StageReward = value;

            PVEMain panel = UnityEngine.Object.FindObjectOfType<PVEMain>();
            if (panel != null) {
                panel.CheckStageRewardStatus();
            }
        }

        /// <summary>
        /// Same group test as valStage, but the next stage is taken from the elite path.
        /// </summary>
        public static void valEliteStage(int pid, int value)
        {
            GLog.Log(string.Format("PlayerData.EliteStage:{0}", value));

            PlayerData.EliteStage = value;

            int gid = GameConfig.Prop.propStageReward.GetGroupByStageId(value).Id;
            StageRewardGroup nextGroup = GameConfig.Prop.propStageReward.GetGroupByStageId(PlayerData.NextStage(value, true));
            if (nextGroup != null && gid == nextGroup.Id)
                PlayerData.newStage = value;

            PVEMain panel = UnityEngine.Object.FindObjectOfType<PVEMain>();
            if (panel != null) {
                panel.CheckStageRewardStatus();
            }
        }

        public static void valEliteStageReward(int pid, int value)
        {
            GLog.Log(string.Format("PlayerData.EliteStageReward:{0}", value));

            PlayerData.EliteStageReward = value;

            PVEMain panel = UnityEngine.Object.FindObjectOfType<PVEMain>();
            if (panel != null) {
                panel.CheckStageRewardStatus();
            }
        }

		/// <summary>
		/// Storing the VIP sign-in time also completes a pending sign-in reward click and updates
		/// the reward badge.
		/// </summary>
		public static void valVipGiftTm(int pid, int value)
		{
			GLog.Log(string.Format("valVipGiftTm:{0}", value));
			
			PlayerData.VipGiftTm = value;

			RewardVipSigninPanel rewardVip = UnityEngine.Object.FindObjectOfType<RewardVipSigninPanel>();
			if (rewardVip !=null && rewardVip.IsBtnOperaClicked) {
				rewardVip.GetReward();
			}

			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewReward();
			}
		} 

		public static void valSignInNum(int pid, int value)
		{
			GLog.Log(string.Format("valSignInNum:{0}", value));

			PlayerData.SignInNum = value;

			RewardSigninPanel signIn = UnityEngine.Object.FindObjectOfType<RewardSigninPanel>();
			if (signIn != null && signIn.IsBtnOperaClicked) {
				signIn.GetReward();
			}

			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewReward();
			}
		}

		public static void valSignInTm(int pid, int value)
		{
			GLog.Log(string.Format("valSignInTm:{0}", value));

			PlayerData.SignInTm = value;
		}

		public static void valMonthCardTm(int pid, int value)
		{
			GLog.Log(string.Format("valMonthCardTm:{0}", value));

			PlayerData.MonthCardTm = value;

			RewardMonthCardInfo rewardMonthCardInfo = UnityEngine.Object.FindObjectOfType<RewardMonthCardInfo>();
			if (rewardMonthCardInfo != null && rewardMonthCardInfo.IsBtnOperaClicked) {
				rewardMonthCardInfo.GetReward();
			}
			
			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewReward();
			}
		}

		public static void valMonthCardEnd(int pid, int value)
		{
			GLog.Log(string.Format("valMonthCardEnd:{0}", value));

			PlayerData.MonthCardEnd = value;
			
			RewardMonthCardPanel rewardMonthCard = UnityEngine.Object.FindObjectOfType<RewardMonthCardPanel>();
			if (rewardMonthCard != null) {
				rewardMonthCard.UpdateView();
			}
			
			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewReward();
			}
		}

		/// <summary>
		/// The buy coin screen plays its reward at once and delays its redraw by 3 seconds through
		/// MonoBehaviour.Invoke, so the animation is not overwritten.
		/// </summary>
		public static void valBuyCoinNum(int pid, int value)
		{
			PlayerData.BuyCoinNum = value;

			AchieveCoinContainer achieveCoin = UnityEngine.Object.FindObjectOfType<AchieveCoinContainer>();
			if (achieveCoin != null) {
				achieveCoin.GetReward();
				achieveCoin.Invoke("UpdateView", 3);
			}
		}

		public static void valBuyCoinTm(int pid, int value)
		{
			PlayerData.BuyCoinTm = value;
		}
		
		public static void valTask(int pid, int taskTime, int taskNum)
		{
			PlayerData.TaskTime = taskTime;
			PlayerData.TaskNum = taskNum;
		}
		
		/// <summary>
		/// A positive task time makes the routine screen collect all routine rewards.
		/// </summary>
		public static void valTaskTime(int pid, int value)
		{
			GameConfig.Loading.End();
			
			PlayerData.TaskTime = value;
			
			if (value > 0) {
				RoutineContainer routine = UnityEngine.Object.FindObjectOfType<RoutineContainer>();
				if (routine != null) {
					routine.GetAllRoutineReward();
				}
			}
		}
		
		public static void valTaskNum(int pid, int value)
		{
			PlayerData.TaskNum = value;
		}

		/// <summary>
		/// Level titles are marked dirty only where updateFromServer is set; other titles are left
		/// to refresh themselves.
		/// </summary>
		public static void valLevel(int pid, int value)
		{
			PlayerData.Level = value;

			LevelTitle[] levelTitle = UnityEngine.Object.FindObjectsOfType<LevelTitle>();
			foreach (LevelTitle value2 in levelTitle) {
				if(value2.updateFromServer == true)
					value2.SetDirty();
			}

			LeaderCardMain card = UnityEngine.Object.FindObjectOfType<LeaderCardMain>();
			if (card != null) {
				card.UpdatePoint();
			}

			MainContainer mainctn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainctn != null) {
				mainctn.UpdateNewCount();
			}

			RewardInfoContainer reward = UnityEngine.Object.FindObjectOfType<RewardInfoContainer>();
			if(reward != null)
			{
				reward.UpdateNew();
			}
		}
		
		public static void valExp(int pid, int value)
		{
			PlayerData.Exp = value;
			
			LevelTitle[] levelTitle = UnityEngine.Object.FindObjectsOfType<LevelTitle>();
			foreach (LevelTitle value2 in levelTitle) {
				if(value2.updateFromServer == true)
					value2.SetDirty();
			}
		}
		
		public static void valContestLevel(int pid, int value)
		{
			PlayerData.ContestLevel = value;
			
			ContestMain contestMain = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if (contestMain != null) {
				contestMain.UpdateView();
			}
		}
		
		public static void valContestPoint(int pid, int value)
		{
			PlayerData.ContestPoint = value;
			
			ContestMain contestMain = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if (contestMain != null) {
				contestMain.UpdateView();
			}
		}
		
		public static void valContestLevelLock(int pid, int value)
		{
			PlayerData.ContestLevelLock = value;
			
			ContestMain contestMain = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if (contestMain != null) {
				contestMain.UpdateView();
			}
		}
		
		public static void valBuyContestLockNum(int pid, int value)
		{
			PlayerData.BuyContestLockNum = value;
		}
		
		/// <summary>
		/// The online reward clone plays its reward. The list view redraws only while the gift
		/// number is still a valid index into onlineGiftData, and the countdown is reset in every
		/// case.
		/// </summary>
		public static void valOnlineGiftNum(int pid, int value)
		{
			PlayerData.OnlineGiftNum = value;

			OnlineRewards div = UnityEngine.Object.FindObjectOfType<OnlineRewards> ();
			OnlineRewardClone cd = UnityEngine.Object.FindObjectOfType<OnlineRewardClone> ();
			if (div != null) {
					if (cd != null) {
						cd.GetReward ();
					}

				if (PlayerData.OnlineGiftNum <= GApplication.onlineGiftData.Length-1 ) {
					div.UpdateView ();
				}
			}
			
			CountDown.Instance.SetTime ();
		}
		
		public static void valOnlineGiftDura(int pid, int value)
		{
			PlayerData.OnlineGiftDura = value;
			UnityEngine.Debug.Log ("onlinedura:" + value);
		}

		/// <summary>
		/// An empty JSON array clears the online gift data and hides the panel; otherwise the data
		/// is parsed, the countdown is linked to online gifts and the panel is shown and
		/// initialised.
		/// </summary>
		public static void refreshOnlineGiftProp(int pid, string jsonOnlineGift)
		{
			GLog.Log(string.Format("jsonOnlineGift: {0}", jsonOnlineGift));
			if("[]".Equals(jsonOnlineGift))
            {
                GApplication.onlineGiftData = null;
            }
            else
            {
                GApplication.onlineGiftData = JsonMapper.ToObject<OnlineGiftData[]>(jsonOnlineGift);
            }

			if(GApplication.onlineGiftData == null)
            {
				if(OnlineRewards.Instance != null)
					OnlineRewards.Instance.gameObject.SetActive(false);
            }
            else
            {
                CountDown.Instance.link = true;
                CountDown.Instance.isOnlineGift = true;
                if(OnlineRewards.Instance != null)
                {
                    OnlineRewards.Instance.gameObject.SetActive(true);
                    OnlineRewards.Instance.Ini();
                }
            }
		}
		
		public static void valContestWin(int pid, int value)
		{
			PlayerData.ContestWin = value;
		}
		
		public static void valContestGiftTm(int pid, int value)
		{
			PlayerData.ContestGiftTm = value;

			ContestMain contestMain = UnityEngine.Object.FindObjectOfType<ContestMain>();
			if(contestMain != null)
			{
				contestMain.GetContestMothReward();
			}
		}
		
		public static void valShowCardNum(int pid, int value)
		{
			GLog.Log(string.Format("valShowCardNum:{0}", value));
			
			PlayerData.ShowCardNum = value;
			
			CharacterInfoPanel cip = UnityEngine.Object.FindObjectOfType<CharacterInfoPanel>();
			if(cip != null)
			{
				cip.UpdateShowCards();
			}
		}
		
		/// <summary>
		/// The show card value is stored as the raw string, and the character panel redraws its
		/// shown cards.
		/// </summary>
		public static void chgShowCard(int pid, string value)
		{
			GLog.Log(string.Format("valShowCard:{0}", value));
			
			PlayerData.ShowCard = value;
			
			CharacterInfoPanel cip = UnityEngine.Object.FindObjectOfType<CharacterInfoPanel>();
			if(cip != null)
			{
				cip.UpdateShowCards();
			}
		}
		#endregion
		#region CharacterInfo
		/// <summary>
		/// The rename result code and name go to the character panel, and the title bar redraws
		/// either way.
		/// </summary>
		public static void chgName(int pid, int code, string name)
		{
			CharacterInfoPanel addCard = UnityEngine.Object.FindObjectOfType<CharacterInfoPanel>();
			if (addCard != null) {
				addCard.OnModifyName(code, name);
			}

			PlayerDataTitle pdt = UnityEngine.Object.FindObjectOfType<PlayerDataTitle>();
			if (pdt != null) {
				pdt.UpdateView();
			}
		}

		/// <summary>
		/// Builds the character panel for another player from parsed info, copying the shown card
		/// ids into a new list.
		/// </summary>
		public static void ackOtherInfo(int pid, int dpid, string jsonCharacterInfo)
		{
			GLog.Log(string.Format("jsonCharacterInfo:{0}", jsonCharacterInfo));

			Loading.End();

			CharacterInformation info = JsonMapper.ToObject<CharacterInformation>(jsonCharacterInfo);
			CharacterInfoPanel ceseti = CharacterInfoPanel.Instance;
			ceseti.Init(dpid, info.Colors, info.ShowCardNum, new List<int>(info.ShowCard));
		}
		#endregion
		#region valUpdata
		/// <summary>
		/// The recharge list is read before and after the assignment and compared by position. The
		/// first position whose old entry was positive and whose new one is negative is the reward
		/// just taken, and it is claimed with the old entry's value.
		/// </summary>
		public static void valSingleRecharge(int pid, string value)
		{
			List<int> rec = PlayerData.SingleRechargeList;//rec[i] must > 0
			PlayerData.SingleRecharge = value;
			List<int> bitm = PlayerData.SingleRechargeList;//bitm[i]>0: can reward, <0: have reward
			
			SingleRechargeContainer six;
			six = UnityEngine.Object.FindObjectOfType<SingleRechargeContainer>();

			if(six != null)
			{
				// Lists of different lengths cannot be compared by position, so the view redraws
				// instead.
				if(rec.Count == bitm.Count)
				{
					for(int i=rec.Count, j = 0; j < i; j++)
					{
						if(rec[j] > 0 && bitm[j] < 0)
						{
							six.GetReward(rec[j]);
							break;
						}
					}
				}
				else
				{
					six.UpdateView();
				}
			}

			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if(mainCtn != null)
			{
				mainCtn.UpdateNewActivity();
			}
		}
		
		public static void buyPhoto(int pid, int id, string _photos)
		{
			PlayerData.Photos = _photos;
			SelectPortraitPanel panel = UnityEngine.Object.FindObjectOfType<SelectPortraitPanel>();
			if (panel != null) {
				panel.SuccessActivate(id);
			}
			AchievementMgr.Instance.UpdateSpecialAchievement();
		}

		public static void valPhotos(int pid, string _photos)
		{
			PlayerData.Photos = _photos;
			AchievementMgr.Instance.UpdateSpecialAchievement();
		}
		
		public static void valPhoto(int pid, int _photo)
		{
			PlayerData.Photo = _photo;
			CharacterInfoPanel panel = UnityEngine.Object.FindObjectOfType<CharacterInfoPanel>();
			if (panel != null) {
				panel.UpdatePortrait();
			}
		}
		
		/// <summary>
		/// Skill point counters are always marked dirty; a gain is also shown as reward type 7 in
		/// the treasure result panel.
		/// </summary>
		public static void valSkillPoint(int pid, int value)
		{
			GLog.Log(string.Format("valSkillPoint {0}", value));
			
			int delta = value - PlayerData.SkillPoint;

			PlayerData.SkillPoint = value;

			OwnSkillPoint[] items = UnityEngine.Object.FindObjectsOfType<OwnSkillPoint>();
			foreach (OwnSkillPoint item in items) {
				item.SetDirty();
			}

			if (delta > 0) {
				ProfitterTreasureResult treasureResultPanel = UnityEngine.Object.FindObjectOfType<ProfitterTreasureResult>();
                if (treasureResultPanel != null) {
                    treasureResultPanel.GetReward(7, delta);
                }
			}
		}


		/// <summary>
		/// Black diamond follows the coin pattern: a loss marks counters dirty, and a gain or no
		/// change is shown as reward type 8.
		/// </summary>
		public static void valBlackDiamond(int pid, int value)
		{
		    int delta = value - PlayerData.BlackDiamond;
			GLog.Log(string.Format("valBlackDiamond {0}", value));
			
			PlayerData.BlackDiamond = value;
			
			if (delta < 0) {
				OwnBlackDiamond[] items = UnityEngine.Object.FindObjectsOfType<OwnBlackDiamond>();
				foreach (OwnBlackDiamond item in items) {
					item.SetDirty();
				}
			} else {
				ProfitterTreasureResult treasureResultPanel = UnityEngine.Object.FindObjectOfType<ProfitterTreasureResult>();
				if (treasureResultPanel != null) {
					treasureResultPanel.GetReward(8, delta);
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Parses a list of players into a dictionary by pid. For duplicate pids the first entry is
		/// kept.
		/// </summary>
		public static void qryPlayersInfo(int pid, string jsonPlayerInfoList)
		{
			GLog.Log(string.Format("<color=orange>qryPlayersInfo : {0}</color>", jsonPlayerInfoList));

			Loading.End();

			PlayerInfo[] infos = JsonMapper.ToObject<PlayerInfo[]>(jsonPlayerInfoList);
			Dictionary<int, PlayerInfo> dicInfos = new Dictionary<int, PlayerInfo>();

			foreach (PlayerInfo info in infos) {
				if (!dicInfos.ContainsKey(info.Pid)) {
					dicInfos.Add(info.Pid, info);
				}
			}

			LeagueMapContainer map = UnityEngine.Object.FindObjectOfType<LeagueMapContainer>();
			if (map != null) {
				map.UpdateView(dicInfos);
			}

			RaceMapContainer raceMap = RaceMapContainer.GetInstance;
			if(raceMap != null)
			{
				raceMap.UpdateView(dicInfos);
			}

			// The fame manager gets the player info only when the fame screen is present.
			FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
			if(fameCtn != null)
			{
				FameMgr.Instance.SetPlayerInfo(dicInfos);
			}
		}
		
		public static void valTrainBuy(int pid, int playTrainBuy)
		{
			PlayerData.TrainBuy = playTrainBuy;
		}
		
		public static void valTrainNum(int pid, int playTrainNum)
		{
			// The delta is old minus new, so it is positive when training count is used up. With 5
			// stored and 3 received, delta is 2.
			int delta = PlayerData.TrainNum - playTrainNum;
			
			PlayerData.TrainNum = playTrainNum;
			
			DrillMain dm = UnityEngine.Object.FindObjectOfType<DrillMain>();
			// drillState picks what to redraw: 0 the country gray state, 1 the preview, 2 the fast
			// training prep, which also opens the reward panel for the count used.
			if(dm != null)
			{
				if(dm.drillState == 0)
				{
					dm.UpdateCoutryGray();
				}
				else if(dm.drillState == 1)
				{
					dm.UpdateViewPre();
				}
				else if(dm.drillState == 2)
				{
					dm.UpdatePrepareFastTrain ();
					if(delta > 0)
						dm.OpenFastFinishRewardPanel(delta);
				}
			}
			
		}
		
		public static void valTrainLv(int pid, int playTrainLv)
		{
			
			PlayerData.TrainLv = playTrainLv;
			
		}
		
		/// <summary>
		/// The block value is not read. A notice appears, and closing it disconnects, destroys the
		/// initialised objects and reloads the Loader scene.
		/// </summary>
		public static void valBlock(int pid, int block)
		{
			NotifyBox.NotifyBoxFunc leave = () => {
				global::Server.Disconnect();
				Initializer.DestroyIntializedGameObject();
				Application.LoadLevel("Loader");
			};
			NotifyBox.Create(GameConfig.Prop.GetText(21028), leave);
		}
		
		public static void valRefreshBuyGoods(int pid, int count)
		{
			PlayerData.RefreshBuyGoods = count;
			
			ShopMain shop = UnityEngine.Object.FindObjectOfType<ShopMain>();
			if (shop != null) {
				shop.UpdateRefreshGoodsButton();
			}
		}
		
		public static void valMinePower(int pid, int value)
		{
			GameConfig.Loading.End();
			
			PlayerData.MinePower = value;
			
			// While the defense record panel exists, it takes the power change as a reward, one by
			// one when collecting all. Otherwise only the power counters are marked dirty.
			DefenseRecordPanel defenseRP = DefenseRecordPanel.GetInstance;
			if (defenseRP != null) {
				if (defenseRP.IsGetAllRewarding) {
					defenseRP.GetRewardOneByOne();
				} else {
					defenseRP.GetReward();
				}
			} else {
				OwnMinePower[] items = UnityEngine.Object.FindObjectsOfType<OwnMinePower>();
				foreach (OwnMinePower item in items) {
					item.SetDirty();
				}
			}
		}
		
		public static void valMinePowerBuy(int pid, int value)
		{
			GameConfig.Loading.End();
			
			PlayerData.MinePowerBuy = value;
		}
		
		public static void valIron(int pid, int value)
		{
			PlayerData.Iron = value;
			
			MakeEquipPanel panel = UnityEngine.Object.FindObjectOfType<MakeEquipPanel>();
			if (panel != null) {
				panel.UpdateResource();
			}
		}
		
		public static void valMineQuery(int pid, int value)
		{
			PlayerData.MineQuery = value;
		}
		
		public static void valMineQueryNum(int pid, int value)
		{
			PlayerData.MineQueryNum = value;
			
			SpoliateMineContainer container = UnityEngine.Object.FindObjectOfType<SpoliateMineContainer>();
			if (container != null) {
				container.UpdateSearchPay();
			}
		}
		
		public static void valElitePoint(int pid, int point)
		{
			GLog.Log(string.Format("valElitePoint {0}", point));

			PlayerData.ElitePoint = point;

			PVEMain pveMain = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pveMain != null)
			{
				pveMain.UpdateEliteQucikInfo(0);
			}
		}
		
		public static void valElitePointBuy(int pid, int time)
		{
			GLog.Log(string.Format("valElitePointBuy {0}", time));

			PlayerData.ElitePointBuy = time;

			PVEMain pveMain = UnityEngine.Object.FindObjectOfType<PVEMain>();
			if (pveMain != null)
			{
				pveMain.UpdateEliteQucikInfo(0);
			}
		}

		public static void valFragment(int pid, int value)
		{
			GLog.Log(string.Format("valFragment {0}", value));
			
			PlayerData.Fragment = value;
			
			MakeEquipPanel makePanel = UnityEngine.Object.FindObjectOfType<MakeEquipPanel>();
			if (makePanel != null) {
				makePanel.UpdateResource();
			}
		}

		public static void valSkillEquip(int pid, int value)
		{
			GLog.Log(string.Format("valSkillEquip {0}", value));
			
			PlayerData.SkillEquip = value;
			
			MakeEquipPanel makePanel = UnityEngine.Object.FindObjectOfType<MakeEquipPanel>();
			if (makePanel != null) {
				makePanel.UpdateSkill();
			}

			// After a skill equip upgrade, the hint reads the upgrade cost from the config row for
			// the new value and shows value + 1 as the next level. valSkillTips does the same with
			// its own cost column.
			int cost = GameConfig.Prop.propAnyTime.Get(value).UpgradeSkillEquip;
			HintContainer.Create(GameConfig.Prop.GetText(10712, cost, value+1));
		}
		
		public static void valSkillTips(int pid, int value)
		{
			GLog.Log(string.Format("valSkillTips {0}", value));
			
			PlayerData.SkillTips = value;
			
			MakeEquipPanel makePanel = UnityEngine.Object.FindObjectOfType<MakeEquipPanel>();
			if (makePanel != null) {
				makePanel.UpdateSkill();
			}

			int cost = GameConfig.Prop.propAnyTime.Get(value).UpgradeSkillTips;
			HintContainer.Create(GameConfig.Prop.GetText(10711, cost, value+1));
		}
		
		public static void valFamousCount(int pid, int value)
		{
			GLog.Log(string.Format("valFamousCount {0}", value));
			
			PlayerData.FamousCount = value;
			
			FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
			if(fameCtn != null)
			{
				fameCtn.UpdateChallangeNum();
			}
		}
		
		public static void valFamousPointTotal(int pid, int value)
		{
			GLog.Log(string.Format("valFamousPointTotal {0}", value));
			
			PlayerData.FamousPointTotal = value;
		}
		
		public static void valFamousPointWeek(int pid, int value)
		{
			GLog.Log(string.Format("valFamousPointWeek {0}", value));
			
			PlayerData.FamousPointWeek = value;
		}
		
		public static void valReviewCount(int pid, int value)
		{
			GLog.Log(string.Format("valReviewCount {0}", value));
			
			PlayerData.ReviewCount = value;
		}

		/// <summary>
		/// The chip string refreshes the make card views, the profitter screen and the main
		/// screen's profitter badge.
		/// </summary>
		public static void valMakeCardChip(int pid, string value)
		{
			PlayerData.MakeCardChip = value;

			ProfitterMakeCardContainer makeCard = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardContainer>();
			if (makeCard != null) {
				makeCard.FreshWaitForServer();
			}

			ProfitterMakeCardList makeList = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardList>();
			if (makeList != null) {
				makeList.UpdateList();
			}

			ProfitterMain main = UnityEngine.Object.FindObjectOfType<ProfitterMain>();
			if (main != null) {
				main.UpdateView();
			}

			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewProfitter();
			}
		}

		public static void valMakeCard(int pid, string value)
		{
			GameConfig.Loading.End();

			PlayerData.MakeCard = value;

			ProfitterMakeCardList makeCard = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardList>();
			if (makeCard != null) {
				makeCard.UpdateList();
			}

			ProfitterMakeCardContainer makeCon = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardContainer>();
			if (makeCon != null) {
				makeCon.UpdateInfo();
			}
		}

		public static void valMakeCardPoint(int pid, int value)
		{
			PlayerData.MakeCardPoint = value;

			ProfitterMakeCardList makeList = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardList>();
			if (makeList != null) {
				makeList.UpdateStrength();
			}

			ProfitterMakeCardContainer makeCon = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardContainer>();
			if (makeCon != null) {
				makeCon.UpdateStrength();
			}
			
			ProfitterMain main = UnityEngine.Object.FindObjectOfType<ProfitterMain>();
			if (main != null) {
				main.UpdateView();
			}

			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewProfitter();
			}
		}

		public static void valMakeCardBuy(int pid, int value)
		{
			PlayerData.MakeCardBuy = value;
		}

		/// <summary>
		/// The country id tells the make card list which reward to show.
		/// </summary>
		public static void makeCard(int pid, int country)
		{
			GameConfig.Loading.End();

			ProfitterMakeCardList ctn = UnityEngine.Object.FindObjectOfType<ProfitterMakeCardList>();
			if (ctn != null) {
				ctn.GetReward(country);
			}
		}

		/// <summary>
		/// The lottery count refreshes the treasure list, the profitter screen and the profitter
		/// badge.
		/// </summary>
		public static void valLottery(int pid, int value)
		{
			PlayerData.Lottery = value;
			
			ProfitterTreasureList ptl = UnityEngine.Object.FindObjectOfType<ProfitterTreasureList>();
			if (ptl != null) {
				ptl.UpdateView();
			}

			ProfitterMain main = UnityEngine.Object.FindObjectOfType<ProfitterMain>();
			if (main != null) {
				main.UpdateView();
			}

			MainContainer mc = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mc != null) {
				mc.UpdateNewProfitter();
			}
		}

		/// <summary>
		/// Loads all routines. A pending quest click on the main screen opens or closes the quest
		/// panel; otherwise the quest badge updates.
		/// </summary>
		public static void getTaskList(int pid, string jsonRoutine)
		{
			GLog.Log(string.Format("<color=orange>getTaskList : {0}</color>", jsonRoutine));
			
			RoutineMgr mgr = RoutineMgr.Instance;
			mgr.LoadAll(jsonRoutine);
			
			MainContainer mainCmp = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCmp != null) {
				if (mainCmp.BtnQuestClicked) {
					mainCmp.OpenOrCloseQuestPanel();
				} else {
					mainCmp.UpdateNewCountQuest();
				}
			}
			
			RoutineContainer routine = UnityEngine.Object.FindObjectOfType<RoutineContainer>();
			if (routine != null) {
				Loading.End();
				
				routine.UpdateView();
			}
		}
		
		/// <summary>
		/// A negative Count takes the reward path for that routine's sn. Otherwise the view
		/// redraws, and a routine the manager reports as finished is flagged IsUpdated.
		/// </summary>
		public static void getTask(int pid, string jsonTask)
		{
			GLog.Log(string.Format("<color=orange>getTask {0}</color>", jsonTask));

			Loading.End();

			RoutineMgr mgr = RoutineMgr.Instance;
			Routine task = JsonMapper.ToObject<Routine>(jsonTask);
			bool finish = mgr.UpdateRoutine(task);
			
			if (task.Count < 0) {
				RoutineContainer routine = UnityEngine.Object.FindObjectOfType<RoutineContainer>();
				if (routine != null) {
					routine.GetReward(task.Sn);
				}
			} else {
				RoutineContainer routine = UnityEngine.Object.FindObjectOfType<RoutineContainer>();
				if (routine != null) {
					routine.UpdateView();
				}

				if (finish) {
					task.IsUpdated = true;
				}
			}

			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				mainCtn.UpdateNewCountQuest();
			}
		}

		public static void refreshTask(int pid)
		{
			RoutineMgr.RefreshRoutine();
		}
		
		/// <summary>
		/// Code 0 opens the race wait panel and starts polling the room, but only when that panel
		/// is in its setup state. Any other code re-enables the join button, and code 3 also shows
		/// a hint.
		/// </summary>
		public static void roomSignIn2(int pid, int code, int roomId)
		{
			Loading.End();
			
			GLog.Log(string.Format("<color=yellow>roomSignIn2:Code {0}</color>", code));
			
			if(code == 0){
				RaceWaitPanel race = RaceWaitPanel.GetInstance;
				if(race != null && race.panelState == RaceWaitPanel.PanelState.RaceSetup)
				{
					race.OpenPanel();
					race.BeginRequestUpdate(roomId);
				}
			}
			else{
				RaceSetupPanel raceSetup = RaceSetupPanel.GetInstance;
				if(raceSetup != null)
				{
					raceSetup.EnableBtnAtten(true);
				}
				if(code == 3){
					HintContainer.Create(Localization.Get("Label_445"));
				}
			}
		}
		
		/// <summary>
		/// The race start message closes the wait panel with its mark, but only in the Start or
		/// Less states.
		/// </summary>
		public static void roomStart2(int pid, int roomsn)
		{
			RaceWaitPanel race = RaceWaitPanel.GetInstance;
			if(race != null){
				if(race.panelState == RaceWaitPanel.PanelState.Start
				   || race.panelState == RaceWaitPanel.PanelState.Less)
				{
					race.ShowMarkAndClose();
				}
			}
		}

		/// <summary>
		/// Marks the race map as fighting, loads the joined room data, saves the card set chosen on
		/// the setup panel, selects the player's card set for the battle and stores the fight
		/// timestamp from seconds.
		/// </summary>
		public static void roomFight2(int pid, int bid, int seconds)
		{
			RaceMapContainer.isFighting = true;
			RaceRoomMgr.Instance.LoadOneJoiningData();

			RaceSetupPanel myRace = RaceSetupPanel.GetInstance;
			if(myRace != null) {
				myRace.RememberCardSet();
			}

			Battle.Instance.SelectCardSet(PlayerData.CardSet);
			RaceRoomMgr.Instance.SaveJoiningTimeStamp(seconds);
		}

		public static void roomLoadBySn2(int pid, string jsonRace)
		{
			GLog.Log(string.Format("<color=red>roomLoadBySn2:{0}</color>", jsonRace));

			// An empty result while reconnecting means there is no race to resume, so the state
			// goes back to the race main screen.
			bool remain = jsonRace.Equals("[]");
			if(remain && RaceMain.raceState == RaceMain.RaceState.Disconnect){
				Loading.End();
				RaceMain.raceState = RaceMain.RaceState.RaceMain;
				return;
			}

			RaceRoomMgr.Instance.LoadJoiningData(jsonRace);
			// While reconnecting, an ongoing race redirects to the race map; a finished one
			// returns to the race main state. Outside reconnection the joined map simply redraws.
			if(RaceMain.raceState == RaceMain.RaceState.Disconnect){
				RaceRoomMgr.Instance.LoadJoiningData(jsonRace);
				Loading.End();
				if(RaceRoomMgr.Instance.joiningData.IsOnGoingRace()){
					RaceMain raceMain = UnityEngine.Object.FindObjectOfType<RaceMain>();
					if(raceMain != null){
						raceMain.DisconnectRedirectToRaceMapPanel ();
					}
				}else{
					RaceMain.raceState = RaceMain.RaceState.RaceMain;
				}
			} else {
				RaceMapContainer raceMap = RaceMapContainer.GetInstance;
				if(raceMap != null && raceMap.IsJoiningMap){
					raceMap.UpdateView();
				}
			}
			
			//RaceWaitContainer---update myRank
			RaceWaitPanel panel = RaceWaitPanel.GetInstance;
			// The wait panel polls again for the player's rank while in the Less or Start states.
			if(panel != null){
				if(panel.panelState == RaceWaitPanel.PanelState.Less
				   || panel.panelState == RaceWaitPanel.PanelState.Start){
					panel.OnRequestUpdate();
				}
			}
		}
		
		public static void roomUpdate(int pid, string jsonRace)
		{
			GLog.Log(string.Format("<color=red>roomUpdate:{0}</color>", jsonRace));

			RaceRoom race = JsonMapper.ToObject<RaceRoom>(jsonRace);
			RaceRoomMgr.Instance.UpdateOneRoomToSelf (race);
			// State 2 on the room the player has joined clears the stored join data and switches
			// the race state to Map.
			if (race.state == 2 && RaceRoomMgr.Instance.joiningData != null && race.id == RaceRoomMgr.Instance.joiningData.id) { RaceRoomMgr.Instance.ClearJoiningMemeryData(); RaceMain.raceState = RaceMain.RaceState.Map; }

			RaceMain raceMain = UnityEngine.Object.FindObjectOfType<RaceMain>();
			if (raceMain != null) {
                raceMain.UpdateMyRaceLogNew ();
				if (RaceMain.raceState == RaceMain.RaceState.Map && RaceRoomMgr.Instance.joiningData != null) raceMain.RedirectToRaceMapPanel();
			}
			
			MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
			if (mainCtn != null) {
				mainCtn.UpdateNewLeague();
			}
		}
		
		/// <summary>
		/// Code 0 clears the join data, closes the wait and map views if they show this race, and
		/// shows a hint.
		/// </summary>
		public static void roomCancel2(int pid, int code)
		{
			Loading.End();
			
			RaceWaitPanel race = RaceWaitPanel.GetInstance;
			if(code == 0)
			{
				RaceRoomMgr.Instance.ClearJoiningData();

				if(race != null && race.panelState == RaceWaitPanel.PanelState.Start)
				{
					race.ClosePanel();
				}

				RaceMapContainer raceMap = RaceMapContainer.GetInstance;
				if(raceMap != null && raceMap.IsJoiningMap){
					raceMap.Hide();
				}

				HintContainer.Create(GameConfig.Prop.GetText(11774));
			}
		}
		
		/// <summary>
		/// Paged race list like the league room lists. On the final empty page a pending log click
		/// re-enables the button and shows the list, or a hint when there is nothing to show.
		/// </summary>
		public static void roomLoad2(int pid, string jsonRaceList)
		{
			GLog.Log(string.Format("<color=yellow>roomLoad2:{0}</color>", jsonRaceList));
			
			bool end = jsonRaceList.Equals("[]");
			RaceRoomMgr mgr = RaceRoomMgr.Instance;
			mgr.LoadOther(jsonRaceList, end);
			
			if(end)
			{
				Loading.End();
				RaceMain raceMain = UnityEngine.Object.FindObjectOfType<RaceMain>();
				if(raceMain != null && raceMain.IsClickBtnOtherRaceLog){
					raceMain.EnableBtnOtherRaceLog(true);
					if(RaceRoomMgr.Instance.CheckShowOther()){
						RaceLogShowAllPanel raceLogShowAll = RaceLogShowAllPanel.Instance;
						raceLogShowAll.UpdateView();
					}else{
						HintContainer.Create(Localization.Get("Label_408"));
					}
				}
			}
		}
		
		/// <summary>
		/// Own race history. On the final page the log opens for a pending click; otherwise only
		/// the new log badge updates.
		/// </summary>
		public static void roomLoadSelf2(int pid, string jsonRaceList)
		{
			bool end = jsonRaceList.Equals("[]");
			GLog.Log(string.Format("<color=yellow>roomLoadSelf2:{0}</color>", jsonRaceList));
			
			RaceRoomMgr mgr = RaceRoomMgr.Instance;
			mgr.LoadSelf(jsonRaceList, end);
			
			if(end)
			{
				Loading.End();
				
				MainContainer mainCtn = UnityEngine.Object.FindObjectOfType<MainContainer>();
				if (mainCtn != null) {
					mainCtn.UpdateNewLeague();
				}
				
				RaceMain raceMain = UnityEngine.Object.FindObjectOfType<RaceMain>();
				if(raceMain != null && raceMain.IsClickBtnMyRaceLog){
					raceMain.EnableBtnMyRaceLog(true);
					if(RaceRoomMgr.Instance.CheckShowMy()){
						RaceLogShowMyPanel raceLogMy = RaceLogShowMyPanel.Instance;
						raceLogMy.UpdateView();
					}else{
						HintContainer.Create(Localization.Get("Label_408"));
					}
				}
				else{
					if(raceMain != null){
						raceMain.UpdateMyRaceLogNew();
					}
				}
			}
		}
		
		public static void getRoomReward2(int pid, int roomId)
		{
			Loading.End();
			
			RaceLogShowMyPanel raceLogReward = RaceLogShowMyPanel.GetInstance;
			if(raceLogReward != null){
				raceLogReward.GetReward(roomId);
			}
			
		}
		
		public static void getCardSetByRoom2(int pid, string jsonCardSetList)
		{
			GLog.Log(string.Format("<color=yellow>jsonCardSetList:{0}</color>", jsonCardSetList));
			
			Loading.End();
			
			RaceMapContainer raceMap = RaceMapContainer.GetInstance;
			if(raceMap != null){
				raceMap.InitPlayersCardSet(jsonCardSetList);
			}
		}
		#region RegionAccept&Reject
		/// <summary>
		/// Invitations are ignored silently in battle, from non-friends, while the tutorial step
		/// blocks it, when the player's coins fall outside [Range[0], Range[1]), or during a
		/// running race.
		/// </summary>
		public static void roomInviteFriend(int pid, int modeId, int fromPid)
		{
			GLog.Log(string.Format("roomInviteFriend mode({0}) from({1})", modeId, fromPid));
			
			if (PlayerData.IsInBattle) {
				return;
			}
			
			FriendInfo friInfo = FriendInfoMgr.Instance.GetItemByPid(fromPid);
			if (friInfo == null) {
				return;
			}
			
			if (BootcampMgr.Instance.CheckBlockById(10058, true)) {
				return;
			}
			
			GameConfig.RaceData raceDate = GameConfig.Prop.propRoom2.Get(modeId);
			if (PlayerData.Coin < raceDate.Range[0] || PlayerData.Coin >= raceDate.Range[1]) {
				return;
			}

            if (RaceMapContainer.GetInstance != null && RaceMapContainer.GetInstance.IsJoiningMapRacing) {
                return;
            }
			// Accepting checks the entry fee again, since coins may have changed while the box was
			// open. It then opens race setup directly in the Race scene, or stores a redirect and
			// loads that scene.
			ExpendBox.Create(GameConfig.Prop.GetText(11791, friInfo.Name, raceDate.Name), 0, raceDate.Entry, () => 
        	{
				if (raceDate.Entry > PlayerData.Coin) {
					HintContainer.Create(GameConfig.Prop.GetText(10008));
					return;
				}
				
				if (Application.loadedLevelName.Equals("Race")) {
					if (RaceMapContainer.GetInstance != null) {
						RaceMapContainer.GetInstance.Hide();
					}
					RaceSetupPanel.Instance.Init(modeId);
            	} else {
            		RaceMain.raceState = RaceMain.RaceState.RaceWait;
            		RaceMain.raceStateData = new RaceRedirectData(){field = modeId};
            		UIWindowManager.LoadScene("Race");
            	}
        	}, () => {
				// Declining sends roomAckInvite with result 1 to the inviter.
				global::Server.Send(Server.roomAckInvite(1, fromPid));
			});
		}
		
		public static void roomAckInvite(int pid, int result, int fromPid)
		{
			GLog.Log(string.Format("roomAckInvite result({0}) from({1})", result, fromPid));
			
			FriendInfo friInfo = FriendInfoMgr.Instance.GetItemByPid(fromPid);
			if (friInfo != null) {
				HintContainer.Create(GameConfig.Prop.GetText(11792, friInfo.Name));
			}
		}
		#endregion
		
		/// <summary>
		/// Yell and broadcast messages become system banners only for race modes found in the room
		/// config.
		/// </summary>
		public static void roomYell(int pid, string name, int mode)
		{
			GameConfig.RaceData raceDate = GameConfig.Prop.propRoom2.Get(mode);
			if (raceDate != null) {
				BroadcastContainer.Create(BroadcastContainer.Type.System, GameConfig.Prop.GetText(11795, name, raceDate.Name));
			}
		}
		
		public static void roomBroadcast(int pid, int mode, int num)
		{
			GameConfig.RaceData raceDate = GameConfig.Prop.propRoom2.Get(mode);
			if (raceDate != null) {
				BroadcastContainer.Create(BroadcastContainer.Type.System, GameConfig.Prop.GetText(11796, raceDate.Name, num));
			}
		}

		/// <summary>
		/// Only type 0 is shown, as a battle log banner; other types are ignored.
		/// </summary>
		public static void loadBroadCast(int pid, int type, string jsonBattleLogs)
		{
			if (type == 0) {
				BroadcastContainer.CreateBattleLog(BroadcastContainer.Type.BattleLog, jsonBattleLogs);
			}
		}

		/*****************
		*   Rank
		********/
		public static void loadRankContest(int pid, string jsonRankList)
		{
			Loading.End();

			GLog.Log(string.Format("loadRankContest : jsonRankList={0}", jsonRankList));

			RankContestMgr mgr = RankContestMgr.Instance;
			mgr.LoadAll(jsonRankList);
		}

		public static void loadRankContestNew(int pid, string jsonRankList)
		{
			Loading.End();
			
			GLog.Log(string.Format("loadRankContestNew : jsonRankList={0}", jsonRankList));
			
			RankContestMgr mgr = RankContestMgr.Instance;
			mgr.LoadAllNew(jsonRankList);

            ContestMain contestMain = UnityEngine.Object.FindObjectOfType<ContestMain>();
            if (contestMain != null)
            {
                contestMain.UpdateNewReward();
                if (contestMain.IsBtnRankClicked)
                {
                    contestMain.OpenRankListContianer();
                }
            }

            FameMain fameCtn = UnityEngine.Object.FindObjectOfType<FameMain>();
            if(fameCtn != null)
            {
                fameCtn.UpdateNewReward();
                if (fameCtn.IsBtnRankClicked)
                {
                    fameCtn.OpenRankListContianer();
                }
            }
		}

		/// <summary>
		/// On code 0 the reward plays and the player's own rank entry records the server time as
		/// its fetch time. The other codes are ignored.
		/// </summary>
		public static void getRankGift(int pid, int code)
		{
			Loading.End();

			switch (code) {
			case 0: // succ
				RankContestRewardContainer tcn = UnityEngine.Object.FindObjectOfType<RankContestRewardContainer>();
				if (tcn != null) {
					tcn.GetReward();
				}

				RankInfo info = RankContestMgr.Instance.GetItemByPid(PlayerData.Pid);
				if (info != null) {
					info.FetchTm = GApplication.ServerTime;
				}
				break;
			case 1: // info been fetched
				break;
			case 2: // less than award
				break;
			}
		}
		
		public static void getRankGiftNew(int pid, int code)
		{
			Loading.End();
			
			switch (code) {
			case 0: // succ
				RankContestRewardContainerNew tcn = UnityEngine.Object.FindObjectOfType<RankContestRewardContainerNew>();
				if (tcn != null) {
					tcn.GetReward();
				}
				
				RankInfo info = RankContestMgr.Instance.GetItemByPidNew(PlayerData.Pid);
				if (info != null) {
					info.FetchTm = GApplication.ServerTime;
				}
				break;
			case 1: // info been fetched
				break;
			case 2: // less than award
				break;
			}
		}

		public static void getSelfRankContest(int pid, string jsonData)
		{
			GLog.Log(string.Format("getSelfRandContest : jsonRankList={0}", jsonData));
			
			RankContestMgr mgr = RankContestMgr.Instance;
			mgr.LoadSelfAround(jsonData);
		}
		
		public static void getSelfRankContestNew(int pid, string jsonData)
		{
			GLog.Log(string.Format("getSelfRandContestNew : jsonRankList={0}", jsonData));
			
			RankContestMgr mgr = RankContestMgr.Instance;
			mgr.LoadSelfAroundNew(jsonData);
		}
     
        #region Reward
        /// <summary>
        /// The previous reward id is read before either value is overwritten; inElite picks whether
        /// the elite or normal reward counter is updated.
        /// </summary>
        public static void getStageReward(int pid, int stageRewardId)
        {
            GLog.Log(string.Format("PlayerData.getStageReward:{0}", stageRewardId));

			int lastReward = PlayerData.FightStageReward;
			if(PlayerData.inElite)
				PlayerData.EliteStageReward = stageRewardId;
			else
				PlayerData.StageReward = stageRewardId;

            PVEStageReward panel = UnityEngine.Object.FindObjectOfType<PVEStageReward>();
            if (panel != null) {
                panel.GetReward();
                panel.UpdateView();
            }

            PVEMain main = UnityEngine.Object.FindObjectOfType<PVEMain>();
            // When the new reward is in a different group from the previous one, newStageGroup is
            // set, and on the PVE screen a notice for the previous group is shown and the level
            // icons redraw.
            StageRewardGroup group = GameConfig.Prop.propStageReward.GetGroupByRewardId(stageRewardId);
            if (group != null) {
                int gid = group.Id;
                int gid2 = GameConfig.Prop.propStageReward.GetGroupByRewardId(lastReward).Id;
                if (gid2 != gid) {
                    PlayerData.newStageGroup = gid;
                    if (main != null) {
                        PVEStageGroupNotice.CreateNotice(false, gid2);
                        main.UpdateAllLevelIcon();
                    }
                }
            }

            if (main != null) {
                main.CheckStageRewardStatus();
            }
        }
        #endregion

        #region GiftPack
        /// <summary>
        /// The code and id of a redeemed gift code go to the main screen's gift package input.
        /// </summary>
        public static void useCode(int pid, int code, int id)
        {
            MainContainer packageCtn = UnityEngine.Object.FindObjectOfType<MainContainer> ();
            if (packageCtn != null) {
                packageCtn.OnGiftPackageInputBack (code, id);
            }
        }
        #endregion

        #region NewSale
        /// <summary>
        /// Stores the extra tab data through PlayerData.
        /// </summary>
        public static void loadExtraTab(int pid, string jsonExtraTab)
        {
            GLog.Log(string.Format("loadExtraTab: {0}", jsonExtraTab));
            PlayerData.ChangeExtraTab(jsonExtraTab);
        }
        #endregion

        #region Goods&Shop
        /// <summary>
        /// type 2 replaces the recharge table and leaves the spinner open while store product data
        /// is still loading. Types 0, 1 and 5 refill the shop; other types change nothing but still
        /// end the spinner.
        /// </summary>
        public static void getGoods(int pid, int type, string jsonGoods)
        {
            GLog.Log(string.Format("getGoods : type={0}, jsonGoods={1}", type, jsonGoods));

            bool value = true;
            switch(type)
            {
                case 2:
                    string json = GalaxyUtility.StrUtility.ResetConfigToJson(jsonGoods);
                    GameConfig.RechargeData[] recharges = JsonMapper.ToObject<GameConfig.RechargeData[]>(json);
                    GameConfig.Prop.propRecharge.ResetData(recharges);

                    RechargeMain rechargeMain = UnityEngine.Object.FindObjectOfType<RechargeMain>();
                    if (rechargeMain != null) {
                        rechargeMain.ResetData(type, recharges);
                    }

                    if(!StoreManager.ProductDataLoaded())
                    {
                        value = false;
                    }
                    break;
                case 0:
                case 1:
                    ShopMain shopMain = UnityEngine.Object.FindObjectOfType<ShopMain>();
                    if (shopMain != null) {
                        shopMain.ResetData(type, jsonGoods);
                    }
                    break;
                case 5:
                    ShopMain shopMainBlack = UnityEngine.Object.FindObjectOfType<ShopMain> ();
                    if (shopMainBlack != null) {
                        shopMainBlack.ResetData (type, jsonGoods);
                    }
                    break;
            }

            if(value == true)
            {
                Loading.End();
                // With recharge data ready, a pending month card buy or extend click on the reward
                // screens is completed.
                if(type == 2)
                {
                    RewardMonthCardEmpty rewardMonthcardEmpty = UnityEngine.Object.FindObjectOfType<RewardMonthCardEmpty>();
                    if(rewardMonthcardEmpty != null && rewardMonthcardEmpty.BtnOperaClicked)
                    {
                        rewardMonthcardEmpty.BuyMonthCard();
                    }

                    RewardMonthCardInfo rewardMonthCardInfo = UnityEngine.Object.FindObjectOfType<RewardMonthCardInfo>();
                    if(rewardMonthCardInfo != null && rewardMonthCardInfo.BtnAddClicked)
                    {
                        rewardMonthCardInfo.AddMonthCard();
                    }
                }
            }
        }
        
        /// <summary>
        /// A purchase is offered to every open shop, recharge, month card and black market view,
        /// and each decides from type and goodsId whether it applies.
        /// </summary>
        public static void buyGoods(int pid, int type, int goodsId)
        {
            Loading.End();
            GLog.Log(string.Format("buyGoods success: type={0}, goodsId={1}", type, goodsId));
            
            ShopMain shopMain = UnityEngine.Object.FindObjectOfType<ShopMain>();
            if (shopMain != null) {
                shopMain.ResetData(type, goodsId);
            }

            RechargeMain rechargeMain = UnityEngine.Object.FindObjectOfType<RechargeMain>();
            if (rechargeMain != null) {
                rechargeMain.ResetData(type, goodsId);
            }

            RewardMonthCardPanel rewardMonthCard = UnityEngine.Object.FindObjectOfType<RewardMonthCardPanel>();
            if (rewardMonthCard != null) {
                rewardMonthCard.GetMoreReward(type, goodsId);
            }

            BlackCardGoodsContainer blackCardGoods = UnityEngine.Object.FindObjectOfType<BlackCardGoodsContainer> ();
            if (blackCardGoods != null) {
                blackCardGoods.ResetData (type, goodsId);
            }
        }
        
        /// <summary>
        /// Passes the transaction id to StoreManager to confirm the purchase.
        /// </summary>
        public static void appleBuy(int pid, string stransId)
        {
            GLog.Log(string.Format("OnAppleBuy {0}", stransId));
			StoreManager.ConfirmPurchasingProduct(stransId);
        }
        
        /// <summary>
        /// Only type 1 is handled: codes 1 and 2 show the same failure hint.
        /// </summary>
        public static void ackBuyGoods(int pid, int type, int id, int code)
        {
            Loading.End();
            
            switch(type)
            {
                case 1:
                    switch(code)
                    {
                        case 1:
                        case 2:
                            HintContainer.Create(GameConfig.Prop.GetText(13020));
                            break;
                    }
                    break;
            }
        }
        
        public static void getGoodsRefreshTime(int pid, string jsonData)
        {
            GLog.Log(string.Format("getGoodsRefreshTime {0}", jsonData));
            
            // Refresh hours are stored as a float array that the shop reads later.
            ShopMain.GoodsRefreshHour = JsonMapper.ToObject<float[]>(jsonData);
        }
        #endregion

        public static void training(int pid, int result)
        {
            // Results -1, 0 and 1 map to LOSE, DRAW and WIN. For any other value ret keeps the
            // cast of result + 1, and a log line is written.
            TrainMain.TRAIN_RESULT ret = (TrainMain.TRAIN_RESULT)( result + 1);
            switch(result)
            {
            case -1:
                ret = TrainMain.TRAIN_RESULT.LOSE;
                break;
            case 0:
                ret = TrainMain.TRAIN_RESULT.DRAW;
                break;
            case 1:
                ret = TrainMain.TRAIN_RESULT.WIN;
                break;
            default:
                GLog.Log("shouldn't reach here! train result should be either -1 or 0 or 1!");
                break;
            }

            GLog.Log("get training result from server");

            // The result goes to the TrainMain component on the "UI Root" object.
            GameObject.Find("UI Root").GetComponent<TrainMain>().EnterTrainBattle(ret);
        }
    }
}
