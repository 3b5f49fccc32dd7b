/*
 * Moves this object around the border of a rectangle at a fixed speed, clockwise or
 * counter-clockwise. Start takes the rectangle from a widget when one is set, otherwise from the
 * rect field. It then places the object at the left-bottom corner with no rotation, on the left
 * edge. Each Update converts the current position to screen space and measures what remains to the
 * current edge's end. It then either moves straight along the edge or jumps past the corner, onto
 * the next edge, by the leftover distance.
 */
using UnityEngine;

public class UIRectangularMove : MonoBehaviour {
    public GameObject rectWidget;
    public Vector4 rect;

    /// <summary>
    /// Read by the edge checks as screen coordinates: x left, y bottom, z right, w top.
    /// </summary>
    Vector4 mRect;

    private enum Edge {
        LEFT_EDGE,
        TOP_EDGE,
        RIGHT_EDGE,
        BOTTOM_EDGE
    }

    /// <summary>
    /// Clockwise travel runs left, top, right, bottom; counter-clockwise runs left, bottom, right,
    /// top.
    /// </summary>
    private Edge mCurEdge;

    /// <summary>
    /// Distance per second in screen-position units, scaled by deltaTime each frame.
    /// </summary>
    public float speed = 0.02f;
    public bool clockwise = true;

    void Start() {
        if(rectWidget != null) {
            mRect = NGUIHelper.GetWidgetRect(rectWidget);
        } else {
            mRect = rect;
        }

        NGUIHelper.SetTransformPos(this.gameObject, new Vector2(mRect.x, mRect.y));
        // The rotation is reset because the straight moves use transform.up and transform.right as
        // directions.
        this.transform.rotation = Quaternion.identity;

        mCurEdge = Edge.LEFT_EDGE;
    }

    void Update() {
        // The position is read back in screen space each frame, so the remaining distance is
        // measured against the screen-space rectangle.
        Vector2 tmp = NGUIHelper.NGUIPosToScreenPos(transform.position);
        float translation = this.speed * Time.deltaTime;

        switch(mCurEdge) {
        case Edge.LEFT_EDGE:
            if(this.clockwise) {
                // Distance left to the top corner. If this frame's step overshoots it, the object
                // is put on the top edge by the excess: with the top at 300, y at 298 and a step
                // of 5, the excess is 3, so x becomes left + 3.
                float triDelta = mRect.w - tmp.y;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.x + translation - triDelta, mRect.w));
                    mCurEdge = Edge.TOP_EDGE;
                } else {
                    this.transform.Translate(translation * this.transform.up);
                }
            } else {
                // Counter-clockwise, the left edge runs down to the bottom corner, and any
                // overshoot carries rightward along the bottom.
                float triDelta = tmp.y - mRect.y;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.x + translation - triDelta, mRect.y));
                    mCurEdge = Edge.BOTTOM_EDGE;
                } else {            
                    this.transform.Translate(-translation * this.transform.up);
                }
            }
            break;
        case Edge.TOP_EDGE:
            if(this.clockwise) {
                float triDelta = mRect.z - tmp.x;
                if(translation > triDelta) {
                    // Overshoot past the top-right corner is carried down from the top along the
                    // right edge.
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.z, mRect.w - (translation - triDelta)));
                    mCurEdge = Edge.RIGHT_EDGE;
                } else {
                    this.transform.Translate(translation * this.transform.right, Space.World);
                }
            } else {
                float triDelta = tmp.x - mRect.x;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.x, mRect.w - (translation - triDelta)));
                    mCurEdge = Edge.LEFT_EDGE;
                } else {
                    this.transform.Translate(-translation * this.transform.right);
                }
            }
            break;
        case Edge.RIGHT_EDGE:
            if(this.clockwise) {
                // Clockwise, the right edge runs down to the bottom, and any overshoot carries
                // leftward from the right side.
                float triDelta = tmp.y - mRect.y;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.z - (translation - triDelta), mRect.y));
                    mCurEdge = Edge.BOTTOM_EDGE;
                } else {
                    this.transform.Translate(-translation * this.transform.up);
                }
            } else {
                float triDelta = mRect.w - tmp.y;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.z - (translation - triDelta), mRect.w));
                    mCurEdge = Edge.TOP_EDGE;
                } else {
                    this.transform.Translate(translation * this.transform.up);
                }
            }
            break;
        case Edge.BOTTOM_EDGE:
            if(this.clockwise) {
                // Clockwise, the bottom edge runs left to the starting corner, and any overshoot
                // carries upward on the left edge, closing the loop.
                float triDelta = tmp.x - mRect.x;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.x, mRect.y + translation - triDelta));
                    mCurEdge = Edge.LEFT_EDGE;
                } else {
                    this.transform.Translate(-translation * this.transform.right);
                }
            } else {
                float triDelta = mRect.z - tmp.x;
                if(translation > triDelta) {
                    this.transform.position = NGUIHelper.ScreenPosToNGUIPos(new Vector2(mRect.z, mRect.y + translation - triDelta));
                    mCurEdge = Edge.RIGHT_EDGE;
                } else {
                    this.transform.Translate(translation * this.transform.right);
                }
            }
            break;
        default:
            break;
        }
    }
}
