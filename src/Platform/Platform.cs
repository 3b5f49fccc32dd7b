using UnityEngine;

// Stand-in for the sign-in SDK's callback object (the native SDK sends its answers to it).
// A sign-in made while the Loader is up goes straight to the log-in screen; one made elsewhere
// is kept in fastSwitchedAccount for the Loader to pick up.
public class Platform : MonoBehaviour
{
    public class PlatformAccountInfo
    {
        public string LoginUin;
        public string SessionId;
        public string NickName;
        public string SdkVersion;
    }

    public PlatformAccountInfo fastSwitchedAccount { get; set; }

    private static Platform instance;

    public static Platform Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Platform");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Platform>();
            }
            return instance;
        }
    }

    public void OnLoginSuccess(PlatformAccountInfo account)
    {
        LoaderMain loader = FindObjectOfType<LoaderMain>();
        if (loader == null)
        {
            fastSwitchedAccount = account;
            return;
        }
        Login.Instance.account = account.LoginUin;
        Login.Instance.sessionId = account.SessionId;
        Login.Instance.nickname = account.NickName;
        Login.Instance.sdkVersion = account.SdkVersion;
        loader.ShowLoginAccount();
    }
}
