/*
 * Shows a full-screen loading overlay. It first fades a black cover in, then moves a carriage
 * sprite from one anchor to another over a set duration, and finally reports completion. Create
 * instantiates the prefab under the top UI root and stores the duration and callback. Start begins
 * the fade, and the fade's completion delegate starts the timed animation. Update then drives
 * progress from a countdown and fires onLoadingAnimFinished once when it runs out, with
 * animFinished exposing the same state for polling.
 */
using UnityEngine;

public class BattleLoadingPanel : MonoBehaviour {
    public delegate void OnLoadingAnimFinished();
    public OnLoadingAnimFinished onLoadingAnimFinished;

    private GameObject mBlackCover;
    private GameObject mCarraigeSprite;
    private GameObject mLoading;
    /// <summary>
    /// mTime is the duration set by Create, and mTimer counts down from it each frame.
    /// </summary>
    private float mTime = 0;
    private float mTimer = 0;
    private float mProgress = 0;
    /// <summary>
    /// Tracks whether the countdown has run, so the finish callback fires once when it ends, not on
    /// every frame while the timer sits at zero, and not before the animation starts.
    /// </summary>
    private bool mIsPlaying = false;

    public bool animFinished = false;

    /// <summary>
    /// Both positions are read in Awake from the FromAnchor and ToAnchor children.
    /// </summary>
    private Vector2 mAnchorPosFrom = Vector2.zero;
    private Vector2 mAnchorPosTo = Vector2.zero;

    public static BattleLoadingPanel Create(float time, OnLoadingAnimFinished onFinishedFunc = null) {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();
        GameObject resGO = Resources.Load<GameObject>("Prefabs/UI/Battle/BattleLoadingPanel");
        GameObject go = NGUITools.AddChild(uiRoot.gameObject, resGO);
        BattleLoadingPanel panel = go.GetComponent<BattleLoadingPanel>();
        panel.mTime = time;
        panel.onLoadingAnimFinished = onFinishedFunc;

        return panel;
    }

    public static BattleLoadingPanel GetInstance() {
        return UnityEngine.Object.FindObjectOfType<BattleLoadingPanel>();
    }

    void Awake() {
        mLoading = transform.FindChild("BattleLoading").gameObject;
        mBlackCover = transform.FindChild("BlackCover").gameObject;
        mCarraigeSprite = transform.FindChild("BattleLoading/Carriage").gameObject;

        GameObject fromAnchor = transform.FindChild("BattleLoading/FromAnchor").gameObject;
        GameObject toAnchor = transform.FindChild("BattleLoading/ToAnchor").gameObject;
        mAnchorPosFrom = NGUIHelper.GetWorldCenter(fromAnchor);
        mAnchorPosTo = NGUIHelper.GetWorldCenter(toAnchor);

        // The loading visuals stay hidden until the black cover has faded in.
        NGUIHelper.SetAlpha(mLoading, 0f);
        NGUIHelper.SetAlpha(mCarraigeSprite, 0f);
    }

    void Start() {
        play();
    }

    void Update() {
        // Before startLoadingAnim runs, mTimer is 0 and mIsPlaying is false, so Update does
        // nothing; with a time of 0 the countdown never starts and the callback never fires.
        if (mTimer > 0) {
            if (!mIsPlaying) {
                mIsPlaying = true;
            }
            // Progress is taken before the decrement: with mTime 2 and mTimer 1.5, progress is
            // 0.25.
            mProgress = 1 - mTimer / mTime;
            updateProgress();
            mTimer -= Time.deltaTime;
        } else {
            if (mIsPlaying) {
                mIsPlaying = false;
                animFinished = true;
                if (onLoadingAnimFinished != null)
                    onLoadingAnimFinished();
            }
        }
    }

    void play() {
        blackBackground();
    }

    void startLoadingAnim() {
        mTimer = mTime;
        mProgress = 0;
        animFinished = false;
        NGUIHelper.SetAlpha(mLoading, 1f);
        NGUIHelper.SetAlpha(mCarraigeSprite, 1f);
        // A TipTextPlayer must exist among the children, or this call throws.
        GetComponentInChildren<TipTextPlayer>().Play();
    }

    void updateProgress() {
        // The carriage moves linearly between the two anchors as progress goes from 0 to 1.
        Vector2 pos = Vector2.Lerp(mAnchorPosFrom, mAnchorPosTo, mProgress);
        mCarraigeSprite.transform.localPosition = new Vector3(pos.x, pos.y, 0);
    }

    void blackBackground() {
        TweenColorAnim colorAnim = NGUITools.AddMissingComponent<TweenColorAnim>(mBlackCover);
        // Fades the cover's alpha from 0 to 1 over one second on a slowing curve, and the
        // completion delegate then starts the carriage countdown.
        colorAnim.Play(new Color(0, 0, 0, 0),
            new Color(0, 0, 0, 1),
            1f,
            GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN),
            NGUIHelper.EventDelegate(new EventDelegate.Callback(startLoadingAnim), null, true));
    }
}
