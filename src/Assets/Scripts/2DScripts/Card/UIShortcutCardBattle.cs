/*
 * Shows one card in battle as a two-faced NGUI widget. Awake looks up the child widgets by path
 * and sizes them, one of the Init overloads sets the card id, face-up flag and awake time, and
 * ProcUpdateView then fills the portrait, frame, background, mode and stat icons from the card's
 * config row, choosing sprites by the material index. A negative card id is kept as a leader id
 * that overrides the base id, and an inactive leader card takes its material from the opponent's
 * level. Match lets callers test the card's config fields against a type, an operator code and a
 * value, while the glow, drag and gray methods drive child or sibling components.
 */
using UnityEngine;

public class UIShortcutCardBattle : UIShortcutCard
{
    /// <summary>
    /// Ring sprite names indexed by material, so ProcUpdateView needs material to be 0, 1 or 2 when
    /// it reads this array.
    /// </summary>
    static public string[] spriteCorpRing = new string[] {
        "ring_corp_battle_copper",
        "ring_corp_battle_silver",
        "ring_corp_battle_gold",
    };

    /// <summary>
    /// Set only through Init(cardId, isActive); it decides whether the front face shows first and,
    /// in the drag item, which hand the card returns to when a put is cancelled.
    /// </summary>
    private bool mIsActive;
    /// <summary>
    /// Set to RealTime.time in Awake and overwritten by the three-argument Init; the drop container
    /// sorts its shortcuts by this value.
    /// </summary>
    private float mAwakeTm;
    /// <summary>
    /// Holds the card id only when Init got a negative id, otherwise 0; a nonzero value makes
    /// CardId return it instead of the base id.
    /// </summary>
    private int mLeaderCardId;

    protected UITexture texBackground;
    protected UITexture texPortrait;
    protected UITexture texFrame;
    protected UISprite spriteMode;
    protected UILabel labelHp;
    protected UISprite spriteBack;
    protected UIDoubleFace doubleFace;
    
    public bool IsActive
    {
        get { return mIsActive; }
    }

    public float AwakeTm
    {
        get { return mAwakeTm; }
    }

    /// <summary>
    /// Looked up from the card table on every access rather than cached, so it always follows the
    /// current CardId, including a leader id.
    /// </summary>
    public GameConfig.CardData Config
    {
        get { return GameConfig.Prop.propCard.Get(CardId); }
    }

    public int BattleSlot
    {
        get { return Config.GetBattleSlot(); }
    }

    public int Support
    {
        get { return Config.Args.Support; }
    }

    public int Depth
    {
        get { return gameObject.GetComponent<UIWidget>().depth; }
    }

    /// <summary>
    /// Example: after Init(-3) this returns -3; after Init(5) it falls back to base.CardId.
    /// </summary>
    public override int CardId
    {
        get { 
            if (mLeaderCardId != 0) {
                return mLeaderCardId;
            }
            return base.CardId; 
        }
    }

    public bool IsLeaderCard
    {
        get { return mLeaderCardId != 0; }
    }

    /// <summary>
    /// The card counts as moving while any UITweener on it is enabled, or, under a
    /// BattleCardSlotPanel, while its local position is more than about 0.03 units from the origin
    /// (squared distance above 0.001).
    /// </summary>
    public bool IsMoving()
    {
        bool moving = false;

        UITweener[] tweeners = GetComponents<UITweener>();
        foreach (var tweener in tweeners) {
            moving |= tweener.enabled;
        }

        if (GetComponentInParent<BattleCardSlotPanel>() != null) {
            float dist = (transform.localPosition - Vector3.zero).sqrMagnitude;
            moving |= (dist > 0.001f);
        }

        return moving;
    }

    /// <summary>
    /// Calls base.Init first, then records a negative id as the leader id; an id of 0 or more
    /// clears any leader id left from earlier use.
    /// </summary>
    public override void Init(int cardId)
    {
        base.Init(cardId);

        if (cardId < 0) {
            mLeaderCardId = cardId;
        } else {
            mLeaderCardId = 0;
        }
    }

