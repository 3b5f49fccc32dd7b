/*
 * Shows a bordered text popup next to a target NGUI widget, with one of six arrow sprites pointing
 * at it. The static Create loads the prefab under the top UI root, stores the target, sets the
 * text and registers the instance in a static dictionary keyed by its instance ID. OnDestroy
 * removes that entry again. Awake must collect the background, label and arrows before UpdateText
 * runs. UpdateText calls AdjustPos, which moves the background left or right and above or below
 * the target, then shows the single arrow that matches the chosen pivot.
 */
using UnityEngine;
using System.Collections.Generic;

using StrUtils = GalaxyUtility.StrUtility;

public class ArrowHint : MonoBehaviour
{
    protected UIWidget mTarget; //底部指示
    protected UIWidget mParent;//需要被指示的父控件
    protected UILabel labelText;//文本
    protected UISprite spriteBg;//边框

    /// <summary>
    /// NGUI colour markup: the formatted text is wrapped in colour 523706 and closed by [-].
    /// </summary>
    public string msgFmt = "[523706]{0}[-]";//文本格式
    /// <summary>
    /// Written only by AdjustPos; GetSpriteArrowByName reads it to pick the visible arrow.
    /// </summary>
    protected UIWidget.Pivot mPivot = UIWidget.Pivot.Center; //指示一支哪一边

    /// <summary>
    /// Filled in Awake with every child UISprite whose sprite is arrow_hint; the arrows are told
    /// apart by GameObject name, such as ArrowTopLeft.
    /// </summary>
    protected List<UISprite> spriteArrowList = new List<UISprite>();//存放 六种 指示图片容器
    /// <summary>
    /// Extra vertical gap, added only when the box sits straight above or below the target (pivot
    /// Bottom or Top).
    /// </summary>
    private float verticalOffset = 14.35f;//支出位置
    /// <summary>
    /// 已创建的指示.
    /// </summary>
    protected static Dictionary<int, ArrowHint> list = new Dictionary<int, ArrowHint>();
    /// <summary>
    /// 清空指示.
    /// </summary>
    public static void Clear()
    {
        // FindObjectsOfType returns only active objects, so a hint whose GameObject is inactive is
        // not hidden here.
        ArrowHint[] Hints = GameObject.FindObjectsOfType<ArrowHint>();
        foreach (ArrowHint hint in Hints)
        {
            hint.Hide();
        }
    }
    /// <summary>
    /// Gets the item by identifier.
    /// </summary>
    /// <returns>The item by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public static ArrowHint GetItemById(int id)
    {
        ArrowHint hint = null;
        // TryGetValue leaves hint null when the ID was never registered or was already removed in
        // OnDestroy.
        list.TryGetValue(id, out hint);
        return hint;
    }

    void OnDestroy()
    {
        // Keeps the registry in step with live objects, so GetItemById stops returning this hint
        // once it is destroyed.
        int id = GetInstanceID();
        list.Remove(id);
    }
    /// <summary>
    /// 创建 .
    /// </summary>
    /// <returns>The create.</returns>
    private static ArrowHint Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        // The prefab is loaded on every call, and its root is expected to carry an ArrowHint
        // component.
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Arrow_Hint");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);

