// Text ids (Prop.propText) of the card recast and one-click decompose panels;
// the numbers are those of the same messages in GameConfig.DefineValue (MSG_*).
public static class TextId
{
    public const int COIN_NOT_ENOUGH = 10008;                       // MSG_JIN_BI_BU_ZU
    public const int ONE_CLICK_DECOMPOSE_TIP = 10206;               // MSG_YI_JIAN_FEN_JIE
    public const int CARD_NOT_OWNED_CANNOT_DECOMPOSE = 10211;       // MSG_FENJIE_1
    public const int CANNOT_DECOMPOSE_SINGLE_CARD_IN_TEAM = 10212;  // MSG_FENJIE_2
    public const int DECOMPOSE_CARD_OVER_FOUR = 10214;              // MSG_FENJIE_KAPAI
    public const int PVP_MATCH_TIP_CANNOT_DECOMPOSE = 10217;        // MSG_HECHENGXIANZHI
    public const int MAKE_EQUIP_SOUL_NOT_ENOUGH = 10228;            // MSG_FMT_JIANG_HUN
    public const int HAVENT_ONE_CARD_CANBE_DECOMPOSED = 10233;      // MSG_YIJIANFENJIE
    public const int RECAST_CARD_NO_COMPOSE_MARK = 10234;           // MSG_HONGKACHUCHU_1
}
