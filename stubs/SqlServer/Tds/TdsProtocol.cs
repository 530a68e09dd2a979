// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Numbers of the TDS protocol (MS-TDS) that the front end uses.
namespace SqlServerStandIn.Tds
{
    /// <summary>
    /// Only these packet types are declared. There is none for bulk load data (7) or SSPI (17),
    /// both of which SQL Server accepts.
    /// </summary>
    internal static class TdsPacketType
    {
        public const byte SqlBatch = 1;
        public const byte Rpc = 3;
        public const byte TabularResult = 4;
        public const byte Attention = 6;
        public const byte TransactionManager = 14;
        public const byte Login7 = 16;
        public const byte PreLogin = 18;
    }

    internal static class TdsPacketStatus
    {
        public const byte EndOfMessage = 0x01;
        public const byte Ignore = 0x02;
        public const byte ResetConnection = 0x08;
        public const byte ResetConnectionSkipTran = 0x10;
    }

    internal static class TdsToken
    {
        public const byte ReturnStatus = 0x79;
        public const byte ColMetadata = 0x81;
        public const byte Error = 0xAA;
        public const byte Info = 0xAB;
        public const byte ReturnValue = 0xAC;
        public const byte LoginAck = 0xAD;
        public const byte Row = 0xD1;
        public const byte EnvChange = 0xE3;
        public const byte Done = 0xFD;
        public const byte DoneProc = 0xFE;
        public const byte DoneInProc = 0xFF;
    }

    internal static class TdsDoneStatus
    {
        public const ushort Final = 0x0000;
        public const ushort More = 0x0001;
        public const ushort Error = 0x0002;
        public const ushort Count = 0x0010;
        public const ushort Attention = 0x0020;
    }

    internal static class TdsCurCmd
    {
        public const ushort None = 0x00;
        public const ushort Select = 0xC1;
        public const ushort Insert = 0xC3;
    }

    internal static class TdsEnvChange
    {
        public const byte Database = 1;
        public const byte Language = 2;
        public const byte PacketSize = 4;
        public const byte SqlCollation = 7;
        public const byte BeginTransaction = 8;
        public const byte CommitTransaction = 9;
        public const byte RollbackTransaction = 10;
        public const byte ResetConnectionAck = 18;
    }

    internal static class TdsTransactionRequest
    {
        public const ushort GetDtcAddress = 0;
        public const ushort BeginXact = 5;
        public const ushort CommitXact = 7;
        public const ushort RollbackXact = 8;
        public const ushort SaveXact = 9;
    }

    /// <summary>TYPE_INFO type tokens.</summary>
    internal static class TdsDataType
    {
        public const byte Null = 0x1F;
        public const byte Image = 0x22;
        public const byte Text = 0x23;
        public const byte Guid = 0x24;
        public const byte IntN = 0x26;
        public const byte DateN = 0x28;
        public const byte TimeN = 0x29;
        public const byte DateTime2N = 0x2A;
        public const byte DateTimeOffsetN = 0x2B;
        public const byte Int1 = 0x30;
        public const byte Bit = 0x32;
        public const byte Int2 = 0x34;
        public const byte Int4 = 0x38;
        public const byte DateTim4 = 0x3A;
        public const byte Flt4 = 0x3B;
        public const byte Money = 0x3C;
        public const byte DateTime = 0x3D;
        public const byte Flt8 = 0x3E;
        public const byte NText = 0x63;
        public const byte BitN = 0x68;
        public const byte DecimalN = 0x6A;
        public const byte NumericN = 0x6C;
        public const byte FltN = 0x6D;
        public const byte MoneyN = 0x6E;
        public const byte DateTimN = 0x6F;
        public const byte Money4 = 0x7A;
        public const byte Int8 = 0x7F;
        public const byte BigVarBinary = 0xA5;
        public const byte BigVarChar = 0xA7;
        public const byte BigBinary = 0xAD;
        public const byte BigChar = 0xAF;
        public const byte NVarChar = 0xE7;
        public const byte NChar = 0xEF;
        public const byte Xml = 0xF1;
    }

    /// <summary>
    /// The TDS version, server version and collation here are fixed. SQL Server reports its own
    /// build and the collation it was installed with.
    /// </summary>
    internal static class TdsConstants
    {
        /// <summary>TDS 7.4 as sent in LOGINACK (most significant byte first).</summary>
        public static readonly byte[] LoginAckTdsVersion = { 0x74, 0x00, 0x00, 0x04 };

        /// <summary>Reported server version 13.0.4001 (major, minor, build high, build low).</summary>
        public static readonly byte[] ServerVersion = { 13, 0, 0x0F, 0xA1 };

        /// <summary>Chinese_PRC_CI_AS: LCID 2052 with ignore case, kana and width; sort id 0.</summary>
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

        public const int DefaultPacketSize = 4096;
        public const int MinPacketSize = 512;
        public const int MaxPacketSize = 32767;
        public const int HeaderSize = 8;
        public const ushort PlpMarker = 0xFFFF;
        public const ulong PlpNull = 0xFFFFFFFFFFFFFFFF;
    }
}
