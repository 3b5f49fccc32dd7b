using UnityEngine;
using System.Collections;

// Camera post effects (blur and the like). Fetch() grabs what the camera shows into
// renderTargetTexture at the end of the frame and then calls onRenderTargetFetched.
public class PostEffect : MonoBehaviour {
    public delegate void OnRenderTargetFetched();

    public class Params {
        public bool enableBlur;
        public bool enableBloom;
        public bool enableGray;
        public bool enableVignette;
        public int blurIterations = 1;

        public Params(bool enableBlur, bool enableBloom, bool enableGray, bool enableVignette) {
            this.enableBlur = enableBlur;
            this.enableBloom = enableBloom;
            this.enableGray = enableGray;
            this.enableVignette = enableVignette;
        }
    }

    public OnRenderTargetFetched onRenderTargetFetched;

    private Params mParams = new Params(false, false, false, false);
    private Texture mRenderTarget;

    // Nothing is rendered here, so the fetched image is empty.
    public Texture renderTargetTexture {
        get { return mRenderTarget; }
    }

    public void SetParams(Params param) {
        mParams = param;
    }

    // requester: the object that asked; withRequester: whether its own layer is in the picture.
    public void Fetch(GameObject requester, bool withRequester) {
        StartCoroutine(fetch());
    }

    private IEnumerator fetch() {
        yield return new WaitForEndOfFrame();

        if (onRenderTargetFetched != null) {
            onRenderTargetFetched();
        }
    }
}
