/*
 * Shows a single reused battle tip popup next to a widget. The private Instance keeps one object
 * and creates it when missing; a destroyed Unity object also compares equal to null. On each
 * access it deactivates the object and cancels its pending Invoke calls. Create(widget, text)
 * takes that instance, sets its parent and text, then reactivates it through PopupScale. The
 * AdjustPos override places the box to the left of the widget and above or below it.
 */
using UnityEngine;

/// <summary>
/// 提示.
/// </summary>
public class BattleTips : Tips
{
    /// <summary>
    /// 单例.
    /// </summary>
    private static BattleTips instance = null;
    private static BattleTips Instance
    {
        get
        {
            if (null == instance)
            {
                instance = Create();
            }

            // Because of this deactivation, the popup is shown again only by the SetActive call in
            // Create(widget, text).
            instance.gameObject.SetActive(false);
            instance.CancelInvoke();
            return instance.GetComponent<BattleTips>();
        }
    }

    public static void Clear()
    {
        // Finds an active tip, if there is one, and hides it; inactive instances are not found.
        BattleTips tips = GameObject.FindObjectOfType<BattleTips>();
        if (tips != null)
        {
            tips.Hide();
        }
    }

    public static BattleTips Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Battle_Tips");
        GameObject go = NGUITools.AddChild(root.gameObject, prefab);
        // Forces unit scale on the new child.
        go.transform.localScale = Vector3.one;

        return go.GetComponent<BattleTips>();
    }

    public static BattleTips Create(UIWidget widget, string text)
    {
        BattleTips tips = Instance;
        tips.mParent = widget;
        tips.UpdateText(text);
        // Runs after mParent and the text are set, so the tip reappears with its new content.
        PopupScale.SetActive(tips.gameObject, true);//消除UI挤占问题

        return tips;
    }

    protected override void Awake()
    {
        // Does not call base.Awake; it looks up only the background and the message label.
        spriteBg = transform.FindChild("MainContainer").GetComponent<UISprite>();
        labelText = transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
    }

    protected override void AdjustPos()
    {
        UIRoot root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
        Vector2 screenCenter = NGUIHelper.GetScreenSpaceCenter(mParent);

        screenCenter.x *= root.pixelSizeAdjustment;
        screenCenter.y *= root.pixelSizeAdjustment;

        //get scene width and height!
        float height_screen = Screen.height * root.pixelSizeAdjustment; //当前设备下画布的高度
        float height_limit = height_screen * 0.8f;  //临界线

        int spriteWidth = spriteBg.width;
        int spriteHeight = spriteBg.height;

        // Starts from the widget's transform position, then switches to local units through
        // localPosition.
        spriteBg.transform.position = mParent.transform.position;
        Vector3 pos = spriteBg.transform.localPosition;

        bool bAdjustX = false;  //控件偏移标志

        // The box first shifts left by half its width, then by half the widget width if it is
        // still right of that margin. Example: local x 400, box 200, widget 100 gives 400 - 100 =
        // 300; since 300 - 50 > 0, x becomes 250 and bAdjustX is set.
        pos.x -= spriteWidth * 0.5f;
        if (pos.x - mParent.width * 0.5f > 0)
        {
            pos.x -= mParent.width * 0.5f;
            bAdjustX = true;        
        }

        // Room above is tested against 80% of the scaled screen height. Above, the box rises by
        // its own height, plus half the widget height unless x was already shifted.
        if (screenCenter.y + spriteHeight < height_limit) //越过临界线
        {
            pos.y += spriteHeight;
            if (!bAdjustX)
            {
                pos.y += mParent.height * 0.5f;
            }
        }
        else
        {
            // Below, the half-height drop likewise applies only when x was not shifted.
            if (!bAdjustX)
            {
                pos.y -= mParent.height * 0.5f;
            }
        }
        spriteBg.transform.localPosition = pos;
    }

}
