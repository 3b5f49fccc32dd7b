using UnityEngine;

// The glowing outline around a card: its shape follows the kind of card, its color the card's
// role or rarity. Glow(true/false) lights it up or puts it out.
public class GlowOutline : MonoBehaviour {
    public enum OutlineShape {
        BATTLE_CARD_HERO,
        BATTLE_CARD_NORMAL,
        CARD_DETAIL_BACKFACE,
        CARD_DETAIL_EQUIP,
        CARD_DETAIL_HERO,
        CARD_DETAIL_MAGIC
    }

    public static Color COLOR_CARD_HERO {
        get { return new Color(1f, 0.8f, 0.2f, 1f); }
    }

    public static Color COLOR_CARD_SUPPORT {
        get { return new Color(0.3f, 0.8f, 1f, 1f); }
    }

    public static Color COLOR_CARD_WEAPON {
        get { return new Color(1f, 0.5f, 0.1f, 1f); }
    }

    public static Color COLOR_CARD_MAGIC {
        get { return new Color(0.7f, 0.3f, 1f, 1f); }
    }

    public static Color COLOR_CARD_BACK_FACE {
        get { return new Color(0.9f, 0.9f, 0.7f, 1f); }
    }

    // Glow colors of the card rarities (Args.Color 1..8).
    private static readonly Color[] sCardColors = {
        new Color(1f, 1f, 1f, 1f),          // 1 white
        new Color(0.3f, 1f, 0.3f, 1f),      // 2 green
        new Color(0.3f, 0.6f, 1f, 1f),      // 3 blue
        new Color(0.8f, 0.4f, 1f, 1f),      // 4 purple
        new Color(1f, 0.6f, 0.1f, 1f),      // 5 orange
        new Color(1f, 0.2f, 0.2f, 1f),      // 6 red
        new Color(1f, 0.85f, 0.2f, 1f),     // 7 gold
        new Color(1f, 0.5f, 0.8f, 1f),      // 8 legend
    };

    public static Color GetColorByCardColor(int cardColor) {
        if (cardColor < 1 || cardColor > sCardColors.Length) {
            return Color.white;
        }
        return sCardColors[cardColor - 1];
    }

    // Slots of the battle field: 1 army, 2 hero, 3 equipment, 4 magic.
    public static Color GetColorBySlot(int slot) {
        switch (slot) {
            case GameConfig.DefineValue.BattleSlotSupport: return COLOR_CARD_SUPPORT;
            case GameConfig.DefineValue.BattleSlotJiang: return COLOR_CARD_HERO;
            case GameConfig.DefineValue.BattleSlotZhuangBei: return COLOR_CARD_WEAPON;
            case GameConfig.DefineValue.BattleSlotJinNang: return COLOR_CARD_MAGIC;
        }
        return Color.white;
    }

    // Makes a new outline under parent and returns its object.
    public static GameObject Create(GameObject parent, OutlineShape shape, Color color) {
        GameObject go = new GameObject("GlowOutline");
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.AddComponent<UITexture>();

        go.AddComponent<GlowOutline>().Create(shape, color);
        return go;
    }

    private OutlineShape mShape = OutlineShape.BATTLE_CARD_NORMAL;
    private Color mColor = Color.white;
    private bool mGlowing = true;

    public void Create(OutlineShape shape, Color color) {
        mShape = shape;
        SetColor(color);
        Glow(mGlowing);
    }

    public void SetColor(Color color) {
        mColor = color;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) {
            widget.color = mColor;
        }
    }

    public void Glow(bool enable) {
        mGlowing = enable;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) {
            widget.enabled = enable;
        }
    }
}
