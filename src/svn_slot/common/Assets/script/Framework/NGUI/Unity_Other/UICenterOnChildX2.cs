/*
 * Snaps a parent UIScrollViewX to a grid child when a drag ends or the component is enabled. It
 * uses the same drag hooks, flick check and direction events as UICenterOnChildX, but has a single
 * alignment mode. Every snap ends in SlideToHead, whether it comes from a drag, from CenterOn or
 * from having fewer children than count. SlideToHead springs the panel so the chosen child sits at
 * a fixed cell-based offset from a panel edge point rather than at the centre. count only decides
 * when the first child is forced; no index clamping to a page is done.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attaching this script to a draggable scroll view will make it center on the specified child after the scroll view has been dragged.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Child X2")]
public class UICenterOnChildX2 : MonoBehaviour
{
    //指定固定每页子物件个数(为了更精确计算monmentum)
    public int count = 2;
    //非等比例分页的Page瞬动临界大小
    public float nextPageThreshold;
    //按下的时间点
    protected float mPressTime;
    public float springStrength = 20f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public List<EventDelegate> onStartForeward = new List<EventDelegate>();
    public List<EventDelegate> onStartBackward = new List<EventDelegate>();

    private UIScrollViewX mScrollView;
    private UIGrid mGrid;
    /// <summary>
    /// SlideToHead reads this before replacing it, so the backward event can compare the old and
    /// new indices.
    /// </summary>
    private GameObject mCenteredObject;

    [HideInInspector]
    //点击后已过临界秒数
    public float treshholdSeconds = 0.5f;
    public GameObject centeredObject
    {
        get
        {
            return mCenteredObject;
        }
        set
        {
            mCenteredObject = value;
        }
    }

    void FindScrollView()
    {
        mScrollView = NGUITools.FindInParents<UIScrollViewX>(transform);

        if (mScrollView != null)
        {
            mScrollView.onDragFinished = OnDragFinished;
            mScrollView.onDragStarted = OnDragStart;

            if (mScrollView.horizontalScrollBar != null)
            {
                mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
            }

            if (mScrollView.verticalScrollBar != null)
            {
                mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }
        else
        {
            GLog.Warning(GetType() + " requires " + typeof(UIScrollViewX) + " on a parent object in order to work", this);
            enabled = false;
        }
    }

    /// <summary>
    /// Every path reads mGrid's child list, so the UIGrid must be on this same GameObject.
    /// </summary>
    void Awake() { FindScrollView(); mGrid = GetComponent<UIGrid>(); }
    void OnEnable() { Recenter(); }
    //按下
    void OnDragStart()
    {
        mPressTime = RealTime.time;
    }
    //放开
    void OnDragFinished() { if (enabled) Recenter(); }

    /// <summary>
    /// 非等比例分页
    /// </summary>
    /// <returns></returns>
    int CheckTreshold(int index)
    {
        // Same flick rule as above. For example, with threshold 40 and centred child 5 still
        // nearest, a quick drag of x = -60 moves the snap to child 6.
        List<Transform> childList = mGrid.GetChildList();
        int childCount = childList.Count;
        if (nextPageThreshold > 0.0f &&
            UICamera.currentTouch != null &&
            (mPressTime + treshholdSeconds) > RealTime.time &&
            mCenteredObject != null)
        {
            if (!mCenteredObject.Equals(childList[index].gameObject))
                return index;
            Vector2 totalDelta = UICamera.currentTouch.totalDelta;
            float dragDistance = 0;

            switch (mScrollView.movement)
            {
                case UIScrollView.Movement.Horizontal:
                    dragDistance = totalDelta.x;
                    break;
                case UIScrollView.Movement.Vertical:
                    dragDistance = -totalDelta.y;
                    break;

                default:
                    dragDistance = totalDelta.magnitude;
                    break;

            }
            if (dragDistance > nextPageThreshold)
            {
                if (index > 0)
                {
                    index--;
                }
            }
            else if (dragDistance < -nextPageThreshold)
            {
                if (index < childCount - 1)
                {
                    index++;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Center the scroll view on the child closest to the panel's center.
    /// </summary>
    public void Recenter()
    {
        // The parity of count plays no part here. Too few children aligns child 0; otherwise the
        // nearest child is aligned.
        int childCount = mGrid.GetChildList().Count;
        if (mScrollView == null || mScrollView.panel == null || childCount == 0)
        {
            EventDelegate.Execute(onFinished);
        }
        else if (childCount < count)
            SlideToHead();
        else
        {
            RecenterByDecimal();
        }
    }

    /// <summary>
    /// Expects index within the child list; 0 is used when there are too few children.
    /// </summary>
    private void SlideToHead(int index = 0)
    {
        Transform target = null;
        List<Transform> childList = mGrid.GetChildList();
        int childCount = childList.Count;
        if (childCount > 0)
        {
            target = childList[index];
        }

        if (target != null && mScrollView != null && mScrollView.panel != null)
        {

            Vector3[] panelCorners = mScrollView.panel.worldCorners;
            // Corners 0 and 1 form one panel edge, so this is that edge's midpoint rather than the
            // centre.
            Vector3 panelCenter = (panelCorners[1] + panelCorners[0]) * 0.5f;
            Transform panelTrans = mScrollView.panel.cachedTransform;

            // Taken before mCenteredObject is replaced; it is -1 when nothing was centred or the
            // old object is not in the list.
            int lastIndex = mCenteredObject != null ? childList.IndexOf(mCenteredObject.transform) : -1;
            mCenteredObject = target.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates

            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 localOffset = cp - cc;

            // Offset shouldn't affect the non-scrollable axis
            if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!mScrollView.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;

            UIGrid grid = GetComponent<UIGrid>();
            float gridCellWidth = grid.cellWidth;
            float gridCellHeight = grid.cellHeight;
            Vector3 gridOffset = Vector3.zero;
            // gridOffset is added, not subtracted. With cellWidth 200 and the child 300 units from
            // the edge point, the target x is localPosition.x - 300 - 100, so the child rests 100
            // units on the negative side of that point. Vertically the shift is cellHeight / 2 -
            // 64, which gives +36 for cellHeight 200.
            if (mScrollView.canMoveHorizontally) // move horizontally to center object
            {
                gridOffset.x -= gridCellWidth / 2;
            }
            else if (mScrollView.canMoveVertically)// move vertically to center object
            {
                gridOffset.y += gridCellHeight / 2 - 64;
            }
            SpringPanelX.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset + gridOffset, springStrength).onFinish = onFinished;
            // onStartBackward runs when there was no valid previous index or the new index is not
            // higher, so re-snapping to the same child also fires it. A higher index fires nothing
            // here.
            if (lastIndex < 0 || lastIndex >= index)
                EventDelegate.Execute(onStartBackward);
        }
        else
        {
            mCenteredObject = null;
        }
    }

    void RecenterByDecimal()
    {
        Vector3[] panelCorners = mScrollView.panel.worldCorners;
        Vector3 panelCenter = (panelCorners[2] + panelCorners[0]) * 0.5f;

        // Offset this value by the momentum
        Vector3 momentum = mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
        mScrollView.currentMomentum = Vector3.zero;
        // The momentum shifts the probe point once to predict the resting place and is then
        // cleared, as in the odd mode of UICenterOnChildX.
        panelCenter -= momentum;

        float min = float.MaxValue;
        int index = 0;
        List<Transform> childList = mGrid.GetChildList();
        for (int i = 0, imax = childList.Count; i < imax; ++i)
        {
            Transform t = childList[i];
            float sqrDist = Vector3.SqrMagnitude(t.position - panelCenter);
            if (sqrDist < min)
            {
                min = sqrDist;
                index = i;
            }
        }
        // The nearest index passes through the flick rule before the direction events compare it
        // with the old child.
        index = CheckTreshold(index);
        if (mCenteredObject != null)
        {
            int lastIndex = childList.IndexOf(mCenteredObject.transform);
            if (lastIndex < index)
            {
                EventDelegate.Execute(onStartForeward);
            }
            else if (lastIndex > index)
            {
                EventDelegate.Execute(onStartBackward);
            }
        }
        // The chosen child is aligned to the edge point by SlideToHead rather than centred.
        SlideToHead(index);
    }

    /// <summary>
    /// Skips the momentum prediction, the flick check and RecenterByDecimal's direction events.
    /// With at least count children, the index is passed straight to SlideToHead.
    /// </summary>
    public void CenterOn(int index)
    {
        int childCount = mGrid.GetChildList().Count;
        if (childCount < count)
        {
            SlideToHead();
        }
        else
        {
            SlideToHead(index);
        }
    }
}
