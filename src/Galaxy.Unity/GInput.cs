using UnityEngine;

// One touch (or the left mouse button) followed over frames: where it began, whether it ends
// this frame as a click or as a slide. Distances are fractions of the screen size.
public class GInput
{
    const float DEFAULT_SENSITIVITY = 0.05f;

    static GInput instance = null;
    public static GInput Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GInput();
            }
            instance.Refresh();
            return instance;
        }
    }

    float mFrameTime = -1f;
    bool mTouchBegin = false;
    bool mTouching = false;
    bool mTouchEnd = false;
    Vector2 mBeginPos = Vector2.zero;
    Vector2 mLastPos = Vector2.zero;
    Vector2 mSlide = Vector2.zero;       // begin -> end of the touch that ends this frame
    Vector2 mDelta = Vector2.zero;       // movement during the last frame
    float mZoom = 0f;
    float mPinchDistance = -1f;

    void Refresh()
    {
        if (mFrameTime == Time.time)
        {
            return;
        }
        mFrameTime = Time.time;

        Vector2 pos = Input.mousePosition;
        mTouchBegin = Input.GetMouseButtonDown(0);
        mTouchEnd = mTouching && Input.GetMouseButtonUp(0);
        if (mTouchBegin)
        {
            mTouching = true;
            mBeginPos = pos;
            mLastPos = pos;
        }
        if (mTouching)
        {
            mDelta = ToScreenFraction(pos - mLastPos);
            mLastPos = pos;
        }
        if (mTouchEnd)
        {
            mTouching = false;
            mSlide = ToScreenFraction(pos - mBeginPos);
        }

        mZoom = 0f;
        if (Input.touchCount == 2)
        {
            Vector2 d = Input.GetTouch(0).position - Input.GetTouch(1).position;
            float dist = d.magnitude / Mathf.Max(1, Screen.height);
            if (mPinchDistance >= 0f)
            {
                mZoom = mPinchDistance - dist;
            }
            mPinchDistance = dist;
        }
        else
        {
            mPinchDistance = -1f;
        }
    }

    static Vector2 ToScreenFraction(Vector2 v)
    {
        return new Vector2(v.x / Mathf.Max(1, Screen.width), v.y / Mathf.Max(1, Screen.height));
    }

    static float Threshold(float sensitivity)
    {
        return sensitivity < 0f ? DEFAULT_SENSITIVITY : sensitivity;
    }

    public bool GetTouchBegin()
    {
        return mTouchBegin;
    }

    public bool GetTouchBegin(out Vector2 position)
    {
        position = mBeginPos;
        return mTouchBegin;
    }

    public bool GetTouching()
    {
        return mTouching;
    }

    // The touch ended this frame having moved no more than the sensitivity.
    public bool GetClickTouch(float sensitivity = -1f)
    {
        return mTouchEnd && mSlide.magnitude <= Threshold(sensitivity);
    }

    public bool GetSlideHorizontalEnd(float sensitivity = -1f)
    {
        return mTouchEnd && Mathf.Abs(mSlide.x) > Threshold(sensitivity) && Mathf.Abs(mSlide.x) >= Mathf.Abs(mSlide.y);
    }

    public bool GetSlideVerticleEnd(float sensitivity = -1f)
    {
        return mTouchEnd && Mathf.Abs(mSlide.y) > Threshold(sensitivity) && Mathf.Abs(mSlide.y) > Mathf.Abs(mSlide.x);
    }

    public bool GetSlideRightEnd(float sensitivity = -1f)
    {
        return GetSlideHorizontalEnd(sensitivity) && mSlide.x > 0f;
    }

    public bool GetSlideLeftEnd(float sensitivity = -1f)
    {
        return GetSlideHorizontalEnd(sensitivity) && mSlide.x < 0f;
    }

    // Movement of the touch during the last frame.
    public Vector2 TouchDeltaPos
    {
        get { return mDelta; }
    }

    // Two-finger pinch this frame: positive when the fingers close.
    public float ZoomValue()
    {
        return mZoom;
    }
}
