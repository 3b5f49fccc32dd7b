/*
 * Turns a stage reward record into strings for reward displays: a sprite name (or, for cards, the
 * card id as text), an amount and, for fly-to animations, a prefab path. GetTargetReward and
 * GetPrefabPath look only at the first positive field in one fixed order, while GetAllRewards
 * emits one entry per positive field in that same order. GetAllRewards names several rewards by a
 * container sprite such as money_bag. GetTargetType maps those names back to the plain icon and
 * the player's current total of that currency. The discount helpers map a number from 2 to 8 to
 * one of two sprite families.
 */
using UnityEngine;
using System.Collections.Generic;
using GameConfig;

public class ActivityRewardItem
{
    public static string[] GetTargetReward(StageDataReward targetReward)
    {
        // Both slots stay null when no field is positive.
        string[] strs = new string[2];

        // The order is Exp, Coin, Ingot, item, card, SkillPoint, BlackDiamond, Soul, Fragment,
        // Iron, MinePower, ElitePoint, and only the first positive field is reported. For Exp 0,
        // Coin 0, Ingot 20 and Soul 5, the result is icon_ingot and 20, and the soul is dropped.
        if (targetReward.Exp > 0)
        {
            strs[0] = "icon_exp";
            strs[1] = targetReward.Exp.ToString();
        }
        else if (targetReward.Coin > 0)
        {
            strs[0] = "icon_coin";
            strs[1] = targetReward.Coin.ToString();
        }
        else if (targetReward.Ingot > 0)
        {
            strs[0] = "icon_ingot";
            strs[1] = targetReward.Ingot.ToString();
        }
        else if (targetReward.ItemID > 0)
        {
            // Item rewards take their sprite from the item config and their amount from ItemCount.
            strs[0] = GameConfig.Prop.propItem.Get(targetReward.ItemID).Icon;
            strs[1] = targetReward.ItemCount.ToString();
        }
        else if (targetReward.CardID > 0)
        {
            // For a card reward, the icon slot holds the card id, not a sprite name.
            strs[0] = targetReward.CardID.ToString();
            strs[1] = targetReward.CardCount.ToString();
        }
        else if (targetReward.SkillPoint > 0)
        {
            strs[0] = "icon_skill_point";
            strs[1] = targetReward.SkillPoint.ToString();
        }
        else if (targetReward.BlackDiamond > 0)
        {
            strs[0] = "icon_black_diamond";
            strs[1] = targetReward.BlackDiamond.ToString();
        }
        else if (targetReward.Soul > 0)
        {
            strs[0] = "icon_soul";
            strs[1] = targetReward.Soul.ToString();
        }
        else if (targetReward.Fragment > 0)
        {
            strs[0] = "icon_fragment";
            strs[1] = targetReward.Fragment.ToString();
        }
        else if (targetReward.Iron > 0)
        {
            strs[0] = "icon_Iron";
            strs[1] = targetReward.Iron.ToString();
        }
        else if (targetReward.MinePower > 0)
        {
            strs[0] = "icon_MinePower";
            strs[1] = targetReward.MinePower.ToString();
        }
        else if (targetReward.ElitePoint > 0)
        {
            strs[0] = "icon_ElitePoint";
            strs[1] = targetReward.ElitePoint.ToString();
        }
        return strs;
    }

    public static string[] GetTargetType(string name)
    {
        string[] strs = new string[2];
        // The keys are the names GetAllRewards puts in slot 0, such as money_bag or ingot_box. The
        // result pairs the plain icon with the player's current holding, not the reward amount.
        if ("icon_exp".Equals(name))
        {
            strs[0] = "icon_exp";
            strs[1] = PlayerData.Exp.ToString();
        }
        else if ("money_bag".Equals(name))
        {
            strs[0] = "icon_coin";
            strs[1] = PlayerData.Coin.ToString();
        }
        else if ("ingot_box".Equals(name))
        {
            strs[0] = "icon_ingot";
            strs[1] = PlayerData.Ingot.ToString();
        }
        else if ("skill_point_box".Equals(name))
        {
            strs[0] = "icon_skill_point";
            strs[1] = PlayerData.SkillPoint.ToString();
        }
        else if ("black_diamond_box".Equals(name))
        {
            strs[0] = "icon_black_diamond";
            strs[1] = PlayerData.BlackDiamond.ToString();
        }
        else if ("soul_bottle".Equals(name))
        {
            strs[0] = "icon_soul";
            strs[1] = PlayerData.Soul.ToString();
        }
        else if ("fragment_box".Equals(name))
        {
            strs[0] = "icon_fragment";
            strs[1] = PlayerData.Fragment.ToString();
        }
        else if ("icon_IronBag".Equals(name))
        {
            // Iron is keyed by icon_IronBag but shown with icon_Iron, the name GetTargetReward
            // uses.
            strs[0] = "icon_Iron";
            strs[1] = PlayerData.Iron.ToString();
        }
        else if ("icon_MinePower".Equals(name))
        {
            strs[0] = "icon_MinePower";
            strs[1] = PlayerData.MinePower.ToString();
        }
        else if ("elitePoint_box".Equals(name))
        {
            strs[0] = "icon_ElitePoint";
            strs[1] = PlayerData.ElitePoint.ToString();
        }
        // An unmatched name, such as an item sprite or a card id from GetAllRewards, returns both
        // slots null.
        return strs;
    }

