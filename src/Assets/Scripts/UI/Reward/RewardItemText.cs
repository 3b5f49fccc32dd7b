/*
 * Shows a reward amount with a fixed text caption in place of an icon, the caption picked by Type.
 */
using UnityEngine;

public class RewardItemText : MonoBehaviour
{

    public enum Type
    {
        Score,
        Soul,
        Coin,
        Ingot,
    };
    public Type type = Type.Score;

    private string IcomText;
    private UILabel myIcomText;
    private UILabel labelNum;

    void Awake()
    {
        labelNum = transform.FindChild("Number").GetComponent<UILabel>();

        myIcomText = transform.FindChild("IcomText").GetComponent<UILabel>();

        // Both labels are found before SetType, so the inspector type can set its caption.
        SetType(this.type);
    }

    public void SetType(Type type)
    {
        // A value with no case leaves the caption unchanged but still stores the type.
        switch(type)
        {
            case Type.Score:
                myIcomText.text = string.Format("{0}", "积分");
                break;
            case Type.Soul:
                myIcomText.text = "灵魂";
                break;
            case Type.Coin:
                myIcomText.text = "金币";
                break;
            case Type.Ingot:
                myIcomText.text = "元宝";
                break;

        }

        this.type = type;
    }

    public UILabel GetIconText()
    {
        return myIcomText;
    }

    public void SetNum(int num)
    {
        labelNum.text = num.ToString();
    }

    public int GetNum()
    {
        // Throws if the label text is not an integer.
        return int.Parse(labelNum.text);
    }
}
