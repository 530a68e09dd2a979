// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Writers of the TDS response tokens.
using System.Globalization;

namespace SqlServerStandIn.Tds
{
    internal static class TdsTokens
    {
        public static void WriteDone(TdsWriter writer, byte token, ushort status, ushort curCmd, long rowCount)
        {
            writer.WriteByte(token);
            writer.WriteUInt16(status);
            writer.WriteUInt16(curCmd);
            writer.WriteInt64(rowCount);
        }

        /// <summary>ERROR or INFO.</summary>
        public static void WriteMessage(TdsWriter writer, byte token, int number, byte state, byte severity,
            string message, string serverName, string procedureName, int lineNumber)
        {
            WriteWithLength(writer, token, body =>
            {
                body.WriteInt32(number);
                body.WriteByte(state);
                body.WriteByte(severity);
                body.WriteUsVarChar(message);
                body.WriteBVarChar(serverName);
                body.WriteBVarChar(procedureName);
                body.WriteInt32(lineNumber);
            });
        }

        public static void WriteEnvChangeText(TdsWriter writer, byte type, string newValue, string oldValue)
        {
            WriteWithLength(writer, TdsToken.EnvChange, body =>
            {
                body.WriteByte(type);
                body.WriteBVarChar(newValue);
                body.WriteBVarChar(oldValue);
            });
        }

        public static void WriteEnvChangeBytes(TdsWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            WriteWithLength(writer, TdsToken.EnvChange, body =>
            {
                body.WriteByte(type);
                body.WriteBVarByte(newValue);
                body.WriteBVarByte(oldValue);
            });
        }

        public static void WriteLoginAck(TdsWriter writer)
        {
            WriteWithLength(writer, TdsToken.LoginAck, body =>
            {
                body.WriteByte(1); // SQL_TSQL
                body.WriteBytes(TdsConstants.LoginAckTdsVersion);
                body.WriteBVarChar("Microsoft SQL Server");
                // The version bytes come from a fixed constant, whereas SQL Server reports the
                // version of the build that is running.
                body.WriteBytes(TdsConstants.ServerVersion);
            });
        }

        public static void WritePacketSizeChange(TdsWriter writer, int newSize, int oldSize)
        {
            WriteEnvChangeText(writer, TdsEnvChange.PacketSize,
                newSize.ToString(CultureInfo.InvariantCulture), oldSize.ToString(CultureInfo.InvariantCulture));
        }

        public static void WriteColMetadata(TdsWriter writer, IReadOnlyList<Column> columns, TdsTypeInfo[] types)
        {
            writer.WriteByte(TdsToken.ColMetadata);
            writer.WriteUInt16((ushort)columns.Count);
            for (int i = 0; i < columns.Count; i++)
            {
                writer.WriteUInt32(0); // UserType
                // fNullable, usUpdateable = read/write.
                ushort flags = (ushort)((columns[i].Nullable ? 0x0001 : 0) | 0x0004);
                writer.WriteUInt16(flags);
                types[i].WriteTypeInfo(writer);
                if (types[i].IsLongText)
                {
                    writer.WriteByte(0); // no table name parts
                }
                writer.WriteBVarChar(columns[i].Name ?? "");
            }
        }

        public static void WriteReturnStatus(TdsWriter writer, int status)
        {
            writer.WriteByte(TdsToken.ReturnStatus);
            writer.WriteInt32(status);
        }

        public static void WriteReturnValue(TdsWriter writer, int ordinal, string name, TdsTypeInfo type, object? value)
        {
            writer.WriteByte(TdsToken.ReturnValue);
            writer.WriteUInt16((ushort)ordinal);
            writer.WriteBVarChar(name);
            writer.WriteByte(0x01); // output parameter
            writer.WriteUInt32(0); // UserType
            writer.WriteUInt16(0x0001); // nullable
            type.WriteTypeInfo(writer);
            type.WriteValue(writer, value);
        }

        /// <summary>Writes a token with a two-byte length before its body.</summary>
        private static void WriteWithLength(TdsWriter writer, byte token, Action<TdsWriter> writeBody)
        {
            var buffer = new MemoryStream();
            writeBody(new TdsWriter(buffer));
            writer.WriteByte(token);
            writer.WriteUInt16((ushort)buffer.Length);
            writer.WriteBytes(new ReadOnlySpan<byte>(buffer.GetBuffer(), 0, (int)buffer.Length));
        }
    }
}
