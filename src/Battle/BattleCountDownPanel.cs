/*
 * Plays the pre-battle countdown. Create instantiates the panel under the top UI root, stores the
 * finish callback, and starts the versus music plus a one-second fade of the black cover to
 * opaque, after which the countdown box gets a PopupScale. Update then runs a timer from 6.5 s,
 * showing the numbers 5 down to 1 one second apart. When the timer goes below zero, it scales the
 * box down and calls the callback once.
 */
using UnityEngine;

public class BattleCountDownPanel : MonoBehaviour {

    public delegate void OnCountDownFinished();

    public OnCountDownFinished onCountDownFinished;

    private UILabel mCountDownNum;
    private GameObject mBlackCover;
    private GameObject mCountDown;
    private bool mFinished = false;
    /// <summary>
    /// With the timer at 6.5 and mNum at 5, the first number appears 1.5 s in, and each number
    /// shows when the timer drops below it. The below-zero check runs first, so after 1 the next
    /// event is the finish, not a 0.
    /// </summary>
    private float mCountDownTimer = 6.5f;
    private int mNum = 5;

    private void Awake() {
        mBlackCover = transform.FindChild ("BlackCover").gameObject;
        mCountDown = transform.FindChild ("CountDown").gameObject;
        mCountDownNum = transform.FindChild ("CountDown/LabelNum").GetComponent<UILabel> ();
        // The box and the number start invisible; updateNum makes the number opaque when the first
        // digit is shown.
        NGUIHelper.SetAlpha (mCountDown, 0);
        NGUIHelper.SetAlpha (mCountDownNum.gameObject, 0);
    }

    public static BattleCountDownPanel Create(OnCountDownFinished onFinishedFunc) {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/BattleCountDownPanel");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
        BattleCountDownPanel component = go.GetComponent<BattleCountDownPanel>();
        component.onCountDownFinished = onFinishedFunc;
        component.play ();
        return component;
    }

    private void play() {
        FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.Vs, false, true);
        blackBackground ();
    }

    private void Update() {
        if (mFinished) return;

        if (mCountDownTimer < 0) {
            // mFinished makes the scale-down and callback happen once; Update does nothing
            // afterwards.
            mFinished = true;

            PopupScale script = NGUITools.AddMissingComponent<PopupScale>(mCountDown);
            script.PlayScaleDownAnim(executeFinishFunc);
            return;
        }

        if (mCountDownTimer < mNum) {
            updateNum ();
            mNum--;
        }

        mCountDownTimer -= Time.deltaTime;
    }

    private void executeFinishFunc() {
        if (onCountDownFinished != null) {
            onCountDownFinished();
        }
    }

    private void blackBackground() {
        TweenColorAnim script = NGUITools.AddMissingComponent<TweenColorAnim>(mBlackCover);
        script.Play(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 1, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN),
            NGUIHelper.EventDelegate(new EventDelegate.Callback(popupCountDownBox), null, true));
        
    }

    private void popupCountDownBox() {
        PopupScale script = NGUITools.AddMissingComponent<PopupScale>(mCountDown);
    }

    private void updateNum() {
        NGUIHelper.SetAlpha(mCountDownNum.gameObject, 1);
        mCountDownNum.text = mNum.ToString();
        mCountDownNum.gameObject.GetComponent<ScaleAnim> ().Play ();
    }
}
