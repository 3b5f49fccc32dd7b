/*
 * Builds the popup where the player picks up to five material cards to convert into pieces toward
 * the make-card target of one country slot, and pages through the cards they own. Init stores the
 * slot index and runs UpdateView, which refreshes strength, clears the material slots, recomputes
 * the piece preview and starts a coroutine that fills the paged grid. AddStuff puts cards into the
 * material container, and UpdateInfo re-reads that container each time. Making pieces sends one
 * request per material card, and FreshWaitForServer counts the replies down before refreshing.
 * Hide only flags the popup; the next Update plays the scale-down and destroys it, once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfitterMakeCardContainer : MonoBehaviour {
    /// <summary>
    /// Hard cap on material cards in the container; AddStuff also limits the count to the remaining
    /// make-card points.
    /// </summary>
    public const int StuffCount = 5;

    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// Set by Hide and cleared when Instance reuses the popup. Update reacts to it only while
    /// destroyed is false.
    /// </summary>
    protected bool invalid;
    /// <summary>
    /// Marks that the closing animation has started, so Update runs it only once and Instance
    /// creates a fresh popup instead of reusing this one.
    /// </summary>
    protected bool destroyed;
    /// <summary>
    /// Number of makeCardChip requests still waiting for a reply. SureMakePiece adds one per card
    /// sent, and FreshWaitForServer subtracts one per reply.
    /// </summary>
    protected int waitForServer;

    UILabel labelTitle;
    ProgressRoll progress;
    ProgressRoll progressBg;
    UILabel labelStrength;
    UIButton btnChargeStrength;
    UIDragDropContainer containerStuff;

    UIScrollViewX scrollViewOwn;
    UIButton btnMakePiece;
    UIGrid gridOwn;
    GameObject prefabPage;
    UICenterOnChildX centerOnChild;
    int mIndex;
    /// <summary>
    /// Cache that counts material cards per CardId. It is rebuilt lazily by GetStuffNum; null means
    /// stale.
    /// </summary>
    Dictionary<int, int> stuff;
    /// <summary>
    /// Owned card ids with Num &gt; 0, sorted by SortCardTable. OnClickShortcut looks indices up in
    /// this list.
    /// </summary>
    List<int> data;
    public static ProfitterMakeCardContainer Instance
    {
        get
        {
            // Reuses a live popup and clears a pending Hide, so a Hide followed by Instance in the
            // same frame keeps the popup open. A missing or closing popup is replaced by a new
            // one.
            ProfitterMakeCardContainer p = FindObjectOfType<ProfitterMakeCardContainer>();
            if (p == null || p.destroyed)
            {
                p = Create();
            }
            else
            {
                p.invalid = false;
            }
            return p;
        }
    }

    static ProfitterMakeCardContainer Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject go = Resources.Load<GameObject>("Prefabs/UI/Profitter/Profitter_Make_Card_Container");
        // Parented under the top NGUI root so the popup draws above the current UI.
        GameObject go0 = NGUITools.AddChild(root.gameObject, go);
        go0.transform.localScale = Vector3.one;
        return go0.GetComponent<ProfitterMakeCardContainer>();
    }

    public void Hide()
    {
        // Deactivates every page except the centered one, so only the visible page takes part in
        // the closing animation.
        if (centerOnChild != null)
        {
            foreach (Transform child in gridOwn.GetChildList())
            {
                if (child != centerOnChild.centeredObject.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
        invalid = true;
    }

    // Use this for initialization
    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    // Update is called once per frame
    void Update()
    {
        // spring out, then close
        if (invalid && !destroyed)
        {
            // Scales MainContainer down, then destroys the whole popup object.
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    public int Country
    {
        get
        {
            // Maps the zero-based slot index to a one-based country, e.g. mIndex 0 gives Country
            // 1.
            return mIndex + 1;
        }
    }

    void Awake()
    {
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        progress = transform.Find("MainContainer/Progress").GetComponent<ProgressRoll>();
        progressBg = transform.Find("MainContainer/ProgressBg").GetComponent<ProgressRoll>();
        labelStrength = transform.Find("MainContainer/Strength").GetComponent<UILabel>();
        btnChargeStrength = transform.Find("MainContainer/BtnCharge").GetComponent<UIButton>();
        containerStuff = transform.Find("MainContainer/ContainerStuff").GetComponent<UIDragDropContainer>();
        scrollViewOwn = transform.Find("MainContainer/ScrollViewOwn").GetComponent<UIScrollViewX>();
        gridOwn = scrollViewOwn.transform.Find("Grid").GetComponent<UIGrid>();
        centerOnChild = gridOwn.GetComponent<UICenterOnChildX>();
        btnMakePiece = transform.Find("MainContainer/BtnMakePiece").GetComponent<UIButton>();
        prefabPage = Resources.Load<GameObject>("Prefabs/UI/Profitter/Profitter_Make_Card_Page");
        UIEventListener.Get(btnMakePiece.gameObject).onClick = OnClickMakePiece;
        UIEventListener.Get(btnChargeStrength.gameObject).onClick = OnClickChargeStrength;

        Transform trans = transform.FindChild("MainContainer");
        PopupScale ps = trans.GetComponent<PopupScale>();
        ps.onPopup = OnPopup;
    }

    void OnPopup()
    {
        // Repositions the grid once the popup has finished opening, so pages created during the
        // animation line up.
        gridOwn.repositionNow = true;
    }

    public void Init(int index)
    {
        mIndex = index;
        // Bars are filled with tweening off so they jump to the initial values, then set to
        // Forward so later changes animate.
        progress.SetTween(ProgressRoll.TweenDirection.None);
        progressBg.SetTween(ProgressRoll.TweenDirection.None);
        UpdateView();
        progress.SetTween(ProgressRoll.TweenDirection.Forward);
        progressBg.SetTween(ProgressRoll.TweenDirection.Forward);
    }

    public int GetStuffNum(int cid)
    {
        // Builds the count from the cards currently in the container. With two cards of id 7 and
        // one of id 9, GetStuffNum(7) returns 2, and an absent id returns 0.
        if (stuff == null)
        {
            stuff = new Dictionary<int, int>();

            CardSmall[] children = containerStuff.GetComponentsInChildren<CardSmall>();
            foreach (CardSmall c in children)
            {
                int cardBaseId = c.CardId;
                if (stuff.ContainsKey(cardBaseId))
                {
                    stuff[cardBaseId]++;
                }
                else
                {
                    stuff.Add(cardBaseId, 1);
                }
            }
        }

        if (stuff.ContainsKey(cid))
            return stuff[cid];
        return 0;
    }

    public void clearStuffNum()
    {
        stuff = null;
        UpdateInfo();
    }

    // return if add success
    public bool AddStuff(CardSmall cardSmall)
    {
        Transform reparentTarget = containerStuff.GetComponent<UIDragDropContainer>().reparentTarget;

        // Fails silently at five cards. Below that, it fails with a hint when the count already
        // matches the points left: text 13405 if some points remain, 13406 if none.
        if (reparentTarget.childCount >= StuffCount)
        {
            return false;
        }
        else if (reparentTarget.childCount >= PlayerData.MakeCardPoint)
        {
            if (PlayerData.MakeCardPoint > 0)
            {
                HintContainer.Create(GameConfig.Prop.GetText(13405, PlayerData.MakeCardPoint));
            }
            else
            {
                HintContainer.Create(GameConfig.Prop.GetText(13406));
            }
            return false;
        }

        // Invalidates the count cache before the new card is added, so the next GetStuffNum
        // recounts it.
        stuff = null;
        cardSmall.transform.parent = containerStuff.GetComponent<UIDragDropContainer>().reparentTarget;
        cardSmall.transform.localScale = Vector3.one;
        UpdateInfo();
        return true;
    }

    Transform InstanceNode(UIGrid mGrid)
    {
        // Places the new page one cell to the right of the existing pages until the grid
        // repositions them.
        int childCount = mGrid.transform.childCount;
        float cellWidth = mGrid.cellWidth;

        GameObject go = NGUITools.AddChild(mGrid.gameObject, prefabPage);
        go.transform.localPosition = new Vector3(cellWidth * childCount, 0, 0);
        return go.transform;
    }

    public void UpdateInfo()
    {
        int cid = PlayerData.MakeCardList[mIndex];
        GameConfig.MakeCardData mdata = GameConfig.Prop.propMakeCard.Get(cid);
        GameConfig.CardData cdata = GameConfig.Prop.propCard.Get(mdata.CardID);
        int needsPiece = mdata.NeedsPiece; // 转换所需碎片

        // Title text 13401 gets the card name, the pieces needed and the country name.
        labelTitle.text = string.Format("[40280E]{0}[-]", GameConfig.Prop.GetText(13401, cdata.Name, needsPiece, GameConfig.Prop.GetCountryName(Country)));

        int extraPiece = 0;
        CardSmall[] children = containerStuff.GetComponentsInChildren<CardSmall>();
        foreach (CardSmall c in children)
        {
            cdata = GameConfig.Prop.propCard.Get(c.CardId);
            // Each material adds its decompose value, times 1.5 when its country matches this
            // slot. The result is truncated: 7 pieces from the same country give (int)10.5 = 10.
            extraPiece += (int)(cdata.decomposeToPiece * (cdata.Args.Country == this.Country ? 1.5 : 1));
        }

        int curPiece = PlayerData.MakeCardChipList[mIndex];
        if (extraPiece > 0)
        {
            // Double braces keep a literal {0} for UILabelCounter. With extraPiece 15 and
            // needsPiece 100 the format becomes "{0}[00FF00]+15[-]/100".
            progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}[00FF00]+{0}[-]/{1}", extraPiece, needsPiece);
        }
        else
        {
            progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}", needsPiece);
        }
        GLog.Log(string.Format("Piece = {0}", curPiece));
        // The front bar shows only owned pieces. The background bar shows owned plus the preview
        // from materials, so the gap is what making would add.
        progress.SetPoint(curPiece, needsPiece);
        // Fires the slider's onChange listeners after the value is set programmatically.
        EventDelegate.Execute(progress.Slider.onChange);
        progressBg.SetPoint(curPiece + extraPiece, needsPiece);
    }

    public void UpdateStrength()
    {
        labelStrength.text = PlayerData.MakeCardPoint.ToString();

        // The charge button appears only when no make-card points are left.
        if (PlayerData.MakeCardPoint <= 0)
        {
            btnChargeStrength.gameObject.SetActive(true);
        }
        else
        {
            btnChargeStrength.gameObject.SetActive(false);
        }
    }

    public void UpdateStuff()
    {
        CardSmall[] children = containerStuff.GetComponentsInChildren<CardSmall>();
        foreach (CardSmall child in children)
        {
            NGUITools.Destroy(child.gameObject);
        }
    }

    void UpdateView()
    {
        // Order matters: the cache is dropped and the material cards are removed before UpdateInfo
        // recomputes the preview, and the page grid is rebuilt last.
        stuff = null;
        UpdateStrength();
        UpdateStuff();
        UpdateInfo();
        StartCoroutine(OnUpdateView());
    }

    IEnumerator OnUpdateView()
    {
        int nodeCount = gridOwn.transform.childCount;
        int nodeCreate = 0;
        int hasCardCount = 0;
        data = new List<int>();
        OpenedCardMgr mgr = OpenedCardMgr.Instance;
        foreach (KeyValuePair<int, OpenedCard> pair in mgr.Data)
        {
            int cid = pair.Key;
            OpenedCard card = pair.Value;
            if (card.Num > 0)
            {
                data.Add(cid);
                hasCardCount++;
            }
        }
        data.Sort(SortCardTable);
        // Fifteen cards per page, rounded up: 31 owned cards give 3 pages, and 0 cards give none,
        // which hides every existing page below.
        int pageCount = Mathf.CeilToInt(hasCardCount / (float)ProfitterMakeCardPage.Count);
        for (int i = 0; i < pageCount; ++i)
        {
            Transform tfNode = null;
            bool isNew = false;
            // Existing pages are reused and re-shown. Only missing pages are instantiated, and the
            // first one created becomes the centered page.
            if (i < nodeCount)
            {
                tfNode = gridOwn.transform.GetChild(i);
                tfNode.gameObject.SetActive(true);
            }
            else
            {
                tfNode = InstanceNode(gridOwn);
                if (i == 0)
                {
                    centerOnChild.centeredObject = tfNode.gameObject;
                }
                isNew = true;
            }

            ProfitterMakeCardPage cardPage = tfNode.gameObject.AddMissingComponent<ProfitterMakeCardPage>();
            cardPage.Init(data, i);

            nodeCreate++;
            // Yields after each page so filling spreads over frames. Newly created pages add a 0.2
            // s pause between them.
            yield return tfNode.gameObject;
            if (isNew)
            {
                yield return new WaitForSeconds(0.2f);
            }
        }

        // Hides pages beyond the count needed, walking down from the last child.
        for (int i = nodeCount; i > nodeCreate; i--)
        {
            Transform child = gridOwn.transform.GetChild(i - 1);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Comparison weights double at each step (1, 2, 4, 8, 16). Each criterion outweighs all lower
    /// ones combined, so the result follows the highest one that differs. Cards of this country
    /// sort first, then higher Color, then lower Cost, then lower Args.Cid, then lower card id.
    /// Example: card0 in this country with higher cost against card1 from elsewhere gives v1 = 16
    /// and v0 = 4, so the result is -12 and card0 sorts first.
    /// </summary>
    int SortCardTable(int cardId0, int cardId1)
    {
        int cardBaseId0 = GameConfig.CardData.GetCardBaseId(cardId0);
        int cardBaseId1 = GameConfig.CardData.GetCardBaseId(cardId1);
        int v0 = 0;
        int v1 = 0;
        int score = 1;
        if (cardId0 > cardId1)
        {
            v0 += score;
        }
        else if (cardId0 < cardId1)
        {
            v1 += score;
        }
        score *= 2;
        GameConfig.CardData cardData0 = GameConfig.Prop.propCard.Get(cardBaseId0);
        GameConfig.CardData cardData1 = GameConfig.Prop.propCard.Get(cardBaseId1);
        int cid0 = cardData0.Args.Cid;
        int cid1 = cardData1.Args.Cid;
        if (cid0 > cid1)
        {
            v0 += score;
        }
        else if (cid0 < cid1)
        {
            v1 += score;
        }
        score *= 2;
        if (cardData0.Args.Cost > cardData1.Args.Cost)
        {
            v0 += score;
        }
        else if (cardData0.Args.Cost < cardData1.Args.Cost)
        {
            v1 += score;
        }
        score *= 2;
        if (cardData0.Args.Color > cardData1.Args.Color)
        {
            v1 += score;
        }
        else if (cardData0.Args.Color < cardData1.Args.Color)
        {
            v0 += score;
        }
        score *= 2;
        // When both cards match the country, both sides gain 16 and cancel out.
        if (cardData0.Args.Country == Country)
        {
            v1 += score;
        }

        if (cardData1.Args.Country == Country)
        {
            v0 += score;
        }
        return v0 - v1;
    }

    void OnClickChargeStrength(GameObject go)
    {
        if (BootcampMgr.Instance.CheckBlockById(10061))
        {
            return;
        }
        int buyCount = PlayerData.MakeCardBuy;
        int[] buyCost = GameConfig.DefineValue.BuyMakeCardPoint;
        // buyCount indexes the escalating cost table. Once every entry has been bought, the click
        // does nothing.
        if (buyCount >= buyCost.Length)
            return;
        int cost = buyCost[buyCount];
        if (!PlayerData.CheckIngot(cost))
        {
            // Not enough ingots: the confirm box's commit action is pointed at the recharge screen
            // of ProfitterMain.
            ConfirmBox cb = ConfirmBox.Instance;
            ProfitterMain pm = FindObjectOfType<ProfitterMain>();
            cb.SetCommit(pm.LoadRecharge);
            return;
        }

        ExpendBox.Create(GameConfig.Prop.GetText(13403, buyCount), 1, cost, delegate
        {
            // Ingots are checked again when the expense is confirmed, since the balance may have
            // changed while the box was open.
            if (!PlayerData.CheckIngot(cost))
            {
                return;
            }
            Server.Send(NetProtocol.Server.makeCardBuy());
        });
    }
    void OnClickMakePiece(GameObject go)
    {
        CardSmall[] containers = containerStuff.GetComponentsInChildren<CardSmall>();
        bool loseMaterial = false;
        foreach (CardSmall cardDrag in containers)
        {
            GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(cardDrag.CardId);
            if (cardData != null)
            {
                // A material of purple colour or higher requires confirmation (text 13408) before
                // it is consumed.
                if (cardData.Args.Color >= GameConfig.DefineValue.CardColorPurple)
                {
                    loseMaterial = true;
                    break;
                }
            }
        }

        if (loseMaterial)
        {
            ConfirmBox.Create(GameConfig.Prop.GetText(13408), SureMakePiece);
        }
        else
        {
            SureMakePiece();
        }
    }

    void SureMakePiece()
    {
        CardSmall[] containers = containerStuff.GetComponentsInChildren<CardSmall>();
        foreach (CardSmall cardDrag in containers)
        {
            int baseCid = cardDrag.CardId;
            // One request per material card, each tagged with this slot's country.
            Server.Send(NetProtocol.Server.makeCardChip(baseCid, Country));
            waitForServer++;
        }

        // The loading overlay starts only if at least one request went out, matching the countdown
        // in FreshWaitForServer.
        if (containers.Length > 0)
        {
            Loading.Begin(0.4f);
        }
    }

    public void FreshWaitForServer()
    {
        waitForServer--;
        // The refresh happens when the count reaches exactly zero. With three cards sent, only the
        // third reply refreshes the view and ends loading.
        if (waitForServer == 0)
        {
            UpdateView();
            Loading.End();
        }
    }

    // 卡片快捷框点击
    public void OnClickShortcut(UIShortcutMakeCard shortcut)
    {
        int cardId = shortcut.CardId;
        // Opens the card list panel at the card's position in the sorted owned list. IndexOf gives
        // -1 if the id is not there.
        int index = data.IndexOf(cardId);
        OBOCardDisplayListPanel mc = OBOCardDisplayListPanel.Instance;
        mc.UpdateView(data, index);
    }
}
