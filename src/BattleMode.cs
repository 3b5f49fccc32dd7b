// Battle.ModeId of a random PVP match (BattleAniMain shows the match coin for it).
public enum BattleMode
{
    Pvp = 1,
}
