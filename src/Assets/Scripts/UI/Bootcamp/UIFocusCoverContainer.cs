using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The tutorial cover: darkens the screen but for a hole over the widget the player must use.
// Play(true) closes in on the target, then onFinishPlayForward; Play(false) calls onStartPlayReverse,
// opens out, then onFinishPlayReverse. A skip button runs onClickButtonSkip.
public class UIFocusCoverContainer : MonoBehaviour
{
    public delegate void OnPlayFunc();

    public OnPlayFunc onFinishPlayForward;
    public OnPlayFunc onStartPlayReverse;
    public OnPlayFunc onFinishPlayReverse;

    public List<EventDelegate> onClickButtonSkip = new List<EventDelegate>();

    // seconds the cover takes to close in on the target or to open out
    public float duration = 0.3f;

    private UIWidget focus;         // the hole
    private UIWidget srcTarget;     // a stand-in target over something that is not a widget (a 3D hero)
    private GameObject btnSkip;
    private UIWidget mTarget;

    public static UIFocusCoverContainer Instance
    {
        get
        {
            UIFocusCoverContainer instance = FindObjectOfType<UIFocusCoverContainer>();
            if (instance == null)
            {
                UIRoot root = NGUIHelper.GetTopRoot();
                GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Bootcamp/Focus_Cover_Container");
                GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
                obj.transform.localScale = Vector3.one;
                instance = NGUITools.AddMissingComponent<UIFocusCoverContainer>(obj);
            }
            return instance;
        }
    }

    public UIWidget SrcTarget
    {
        get { return srcTarget; }
    }

    void Awake()
    {
        focus = transform.Find("Focus").GetComponent<UIWidget>();
        srcTarget = transform.Find("SrcTarget").GetComponent<UIWidget>();
        srcTarget.gameObject.SetActive(false);
        btnSkip = transform.Find("BtnSkip").gameObject;
        UIEventListener.Get(btnSkip).onClick = OnClickSkip;
    }

    public void FocusOn(UIWidget target)
    {
        mTarget = target;
    }

    // the hole takes the place and size of the target
    public void SetToSource()
    {
        if (mTarget == null)
        {
            return;
        }
        focus.transform.position = mTarget.transform.position;
        focus.width = mTarget.width;
        focus.height = mTarget.height;
    }

    public void ShowSrcTarget(Vector3 localPos, int width, int height, bool visible)
    {
        srcTarget.gameObject.SetActive(true);
        srcTarget.transform.localPosition = localPos;
        srcTarget.width = width;
        srcTarget.height = height;
        srcTarget.alpha = visible ? 1f : 0f;
    }

    public void HideSrcTarget()
    {
        srcTarget.gameObject.SetActive(false);
    }

    public void SetSkipVisible(bool visible)
    {
        btnSkip.SetActive(visible);
    }

    public void Play(bool forward)
    {
        StopAllCoroutines();
        if (forward)
        {
            gameObject.SetActive(true);
            StartCoroutine(PlayForward());
        }
        else
        {
            if (onStartPlayReverse != null)
            {
                onStartPlayReverse();
            }
            StartCoroutine(PlayReverse());
        }
    }

    IEnumerator PlayForward()
    {
        yield return new WaitForSeconds(duration);
        if (onFinishPlayForward != null)
        {
            onFinishPlayForward();
        }
    }

    IEnumerator PlayReverse()
    {
        yield return new WaitForSeconds(duration);
        if (onFinishPlayReverse != null)
        {
            onFinishPlayReverse();
        }
    }

    public void Hide()
    {
        NGUITools.Destroy(gameObject);
    }

    void OnClickSkip(GameObject go)
    {
        EventDelegate.Execute(onClickButtonSkip);
    }
}
