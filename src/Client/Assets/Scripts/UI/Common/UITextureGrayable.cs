using UnityEngine;

// Lets a UITexture be shown gray (NGUIHelper.GrayUITexture); keeps the colour texture it grays.
public class UITextureGrayable : MonoBehaviour {
	public Texture mainTex;
}
