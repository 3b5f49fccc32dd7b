/*
 * Shows a price as an icon plus a number: Awake caches the child sprite and label, UpdateView
 * picks the icon by indexing spriteNames and writes the amount, and GetNum parses the label text
 * back into an int.
 */
using UnityEngine;
using GearCore;

public class GoodsPrice : MonoBehaviour
{
    // UpdateView coin types (index of spriteNames).
    public static class PriceType { public const int Coin = 0; }

    private UISprite spriteIcon;
    private UILabel labelNum;

    private string[] spriteNames = new string[] {
        "icon_coin", 
        "icon_ingot", 
        "icon_soul", 
        "icon_score", 
        "", 
        "",
        "",
        "icon_skill_point",
        "icon_black_diamond",
        "icon_MinePower",
        "icon_Iron",
        "icon_fragment"
    };

	// Use this for initialization
	void Awake()
    {
        spriteIcon = transform.FindChild("Icon").GetComponent<UISprite>();
        labelNum = transform.FindChild("Number").GetComponent<UILabel>();
	}
	
	void Start()
    {

	}
	
	void Update()
    {

	}

    public void UpdateView(int coinType, int coinNum)
    {
        // coinType indexes spriteNames directly, so it must lie in 0..11 or the array access
        // throws.
        spriteIcon.spriteName = spriteNames[coinType];
        labelNum.text = coinNum.ToString();
    }

    public UISprite GetIcon()
    {
        return this.spriteIcon;
    }

    public int GetNum()
    {
        return int.Parse(labelNum.text);
    }
}