    /// <summary>
    /// Sets the face flag after the id; an inactive leader card replaces mMaterial with a value
    /// derived from the opponent's level, so Battle.Instance and its oppInfo must exist at that
    /// point.
    /// </summary>
    public virtual void Init(int cardId, bool isActive)
    {
        Init(cardId);

        mIsActive = isActive;

        if (!isActive && IsLeaderCard) {
            mMaterial = GameConfig.Prop.GetLeaderCardMaterial(Battle.Instance.oppInfo.Level);
        }
    }

    /// <summary>
    /// Replaces the awake time taken in Awake; UIShortcutCardBattleDrop uses this to copy the time
    /// of the card it stands for.
    /// </summary>
    public virtual void Init(int cardId, bool isActive, float awakeTm)
    {
        Init(cardId, isActive);

        mAwakeTm = awakeTm;
    }

    /// <summary>
    /// With no config row the face widgets are left as they are, but the double-face setup at the
    /// end still runs.
    /// </summary>
    public override void ProcUpdateView()
    {
        GameConfig.CardData config = GameConfig.Prop.propCard.Get(CardId);
        if (config != null) {
            // material indexes spriteCorpRing, CardDetail.spriteHp and the frame path array, and
            // selects one block of four mode flag sprites.
            int material = mMaterial;
            int cardStyle = config.GetCardStyle();
            // Style 0 shows mode and HP, style 1 shows attack or else defence, style 2 hides both;
            // any other style leaves these widgets untouched.
            switch (cardStyle) {
                case 0:
                    if (config.Args.Mode > 0) {
                        spriteMode.gameObject.SetActive(true);
                        // Example: Mode 2 with material 1 picks index 2 - 1 + 1 * 4 = 5, so each
                        // material owns four consecutive mode sprites and Mode counts from 1.
                        spriteMode.spriteName = CardDetail.spriteModeFlag[config.Args.Mode - 1 + material * 4];
                        spriteMode.transform.FindChild("Background").GetComponent<UISprite>().spriteName = spriteCorpRing[material];
                    } else {
                        spriteMode.gameObject.SetActive(false);
                    }
                    labelHp.gameObject.SetActive(true);
                    labelHp.text = config.Args.Hp.ToString();
                    labelHp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = CardDetail.spriteHp[material];
                    break;

                case 1:
                    spriteMode.gameObject.SetActive(false);
                    texPortrait.uvRect = CardSmall.uvRectDefault;

                    // Attack wins when both are positive; defence shows only when attack is 0 or
                    // less, and the label hides when both are.
                    if (config.Args.Atk > 0) {
                        labelHp.gameObject.SetActive(true);
                        labelHp.text = config.Args.Atk.ToString();
                        labelHp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = CardDetail.spriteFlagAttack[material];
                    } else if (config.Args.Def > 0) {
                        labelHp.gameObject.SetActive(true);
                        labelHp.text = config.Args.Def.ToString();
                        labelHp.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = CardDetail.spriteFlagDefence[material];
                    } else {
                        labelHp.gameObject.SetActive(false);
                    }
                    break;

                case 2:
                    spriteMode.gameObject.SetActive(false);
                    labelHp.gameObject.SetActive(false);
                    break;

                default:
                    break;
            }

            // Hero-style cards use the hero UV rect with no background texture; every other style,
            // unknown ones included, loads the background from config.BackgroundPath.
            if (cardStyle == 0) {
                texBackground.gameObject.SetActive(false);
                texPortrait.uvRect = CardSmall.uvRectHero;
            } else {
                texPortrait.uvRect = CardSmall.uvRectDefault;
                texBackground.gameObject.SetActive(true);
                texBackground.mainTexture = Resources.Load<Texture>(config.BackgroundPath);
            }
            texFrame.mainTexture = Resources.Load<Texture>(CardSmall.pathTexFrame[material]);

            // Keeps the grayable component's texture in step with the newly loaded frame, so
            // graying works on the current frame.
            UITextureGrayable texGrayable = texFrame.GetComponent<UITextureGrayable>();
            if (texGrayable != null) {
                texGrayable.mainTex = texFrame.mainTexture;
            }

            // With an empty art path the portrait keeps whatever texture it had before.
            if (!string.IsNullOrEmpty(config.ArtPath)) {
                texPortrait.mainTexture = config.LoadArt();
            }
        }
        // Inactive cards start face-down: both faces get a Y rotation of 180 degrees while keeping
        // their X and Z angles.
        doubleFace.initialFaceFront = mIsActive;
        if (!IsActive) {
            Vector3 euler = doubleFace.frontFace.transform.localRotation.eulerAngles;
            euler.y = 180.0f;
            doubleFace.frontFace.transform.localRotation = Quaternion.Euler(euler);
            euler = doubleFace.backFace.transform.localRotation.eulerAngles;
            euler.y = 180.0f;
            doubleFace.backFace.transform.localRotation = Quaternion.Euler(euler);
        }
    }

