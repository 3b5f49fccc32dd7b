/*
 * Picks the icon sprite from CardDetail.spriteModeFlag at mode-1+material*4 (material 1, mode 2
 * gives 5) and copies it to any UIButton's normal sprite.
 */
using UnityEngine;

public class ModeNode : MonoBehaviour
{
	private UISprite spriteIcon;

	void Awake()
	{
		spriteIcon = GetComponent<UISprite>();
	}

	public void UpdateView(int material,int mode)
	{
		spriteIcon.spriteName = CardDetail.spriteModeFlag[mode-1+material*4];

		UIButton button = spriteIcon.GetComponent<UIButton>();
		if(button != null)
		{
			button.normalSprite = spriteIcon.spriteName;
		}
	}
}
