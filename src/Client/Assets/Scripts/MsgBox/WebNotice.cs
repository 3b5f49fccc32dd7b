using UnityEngine;
using System.Collections;

// The announcement panel: shows the notice text the version server names (NoticeUrl) and runs
// the caller's delegate when the player closes it (straight away when there is no notice).
public class WebNotice : MonoBehaviour
{
    public delegate void NoticeFunc();

    private UILabel labelMessage;
    private NoticeFunc onClose;

    public static void ShowNotice(NoticeFunc func)
    {
        Updater.VersionInfo info = Updater.newVersion != null ? Updater.newVersion : Updater.version;
        string url = info.NoticeUrl;
        if (string.IsNullOrEmpty(url))
        {
            if (func != null)
            {
                func();
            }
            return;
        }

        WebNotice notice = FindObjectOfType<WebNotice>();
        if (notice == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Web_Notice");
            GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
            obj.transform.localScale = Vector3.one;
            notice = NGUITools.AddMissingComponent<WebNotice>(obj);
        }
        notice.onClose = func;
        notice.StartCoroutine(notice.LoadNotice(url));
    }

    void Awake()
    {
        labelMessage = transform.FindChild("MainContainer/Message").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("MainContainer/BtnCommit").gameObject).onClick = OnClickClose;
    }

    IEnumerator LoadNotice(string url)
    {
        WWW www = new WWW(GApplication.NoCacheUrl(url));
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            labelMessage.text = www.text;
        }
        else
        {
            GLog.Warning("WebNotice: " + www.error);
        }
    }

    void OnClickClose(GameObject go)
    {
        NGUITools.Destroy(gameObject);
        if (onClose != null)
        {
            onClose();
        }
    }
}
