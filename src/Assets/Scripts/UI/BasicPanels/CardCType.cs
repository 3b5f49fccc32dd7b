// CardData.Args.Ctype: the card style (DefineValue.CardStyleHero/Equip/Magic);
// MakeEquipPanel.Init takes it as its type (2: tips).
public enum CardCType
{
    PERSON = 0,
    EQUIP = 1,
    GOODS = 2,
}

// CardData.Args.Color thresholds of the recast panel (DefineValue.CardColorPurple/Orange).
public enum CardInfoType
{
    CARD4 = 4,
    CARD5 = 5,
}
