/*
 * Shows one reward amount as an icon sprite plus a number label, and keeps the type code that was
 * shown. UpdateView picks the type either from a stage reward record or from an explicit code.
 * GetMoneyType and GetNum read back what the last UpdateView call stored. The Background and Label
 * children must exist, because Awake looks them up by name.
 */
using UnityEngine;

public class MoneyReward : MonoBehaviour 
{
    // Money types of UpdateView / GetMoneyType.
    public enum MoneyType { Coin = 0, Ingot = 1, SkillPoint = 7, BlackDiamond = 8 }
    /// <summary>
    /// Integer constants for the first three enum values, for callers that pass plain ints to
    /// UpdateView.
    /// </summary>
    public static class Type { public const int Coin = 0; public const int Ingot = 1; public const int SkillPoint = 7; }

    private UISprite texBg;
    private UILabel labelCount;
    private int _moneyType;

    private UILabel price;

    public UILabel LabelCount
    {
        get { return labelCount; }
    }

    private void Awake()
    {
        texBg = transform.Find("Background").GetComponent<UISprite>();
        labelCount = transform.Find("Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// Only the first positive field is shown, checked in the order Ingot, Coin, SkillPoint,
    /// BlackDiamond, Soul, Fragment, Iron, ElitePoint. A reward with both ingots and coins
    /// therefore shows only the ingots. If every field is zero, the sprite stays unchanged, the
    /// type becomes 1 and the label shows 0.
    /// </summary>
    public void UpdateView(GameConfig.StageDataReward reward)
    {
        int type = 1;
        int num = 0;

        if (reward.Ingot > 0)
        {
            texBg.spriteName = "ingot_box";
            type = 1;
            num = reward.Ingot;
        }
        else if (reward.Coin > 0)
        {
            texBg.spriteName = "money_bag";
            type = 0;
            num = reward.Coin;
        }
        else if (reward.SkillPoint > 0)
        {
            texBg.spriteName = "skill_point_box";
            type = 7;
            num = reward.SkillPoint;
        }
        else if (reward.BlackDiamond > 0){
            texBg.spriteName = "black_diamond_box";
            type = 8;
            num = reward.BlackDiamond;
        }
        else if (reward.Soul > 0) {
            texBg.spriteName = "soul_bottle";
            type = 2;
            num = reward.Soul;
        }
        else if (reward.Fragment > 0) {
            texBg.spriteName = "fragment_box";
            type = 11;
            num = reward.Fragment;
        }
        else if (reward.Iron > 0) {
            texBg.spriteName = "icon_IronBag";
            type = 10;
            num = reward.Iron;
        }else if (reward.ElitePoint > 0)
        {
            texBg.spriteName = "elitePoint_box";
            type = 12;
            num = reward.ElitePoint;
        }

        _moneyType = type;
        labelCount.text = num.ToString();
    }

    /// <summary>
    /// The codes here match the ones the reward overload assigns. An unknown code keeps the
    /// previous sprite but still stores the code and the count.
    /// </summary>
    public void UpdateView(int moneyType, int num)
    {
        switch (moneyType)
        {
            case 1: texBg.spriteName = "ingot_box"; break;
            case 0: texBg.spriteName = "money_bag"; break;
            case 7: texBg.spriteName = "skill_point_box"; break;
            case 8: texBg.spriteName = "black_diamond_box"; break;
            case 2: texBg.spriteName = "soul_bottle"; break;
            case 11: texBg.spriteName = "fragment_box"; break;
            case 10: texBg.spriteName = "icon_IronBag"; break;
            case 12: texBg.spriteName = "elitePoint_box"; break;
        }

        _moneyType = moneyType;
        labelCount.text = num.ToString();
    }

    public UISprite GetIcon()
    {
        return texBg;
    }

    public int GetMoneyType()
    {
        return _moneyType;
    }

    /// <summary>
    /// Reads the count back from the label text. This relies on the label still holding the plain
    /// number that UpdateView wrote, because int.Parse throws on any other text.
    /// </summary>
    public int GetNum()
    {
        return int.Parse(labelCount.text);
    }
}
