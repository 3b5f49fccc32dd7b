using System;
using System.Collections.Generic;
using System.Text;

namespace GalaxyNet
{
    // One message of the game protocol.
    // On the wire (see Connector) a packet is framed as [int length][body], the body being
    // [int type][payload]. The type is StrUtility.HashString of the method name.
    // Payload values: int/uint 4 bytes, short/ushort/char 2 bytes, byte 1 byte, all big endian;
    // string = [int byte count][UTF-8 bytes]; byte[] = [int count][bytes].
    public class Packet
    {
        private int type;
        private List<byte> data = new List<byte>();
        private int readPos;

        public Packet()
        {
        }

        public Packet(int type)
        {
            this.type = type;
        }

        public int Type { get { return type; } }

        public void SetType(int type)
        {
            this.type = type;
        }

        // Fills the packet from a body ([type][payload]) of length bytes at offset of data.
        public void Set(int length, byte[] data, int offset)
        {
            this.type = (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
            this.data.Clear();
            for (int i = offset + 4; i < offset + length; ++i)
            {
                this.data.Add(data[i]);
            }
            this.readPos = 0;
        }

        // The body as sent: [type][payload].
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[4 + data.Count];
            bytes[0] = (byte)(type >> 24);
            bytes[1] = (byte)(type >> 16);
            bytes[2] = (byte)(type >> 8);
            bytes[3] = (byte)type;
            data.CopyTo(bytes, 4);
            return bytes;
        }

        public void WriteInt(int value)
        {
            data.Add((byte)(value >> 24));
            data.Add((byte)(value >> 16));
            data.Add((byte)(value >> 8));
            data.Add((byte)value);
        }

        public void WriteUInt(uint value)
        {
            WriteInt((int)value);
        }

        public void WriteShort(short value)
        {
            data.Add((byte)(value >> 8));
            data.Add((byte)value);
        }

        public void WriteUShort(ushort value)
        {
            WriteShort((short)value);
        }

        public void WriteByte(byte value)
        {
            data.Add(value);
        }

        public void WriteChar(char value)
        {
            WriteShort((short)value);
        }

        public void WriteString(string value)
        {
            WriteBytes(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        public void WriteBytes(byte[] value)
        {
            WriteInt(value.Length);
            data.AddRange(value);
        }

        private byte Next()
        {
            if (readPos >= data.Count)
            {
                throw new InvalidOperationException(string.Format("Packet {0}: read past the end ({1} bytes)", type, data.Count));
            }
            return data[readPos++];
        }

        public int ReadInt()
        {
            int b0 = Next(), b1 = Next(), b2 = Next(), b3 = Next();
            return (b0 << 24) | (b1 << 16) | (b2 << 8) | b3;
        }

        public uint ReadUInt()
        {
            return (uint)ReadInt();
        }

        public short ReadShort()
        {
            int b0 = Next(), b1 = Next();
            return (short)((b0 << 8) | b1);
        }

        public ushort ReadUShort()
        {
            return (ushort)ReadShort();
        }

        public byte ReadByte()
        {
            return Next();
        }

        public char ReadChar()
        {
            return (char)ReadUShort();
        }

        public string ReadString()
        {
            return Encoding.UTF8.GetString(ReadBytes());
        }

        public byte[] ReadBytes()
        {
            int count = ReadInt();
            if (count < 0 || readPos + count > data.Count)
            {
                throw new InvalidOperationException(string.Format("Packet {0}: bad length {1}", type, count));
            }
            byte[] bytes = data.GetRange(readPos, count).ToArray();
            readPos += count;
            return bytes;
        }
    }
}
