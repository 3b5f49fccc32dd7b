using UnityEngine;

// A texture drawn through a mask texture (a card portrait cut to its frame), beside the plain
// UITexture of the same portrait.
public class UITextureMasked : UITexture {
	protected Texture mMaskTex;

	public void SetMainTexture(Texture mainTexture) {
		this.mainTexture = mainTexture;
	}

	public void SetTexture(Texture mainTexture, Texture maskTexture) {
		mMaskTex = maskTexture;
		this.mainTexture = mainTexture;
	}
}
