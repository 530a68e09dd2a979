// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// TDS packets: reading whole messages from the client, splitting responses into packets.
using System.Buffers.Binary;

namespace SqlServerStandIn.Tds
{
    /// <summary>A client message put together from its packets.</summary>
    internal sealed class TdsMessage
    {
        public byte Type { get; }
        /// <summary>Status byte of the first packet (carries the reset-connection bits).</summary>
        public byte Status { get; }
        public byte[] Payload { get; }

        public TdsMessage(byte type, byte status, byte[] payload)
        {
            Type = type;
            Status = status;
            Payload = payload;
        }
    }

    internal static class TdsMessageReader
    {
        /// <summary>Reads one message; null when the client closed the connection.</summary>
        public static TdsMessage? Read(Stream stream)
        {
            var header = new byte[TdsConstants.HeaderSize];
            var payload = new MemoryStream();
            byte type = 0;
            byte firstStatus = 0;
            bool first = true;
            while (true)
            {
                if (!ReadExactly(stream, header, 0, header.Length))
                {
                    if (first)
                    {
                        return null;
                    }
                    throw new IOException("Connection closed in the middle of a message.");
                }
                int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
                if (length < TdsConstants.HeaderSize)
                {
                    throw new IOException("Bad TDS packet length " + length + ".");
                }
                if (first)
                {
                    type = header[0];
                    firstStatus = header[1];
                    first = false;
                }
                var body = new byte[length - TdsConstants.HeaderSize];
                if (!ReadExactly(stream, body, 0, body.Length))
                {
                    throw new IOException("Connection closed in the middle of a packet.");
                }
                payload.Write(body, 0, body.Length);
                // The Ignore status bit is not looked at here, so a message is handed on even when
                // its last packet has it set. SQL Server discards a message marked that way.
                if ((header[1] & TdsPacketStatus.EndOfMessage) != 0)
                {
                    return new TdsMessage(type, firstStatus, payload.ToArray());
                }
            }
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, offset + done, count - done);
                if (n <= 0)
                {
                    return false;
                }
                done += n;
            }
            return true;
        }
    }

    /// <summary>
    /// A write-only stream that cuts what is written into TDS packets of the negotiated size.
    /// A packet is sent when full and more data follows, the last one at EndMessage with EOM set.
    /// </summary>
    internal sealed class TdsPacketOutputStream : Stream
    {
        private readonly Stream inner;
        private readonly ushort spid;
        private byte[] packet;
        private int used;
        private byte messageType;
        private byte packetId;

        public TdsPacketOutputStream(Stream inner, ushort spid)
        {
            this.inner = inner;
            this.spid = spid;
            packet = new byte[TdsConstants.DefaultPacketSize];
            used = TdsConstants.HeaderSize;
        }

        /// <summary>True once writing to the client failed: the connection is then dropped.</summary>
        public bool Broken { get; private set; }

        /// <summary>Changes the packet size; takes effect with the next message.</summary>
        public void SetPacketSize(int size)
        {
            packet = new byte[size];
            used = TdsConstants.HeaderSize;
        }

        public void BeginMessage(byte type)
        {
            messageType = type;
            packetId = 1;
            used = TdsConstants.HeaderSize;
        }

        public void EndMessage()
        {
            SendPacket(true);
            try
            {
                inner.Flush();
            }
            catch (Exception)
            {
                Broken = true;
                throw;
            }
        }

        public override void Write(ReadOnlySpan<byte> buffer)
        {
            while (buffer.Length > 0)
            {
                if (used == packet.Length)
                {
                    SendPacket(false);
                }
                int n = Math.Min(buffer.Length, packet.Length - used);
                buffer.Slice(0, n).CopyTo(packet.AsSpan(used));
                used += n;
                buffer = buffer.Slice(n);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Write(new ReadOnlySpan<byte>(buffer, offset, count));
        }

        public override void WriteByte(byte value)
        {
            if (used == packet.Length)
            {
                SendPacket(false);
            }
            packet[used++] = value;
        }

        private void SendPacket(bool endOfMessage)
        {
            packet[0] = messageType;
            packet[1] = endOfMessage ? TdsPacketStatus.EndOfMessage : (byte)0;
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)used);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(4), spid);
            packet[6] = packetId;
            packet[7] = 0;
            packetId = unchecked((byte)(packetId + 1));
            used = TdsConstants.HeaderSize;
            try
            {
                inner.Write(packet, 0, BinaryPrimitives.ReadUInt16BigEndian(packet.AsSpan(2)));
            }
            catch (Exception)
            {
                Broken = true;
                throw;
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