    /// <summary>
    /// Adds the drag component if missing but leaves it disabled, dragging the card itself rather
    /// than a clone and only vertically; EnableDrag switches it on later.
    /// </summary>
    public override void ProcBindContainer()
    {
        UIShortcutCardBattleDragDropItem dragDropItem = NGUITools.AddMissingComponent<UIShortcutCardBattleDragDropItem>(gameObject);
        dragDropItem.enabled = false;
        dragDropItem.cloneOnDrag = false;
        dragDropItem.restriction = UIDragDropItem.Restriction.Vertical;
    }

    /// <summary>
    /// Maps an operator code to a comparison of a against b; the last case tests for any shared
    /// bit, and an unknown code yields false.
    /// </summary>
    private bool ValueMatch(int op, int a, int b)
    {
        switch (op) {
            case 1255199638: return a > b;
            case 1003535353: return a >= b;
            case 1137462115: return a == b;
            case 1273110090: return a <= b;
            case 1558329613: return a < b;
            case 1474735708: return a != b;
            case 1188383352: return (a & b) > 0;
        }

        return false;
    }

    /// <summary>
    /// Picks a config field by type and compares it with value through ValueMatch; a type not
    /// listed here, such as 6, returns false.
    /// </summary>
    public bool Match(int type, int op, int value)
    {
        GameConfig.CardDataArgs args = Config.Args;

        switch (type) {
            case 2:
                return ValueMatch(op, args.Ctype, value);
            case 3:
                return ValueMatch(op, args.Color, value);
            case 4:
                return ValueMatch(op, args.Mode, value);
            case 5:
                return ValueMatch(op, args.Cost, value);
            case 1:
                return ValueMatch(op, args.Hp, value);
            case 7:
                return ValueMatch(op, args.Title, value);
            case 8:
                return ValueMatch(op, args.Sex, value);
            case 9:
                return ValueMatch(op, args.Country, value);
            case 11:
                return ValueMatch(op, args.Support, value);
            case 10:
                return ValueMatch(op, args.Cid, value);
        }
        return false;
    }

    public UIDoubleFace DoubleFace
    {
        get { return doubleFace; }
    }

