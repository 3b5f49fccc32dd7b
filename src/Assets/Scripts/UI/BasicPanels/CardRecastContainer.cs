/*
 * Shows a horizontal carousel of card details, in the order of a card id list, around the card
 * chosen in a source container, and composes or decomposes the centered card. Nodes are built
 * lazily, only within two places of the centered index, while dragging, paging or coasting.
 * Compose and decompose check coins, souls and ownership, send a server request, and the matching
 * Play methods run timed animations through Invoke. Hide only sets a flag, and Update later scales
 * the centered card down and destroys the panel. When that scale-down ends, a pending id can be
 * dropped into the open card set by faking a drag on its opened-card shortcut.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using NetProtocol;
using GameConfig;
public class CardRecastContainer : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;
    public AudioClip composeSound;
    public AudioClip decomposeSound;
    public float composeFlashDelay = 2.0f;
    public float composeDelay = .5f;
    public float hpDelay = 1.0f;
    public float costDelay = 1.3f;
    public float modeDelay = 1.5f;
    public float decomposeFlashDelay = .5f;
    public float decomposeDelay = 2.0f;
    private List<int> data;
    private GameObject prefab;
    private UIScrollView mScrollView;
    private UIShortcutGrid mPageGrid;
    private CardRecastController mRecastController;
    private UIShortcutContainerRecastCard mShortcutContainer;
    private UIScrollViewButtonPage mButtonPage;
    private UILabel labelTips;
    public TweenRotation aniRing;
    public UISpriteAnimation aniDecompose;
    public UISpriteAnimation aniCompose;
    public UISpriteAnimation aniMode;
    public UISpriteAnimation aniHp;
    public UISpriteAnimation aniCost;
    private Collider2D aniCollider;
    private bool mScrolling;

    public bool IsDragging { get; set; }
    public CardRecastController Controller{
        get{
            return mRecastController;
        }
    }
    public UIShortcutRecastCard GetCenteredShortcut() {
        return mShortcutContainer.GetCenteredShortcut();
    }
    //返回shortcut對象
    public int GetCenteredIndex(){
        // Returns -1 when nothing is centered. Otherwise it returns the centered card's position
        // in data, or -1 if its id isn't listed.
        UIShortcutRecastCard container = mShortcutContainer.GetCenteredShortcut();
        if(container == null){
            return -1;
        }

        return data.IndexOf(container.CardId);
    }
	/// <summary>
	/// Reuses a scene panel unless it has already started destroying itself, and clears invalid so
	/// a Hide still waiting for the next Update is cancelled. Otherwise it loads a fresh prefab
	/// under UIRoot.
	/// </summary>
	public static CardRecastContainer Instance{
		get{
			CardRecastContainer container = FindObjectOfType<CardRecastContainer>();
			if(container == null || container.destroyed){
				container = Create();
			}else{
				container.invalid = false;
			}
			return container;
        }
    }
	private static CardRecastContainer Create() {
        var original = Resources.Load("Prefabs/UI/CardSet/Card_Recast_Container");
        var ins = Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject;
        ins.transform.parent = FindObjectOfType<UIRoot>().transform;
        ins.transform.localScale = Vector3.one;
        return ins.GetComponent<CardRecastContainer>();
    }
    private void Awake() {
		//預加載選中的區域
        prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Own_Detail");
        
        mButtonPage = transform.Find("MainContainer/AnchorCenter/ShowCardPanel").GetComponent<UIScrollViewButtonPage>();
        // Both page buttons mark the view as scrolling, so Update keeps loading nodes near the
        // moving center until OnPageDone.
        mButtonPage.onBtnPrevClick = OnDragEnd;
        mButtonPage.onBtnNextClick = OnDragEnd;

        mScrollView = mButtonPage.transform.Find("ScrollView").GetComponent<UIScrollView>();
        mPageGrid = mButtonPage.transform.Find("ScrollView/PageGrid").GetComponent<UIShortcutGrid>();
        mRecastController = transform.FindChild("MainContainer/AnchorCenter/Controller").GetComponent<CardRecastController>();
        mShortcutContainer = GetComponentInChildren<UIShortcutContainerRecastCard>();
        labelTips = transform.FindChild("MainContainer/AnchorCenter/LabelTips").GetComponent<UILabel>();
        aniCollider = transform.Find("MainContainer/AnchorCenter/Animation/Card/Collider").collider2D;
    }
    private void Start() {
        NGUITools.PlaySound(openSound);
    }
	//處理更新中心卡牌
    public void OnPageDone() {
        int centerIndex = GetCenteredIndex();
        LoadByCenterIndex(centerIndex);
        mScrolling = false;
    }
    /// <summary>
    /// Makes sure nodes exist for up to two cards on each side of index, clamped to the list. For
    /// example, index 0 of 10 loads 0 to 2, and index 9 loads 7 to 9. Existing shortcuts are reused
    /// by id, then the grid is re-sorted and the center card's info is shown.
    /// </summary>
    private void LoadByCenterIndex(int index) {
        int max = Mathf.Min(index + 2, data.Count - 1);
        int min = Mathf.Max(index - 2, 0);
        for (int i = min; i <= max; ++i) {
            int cardId = data[i];
            UIShortcutRecastCard shortcut = mShortcutContainer.GetShortcutById(cardId);
            if (shortcut == null) {
                shortcut = InstanceOneNode(i);
            }
        }
        mPageGrid.Sort();
		//更新中心卡牌信息面板
		int centerCardId = data[index];
		OpenedCard card = OpenedCardMgr.Instance.GetCardById(centerCardId);
		if (card != null) {
			card.IsNew = false;
		}
		UpdateCardInfo(data[index]);
        //黑暗中心店查看已經開啟卡牌信息面板，請找到卡牌信息面板當前頁
        if(mSrcContainer is UIShortcutContainerOpenedCardPage){
            int cardId = data[index];
            UIShortcutOpenedCard card1 = UIShortcutOpenedCard.GetItemById(cardId);
			if(card1 != null){
				UIShortcutOpenedCardPage page = card1.GetComponentInParent<UIShortcutOpenedCardPage>();
				int pageIndex = mSrcContainer.Grid.GetIndex(page.transform);
				mSrcContainer.Grid.GetComponent<UICenterOnChildX>().CenterOn(pageIndex);
			}
		}
	}
    /// <summary>
    /// Places a new node relative to the centered one: x = cellWidth × (index − centeredIndex) +
    /// centered x. With width 200, the center at index 3 and x 600, index 5 goes to 1000. With
    /// nothing centered it sits at the origin.
    /// </summary>
    private UIShortcutRecastCard InstanceOneNode(int index){
        UICenterOnChildX center = mPageGrid.GetComponent<UICenterOnChildX>();
        GameObject obj = center.centeredObject;
        float width = mPageGrid.cellWidth;
        var ins = NGUITools.AddChild(mPageGrid.gameObject, prefab);
        PopupScale pp = NGUITools.AddMissingComponent<PopupScale>(ins);
        // The scale-down this PopupScale runs on closing ends in OnInsertRecastCardIntoCardSet.
        pp.onPopdown = OnInsertRecastCardIntoCardSet;
        if(obj == null){
            ins.transform.localPosition = new Vector3(0, 0, 0);
        }else{
            int centeredIndex = GetCenteredIndex();
            ins.transform.localPosition = new Vector3(width * (index - centeredIndex) + obj.transform.localPosition.x, 0, 0);
        }
        UIShortcutRecastCard shortcut = NGUITools.AddMissingComponent<UIShortcutRecastCard>(ins);
        shortcut.Init(data[index]);
        mShortcutContainer.AddShortcut(shortcut);
        return shortcut;
    }

    /// <summary>
    /// Builds the node for the card first shown, clears its new mark, and recenters the grid so it
    /// becomes the centered child.
    /// </summary>
    public void UpdateView(int index) {
        UIShortcutRecastCard shortcut = InstanceOneNode(index);
		//打開後即將NEW去掉
		OpenedCard card = OpenedCardMgr.Instance.GetCardById(shortcut.CardId);
		if (card != null) {
			card.IsNew = false;
		}
		UICenterOnChildX center = mPageGrid.GetComponent<UICenterOnChildX>();
        center.Recenter();
    }
    //去初始化卡片集index指出的卡選中
    public void InitData(List<int> data, int index, UIShortcutContainer container) {
        this.data = data;
        mSrcContainer = container;
        UpdateView(index);
    }

    public void UpdateCardInfo(int cardId) {
        GameConfig.CardData info = GameConfig.Prop.propCard.Get(cardId);

        // Only cards whose color is CARD5 + 1 get the tip saying they can't be composed; all other
        // colors clear it.
        if (info.Args.Color == (int)CardInfoType.CARD5 + 1) {
            labelTips.text = GameConfig.Prop.GetText(TextId.RECAST_CARD_NO_COMPOSE_MARK);
        }else {
            labelTips.text = string.Empty;
        }
        mRecastController.UpdateView(cardId);
    }
    //合成事件
    public void ComposeCard() {
        if (MainContainer.pvpMatching) {
            HintContainer.Create(GameConfig.Prop.GetText(TextId.PVP_MATCH_TIP_CANNOT_DECOMPOSE));
            return;
        }
        UIShortcutRecastCard container = mShortcutContainer.GetCenteredShortcut();
        if(container == null){
            return;
        }
        int cardId = container.CardId;
        GameConfig.CardData info = GameConfig.Prop.propCard.Get(cardId);
        if (info.IsHide()) return;
        if (info == null) {
            return;
        }
        // && binds tighter than ||, so the card is refused when it has neither a compose value nor
        // a compose coin cost, or when its color is CARD5 + 1 or above. The hint is empty when
        // GetTips is not positive.
        if (info.compose == 0 && info.composeCostCoin == 0 || info.Args.Color >= (int)CardInfoType.CARD5 + 1) {
            //轉化之卡不能該合成
            string txt = info.GetTips > 0 ? GameConfig.Prop.GetText(info.GetTips) : string.Empty;
            HintContainer.Create(txt);
            return;
        }
        // Person cards are checked for souls and coins and then sent straight to the server.
        // Equipment and goods open MakeEquipPanel instead, and any other type does nothing.
        switch (info.Args.Ctype) {
            case (int)CardCType.PERSON:
                int needSoul = info.compose;
                if (PlayerData.Soul < needSoul) {
                    HintContainer.Create(GameConfig.Prop.GetText(TextId.MAKE_EQUIP_SOUL_NOT_ENOUGH));
                    return;
                }
                if (PlayerData.Coin < info.composeCostCoin) {
                    HintContainer.Create(GameConfig.Prop.GetText(TextId.COIN_NOT_ENOUGH));
                    return;
                }
                Server.Send(NetProtocol.Server.compose(cardId));
                break;
            case (int)CardCType.EQUIP:
                MakeEquipPanel.Instance.Init((int)CardCType.EQUIP, cardId);
                break;
            case (int)CardCType.GOODS:
                MakeEquipPanel.Instance.Init((int)CardCType.GOODS, cardId);
                break;
        }
    }
    //分解事件
    public void DecomposeCard() {
        if (MainContainer.pvpMatching) {
            HintContainer.Create(GameConfig.Prop.GetText(TextId.PVP_MATCH_TIP_CANNOT_DECOMPOSE));
            return;
        }
        UIShortcutRecastCard container = mShortcutContainer.GetCenteredShortcut();
        if (container == null) {
            return;
        }
        int cardId = container.CardId;
        GameConfig.CardData info = GameConfig.Prop.propCard.Get(cardId);
        //拥有数量判定
        int num = OpenedCardMgr.Instance.GetCardNumById(cardId);
        if (num <= 0) {
            HintContainer.Create(GameConfig.Prop.GetText(TextId.CARD_NOT_OWNED_CANNOT_DECOMPOSE));
            return;
        }
        //队伍中只有一张卡的情况
        if (num == 1) {
            if (PlayerData.ShowCardList.Contains(cardId)) {
                HintContainer.Create(GameConfig.Prop.GetText(TextId.CANNOT_DECOMPOSE_SINGLE_CARD_IN_TEAM));
                return;
            }
        }
        // Colors from CARD4 up need a confirm box naming the card first; lower colors are
        // decomposed at once.
        if (info.Args.Color >= (int)CardInfoType.CARD4) {
            ConfirmBox.Create(GameConfig.Prop.GetText(TextId.DECOMPOSE_CARD_OVER_FOUR, GameConfig.Prop.propCard.Get(cardId).ColoredName), OnDecomposeCard);
            return;
        }
        OnDecomposeCard();
    }
    /// <summary>
    /// Reads the centered card again at the moment it runs, which can be after the confirm box. A
    /// card with no decompose coin cost sends nothing, and no hint is shown.
    /// </summary>
    private void OnDecomposeCard() {
        UIShortcutRecastCard container = mShortcutContainer.GetCenteredShortcut();
        if (container == null) {
            return;
        }
        int cardId = container.CardId;
        GameConfig.CardData info = GameConfig.Prop.propCard.Get(cardId);
        if (info == null || info.decomposeCostCoin == 0) {
            return;
        }

        if (PlayerData.Coin < info.decomposeCostCoin) {
            HintContainer.Create(GameConfig.Prop.GetText(TextId.COIN_NOT_ENOUGH));
            return;
        }else{
            Server.Send(NetProtocol.Server.decompose(cardId));
        }
    }
    /// <summary>
    /// invalid asks Update to close the panel; destroyed stops Update from starting the close twice
    /// and makes Instance build a new panel.
    /// </summary>
    protected bool invalid = false;
    protected bool destroyed = false;
    public void Hide() {
		invalid = true;
	}
	/// <summary>
	/// While mScrolling is on, the drag logic runs every frame with a zero delta, so nodes keep
	/// loading as the view coasts.
	/// </summary>
	void Update() {
		if (mScrolling) {
			OnDrag(Vector2.zero);
		}
		//对话框关闭后，解锁
		if (invalid && !destroyed) {
			// With a centered card, the close is a scale-down ending in destruction, which also
			// fires the PopupScale popdown hook. With none, the panel is destroyed at once.
			UIShortcutRecastCard card = GetCenteredShortcut();
			if (card != null) {
				PopupScale.ScaleDownAndDestory(card.gameObject, gameObject);
				NGUITools.PlaySound(closeSound);
				destroyed = true;
			}else{
				NGUITools.Destroy(gameObject);
			}
		}
	}
	public void OnDragStart() {
		mScrolling = false;
	}
	public void OnDragEnd() {
		mScrolling = true;
	}
	/// <summary>
	/// Predicts where the view will come to rest: the panel center, from world corners 0 and 2,
	/// minus the current momentum scaled by momentumAmount × 0.1. The child nearest that point by
	/// squared distance becomes the index to load around.
	/// </summary>
	public void OnDrag(Vector2 delta) {
		//以中心觀察者窗口為參考
		Vector3[] cornerArr = mScrollView.panel.worldCorners;
		Vector3 center = (cornerArr[2] + cornerArr[0]) * 0.5f;
		Vector3 curv = center - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
		float minDistance = float.MaxValue;
		Transform targetTran = null;
		for (int i = 0, max = mPageGrid.transform.childCount; i < max; ++i) {
			Transform trans = mPageGrid.transform.GetChild(i);
			float distance = Vector3.SqrMagnitude(trans.position - curv);
			if (distance < minDistance) {
				minDistance = distance;
				targetTran = trans;
			}
		}
		if (targetTran != null) {
			UIShortcutRecastCard shortcut = targetTran.GetComponent<UIShortcutRecastCard>();
			int index = data.IndexOf(shortcut.CardId);
			LoadByCenterIndex(index);
		}
	}
	/// <summary>
	/// Orders grid children by their card's position in data, giving a negative, zero or positive
	/// result as a comes before, with or after b.
	/// </summary>
	public int OnSortingTransform(Transform a, Transform b) {
		UIShortcutRecastCard ac = a.GetComponent<UIShortcutRecastCard>();
		UIShortcutRecastCard bc = b.GetComponent<UIShortcutRecastCard>();
		int ia = data.IndexOf(ac.CardId);
		int ib = data.IndexOf(bc.CardId);
		return ia - ib;
	}

    /// <summary>
    /// Each step is scheduled by method name with the inspector delays, all counted from this call,
    /// so renaming any Invoke target breaks it silently. The animation collider stays on until
    /// FinishComposeFlash.
    /// </summary>
    [ContextMenu("PlayCompose")]public void PlayCompose(){
        Loading.End();
        aniCollider.enabled = true;
        NGUITools.PlaySound(composeSound);
        aniRing.gameObject.SetActive(true);
        aniCompose.gameObject.SetActive(true);
        aniCompose.ResetToBeginning();
        aniCompose.Play();
        Invoke("FinishComposeFlash", composeFlashDelay);
        Invoke("PlayComposeHp", hpDelay);
        Invoke("PlayComposeCost", costDelay);
        Invoke("PlayComposeMode", modeDelay);
        Invoke("FinishCompose", composeDelay);
    }
    private void FinishComposeFlash(){
        UIShortcutRecastCard card = GetCenteredShortcut();
        if(card != null){
            card.UpdateView();
        }
        aniRing.gameObject.SetActive(false);
        aniCompose.gameObject.SetActive(false);
        aniCollider.enabled = false;
    }
    private void PlayComposeHp(){
        aniHp.gameObject.SetActive(true);
        aniHp.ResetToBeginning();
        aniHp.Play();
    }
    private void PlayComposeCost(){
        aniCost.gameObject.SetActive(true);
        aniCost.ResetToBeginning();
        aniCost.Play();
    }
    private void PlayComposeMode(){
        aniMode.gameObject.SetActive(true);
        aniMode.ResetToBeginning();
        aniMode.Play();
    }
    private void FinishCompose(){
        aniHp.gameObject.SetActive(false);
        aniCost.gameObject.SetActive(false);
        aniMode.gameObject.SetActive(false);
    }
    /// <summary>
    /// At decomposeFlashDelay the centered card is hidden (alpha 0). At decomposeDelay it is
    /// refreshed and faded back to full alpha over decomposeFlashDelay seconds.
    /// </summary>
    [ContextMenu("PlayDecompose")]public void PlayDecompose(){
        Loading.End();
        aniCollider.enabled = true;
        NGUITools.PlaySound(decomposeSound);
        aniRing.gameObject.SetActive(true);
        aniDecompose.gameObject.SetActive(true);
        aniDecompose.ResetToBeginning();
        aniDecompose.Play();
        Invoke("FinishDecomposeFlash", decomposeFlashDelay);
        Invoke("FinishDecompose", decomposeDelay);
    }
    private void FinishDecomposeFlash(){
        UIShortcutRecastCard card = GetCenteredShortcut();
        if(card != null){
            card.GetComponent<UIWidget>().alpha = 0;
        }
    }
    private void FinishDecompose(){
        aniRing.gameObject.SetActive(false);
        aniDecompose.gameObject.SetActive(false);
        aniCollider.enabled = false;
        UIShortcutRecastCard card = GetCenteredShortcut();
        if(card != null){
            card.UpdateView();
            TweenAlpha.Begin(card.gameObject, decomposeFlashDelay, 1);
        }
    }
    protected UIShortcutContainer mSrcContainer;
    /// <summary>
    /// Acts only for an opened-card page source whose shortcut and card-set panel both exist. It
    /// stores the id and closes the panel, and the drop itself happens when the close scale-down
    /// ends.
    /// </summary>
    public void InsertRecastCardIntoCardSet(UIShortcutRecastCard shortcut) {
        GLog.Log(string.Format("CardRecastContainer PutDownOpenedCard"));
        if(mSrcContainer is UIShortcutContainerOpenedCardPage){
            int id = shortcut.CardId;
            UIShortcutOpenedCard card = UIShortcutOpenedCard.GetItemById(id);
            if(card == null)    return;
            CardSetDetailPanel panel = FindObjectOfType<CardSetDetailPanel>();
            if(panel == null)   return;
            
            insertOpenedCardId = id;
            Hide();
        }
    }
    /// <summary>
    /// 0 means no card is waiting to be dropped into the card set.
    /// </summary>
    private int insertOpenedCardId = 0;
    private void OnInsertRecastCardIntoCardSet(){
        if(insertOpenedCardId == 0) return;
        if(mSrcContainer is UIShortcutContainerOpenedCardPage){
            //已经开启的卡牌分页显示
            UIShortcutOpenedCard card = UIShortcutOpenedCard.GetItemById(insertOpenedCardId);
            if(card == null)    return;
            CardSetDetailPanel panel = FindObjectOfType<CardSetDetailPanel>();
            if(panel == null)   return;
            // Fakes a press on the source shortcut, with a total delta of (0, -100) and it as the
            // hovered object, then starts the drag. The dragged copy under UIDragDropRoot then
            // gets the drag and its end, which drops it. The touch and hover are cleared
            // afterwards so NGUI keeps no fake input.
            Vector2 pressDetaPos = new Vector2(0, -100);
            UICamera.currentTouch = new UICamera.MouseOrTouch { totalDelta = pressDetaPos };
            UICamera.hoveredObject = card.gameObject;
            
            card.SendMessage("OnDragStart");
            
            card = UIDragDropRoot.root.GetComponentInChildren<UIShortcutOpenedCard>();
            if (card != null) {
                UICamera.hoveredObject = card.gameObject;
                card.SendMessage("OnDrag", pressDetaPos);
                card.SendMessage("OnDragEnd");
			}
            UICamera.currentTouch = null;
            UICamera.hoveredObject = null;
        }
    }
}
