/*
 * Speech-bubble hint that points at a UI widget or at a world-space object. The Create overloads
 * build the prefab under the top UI root, set mParent as the anchor, choose a pivot and set the
 * text. SetPivot must run before AdjustPos, because it picks the background sprite, the arrow list
 * and mPivot that AdjustPos reads. For a world object, the hidden Target widget is moved to the
 * object's screen position and used as the anchor, and Hide scales the bubble down and destroys
 * it.
 */
using UnityEngine;

public class BubbleHint : ArrowHint
{
    private Transform main;
    private UISprite spriteBottom;
    private UISprite spriteTop;

    public Transform Main
    {
        get { return main; }
    }

    /// <summary>
    /// Hides every BubbleHint in the scene, and each one scales down and destroys itself.
    /// </summary>
    public static void Clear()
    {
        foreach (BubbleHint bird in FindObjectsOfType<BubbleHint>())
        {
            bird.Hide();
        }
    }

    static BubbleHint Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Bubble_Hint");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        return obj.GetComponent<BubbleHint>();
    }

    public static BubbleHint Create(UIWidget widget, string text, UIWidget.Pivot pivot)
    {
        BubbleHint hint = BubbleHint.Create();
        hint.mParent = widget;
        hint.SetPivot(pivot);
        hint.UpdateText(text);
        return hint;
    }

    public static BubbleHint Create(Transform trans, string text, UIWidget.Pivot pivot)
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        float width = Screen.width * root.pixelSizeAdjustment;
        float height = Screen.height * root.pixelSizeAdjustment;

        BubbleHint bird = Create();
        // Viewport coordinates run from 0 to 1, so subtracting 0.5 and scaling by the UI size
        // gives a position relative to the root centre; viewport x 0.75 on a 1280-wide UI gives x
        // 320.
        Vector3 pixel = Camera.main.WorldToViewportPoint(trans.position);
        UIWidget hideWidget = bird.mTarget;
        hideWidget.transform.localPosition = new Vector3((pixel.x - 0.5f) * width, (pixel.y - 0.5f) * height, 0);
        bird.mParent = hideWidget;
        bird.SetPivot(pivot);
        bird.UpdateText(text);
        return bird;
    }

    /// <summary>
    /// Extra vertical gap that AdjustPos adds for left pivots and for right pivots respectively.
    /// </summary>
    public float leftLength = 0.0f;
    public float rightLength = 0.0f;

    public override void AdjustPos()
    {
        // spriteArrowList also holds spriteBg itself, because GetComponentsInChildren includes the
        // object's own component, so the background alpha is restored after the loop.
        foreach (UISprite sprite in spriteArrowList)
        {
            sprite.alpha = 0;
        }

        spriteBg.alpha = 1;

        UIRoot root = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>();

        Vector2 parentCenter = NGUIHelper.GetScreenSpaceCenter(mParent);
        parentCenter.x *= root.pixelSizeAdjustment;
        parentCenter.y *= root.pixelSizeAdjustment;

        float widgetHeight = spriteBg.height;
        Vector3 widgetLocalPos = spriteBg.transform.localPosition;

        UISprite mArrow = GetSpriteArrowByName(mPivot);
        int arrowWidth = mArrow.width;
        Vector3 arrowLocalPos = mArrow.transform.localPosition;

        // Starts from the anchor's world centre, then applies a local offset chosen by the pivot.
        main.transform.position = NGUIHelper.GetWorldCenter(mParent);
        Vector3 mainLocalPos = main.transform.localPosition;
        // Top pivots place the bubble below the anchor by half of bubble plus anchor height, minus
        // the background's local y, plus the side's extra gap; bottom pivots mirror this upward.
        // TopLeft with bubble 80, anchor 40, background y 10 and leftLength 0 lowers y by 50. Left
        // pivots shift right by the arrow width; right pivots shift left by half the arrow width
        // plus its local x.
        switch (mPivot)
        {
            case UIWidget.Pivot.TopLeft:
                {
                    mainLocalPos.x += (arrowWidth);
                    mainLocalPos.y -= (widgetHeight + mParent.height) * 0.5f - widgetLocalPos.y + leftLength;
                    // When the anchor is the hidden Target from the world-object overload, the
                    // bubble moves a further full anchor height.
                    if (mParent == mTarget)
                    {
                        mainLocalPos.y -= mParent.height;
                    }
                }
                break;
            case UIWidget.Pivot.TopRight:
                {
                    mainLocalPos.x -= arrowWidth * 0.5f + arrowLocalPos.x;
                    mainLocalPos.y -= (widgetHeight + mParent.height) * 0.5f - widgetLocalPos.y + rightLength;
                    if (mParent == mTarget)
                    {
                        mainLocalPos.y -= mParent.height;
                    }
                }
                break;
            case UIWidget.Pivot.BottomLeft:
                {
                    mainLocalPos.x += (arrowWidth);
                    mainLocalPos.y += (widgetHeight + mParent.height) * 0.5f - widgetLocalPos.y + leftLength;
                    if (mParent == mTarget)
                    {
                        mainLocalPos.y += mParent.height;
                    }
                }
                break;
            case UIWidget.Pivot.BottomRight:
                {
                    mainLocalPos.x -= arrowWidth * 0.5f + arrowLocalPos.x;
                    mainLocalPos.y += (widgetHeight + mParent.height) * 0.5f - widgetLocalPos.y + rightLength;
                    if (mParent == mTarget)
                    {
                        mainLocalPos.y += mParent.height;
                    }
                }
                break;
        }
        main.transform.localPosition = mainLocalPos;
        // Only the arrow for the current pivot is made visible.
        mArrow.alpha = 1;
    }

    /// <summary>
    /// Sets labelText, mTarget and msgFmt here without calling the base Awake; messages are wrapped
    /// in a white colour code.
    /// </summary>
    protected override void Awake()
    {
        main = this.transform.FindChild("MainContainer");
        labelText = this.transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
        mTarget = this.transform.FindChild("Target").GetComponent<UIWidget>();

        spriteBottom = transform.Find("MainContainer/Bottom").GetComponent<UISprite>();
        spriteTop = transform.Find("MainContainer/Top").GetComponent<UISprite>();
        msgFmt = "[FFFFFF]{0}[-]";
    }

    public override void Hide()
    {
        PopupScale.ScaleDownAndDestory(main.gameObject, gameObject);
    }

    public void SetPivot(UIWidget.Pivot pivot)
    {
        // Shows only the top or bottom background that matches the pivot; any other pivot logs an
        // error and keeps the previous spriteBg, though mPivot is still set.
        switch (pivot)
        {
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.BottomRight:
                spriteTop.gameObject.SetActive(false);
                spriteBg = spriteBottom;
                break;
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.TopRight:
                spriteBottom.gameObject.SetActive(false);
                spriteBg = spriteTop;
                break;
            default:
                GLog.Error(string.Format("Bubble Tip only for pivot BottomLeft/BottomRight/TopLeft/TopRight"));
                break;
        }
        mPivot = pivot;
        // Rebuilt from the chosen background, so AdjustPos hides and shows that background's
        // arrows.
        spriteArrowList = new System.Collections.Generic.List<UISprite>(this.spriteBg.GetComponentsInChildren<UISprite>());
    }
}
