/*
 * Declares two plain reward shapes: one with coins and experience, one with coins only.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class MatchDataReward
    {
        public int Coin { get; set; }
        public int Exp { get; set; }
    }
    public class MatchDataDoubleReward
    {
        public int Coin { get; set; }
    }
}
