using UnityEngine;

// Pops a panel up (scale from nothing to full size) when it starts or is shown, and scales it
// down again before it is hidden or destroyed. The scaling itself is a ScaleAnim on the same object.
public class PopupScale : MonoBehaviour {
    public bool playOnStart = true;
    public float AnimTime = 0.3f;

    public ScaleAnim.OnAnimFinished onPopup;
    public ScaleAnim.OnAnimFinished onPopdown;

    private ScaleAnim mScaleAnim;
    private bool mPlayed = false;
    private ScaleAnim.OnAnimFinished mOnScaleDown;

    void Start() {
        if (playOnStart && !mPlayed) {
            popup();
        }
    }

    private void popup() {
        mPlayed = true;
        setScaleAnimArgsToPopup();
        mScaleAnim.Play();
    }

    public void setScaleAnimArgsToPopup() {
        mScaleAnim = NGUITools.AddMissingComponent<ScaleAnim>(gameObject);
        mScaleAnim.minScale = 0f;
        mScaleAnim.maxScale = 1.1f;
        mScaleAnim.destScale = 1f;
        mScaleAnim.time = AnimTime;
        mScaleAnim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        mScaleAnim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        mScaleAnim.onAnimFinished = onPopupFinished;
    }

    private void setScaleAnimArgsToPopdown() {
        mScaleAnim = NGUITools.AddMissingComponent<ScaleAnim>(gameObject);
        mScaleAnim.minScale = 0f;
        mScaleAnim.maxScale = 1.1f;
        mScaleAnim.destScale = 0.01f;
        mScaleAnim.time = AnimTime;
        mScaleAnim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        mScaleAnim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        mScaleAnim.onAnimFinished = onPopdownFinished;
    }

    private void onPopupFinished() {
        if (onPopup != null) {
            onPopup();
        }
    }

    private void onPopdownFinished() {
        ScaleAnim.OnAnimFinished onScaleDown = mOnScaleDown;
        mOnScaleDown = null;

        if (onPopdown != null) {
            onPopdown();
        }
        if (onScaleDown != null) {
            onScaleDown();
        }
    }

    public void PlayScaleDownAnim(ScaleAnim.OnAnimFinished onFinished) {
        mPlayed = true;
        mOnScaleDown = onFinished;
        setScaleAnimArgsToPopdown();
        mScaleAnim.Play();
    }

    // Scales go down, then destroys target.
    public static void ScaleDownAndDestory(GameObject go, GameObject target) {
        NGUITools.AddMissingComponent<PopupScale>(go).PlayScaleDownAnim(delegate() {
            if (target != null) {
                Destroy(target);
            }
        });
    }

    // Shows go with the popup animation, or hides it after the scale down animation.
    public static void SetActive(GameObject go, bool active) {
        PopupScale popupScale = NGUITools.AddMissingComponent<PopupScale>(go);
        if (active) {
            go.SetActive(true);
            popupScale.popup();
        } else if (go.activeInHierarchy) {
            popupScale.PlayScaleDownAnim(delegate() {
                go.SetActive(false);
            });
        } else {
            go.SetActive(false);
        }
    }
}
