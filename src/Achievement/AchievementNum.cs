using UnityEngine;

/// <summary>
/// Plain data holder pairing an achievement id with its progress count and flag.
/// </summary>
public class AchievementNum {
    public int Aid{set;get;}
    public int Num{set;get;}
    public int Flag{set;get;}
}
