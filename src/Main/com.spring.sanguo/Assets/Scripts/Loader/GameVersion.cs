// Version of this client: code = main version * 10000 + sub version (see Updater.VersionInfo).
public static class GameVersion
{
    public const int code = 10000;
    // Vendor (channel) id sent with XYLogin.
    public const int vendor = 1;
}
