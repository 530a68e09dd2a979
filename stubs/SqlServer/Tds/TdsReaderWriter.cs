// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Little-endian readers and writers for TDS payloads.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn.Tds
{
    /// <summary>Reads a message payload front to back.</summary>
    internal sealed class TdsReader
    {
        private readonly byte[] data;
        private int position;

        public TdsReader(byte[] data, int position = 0)
        {
            this.data = data;
            this.position = position;
        }

        public int Position
        {
            get => position;
            set => position = value;
        }

        public int Remaining => data.Length - position;

        public byte PeekByte()
        {
            Need(1);
            return data[position];
        }

        public byte ReadByte()
        {
            Need(1);
            return data[position++];
        }

        public ushort ReadUInt16()
        {
            Need(2);
            ushort v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(position));
            position += 2;
            return v;
        }

        public short ReadInt16()
        {
            return unchecked((short)ReadUInt16());
        }

        public uint ReadUInt32()
        {
            Need(4);
            uint v = BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(position));
            position += 4;
            return v;
        }

        public int ReadInt32()
        {
            return unchecked((int)ReadUInt32());
        }

        public ulong ReadUInt64()
        {
            Need(8);
            ulong v = BinaryPrimitives.ReadUInt64LittleEndian(data.AsSpan(position));
            position += 8;
            return v;
        }

        public long ReadInt64()
        {
            return unchecked((long)ReadUInt64());
        }

        public float ReadSingle()
        {
            return BitConverter.Int32BitsToSingle(ReadInt32());
        }

        public double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble(ReadInt64());
        }

        public byte[] ReadBytes(int count)
        {
            Need(count);
            var result = new byte[count];
            Buffer.BlockCopy(data, position, result, 0, count);
            position += count;
            return result;
        }

        public void Skip(int count)
        {
            Need(count);
            position += count;
        }

        /// <summary>Reads count UCS-2 characters.</summary>
        public string ReadUcs2(int characters)
        {
            Need(characters * 2);
            string s = Encoding.Unicode.GetString(data, position, characters * 2);
            position += characters * 2;
            return s;
        }

        /// <summary>B_VARCHAR: a byte of length in characters, then UCS-2.</summary>
        public string ReadBVarChar()
        {
            return ReadUcs2(ReadByte());
        }

        /// <summary>US_VARCHAR: two bytes of length in characters, then UCS-2.</summary>
        public string ReadUsVarChar()
        {
            return ReadUcs2(ReadUInt16());
        }

        private void Need(int count)
        {
            if (count < 0 || position + count > data.Length)
            {
                throw new InvalidDataException("TDS message ends too early.");
            }
        }
    }

    /// <summary>Writes TDS values to a stream (a packet stream or a buffer).</summary>
    internal sealed class TdsWriter
    {
        private readonly Stream stream;
        private readonly byte[] scratch = new byte[8];

        public TdsWriter(Stream stream)
        {
            this.stream = stream;
        }

        public Stream Stream => stream;

        public void WriteByte(byte value)
        {
            stream.WriteByte(value);
        }

        public void WriteUInt16(ushort value)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(scratch, value);
            stream.Write(scratch, 0, 2);
        }

        public void WriteInt16(short value)
        {
            WriteUInt16(unchecked((ushort)value));
        }

        public void WriteUInt32(uint value)
        {
            BinaryPrimitives.WriteUInt32LittleEndian(scratch, value);
            stream.Write(scratch, 0, 4);
        }

        public void WriteInt32(int value)
        {
            WriteUInt32(unchecked((uint)value));
        }

        public void WriteUInt64(ulong value)
        {
            BinaryPrimitives.WriteUInt64LittleEndian(scratch, value);
            stream.Write(scratch, 0, 8);
        }

        public void WriteInt64(long value)
        {
            WriteUInt64(unchecked((ulong)value));
        }

        public void WriteSingle(float value)
        {
            WriteInt32(BitConverter.SingleToInt32Bits(value));
        }

        public void WriteDouble(double value)
        {
            WriteInt64(BitConverter.DoubleToInt64Bits(value));
        }

        public void WriteBytes(byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        public void WriteBytes(ReadOnlySpan<byte> bytes)
        {
            stream.Write(bytes);
        }

        public void WriteUcs2(string text)
        {
            WriteBytes(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>B_VARCHAR (at most 255 characters; longer text is cut).</summary>
        public void WriteBVarChar(string text)
        {
            if (text.Length > 255)
            {
                text = text.Substring(0, 255);
            }
            WriteByte((byte)text.Length);
            WriteUcs2(text);
        }

        /// <summary>US_VARCHAR (at most 65535 characters; longer text is cut).</summary>
        public void WriteUsVarChar(string text)
        {
            if (text.Length > 65535)
            {
                text = text.Substring(0, 65535);
            }
            WriteUInt16((ushort)text.Length);
            WriteUcs2(text);
        }

        /// <summary>B_VARBYTE.</summary>
        public void WriteBVarByte(byte[] bytes)
        {
            WriteByte((byte)bytes.Length);
            WriteBytes(bytes);
        }
    }
}
