/*
 * Moves this object to a target position over a set time, with x and y following separate curves
 * so the path can arc. Each start call resets state, records the current world or local position
 * and picks random weights that blend each axis between two curves, so successive runs take
 * slightly different paths. Update advances the timer. When it expires, Update snaps to the exact
 * target, runs the single finish callback and then the onReachDest delegates. While moving, z is
 * kept from the current position; the final snap takes it from the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITransformTo : MonoBehaviour {
    public delegate void OnAnimFinished();
    public OnAnimFinished onAnimFinished;

    [HideInInspector]
    public List<EventDelegate> onReachDest = new List<EventDelegate>();

    public AnimationCurve curveX;
    public AnimationCurve curveX2;
    public AnimationCurve curveY;
    public AnimationCurve curveY2;

    private Vector3 mFromPos;
    private Vector3 mToPos;

    private float mTime;
    private float mTimer;

    private bool mIsPlaying = false;

    private float mRandValX;
    private float mRandValY;

    bool mTransformLocal;


    /// <summary>
    /// Clears the previous run's callback and fills any missing curve: a linear default for both x
    /// curves and named GCurve curves for both y curves.
    /// </summary>
    void reset() {
        mTimer = 0f;
        mIsPlaying = false;
        onAnimFinished = null;

        if (null == curveX)
            curveX = GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR);
        if (null == curveX2)
            curveX2 = GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR);
        if (null == curveY)
            curveY = GCurve.GetCurve(GCurve.CurveType.FLYING_COIN);
        if (null == curveY2)
            curveY2 = GCurve.GetCurve(GCurve.CurveType.FLYING_COIN_2);
    }
    
    public void TransformTo(Vector3 toPos, float time, OnAnimFinished finishFunc = null) {
        transformTo(toPos, time, false, finishFunc);
    }

    public void TransformToLocal(Vector3 toPos, float time, OnAnimFinished finishFunc = null) {
        transformTo(toPos, time, true, finishFunc);
    }

    private void transformTo(Vector3 toPos, float time, bool localTransform, OnAnimFinished finishFunc) {
        reset();
        if(localTransform) {
            mFromPos = this.gameObject.transform.localPosition;
        } else {
            mFromPos = this.gameObject.transform.position;
        }
        mToPos = toPos;

        mTime = time;
        mTimer = time;

        mTransformLocal = localTransform;

        // Each weight in 0 to 1 sets how much of the first curve is used against the second; e.g.
        // 0.25 gives a quarter of curveX plus three quarters of curveX2.
        mRandValX = Random.value;
        mRandValY = Random.value;

        onAnimFinished = finishFunc;
    }

    void Update() {
        if(mTimer > 0f) {
            if(!mIsPlaying) {
                mIsPlaying = true;
            }
            // t rises from 0 toward 1. With a time of 0 the timer never goes above 0, so nothing
            // moves and no callback fires.
            float t = (mTime - mTimer) / mTime;
            float ptX = curveX.Evaluate(t);
            float ptY = curveY.Evaluate(t);
            float ptX2 = curveX2.Evaluate(t);
            float ptY2 = curveY2.Evaluate(t);

            ptX = mRandValX * ptX + (1f - mRandValX) * ptX2;
            ptY = mRandValY * ptY + (1f - mRandValY) * ptY2;

            if(mTransformLocal) {
                transform.localPosition = new Vector3(Mathf.Lerp(mFromPos.x, mToPos.x, ptX), Mathf.Lerp(mFromPos.y, mToPos.y, ptY), this.transform.localPosition.z);
            } else {
                transform.position = new Vector3(Mathf.Lerp(mFromPos.x, mToPos.x, ptX), Mathf.Lerp(mFromPos.y, mToPos.y, ptY), this.transform.position.z);
            }
            mTimer -= Time.deltaTime;
        } else if(mIsPlaying) {
            mIsPlaying = false;
            if(mTransformLocal) {
                transform.localPosition = mToPos;
            } else {
                transform.position = mToPos;
            }
            if(onAnimFinished != null) {
                onAnimFinished();
            }
            EventDelegate.Execute(onReachDest);
        }
    }
}
