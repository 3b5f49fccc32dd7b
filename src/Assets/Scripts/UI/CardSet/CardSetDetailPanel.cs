/*
 * Backs the deck-editing panel. The shortcut container holds one slot per distinct card id, each
 * with a copy count, and the query methods walk its valid slots to count copies, find a slot or
 * rebuild a CardSet. InitData stores the serial number and new flag, then ResetData loads the
 * stored set from CardSetMgr, drops cards the player no longer owns in sufficient number, and
 * fills the view. Adding a card goes through TryToPushCard, which animates the dragged card onto
 * its slot and ends in PutDownNewCard and UpdateCost. Commit writes the rebuilt set back to the
 * stored one and saves it. GetCardSet, Commit and HasChanged fetch the stored set by mSn, so
 * InitData must run first.
 */
using System.Collections.Generic;

using UnityEngine;

public class CardSetDetailPanel : MonoBehaviour 
{
    private UIShortcutContainerCardSetDetail mShortcutContainer;
    private int mSn;
    private UIInput inputName;
    private UILabel labelActor;
    private UILabel labelCost;
    private CardBookPanel mCardBookPanel;
    public AudioClip cardEnter;
    public AudioClip cardLeave;
    private int mNewCardId;
    private bool mIsNew;
    /// <summary>
    /// Set to true by Commit once a save is issued. It is static, so every panel instance shares
    /// it, and nothing here clears it.
    /// </summary>
    public static bool saving = false;
    
    
    public int Sn { get { return mSn; } }
    public bool IsNew { get { return mIsNew; } }


    /// <summary>
    /// Returns the valid slots in container order. Slots failing IsValid are skipped, so the list
    /// can be shorter than ShortcutList.
    /// </summary>
    public List<UIShortcutSetCard> GetData()
    {
        List<UIShortcutSetCard> drag = new List<UIShortcutSetCard>();

        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            if (shortcut.IsValid())
            {
                drag.Add((UIShortcutSetCard)shortcut);
            }
        }

