/*
 * Shows one card slot whose card id is split into a base id and a material. CardId rebuilds the id
 * as material * 10000 + base id. On drawing, a positive id shows the small card and hides the
 * lock; any other id hides the card and shows the lock only if mIsLock is set. An active slot
 * stays valid only while at least one of that card is owned.
 */
using UnityEngine;

public class UIShortcutShowCard : UIShortcut
{
	protected int mMaterial;
	protected int mBaseId;

	// 空闲时，锁的图片显示
	protected UISprite spriteLock;
	// 卡牌显示
	protected CardSmall cardSmall;

	// 默认不为空
	protected bool mIsActive = true;

	/// <summary>
	/// Sets a value indicating whether this <see cref="UIShortcutShowCard"/> is空闲时，锁的图片显示。
	/// </summary>
	/// <value><c>true</c> if is lock; otherwise, <c>false</c>.</value>
	protected bool mIsLock = true;

    public UISprite SpriteLock
    {
        get { return spriteLock; }
    }

    public CardSmall CardSmall
    {
        get { return cardSmall; }
    }

	private void Init(int cardId)
    {
		mBaseId = GameConfig.CardData.GetCardBaseId (cardId);
		mMaterial = GameConfig.CardData.GetCardMaterial (cardId);
    }

	public virtual void Init(int cardId, bool isActive, bool isLock)
	{
		Init (cardId);
		mIsActive = isActive;
		mIsLock = isLock;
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
			// For material 3 and base id 1205 this gives 31205.
			return material * 10000 + mBaseId;
		}
	}

	public string Name {
		get {
			GameConfig.CardData card = GameConfig.Prop.propCard.Get(mBaseId);
			return card.Name;
		}
	}

	protected virtual void Awake()
    {
        cardSmall = transform.Find("Card_Small").GetComponent<CardSmall>();
        spriteLock = transform.Find("Lock").GetComponent<UISprite>();
    }

	public int GetIndex() {
		return mContainer.Grid.GetIndex (this.transform);
	}

    public override void ProcUpdateView()
    {
        if (!enabled)
        {
            return;
        }

		// 注意：只要正常创建了碎片显示，spriteLock会被隐藏
		//		 如果创建失败的话，spriteLock将会被显示

		int cardId = this.CardId;
        if (cardId > 0)
		{
			// 当有卡牌
			cardSmall.gameObject.SetActive(true);
			spriteLock.enabled = false;
			cardSmall.UpdateView(cardId);
		}
		else
		{
			// 卡牌的id无效
			cardSmall.gameObject.SetActive(false);
			spriteLock.enabled = mIsLock;
		}
    }

    public override bool IsValid()
    {
        if (!enabled)
        { // 如果不使用此类的检查功能，永远返回TRUE
            return true;
        }

        // An inactive slot is always valid; an active one is valid only while the opened-card
        // count for its id is above zero.
        if (mIsActive)
        {
            int cardId = this.CardId;
            int number = OpenedCardMgr.Instance.GetCardNumById(cardId, false);
            return number > 0;
        }
        return true;
    }

    public override void ProcInvalid()
    {
		// Resets the slot from card id 0 and hides the card.
		Init(0);
		cardSmall.gameObject.SetActive(false);
    }

    private void Start ()
    {
	}

	private void Update ()
    {
	}
}
