/*
 * One card in the recast carousel. It shows the card detail, an owned-count label and a count
 * background chosen by material. Its count is read live from OpenedCardMgr rather than stored,
 * invalid nodes are destroyed by their container, and paging calls go to its
 * UIShortcutContainerRecastCard.
 */
using System;
using UnityEngine;

public class UIShortcutRecastCard : UIShortcutCard
{
    /// <summary>
    /// Indexed by mMaterial, so the material must be 0, 1 or 2.
    /// </summary>
    public static string[] numberBackgrounds = new string[] { "bg_number_copper", "bg_number_silver", "bg_number_gold" };
    private CardDetail cardDetail;
    private UILabel labelNum;

    public override int Count
    {
        get
        {
            return OpenedCardMgr.Instance.GetCardNumById(CardId, false);
        }
    }

    public static UIShortcutRecastCard GetItemById(int cardId)
    {
        foreach (UIShortcutContainer it in UIShortcut.containerList)
        {
            if (it is UIShortcutContainerRecastCard)
            {
                UIShortcutRecastCard shortcut = ((UIShortcutContainerRecastCard)it).GetShortcutById(cardId);
                if (shortcut != null) return shortcut;
            }
        }
        return null;
    }

    public UILabel LabelNum { get { return labelNum; } }

    /// <summary>
    /// Requires a CardDetail child and a Number child with a UILabel, and that label must have a
    /// Background child with a UISprite.
    /// </summary>
    protected override void Awake()
    {
        // 卡， prefab
        cardDetail = GetComponentInChildren<CardDetail>();
        labelNum = transform.FindChild("Number").GetComponent<UILabel>();

        ForwardDepth(10);
    }

    public override void ProcBindContainer()
    {
        // Every child with a 2D collider gets scroll dragging and click-to-centre, so tapping any
        // part of the card centres it.
        BoxCollider2D[] box2s = GetComponentsInChildren<BoxCollider2D>();
        foreach (BoxCollider2D box2 in box2s)
        {
            NGUITools.AddMissingComponent<UIDragScrollViewX>(box2.gameObject);
            NGUITools.AddMissingComponent<UICenterOnClick>(box2.gameObject);
        }
    }

    public override void ProcUpdateView()
    {
        cardDetail.UpdateCardInfo(this.CardId);
        // Greys the card when no copies are owned.
        cardDetail.GrayCard(this.Count == 0);

        // The label shows text 11302 followed by the live count.
        labelNum.text = string.Format("{0}{1}", GameConfig.Prop.GetText(11302), this.Count);
        labelNum.transform.FindChild("Background").GetComponent<UISprite>().spriteName = numberBackgrounds[mMaterial];
    }

    public override void ProcInvalid()
    {
        this.mContainer.DestroyShortcut(this);
    }

    public void PagePrev()
    {
        ((UIShortcutContainerRecastCard)this.mContainer).PagePrev();
    }

    public void PageNext()
    {
        ((UIShortcutContainerRecastCard)this.mContainer).PageNext();
    }
}
