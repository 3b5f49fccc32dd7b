/*
 * Maps packet type codes, made by hashing a name, to static methods of Client and back again.
 * GenerateClientProtocol must run first to fill the shared table. CallClientMethod then reads each
 * parameter from the packet in declaration order and invokes the method, while MakeProtocol writes
 * arguments in the order they are given. For an unregistered code, CallClientMethod returns false
 * and translatePacketType shows the code's bytes.
 */
using GalaxyUtility;
using System;
using System.Collections;
using System.Reflection;
using GalaxyNet;

namespace NetProtocol
{
    public static class Utility
    {
        private class NetProtocolInfo
        {
            private MethodInfo method;
            /// <summary>
            /// Parameter types in declaration order, which fixes the order in which an incoming
            /// packet is read.
            /// </summary>
            private Type[] param;

            public NetProtocolInfo(MethodInfo methodInfo, ParameterInfo[] paramInfoList)
            {
                method = methodInfo;
                param = new Type[paramInfoList.Length];
                for (int i = 0; i < paramInfoList.Length; ++i)
                {
                    param[i] = paramInfoList[i].ParameterType;
                }
            }
            public MethodInfo Method { get { return method; } }
            public Type[] Param { get { return param; } }
        }
        /// <summary>
        /// Keyed by the hashed method name, so overloads, or names that hash alike, overwrite each
        /// other and the last one enumerated wins.
        /// </summary>
        static Hashtable clientProtocol = new Hashtable();
        
        public static Packet MakeProtocol(string name, params object[] list)
        {
            int hashCode = StrUtility.HashString(name);
            Packet pkt = new Packet(hashCode);
            // Arguments of any type not listed are skipped without being written, and a null
            // argument throws on GetType.
            foreach (var item in list)
            {
                var type = item.GetType();
                if (type.Equals(typeof(int))) pkt.WriteInt((int)item);
                else if (type.Equals(typeof(string))) pkt.WriteString((string)item);
                else if (type.Equals(typeof(uint))) pkt.WriteUInt((uint)item);
                else if (type.Equals(typeof(short))) pkt.WriteShort((short)item);
                else if (type.Equals(typeof(ushort))) pkt.WriteUShort((ushort)item);
                else if (type.Equals(typeof(byte))) pkt.WriteByte((byte)item);
                else if (type.Equals(typeof(char))) pkt.WriteChar((char)item);
            }
            return pkt;
        }

        public static void GenerateClientProtocol()
        {
            Type clientType = typeof(Client);
            // GetMethods with no flags returns only public members, so non-public static methods
            // are never registered.
            MethodInfo[] methods = clientType.GetMethods();
            foreach (MethodInfo method in methods)
            {
                if (method.IsStatic)
                {
                    NetProtocolInfo info = new NetProtocolInfo(method, method.GetParameters());
                    clientProtocol[StrUtility.HashString(method.Name)] = info;
                }
            }
        }

        public static bool CallClientMethod(Packet packet)
        {
            int packetType = packet.Type;
            if (!clientProtocol.ContainsKey(packetType)) return false;
            NetProtocolInfo pi = (NetProtocolInfo)clientProtocol[packetType];
            Type[] types = pi.Param;
            int len = types.Length;
            object[] prams = new Object[len];
            for (int i = 0; i < len; ++i)
            {
                Type type = types[i];
                // A parameter of an unlisted type leaves its slot null and reads no bytes, so the
                // next read starts where the previous one stopped.
                if (type.Equals(typeof(int))) prams[i] = packet.ReadInt();
                else if (type.Equals(typeof(string))) prams[i] = packet.ReadString();
                else if (type.Equals(typeof(uint))) prams[i] = packet.ReadUInt();
                else if (type.Equals(typeof(short))) prams[i] = packet.ReadShort();
                else if (type.Equals(typeof(ushort))) prams[i] = packet.ReadUShort();
                else if (type.Equals(typeof(byte))) prams[i] = packet.ReadByte();
                else if (type.Equals(typeof(char))) prams[i] = packet.ReadChar();
                else if (type.Equals(typeof(byte[]))) prams[i] = packet.ReadBytes();
            }
            // The target is null because only static methods are registered, and reflection wraps
            // any exception the handler throws before passing it to the caller.
            pi.Method.Invoke(null, prams);
            return true;
        }

        public static string translatePacketType(int packetType)
        {
            if (clientProtocol.ContainsKey(packetType))
                return ((NetProtocolInfo)clientProtocol[packetType]).Method.Name;
            else
            {
                byte[] bs = BitConverter.GetBytes(packetType);
                // Prints the code's bytes most significant first, so on a little-endian machine
                // 0x01020304 shows as [1,2,3,4].
                return string.Format("[{0},{1},{2},{3}]", bs[3], bs[2], bs[1], bs[0]);
            }
        }
    }
}
