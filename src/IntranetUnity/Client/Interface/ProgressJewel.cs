/*
 * Colors the jewel and bar sprites of a progress bar by swapping in sprite names from two tables
 * indexed by JewelColor.
 */
using UnityEngine;

public class ProgressJewel : ProgressRoll
{
/// <summary>
/// These values index both sprite tables, so each table needs one entry per member, in this order.
/// </summary>
public enum JewelColor
{
	Default = 0,
	Green = 1,
		
    Blue = 2,
    Purple = 3,
    Orange = 4,
    Red = 5,
    Black = 6,
	Brown = 7,
}

	/// <summary>
	/// Default (0) maps to the green jewel and to the plain bar.
	/// </summary>
	private static string[] spriteColorBig = {"jewel_green_big", "jewel_green_big", "jewel_blue_big", "jewel_purple_big", "jewel_orange_big", "jewel_red_big", "jewel_black_big", "jewel_brown_big"};

	private static string[] spriteColorBar = {"jewel_progress_bar", "jewel_progress_bar_green", "jewel_progress_bar_blue", "jewel_progress_bar_purple", "jewel_progress_bar_orange", "jewel_progress_bar_red", "jewel_progress_bar_black", "jewel_progress_bar_brown"};

    private UISprite spriteJewel;
    private UISprite spriteBar;

	public JewelColor jewelColor = JewelColor.Default;
	public JewelColor barColor = JewelColor.Default;

	protected override void Awake()
    {
		base.Awake();
		spriteJewel = transform.FindChild("Jewel").GetComponent<UISprite>();
		spriteBar = transform.FindChild("Foreground").GetComponent<UISprite>();

		UpdateView();
    }

    [ContextMenu("Execute")]
	public void UpdateView()
	{
		// Default leaves the sprites set in the prefab untouched. Passing Default to the setters
		// directly still picks index 0.
		if (jewelColor != JewelColor.Default)
		{
			SetJewelColor(jewelColor);
		}
		if (barColor != JewelColor.Default)
		{
			SetBarColor(barColor);
        }
    }

	public void SetJewelColor(JewelColor color)
	{
		int index = (int)color;

		// For example, Purple (3) gives "jewel_purple_big".
		spriteJewel.spriteName = spriteColorBig[index];
	}

	public void SetBarColor(JewelColor color)
	{
		int index = (int)color;

		spriteBar.spriteName = spriteColorBar[index];
	}

}
