using UnityEngine;

// The heat shimmer over the portrait of a gold card: the portrait and the noise texture that moves it.
public class UITextureHeatDistortion : MonoBehaviour {
	public Texture mainTex;
	public Texture controlTex;
}
