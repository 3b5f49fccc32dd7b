/*
 * Shows a card in a battle record as an icon, a frame and a background. A negative card id is kept
 * as a leader id that overrides the base id, as in UIShortcutCardBattle. ProcUpdateView shows the
 * art and enables the 2D collider only for a valid id, ProcInvalid hides them, and the background
 * follows validity.
 */
using UnityEngine;

public class UIShortcutCardBattleRecord : UIShortcutCard
{
    private int mLeaderCardId;

    protected UISprite spriteFrame;
    protected UITexture texIcon;
    protected UITexture texBg;

    public override int CardId
    {
        get
        {
            if (mLeaderCardId != 0)
            {
                return mLeaderCardId;
            }
            return base.CardId;
        }
    }

    public bool IsLeaderCard
    {
        get { return mLeaderCardId != 0; }
    }

    public override void Init(int cardId)
    {
        base.Init(cardId);

        if (cardId < 0)
        {
            mLeaderCardId = cardId;
        }
        else
        {
            mLeaderCardId = 0;
        }
    }

    /// <summary>
    /// Loads art only for a valid id; for an invalid one the frame and icon are hidden by
    /// ProcInvalid, and only the background is switched here.
    /// </summary>
    public override void ProcUpdateView()
    {
        if (IsValid())
        {
            GameConfig.CardData config = GameConfig.Prop.propCard.Get(CardId);
            texIcon.mainTexture = config.LoadArt();
            spriteFrame.gameObject.SetActive(true);
            texIcon.gameObject.SetActive(true);
            collider2D.enabled = true;
        }
        
        texBg.enabled = IsValid();
    }

    public override void ProcBindContainer()
    {
        ForwardDepth(20);
    }

    /// <summary>
    /// Valid means a nonzero id with a config row; a leader id counts when its negative id has a
    /// row.
    /// </summary>
    public override bool IsValid()
    {
        return CardId != 0 && GameConfig.Prop.propCard.Get(CardId) != null;
    }

    public override void ProcInvalid()
    {
        spriteFrame.gameObject.SetActive(false);
        texIcon.gameObject.SetActive(false);
        collider2D.enabled = false;
    }

    protected override void Awake()
    {
        spriteFrame = transform.FindChild("Frame").GetComponent<UISprite>();
        texIcon = transform.FindChild("Icon").GetComponent<UITexture>();
		texBg = transform.FindChild("Background").GetComponent<UITexture>();
    }
}
