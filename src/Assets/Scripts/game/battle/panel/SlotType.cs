// The battle slots of a side (BattleCardSlotPanel: slotNames {"", "Army", "Hero", "Equip", "Magic"};
// DefineValue.BattleSlotSupport/Jiang/ZhuangBei/JinNang).
public enum SlotType
{
	SLOT_ARMY = 1,
	SLOT_HERO = 2,
	SLOT_EQUIP = 3,
	SLOT_MAGIC = 4,
}
