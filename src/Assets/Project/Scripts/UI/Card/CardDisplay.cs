/*
 * Shows one card's detail popup and its keyword tips, and lets the player close it or drag it
 * upward to play the card. Instance finds the live popup or instantiates the prefab under the top
 * UI root. InitData sets the card id, and the detail and keywords are drawn on Start, or at once
 * if the popup is already shown. Keyword tips appear after showKeywordDelay, either from the
 * PopupScale popup callback or directly when there is no start animation. Hide scales down and
 * destroys the object, and OnDestroy then runs pending bootcamp steps and, after an upward drag,
 * puts the card into battle.
 */
using UnityEngine;

public class CardDisplay : MonoBehaviour 
{
    private const string normalPrefabPath = "Prefabs/UI/Card/Card_Display";
    
    private CardDetail cardDetail;
	private UITable tableKeyword;
    private UIWidget widgetCollider;
    private UILabel labelTips;
    
    public Font fontDefault;
    public Font fontSubset;
    public float showKeywordDelay = 0.2f;
    public float putToBattleDistance = 10f;

    /// <summary>
    /// Static flag read and reset in OnDestroy, so pending bootcamp steps run when a card display
    /// is destroyed while it is set.
    /// </summary>
    public static bool bootcamp = false;
    int mCardId;
    bool isShow;

    public CardDetail CardDetail
    {
        get { return cardDetail; }
    }

    public UILabel LabelTips
    {
        get { return labelTips; }
    }

    public int CardId
    {
        get { return mCardId; }
    }

    /// <summary>
    /// Negative ids are leader cards; LeaderCardMgr is queried with the absolute value.
    /// </summary>
    public bool IsLeaderCard
    {
        get { return mCardId < 0; }
    }

    public bool IsOwnCard
    {
        get 
        {
            Transform MainContainer = transform.Find("MainContainer");
            // Mirrors EnablePutToBattle, which toggles this same collider; without it the card
            // gets no drag or click events.
            return MainContainer.collider2D.enabled; 
        }
    }

    bool mPutToBattle;

    public static CardDisplay Instance
    {
        get
        {
            CardDisplay cardDisplay = GameObject.FindObjectOfType<CardDisplay>();
            if (cardDisplay == null)
            {
                cardDisplay = Create();
            }
            return cardDisplay;
        }
    }

    /// <summary>
    /// Hides the live popup if there is one and reports whether one existed, without creating one.
    /// </summary>
    public static bool Clear()
    {
        CardDisplay cd = GameObject.FindObjectOfType<CardDisplay>();
        if (cd != null)
        {
            cd.Hide();
            return true;
        }
        return false;
    }

    private static CardDisplay Create()
    {
        GameObject prefab = Resources.Load<GameObject>(normalPrefabPath);
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        return obj.GetComponent<CardDisplay>();
    }
    
	private void OnDestroy()
	{
        if (bootcamp)
        {
            BootcampStepMgr.Instance.ExecuteAll();
            bootcamp = false;
        }
        // Set only by an upward drag, so closing by click or background never plays the card.
        if (mPutToBattle)
            Battle.Instance.PutCardById(mCardId);
	}
	
    public void Hide()
    {
        // Cancels a scheduled keyword refresh so it cannot run on an object being scaled down.
        CancelInvoke("ShowKeywords");
        PopupScale.ScaleDownAndDestory(transform.Find("MainContainer").gameObject, gameObject);
        BubbleHint.Clear();
    }

    #region Keywords

    public void ShowKeywords()
    {
        LeaderCard leaderCard = null;
        GameConfig.CardData cardData = null;
        if (mCardId < 0)
        {
            leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(mCardId));
            cardData = GameConfig.Prop.propCard.Get(mCardId);
            if (cardData == null)
            {
                // A leader card without its own config entry falls back to the fixed config id
                // 9001.
                cardData = GameConfig.Prop.propCard.Get(9001);
            }
        }
        else
        {
            cardData = GameConfig.Prop.propCard.Get(mCardId);
        }

