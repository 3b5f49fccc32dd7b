/*
 * Drives the terrain map camera. Each frame it turns pointer drags, release inertia and zoom input
 * into a target position, clamps it to a box whose X/Z limits narrow as the camera rises, and
 * eases toward it. Two lock counters, one for movement and one for clicks, let callers suspend
 * input in nested pairs. Focus coroutines lock both counters, fly the camera through the fixed
 * area centers and then to a level placed in the scene, wait out each flight's computed duration,
 * unlock, and fire callbacks. stopFocus ends a running sequence and releases any lock that
 * sequence still holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class NaviCameraController : MonoBehaviour
{
    private const int AREA_COUNTS = 5;

    public float moveSmoothTime = 0.1f;
    public float inertiaTime = 1f;
    public float inertia = 20f;
    public AnimationCurve inertiaCurve;

    public float zoomSpeed = 1f;
    public float focusSpeed = 100f;

    float mInertiaTimer;
    Camera mCamera;
    Vector3 mMoveVelocity = Vector3.zero;
    Vector3 mTargetPos;
    Vector3 mLastHitPos = Vector3.zero;
    Vector2 mInertiaOffset = Vector2.zero;
    bool mStartDragging;

    /// <summary>
    /// Infinite bounds leave an axis unclamped until a SetMovementRange call replaces them.
    /// </summary>
    Vector3 mMinPos = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
    Vector3 mMaxPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

    /// <summary>
    /// Each disable adds one and each enable removes one, so nested disables need the same number
    /// of enables. Disabling twice and enabling once leaves the count at 1, which keeps movement
    /// off.
    /// </summary>
    int mEnableMovementCount = 0;
    int mEnableClickCount = 0;
    /// <summary>
    /// Set only while a focus coroutine holds one movement lock and one click lock, so stopFocus
    /// knows it must release exactly that pair.
    /// </summary>
    bool mFocusDisabled = false;

    /// <summary>
    /// The setter does not store the value; true decrements the counter and false increments it.
    /// The getter reports enabled only when the count is exactly zero.
    /// </summary>
    bool mEnableMovement
    {
        get
        {
            return mEnableMovementCount == 0;
        }
        set
        {
            if (value)
                mEnableMovementCount--;
            else
                mEnableMovementCount++;
        }
    }

    bool mEnableClick
    {
        get
        {
            return mEnableClickCount == 0;
        }
        set
        {
            if (value)
                mEnableClickCount--;
            else
                mEnableClickCount++;
        }
    }

    public bool MoveMentEnabled
    {
        get
        {
            return mEnableMovement;
        }
    }

    public bool ClickEnabled
    {
        get
        {
            return mEnableClick;
        }
    }

    /// <summary>
    /// Resets both lock counters outright, whatever enable and disable calls are still unmatched,
    /// and stops any running focus sequence.
    /// </summary>
    public void Init()
    {
        mEnableMovementCount = 0;
        mEnableClickCount = 0;
        mFocusDisabled = false;
        StopAllCoroutines();
    }

    void Awake()
    {
        mCamera = GetComponent<Camera>();

        // Only levels present when Awake runs are collected, and getPVELevel searches only these.
        mLevels.AddRange(GameObject.FindObjectsOfType<PVELevel>());

        SetMovementRangeY(630f, 1600f);
        // Starts the X/Z bounds from the camera's starting height; Update recomputes them every
        // frame from the current height.
        setMovementRangeByCameraHeight(this.transform.position.y);
    }

    void Update()
    {
        //Modal 时禁止所有鼠标动作
        if (UICamera.hoveredObject != null)
            return;

        if (mEnableMovement)
        {
            // The target is rebuilt every frame from the current position, so drag, inertia and
            // zoom only add offsets to where the camera already is.
            mTargetPos = transform.position;

            setMovementRangeByCameraHeight(this.transform.position.y);

            #region Control By Touch
            // Touch Begin
            if (GInput.Instance.GetTouchBegin())
            {
                Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
                // The normal is down and the distance zero, so this is the horizontal ground plane
                // at y = 0 and drags are measured in ground units.
                Plane plane = new Plane(Vector3.down, 0f);
                float dist;
                if (plane.Raycast(ray, out dist))
                {
                    Vector3 p = ray.GetPoint(dist);
                    mLastHitPos = p;
                    mStartDragging = true;
                }
            }

            //Touching
            if (GInput.Instance.GetTouching())
            {
                Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
                Plane plane = new Plane(Vector3.down, 0f);
                float dist;
                Vector3 hitPos = Vector3.zero;
                if (plane.Raycast(ray, out dist))
                {
                    hitPos = ray.GetPoint(dist);
                }

                if (mStartDragging)
                {
                    // mLastHitPos holds the ground point where the drag began, so the target is
                    // the current position shifted by how far the ground under the pointer has
                    // moved from that point, in the opposite direction.
                    Vector3 deltaPos = mLastHitPos - hitPos;
                    mTargetPos = transform.position + deltaPos;
                }
                else
                {
                    mStartDragging = true;
                    mLastHitPos = hitPos;
                }
            }

            //Touch End
            if (GInput.Instance.GetSlideVerticleEnd(-1f) || GInput.Instance.GetSlideHorizontalEnd(-1f))
            {
                mInertiaTimer = inertiaTime;
                // Screen-space x/y of the last touch delta becomes world x/z below, reversed and
                // scaled. With inertia 20 and a delta of (3, -1), the offset is (-60, 20).
                mInertiaOffset = -inertia * GInput.Instance.TouchDeltaPos;
            }

            if (GInput.Instance.GetClickTouch(-1f))
            {
                // A click cancels dragging and inertia, and because smoothing runs only while
                // mStartDragging is set, the camera stops easing toward its target.
                mStartDragging = false;
                mInertiaTimer = 0f;
            }

            if (mInertiaTimer > 0f)
            {
                // The timer counts down from inertiaTime to 0, so the curve is sampled from its
                // right end toward its left. The result is added again each frame until the timer
                // runs out.
                Vector2 offset = mInertiaOffset * inertiaCurve.Evaluate(mInertiaTimer);
                mTargetPos = mTargetPos + new Vector3(offset.x, 0, offset.y);
                mInertiaTimer -= Time.deltaTime;
            }

            //Zoom
            mTargetPos = mTargetPos + new Vector3(0f, GInput.Instance.ZoomValue() * zoomSpeed, 0f);
            #endregion
        }

        //最后一帧移动镜头
        if (mStartDragging)
        {
            // Clamping is applied to the target, not to the current position, so SmoothDamp always
            // heads for a point inside the bounds.
            this.transform.position = Vector3.SmoothDamp(this.transform.position, clampedPos(mTargetPos), ref mMoveVelocity, moveSmoothTime);
        }
    }

    /// <summary>
    /// Clamps each axis on its own. With the defaults of infinite bounds, a value passes through
    /// unchanged.
    /// </summary>
    Vector3 clampedPos(Vector3 pos)
    {
        float x = Mathf.Clamp(pos.x, mMinPos.x, mMaxPos.x);
        float y = Mathf.Clamp(pos.y, mMinPos.y, mMaxPos.y);
        float z = Mathf.Clamp(pos.z, mMinPos.z, mMaxPos.z);
        return new Vector3(x, y, z);
    }

    public void EnableMovement(bool enable)
    {
        mEnableMovement = enable;
    }

    public void EnableClick(bool enable)
    {
        mEnableClick = enable;
    }

    /// <summary>
    /// 将相机位置设置为指定区域的中心
    /// </summary>
    /// <param name="index">0 - 4</param>
    public void SetPositionToAreaCenter(int index)
    {
        // Indices outside 0 to AREA_COUNTS - 1 are ignored and the camera stays where it is.
        if (index < 0 || index >= AREA_COUNTS)
        {
            return;
        }

        Vector3 center = AREA_CENTER[index];

        this.transform.position = center;
        // Pitch 90 points the camera straight down. The move is instant, unlike the timed flight
        // in transformToAreaCenter.
        this.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
    }

    List<PVELevel> mLevels = new List<PVELevel>();

    /// <summary>
    /// Returns the first collected level with a matching index, or null when none matches.
    /// </summary>
    PVELevel getPVELevel(int levelIndex)
    {
        foreach (var item in mLevels)
        {
            if (item.levelIndex == levelIndex)
            return item;
        }
        return null;
    }

    private void stopFocus()
    {
        // This also cancels any other coroutine running on this component.
        StopAllCoroutines();
        if (mFocusDisabled)
        {
            mFocusDisabled = false;
            EnableClick(true);
            EnableMovement(true);
        }
    }

    public void FocusOnLevel(int levelIndex, EventDelegate onReachDest = null)
    {
        stopFocus();
        StartCoroutine(focusOnLevel(levelIndex, onReachDest));
    }

    /// <summary>
    /// If no level has this index, nothing is locked and onReachDest never runs.
    /// </summary>
    IEnumerator focusOnLevel(int levelIndex, EventDelegate onReachDest)
    {
        PVELevel level = getPVELevel(levelIndex);

        if (level != null)
        {
            EnableClick(false);
            EnableMovement(false);
            mFocusDisabled = true;
            mStartDragging = false;

            //transform to area center
            var time = transformToAreaCenter(level.AreaIndex);

            yield return new WaitForSeconds(time);

            //transform to level center
            time = focusAtPos(level.transform.position);
            
            yield return new WaitForSeconds(time);

            EnableClick(true);
            EnableMovement(true);
            mFocusDisabled = false;

            if (onReachDest != null)
            {
                onReachDest.Execute();
            }
        }

    }

    public void FocusOnLevel(int curLevelIndex, int destLevelIndex, float hoverTimeOnDestArea = 0, EventDelegate onReachDestArea = null, EventDelegate onReachDestLevel = null)
    {
        stopFocus();
        StartCoroutine(focusOnLevel(curLevelIndex, destLevelIndex ,hoverTimeOnDestArea, onReachDestArea, onReachDestLevel));
    }

    IEnumerator focusOnLevel(int curLevelIndex, int destLevelIndex, float hoverTime, EventDelegate onReachDestArea, EventDelegate onReachDestLevel)
    {
        // The area index is the last decimal digit of the group Id minus one: an Id of 23 gives
        // area 2, and an Id ending in 0 gives -1.
        int curAreaIndex = GameConfig.Prop.propStageReward.GetGroupByStageId(curLevelIndex).Id % 10 - 1;
        int destAreaIndex = GameConfig.Prop.propStageReward.GetGroupByStageId(destLevelIndex).Id % 10 - 1;

        //区域切换
        if (destAreaIndex >= 0)
        {
            EnableClick(false);
            EnableMovement(false);
            mFocusDisabled = true;
            mStartDragging = false;

            float time = transformToAreaCenter(curAreaIndex);

            yield return new WaitForSeconds(time);

            time = transformToAreaCenter(destAreaIndex);

            yield return new WaitForSeconds(time);

            if (onReachDestArea != null)
            {
                onReachDestArea.Execute();
            }

            // The camera holds over the destination area for hoverTime seconds after
            // onReachDestArea runs and before it flies to the level.
            yield return new WaitForSeconds(hoverTime);

            time = focusAtPos(getPVELevel(destLevelIndex).transform.position);

            yield return new WaitForSeconds(time);

            EnableClick(true);
            EnableMovement(true);
            mFocusDisabled = false;

            if (onReachDestLevel != null)
            {
                onReachDestLevel.Execute();
            }
        }

    }

    /// <summary>
    /// Focus at position, lookat angle and height is fixed.
    /// </summary>
    /// <param name="pos"></param>
    float focusAtPos(Vector3 pos)
    {
        float time = 0;

        const float ANGLE = 70f;
        const float CAMERA_HEIGHT = 650f;

        // Places the camera so a 70° downward pitch centers pos. For pos.y = 0, h = 650 and h /
        // tan(70°) is about 236.6, so the camera sits about 236.6 units toward -z from the level.
        float h = CAMERA_HEIGHT - pos.y;
        float z = pos.z - h / Mathf.Tan(ANGLE * Mathf.Deg2Rad);

        Vector3 destPos = new Vector3(pos.x, CAMERA_HEIGHT, z);

        //limit the dest pos in camera clamping range
        setMovementRangeByCameraHeight(CAMERA_HEIGHT);
        destPos = clampedPos(destPos);

        Quaternion destRot = Quaternion.Euler(ANGLE, 0f, 0f);

        // Duration grows with distance at a constant focusSpeed: 500 units at 100 units per second
        // takes 5 seconds. The caller waits this long before its next step.
        time = Vector3.Distance(transform.position, destPos) / focusSpeed;
        NGUITools.AddMissingComponent<TransformTo>(gameObject).TransformToTarget(destPos, destRot, Vector3.one, time, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);

        return time;
    }


    Vector3[] AREA_CENTER = new Vector3[AREA_COUNTS]
    {
        new Vector3(497f, 1215f, -270f),
        new Vector3(-340f, 1217f, 473f),
        new Vector3(332f, 1083f, 544f),
        new Vector3(-135f, 1282f, -617f),
        new Vector3(-515f, 1383f, -139f),
    };

    /// <summary>
    /// Returns zero with no motion when the index is out of range, so a coroutine waiting on it
    /// goes straight on.
    /// </summary>
    float transformToAreaCenter(int areaIndex)
    {
        float time = 0;
        if (areaIndex < 0 || areaIndex >= AREA_COUNTS)
        {
            return time;
        }

        Vector3 pos = AREA_CENTER[areaIndex];
        Quaternion rot = Quaternion.Euler(90f, 0f, 0f);

        time = Vector3.Distance(transform.position, pos) / focusSpeed;
        NGUITools.AddMissingComponent<TransformTo>(gameObject).TransformToTarget(pos, rot, Vector3.one, time, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);

        return time;
    }

    public void SetMovementRange(Vector3 minPos, Vector3 maxPos)
    {
        mMinPos = minPos;
        mMaxPos = maxPos;
    }

    public void SetMovementRangeX(float minX, float maxX)
    {
        mMinPos.x = minX;
        mMaxPos.x = maxX;
    }

    public void SetMovementRangeY(float minY, float maxY)
    {
        mMinPos.y = minY;
        mMaxPos.y = maxY;
    }

    public void SetMovementRangeZ(float minZ, float maxZ)
    {
        mMinPos.z = minZ;
        mMaxPos.z = maxZ;
    }

    void setMovementRangeByCameraHeight(float height)
    {
        // Maps heights from 635 to 1200 onto t from 0 to 1, clamped. At t = 0, X is in [-780, 750]
        // and Z in [-800, 350]; at t = 1, X is in [-550, 520] and Z in [-720, -540]. At a height
        // of 917.5, t = 0.5 gives X in [-665, 635] and Z in [-760, -95].
        float t = (height - 635f) / 565f;
        t = Mathf.Clamp01(t);

        float minX = Mathf.Lerp(-780, -550f, t);
        float maxX = Mathf.Lerp(750, 520f, t);

        float minZ = Mathf.Lerp(-800, -720f, t);
        float maxZ = Mathf.Lerp(350, -540f, t);

        this.SetMovementRangeX(minX, maxX);
        this.SetMovementRangeZ(minZ, maxZ);
    }
}
