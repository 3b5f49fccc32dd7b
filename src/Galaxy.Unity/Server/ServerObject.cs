using System.Collections;
using GalaxyNet;
using UnityEngine;

// The application root of the Loader scene, kept across scenes: runs the update check and the
// resource patch, loads the config tables, starts the protocol, pumps the server connection each
// frame and logs in as soon as the connection is up.
public class ServerObject : MonoBehaviour
{
    void Awake()
    {
        Initializer.Keep(gameObject);
        Server.Instance.ServerStatusEvent += OnServerStatus;
        Server.Instance.Start();
    }

    void OnDestroy()
    {
        Server.Instance.ServerStatusEvent -= OnServerStatus;
    }

    IEnumerator Start()
    {
        Updater.FetchLocalVersion();
        yield return StartCoroutine(Updater.CheckUpdate(string.Format(Server.updateUrl, Updater.version.GetVersionCode())));
        if (Updater.flag == Updater.UPDATEFLAG.GAME)
        {
            Updater.UpdateGame();
        }
        else if (Updater.flag == Updater.UPDATEFLAG.RESORUCE)
        {
            yield return StartCoroutine(Updater.UpdateResource());
        }

        LuaDataLoader.Load();
    }

    void Update()
    {
        Server.Instance.Update();
    }

    void OnServerStatus(NetEventCode code)
    {
        switch (code)
        {
        case NetEventCode.Connected:
            Login.Instance.DoLogin();
            break;
        case NetEventCode.ConnectFailed:
            Loading.End();
            NetReconnectConfirm.Create();
            break;
        }
    }

    // The server reports its version after log-in (Client.newVersion).
    public void OnUpdateVersion(Updater.UPDATEFLAG flag)
    {
        // the update URL never answered: no version info to update from
        if (Updater.newVersion == null)
        {
            return;
        }
        if (flag == Updater.UPDATEFLAG.GAME)
        {
            Updater.UpdateGame();
        }
        else if (flag == Updater.UPDATEFLAG.RESORUCE && FindObjectOfType<LoaderMain>() != null)
        {
            StartCoroutine(Updater.UpdateResource());
        }
    }
}