    public static List<string[]> GetAllRewards(StageDataReward targetReward)
    {
        // Every positive field adds its own entry, in the same order as GetTargetReward. For Coin
        // 100 and Soul 3, the list is money_bag/100 and soul_bottle/3 with their prefabs; an empty
        // reward gives an empty list.
        List<string[]> cardsInfo = new List<string[]>();
        if (targetReward.Exp > 0)
        {
            // Each entry holds the sprite or container name, the amount and the fly prefab path.
            string[] info = new string[3];
            info[0] = "icon_exp";
            info[1] = targetReward.Exp.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultExp";
            cardsInfo.Add(info);
        }
        if (targetReward.Coin > 0)
        {
            string[] info = new string[3];
            // Coin, ingot, skill point, black diamond, soul, fragment, iron and elite point
            // entries use container names here instead of the icon names GetTargetReward returns;
            // GetTargetType converts them back.
            info[0] = "money_bag";
            info[1] = targetReward.Coin.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultCoin";
            cardsInfo.Add(info); 
        }
        if (targetReward.Ingot > 0)
        {
            string[] info = new string[3];
            info[0] = "ingot_box";
            info[1] = targetReward.Ingot.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultIngot";
            cardsInfo.Add(info);
        }
        if (targetReward.ItemID > 0)
        {
            // Item entries have four slots, and slot 3 is never set here. Slot 2 gets a prefab
            // only for ItemID 1 to 6 and stays null for any other item.
            string[] info = new string[4];
            info[0] = GameConfig.Prop.propItem.Get(targetReward.ItemID).Icon;
            info[1] = targetReward.ItemCount.ToString();
            switch (targetReward.ItemID)
            {
                case 1:
                    info[2] = "Prefabs/UI/Battle/BattleResultNormalCard";
                    break;
                case 2:
                    info[2] = "Prefabs/UI/Battle/BattleResultBlueCard";
                    break;
                case 3:
                    info[2] = "Prefabs/UI/Battle/BattleResultPurpleCard";
                    break;
                case 4:
                    info[2] = "Prefabs/UI/Battle/BattleResultOrangeCard";
                    break;
                case 5:
                    info[2] = "Prefabs/UI/Battle/BattleResultRedCard";
                    break;
                case 6:
                    info[2] = "Prefabs/UI/Battle/BattleResultGreenCard";
                    break;
            }
            cardsInfo.Add(info);
        }
        
        if (targetReward.CardID > 0)
        {
            string[] info = new string[3];
            info[0] = targetReward.CardID.ToString();
            info[1] = targetReward.CardCount.ToString();
            // Card entries carry no prefab, so slot 2 is null.
            info[2] = null;
            cardsInfo.Add(info);
        }
        if (targetReward.SkillPoint > 0)
        {
            string[] info = new string[3];
            info[0] = "skill_point_box";
            info[1] = targetReward.SkillPoint.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultSkillPoint";
            cardsInfo.Add(info);
        }
        if (targetReward.BlackDiamond > 0)
        {
            string[] info = new string[3];
            info[0] = "black_diamond_box";
            info[1] = targetReward.BlackDiamond.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultBlackDiamond";
            cardsInfo.Add(info);
        }
        if (targetReward.Soul > 0)
        {
            string[] info = new string[3];
            info[0] = "soul_bottle";
            info[1] = targetReward.Soul.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultSoul";
            cardsInfo.Add(info);
        }
        if (targetReward.Fragment > 0)
        {
            string[] info = new string[3];
            info[0] = "fragment_box";
            info[1] = targetReward.Fragment.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultFragment";
            cardsInfo.Add(info);
        }
        if (targetReward.Iron > 0)
        {
            string[] info = new string[3];
            info[0] = "icon_IronBag";
            info[1] = targetReward.Iron.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultIron";
            cardsInfo.Add(info);
        }
        if (targetReward.MinePower > 0)
        {
            string[] info = new string[3];
            info[0] = "icon_MinePower";
            info[1] = targetReward.MinePower.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultMinePower";
            cardsInfo.Add(info);
        }
        if (targetReward.ElitePoint > 0)
        {
            string[] info = new string[3];
            info[0] = "elitePoint_box";
            info[1] = targetReward.ElitePoint.ToString();
            info[2] = "Prefabs/UI/Battle/BattleResultElitePoint";
            cardsInfo.Add(info);
        }
        return cardsInfo;
    }

