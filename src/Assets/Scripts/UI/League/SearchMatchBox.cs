/*
 * Shows an input dialog for a match code. Create(func) gets or builds the box under the top UI
 * root and stores func as onCommit; Awake clears onCommit on creation, so it is assigned
 * afterwards. OnClickBegin ignores empty or whitespace-only text, otherwise passes the label text
 * to the callback and closes the box.
 */
using System;
using UnityEngine;

public class SearchMatchBox : MonoBehaviour {
    public UILabel inputCode;
    public GameObject btnBegin;
    public CallBack onCommit;
    private string matchCode;

    public delegate void CallBack(string code);

    #region 静态
    public static SearchMatchBox Instance {
        get {
            SearchMatchBox instance = FindObjectOfType<SearchMatchBox>();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
    }

    private static SearchMatchBox Create() {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject resource = Resources.Load<GameObject>("Prefabs/UI/League/Search_Match_Box");
        GameObject go = NGUITools.AddChild(root.gameObject, resource);
        return NGUITools.AddMissingComponent<SearchMatchBox>(go);
    }

    public static void Create(CallBack func) {
        SearchMatchBox box = Instance;
        box.onCommit = func;
    }
    #endregion

    public void Hide() {
        Transform t = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(t.gameObject, gameObject);
    }

    #region 事件
    void Awake() {
        UIEventListener.Get(btnBegin).onClick = OnClickBegin;
        matchCode = string.Empty;
        onCommit = null;
    }
    #endregion

    #region 回调
    //准备开始
    public void OnClickBegin(GameObject go) {
        // The untrimmed text is passed on, so " ab " is sent with its spaces; only the emptiness
        // check uses Trim.
        matchCode = inputCode.text;
        if (string.IsNullOrEmpty(matchCode) || string.IsNullOrEmpty(matchCode.Trim())) {
            return;
        }
        if (onCommit != null) {
            onCommit.Invoke(matchCode);
        }
        // The box closes even when no callback is set.
        Hide();
    }
    #endregion
}
