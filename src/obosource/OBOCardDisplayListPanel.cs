/*
 * Shows a horizontally scrolled list of card details. Card nodes are created lazily around the
 * centred card, and a delayed keyword tooltip table appears for it. UpdateView fills
 * mCardDateList, builds the starting card and hooks the centring callbacks; once centred, its
 * neighbours are built and the keywords queued. After a drag is released, Update calls OnDrag to
 * find the card nearest the projected centre, and LoadByCenterIndex builds any unbuilt cards
 * within two of it. Node names carry the list index after an underscore, which sorting and centre
 * lookups parse back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameConfig;


/// <summary>
/// Pairs a card id with whether its node has been built; ReadyToShowKeywords and ShowKeywords treat
/// a negative id as a leader card.
/// </summary>
public class DisplayCardDate
{
	public int cardId;
	public bool on;

	public DisplayCardDate(int cardId,bool on)
	{
		this.cardId = cardId;
		this.on = on;
	}


}

public class OBOCardDisplayListPanel : MonoBehaviour
{
	public UIShortcutGrid mGrid;

	public UITable tableKeyword;

	public UIScrollView mScrollView;

	public UIButton btnPagePrev;
	public UIButton btnPageNext;

	public float showKeywordDelay = 0.2f;			// 显示描述框的延迟

	private GameObject prefab;


	private UIShortcutContainerDisplayCard mShortcutContainer;
	

	private UICenterOnChildX centerOnChild;

	private int curIndex;

	/// <summary>
	/// Holds one entry per card passed to UpdateView, in order; an entry's index is the number in
	/// its node's name.
	/// </summary>
	private List<DisplayCardDate> mCardDateList;
	
	

	/// <summary>
	/// Set when a drag ends and cleared by LoadByCenterIndex, so Update calls OnDrag until one load
	/// has run, normally on the next frame.
	/// </summary>
	private bool mScrolling = false;

	/// <summary>
	/// Finds a live panel in the scene, or loads the prefab under the top UI root.
	/// </summary>
	public static OBOCardDisplayListPanel Instance
	{
		get
		{
			OBOCardDisplayListPanel panel = GameObject.FindObjectOfType<OBOCardDisplayListPanel>();
			if (panel == null)
			{
				panel = Create();
			}

			return panel;
		}
	}

	static OBOCardDisplayListPanel Create()
	{
		UIRoot root = NGUIHelper.GetTopRoot();
		GameObject original = Resources.Load<GameObject>("Prefabs/UI/Card/OBO_Card_Display_List_Panel");
		GameObject child = NGUITools.AddChild(root.gameObject, original);
		
		return NGUITools.AddMissingComponent<OBOCardDisplayListPanel>(child);
	}
	public void Hide()
	{
		ClearShowKeywords();

		PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
	}

	void Awake()
	{
		mCardDateList = new List<DisplayCardDate >();

		prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Detail");

		mShortcutContainer = GetComponentInChildren<UIShortcutContainerDisplayCard>();

		centerOnChild = mGrid.GetComponent<UICenterOnChildX>();



	}

	void Start()
	{

		if(btnPagePrev)
			UIEventListener.Get(btnPagePrev.gameObject).onClick += OnBtnPageClick;
		if(btnPageNext)
			UIEventListener.Get(btnPageNext.gameObject).onClick += OnBtnPageClick;

	}
	void OnDragItem(GameObject go, Vector2 delta)
	{
		ClearShowKeywords();
	}


	public void OnPageDone()
	{
	}

	void LoadByCenterIndex(int index)
	{
		// Clamps a window of two cards on each side: with 10 cards, index 0 loads 0 to 2 and index
		// 9 loads 7 to 9.
		int toloadNumMax = Mathf.Min(index + 2, mCardDateList.Count-1);
		int toloadNumMin = Mathf.Max(index -2,0);

		mScrolling = false;
	
		int cnt = 0;
		for(int i= toloadNumMin;i<= toloadNumMax;++i)
		{
			if(!mCardDateList[i].on)
			{
				InstanceOneNode(i);
				cnt++;
			}
		}


		// Resorting only after new nodes keeps the grid's child order matching the list order.
		if(cnt>0)
		{
			MySort();
		}
	}

	int OnSort(Transform x,Transform y)
	{
		// Compares the numbers after the underscore in names such as CardDetail_12; a name without
		// one makes the parse throw.
		string[] strArrayX = x.name.Split('_');
		string[] strArrayY = y.name.Split('_');

		int i = int.Parse(strArrayX[1]);
		int j = int.Parse(strArrayY[1]);

		return (i-j);
	}

	/// 对节点进行排序
	void MySort()
	{
		List<Transform> children = mGrid.GetChildList();	
		children.Sort(OnSort);

		// Detaching every child and then reattaching them in sorted order puts each one last in
		// turn, so the sibling order follows the sort.
		for (int i = 0, imax = children.Count; i < imax; ++i)
		{
			children[i].parent = null;
		}

		for (int i = 0, imax = children.Count; i < imax; ++i)
		{
			children[i].parent = mGrid.transform;
		}
	}

	/// 根据下标实例化卡牌
	GameObject InstanceOneNode(int index)
	{
		if(mCardDateList[index].on)	// 如果已经加载
			return null;

		// A new node is placed cellWidth times its distance from the centred index away from the
		// centred node; with cellWidth 600 and index 3 centred at x 0, index 5 goes to x 1200.
		// With no centred node it sits at the origin.
		GameObject go = centerOnChild.centeredObject;
		float height = mGrid.cellWidth;
	
		GameObject gocard = NGUITools.AddChild(mGrid.gameObject, prefab);
		gocard.name = "CardDetail_" + index;
		
		if(go == null)
		{
			gocard.transform.localPosition = new Vector3(0f,0,0f);
		}else{
			int currentIndex = GetCenteredIndex();
			
			gocard.transform.localPosition = new Vector3(height*((index - currentIndex)) + go.transform.localPosition.x,0,0f);
		}

		UIShortcutDisPlayCard s = NGUITools.AddMissingComponent<UIShortcutDisPlayCard>(gocard);
		s.Init(mCardDateList[index].cardId);
		s.UpdateView();
		
		mShortcutContainer.AddShortcut(s);

		// Marking the entry built stops InstanceOneNode and LoadByCenterIndex from adding a
		// duplicate node.
		mCardDateList[index].on = true;

		return gocard;

	}

	void Update()
    {
     	if(mScrolling)
		{
			OnDrag(Vector2.zero);
		}
	}
	
	public void OnDragStart()
	{
		mScrolling = false;

		HideKeywords();
	}

	public void OnDragEnd()
	{
		mScrolling = true;

	}
	
	
	/// Display first
	public void UpdateView(List<int>cardList,int index)
	{
		// Entries are appended, so index must fall inside the list as it stands after this loop.
		for(int i=0;i<cardList.Count;++i)
		{
			mCardDateList.Add(new DisplayCardDate(cardList[i],false));
		}

		curIndex = index;

		InstanceOneNode(curIndex);
			

		// 调用该函数，生成当前下标的前后牌
		EventDelegate.Add(centerOnChild.onFinished, new EventDelegate(this.ReadyToShowKeywords));

		// Both handlers run when centring finishes; UpdateTwoForBegin removes itself on its first
		// run, while ReadyToShowKeywords stays for later recentres.
		EventDelegate.Add(centerOnChild.onFinished, new EventDelegate(this.UpdateTwoForBegin));
	


		centerOnChild.Recenter();


		

	}

	void UpdateTwoForBegin()
	{
		centerOnChild.onFinished.Remove(new EventDelegate(this.UpdateTwoForBegin));

		// Neighbours are clamped, so at either end the same index is passed twice and the second
		// call returns early.
		int indexMax= Mathf.Min(curIndex + 1, mCardDateList.Count-1);

		int indexMin = Mathf.Max(curIndex - 1,0);

		InstanceOneNode(indexMax);		// 加载后面的卡牌		
		InstanceOneNode(indexMin);		// 加载前面的卡牌

		MySort();


		// Each page button is shown only when a card exists on that side of the starting card.
		btnPagePrev.gameObject.SetActive(curIndex > 0);
		btnPageNext.gameObject.SetActive(curIndex < mCardDateList.Count - 1);
		


	}
	
	public void OnBtnPageClick(GameObject go)
	{
		ClearShowKeywords();
	}

	public void OnCardClick(GameObject go)
	{
		PopupScale.ScaleDownAndDestory(go, gameObject);

		ClearShowKeywords();
	}

	public void ClearShowKeywords()
	{
		// Cancels a queued show so the table does not reappear after a drag or click.
		if(IsInvoking("ShowKeywords"))
			CancelInvoke("ShowKeywords");

		tableKeyword.gameObject.SetActive(false);
	}


	public void ReadyToShowKeywords()
	{
		// Takes the centred index from the node name; ShowKeywords later reads this same curIndex.
		curIndex = GetCenteredIndex();

		LeaderCard leaderCard = null;
		CardData cardData = null;
		// A negative id looks up the leader card by its absolute value and also fetches card data,
		// falling back to id 9001 when missing.
		if(mCardDateList[curIndex].cardId < 0)
		{
			leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(mCardDateList[curIndex].cardId));
			cardData = Prop.propCard.Get(mCardDateList[curIndex].cardId);
			
			if (cardData==null)
			{
				cardData = Prop.propCard.Get(9001);
			}
		}
		else 
		{
			cardData = Prop.propCard.Get(mCardDateList[curIndex].cardId);
		}
		
		// Keywords come from the leader card when one was found, otherwise from the card data; the
		// table is shown after showKeywordDelay only if there are any.
		if (leaderCard == null)
		{
			if(cardData.keywords!=null && cardData.keywords.Count>0)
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
			if(leaderCard.keywords!=null && leaderCard.keywords.Count>0)
			{
				Invoke("ShowKeywords", showKeywordDelay);
			}
			else
			{
				ClearShowKeywords();
			}
		}
	}

	/// 根据中间节点的下标信息返回当前是哪个下标的图片
	public int GetCenteredIndex()
	{
		UICenterOnChildX child = mGrid.transform.GetComponent<UICenterOnChildX>();
		// Returns -1 when nothing is centred.
		if(child.centeredObject)
		{
			string[] strArray = child.centeredObject.name.Split('_');
			
			return int.Parse(strArray[1]);
		}

		return -1;
	}

	public void ShowKeywords()
	{
		LeaderCard leaderCard = null;
		CardData cardData = null;
		if(mCardDateList[curIndex].cardId < 0)
		{
			leaderCard = LeaderCardMgr.Instance.GetCardById(Mathf.Abs(mCardDateList[curIndex].cardId));
			cardData = Prop.propCard.Get(mCardDateList[curIndex].cardId);
			
			if (cardData==null)
			{
				cardData = Prop.propCard.Get(9001);
			}
		}
		else 
		{
			cardData = Prop.propCard.Get(mCardDateList[curIndex].cardId);
		}

		int cnt = 0;
		int childCnt = tableKeyword.transform.childCount;

		// Existing tips are reused in child order and new ones are created when keywords outnumber
		// them, so 2 children and 3 keywords reuse 2 and create 1.
		HashSet<int> hashKeyword = leaderCard == null ? cardData.keywords : leaderCard.keywords;

		if (hashKeyword != null)
		{
			foreach(int keywordId in hashKeyword)
			{
				KeywordData keywordData = Prop.propKeyword.Get(keywordId);
				
				SkillKeywordTip skillKeywordTip;
				
				if(cnt >= childCnt)
				{
					skillKeywordTip = SkillKeywordTip.Create();
					skillKeywordTip.transform.parent = tableKeyword.transform;
					skillKeywordTip.transform.localScale = Vector3.one;
				}else{
					
					Transform child = tableKeyword.transform.GetChild(cnt);
					child.gameObject.SetActive(true);

					skillKeywordTip = child.GetComponent<SkillKeywordTip>();
				}

				skillKeywordTip.UpdateText(keywordData.Keyword,keywordData.Comment);
				
				cnt++;
			}
		}

		// Destroys the children beyond the keyword count, so 5 children and 2 keywords remove
		// children 4, 3 and 2.
		for(int i = childCnt - 1; i >= cnt; --i)
		{
			Transform tf = tableKeyword.transform.GetChild(i);
			NGUITools.Destroy (tf.gameObject);
		}
		tableKeyword.repositionNow = true;
		
		tableKeyword.gameObject.SetActive(true);
	}

	public void HideKeywords()
	{
		tableKeyword.gameObject.SetActive(false);
	}

	public void OnClickCard(GameObject go)
	{
		Hide();
	}

		/// <summary>
	/// ScrollView's Drag Function  used for load the png
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 vcenter = (corners[2] + corners[0]) * 0.5f;
		
		// Projects where momentum will carry the view by subtracting a tenth-scaled momentum from
		// the panel centre, then picks the grid child nearest that point.
		Vector3 vCurMovement = vcenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
		
		float minDis = float.MaxValue;
		Transform minDisTran = null;

		for(int i=0,imax = mGrid.transform.childCount;i<imax;++i)
		{
			Transform tran = mGrid.transform.GetChild(i);
			float dis = Vector3.SqrMagnitude(tran.position - vCurMovement);
			if(dis < minDis)
			{
				minDis = dis;
				minDisTran = tran;
			}
		}
		
		if(minDisTran != null)
		{
			int index = int.Parse(minDisTran.name.Split('_')[1]);
			
			LoadByCenterIndex(index);
		}
	}
}