    public static string GetPrefabPath(StageDataReward targetReward)
    {
        // Follows GetTargetReward's order, so only the first positive field decides the path. Null
        // comes back for a card reward, for an ItemID outside 1 to 6, or when nothing is positive.
        string result = null;
        if (targetReward.Exp > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultExp";
        }
        else if (targetReward.Coin > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultCoin";
        }
        else if (targetReward.Ingot > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultIngot";
        }
        else if (targetReward.ItemID > 0)
        {
            // For ItemID 3 this returns the purple card prefab; the switch has no default.
            switch (targetReward.ItemID)
            {
                case 1:
                    result = "Prefabs/UI/Battle/BattleResultNormalCard";
                    break;
                case 2:
                    result = "Prefabs/UI/Battle/BattleResultBlueCard";
                    break;
                case 3:
                    result = "Prefabs/UI/Battle/BattleResultPurpleCard";
                    break;
                case 4:
                    result = "Prefabs/UI/Battle/BattleResultOrangeCard";
                    break;
                case 5:
                    result = "Prefabs/UI/Battle/BattleResultRedCard";
                    break;
                case 6:
                    result = "Prefabs/UI/Battle/BattleResultGreenCard";
                    break;
            }
        }
        else if (targetReward.CardID > 0)
        {
        }
        else if (targetReward.SkillPoint > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultSkillPoint";
        }
        else if (targetReward.BlackDiamond > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultBlackDiamond";
        }
        else if (targetReward.Soul > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultSoul";
        }
        else if (targetReward.Fragment > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultFragment";
        }
        else if (targetReward.Iron > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultIron";
        }
        else if (targetReward.MinePower > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultMinePower";
        }
        else if (targetReward.ElitePoint > 0)
        {
            result = "Prefabs/UI/Battle/BattleResultElitePoint";
        }
        return result;
    }

    public static string GetDiscountIcon(int num)
    {
        // Numbers 2 to 8 map to out_dis followed by the number, for example 5 to out_dis5; any
        // other value, such as 0, 1 or 9, gives null.
        string returnIcon = null;
        if (num == 2)
        {
            returnIcon = "out_dis2";
        }
        else if (num == 3)
        {
            returnIcon = "out_dis3";
        }
        else if (num == 4)
        {
            returnIcon = "out_dis4";
        }
        else if (num == 5)
        {
            returnIcon = "out_dis5";
        }
        else if (num == 6)
        {
            returnIcon = "out_dis6";
        }
        else if (num == 7)
        {
            returnIcon = "out_dis7";
        }
        else if (num == 8)
        {
            returnIcon = "out_dis8";
        }
        return returnIcon;
    }
    public static string GetDiscountDialogIcon(int num)
    {
        // Same 2 to 8 range as GetDiscountIcon but with the dis prefix, so 7 gives dis7 and
        // numbers outside the range give null.
        string returnIcon = null;
        if (num == 2)
        {
            returnIcon = "dis2";
        }
        else if (num == 3)
        {
            returnIcon = "dis3";
        }
        else if (num == 4)
        {
            returnIcon = "dis4";
        }
        else if (num == 5)
        {
            returnIcon = "dis5";
        }
        else if (num == 6)
        {
            returnIcon = "dis6";
        }
        else if (num == 7)
        {
            returnIcon = "dis7";
        }
        else if (num == 8)
        {
            returnIcon = "dis8";
        }
        return returnIcon;
    }
}
