// Stand-in for the sign-in SDK binding (the native platform SDK is not rebuilt).
// Signing in hands the game the account and session set by the host (the Player's --account);
// the SDK's answer comes back through the Platform object, as the native SDK's callbacks do.
public static class PlatformBinding
{
    // Settings of the stand-in: the account the "user" signs in with (setting it signs out).
    private static string account = string.Empty;

    public static string Account
    {
        get { return account; }
        set { account = value ?? string.Empty; loggedIn = false; }
    }

    public static string Session = string.Empty;
    public static string NickName = string.Empty;
    public static string SdkVersion = "standin";

    // Last text handed to the system clipboard.
    public static string Clipboard = string.Empty;

    private static bool loggedIn;

    public static bool IsAlreadyLogin()
    {
        return loggedIn;
    }

    // Shows the SDK's sign-in; the user signs in with the configured account (none: nothing happens).
    public static void DoLogin()
    {
        if (string.IsNullOrEmpty(Account))
        {
            return;
        }
        loggedIn = true;
        Platform.Instance.OnLoginSuccess(new Platform.PlatformAccountInfo
        {
            LoginUin = Account,
            SessionId = string.IsNullOrEmpty(Session) ? "session-" + Account : Session,
            NickName = string.IsNullOrEmpty(NickName) ? Account : NickName,
            SdkVersion = SdkVersion,
        });
    }

    // Signs out and shows the SDK's sign-in again.
    public static void SwitchAccount()
    {
        loggedIn = false;
        DoLogin();
    }

    // The SDK has no user centre here.
    public static bool IsExistEnterPlatform()
    {
        return false;
    }

    public static void EnterPlatform()
    {
    }

    public static void CopyToSystem(string text)
    {
        Clipboard = text;
    }
}
