/*
 * Shows one selectable card with a toggle, storing its id as base id and material and rebuilding
 * it as material * 10000 + base id. The slot stays valid only while at least one of the card is
 * owned; when invalid its object is hidden. A draw with a positive id shows the object again and
 * updates the card, while an id of zero or below leaves the object as it is.
 */
using UnityEngine;

public class UIShortcutShowCardSelect : UIShortcut
{
	protected int mMaterial;
	protected int mBaseId;

    protected UIToggle toggle;
    public UIToggle Toggle
    {
        get { return toggle; }
    }
	protected CardSmall cardSmall;
    public CardSmall CardSmall
    {
        get { return cardSmall; }
    }

	public void Init(int cardId)
	{
		mBaseId = GameConfig.CardData.GetCardBaseId (cardId);
		mMaterial = GameConfig.CardData.GetCardMaterial (cardId);
	}

	public virtual int Material
	{
		get {
			return mMaterial;
		}
	}

	public virtual int CardId {
		get {
			int material = this.Material;
			return material * 10000 + mBaseId;
		}
	}

	protected virtual void Awake()
	{
        cardSmall = transform.Find("Card_Small").GetComponent<CardSmall>();
		toggle = GetComponent<UIToggle>();
	}

	private int GetIndex() {
		return mContainer.Grid.GetIndex (this.transform);
	}

	public override void ProcUpdateView()
	{
		int cardId = this.CardId;
		if (cardId > 0)
		{
			// 当有卡牌
            gameObject.SetActive(true);
            cardSmall.UpdateView(cardId);
		}
	}

	public override bool IsValid()
	{
		int cardId = this.CardId;
		int number = OpenedCardMgr.Instance.GetCardNumById(cardId, false);
		return number > 0;
	}

	public override void ProcInvalid()
	{ 
		gameObject.SetActive(false);
	}

	private void Start () 
	{
		
	}

	private void Update () 
	{
		
	}
}
