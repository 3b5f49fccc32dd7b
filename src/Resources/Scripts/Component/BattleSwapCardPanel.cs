/*
 * Lets the player mark battle cards for swapping before a countdown runs out, then sends the
 * chosen set to the server. AddShortcut registers each card and its drop shortcut; BeginCountDown
 * enables input and ticks DropCountDown every second. OnToggleChange keeps the number of marked
 * cards within mMostSwapCount and shows the price; OnClickButtonCommit checks coins before Commit.
 * Commit sends the swap and locks the UI, and FinishSwapCard applies it and destroys the panel.
 * mDict maps each card to the time it was marked, or float.MaxValue when it is unmarked.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSwapCardPanel : MonoBehaviour
{
	/// <summary>
	/// 单例
	/// </summary>
	public static BattleSwapCardPanel Instance
	{
		get
		{
			// Searches the scene every time and creates a panel from the prefab when none exists;
			// nothing is cached.
			BattleSwapCardPanel instance = FindObjectOfType<BattleSwapCardPanel>();
			if (instance == null)
			{
				instance = Create();
			}
			
			return instance;
		}
	}

	/// <summary>
	/// 创建
	/// </summary>
	public static BattleSwapCardPanel Create()
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Swap_Card_Container");
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = Battle.Instance.battle3D.transform;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<BattleSwapCardPanel>();
	}

	/// <summary>
	/// Counts marked cards and also keeps mDict's timestamps current: a newly marked card gets
	/// RealTime.time and an unmarked one goes back to MaxValue. Every shortcut's card must already
	/// be in mDict.
	/// </summary>
	private int GetNeedDropCount()
	{
		int count = 0;
		foreach (var item in mShortcutContainer.ShortcutList)
		{
			UIShortcutCardBattleDrop shortcut = (UIShortcutCardBattleDrop)item;
			UIShortcutCardBattle card = shortcut.Card;
			float seconds = mDict[card];
			if (shortcut.NeedDrop)
			{
				if (seconds.Equals(float.MaxValue))
				{
					mDict[card] = RealTime.time;
				}
				count++;
			}
			else
			{
				if (!seconds.Equals(float.MaxValue))
				{
					mDict[card] = float.MaxValue;
				}
			}
		}
		
		return count;
	}

    public bool IsCommit
    {
        // Only Commit disables the button, so this reports whether Commit has run.
        get { return !btnCommit.isEnabled; }
    }

	/// <summary>
	/// Picks the smallest timestamp, which is the card marked first; MaxValue entries never win
	/// because the comparison is strict, and the result is null when nothing is marked.
	/// </summary>
	private UIShortcutCardBattleDrop GetEarliestNeedDropShortcut()
	{
		float diff = float.MaxValue;
		UIShortcutCardBattleDrop earliest = null;
		foreach (var pair in mDict)
		{
			if (pair.Value < diff)
			{
				diff = pair.Value;
				earliest = NGUITools.FindInParents<UIShortcutCardBattleDrop>(pair.Key.transform);
			}
		}
		
		return earliest;
	}

	public void OnClickButtonCommit(GameObject go)
	{
		int count = GetNeedDropCount();
		int totalPrice = 0;
		// Pricing is cumulative by position: the i-th marked card costs SwapCardCountPrice[i], so
		// with a table of 0, 10, 20, three marked cards cost 30.
		for (int i = 0;i < count;++i)
		{
			totalPrice += GameConfig.DefineValue.SwapCardCountPrice[i];
		}

		// Without enough coins, hint 11328 shows the price and nothing is committed.
		if (PlayerData.Coin < totalPrice)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11328, totalPrice));
			return;
		}
		
		Commit();
	}

	public void Commit()
	{
		// Both the timer and the button reach Commit; this stops a second send.
		if (IsCommit)
		{
			return;
		}
		
		Battle battle = Battle.Instance;
		
		int i = 0;
        // One slot per swapped card; unused slots are sent as 0.
        int[] cards = new int[4];
		foreach (var item in mShortcutContainer.ShortcutList)
		{
			UIShortcutCardBattleDrop shortcut = (UIShortcutCardBattleDrop)item;
			if (shortcut.NeedDrop)
			{
		        // Appends one record per marked card to battle.strSwapCard.
		        battle.strSwapCard = string.Format("{0}CommitSwapCard:{1},", battle.strSwapCard, shortcut.CardId);
                cards[i] = shortcut.CardId;
                ++i;
			}
			// Toggles are disabled on every shortcut, marked or not.
			shortcut.Toggle.enabled = false;
		}
        // 一次性交换所有卡
        Server.Send(NetProtocol.Server.swapCard(cards[0], cards[1], cards[2], cards[3]));

		CancelInvoke("DropCountDown");

		labelCountDown.gameObject.SetActive(false);
		btnCommit.isEnabled = false;
		btnCommit.gameObject.SetActive(false);
		widgetForbid.gameObject.SetActive(true);

		// With nothing marked the swap finishes at once; otherwise only a loading indicator is
		// started here.
		if (i == 0)
		{
			FinishSwapCard();
		}
		else
		{
			Loading.Begin(0.4f, null);
		}
	}

	public float holdSeconds = 0.2f;

	private GoodsPrice mPrice;
	private UIShortcutContainerCardBattleDrop mShortcutContainer;
	/// <summary>
	/// FIFO queue of wait times filled by WaitForSwapCard and consumed by AddShortcut.
	/// </summary>
	private List<float> waitSwapCardList = new List<float>();
	private Dictionary<UIShortcutCardBattle, float> mDict = new Dictionary<UIShortcutCardBattle, float>();
	private int mMostSwapCount;
	private bool mVipMore;
	private int deadline;

	private UIButton btnCommit;
	private UILabel labelCountDown;
	private UIWidget widgetForbid;

	/// <summary>
	/// Shortcut currently pressed; HoldShortcut and drag-over use it to drive the card popup.
	/// </summary>
	private UIShortcutCardBattleDrop holdShortcut;
	
	void Awake()
	{
		mShortcutContainer = GetComponent<UIShortcutContainerCardBattleDrop>();
		btnCommit = transform.FindChild("MainContainer/BtnCommit").GetComponent<UIButton>();
		UIEventListener.Get(btnCommit.gameObject).onClick = OnClickButtonCommit;
		labelCountDown = transform.FindChild("MainContainer/CountDown").GetComponent<UILabel>();
        widgetForbid = transform.Find("MainContainer/ScrollView/Forbid").GetComponent<UIWidget>();
		mPrice = transform.FindChild("MainContainer/Goods_Price").GetComponent<GoodsPrice>();
	    mPrice.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		btnCommit.gameObject.SetActive(false);
        mShortcutContainer.onPressShortcut = OnPressShortcut;
        mShortcutContainer.onDragOverShortcut = OnDragOverShortcut;
        mShortcutContainer.onToggleChange = OnToggleChange;
	}

	/// <summary>
	/// 添加快捷卡牌
	/// </summary>
	public void AddShortcut(UIShortcutCardBattle shortcut)
	{
		// A card that is already registered is ignored.
		if (!mDict.ContainsKey(shortcut))
		{
			// The oldest queued wait time goes to the next new card.
			if (waitSwapCardList.Count > 0)
			{
			    float tm = waitSwapCardList[0];
			    waitSwapCardList.RemoveAt(0);
			    shortcut.Init(shortcut.CardId, shortcut.IsActive, tm);
			}
			
			// MaxValue marks the card as not chosen for dropping.
			mDict.Add(shortcut, float.MaxValue);
			
			GameObject go = NGUITools.AddChild(mShortcutContainer.Grid.gameObject, mShortcutContainer.Prefab);
			UIShortcutCardBattleDrop shortcutDrop = NGUITools.AddMissingComponent<UIShortcutCardBattleDrop>(go);
			shortcutDrop.SetCard(shortcut);
            shortcutDrop.SetButtonVisible(false);
			mShortcutContainer.AddShortcut(shortcutDrop);
			mShortcutContainer.Grid.repositionNow = true;
		}
	}

	public void BeginCountDown(int mostSwapCount, bool vipMore)
	{
	    foreach (var item in mShortcutContainer.ShortcutList)
	    {
	        ((UIShortcutCardBattleDrop)item).collider2D.enabled = true;
	    }

		btnCommit.gameObject.SetActive(true);
		widgetForbid.gameObject.SetActive(false);
		mVipMore = vipMore;
		mMostSwapCount = mostSwapCount;
		// Deadline in server-time units; DropCountDown counts down against it.
		deadline = GApplication.ServerTime + Battle.Instance.GetWaitSwapTime();

        // While achievement 100 is unfinished a bubble hint is shown; FinishSwapCard finishes it
        // and hides the bubble.
        Achievement achivement = AchievementMgr.Instance.GetItemById(100);
        if (!achivement.IsFinished)
        {
            UIWidget widget = transform.Find("MainContainer/BubblePoint").GetComponent<UIWidget>();
            BubbleHint bubble = BubbleHint.Create(widget, GameConfig.Prop.GetText(12129), UIWidget.Pivot.BottomRight);
            Transform tf = bubble.Main;
            UIWidget widgetBubble = NGUITools.AddMissingComponent<UIWidget>(tf.gameObject);
            NGUITools.AddMissingComponent<PopupScale>(widgetBubble.gameObject);
        }

		// The first tick runs at once, then once per second until Commit cancels it.
		InvokeRepeating("DropCountDown", 0, 1);
	}

	private void DropCountDown()
	{
		// With deadline = now + 30 the label shows 30; it is visible only at 60 or less. Past the
		// deadline every toggle is set to false and Commit runs.
		float seconds = deadline - GApplication.ServerTime;
		if (seconds < 0)
		{
		    // 强制换掉
		    foreach (var item in mShortcutContainer.ShortcutList)
		    {
		        ((UIShortcutCardBattleDrop)item).SetToggleValue(false);
		    }

			Commit();
		}
		else
		{
			int time = Mathf.RoundToInt(seconds);
			labelCountDown.text = time.ToString();
			labelCountDown.gameObject.SetActive(time <= 60);
		}
	}

	public void FinishSwapCard()
	{
		Battle battle = Battle.Instance;
		// Applies the swap using the full shortcut list.
		battle.SwapCard(mShortcutContainer.ShortcutList);

		if (battle.NeedWaitOppSwapCard())
		{
			battle.battle3D.ShowWaiting(11317);
		}

        Achievement achivement = AchievementMgr.Instance.GetItemById(100);
        if (!achivement.IsFinished)
        {
            achivement.Finish();
            BubbleHint bubble = FindObjectOfType<BubbleHint>();
            if (bubble != null)
            {
                bubble.Hide();
            }
        }
        // After this the next Instance access builds a new panel.
        NGUITools.Destroy(gameObject);
	}

    public void HoldShortcut()
    {
        if (null == holdShortcut)
        {
            return;
        }

        // Runs holdSeconds after a press; a release in between nulls holdShortcut, so no popup
        // appears.
        CardDisplay popup = CardDisplay.Instance;
        popup.SetPopupScale(true);
        popup.SetPopupScaleAniTime(0.2f);
        popup.InitData(holdShortcut.CardId);
    }

    public void OnPressShortcut(UIShortcut shortcut, bool isPress)
    {
        if (isPress)
        {
            holdShortcut = (UIShortcutCardBattleDrop)shortcut;
            Invoke("HoldShortcut", holdSeconds);
        }
        else
        {
            holdShortcut = null;
            // On release any card popup is cleared, and if one was cleared while a touch is
            // active, that touch's current object is reset.
            if (CardDisplay.Clear() && UICamera.currentTouch != null)
            {
                UICamera.currentTouch.current = null;
            }
        }
    }

	/// <summary>
	/// While holding, dragging onto another card switches the open popup to that card.
	/// </summary>
	public void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject)
	{
		if (null == holdShortcut)
		{
			return;
		}
		
		CardDisplay popup = FindObjectOfType<CardDisplay>();
		if (null == popup)
		{
			return;
		}

		UIShortcutCardBattleDrop target = (UIShortcutCardBattleDrop)shortcut;
		if (target.Equals(holdShortcut))
		{
			return;
		}

		holdShortcut = target;
		popup.InitData(holdShortcut.CardId);
	}

	public void OnToggleChange(UIShortcutCardBattleDrop shortcut)
	{
		// Ignores toggles before BeginCountDown shows the button and after Commit hides it.
		if (!NGUITools.GetActive(btnCommit))
		{
			return;
		}
		
		int needDrop = GetNeedDropCount();
		// With vipMore set, going over the limit undoes the toggle just changed. The first
		// unlocked bootcamp entry among 10019–10021 whose Value is at most needDrop gives the VIP
		// level shown in the hint, with 1 as the default.
		if (needDrop > mMostSwapCount && mVipMore) 
		{
			UIShortcutCardBattleDrop shortcutDrop = UIToggle.current.GetComponent<UIShortcutCardBattleDrop>();
			shortcutDrop.SetToggleValue(false);
		    // 取得VIP等级需求
		    int need = 1;
		    for (int i = 10019; i <= 10021; ++i)
		    {
		        if (BootcampMgr.Instance.CheckBlockById(i, false))
		        {
		            GameConfig.BootcampData bootcamp = GameConfig.Prop.propBootcamp.Get(i);
		            if (needDrop >= bootcamp.Value)
		            {
		                need = bootcamp.Cond.VipLevel;
		                break;
		            }
		        }
		    }

		    HintContainer.Create(GameConfig.Prop.GetText(11338, need, needDrop));
			return;
		}

		// Otherwise the earliest-marked cards are unmarked until the count fits: with a limit of
		// 2, marking A, B, then C unmarks A.
		while (needDrop > mMostSwapCount)
		{
			UIShortcutCardBattleDrop earliest = GetEarliestNeedDropShortcut();
			earliest.SetToggleValue(false);
			needDrop = GetNeedDropCount();
		}
		
		// The button text differs by whether any card is marked.
		btnCommit.transform.FindChild("Label").GetComponent<UILabel>().text = needDrop > 0 
			? GameConfig.Prop.GetText(11314) : GameConfig.Prop.GetText(11315);
		
		int totalPrice = 0;
		for (int i = 0;i < needDrop;++i)
		{
			totalPrice += GameConfig.DefineValue.SwapCardCountPrice[i];
		}

	    // The price widget is hidden when the total is 0.
	    mPrice.gameObject.SetActive(totalPrice > 0);
		if (totalPrice <= 0)
		{
			return;
		}
		
		mPrice.UpdateView(0, totalPrice);
	}

    /// <summary>
    /// Prefers a matching card that is marked for dropping; otherwise it takes the last match.
    /// Returns null, with nothing removed, when no card has the id.
    /// </summary>
    public UIShortcutCardBattleDrop RemoveShortcutById(int cardId)
    {
        UIShortcutCardBattleDrop deleted = null;

        foreach (var item in mShortcutContainer.ShortcutList)
        {
            UIShortcutCardBattleDrop shortcut = (UIShortcutCardBattleDrop)item;
            if (shortcut.CardId == cardId)
            {
                deleted = shortcut;
                if (shortcut.NeedDrop)
                {
                    break;
                }
            }
        }

        if (null != deleted)
        {
            mShortcutContainer.RemoveShortcut(deleted);
        }

        return deleted;
    }

	/// <summary>
	/// 等待替换, 要在tm秒后才能替换
	/// </summary>
	public void WaitForSwapCard(float tm)
	{
		// Queued until the next new card is added.
		this.waitSwapCardList.Add(tm);
	}
}