        int num = 0;
        int count = tableKeyword.transform.childCount;
        // Leader keywords are used whenever LeaderCardMgr returns the card; otherwise the config
        // entry's list is used.
        var keywords = leaderCard == null ? cardData.keywords : leaderCard.keywords;
        if (keywords != null)
        {
            foreach (int keywordId in keywords)
            {
                GameConfig.KeywordData keyword = GameConfig.Prop.propKeyword.Get(keywordId);

                SkillKeywordTip skillKeywordTip;
                // Existing tip children are reused in order, and new ones are created only past
                // the current child count.
                if (num >= count)
                {
                    skillKeywordTip = SkillKeywordTip.Create();
                    skillKeywordTip.transform.parent = tableKeyword.transform;
                    skillKeywordTip.transform.localScale = Vector3.one;
                }
                else
                {
                    Transform child = tableKeyword.transform.GetChild(num);
                    child.gameObject.SetActive(true);
                    skillKeywordTip = child.GetComponent<SkillKeywordTip>();
                }

                skillKeywordTip.UpdateText(keyword.Keyword, keyword.Comment);
                num++;
            }
        }
        // Surplus tips are destroyed from the end: 3 children and 1 keyword reuse child 0 and
        // destroy children 2 and 1.
        for (int i = count - 1; i >= num; --i)
        {
            Transform child = tableKeyword.transform.GetChild(i);
            NGUITools.Destroy(child.gameObject);
        }
		tableKeyword.repositionNow = true;
        tableKeyword.gameObject.SetActive(true);
    }

    public void HideKeywords()
    {
        tableKeyword.gameObject.SetActive(false);
    }

    #endregion

    void Awake()
    {
        cardDetail = transform.Find("MainContainer/Card_Detail").GetComponent<CardDetail>();
		cardDetail.ForwardDepth(10);
		
		tableKeyword = transform.Find("MainContainer/KeywordTable").GetComponent<UITable>();
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        widgetCollider = transform.Find("ColliderBackground").GetComponent<UIWidget>();

        Transform MainContainer = transform.Find("MainContainer");
        UIEventListener.Get(MainContainer.gameObject).onDrag = OnDragCardDisplay;
        UIEventListener.Get(MainContainer.gameObject).onClick = OnClickCardDisplay;
        transform.Find("MainContainer").GetComponent<PopupScale>().onPopup = OnPopup;
    }

    void OnPopup()
    {
        // When the popup animates on start, this callback is where keywords first appear.
        Invoke("ShowKeywords", showKeywordDelay);
    }

    void Start()
    {
        UpdateView();
        // Set after the first draw, so later InitData calls redraw at once.
        isShow = true;
    }

	void Update()
	{
	}

    void UpdateView()
    {
        cardDetail.UpdateCardInfo(mCardId);
        PopupScale pScale = transform.Find("MainContainer").GetComponent<PopupScale>();
        // On the first draw with a start animation, keywords wait for OnPopup instead of being
        // scheduled here.
        if (isShow || !pScale.playOnStart)
        {
            Invoke("ShowKeywords", showKeywordDelay);
        }
    }

    public void InitData(int cardId)
    {
        // Before Start this only stores the id; Start draws it.
        mCardId = cardId;
        HideKeywords();
        if(isShow)
            UpdateView();
    }

    public void EnableBackgroundClose(bool bluredBg)
    {
        if (bluredBg)
        {
            UIBluredBackground bluredBgScript = GetComponent<UIBluredBackground>();
            if (bluredBgScript == null)
            {
                UITexture blured = transform.Find("BluredBackground").GetComponent<UITexture>();
                blured.enabled = true;
                bluredBgScript = NGUITools.AddMissingComponent<UIBluredBackground>(gameObject);
                // Only the first blurred-background call adds the component and its Hide handler,
                // so repeated calls add no more handlers.
                bluredBgScript.click.Add(new EventDelegate(Hide));
            }
        }
        else {
            // Without blur, the plain collider background is switched on instead.
            widgetCollider.GetComponent<BoxCollider2D>().enabled = true; 
        }
    }

	public void EnableClickBackground(bool enabled)
	{
		// Changes click only on the backgrounds that EnableBackgroundClose switched on.
		if (widgetCollider.collider2D.enabled)
		{ 
			widgetCollider.GetComponent<UIWidgetBackground>().enabledClick = enabled;
		}
        UIBluredBackground bluredBgScript = GetComponent<UIBluredBackground>();
        if (bluredBgScript != null && bluredBgScript.bluredBg.collider2D.enabled)
        {
            bluredBgScript.enabledClick = enabled;
        }
	}

    public void SetPopupScale(bool value)
    {
        Transform MainContainer = transform.Find("MainContainer");
        MainContainer.GetComponent<PopupScale>().enabled = value;
    }

    public void SetPopupScaleAniTime(float aniTime)
    {
        Transform MainContainer = transform.Find("MainContainer");
        MainContainer.GetComponent<PopupScale>().AnimTime = aniTime;
    }

    public void EnablePutToBattle(bool value)
    {
        Transform MainContainer = transform.Find("MainContainer");
        MainContainer.collider2D.enabled = value;
    }

    void OnDragCardDisplay(GameObject go, Vector2 delta)
    {
        // delta is one drag event's movement, so a single step must rise more than
        // putToBattleDistance.
        if (delta.y > putToBattleDistance)
        {
            BootcampStepMgr.Instance.OnDragStart(go);
            // OnDestroy reads this flag after Hide destroys the object, and then plays the card.
            mPutToBattle = true;
            SetPopupScale(false);
            Hide();
        }
    }

    void OnClickCardDisplay(GameObject go)
    {
        UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
        // An enabled background with click turned off also stops a click on the card itself from
        // closing it.
        if (bluredBg != null && bluredBg.enabled == true && bluredBg.enabledClick == false)
        {
            return;
        }

        UIWidgetBackground widgetBg = GetComponentInChildren<UIWidgetBackground>();
        if (widgetBg != null && widgetBg.enabled == true && widgetBg.enabledClick == false)
        {
            return;
        }

        Hide();
    }
}
