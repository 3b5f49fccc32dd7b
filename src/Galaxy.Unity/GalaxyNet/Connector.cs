using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace GalaxyNet
{
    // TCP connection to the game server. Sends framed packets ([int length][type][payload], see Packet)
    // and fills packetQueue from a receive thread; Server.Update drains the queue on the main thread.
    // Connected/DisConnected/SendError are raised on the caller's thread, ConnectFailed at the next
    // Connected() poll (Server.Update polls it each frame: a socket's connect fails later, not
    // inside the call), ReceiveError on the receive thread.
    public class Connector
    {
        private const int ConnectTimeoutMs = 5000;
        private const int MaxPacketLength = 16 * 1024 * 1024;

        private readonly EventHandler<NetEventArgs> handler;
        private readonly object sync = new object();
        private TcpClient client;
        private NetworkStream stream;
        private Thread receiveThread;
        private bool connectFailed;

        public Queue<Packet> packetQueue = new Queue<Packet>();

        private Connector(EventHandler<NetEventArgs> handler)
        {
            this.handler = handler;
        }

        public static Connector Create(EventHandler<NetEventArgs> handler)
        {
            return new Connector(handler);
        }

        private void Raise(NetEventCode code)
        {
            if (handler != null)
            {
                handler(this, new NetEventArgs(code));
            }
        }

        public bool Connected()
        {
            if (connectFailed)
            {
                connectFailed = false;
                Raise(NetEventCode.ConnectFailed);
            }
            lock (sync)
            {
                return client != null && client.Connected;
            }
        }

        public bool Connect(string host, int port)
        {
            Close();
            connectFailed = false;
            TcpClient tcp = new TcpClient();
            tcp.NoDelay = true;
            try
            {
                if (!tcp.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
                {
                    throw new TimeoutException();
                }
            }
            catch (Exception)
            {
                tcp.Close();
                connectFailed = true;
                return false;
            }

            lock (sync)
            {
                client = tcp;
                stream = tcp.GetStream();
                lock (packetQueue)
                {
                    packetQueue.Clear();
                }
                receiveThread = new Thread(ReceiveLoop);
                receiveThread.IsBackground = true;
                receiveThread.Name = "Connector.Receive";
                receiveThread.Start(tcp);
            }
            Raise(NetEventCode.Connected);
            return true;
        }

        // Closes the connection; what it had received and not yet handled is dropped.
        public void DisConnect()
        {
            lock (packetQueue)
            {
                packetQueue.Clear();
            }
            if (Close())
            {
                Raise(NetEventCode.DisConnected);
            }
        }

        private bool Close()
        {
            lock (sync)
            {
                if (client == null)
                {
                    return false;
                }
                client.Close();
                client = null;
                stream = null;
                receiveThread = null;
                return true;
            }
        }

        public void Send(Packet packet)
        {
            NetworkStream s;
            lock (sync)
            {
                s = stream;
            }
            if (s == null)
            {
                return;
            }
            byte[] body = packet.GetBytes();
            byte[] frame = new byte[4 + body.Length];
            WriteLength(frame, body.Length);
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            try
            {
                lock (s)
                {
                    s.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                Close();
                Raise(NetEventCode.SendError);
            }
        }

        private static void WriteLength(byte[] frame, int length)
        {
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
        }

        // Reads one framed packet body from a stream; null when the stream ends.
        public static byte[] ReadFrame(System.IO.Stream s)
        {
            byte[] head = new byte[4];
            if (!ReadFull(s, head))
            {
                return null;
            }
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (length < 4 || length > MaxPacketLength)
            {
                throw new System.IO.InvalidDataException(string.Format("bad packet length {0}", length));
            }
            byte[] body = new byte[length];
            if (!ReadFull(s, body))
            {
                return null;
            }
            return body;
        }

        // Writes one packet framed as Connector sends it.
        public static void WriteFrame(System.IO.Stream s, Packet packet)
        {
            byte[] body = packet.GetBytes();
            byte[] frame = new byte[4 + body.Length];
            WriteLength(frame, body.Length);
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            s.Write(frame, 0, frame.Length);
        }

        private static bool ReadFull(System.IO.Stream s, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = s.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void ReceiveLoop(object state)
        {
            TcpClient tcp = (TcpClient)state;
            try
            {
                NetworkStream s = tcp.GetStream();
                while (true)
                {
                    byte[] body = ReadFrame(s);
                    if (body == null)
                    {
                        break;
                    }
                    Packet packet = new Packet();
                    packet.Set(body.Length, body, 0);
                    lock (packetQueue)
                    {
                        packetQueue.Enqueue(packet);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Lost while still the current connection (not closed by DisConnect / a new Connect).
            bool lost;
            lock (sync)
            {
                lost = client == tcp;
                if (lost)
                {
                    client.Close();
                    client = null;
                    stream = null;
                    receiveThread = null;
                }
            }
            if (lost)
            {
                Raise(NetEventCode.ReceiveError);
            }
        }
    }
}
