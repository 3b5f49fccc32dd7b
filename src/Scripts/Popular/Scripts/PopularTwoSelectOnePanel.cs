/*
 * A two-button popup held as a single instance, built from a prefab under the top UI root the
 * first time it is requested. The public Create sets both button labels and callbacks on that
 * instance, reusing it if one is already open. A click runs the matching callback and then, if
 * requested, scales the panel down, destroys it and clears the instance, so the next Create loads
 * a fresh one.
 */
using UnityEngine;

public class PopularTwoSelectOnePanel : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    UIButton btnOne;
    UIButton btnTwo;


    public delegate void OneCallBack();
    public delegate void TwoCallBack();
    protected OneCallBack oneCallBack;
    protected TwoCallBack twoCallBack;

    bool clickHide;

    #region singleton
    static PopularTwoSelectOnePanel instance = null;

    public static PopularTwoSelectOnePanel GetInstance
    {
        get
        {
            // An instance that exists but is inactive in the hierarchy is reported as absent.
            if (instance != null && !instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }

    static PopularTwoSelectOnePanel Create()
    {
        // When a panel is already open it is reused, and a second Create overwrites its labels and
        // callbacks.
        if (instance == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject go = Resources.Load<GameObject>("Prefabs/UI/Popular/Popular_Two_Select_One_Panel");
            GameObject child = NGUITools.AddChild(root.gameObject, go);
            instance = NGUITools.AddMissingComponent<PopularTwoSelectOnePanel>(child);
        }
        return instance;
    }

    #endregion

    public void Hide()
    {
        Transform center = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(center.gameObject, gameObject);
        NGUITools.PlaySound(closeSound);
        // Clearing the instance lets the next Create load a new prefab copy while this one is
        // still scaling down.
        instance = null;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Awake()
    {
        // Awake runs when the prefab is instantiated, before UpdateView supplies the real
        // callbacks.
        oneCallBack = null;
        twoCallBack = null;

        btnOne = transform.Find("MainContainer/BtnOne").GetComponent<UIButton>();
        btnTwo = transform.Find("MainContainer/BtnTwo").GetComponent<UIButton>();

        UIEventListener.Get(btnOne.gameObject).onClick = OnBtnOneClick;
        UIEventListener.Get(btnTwo.gameObject).onClick = OnBtnTwoClick;
    }

    void UpdateView(string strOne, string strTwo, OneCallBack ocb, TwoCallBack tcb, bool isClickHide)
    {
        btnOne.GetComponentInChildren<UILabel>().text = strOne;
        btnTwo.GetComponentInChildren<UILabel>().text = strTwo;
        oneCallBack = ocb;
        twoCallBack = tcb;

        clickHide = isClickHide;
    }

    void OnBtnOneClick(GameObject go)
    {
        // A null callback is allowed; the button then only closes the panel when clickHide is set.
        if(oneCallBack != null)
        {
            oneCallBack();
        }
        if(clickHide)
        {
            Hide();
        }
    }

    void OnBtnTwoClick(GameObject go)
    {
        if (twoCallBack != null)
        {
            twoCallBack();
        }
        if (clickHide)
        {
            Hide();
        }
    }
    

    /// <summary>
    /// isClickHide false keeps the panel open after a click; the caller must then call Hide itself.
    /// </summary>
    public static void Create(string strOne, string strTwo, OneCallBack ocb, TwoCallBack tcb, bool isClickHide = true)
    {
        PopularTwoSelectOnePanel go = Create();
        go.UpdateView(strOne, strTwo, ocb, tcb, isClickHide);
    }

    
}
