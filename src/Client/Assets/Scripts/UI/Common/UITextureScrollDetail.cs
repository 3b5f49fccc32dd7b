using UnityEngine;

// The shining detail that scrolls over a rare card's frame: the frame, the mask of the detail,
// its tint and its scrolling speed.
public class UITextureScrollDetail : MonoBehaviour {
	public Texture mainTex;
	public Texture maskTex;
	public Color detailTintColor = Color.clear;
	public float scrollSpeedU = 0f;
	public float scrollSpeedV = 0f;
}
