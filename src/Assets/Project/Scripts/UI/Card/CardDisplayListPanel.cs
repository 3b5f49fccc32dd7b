/*
 * Shows a horizontally scrolling row of card details with keyword tips for the centered card.
 * UpdateView builds one Card_Detail child per id, lays the children out one cell apart around the
 * chosen index and marks that child as centered. Whenever UICenterOnChildX finishes centering,
 * ReadyToShowKeywords reads the centered child's index into curIndex. If that card has keywords,
 * it schedules ShowKeywords after showKeywordDelay. Dragging an item, clicking a page button or a
 * card, or hiding the panel first cancels pending tips and hides the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDisplayListPanel : MonoBehaviour
{
    public UIShortcutGrid mGrid;
    public UITable tableKeyword;
    public UIScrollView mScrollView;
    public UIButton btnPagePrev;
    public UIButton btnPageNext;

    private GameObject prefab;
    private int curIndex;

    public float showKeywordDelay = 0.2f;

    List<int> mCardList;

    public static CardDisplayListPanel Instance
    {
        get
        {
            CardDisplayListPanel CardDisplayListPanel = GameObject.FindObjectOfType<CardDisplayListPanel>();
            if (CardDisplayListPanel == null)
            {
                CardDisplayListPanel = Create();
            }
            return CardDisplayListPanel;
        }
    }

    private static CardDisplayListPanel Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Display_List_Panel");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        // Returns the prefab's component, or adds one if the prefab has none.
        return NGUITools.AddMissingComponent<CardDisplayListPanel>(obj);
    }

    public void Hide()
    {
        ClearShowKeywords();
		UICenterOnChildX centerOnChild = mGrid.GetComponent<UICenterOnChildX>();
		if (centerOnChild.centeredObject != null)
		{
			// With a centered card, that card scales down before the panel is destroyed; otherwise
			// the panel is destroyed at once.
			PopupScale.ScaleDownAndDestory(centerOnChild.centeredObject, gameObject);
		}
		else
        {
            NGUITools.Destroy(gameObject);
        }
    }

    void Awake()
    {
        mCardList = new List<int>();
        prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Detail");
    }

    void Start()
    {
        if (btnPagePrev)
        {
            UIEventListener.Get(btnPagePrev.gameObject).onClick += OnBtnPageClick;
        }
        if (btnPageNext)
        {
            UIEventListener.Get(btnPageNext.gameObject).onClick += OnBtnPageClick;
        }

        UICenterOnChildX centerOnChild = mGrid.transform.GetComponent<UICenterOnChildX>();
        if (centerOnChild != null)
        {
            // Centering settles the current card after drags and page clicks, so keywords refresh
            // here.
            EventDelegate.Add(centerOnChild.onFinished, new EventDelegate(ReadyToShowKeywords) );
        }
    }

    void OnDragItem(GameObject go, Vector2 delta)
    {
        ClearShowKeywords();
    }

    public void UpdateView(List<int> cardList, int index = 2)
    {
        mCardList = cardList;
        // The index is clamped to the list: with three ids the default 2 stays 2, with two ids it
        // becomes 1.
        curIndex = index = Mathf.Clamp(index, 0, mCardList.Count - 1);

        GameObject obj = null;
        CardDetail cd = null;
        for (int i = 0; i < mCardList.Count; i++)
        {
            int cardId = mCardList[i];
            obj = NGUITools.AddChild(mGrid.gameObject, prefab);

            NGUITools.AddMissingComponent<UIDragScrollViewX>(obj);
            NGUITools.AddMissingComponent<PopupScale>(obj);

            cd = obj.GetComponent<CardDetail>();
            cd.UpdateCardInfo(cardId);

            UIEventListener.Get(obj).onClick = OnCardClick;
            UIEventListener.Get(obj).onDrag = OnDragItem;

            if (i == index)
            {
                UICenterOnChildX centerOnChild = mGrid.GetComponent<UICenterOnChildX>();
                if (centerOnChild)
                    centerOnChild.centeredObject = obj;
            }
        }

        List<Transform> list = mGrid.GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            if (i == curIndex)
            {
                list[i].localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                // Children sit one cellWidth apart with the current one at zero: cellWidth 300 and
                // curIndex 1 put child 0 at -300 and child 2 at 300.
                list[i].localPosition = new Vector3(mGrid.cellWidth * (i - curIndex), 0, 0);
            }
        }

        // Page buttons show whether a card lies before or after the current one.
        btnPagePrev.gameObject.SetActive(curIndex>0);
        btnPageNext.gameObject.SetActive(curIndex<mCardList.Count-1);
        ClearShowKeywords();
        // Schedules keywords for the first card directly, since no centering has finished yet.
        ReadyToShowKeywords();
    }

    public void OnBtnPageClick(GameObject go)
    {
        ClearShowKeywords();
    }

    public void OnCardClick(GameObject go)
    {
        // Clicking any card scales that card down and destroys the whole panel.
        PopupScale.ScaleDownAndDestory(go, gameObject);
        ClearShowKeywords();
    }

    public void ClearShowKeywords()
    {
        if (IsInvoking("ShowKeywords"))
        {
            CancelInvoke("ShowKeywords");
        }
        tableKeyword.gameObject.SetActive(false);
    }

    public void ReadyToShowKeywords()
    {
        UICenterOnChildX centerOnChild = mGrid.transform.GetComponent<UICenterOnChildX>();
        List<Transform> childList = mGrid.GetChildList();
        // Without a centered object, curIndex keeps its previous value.
        if (centerOnChild.centeredObject)
        {
            curIndex = childList.IndexOf(centerOnChild.centeredObject.transform);
        }

        LeaderCard leaderCard = null;
        GameConfig.CardData cardData = null;
        if (mCardList[curIndex] < 0)
        {
            leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(mCardList[curIndex]));
            cardData = GameConfig.Prop.propCard.Get(mCardList[curIndex]);
            if (cardData == null)
            {
                // A leader card with no config entry falls back to the fixed config id 9001, as in
                // ShowKeywords.
                cardData = GameConfig.Prop.propCard.Get(9001);
            }
        }
        else
        {
            cardData = GameConfig.Prop.propCard.Get(mCardList[curIndex]);
        }
        // Leader keywords are used whenever LeaderCardMgr returns the card; a null or empty list
        // hides the table instead of scheduling.
        if (leaderCard == null)
        {
            if (cardData.keywords != null && cardData.keywords.Count > 0)
            {
                Invoke("ShowKeywords", showKeywordDelay);
            }
            else
            {
                ClearShowKeywords();
            }
        }
        else
        {
            if (leaderCard.keywords != null && leaderCard.keywords.Count > 0)
            {
                Invoke("ShowKeywords", showKeywordDelay);
            }
            else
            {
                ClearShowKeywords();
            }
        }
    }

    public void ShowKeywords()
    {
        LeaderCard leaderCard = null;
        GameConfig.CardData cardData = null;
        // Looks the card up again from curIndex at call time, which may have moved since the call
        // was scheduled.
        if (mCardList[curIndex] < 0)
        {
            leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(mCardList[curIndex]));
            cardData = GameConfig.Prop.propCard.Get(mCardList[curIndex]);
            if (cardData == null)
            {
                cardData = GameConfig.Prop.propCard.Get(9001);
            }
        }
        else
        {
            cardData = GameConfig.Prop.propCard.Get(mCardList[curIndex]);
        }

        int num = 0;
        int count = tableKeyword.transform.childCount;
        var keywords = leaderCard == null ? cardData.keywords : leaderCard.keywords;
        if (keywords != null)
        {
            foreach (int keywordId in keywords)
            {
                GameConfig.KeywordData keyword = GameConfig.Prop.propKeyword.Get(keywordId);

                SkillKeywordTip skillKeywordTip;
                // Tips are reused in child order, and new ones are made only past the existing
                // count.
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
        // Surplus tips are destroyed from the end: four children and two keywords keep 0 and 1 and
        // destroy 3 and 2.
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
}
