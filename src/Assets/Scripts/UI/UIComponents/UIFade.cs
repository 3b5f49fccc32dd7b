/*
 * Fades a shared full-screen cover texture by setting its alpha each frame. OnEnable finds the
 * cover by tag or loads and spawns the prefab, then starts a fade-in unless fadeInOnEnable is off.
 * The two Start methods only set the mode and reset the timer, and Update does the work. When the
 * timer runs out after a fade has played, Update raises the event in fade-out mode only and runs
 * the one-shot onAnimFinished callback.
 */
using UnityEngine;

public class UIFade : MonoBehaviour {
    public enum EventType {
                FADE_OUT_FINISHED
    }
    public delegate void OnAnimFinished();
    public OnAnimFinished onAnimFinished;

    public void StartFadingIn() {
        mMode = Mode.FADE_IN;
        mTimer = fadeinTime;
    }

    public void StartFadingOut() {
        mMode = Mode.FADE_OUT;
        mTimer = fadeoutTime;
    }

    public float fadeinTime = 0.5f;
    public float fadeinFrom = 0f;
    private float fadeinTo = 1f;
    public float fadeoutTime = 0.5f;
    private float fadeoutFrom = 1f;
    public float fadeoutTo = 0.3f;

    public AnimationCurve fadeinCurve;
    public AnimationCurve fadeoutCurve;

    public bool fadeInOnEnable = true;

    /// <summary>
    /// A tagged cover already in the scene is reused; the prefab is loaded and instantiated only
    /// when none is found.
    /// </summary>
    void OnEnable(){
        GameObject go = GameObject.FindGameObjectWithTag("UIFadeCover");
        if(go == null){
            GameObject res = Resources.Load<GameObject>("Prefabs/UI/UIFadeCover");
            go = Instantiate(res) as GameObject;
        }
        mFadeCoverTexture = go.GetComponentInChildren<UITexture>();
        if(fadeInOnEnable) StartFadingIn();
    }

    UITexture mFadeCoverTexture;

    float mTimer;

    bool mIsPlaying = false;

    public delegate void EventHandler(UIFade script, EventType eventType);
    public event EventHandler Event;

    Mode mMode;
    private enum Mode {
        FADE_IN,
        FADE_OUT
    }

    void Update() {
        float totalTime = 0f;
        float totalFrom = 0f;
        float totalTo = 0f;
        AnimationCurve curve = this.fadeinCurve;

        switch(mMode) {
        case Mode.FADE_IN:
            totalTime = fadeinTime;
            totalFrom = fadeinFrom;
            totalTo = fadeinTo;
            curve = fadeinCurve;
            break;
        case Mode.FADE_OUT:
            totalTime = fadeoutTime;
            curve = fadeoutCurve;
            totalFrom = fadeoutFrom;
            totalTo = fadeoutTo;
            break;
        default:
            GLog.Error("shouldn't reach here.");
            break;
        }

        if(mTimer > 0f) {
            mIsPlaying = true;
            // Progress runs from 0 toward 1; the end value is not forced, so the last frame may
            // evaluate just below 1.
            float t = (totalTime - mTimer) / totalTime;
            float a = curve.Evaluate(t);
            
            // The curve moves a value from 'from' to 'to', and the alpha is its complement:
            // fade-in from 0 to 1 takes the cover from alpha 1 to 0, while fade-out from 1 to 0.3
            // at a = 0.5 gives 0.65, so alpha 0.35.
            float val = 1f - (totalFrom + a * (totalTo - totalFrom));
            mFadeCoverTexture.alpha = val;

            mTimer -= Time.deltaTime;
        } else if(mIsPlaying) {
            mIsPlaying = false;

            if(Event != null && mMode == Mode.FADE_OUT)
                Event(this, EventType.FADE_OUT_FINISHED);
            if(onAnimFinished != null) {
                onAnimFinished();
                // Cleared after the call, so the callback fires for one fade only.
                onAnimFinished = null;
            }
        }
    }
}
