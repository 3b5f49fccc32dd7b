// Kind of a profitter treasure (lottery) reward, as ProfitterTreasureResult.GetReward gets it
// from the replies: 0 coins, 1 ingots, 4 a card, 7 skill points, 8 black diamonds. Money kinds
// are shown by MoneyReward with the same number.
public enum RewardType
{
    COIN = 0,
    COIN_PLUS = 1,      // ingots
    ITEM = 3,
    CARD = 4,
    PIECE = 7,          // skill points
    PIECE_PLUS = 8,     // black diamonds
}
