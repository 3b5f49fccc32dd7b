using System;

namespace GalaxyNet
{
    public enum NetEventCode
    {
        Connected,
        ConnectFailed,
        DisConnected,
        Reconnect,
        ReceiveError,
        SendError,
    }

    public class NetEventArgs : EventArgs
    {
        public NetEventArgs(NetEventCode code)
        {
            Code = code;
        }

        public NetEventCode Code { get; private set; }
    }
}
