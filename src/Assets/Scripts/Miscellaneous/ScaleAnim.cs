using UnityEngine;
using System.Collections;

// Scales (and fades) its object: the scale runs between minScale and maxScale as the scale curve
// says, the alpha follows the alpha curve, and when the time is up the scale is set to destScale
// and onAnimFinished is called.
public class ScaleAnim : MonoBehaviour {
    public delegate void OnAnimFinished();

    public float minScale = 0f;
    public float maxScale = 1.1f;
    public float destScale = 1f;
    public float time = 0.3f;
    public GCurve.CurveType sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
    public GCurve.CurveType alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
    public bool playOnStart = false;
    public bool playOnEnable = false;

    public OnAnimFinished onAnimFinished;

    private bool mIsPlaying = false;
    public bool IsPlaying {
        get { return mIsPlaying; }
    }

    private bool mStarted = false;

    void Start() {
        mStarted = true;
        if (playOnStart) {
            Play();
        }
    }

    void OnEnable() {
        // The first enabling is followed by Start, which plays when asked to.
        if (mStarted && playOnEnable) {
            Play();
        }
    }

    public void Play() {
        this.StopCoroutine("play");
        this.StartCoroutine("play");
    }

    private IEnumerator play() {
        mIsPlaying = true;
        AnimationCurve scaleCurve = GCurve.GetCurve(sclaeCurveType);
        AnimationCurve alphaCurve = GCurve.GetCurve(alphaCurveType);

        float t = 0;
        while (t < this.time) {
            float factor = t / this.time;
            this.transform.localScale = Vector3.one * (minScale + (maxScale - minScale) * scaleCurve.Evaluate(factor));
            NGUIHelper.SetAlpha(this.gameObject, alphaCurve.Evaluate(factor));
            t += Time.deltaTime;
            yield return null;
        }

        this.transform.localScale = Vector3.one * destScale;
        NGUIHelper.SetAlpha(this.gameObject, alphaCurve.Evaluate(1f));
        mIsPlaying = false;

        if (onAnimFinished != null) {
            onAnimFinished();
        }
    }
}
