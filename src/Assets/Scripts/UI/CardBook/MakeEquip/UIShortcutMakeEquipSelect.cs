/*
 * Represents one selectable card in the equipment-making selection grid. Init splits a card id
 * into a base id and a material, and CardId rebuilds the id from them. Through the shortcut
 * framework, IsValid and ProcInvalid hide the node when that id is not positive, and
 * ProcUpdateView shows the node and draws the card through its CardSmall child.
 */
using UnityEngine;

public class UIShortcutMakeEquipSelect : UIShortcut
{
    protected int mMaterial;
    protected int mBaseId;
    protected UIToggle toggle;
    protected CardSmall cardSmall;

    public UIToggle Toggle { get { return toggle; } }
    public CardSmall CardSmall { get { return cardSmall; } }

    public void Init(int cardId)
    {
        mBaseId = GameConfig.CardData.GetCardBaseId(cardId);
        mMaterial = GameConfig.CardData.GetCardMaterial(cardId);
    }

    public virtual int Material
    {
        get
        {
            return mMaterial;
        }
    }

    /// <summary>
    /// Because Material is virtual, a subclass can change the material without touching the stored
    /// base id.
    /// </summary>
    public virtual int CardId
    {
        get
        {
            int material = this.Material;
            // The id is rebuilt as material * 10000 + base id. For example, material 2 with base
            // id 345 gives 20345.
            return material * 10000 + mBaseId;
        }
    }

    /// <summary>
    /// Awake throws if there is no child named Card_Small. Toggle stays null when this object has
    /// no UIToggle.
    /// </summary>
    protected virtual void Awake()
    {
        cardSmall = transform.Find("Card_Small").GetComponent<CardSmall>();
        toggle = GetComponent<UIToggle>();
    }

    private int GetIndex()
    {
        return mContainer.Grid.GetIndex(this.transform);
    }

    /// <summary>
    /// 更新ui视角
    /// </summary>
    public override void ProcUpdateView()
    {
        int cardId = this.CardId;
        // A node whose id is not positive is neither shown nor redrawn here. ProcInvalid is what
        // hides it.
        if (cardId > 0)
        {
            this.gameObject.SetActive(true);
            cardSmall.UpdateView(cardId);
        }
    }

    /// <summary>
    /// 有效性
    /// </summary>
    /// <returns></returns>
    public override bool IsValid()
    {
        return this.CardId > 0;
    }

    /// <summary>
    /// 无效处理方式
    /// </summary>
    public override void ProcInvalid()
    {
        this.gameObject.SetActive(false);
    }

    private void Start()
    {

    }

    private void Update()
    {

    }
}
