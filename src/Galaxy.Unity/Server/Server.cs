/*
 * Keeps one lazily created connection to the game server, dispatches queued packets to client
 * handlers each Update and keeps the link alive. Start must run before Update so the protocol
 * table exists. Lost-connection events set a flag that the next Update turns into a reconnect. A
 * heartbeat sends an echo after 15 s without a processed packet and forces a reconnect if OnEcho
 * does not clear it within 10 s.
 */
using System;
using GalaxyNet;
using NetProtocol;
using UnityEngine;

public class Server
{
    private Connector connector;
    /// <summary>
    /// Set from network callbacks and consumed in Update, so the reconnect runs in Update rather
    /// than inside the callback.
    /// </summary>
    private bool connectLost = false;

    public delegate void ServerStatusHandler(NetEventCode code);
    public event ServerStatusHandler ServerStatusEvent;

    private Server()
    {
        this.connector = Connector.Create(NetworkEventHandler);
        this.PauseNetProtocolCall = false;
        this.BreakForNextUpdate = false;
    }

    private static Server instance;

    public static Server Instance
    {
        get {
            if (instance == null) instance = new Server();
            return instance;
        }
    }

    public bool PauseNetProtocolCall {get;set;}
    public bool BreakForNextUpdate {get;set;}

    public static string address = "gs.game.example";
    public static int port = 20001;
    public static string updateUrl = "http://version.game.example/update/{0}?";
    public static string logUploadUrl = "http://feed.game.example/logClient.php";

    private bool online;
    /// <summary>
    /// Refreshed only after a packet is processed in Update, not on raw receipt, and the heartbeat
    /// measures silence from here.
    /// </summary>
    public float lastReceiveTime;
    /// <summary>
    /// A negative value means no echo is outstanding. Otherwise it holds the time the echo was
    /// sent.
    /// </summary>
    public float echoSendTime = -1;

    public void NetworkEventHandler(object sender, NetEventArgs arg)
    {
        switch (arg.Code)
        {
        case NetEventCode.Connected:
            GLog.Log("<color=green>Server:NetworkEventHandler connected!</color>");
            online = true;
            ServerStatusEvent(NetEventCode.Connected);
            break;
        case NetEventCode.DisConnected:
            GLog.Log("<color=yellow>Server:NetworkEventHandler disconnected!</color>");
            ServerStatusEvent(NetEventCode.DisConnected);
            // Only a drop after a successful connect schedules a reconnect, and Disconnect clears
            // online first, so a deliberate disconnect does not.
            if (online)
            {
                connectLost = true;
            }
            break;
        case NetEventCode.ConnectFailed:
            GLog.Log("<color=red>Server:NetworkEventHandler can't connect to server!</color>");
            ServerStatusEvent(NetEventCode.ConnectFailed);
            break;
        case NetEventCode.ReceiveError:
            GLog.Log("<color=red>Server:NetworkEventHandler receive error!</color>");
            connectLost = true;
            break;
        case NetEventCode.SendError:
            GLog.Log("<color=red>Server:NetworkEventHandler send error!</color>");
            connectLost = true;
            break;
        }
    }

    private void Initial()
    {
        this.echoSendTime = -1;
        // Resetting the clock gives a fresh connection a full 15 s before the first echo.
        this.lastReceiveTime = Time.time;
    }

    public static bool Connect()
    {
        Instance.Initial();
        return Instance.connector.Connect(address, port);
    }

    public static void Disconnect()
    {
        Instance.online = false;
        Instance.connector.DisConnect();
    }

    public static void Send(GalaxyNet.Packet packet)
    {
        Instance.connector.Send(packet);
    }

    public static bool Connected { get { return Instance.connector.Connected(); } }

    public void Start()
    {
        NetProtocol.Utility.GenerateClientProtocol();
    }

    public void Update()
    {
        float now = Time.time;

        if (connectLost)
        {
            // reconnect
            this.Reconnect();
            connectLost = false;
        }

        // While paused, packets stay queued for a later Update.
        if (this.PauseNetProtocolCall)
        {
            return;
        }

        while (connector.packetQueue.Count > 0)
        {
            Packet packet = null;
            lock (connector.packetQueue)
            {
                packet = connector.packetQueue.Dequeue();
            }

            // A handler exception is logged, and the loop moves on to the next packet instead of
            // ending the frame.
            try
            {
                if (NetProtocol.Utility.CallClientMethod(packet))
                {
                    GLog.Log(string.Format("<color=green>Server: package({0}) processed</color>", NetProtocol.Utility.translatePacketType(packet.Type)));
                }
                else
                {
                    GLog.Log(string.Format("Server: packetQueue count({0})", connector.packetQueue.Count));
                    GLog.Log(string.Format("<color=red>Server: can't process package( {0}, {1} )</color>", packet.Type, NetProtocol.Utility.translatePacketType(packet.Type)));
                }
            }
            catch (System.Exception e)
            {
                GLog.Exception(e);
            }

            // A handler may set either flag to stop dispatch. BreakForNextUpdate is cleared so
            // only one frame is cut short, and in both cases lastReceiveTime is not refreshed for
            // that packet.
            if (this.PauseNetProtocolCall)
            {
                break;
            }
            if (this.BreakForNextUpdate)
            {
                this.BreakForNextUpdate = false;
                break;
            }
            lastReceiveTime = now;

        }
        
        // Timings are Time.time seconds. If the last packet came at 100 s, an echo goes out after
        // 115 s, and if that echo is sent at 115 s with no reply, the reconnect comes after 125 s.
        if (connector.Connected())
        {
            // 定时echo
            if (echoSendTime < 0)
            {
                // 已经没有等待echo返回
                if (now - lastReceiveTime > 15.0)
                {
                    Echo();
                }
            }
            else if (now - echoSendTime > 10.0)
            {
                // 前一次echo超时
                GLog.Log("<color=red>Server: TimeOut!</color>");
                // Disconnect clears online, so the disconnect event it causes does not also flag a
                // reconnect. Reconnect then proceeds only if the connector reports it is no longer
                // connected.
                Disconnect();
                Reconnect();
                echoSendTime = -1;
            }
        }
    }

    public void Reconnect()
    {
        if (!connector.Connected())
        {
            GLog.Log("<color=red>Server: Reconnecting!</color>");
            Initial();
            ServerStatusEvent(NetEventCode.Reconnect);
            connector.Connect(address, port);
        }
    }

    public void Echo()
    {
        Send(NetProtocol.Server.Echo());
        echoSendTime = Time.time;
        GLog.Log(string.Format("<color=yellow>Server: Send Echo time({0})</color>", echoSendTime));
    }

    /// <summary>
    /// Clearing the send time ends the timeout check and leaves the 15 s idle timer to decide when
    /// the next echo goes out.
    /// </summary>
    public void OnEcho()
    {
        echoSendTime = -1;
    }


}