    /// <summary>
    /// Resolves children by fixed paths under FrontFace and BackFace, so the prefab must contain
    /// them; both textures are set to 146 by 194 and the portrait is drawn one depth below the
    /// frame.
    /// </summary>
    protected override void Awake()
    {
        doubleFace = GetComponent<UIDoubleFace>();

        texFrame = transform.FindChild("FrontFace/Frame").GetComponent<UITexture>();
        texBackground = transform.FindChild("FrontFace/Background").GetComponent<UITexture>();
        texBackground.width = 146;
        texBackground.height = 194;
        texBackground.uvRect = CardSmall.uvRectDefault;
        texPortrait = transform.FindChild("FrontFace/Portrait").GetComponent<UITexture>();
        texPortrait.width = 146;
        texPortrait.height = 194;
        texPortrait.depth = texFrame.depth - 1;
        spriteMode = transform.FindChild("FrontFace/Mode").GetComponent<UISprite>();
        labelHp = transform.FindChild("FrontFace/Hp").GetComponent<UILabel>();
        spriteBack = transform.FindChild("BackFace").GetComponent<UISprite>();
        // The back sprite starts fully transparent.
        spriteBack.alpha = 0.0f;

        // Turns off masking on the portrait when that component is present.
        UITextureMasked texComponent = texPortrait.GetComponent<UITextureMasked>();
        if (texComponent != null) {
            texComponent.enabled = false;
        }

        mAwakeTm = RealTime.time;
    }

    /// <summary>
    /// Configures a child GlowOutline, if one exists, and leaves it not glowing: style 0 gets the
    /// hero shape in the hero or support colour, styles 1 and 2 the normal shape in the weapon or
    /// magic colour, and any other style the normal shape in white.
    /// </summary>
    public void InitGlowOutlineData(int cardStyle, bool isMainHero = true)
    {
        GlowOutline go = GetComponentInChildren<GlowOutline>();
        if (go != null) {
            GlowOutline.OutlineShape shape = GlowOutline.OutlineShape.BATTLE_CARD_NORMAL;
            Color c = new Color32(0xff, 0xff, 0xff, 0xff);
            switch (cardStyle) {
                case 0:
                    shape = GlowOutline.OutlineShape.BATTLE_CARD_HERO;
                    if (isMainHero) {
                        c = GlowOutline.COLOR_CARD_HERO;
                    } else {
                        c = GlowOutline.COLOR_CARD_SUPPORT;
                    }
                    break;
                        
                case 1:
                    shape = GlowOutline.OutlineShape.BATTLE_CARD_NORMAL;
                    c = GlowOutline.COLOR_CARD_WEAPON;
                    break;
                case 2:
                    shape = GlowOutline.OutlineShape.BATTLE_CARD_NORMAL;
                    c = GlowOutline.COLOR_CARD_MAGIC;
                    break;
            }
            go.Create(shape, c);
            go.Glow(false);
        }
    }

    /// <summary>
    /// Only changes the colour; the shape set by InitGlowOutlineData stays.
    /// </summary>
    public void UpdateHeroGlowColor(bool isMainHero)
    {
        GlowOutline go = GetComponentInChildren<GlowOutline>();
        if (go != null) {
            if (isMainHero) {
                go.SetColor(GlowOutline.COLOR_CARD_HERO);
            } else {
                go.SetColor(GlowOutline.COLOR_CARD_SUPPORT);
            }
        }
    }

    public void Glow(bool enable)
    {
        GlowOutline go = GetComponentInChildren<GlowOutline>();
        if (go != null) {
            go.Glow(enable);
        }
    }

    /// <summary>
    /// Expects ProcBindContainer to have added the drag component first, since the result of
    /// GetComponent is used without a check.
    /// </summary>
    public override void EnableDrag(bool value)
    {
        UIShortcutCardBattleDragDropItem dragDropItem = GetComponent<UIShortcutCardBattleDragDropItem>();
        dragDropItem.enabled = value;
    }

    /// <summary>
    /// Graying passes 0 to NGUIHelper.GrayUITexture and restoring passes 1, for both portrait and
    /// background; the frame is not touched here.
    /// </summary>
    public override void GrayCard(bool gray)
    {
        if (gray) {
            NGUIHelper.GrayUITexture(texPortrait, 0.0f);
            NGUIHelper.GrayUITexture(texBackground, 0.0f);
        } else {
            NGUIHelper.GrayUITexture(texPortrait, 1.0f);
            NGUIHelper.GrayUITexture(texBackground, 1.0f);
        }
    }
}
