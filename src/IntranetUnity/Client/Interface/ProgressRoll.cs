/*
 * Drives a UISlider as a cur/max progress bar, either setting it at once or animating it with a
 * coroutine that steps every 0.02 s of real time. SetPoint stores the numbers and scales
 * numberOfSteps to max*100. PlayTween reads max back from that step count, moves the value and
 * fires onFinished. After the first Start, OnEnable snaps to the stored ratio and fires onFinished
 * as well.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**********************
 * 进度条
 *********************/
public class ProgressRoll : MonoBehaviour
{
    public TweenDirection tween = TweenDirection.None;
    public enum TweenDirection
    {
        None = 0,
        Forward = 1,
        Backward = 2,
    }

    /// <summary>
    /// Tween length in seconds, split into duration/0.02 ticks.
    /// </summary>
    [HideInInspector]
    public float duration = 1.0f;
    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();


    private int mCurNum = 0;
    private int mMaxNum = 0;

    protected UISlider mSlider;
    private bool mStarted = false;

    public UISlider Slider
    {
        get { return mSlider; }
    }

    public UILabel GetPoint()
    {
        return this.GetComponentInChildren<UILabel>();
    }

    protected virtual void Awake()
    {
        mSlider = GetComponent<UISlider>();
    }

    public void SetTween(TweenDirection tween)
    {
        this.tween = tween;
    }

    public void SetPoint(int curNum, int maxNum)
    {
        // The slider gets at least 100 steps. For example, a maxNum of 5 gives 500 steps, from
        // which PlayTween reads back 5.
        mSlider.numberOfSteps = Mathf.Max(maxNum * 100, 100);
        mCurNum = curNum;
        mMaxNum = maxNum;

        if (tween != TweenDirection.None)
        {
            StartCoroutine(PlayTween(curNum));
        }
        else
        {
            mSlider.value = (float)curNum / (float)maxNum;
        }
    }

    private void Start()
    {
		mStarted = true;
    }

    /// <summary>
    /// Deactivating the object stops a running tween coroutine. Re-enabling therefore lands on the
    /// final ratio and still tells listeners that it finished.
    /// </summary>
    private void OnEnable()
    {
        if(mStarted)
        {
            mSlider.value = (float)mCurNum / (float)mMaxNum;
            if (mSlider.thumb != null)
            {
                mSlider.thumb.gameObject.SetActive(false);
            }
            EventDelegate.Execute(onFinished);
        }
        
    }

    private IEnumerator PlayTween(int targetNum)
    {
        if (mSlider.thumb != null)
        {
            mSlider.thumb.gameObject.SetActive(true);
        }


        float maxNum = (float)mSlider.numberOfSteps * 0.01f;
        float from = 0.0f;
        float to = 0.0f;
        float step = 0.0f;
        float span = 0.02f;
        float steps = duration / span;

        // Forward moves from the current value to targetNum. Backward first jumps to targetNum and
        // then moves back to the previous value.
        if (tween == TweenDirection.Forward)
        {
            from = mSlider.value * maxNum;
            to = targetNum;
        }
        else if (tween == TweenDirection.Backward)
        {
            from = targetNum;
            to = (float)mSlider.value * (float)maxNum;

            mSlider.value = from / maxNum;
        }

        // For example, a duration of 1 gives 50 ticks, and going from 2 to 7 makes each step 0.1.
        step = (to - from) / steps;

        float nextRound = RealTime.time + span;

        // A change too small to animate only raises the slider's onChange again.
        if (Mathf.Abs(step) > 0.001f)
        {
            while (Mathf.Sign(step) == Mathf.Sign(to - from))  //简易判断够了
            {
                // Waits frames until the next 0.02 s tick, so each tick takes at least one frame.
                while (RealTime.time < nextRound)
                {
                    yield return null;
                }

                from += step;
                // Stops once a tick passes the target. The value is then set exactly to the target
                // after the loop.
                if (Mathf.Sign(step) != Mathf.Sign(to - from))  //to - from == 0，相当于目标改变了，立即终止动画
                    break;
                if (Mathf.Abs(step) < 0.001f)
                    break;


                nextRound = RealTime.time + span;
                mSlider.value = from / maxNum;
                yield return null;
            }

            mSlider.value = (float)to / (float)maxNum;
        }
        else
        {
            EventDelegate.Execute(this.Slider.onChange);//强制触发一次change事件
        }

        if (mSlider.thumb != null)
        {
            mSlider.thumb.gameObject.SetActive(false);
        }

        EventDelegate.Execute(onFinished);
    }
}
