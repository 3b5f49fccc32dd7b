/*
 * Displays one reward amount with an icon picked by Type. The sprite whose index in the Awake name
 * table equals the enum value is enabled.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour
{

    public enum Type
    {
        Score,
        Soul,
        Coin,
        Ingot,
        Gem,
    };
    public Type type = Type.Score;

    private UISprite[] spriteIcons;
    private UILabel labelNum;

    void Awake()
    {
        // Order must match the Type enum, Score at 0 through Gem at 4. A missing child leaves a
        // null slot that SetType and GetIcon skip.
        string[] names = {
						  "Icon/Score",
						  "Icon/Soul",
						  "Icon/Coin",
						  "Icon/Ingot",
						  "Icon/Gem",
						  };
        spriteIcons = new UISprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Transform child = this.transform.FindChild(names[i]);
            if (child == null)
            {
                spriteIcons[i] = null;
            }
            else
            {
                spriteIcons[i] = child.GetComponent<UISprite>();
            }
        }
        labelNum = transform.FindChild("Number").GetComponent<UILabel>();

        // Applies the type set in the inspector.
        SetType(this.type);
    }

    public void SetType(Type type)
    {
        int index = (int)type;
        for (int i = 0; i < spriteIcons.Length; i++)
        {
            UISprite sprite = spriteIcons[i];
            if (sprite != null)
            {
                sprite.enabled = (i == index);
            }
        }
        this.type = type;
    }

    public void SetNum(int num)
    {
        labelNum.text = num.ToString();
    }

    public void SetNum(string str)
    {
        labelNum.text = str;
    }

    public int GetNum()
    {
        // Parses the label back, so it throws once SetNum(string) has stored non-numeric text.
        return int.Parse(labelNum.text);
    }

    public UISprite GetIcon()
    {
        // Returns the first enabled icon, or null if none is enabled.
        foreach (UISprite s in spriteIcons)
        {
            if (s != null && s.enabled)
                return s;
        }
        return null;
    }
}