        return drag;
    }

	/// <summary>
	/// Sums the copy counts of every valid slot whose card config has the given Cid, so different
	/// card ids sharing one Cid add up. For example, two ids of Cid 7 with counts 2 and 1 give 3.
	/// </summary>
	public int GetTotalCountByCid(int cid)
	{
        GameConfig.PropCard prop = GameConfig.Prop.propCard;

        int ret = 0;

        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            if (shortcut.IsValid())
            {
                UIShortcutSetCard drag = (UIShortcutSetCard)shortcut;
                GameConfig.CardData data = prop.Get(drag.CardId);
                if (data.Args.Cid == cid)
                {
                    ret += drag.Count;
                }
            }
        }

        return ret;
	}

    public UIShortcutSetCard GetShortcutByCardId(int cardId)
    {
        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            if (shortcut.IsValid())
            {
                UIShortcutSetCard drag = (UIShortcutSetCard)shortcut;
                if (drag.CardId == cardId)
                {
                    return drag;
                }
            }
        }

        return null;
    }

	public int CountLimitByCid(int cid)
	{
		return GameConfig.Prop.propCard.GetCountByCid(cid);
	}
	

	/// <summary>
	/// Repeats the GetTotalCountByCid sum and compares it with the configured limit. A limit of
	/// zero or less counts as no limit, so the result is false then. For example, a limit of 3 with
	/// 3 copies already in the deck returns true.
	/// </summary>
	public bool IsCountLimitByCid(int cid)
	{
        GameConfig.PropCard prop = GameConfig.Prop.propCard;

		int count = 0;
		foreach(UIShortcut shortcut in mShortcutContainer.ShortcutList)
		{
			if(shortcut.IsValid())
			{
				UIShortcutSetCard drag = (UIShortcutSetCard)shortcut;
				GameConfig.CardData data = prop.Get(drag.CardId);
				if(data.Args.Cid == cid)
				{
					count += drag.Count;
				}
			}
		}

		int limit = CountLimitByCid(cid);
		return limit > 0 && count >= limit;
	}




	
    /// <summary>
    /// Builds a fresh CardSet from the panel state rather than returning the stored one. The
    /// country is copied from the stored set, and the name comes from the input field. The first
    /// pass only sizes Cards to the total copy count; the second adds each id once per copy, so a
    /// slot with Count 2 adds its id twice.
    /// </summary>
    public CardSet GetCardSet()
    {
        CardSet item = CardSetMgr.Instance.GetItemBySn(mSn);
        CardSet data = new CardSet(mSn);
        data.Country = item.Country;
        data.Name = inputName.value;

        int count = 0;
        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            if (shortcut.IsValid())
            {
                UIShortcutSetCard drag = (UIShortcutSetCard)shortcut;
                count += drag.Count;
            }
        }
        data.Cards = new int[count];

        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            if (shortcut.IsValid())
            {
                UIShortcutSetCard drag = (UIShortcutSetCard)shortcut;
                for (int i = 0; i < drag.Count; i++)
                {
                    data.AddCardById(drag.CardId);
                }
            }
        }

        return data;
    }
	
	
    /// <summary>
    /// Looks up child widgets by fixed paths, so the prefab must contain InputName, Cost/Label,
    /// BtnCommit and Cost/Container; a missing child throws here. mCardBookPanel may stay null and
    /// is checked before use.
    /// </summary>
    private void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerCardSetDetail>();
        inputName = transform.FindChild("InputName").GetComponent<UIInput>();
        labelCost = transform.FindChild("Cost/Label").GetComponent<UILabel>();
        mCardBookPanel = GameObject.FindObjectOfType<CardBookPanel>();

        UIEventListener.Get(transform.FindChild("BtnCommit").gameObject).onClick = OnClickButtonCommit;
        UIEventListener.Get(this.transform.Find("Cost/Container").gameObject).onClick = this.OnClickCardSetCost;
    }

    /// <summary>
    /// Returns without touching the view when no stored set exists for mSn.
    /// </summary>
    private void ResetData()
    {
        CardSet item = CardSetMgr.Instance.GetItemBySn(mSn);   // 没有数据
        if (item == null)
        {               
            return;
        }

        int totalCost = 0;
        int[] cards = item.Cards;
        List<int> valids = new List<int>();
        // An id in the stored list is kept only while the player owns at least as many copies as
        // the set holds. Otherwise one copy is removed from the stored set through RemoveCardById.
        // Each kept occurrence adds its cost, so an id listed twice is checked and costed per
        // copy.
        if (cards != null && cards.Length > 0)
        {
            Dictionary<int, OpenedCard> openCard = OpenedCardMgr.Instance.Data;
            foreach (int cardId in cards)
            {
                OpenedCard card = null;
                openCard.TryGetValue(cardId, out card);
                if (card == null || card.Num < item.GetCardNumById(cardId))  // 卡牌-1
                {
                    item.RemoveCardById(cardId);
                }
                else
                {
                    totalCost += card.Cost;
                    valids.Add(cardId);
                }
            }
        }
        else
        {
            // With no cards at all, the existing slots are destroyed, and UpdateView below still
            // runs with an empty list.
            mShortcutContainer.DestroyAllShortcut();
        }

        inputName.value = item.Name;
        labelCost.text = GameConfig.Prop.GetText(10005, totalCost, PlayerData.CardSetMaxCardCost);		//当前卡组卡牌消耗

        // Only kept ids reach the view, so the displayed deck already excludes the removed ones.
        mShortcutContainer.UpdateView(valids);

        if (mCardBookPanel != null)
        {
            mCardBookPanel.EnterCardSet(item.Country);
        }
    }

    /// <summary>
    /// Registered as a one-shot callback on the grid's centering finish in InitData, so it runs
    /// once per InitData call, after centering ends.
    /// </summary>
    private void OnPageDone()
    {
        if (!mIsNew)
        {
            BootcampStepMgr.Instance.ExecuteAll();		// 老用户界面的处理
        }
    }

    public void InitData(int sn, bool isNew = false)						// 加载 “编辑卡组” UI 数据
    {
        // ResetData runs before the callback is added. The one-shot delegate is removed after it
        // fires, so handlers from earlier calls do not run again.
        mSn = sn;
        mIsNew = isNew;
        ResetData();
        UICenterOnChildX center = mShortcutContainer.Grid.GetComponent<UICenterOnChildX>();
        EventDelegate del = new EventDelegate(this.OnPageDone);
        del.oneShot = true;
        EventDelegate.Add(center.onFinished, del);
    }

    /// <summary>
    /// Resets mSn to 0 and destroys every slot. InitData must run again before the panel is reused.
    /// </summary>
    public void Quit()
    {
        mSn = 0;
        mShortcutContainer.DestroyAllShortcut();
    }

    /// <summary>
    /// The checks run in order, and the first failure stops the save: a cost shortfall (only while
    /// BootcampMgr reports block 10046), then a name over 5 characters, then an active pvp match.
    /// Only after all pass does the parent CardSetPanel quit with save.
    /// </summary>
    private void OnClickButtonCommit(GameObject go)
    {
        CardSet data = GetCardSet();
        if (data.IsCostLack() && BootcampMgr.Instance.CheckBlockById(10046))
        {
            FlashCost();
            return;
        }
        if (data.Name.Length > 5)
        {
            HintContainer.Create(GameConfig.Prop.GetText(21023, 5));
            return;
        }
        if (MainContainer.pvpMatching)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10216));
            return;
        }

        CardSetPanel cardSetPanel = GetComponentInParent<CardSetPanel>();
        cardSetPanel.QuitCardSetDetailWithSave();
    }



    /// <summary>
    /// Shows the share container with the current unsaved deck rather than the stored set. The blur
    /// darkness is set only when the container has a UIBluredBackground.
    /// </summary>
    private void OnClickCardSetCost(GameObject go)
    {
        CardSet data = GetCardSet();
        CardSetShareContainer cardSetShareContainer = CardSetShareContainer.Instance;
        UIBluredBackground blur = cardSetShareContainer.transform.GetComponent<UIBluredBackground>();
        if (blur)
        {
            blur.darkness = 0.96f;
        }
        cardSetShareContainer.UpdateView(data);
    }

    /// <summary>
    /// Saves only when the set is new or the rebuilt set differs from the stored one, so an
    /// unchanged existing set skips both the loading screen and the save. The panel's data is
    /// copied into the stored instance before Save is called on it.
    /// </summary>
    public void Commit()
    {
        CardSet item = CardSetMgr.Instance.GetItemBySn(mSn);
        CardSet data = GetCardSet();
        if (mIsNew || (!data.Equals(item)))   // 新用户编辑卡组或数据被改变
        {
            Loading.Begin(0.4f);
            data.CopyTo(item);
            item.Save();
            saving = true;
        }
    }

    /// <summary>
    /// Uses the same comparison as Commit but without the new-set case, so a new set whose content
    /// is unchanged reports false.
    /// </summary>
    public bool HasChanged()
    {
        CardSet data = GetCardSet();
        CardSet item = CardSetMgr.Instance.GetItemBySn(mSn);
        return !data.Equals(item);
    }

    /// <summary>
    /// Validates against a rebuilt set, so CardSet.CanAddCardById sees the current slots. A new id
    /// gets a fresh slot built from the container prefab; an existing id only has its count raised.
    /// In both cases the grid centers on the slot, the dragged card tweens onto it over 0.3 s with
    /// its collider off, and the window mask is shown. PutDownNewCard runs when the tween ends.
    /// </summary>
    public bool TryToPushCard(UIShortcutCard card)
    {
        int cardId = card.CardId;
        int index = -1;					// 没有新的卡牌加入

        CardSet data = GetCardSet();

        if (!data.CanAddCardById(cardId))	// 卡组里面已经够了/卡组人数上线了
        {          
            return false;
        }

        UIShortcutSetCard shortcut = GetShortcutByCardId(cardId);
        UIShortcutGrid grid = mShortcutContainer.Grid;
        if (shortcut == null)			// 卡组里没有这种卡牌
        {
            GameObject obj = NGUITools.AddChild(gameObject, mShortcutContainer.Prefab);   
            shortcut = NGUITools.AddMissingComponent<UIShortcutSetCard>(obj);
            shortcut.Add(cardId);										// 添加卡牌
            // Smooth animation and the grid's SpringPosition and SpringPanel components are
            // switched off during the insert, so existing slots snap to their places. Smoothing is
            // restored afterwards, but the disabled springs are not re-enabled here.
            bool tmp = mShortcutContainer.Grid.animateSmoothly;

            grid.animateSmoothly = false;                               // 停止动画
            foreach (Transform child in grid.transform)
            {
                SpringPosition pos = child.GetComponent<SpringPosition>();
                if (pos != null)
                {
                    pos.enabled = false;
                }
            }
            SpringPanel panel = GetComponentInChildren<SpringPanel>();
            if (panel != null)
            {
                panel.enabled = false;
            }
            mShortcutContainer.PushShortcut(shortcut);
            grid.animateSmoothly = tmp;

            // The new slot's card and name stay hidden while the dragged card is still flying
            // toward it.
            shortcut.transform.localScale = Vector3.one;						// 卡牌显示停止
            shortcut.SetCardVisible(false);
            shortcut.SetNameVisible(false);

            index = mShortcutContainer.GetIndex(shortcut);
            NGUITools.MarkParentAsChanged(shortcut.gameObject);
        }
        else                                                                    // 卡组里已经存在该类卡牌
        {
            shortcut.Add(cardId);
        }

        UICenterOnChildX center = grid.GetComponent<UICenterOnChildX>();
        // The index is read in both branches after any insert, so centering targets the slot's
        // current position.
        index = mShortcutContainer.GetIndex(shortcut);					
        center.CenterOn(index);

        TweenTransform position = TweenTransform.Begin(card.gameObject, 0.3f, card.transform, shortcut.transform);
        card.collider2D.enabled = false;
        // The delegate's two parameters bind by position to PutDownNewCard's source and target.
        EventDelegate del = new EventDelegate(this.PutDownNewCard);
        del.parameters[0].obj = card;
        del.parameters[1].obj = shortcut;
        position.AddOnFinished(del);

        UIWindowManager window = GameObject.FindObjectOfType<UIWindowManager>();
        window.ShowMask();

        NGUITools.PlaySound(cardEnter);

        return true;
    }

    private void PutDownNewCard(UIShortcutCard source = null, UIShortcutSetCard target = null)		// 给卡组新加入一张牌
    {
        // Both early branches below remove the source from the container, finish its drag tween
        // and refresh the cost. Otherwise the card first scales over 0.15 s to the scale of its
        // slot's parent, and then the same finishing steps run.
        if (source == null)				// 卡牌为空
        {
            return;
        }
        if (target == null)				// 卡牌不合法
        {
            mShortcutContainer.RemoveShortcut(source);
            source.GetComponent<UIShortcutCardDragDropItem>().OnFinishTweener();
            UpdateCost();
            return;
        }
        Transform child = target.transform.parent;
        if (child == null)				// 不属于卡组的卡牌
        {
            mShortcutContainer.RemoveShortcut(source);						
            source.GetComponent<UIShortcutCardDragDropItem>().OnFinishTweener();
            UpdateCost();
            return;
        }
        // finish tween
        TweenScale scale = TweenScale.Begin(source.gameObject, 0.15f, child.transform.localScale);
        scale.AddOnFinished(source.GetComponent<UIShortcutCardDragDropItem>().FinishTweener);
        scale.AddOnFinished(this.UpdateCost);
    }

    /// <summary>
    /// Recomputes the cost from a rebuilt set, so it reflects unsaved slot changes, and then
    /// flashes the label.
    /// </summary>
    public void UpdateCost()			// 更新卡牌花费显示
    {
        CardSet data = GetCardSet();
        labelCost.text = GameConfig.Prop.GetText(10005, data.Cost, PlayerData.CardSetMaxCardCost);
        FlashCost();
        
    }

    /// <summary>
    /// Requires a TweenScale on the cost label. Resetting to the beginning replays the pulse even
    /// if one is still running.
    /// </summary>
    public void FlashCost()				// 卡牌花费显示动画
    {
        TweenScale scale = labelCost.GetComponent<TweenScale>();
        scale.ResetToBeginning();
        scale.PlayForward();
    }

    /// <summary>
    /// Runs pending bootcamp steps and hides the mask that TryToPushCard showed.
    /// </summary>
    public void CardSetChanged()
    {
        BootcampStepMgr.Instance.ExecuteAll();
        UIWindowManager window = GameObject.FindObjectOfType<UIWindowManager>();
        window.HideMask();
    }



    /// <summary>
    /// Always returns true, even when no slot holds the id. The cost is refreshed in both cases.
    /// </summary>
    public bool RemoveCardById(int cardId)
    {
        UIShortcutSetCard shortcut = GetShortcutByCardId(cardId);
        if (shortcut != null)
        {
            shortcut.Remove();
            shortcut.UpdateView();
        }
        UpdateCost();
        return true;
    }

}
