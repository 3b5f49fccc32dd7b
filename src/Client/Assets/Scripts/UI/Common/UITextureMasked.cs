using UnityEngine;

// Shows a UITexture through a mask texture (a card portrait cut to its frame).
public class UITextureMasked : MonoBehaviour {
	protected Texture mMainTex;
	protected Texture mMaskTex;

	public void SetMainTexture(Texture mainTexture) {
		mMainTex = mainTexture;
		UITexture texture = GetComponent<UITexture>();
		if (texture != null) {
			texture.mainTexture = mainTexture;
		}
	}

	public void SetTexture(Texture mainTexture, Texture maskTexture) {
		mMaskTex = maskTexture;
		SetMainTexture(mainTexture);
	}
}
