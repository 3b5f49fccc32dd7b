// CardData.Args.Ctype (as CardData.GetBattleSlot and OpenedCardMgr.GetEquipCardNum read it:
// 1 person, 2 tips, 3 equip); MakeEquipPanel.Init takes it as its type.
public enum CardCType
{
    PERSON = 1,
    GOODS = 2,
    EQUIP = 3,
}

// CardData.Args.Color thresholds of the recast panel (DefineValue.CardColorPurple/Orange).
public enum CardInfoType
{
    CARD4 = 4,
    CARD5 = 5,
}
