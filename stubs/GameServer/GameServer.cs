// Stand-in for the game server (the real server is not rebuilt): one process on 127.0.0.1 that
// decodes the client's requests by name hash, keeps per-account state in memory, answers with the
// client's reply handlers (NetProtocol.Client, packet type = hash of the handler name) and serves
// the version/notice/patch URLs over HTTP on the next port. Request handlers live in one partial
// file per area (Handlers.Login.cs, ...), each a method marked [Request("wireName")].
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GalaxyNet;
using GalaxyUtility;

namespace GameServerStandIn
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RequestAttribute : Attribute
    {
        public RequestAttribute(string name) { Name = name; }
        public string Name { get; private set; }
        // A fallback answer: used only when no other handler answers that request.
        public bool Fallback { get; set; }
    }

    public partial class GameServer
    {
        private delegate void Handler(Session session, Packet packet);

        private readonly Dictionary<int, Handler> handlers = new Dictionary<int, Handler>();
        private readonly Dictionary<int, string> requestNames = new Dictionary<int, string>();
        private readonly List<Session> sessions = new List<Session>();
        private TcpListener listener;
        private volatile bool answering;
        private Thread acceptThread;

        // All requests are handled one at a time under this lock.
        public readonly object Sync = new object();

        public ServerState State { get; private set; }
        public int Port { get; private set; }
        public int HttpPort { get; private set; }

        // Requests nobody handles, as "name" (or the hash), for the log and for tests.
        public readonly List<string> Unhandled = new List<string>();

        public Action<string> Log = s => Console.WriteLine(s);

        // State is kept across Stop/Start; pass one in to share it with another server.
        public GameServer(ServerState state = null)
        {
            State = state ?? new ServerState();
            foreach (MethodInfo m in typeof(NetProtocol.Server).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                requestNames[StrUtility.HashString(m.Name)] = m.Name;
            }
            foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                RequestAttribute r = m.GetCustomAttribute<RequestAttribute>();
                if (r != null)
                {
                    int hash = StrUtility.HashString(r.Name);
                    if (r.Fallback && handlers.ContainsKey(hash)) continue;
                    handlers[hash] = (Handler)Delegate.CreateDelegate(typeof(Handler), this, m);
                    requestNames[hash] = r.Name;
                }
            }
        }

        // Listens on 127.0.0.1:port (0: any free port) and HTTP on the next port; returns the port.
        public int Start(int port)
        {
            for (int attempt = 0; ; ++attempt)
            {
                TcpListener tcp = new TcpListener(IPAddress.Loopback, port);
                tcp.Start();
                int bound = ((IPEndPoint)tcp.LocalEndpoint).Port;
                try
                {
                    StartHttp(bound + 1);
                }
                catch (Exception)
                {
                    tcp.Stop();
                    if (port != 0 || attempt > 20)
                    {
                        throw;
                    }
                    continue;
                }
                listener = tcp;
                Port = bound;
                HttpPort = bound + 1;
                break;
            }
            answering = true;
            hourClock = new System.Threading.Timer(_ => StrikeHour(), null, 250, 250);
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer.Accept" };
            acceptThread.Start(listener);
            Log(string.Format("GameServer: game on 127.0.0.1:{0}, http on 127.0.0.1:{1}", Port, HttpPort));
            return Port;
        }

        // Stops listening and drops every connection (as a stopped process would). With
        // dropConnections false the connections stay open but nothing is answered any more (as a
        // server that hangs or a network that went away).
        public void Stop(bool dropConnections = true)
        {
            answering = false;
            if (hourClock != null)
            {
                hourClock.Dispose();
                hourClock = null;
            }
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            StopHttp();
            if (!dropConnections)
            {
                lock (sessions)
                {
                    foreach (Session s in sessions)
                    {
                        s.Hung = true;
                    }
                }
                return;
            }
            lock (sessions)
            {
                foreach (Session s in sessions)
                {
                    s.Close();
                }
                sessions.Clear();
            }
        }

        // The server's clock, looked at four times a second, strikes each full hour of this machine's
        // local time (the client's timers count from the same clock, GApplication.ServerDateTime).
        private System.Threading.Timer hourClock;
        private DateTime nextHour = NextHour();

        static DateTime NextHour()
        {
            DateTime now = DateTime.Now;
            return now.Date.AddHours(now.Hour + 1);
        }

        private void StrikeHour()
        {
            lock (Sync)
            {
                if (DateTime.Now >= nextHour)
                {
                    nextHour = NextHour();
                    EachHour();
                }
            }
        }

        private void AcceptLoop(object state)
        {
            TcpListener tcp = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = tcp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                Session session = new Session(client);
                lock (sessions)
                {
                    sessions.Add(session);
                }
                Thread t = new Thread(() => Serve(session)) { IsBackground = true, Name = "GameServer.Session" };
                t.Start();
            }
        }

        private void Serve(Session session)
        {
            try
            {
                while (true)
                {
                    byte[] body = Connector.ReadFrame(session.Stream);
                    if (body == null)
                    {
                        break;
                    }
                    Packet packet = new Packet();
                    packet.Set(body.Length, body, 0);
                    Dispatch(session, packet);
                }
            }
            catch (Exception)
            {
            }
            session.Close();
            lock (sessions)
            {
                sessions.Remove(session);
            }
        }

        public string NameOf(int type)
        {
            string name;
            return requestNames.TryGetValue(type, out name) ? name : type.ToString();
        }

        private void Dispatch(Session session, Packet packet)
        {
            Handler handler;
            lock (Sync)
            {
                if (!answering || session.Hung)
                {
                    return;
                }
                if (!handlers.TryGetValue(packet.Type, out handler))
                {
                    string name = NameOf(packet.Type);
                    Unhandled.Add(name);
                    Log("GameServer: no handler for request " + name);
                    return;
                }
                try
                {
                    SendOwedXcardRows(session, NameOf(packet.Type));
                    handler(session, packet);
                }
                catch (Exception e)
                {
                    Log(string.Format("GameServer: request {0} failed: {1}", NameOf(packet.Type), e.Message));
                }
            }
        }

        // Sends to every session logged in as that account.
        public void SendTo(Account account, string name, params object[] args)
        {
            lock (sessions)
            {
                foreach (Session s in sessions)
                {
                    if (s.Account == account)
                    {
                        s.Send(name, args);
                    }
                }
            }
        }
    }

    // One client connection.
    public class Session
    {
        private readonly TcpClient client;

        public Session(TcpClient client)
        {
            this.client = client;
            Stream = client.GetStream();
        }

        public NetworkStream Stream { get; private set; }

        // Left open by a server that stopped answering: never answered again.
        public bool Hung;

        // The account logged in on this connection (null before log-in).
        public Account Account;

        // When the connection was opened (unix seconds).
        public readonly int Opened = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // Sees each packet sent on this connection (the rooms area records fight logs with it).
        public Action<Packet> Tap;

        // Sends the client's reply handler `name` with its arguments in order.
        public void Send(string name, params object[] args)
        {
            Packet packet = NetProtocol.Utility.MakeProtocol(name, args);
            if (Tap != null) Tap(packet);
            try
            {
                lock (Stream)
                {
                    Connector.WriteFrame(Stream, packet);
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        public void Close()
        {
            client.Close();
        }
    }
}
