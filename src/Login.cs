/*
 * Drives account login. DoLogin picks which request to send from the registration flag, account,
 * session id and saved token. LoginResult later turns the server's answer into cleanup, follow-up
 * requests and a LoginEvent callback. The singleton's public fields are set before DoLogin and
 * partly cleared afterwards.
 */
using UnityEngine;

public class Login
{
    public enum Result
    {
        NETFAIL = 0,
        SUCCESS,
        FAILED_CERT,
        FAILED_TOKEN,
        FAILED_FREEZE,
        FAILED_UNKNOW,
    }

    public delegate void LoginResultHandler(Result result);

    public event LoginResultHandler LoginEvent;

    private static Login instance;


    public bool registering;

    public string account = string.Empty;

    public string password = string.Empty;

    public string nickname = string.Empty;

    public string sessionId = string.Empty;

    public string sdkVersion = string.Empty;

    public string activeCode = string.Empty;

    public string uuid = string.Empty;
	
	public string platform = string.Empty;
	
	
    private Login() { }

    public static Login Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Login();
            }
            return instance;
        }
    }

    /// <summary>
    /// A pending registration comes first, then a saved token logs in with an empty password.
    /// Without a token, a session-id login is sent only if a session id exists; otherwise nothing
    /// is sent. With no account, the loading screen just ends.
    /// </summary>
    public void DoLogin()
    {
        if (this.registering)
        {
            Server.Send(NetProtocol.Server.register(this.account, this.password));
            this.registering = false;
        }
        else if (!string.IsNullOrEmpty(this.account))
        {
            if (string.IsNullOrEmpty(PlayerData.Token))
            {
                if (!string.IsNullOrEmpty(this.sessionId))
                {
                    Server.Send(NetProtocol.Server.XYLogin(this.account, this.sessionId, this.nickname, this.sdkVersion, this.uuid, this.platform, GameVersion.vendor));
                }
            }
            else
            {
                Server.Send(NetProtocol.Server.Login(this.account, string.Empty, PlayerData.Token));
            }
        }
        else
        {
            Loading.End();
        }
    }

    public void LoginResult(Result result)
    {
        // With no subscriber the result is dropped entirely, so no password is cleared and no
        // disconnect happens.
        if (LoginEvent == null)
        {
            return;
        }

        switch (result)
        {
            case Result.NETFAIL:
                LoginEvent(Result.NETFAIL);
                break;
            case Result.SUCCESS:
                GLog.Log("[LOGIN] login success.");
                // On success the event is raised before the password is cleared and before the
                // time, version and elite requests go out.
                LoginEvent(Result.SUCCESS);

                this.password = string.Empty;

                Server.Send(NetProtocol.Server.getTime());
                Server.Send(NetProtocol.Server.newVersion());
                Server.Send(NetProtocol.Server.loadElite());
                break;
            case Result.FAILED_CERT:
                GLog.Log("[LOGIN] login failed, wrong password.");
                // Each failure clears the account and disconnects before raising its event, so a
                // following DoLogin falls to the no-account branch; NETFAIL does neither.
                this.account = string.Empty;
                Server.Disconnect();
                LoginEvent(Result.FAILED_CERT);
                break;
            case Result.FAILED_TOKEN:
                GLog.Log("[LOGIN] login failed, invalid token.");
                this.account = string.Empty;
                Server.Disconnect();
                LoginEvent(Result.FAILED_TOKEN);
                break;
            case Result.FAILED_FREEZE:
                GLog.Log("[LOGIN] login failed, freezed.");
                this.account = string.Empty;
                Server.Disconnect();
                LoginEvent(Result.FAILED_FREEZE);
                break;
            default:
                GLog.Log("[LOGIN] login failed, unknown reason.");
                this.account = string.Empty;
                Server.Disconnect();
                LoginEvent(Result.FAILED_UNKNOW);
                break;
        }
    }
}
