/*
 * Puts a full-screen black mask behind a popup and turns clicks on it into the popup's click
 * handlers. Awake finds the tagged UITexture, first among the children and otherwise anywhere in
 * the scene, moving it under this transform. It then hides the mask and gives it a collider. Start
 * darkens and sizes the mask through TriggerBlur and then calls onBluredBgFetched. The static
 * helper removes a popup in two stages: its PopupScale child at once, and the whole object after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// UI模糊背景
/// </summary>
public class UIBluredBackground : MonoBehaviour
{
	private const string whiteTexPath = "Texture/Interface/white";

    /// <summary>
    /// Mask widget. If it is left unset in the inspector, Awake fills it from the "BluredBg" tag,
    /// so such an object must exist.
    /// </summary>
    public UITexture bluredBg;

    public delegate void OnBluredBgFetched();
    public OnBluredBgFetched onBluredBgFetched;

    public bool waitForEndOfFrame = false;

    public bool enabledClick = true;

    /// <summary>
    /// Handlers that run when the mask is clicked while enabledClick is true.
    /// </summary>
    public List<EventDelegate> click = new List<EventDelegate>();
    private void FindBluredBackground()
    {
        foreach (UITexture tex in GetComponentsInChildren<UITexture>())
        {
            if (tex.tag == "BluredBg")
            {
                bluredBg = tex;
                return;
            }
        }

        // UIBluredBackground不一定是BluredBG的父节点，但目前所有应用中两者总是处在同一个父节点上面
        GameObject go;
        // The loop returns on its first pass, so only the first tagged object is used. It is moved
        // under this transform with unit scale, and NGUI is told that its parent changed.
        GameObject[] allGos = GameObject.FindGameObjectsWithTag("BluredBg");
        for (int i = 0; i < allGos.Length; i++)
        {
            go = allGos[i];
            bluredBg = go.GetComponent<UITexture>();
            if (bluredBg.transform.parent != this.transform)
            {
                bluredBg.transform.parent = this.transform;
                bluredBg.transform.localScale = Vector3.one;
                NGUITools.MarkParentAsChanged(bluredBg.gameObject);
            }

            return;
        }
    }

    private void OnClickBluredBackground(GameObject go)
    {
        // 禁用点击
        if (this.enabledClick == false)
            return;

        EventDelegate.Execute(this.click);
    }

	void Awake()
    {
        if (bluredBg == null)
        {
            // 查找子层级的BluredBg，并设定到同层级的下面
            FindBluredBackground();
        }

        // The mask starts fully transparent until activeBlackCover sets its alpha. The collider
        // lets the mask catch clicks.
        bluredBg.alpha = 0 ;
        NGUITools.AddMissingComponent<BoxCollider2D>(bluredBg.gameObject) ;
        bluredBg.collider2D.enabled = true ;

        UIEventListener.Get(bluredBg.gameObject).onClick = OnClickBluredBackground;
    }

    void Start()
    {
        TriggerBlur();
    }

    public void TriggerBlur()
    {
        activeBlackCover();
    }

    public float darkness = -1f;
    // 目前点这么多个按钮都是要模糊的，考虑先换成黑色遮罩的方式
    private void activeBlackCover()
    {
        UIBluredBackground ubb = this.GetComponent<UIBluredBackground>();
        UIRoot root = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>();
        UITexture blackTex = ubb.bluredBg;

        if (ubb.enabled)
        {
            // The white texture tinted black below gives a solid black cover. When this component
            // is disabled, the mask texture is hidden instead.
            blackTex.mainTexture = Resources.Load(whiteTexPath) as Texture;
        }
		else
		{
			blackTex.enabled = false;
		}
		blackTex.color = Color.black;
        // A negative darkness, such as the default -1, means the fixed alpha of 0.8.
        if (darkness >= 0)
        {
            blackTex.alpha = darkness;
        }
        else
        {
            blackTex.alpha = 0.8f;
        }
        // 假设窗口大小60%则补充20%，但是窗口越小相对快
        int boardWidth = Mathf.CeilToInt( Screen.width * root.pixelSizeAdjustment * 1.2f );
        int boardHeight = Mathf.CeilToInt( Screen.height * root.pixelSizeAdjustment * 1.2f);
        blackTex.SetDimensions(boardWidth, boardHeight);


        if (this.onBluredBgFetched != null)
        {
            this.onBluredBgFetched();
        }
    }

    /// <summary>
    /// 延迟销毁模态对象，增加动画效果
    /// </summary>
    public static void DestoryBluredBgDelayed(GameObject go, float delayTime = 0.1f)
    {
        // A UIBluredBackground must exist under go. The coroutine runs on it, so the wait finishes
        // before go itself is destroyed.
        UIBluredBackground ubb = go.GetComponentInChildren<UIBluredBackground>();
        ubb.StartCoroutine(ubb.destoryBluredBgDelayed(go, delayTime));
    }

    private IEnumerator destoryBluredBgDelayed(GameObject go, float delayTime)
    {
        // The PopupScale child is removed at once, while the mask and the rest of go stay for
        // delayTime seconds.
        UnityEngine.Object.Destroy(go.GetComponentInChildren<PopupScale>().gameObject);
        yield return new WaitForSeconds(delayTime);
        UnityEngine.Object.Destroy(go);
    }

}
