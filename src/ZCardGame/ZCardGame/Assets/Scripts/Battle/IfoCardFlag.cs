// Status flags of a battle card (SetFlag2/SetFlag3 of BattleEffectMgr). Where GameConfig.DefineValue
// names the flag (F_Def, F_DecMDmg, F_DecADmg, F_Strong, F_MDef) the number is the same; the
// element states take numbers DefineValue leaves free.
public enum IfoCardFlag
{
	F_DEF = 5,			// DefineValue.F_Def
	F_MAGIC = 6,
	F_DECMAGDEF = 8,		// DefineValue.F_DecMDmg
	F_DECDEF = 9,			// DefineValue.F_DecADmg
	F_STR = 12,			// DefineValue.F_Strong
	F_MAGDEF = 14,		// DefineValue.F_MDef
	F_WATER = 15,
	F_DARKNESS = 16,
	F_UNYIELDING = 18,
}
