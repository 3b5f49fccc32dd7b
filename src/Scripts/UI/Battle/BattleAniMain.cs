/*
 * Runs the battle screen's card animations on NGUI widgets that Awake finds by hierarchy path.
 * Cards move between each side's source pile, a center show grid, the hands and the drop grids
 * through chained tweens, and each tween's one-shot onFinished delegate calls the next step. Both
 * sides are chosen by a bool: true means the own side and false means the opponent. Shared state
 * includes the remaining-card counters, the single shown card mShowCard with
 * Battle.Instance.showCard as its guard, and two bool-keyed flag maps that gate the fight start. A
 * shown card's follow-up step travels as a method name in its tag and is run by Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleAniMain : MonoBehaviour
{
	private BattlePlayerInfoPanel ownPlayerInfoPanel;
	private BattlePlayerInfoPanel oppPlayerInfoPanel;
	private UIShortcutGrid ownDropCardGrid;
	private UIShortcutGrid oppDropCardGrid;
	private UIShortcutGrid ownCardShowGrid;
	private UIShortcutGrid ownCardDownGrid;
	private UIShortcutGrid ownDropCardShowGrid;
	private UIShortcutGrid oppCardDownGrid;
	private UIShortcutGrid oppDropCardShowGrid;
	private BattleGambleCoin gambleCoin;
	private UIButton buttonRule;
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	/// <summary>
	/// When a drop grid holds this many cards, or its pile sprite is already visible, the
	/// reposition handler destroys the grid's cards and shows the pile sprite instead.
	/// </summary>
	public int maxDropCount = 5;
	/// <summary>
	/// Depth step between stacked cards, so the card at position n sits n * cardDepth in front
	/// (with the default of 20, the third card is at 60).
	/// </summary>
	public int cardDepth = 20;
	/// <summary>
	/// Counts cards drawn in the current round for each side and staggers their depth; StartRound
	/// resets both counters.
	/// </summary>
	private int ownCardNum;
	private int oppCardNum;
	private int mOppCardTotalCount;
	/// <summary>
	/// Cards left in each source pile. Drawing decrements the count and putting a card back
	/// increments it, and the info panel uses the value as the pile slot index.
	/// </summary>
	private int mOwnCardRemain;
	private int mOppCardRemain;
	/// <summary>
	/// -1 means no waiting message is pending. Otherwise it holds the RealTime at which the label
	/// was scheduled or shown.
	/// </summary>
	private float waitingTm = -1.0f;
	private float showOwnCardTime = 0.5f;
	private float showOppCardTime = 1.0f;
	private float putCardDownTime = 0.2f;
	private float tweenTime = 0.3f;
	/// <summary>
	/// waitingDuration is the delay before the waiting label appears, and waitingShow is the
	/// minimum time it stays visible once shown.
	/// </summary>
	private float waitingDuration = 2.0f;
	private float waitingShow = 2.0f;
	private float tipsDuration = 5.0f;
	private GameObject prefab;
	private UISprite spriteOwnDrop;
	private UISprite spriteOppDrop;
	private UILabel labelWaiting;
	private BattleStep mBattleStep;
	private UIShortcutCardBattle mShowCard;
	/// <summary>
	/// Becomes true per side once that side's card set is placed, and both must be true before
	/// CheckToFightStart goes further.
	/// </summary>
	private Dictionary<bool, bool> placeCardSet = new Dictionary<bool, bool>();
	/// <summary>
	/// Filled in Start. Entries start true when the gamble coin is hidden, so the fight start does
	/// not wait for coins that will never be placed.
	/// </summary>
	private Dictionary<bool, bool> placeGambleCoin = new Dictionary<bool, bool>();

	public AudioClip cardEnter;
	public AudioClip cardLeave;

	private Animation aniCardOppSourceEnter;
	private Animation aniCardOwnSourceEnter;
	private Animation aniCardRecordEnter;
	private Animation aniCardOppHandEnter;
	private Animation aniCardOwnHandEnter;
	private Animation aniGambleCoin;

	/// <summary>
	/// These strings are the names of this class's step methods, stored in a shown card's tag and
	/// later run through Invoke, so renaming any of those methods breaks the lookup.
	/// </summary>
	public static string DROP_SHOW_CARD = "DropShowCard";
	public static string PUT_BACK_SHOW_CARD = "PutBackShowCard";
	public static string MOVE_SHOW_CARD_TO_HAND = "MoveShowCardToHand";
	public static string MOVE_SHOW_CARD_TO_FIELD = "MoveShowCardToField";

	public BattlePlayerInfoPanel GetPlayerInfo(bool isActive)
	{
		if (isActive) {
			return ownPlayerInfoPanel;
		} else {
			return oppPlayerInfoPanel;
		}
	}

	public UIShortcutGrid GetDropCardGrid(bool isActive)
	{
		if (isActive) {
			return ownDropCardGrid;
		} else {
			return oppDropCardGrid;
		}
	}

	public BattleGambleCoin GambleCoin {
		get {
			return gambleCoin;
		}
	}

	public int OppCardTotalCount {
		get { 
			return mOppCardTotalCount;
		}
	}

	public int OwnCardRemain {
		get {
			return mOwnCardRemain;
		}
	}

	public int OppCardRemain {
		get {
			return mOppCardRemain;
		}
	}


	public GameObject Prefab {
		get {
			return prefab;
		}
	}

	public UISprite SpriteOwnDrop {
		get {
			return spriteOwnDrop;
		}
	}

	public UISprite SpriteOppDrop {
		get {
			return spriteOppDrop;
		}
	}

	void Awake()
	{
		// Every lookup depends on the prefab's child paths, and a missing child makes the chained
		// GetComponent call throw.
		ownPlayerInfoPanel = transform.FindChild ("AnchorBottomRight/OwnBattlePanel").GetComponent<BattlePlayerInfoPanel> ();
		ownPlayerInfoPanel.Init (true);
		spriteOwnDrop = transform.FindChild ("AnchorLeft/OwnCardDrop").GetComponent<UISprite> ();
		ownDropCardGrid = spriteOwnDrop.transform.FindChild ("Grid").GetComponent<UIShortcutGrid> ();
		// The drop pile sprite stays hidden until that side's drop grid first overflows in the
		// reposition handler.
		spriteOwnDrop.enabled = false;
		ownCardShowGrid = transform.FindChild("AnchorCenter/CenterPanel/OwnGridShow").GetComponent<UIShortcutGrid>();
		ownCardDownGrid = transform.FindChild("AnchorCenter/CenterPanel/OwnGridDown").GetComponent<UIShortcutGrid>();
		ownDropCardShowGrid = transform.FindChild("AnchorCenter/CenterPanel/OwnDropGridShow").GetComponent<UIShortcutGrid>();

		oppPlayerInfoPanel = transform.FindChild ("AnchorTopRight/OppBattlePanel").GetComponent<BattlePlayerInfoPanel> ();
		oppPlayerInfoPanel.Init (false);
		spriteOppDrop = transform.FindChild ("AnchorLeft/OppCardDrop").GetComponent<UISprite> ();
		oppDropCardGrid = spriteOppDrop.transform.FindChild ("Grid").GetComponent<UIShortcutGrid> ();
		spriteOppDrop.enabled = false;
		oppDropCardShowGrid = transform.FindChild("AnchorCenter/CenterPanel/OppDropGridShow").GetComponent<UIShortcutGrid>();
		oppCardDownGrid = transform.FindChild("AnchorTop/OppGridDown").GetComponent<UIShortcutGrid>();

		gambleCoin = transform.Find ("AnchorTopRight/Battle_Gamble_Coin").GetComponent<BattleGambleCoin> ();
		gambleCoin.MoneyType = (int)MoneyType.MT_GOLD;
		UIEventListener.Get(gambleCoin.gameObject).onClick = OnClickGambleCoin;

		buttonRule = transform.Find ("AnchorRight/ButtonBattleRule").GetComponent<UIButton> ();
		UIEventListener.Get(buttonRule.gameObject).onClick = OnClickButtonBattleRule;

		labelWaiting = transform.FindChild ("AnchorCenter/LabelWaiting").GetComponent<UILabel> ();
		labelWaiting.gameObject.SetActive (false);

		// Each anchor carries an Animation whose named clips are played by the Enter methods
		// below.
		aniCardOppSourceEnter = transform.FindChild ("AnchorTopRight").GetComponent<Animation> ();
		aniCardOwnSourceEnter = transform.FindChild ("AnchorBottomRight").GetComponent<Animation> ();
		aniCardRecordEnter = transform.FindChild ("AnchorLeft").GetComponent<Animation> ();
		aniCardOppHandEnter = transform.FindChild ("AnchorTop").GetComponent<Animation> ();
		aniCardOwnHandEnter = transform.FindChild ("AnchorBottom").GetComponent<Animation> ();
		aniGambleCoin = transform.Find ("AnchorRight").GetComponent<Animation> ();
		prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Card_Battle");

		// Both sides start with their card set unplaced, and OnPlaceCardSet flips the entries.
		placeCardSet.Add (true, false);
		placeCardSet.Add (false, false);
	}

	void Start()
	{
		// show
		int modeId = Battle.Instance.ModeId;
		// The gamble coin shows only in mode 1 when the field's reward coin is even: a reward of
		// 30 shows it and 25 hides it.
		int fieldId = Battle.Instance.FieldId;
		bool show = modeId == 1;
		if (show) {
			GameConfig.MatchData matchProp = GameConfig.Prop.propMatch.Get (fieldId);
			show &= matchProp.Reward.Coin % 2 == 0;
		}
		gambleCoin.gameObject.SetActive (show);
		placeGambleCoin.Add (true, !show);
		placeGambleCoin.Add (false, !show);

		// The rule button is shown only when the bootcamp block check returns false.
		show = !BootcampMgr.Instance.CheckBlockById (10049, true); // bootcamp
		buttonRule.gameObject.SetActive (show);

		// In watch mode, the own show grid and own down grid get this fixed rotation.
		if (Battle.Instance.watchMode) {
			Quaternion qua = new Quaternion (0, -180, 0, 1);
			ownCardShowGrid.transform.rotation = qua;
			ownCardDownGrid.transform.rotation = qua;
		}
	}
	
	void OnClickGambleCoin(GameObject go)
	{
		ShowGambleCoinTips ();
	}

	protected void ShowGambleCoinTips()
	{
		BattleTips tips = BattleTips.Create (gambleCoin.GetComponent<UISprite>(), GameConfig.Prop.GetText(11331));
		// The tip hides itself after tipsDuration seconds through a by-name Invoke on the tip
		// object.
		tips.Invoke ("Hide", tipsDuration);
	}

	private void OnClickButtonBattleRule(GameObject go)
	{
		// Acts as a toggle: an open rule container is hidden, and otherwise the singleton is
		// opened and filled with the rule list.
		BattleRuleContainer container = FindObjectOfType<BattleRuleContainer>();
		if (container != null) {
			container.Hide();
			return;
		} 
		container = BattleRuleContainer.Instance;
		container.UpdateView(GameConfig.DefineValue.battleRuleList);
	}
	
	/// <summary>
	/// Destroys every card in both drop grids, in the panels of the center show grids, and directly
	/// under this object. It then hides both pile sprites and clears both info panels.
	/// </summary>
	public void ClearHistory()
	{
		foreach(Transform trans in ownDropCardGrid.GetChildList())
		{
			NGUITools.Destroy(trans.gameObject);
		}
		spriteOwnDrop.enabled = false;
		foreach(Transform trans in oppDropCardGrid.GetChildList())
		{
			NGUITools.Destroy(trans.gameObject);
		}
		spriteOppDrop.enabled = false;
		UIPanel panel = ownDropCardShowGrid.GetComponentInParent<UIPanel> ();
		foreach(UIShortcutCardBattle shortcut in panel.GetComponentsInChildren<UIShortcutCardBattle>())
		{
			NGUITools.Destroy(shortcut.gameObject);
		}		
		panel = oppDropCardShowGrid.GetComponentInParent<UIPanel> ();
		foreach(UIShortcutCardBattle shortcut in panel.GetComponentsInChildren<UIShortcutCardBattle>())
		{
			NGUITools.Destroy(shortcut.gameObject);
		}		
		panel = ownCardShowGrid.GetComponentInParent<UIPanel> ();
		foreach(UIShortcutCardBattle shortcut in panel.GetComponentsInChildren<UIShortcutCardBattle>())
		{
			NGUITools.Destroy(shortcut.gameObject);
		}
		foreach(Transform trans in transform)
		{
			UIShortcutCardBattle shortcut = trans.GetComponent<UIShortcutCardBattle> ();
			if(shortcut != null)
			{
				NGUITools.Destroy(shortcut.gameObject);
			}
		}
		ownPlayerInfoPanel.Clear ();
		oppPlayerInfoPanel.Clear ();
		// With no argument this cancels every pending Invoke on this component, including
		// PutDownCard, the shown card's next step and the waiting label.
		CancelInvoke ();
	}

	/// <summary>
	/// Starts all three entry clips together and returns the longest length so the caller can wait
	/// for them; clips of 0.5, 0.8 and 0.6 return 0.8.
	/// </summary>
	public float SourcePanelEnter()
	{
		float time = 0;
		float tm = aniCardOppSourceEnter.GetClip("BattleCardSourceOppPanelEnter").length;
		if (tm > time) {
			time = tm;
		}
		aniCardOppSourceEnter.Play ("BattleCardSourceOppPanelEnter");

		tm = aniCardOwnSourceEnter.GetClip("BattleCardSourceOwnPanelEnter").length;
		if (tm > time) {
			time = tm;
		}
		aniCardOwnSourceEnter.Play ("BattleCardSourceOwnPanelEnter");

		tm = aniGambleCoin.GetClip("GambleCoinEnter").length;
		if (tm > time) {
			time = tm;
		}
		aniGambleCoin.Play ("GambleCoinEnter");

		return time;
	}

	public float RecordPanelEnter()
	{
		float time = aniCardRecordEnter.GetClip("BattleCardRecordEnter").length;
		aniCardRecordEnter.Play ("BattleCardRecordEnter");
		return time;
	}

	/// <summary>
	/// Same longest-clip rule as SourcePanelEnter, applied to the two hand-panel clips.
	/// </summary>
	public float HandPanelEnter()
	{
		float time = 0;
		float tm = aniCardOppHandEnter.GetClip("BattleCardHandOppPanelEnter").length;
		if (tm > time) {
			time = tm;
		}
		aniCardOppHandEnter.Play ("BattleCardHandOppPanelEnter");

		tm = aniCardOwnHandEnter.GetClip("BattleCardHandOwnPanelEnter").length;
		if (tm > time) {
			time = tm;
		}
		aniCardOwnHandEnter.Play ("BattleCardHandOwnPanelEnter");

		return time;
	}

	/// <summary>
	/// Searches only under ownCardDownGrid and keeps the cards whose IsActive matches the requested
	/// side.
	/// </summary>
	public List<UIShortcutCardBattle> GetAllShortcut(bool isActive)
	{
		List<UIShortcutCardBattle> cardList = new List<UIShortcutCardBattle>();
		foreach (UIShortcutCardBattle shortcut in ownCardDownGrid.GetComponentsInChildren<UIShortcutCardBattle>()) {
			if (shortcut.IsActive == isActive) {
				cardList.Add(shortcut);
			}
		}
		return cardList;
	}

	public void FightStart(int ownCardCount, int oppCardCount)
	{
		// The opponent's total is set to its starting count.
		UpdateTotalCount (ownCardCount, oppCardCount, oppCardCount);
		Battle battle = Battle.Instance;
        BattleVsMain.Instance.UpdateView(battle.oppInfo, battle.ownInfo, battle.FieldId);
	}

	public void UpdateTotalCount(int ownCardCount, int oppCardCount, int oppTotal)
	{
		mOwnCardRemain = ownCardCount;
		mOppCardRemain = oppCardCount;
		mOppCardTotalCount = oppTotal;
		// The reposition handlers are attached here, so this must run before any card reaches a
		// drop grid, or overflow trimming and restacking will not happen.
		ownDropCardGrid.onReposition = OnOwnDroppedCardReposition;
		oppDropCardGrid.onReposition = OnOppDroppedCardReposition;
	}

	public void PlacePortrait(UIButton oppPortrait, UIButton ownPortrait)
	{
		oppPlayerInfoPanel.PlacePortrait (oppPortrait);
		ownPlayerInfoPanel.PlacePortrait (ownPortrait);
		RecordPanelEnter ();
	}

	public void PlaceCardSet(UISprite spriteStar, bool isActive)
	{
		if (isActive) {
			ownPlayerInfoPanel.PlaceCardSet (spriteStar);
		} else {
			oppPlayerInfoPanel.PlaceCardSet (spriteStar);
		}
	}

	/// <summary>
	/// Flies a coin effect to the gamble coin, which adds the amount after 0.8 seconds, and counts
	/// the source label down to 0 over 0.5 seconds. When the flight finishes, the callback marks
	/// this side's coin as placed.
	/// </summary>
	public void PlaceGambleCoin(bool isActive, MoneyReward coins)
	{
		int num = coins.GetNum();
		UIFlyTo.Begin (coins.gameObject, gambleCoin.MoneyReward.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
		gambleCoin.IncreaseNumAfterSeconds (0.8f, num);
		UILabelCounter.Begin (coins.LabelCount, 0.5f, 0);
		if (isActive) {
			coins.GetComponent<UIFlyTo>().onAnimFinished = OnPlaceOwnGambleCoin;
		} else {
			coins.GetComponent<UIFlyTo>().onAnimFinished = OnPlaceOppGambleCoin;
		}
	}

	/// <summary>
	/// After the own coin lands, a true result means the other coin is still missing, so the
	/// opponent's coin is placed next.
	/// </summary>
	void OnPlaceOwnGambleCoin()
	{
		placeGambleCoin [true] = true;
		if (CheckToFightStart()) {
			BattleVsMain battle = BattleVsMain.Instance;
			battle.PlaceGambleCoin(false);
		}
	}

	void OnPlaceOppGambleCoin()
	{
		placeGambleCoin [false] = true;
		if (CheckToFightStart()) {
			BattleVsMain battle = BattleVsMain.Instance;
			battle.PlaceGambleCoin(true);
		}
	}

	/// <summary>
	/// Marks this side's card set as placed and starts its panel with the remaining count. Once
	/// both sets are placed, a true result from CheckToFightStart starts coin placement beginning
	/// with this side.
	/// </summary>
	public void OnPlaceCardSet(bool isActive)
	{
		placeCardSet [isActive] = true;

		if (isActive) {
			ownPlayerInfoPanel.FightStart(mOwnCardRemain);
		} else {
			oppPlayerInfoPanel.FightStart (mOppCardRemain);
		}

		if (CheckToFightStart()) {
			BattleVsMain battle = BattleVsMain.Instance;
			battle.PlaceGambleCoin(isActive);
		}
	}

	/// <summary>
	/// Has three outcomes. It returns false while any card set is missing, and true when the sets
	/// are done but a coin is not, telling the caller to place a coin. When every flag is set it
	/// runs OnFightStart itself and returns false.
	/// </summary>
	private bool CheckToFightStart()
	{
		foreach (var kvp in placeCardSet) {
			if (!kvp.Value) {
				return false;
			}
		}
		foreach (var kvp in placeGambleCoin) {
			if (!kvp.Value) {
				return true;
			}
		}
		OnFightStart ();
		return false;
	}

	/// <summary>
	/// Destroys the UITopPanel that holds the versus view. It then opens the swap panel if cards
	/// are not yet swapped, reusing an existing one, or else shows the waiting text when the
	/// opponent is still swapping. Finally it plays the hand-panel entries.
	/// </summary>
	private void OnFightStart()
	{
        BattleVsMain battle = BattleVsMain.Instance;
        UITopPanel top = battle.GetComponentInParent<UITopPanel>();
        NGUITools.Destroy(top.gameObject);

        if( !Battle.Instance.swappedCard ) {
            BattleSwapCardPanel swapped = FindObjectOfType<BattleSwapCardPanel>();
            if( swapped == null ) {
                swapped = BattleSwapCardPanel.Create();
            }
        } else {
            if (Battle.Instance.NeedWaitOppSwapCard() ) {
                ShowWaiting(11317);
            }
        }
		HandPanelEnter ();
	}

	public void StartRound()
	{
		// Resets the per-round depth stagger and hides any waiting label.
		ownCardNum = 0;
		oppCardNum = 0;
		HideWaiting ();
	}

	/// <summary>
	/// Draws from the source pile, which lowers the remaining count. An own card tweens into the
	/// show grid, then ShowGetCard and PutDownCard move it to the down grid and into the hand. An
	/// opponent card tweens straight to its down grid and then into the hand. With cardDepth 20,
	/// the second card of a round is brought forward by 20.
	/// </summary>
	public void GetCard(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = GetCardFromSource (isActive, cardId);
		NGUITools.PlaySound (cardEnter);

		if (isActive) {
			shortcut.ForwardDepth(ownCardNum * cardDepth);
			shortcut.transform.parent = NGUITools.FindInParents<UIPanel>(ownCardShowGrid.transform).transform;
			NGUITools.MarkParentAsChanged(shortcut.gameObject);
			// The delegate's parameter carries the card into the callback, and oneShot removes the
			// delegate after it fires.
			EventDelegate del = new EventDelegate(ShowGetCard);
			del.oneShot = true;
			del.parameters[0].obj = shortcut;
			TweenTransform tween = TweenTransform.Begin(shortcut.gameObject, tweenTime, shortcut.transform, ownCardShowGrid.transform);
			tween.onFinished.Add(del);
			ownCardNum++;
		} else {
			shortcut.ForwardDepth(oppCardNum * cardDepth);
			shortcut.transform.parent = transform;
			NGUITools.MarkParentAsChanged(shortcut.gameObject);
			EventDelegate del = new EventDelegate(MoveCardToHand);
			del.oneShot = true;
			del.parameters[0].obj = shortcut;
			TweenTransform tween = TweenTransform.Begin(shortcut.gameObject, tweenTime, shortcut.transform, oppCardDownGrid.transform);
			tween.onFinished.Add(del);
			oppCardNum++;	
		}
	}
	
	public void ShowGetCard(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null) {
			return;
		}
		// Parenting the card under the grid ends the tween phase, and PutDownCard then runs after
		// showOwnCardTime.
		shortcut.transform.parent = ownCardShowGrid.transform;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		Invoke ("PutDownCard", showOwnCardTime);
	}

	public void PutDownCard()
	{
		// Takes whichever card is found first under the show grid rather than a specific one, so
		// each scheduled call moves one card out.
		UIShortcutCardBattle shortcut = ownCardShowGrid.GetComponentInChildren<UIShortcutCardBattle>();
		if (shortcut == null) {
			return;
		}
		shortcut.transform.parent = NGUITools.FindInParents<UIPanel>(shortcut.transform).transform;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		EventDelegate del = new EventDelegate(MoveCardToHand);
		del.oneShot = true;
		del.parameters[0].obj = shortcut;
		TweenTransform tween = TweenTransform.Begin(shortcut.gameObject, putCardDownTime, shortcut.transform, ownCardDownGrid.transform);
		tween.onFinished.Add(del);
	}

	public void MoveCardToHand(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null) {
			return;
		}
		// Enabling the collider makes the card clickable once it arrives.
		shortcut.collider2D.enabled = true;
		if (shortcut.IsActive) {
			BattleSwapCardPanel swapped = FindObjectOfType<BattleSwapCardPanel>();
			// While the swap panel is open and the swap is not done, own cards go to the swap
			// panel with scale and rotation reset. Otherwise they join the battle hand.
			if (swapped != null && !Battle.Instance.swappedCard) {
				swapped.AddShortcut(shortcut);
				shortcut.transform.localScale = Vector3.one;
				shortcut.transform.localRotation = Quaternion.identity;
			} else {
				Battle.Instance.battle2D.AddOwnHandCard(shortcut);
			}
			NGUITools.MarkParentAsChanged(shortcut.gameObject);
		} else {
			Battle.Instance.battle2D.AddOppHandCard(shortcut);
			NGUITools.MarkParentAsChanged(shortcut.gameObject);
		}
	}

	/// <summary>
	/// The drop is three chained 0.2-second stages: rotate to the drop grid's rotation, scale to
	/// its scale in DropCardPutDown, then move into the grid in MoveToTrash.
	/// </summary>
	public void DropCard(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null) {
			return;
		}
		NGUITools.PlaySound (cardLeave);
		EventDelegate del = new EventDelegate(DropCardPutDown);
		del.oneShot = true;
		del.parameters[0].obj = shortcut;
		shortcut.transform.parent = transform;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		UIShortcutGrid grid = ownDropCardGrid;
		if (!shortcut.IsActive) {
			grid = oppDropCardGrid;
		}
		TweenRotation tween = TweenRotation.Begin(shortcut.gameObject, putCardDownTime, grid.transform.localRotation);
		tween.onFinished.Add (del);
	}

	public void DropCardPutDown(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null) {
			return;
		}
		EventDelegate del = new EventDelegate(MoveToTrash);
		del.oneShot = true;
		del.parameters[0].obj = shortcut;
		UIShortcutGrid grid = ownDropCardGrid;
		if (!shortcut.IsActive) {
			grid = oppDropCardGrid;
		}
		TweenScale tween = TweenScale.Begin(shortcut.gameObject, putCardDownTime, grid.transform.localScale);
		tween.onFinished.Add (del);
	}

	public void MoveToTrash(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null) {
			return;
		}
		UIShortcutGrid grid = ownDropCardGrid;
		if (!shortcut.IsActive) {
			grid = oppDropCardGrid;
		}
		shortcut.transform.parent = grid.transform;
		NGUITools.MarkParentAsChanged (shortcut.gameObject);
		// The card is now the grid's last child, so with 3 children the target depth is 60, and
		// ForwardDepth receives the difference from its current depth.
		int num = grid.transform.childCount;
		int depth = num * cardDepth;
		int cur = shortcut.Depth;
		shortcut.ForwardDepth (depth - cur);
		// The requested layout pass leads to the reposition handler set in UpdateTotalCount, which
		// either trims or restacks the grid.
		grid.repositionNow = true;
		NGUITools.PlaySound (cardEnter);
	}

    /// <summary>
    /// Once the pile sprite is visible, every later reposition destroys all cards in the grid.
    /// Otherwise cards are restacked by index at 20, 40, 60 and so on. With maxDropCount 5, four
    /// cards restack and a fifth clears the grid.
    /// </summary>
    private void OnOwnDroppedCardReposition()
    {
        UIShortcutGrid grid = ownDropCardGrid;
        UISprite sprite = spriteOwnDrop;
        int count = grid.transform.childCount;
        if (sprite.enabled || count >= maxDropCount) {
            foreach (Transform trans in grid.GetChildList()) {
                NGUITools.Destroy(trans.gameObject);
            }
            sprite.enabled = true;
        } else { 
            for(int i = 0; i < count; i++)
            {
                Transform trans = grid.GetChild(i);
                UIShortcutCardBattle card = trans.GetComponent<UIShortcutCardBattle>();
                int depth = (i + 1) * cardDepth;
                int cur = card.Depth;
                card.ForwardDepth(depth - cur);
            }
        }
    }

    /// <summary>
    /// Mirrors OnOwnDroppedCardReposition for the opponent's drop grid and pile sprite.
    /// </summary>
    private void OnOppDroppedCardReposition()
    {
        UIShortcutGrid grid = oppDropCardGrid;
        UISprite sprite = spriteOppDrop;
        int count = grid.transform.childCount;
        if (sprite.enabled || count >= maxDropCount) {
            foreach (Transform trans in grid.GetChildList()) {
                NGUITools.Destroy(trans.gameObject);
            }
            sprite.enabled = true;
        } else { 
            for (int i = 0; i < count; i++)
            {
                Transform trans = grid.GetChild(i);
                UIShortcutCardBattle card = trans.GetComponent<UIShortcutCardBattle>();
                int depth = (i + 1) * cardDepth;
                int cur = card.Depth;
                card.ForwardDepth(depth - cur);
            }
        }
    }

	public UIShortcutCardBattle GetCardFromDrop(bool isActive, int cardId)
	{
		UIShortcutGrid grid = ownDropCardGrid;
		if (!isActive) {
			grid = oppDropCardGrid;
		}
		UIShortcutCardBattle shortcut = null;
		int count = grid.transform.childCount;
		if (count > 0) {
			// The random value in [0,1] is scaled and rounded. With 3 cards the index is 0 below
			// 0.25, 2 from 0.75 up, and 1 in between, so the middle card is twice as likely.
			int index = Mathf.RoundToInt (Random.Range (0, 1f) * (count - 1));
			Transform trans = grid.GetChild(index);
			shortcut = trans.GetComponent<UIShortcutCardBattle>();
		} else {
			// An empty grid yields a fresh card from the prefab, and the card is rebuilt with the
			// new cardId either way.
			GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
			shortcut = go.GetComponent<UIShortcutCardBattle>();
		}
		shortcut.Init (cardId, isActive);
		shortcut.UpdateView ();
		if (count > 0) {
			grid.repositionNow = true;
		}
		return shortcut;
	}

	public UIShortcutCardBattle CreateCardFromLeft(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = null;

		GameObject go = NGUITools.AddChild (gameObject, prefab);
		shortcut = go.GetComponent<UIShortcutCardBattle>();
		// A produced card starts at local x -460 under this object, and ShowCard then tweens it to
		// the show grid.
		go.transform.localPosition = new Vector3 (-460.0f, 0, 0);
		shortcut.Init (cardId, isActive);
		shortcut.UpdateView ();
		return shortcut;
	}

	public UIShortcutCardBattle GetCardFromSource(bool isActive, int cardId)
	{
		BattlePlayerInfoPanel infoPanel;
		int index;
		if (isActive) {
			// The count is decremented before it is used as the slot index, so with 10 remaining
			// the card comes from slot 9 and 9 remain.
			mOwnCardRemain--;
			infoPanel = ownPlayerInfoPanel;
			index = mOwnCardRemain;
		} else {
			mOppCardRemain--;
			infoPanel = oppPlayerInfoPanel;
			index = mOppCardRemain;
		}
		UIShortcutCardBattle card = infoPanel.CreateNewCard(index, prefab);
		card.Init (cardId, isActive);
		card.UpdateView ();
		return card;
	}
	
	public void ShowCard(UIShortcutCardBattle shortcut, string nextStepName)
	{
		NGUITools.PlaySound (cardEnter);
		// While this flag is set, the step methods accept the shown card, and each clears the flag
		// so its step runs once.
		Battle.Instance.showCard = true;
		UIShortcutGrid grid = ownDropCardShowGrid;
		// The card is parented under the panel of the own drop show grid whatever its side, before
		// the target grid is chosen.
		shortcut.transform.parent = NGUITools.FindInParents<UIPanel>(grid.transform).transform;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		if (!shortcut.IsActive) {
			grid = oppDropCardShowGrid;
		} 
		EventDelegate del = new EventDelegate(ShowCardDone);
		del.oneShot = true;
		del.parameters[0].obj = shortcut;
		// The next step's method name rides in the card's tag until ShowCardDone reads it.
		shortcut.tag = nextStepName;
		TweenTransform tween = TweenTransform.Begin(shortcut.gameObject, tweenTime, shortcut.transform, grid.transform);
		tween.AddOnFinished (del);
	}

	public void ShowCardDone(UIShortcutCardBattle shortcut = null)
	{
		if (shortcut == null) {
			return;
		}
		string nextStepName = shortcut.tag;
		UIShortcutGrid grid = ownDropCardShowGrid;
		// The shown card lingers 0.5 seconds for the own side and 1.0 second for the opponent
		// before the named step runs.
		float time = showOwnCardTime;
		if (!shortcut.IsActive) {
			grid = oppDropCardShowGrid;
			time = showOppCardTime;
		}
		shortcut.transform.parent = grid.transform;
		NGUITools.MarkParentAsChanged(shortcut.gameObject);
		// Only one shown card is tracked, so a second ShowCard that completes before the step runs
		// replaces it.
		mShowCard = shortcut;
		Invoke (nextStepName, time);
	}

	public void MoveShowCardToHand()
	{
		if (!Battle.Instance.showCard || mShowCard == null) {
			return;
		}
		Battle.Instance.showCard = false;
		MoveCardToHand (mShowCard);
		mShowCard = null;
	}

	public void MoveShowCardToField()
	{
		if (!Battle.Instance.showCard || mShowCard == null) {
			return;
		}
		// Only the flag is cleared and mShowCard stays set; RemoveShowCard returns it and clears
		// the reference.
		Battle.Instance.showCard = false;
	}

	public UIShortcutCardBattle RemoveShowCard()
	{
		UIShortcutCardBattle card = mShowCard;
		mShowCard = null;
		return card;
	}

	public void DropShowCard()
	{
		// There is no null check on mShowCard here because DropCard returns on null.
		if (!Battle.Instance.showCard) {
			return;
		}
		Battle.Instance.showCard = false;
		DropCard (mShowCard);
		mShowCard = null;
	}

	public void PutBackShowCard()
	{
		if (!Battle.Instance.showCard) {
			return;
		}
		Battle.Instance.showCard = false;
		PutBackCard (mShowCard);
		mShowCard = null;
	}

	public void PutBackCard(UIShortcutCardBattle shortcut)
	{
		if (shortcut == null) {
			return;
		}
		if (shortcut.IsActive) {
			// The count is incremented before flying, so with 9 remaining the card is sent to the
			// source with 10.
			mOwnCardRemain++;
			ownPlayerInfoPanel.FlyToCardSource(shortcut, mOwnCardRemain);
		} else {
			mOppCardRemain++;
			oppPlayerInfoPanel.FlyToCardSource(shortcut, mOppCardRemain);
		}
	}

	/// <summary>
	/// Takes a card from the drop grid, shows it, and then drops it back through DropShowCard.
	/// </summary>
	public void ShowDroppedCard(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = GetCardFromDrop (isActive, cardId);
		ShowCard (shortcut, DROP_SHOW_CARD);
	}

	/// <summary>
	/// Restarted, recovered and produced cards add their cost to that side's card set cost before
	/// being shown.
	/// </summary>
	public void ShowCardRestart(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = GetCardFromDrop (isActive, cardId);
		if (isActive) {
			Battle.Instance.battle2D.OwnCardSetCost += shortcut.Cost;
		} else {
			Battle.Instance.battle2D.OppCardSetCost += shortcut.Cost;
		}
		ShowCard (shortcut, PUT_BACK_SHOW_CARD);
	}

	public void RecoverCard(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = GetCardFromDrop(isActive, cardId);
		if (isActive) {
			Battle.Instance.battle2D.OwnCardSetCost += shortcut.Cost;
		} else {
			Battle.Instance.battle2D.OppCardSetCost += shortcut.Cost;
		}
		ShowCard(shortcut, MOVE_SHOW_CARD_TO_HAND);
	}

    /// <summary>
    /// Shows a card from the drop grid, then only releases the show flag through
    /// MoveShowCardToField.
    /// </summary>
    public void RevivalCard(bool isActive, int cardId)
    {
        UIShortcutCardBattle shortcut = GetCardFromDrop(isActive, cardId);
        ShowCard(shortcut, MOVE_SHOW_CARD_TO_FIELD);
    }

    /// <summary>
    /// ShowSourceCard shows a drawn card and returns it to the source, while FetchCard below shows
    /// it and then moves it into the hand.
    /// </summary>
    public void ShowSourceCard(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = GetCardFromSource (isActive, cardId);
		ShowCard (shortcut, PUT_BACK_SHOW_CARD);
	}

	public void FetchCard(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = GetCardFromSource (isActive, cardId);
		ShowCard (shortcut, MOVE_SHOW_CARD_TO_HAND);
	}

	public void ProduceCard(bool isActive, int cardId)
	{
		UIShortcutCardBattle shortcut = CreateCardFromLeft (isActive, cardId);
		if (isActive) {
			Battle.Instance.battle2D.OwnCardSetCost += shortcut.Cost;
		} else {
			Battle.Instance.battle2D.OppCardSetCost += shortcut.Cost;
		}
		ShowCard (shortcut, PUT_BACK_SHOW_CARD);
	}

	/// <summary>
	/// The label appears only after waitingDuration, and calling this again cancels an earlier
	/// pending show.
	/// </summary>
	public void ShowWaiting(int msgId)
	{
		labelWaiting.text = GameConfig.Prop.GetText (msgId);
		waitingTm = RealTime.time;
		CancelInvoke ("OnShowWaiting");
		Invoke ("OnShowWaiting", waitingDuration);
	}

	private void OnShowWaiting()
	{
		// A HideWaiting that runs before the delay ends sets waitingTm to -1, so the label is
		// never shown.
		if (waitingTm < 0) {
			return;
		}
		// Stores the time the label became visible, which HideWaiting uses for the minimum display
		// time.
		waitingTm = RealTime.time;
		labelWaiting.gameObject.SetActive (true);
	}

	public void HideWaiting()
	{
		if (labelWaiting.gameObject.activeSelf) {
			// A label shown at t = 10 and hidden at t = 11 gives sec = 1, so HideWaiting retries
			// at 12.05. By then waitingTm is -1, sec is negative, and the label hides.
			float sec = waitingTm + waitingShow - RealTime.time;
			if (sec > 0) {
				Invoke ("HideWaiting", sec + 0.05f);
			} else {
				labelWaiting.gameObject.SetActive (false);
			}
		}
		waitingTm = -1;
	}

	/// <summary>
	/// Sends the chat message and friend-request flag to the panel of the chosen side.
	/// </summary>
	public void Talk(bool isActive, int msgId, bool friendRequest)
	{
		if (isActive) {
			ownPlayerInfoPanel.Talk (msgId, friendRequest);
		} else {
			oppPlayerInfoPanel.Talk (msgId, friendRequest);
		}
	}
}