        return go.GetComponent<ArrowHint>();
    }
    /// <summary>
    /// 开始创建显示.
    /// </summary>
    /// <param name="widget">Widget.</param>
    /// <param name="text">Text.</param>
    public static int Create(UIWidget widget, string text)
    {
        ArrowHint tips = Create();

        // mParent is set before UpdateText because UpdateText repositions only when a parent is
        // present.
        tips.mParent = widget;
        tips.UpdateText(text);
        // The Unity instance ID is unique among live objects, so it serves as the key handed back
        // for later GetItemById calls.
        int id = tips.GetInstanceID();
        list.Add(id, tips);
        return id;
    }

    public virtual void Hide()
    {
        // Passes the background and the root object to PopupScale.ScaleDownAndDestory; the
        // registry entry goes away through OnDestroy once the object is destroyed.
        PopupScale.ScaleDownAndDestory(spriteBg.gameObject, gameObject);
    }

    public void OnFinishHide()
    {
        // Destroys the whole hint, which triggers OnDestroy and the registry removal.
        NGUITools.Destroy(gameObject);
    }
    /// <summary>
    /// UI初始化.
    /// </summary>
    protected virtual void Awake()
    {
        // Child paths must match the prefab, or these lookups yield no component.
        spriteBg = transform.FindChild("MainContainer").GetComponent<UISprite>();
        labelText = transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
        mTarget = transform.FindChild("Target").GetComponent<UIWidget>();

        foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
        {
            //给容器赋值
            if (sprite.spriteName == "arrow_hint")
            {
                // All arrows start hidden; AdjustPos makes one of them visible.
                sprite.alpha = 0f;//初始化为透明
                spriteArrowList.Add(sprite);
            }
        }
    }
    /// <summary>
    /// 信息提示
    /// </summary>
    /// <param name="text"></param>
    public virtual void UpdateText(string text)
    {
        // Colouring runs first, so the '$' and '<' markers become markup nested inside the outer
        // msgFmt colour.
        labelText.text = string.Format(msgFmt, ColorSkillComment(text));
        // Runs before AdjustPos, which reads spriteBg.width and height to place the box.
        spriteBg.Update();
        if (mParent != null)
        {
            AdjustPos();
        }
    }

    /// <summary>
    /// 文本着色.
    /// </summary>
    /// <param name="comment"></param>
    /// <returns></returns>
    private string ColorSkillComment(string comment)
    {
        // 颜色'$'修饰的作为第一种颜色
        string outStr = StrUtils.ColorString(comment, '$', "[CC66FF]");
        // 颜色'<'修饰的作为第二种颜色
        return StrUtils.ColorString(outStr, '<', "[264de0]");
    }

    /// <summary>
    /// 显示指示位置  7阶段处理方式.
    /// </summary>
    public virtual void AdjustPos()
    {
        // Resetting every arrow first means only the arrow picked at the end stays visible when
        // the position is recomputed.
        foreach (UISprite sprite in spriteArrowList)
        {
            sprite.alpha = 0f;
        }
        UIRoot root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();

        Vector2 screenCenter = NGUIHelper.GetScreenSpaceCenter(mParent);
        // Screen-space values are multiplied by pixelSizeAdjustment so they compare with the
        // scaled screen size computed below.
        screenCenter.x *= root.pixelSizeAdjustment;
        screenCenter.y *= root.pixelSizeAdjustment;

        float width_screen = Screen.width * root.pixelSizeAdjustment;
        float height_screen = Screen.height * root.pixelSizeAdjustment;

        // Half the scaled screen width, used to tell whether the target lies in the left or the
        // right half.
        float x_lg = width_screen * 0.5f;

        int width_sp = spriteBg.width;
        float height_sp = spriteBg.height;

        // Centering the box on the target in world space, then reading localPosition, gives the
        // starting point in local units.
        spriteBg.transform.position = NGUIHelper.GetWorldCenter(mParent);
        Vector3 pos = spriteBg.transform.localPosition;

        UIWidget.Pivot pivot = UIWidget.Pivot.Top;

        // If the centered box would cross half the scaled screen width, it moves sideways by half
        // of box width plus target width. Example with scale 1 on a 1280-wide screen, box 300,
        // target 100: local x 520 gives 520 + 150 = 670 > 640. A target in the left half then gets
        // x 720 and pivot TopLeft; one in the right half gets x 320 and TopRight.
        if (Mathf.Abs(pos.x) + spriteBg.width * 0.5f > width_screen * 0.5f)
        {
            if (screenCenter.x < x_lg)
            {
                pos.x += (width_sp + mParent.width) * 0.5f;
                pivot = UIWidget.Pivot.TopLeft;
            }
            else
            {
                pos.x -= ((width_sp + mParent.width) * 0.5f);
                pivot = UIWidget.Pivot.TopRight;
            }
        }

        // With room above (center y + box height + offset below 95% of scaled screen height), the
        // box goes above the target and each Top pivot becomes its Bottom form. Example: 720-high
        // screen, limit 684, box 80, center y 500 gives 594.35, so the box goes above.
        if ((screenCenter.y + height_sp + verticalOffset) < height_screen * 0.95f)
        {
            pos.y += (height_sp + mParent.height * 0.5f);
            switch (pivot)
            {
                case UIWidget.Pivot.TopLeft:
                    pivot = UIWidget.Pivot.BottomLeft;
                    break;
                case UIWidget.Pivot.TopRight:
                    pivot = UIWidget.Pivot.BottomRight;
                    break;
                default:
                    pivot = UIWidget.Pivot.Bottom;
                    pos.y += verticalOffset;//控件细微误差调整
                    break;
            }
        }
        else
        {
            // Below the target, the box drops by half the target height; only the plain Top pivot
            // gets the extra offset as well.
            pos.y -= mParent.height * 0.5f;
            if (pivot == UIWidget.Pivot.Top)
            {
                pos.y -= verticalOffset;//控件细微误差调整
            }
        }

        // mPivot must be set before GetSpriteArrowByName, which reads this field to choose the
        // arrow.
        mPivot = pivot;
        spriteBg.transform.localPosition = pos;

        GetSpriteArrowByName(mPivot).alpha = 1f;
    }

    /// <summary>
    /// 根据名字得到图片对象.
    /// </summary>
    /// <param name="arrowName"></param>
    /// <returns></returns>
    private UISprite GetSpriteArrowByName(string arrowName)
    {
        // Matches the GameObject name, not the sprite name, because every arrow shares arrow_hint;
        // returns null when no arrow has that name.
        foreach (UISprite sprite in spriteArrowList)
        {
            if (sprite.name == arrowName)
            {
                return sprite;
            }
        }
        return null;
    }
    /// <summary>
    /// 箭头位置.
    /// </summary>
    /// <param name="pivot"></param>
    /// <returns></returns>
    protected UISprite GetSpriteArrowByName(UIWidget.Pivot pivot)
    {
        // Reads the mPivot field, which AdjustPos sets to the same value just before the call; any
        // pivot other than the six top and bottom ones yields null.
        switch (mPivot)
        {
            case UIWidget.Pivot.Top:
                return GetSpriteArrowByName("ArrowTop");
            case UIWidget.Pivot.TopLeft:
                return GetSpriteArrowByName("ArrowTopLeft");
            case UIWidget.Pivot.TopRight:
                return GetSpriteArrowByName("ArrowTopRight");
            case UIWidget.Pivot.Bottom:
                return GetSpriteArrowByName("ArrowBottom");
            case UIWidget.Pivot.BottomLeft:
                return GetSpriteArrowByName("ArrowBottomLeft");
            case UIWidget.Pivot.BottomRight:
                return GetSpriteArrowByName("ArrowBottomRight");
            default:
                return null;
        }

    }
}
