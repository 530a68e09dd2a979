// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// TDS TYPE_INFO: reading parameter types and values, writing column types and values.
using System.Numerics;
using System.Text;

namespace SqlServerStandIn.Tds
{
    internal sealed class TdsTypeInfo
    {
        private static readonly DateTime SqlDateTimeEpoch = new DateTime(1900, 1, 1);

        /// <summary>The type token; fixed-length tokens are kept as their nullable (N) form.</summary>
        public byte Token { get; }
        /// <summary>The length of TYPE_INFO: bytes for byte/ushort/long-length types, 0xFFFF for (max).</summary>
        public int Length { get; }
        public byte Precision { get; }
        public byte Scale { get; }
        /// <summary>True when the client sent a fixed-length type (its value has no length prefix).</summary>
        private readonly bool fixedLength;

        public TdsTypeInfo(byte token, int length = 0, byte precision = 0, byte scale = 0)
            : this(token, length, precision, scale, false)
        {
        }

        private TdsTypeInfo(byte token, int length, byte precision, byte scale, bool fixedLength)
        {
            Token = token;
            Length = length;
            Precision = precision;
            Scale = scale;
            this.fixedLength = fixedLength;
        }

        private bool IsUShortLength =>
            Token == TdsDataType.BigVarChar || Token == TdsDataType.BigChar || Token == TdsDataType.NVarChar
            || Token == TdsDataType.NChar || Token == TdsDataType.BigVarBinary || Token == TdsDataType.BigBinary;

        public bool IsPlp => Token == TdsDataType.Xml || (IsUShortLength && Length == TdsConstants.PlpMarker);

        /// <summary>text, ntext and image: their COLMETADATA carries a table name.</summary>
        public bool IsLongText =>
            Token == TdsDataType.Text || Token == TdsDataType.NText || Token == TdsDataType.Image;

        private bool HasCollation =>
            Token == TdsDataType.BigVarChar || Token == TdsDataType.BigChar || Token == TdsDataType.NVarChar
            || Token == TdsDataType.NChar || Token == TdsDataType.Text || Token == TdsDataType.NText;

        private bool IsUnicode => Token == TdsDataType.NVarChar || Token == TdsDataType.NChar
            || Token == TdsDataType.NText || Token == TdsDataType.Xml;

        // ---- the engine's types ----

        public static TdsTypeInfo FromSqlType(SqlTypeInfo type)
        {
            switch (type.Type)
            {
                case SqlType.Bit:
                    return new TdsTypeInfo(TdsDataType.BitN, 1);
                case SqlType.TinyInt:
                    return new TdsTypeInfo(TdsDataType.IntN, 1);
                case SqlType.SmallInt:
                    return new TdsTypeInfo(TdsDataType.IntN, 2);
                case SqlType.Int:
                    return new TdsTypeInfo(TdsDataType.IntN, 4);
                case SqlType.BigInt:
                    return new TdsTypeInfo(TdsDataType.IntN, 8);
                case SqlType.Decimal:
                    {
                        byte precision = type.Precision == 0 ? (byte)18 : Math.Min(type.Precision, (byte)38);
                        byte scale = Math.Min(type.Scale, precision);
                        return new TdsTypeInfo(TdsDataType.DecimalN, DecimalLength(precision), precision, scale);
                    }
                case SqlType.Money:
                    return new TdsTypeInfo(TdsDataType.MoneyN, 8);
                case SqlType.Float:
                    return new TdsTypeInfo(TdsDataType.FltN, 8);
                case SqlType.Real:
                    return new TdsTypeInfo(TdsDataType.FltN, 4);
                case SqlType.DateTime:
                    return new TdsTypeInfo(TdsDataType.DateTimN, 8);
                case SqlType.Date:
                    return new TdsTypeInfo(TdsDataType.DateN);
                case SqlType.Time:
                    return new TdsTypeInfo(TdsDataType.TimeN, 0, 0, TimeScale(type));
                case SqlType.DateTime2:
                    return new TdsTypeInfo(TdsDataType.DateTime2N, 0, 0, TimeScale(type));
                case SqlType.NVarChar:
                    return new TdsTypeInfo(TdsDataType.NVarChar, VarLength(type.Length, 4000, 2));
                case SqlType.VarChar:
                    return new TdsTypeInfo(TdsDataType.BigVarChar, VarLength(type.Length, 8000, 1));
                case SqlType.NChar:
                    return new TdsTypeInfo(TdsDataType.NChar, FixedLength(type.Length, 4000) * 2);
                case SqlType.Char:
                    return new TdsTypeInfo(TdsDataType.BigChar, FixedLength(type.Length, 8000));
                case SqlType.NText:
                    return new TdsTypeInfo(TdsDataType.NText, 0x7FFFFFFE);
                case SqlType.Text:
                    return new TdsTypeInfo(TdsDataType.Text, 0x7FFFFFFF);
                case SqlType.Image:
                    return new TdsTypeInfo(TdsDataType.Image, 0x7FFFFFFF);
                case SqlType.UniqueIdentifier:
                    return new TdsTypeInfo(TdsDataType.Guid, 16);
                case SqlType.VarBinary:
                    return new TdsTypeInfo(TdsDataType.BigVarBinary, VarLength(type.Length, 8000, 1));
                case SqlType.Binary:
                    return new TdsTypeInfo(TdsDataType.BigBinary, FixedLength(type.Length, 8000));
                default:
                    throw new NotSupportedException("No TDS type for " + type.Type + ".");
            }
        }

        /// <summary>The engine's view of a parameter type the client sent.</summary>
        public SqlTypeInfo ToSqlType()
        {
            switch (Token)
            {
                case TdsDataType.IntN:
                    return new SqlTypeInfo(Length == 1 ? SqlType.TinyInt
                        : Length == 2 ? SqlType.SmallInt
                        : Length == 8 ? SqlType.BigInt
                        : SqlType.Int);
                case TdsDataType.BitN:
                    return new SqlTypeInfo(SqlType.Bit);
                case TdsDataType.DecimalN:
                case TdsDataType.NumericN:
                    return new SqlTypeInfo(SqlType.Decimal, 0, Precision, Scale);
                case TdsDataType.FltN:
                    return new SqlTypeInfo(Length == 4 ? SqlType.Real : SqlType.Float);
                // A MoneyN of length 4 (smallmoney) is reported to the engine as money here,
                // whereas SQL Server keeps smallmoney as a type of its own.
                case TdsDataType.MoneyN:
                    return new SqlTypeInfo(SqlType.Money);
                // A DateTimN of length 4 (smalldatetime) is reported as datetime here, whereas SQL
                // Server keeps smalldatetime as a type of its own.
                case TdsDataType.DateTimN:
                    return new SqlTypeInfo(SqlType.DateTime);
                case TdsDataType.DateN:
                    return new SqlTypeInfo(SqlType.Date);
                case TdsDataType.TimeN:
                    return new SqlTypeInfo(SqlType.Time, 0, 0, Scale);
                case TdsDataType.DateTime2N:
                // datetimeoffset parameters become datetime2 here and lose their offset, whereas
                // SQL Server keeps datetimeoffset as a type of its own, with the offset.
                case TdsDataType.DateTimeOffsetN:
                    return new SqlTypeInfo(SqlType.DateTime2, 0, 0, Scale);
                case TdsDataType.NVarChar:
                    return new SqlTypeInfo(SqlType.NVarChar, IsPlp ? -1 : Length / 2);
                case TdsDataType.NChar:
                    return new SqlTypeInfo(SqlType.NChar, Length / 2);
                case TdsDataType.BigVarChar:
                    return new SqlTypeInfo(SqlType.VarChar, IsPlp ? -1 : Length);
                case TdsDataType.BigChar:
                    return new SqlTypeInfo(SqlType.Char, Length);
                case TdsDataType.BigVarBinary:
                    return new SqlTypeInfo(SqlType.VarBinary, IsPlp ? -1 : Length);
                case TdsDataType.BigBinary:
                    return new SqlTypeInfo(SqlType.Binary, Length);
                case TdsDataType.Guid:
                    return new SqlTypeInfo(SqlType.UniqueIdentifier);
                case TdsDataType.NText:
                    return new SqlTypeInfo(SqlType.NText, -1);
                case TdsDataType.Text:
                    return new SqlTypeInfo(SqlType.Text, -1);
                case TdsDataType.Image:
                    return new SqlTypeInfo(SqlType.Image, -1);
                // xml parameters become nvarchar(max) here, whereas SQL Server keeps xml as a type
                // of its own.
                case TdsDataType.Xml:
                    return new SqlTypeInfo(SqlType.NVarChar, -1);
                default:
                    return new SqlTypeInfo(SqlType.NVarChar, 4000);
            }
        }

        private static int DecimalLength(byte precision)
        {
            return precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
        }

        private static byte TimeScale(SqlTypeInfo type)
        {
            // Scale 0 is taken as "not given": the default of time and datetime2 is 7.
            return type.Scale == 0 || type.Scale > 7 ? (byte)7 : type.Scale;
        }

        private static int VarLength(int length, int maxInline, int bytesPerChar)
        {
            if (length < 0 || length > maxInline)
            {
                return TdsConstants.PlpMarker;
            }
            if (length == 0)
            {
                length = maxInline;
            }
            return length * bytesPerChar;
        }

        private static int FixedLength(int length, int max)
        {
            return length <= 0 ? 1 : Math.Min(length, max);
        }

        // ---- reading what the client sent ----

        public static TdsTypeInfo Read(TdsReader reader)
        {
            byte token = reader.ReadByte();
            switch (token)
            {
                case TdsDataType.Null:
                    return new TdsTypeInfo(TdsDataType.Null, 0, 0, 0, true);
                case TdsDataType.Int1:
                    return new TdsTypeInfo(TdsDataType.IntN, 1, 0, 0, true);
                case TdsDataType.Int2:
                    return new TdsTypeInfo(TdsDataType.IntN, 2, 0, 0, true);
                case TdsDataType.Int4:
                    return new TdsTypeInfo(TdsDataType.IntN, 4, 0, 0, true);
                case TdsDataType.Int8:
                    return new TdsTypeInfo(TdsDataType.IntN, 8, 0, 0, true);
                case TdsDataType.Bit:
                    return new TdsTypeInfo(TdsDataType.BitN, 1, 0, 0, true);
                case TdsDataType.Flt4:
                    return new TdsTypeInfo(TdsDataType.FltN, 4, 0, 0, true);
                case TdsDataType.Flt8:
                    return new TdsTypeInfo(TdsDataType.FltN, 8, 0, 0, true);
                case TdsDataType.Money4:
                    return new TdsTypeInfo(TdsDataType.MoneyN, 4, 0, 0, true);
                case TdsDataType.Money:
                    return new TdsTypeInfo(TdsDataType.MoneyN, 8, 0, 0, true);
                case TdsDataType.DateTim4:
                    return new TdsTypeInfo(TdsDataType.DateTimN, 4, 0, 0, true);
                case TdsDataType.DateTime:
                    return new TdsTypeInfo(TdsDataType.DateTimN, 8, 0, 0, true);
                case TdsDataType.IntN:
                case TdsDataType.BitN:
                case TdsDataType.FltN:
                case TdsDataType.MoneyN:
                case TdsDataType.DateTimN:
                case TdsDataType.Guid:
                    return new TdsTypeInfo(token, reader.ReadByte());
                case TdsDataType.DecimalN:
                case TdsDataType.NumericN:
                    {
                        byte length = reader.ReadByte();
                        byte precision = reader.ReadByte();
                        byte scale = reader.ReadByte();
                        return new TdsTypeInfo(TdsDataType.DecimalN, length, precision, scale);
                    }
                case TdsDataType.DateN:
                    return new TdsTypeInfo(token);
                case TdsDataType.TimeN:
                case TdsDataType.DateTime2N:
                case TdsDataType.DateTimeOffsetN:
                    return new TdsTypeInfo(token, 0, 0, reader.ReadByte());
                case TdsDataType.BigVarChar:
                case TdsDataType.BigChar:
                case TdsDataType.NVarChar:
                case TdsDataType.NChar:
                    {
                        ushort length = reader.ReadUInt16();
                        reader.Skip(5); // collation
                        return new TdsTypeInfo(token, length);
                    }
                case TdsDataType.BigVarBinary:
                case TdsDataType.BigBinary:
                    return new TdsTypeInfo(token, reader.ReadUInt16());
                case TdsDataType.Text:
                case TdsDataType.NText:
                    {
                        int length = reader.ReadInt32();
                        reader.Skip(5); // collation
                        return new TdsTypeInfo(token, length);
                    }
                case TdsDataType.Image:
                    return new TdsTypeInfo(token, reader.ReadInt32());
                case TdsDataType.Xml:
                    {
                        byte schemaPresent = reader.ReadByte();
                        if (schemaPresent != 0)
                        {
                            reader.ReadBVarChar();
                            reader.ReadBVarChar();
                            reader.ReadUsVarChar();
                        }
                        return new TdsTypeInfo(token, TdsConstants.PlpMarker);
                    }
                default:
                    throw new SqlErrorException(
                        "The stand-in does not take parameters of TDS type 0x" + token.ToString("X2") + ".", 8016);
            }
        }

        /// <summary>Reads a parameter value as one of the CLR types of Parameter.Value.</summary>
        public object? ReadValue(TdsReader reader)
        {
            switch (Token)
            {
                case TdsDataType.Null:
                    return null;
                case TdsDataType.IntN:
                    {
                        int length = fixedLength ? Length : reader.ReadByte();
                        switch (length)
                        {
                            case 0:
                                return null;
                            case 1:
                                return reader.ReadByte();
                            case 2:
                                return reader.ReadInt16();
                            case 4:
                                return reader.ReadInt32();
                            default:
                                return reader.ReadInt64();
                        }
                    }
                case TdsDataType.BitN:
                    {
                        int length = fixedLength ? Length : reader.ReadByte();
                        return length == 0 ? null : reader.ReadByte() != 0;
                    }
                case TdsDataType.FltN:
                    {
                        int length = fixedLength ? Length : reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        return length == 4 ? reader.ReadSingle() : reader.ReadDouble();
                    }
                case TdsDataType.MoneyN:
                    {
                        int length = fixedLength ? Length : reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        if (length == 4)
                        {
                            return reader.ReadInt32() / 10000m;
                        }
                        long high = reader.ReadInt32();
                        long low = reader.ReadUInt32();
                        return ((high << 32) | low) / 10000m;
                    }
                case TdsDataType.DateTimN:
                    {
                        int length = fixedLength ? Length : reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        if (length == 4)
                        {
                            int smallDays = reader.ReadUInt16();
                            int minutes = reader.ReadUInt16();
                            return SqlDateTimeEpoch.AddDays(smallDays).AddMinutes(minutes);
                        }
                        int days = reader.ReadInt32();
                        uint ticks300 = reader.ReadUInt32();
                        long milliseconds = (long)Math.Round(ticks300 / 0.3, MidpointRounding.AwayFromZero);
                        return SqlDateTimeEpoch.AddDays(days).AddMilliseconds(milliseconds);
                    }
                case TdsDataType.Guid:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : new Guid(reader.ReadBytes(16));
                    }
                case TdsDataType.DecimalN:
                    {
                        int length = reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        bool positive = reader.ReadByte() != 0;
                        byte[] magnitude = reader.ReadBytes(length - 1);
                        return ToDecimal(new BigInteger(magnitude, isUnsigned: true), positive, Scale);
                    }
                case TdsDataType.DateN:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : ReadDate(reader);
                    }
                case TdsDataType.TimeN:
                    {
                        int length = reader.ReadByte();
                        return length == 0 ? null : ReadTime(reader, length, Scale);
                    }
                case TdsDataType.DateTime2N:
                    {
                        int length = reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        TimeSpan time = ReadTime(reader, length - 3, Scale);
                        return ReadDate(reader).Add(time);
                    }
                case TdsDataType.DateTimeOffsetN:
                    {
                        int length = reader.ReadByte();
                        if (length == 0)
                        {
                            return null;
                        }
                        TimeSpan time = ReadTime(reader, length - 5, Scale);
                        DateTime utc = ReadDate(reader).Add(time);
                        short offsetMinutes = reader.ReadInt16();
                        // The contract has no offset type: the local wall-clock time is passed on.
                        return utc.AddMinutes(offsetMinutes);
                    }
                case TdsDataType.BigVarChar:
                case TdsDataType.BigChar:
                case TdsDataType.NVarChar:
                case TdsDataType.NChar:
                case TdsDataType.BigVarBinary:
                case TdsDataType.BigBinary:
                case TdsDataType.Xml:
                    {
                        byte[]? bytes;
                        if (IsPlp)
                        {
                            bytes = ReadPlp(reader);
                        }
                        else
                        {
                            ushort length = reader.ReadUInt16();
                            bytes = length == 0xFFFF ? null : reader.ReadBytes(length);
                        }
                        return DecodeBytes(bytes);
                    }
                case TdsDataType.Text:
                case TdsDataType.NText:
                case TdsDataType.Image:
                    {
                        uint length = reader.ReadUInt32();
                        byte[]? bytes = length == 0xFFFFFFFF ? null : reader.ReadBytes((int)length);
                        return DecodeBytes(bytes);
                    }
                default:
                    throw new SqlErrorException("Unreadable parameter type 0x" + Token.ToString("X2") + ".", 8016);
            }
        }

        private object? DecodeBytes(byte[]? bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            if (Token == TdsDataType.BigVarBinary || Token == TdsDataType.BigBinary || Token == TdsDataType.Image)
            {
                return bytes;
            }
            string text = IsUnicode ? Encoding.Unicode.GetString(bytes) : TdsValues.Ansi.GetString(bytes);
            if (Token == TdsDataType.Xml && text.Length > 0 && text[0] == '\uFEFF')
            {
                // The client sends xml as UTF-16 with a byte-order mark.
                text = text.Substring(1);
            }
            return text;
        }

        private static byte[]? ReadPlp(TdsReader reader)
        {
            ulong total = reader.ReadUInt64();
            if (total == TdsConstants.PlpNull)
            {
                return null;
            }
            var result = new MemoryStream();
            while (true)
            {
                uint chunk = reader.ReadUInt32();
                if (chunk == 0)
                {
                    break;
                }
                result.Write(reader.ReadBytes((int)chunk));
            }
            return result.ToArray();
        }

        private static DateTime ReadDate(TdsReader reader)
        {
            int days = reader.ReadByte() | (reader.ReadByte() << 8) | (reader.ReadByte() << 16);
            return new DateTime(days * TimeSpan.TicksPerDay);
        }

        private static TimeSpan ReadTime(TdsReader reader, int length, byte scale)
        {
            long units = 0;
            for (int i = 0; i < length; i++)
            {
                units |= (long)reader.ReadByte() << (8 * i);
            }
            long factor = Pow10(7 - scale);
            return new TimeSpan(units * factor);
        }

        private static decimal ToDecimal(BigInteger magnitude, bool positive, int scale)
        {
            if (magnitude.GetBitLength() <= 96 && scale <= 28)
            {
                byte[] bytes = new byte[12];
                magnitude.TryWriteBytes(bytes, out _, isUnsigned: true);
                int lo = BitConverter.ToInt32(bytes, 0);
                int mid = BitConverter.ToInt32(bytes, 4);
                int hi = BitConverter.ToInt32(bytes, 8);
                return new decimal(lo, mid, hi, !positive, (byte)scale);
            }
            // Here values wider than 96 bits or with a scale above 28 pass through a double, so
            // they keep only about 15 to 17 significant digits, whereas SQL Server keeps all 38
            // digits of a decimal exactly.
            double value = (double)magnitude / Math.Pow(10, scale);
            return (decimal)(positive ? value : -value);
        }

        private static long Pow10(int exponent)
        {
            long result = 1;
            for (int i = 0; i < exponent; i++)
            {
                result *= 10;
            }
            return result;
        }

        // ---- writing ----

        /// <summary>Writes TYPE_INFO (without the table name of text, ntext and image).</summary>
        public void WriteTypeInfo(TdsWriter writer)
        {
            writer.WriteByte(Token);
            switch (Token)
            {
                case TdsDataType.IntN:
                case TdsDataType.BitN:
                case TdsDataType.FltN:
                case TdsDataType.MoneyN:
                case TdsDataType.DateTimN:
                case TdsDataType.Guid:
                    writer.WriteByte((byte)Length);
                    break;
                case TdsDataType.DecimalN:
                case TdsDataType.NumericN:
                    writer.WriteByte((byte)Length);
                    writer.WriteByte(Precision);
                    writer.WriteByte(Scale);
                    break;
                case TdsDataType.TimeN:
                case TdsDataType.DateTime2N:
                case TdsDataType.DateTimeOffsetN:
                    writer.WriteByte(Scale);
                    break;
                case TdsDataType.BigVarChar:
                case TdsDataType.BigChar:
                case TdsDataType.NVarChar:
                case TdsDataType.NChar:
                    writer.WriteUInt16((ushort)Length);
                    // Every character column gets the same constant collation here, whereas SQL
                    // Server sends the collation of each column.
                    writer.WriteBytes(TdsConstants.Collation);
                    break;
                case TdsDataType.BigVarBinary:
                case TdsDataType.BigBinary:
                    writer.WriteUInt16((ushort)Length);
                    break;
                case TdsDataType.Text:
                case TdsDataType.NText:
                    writer.WriteInt32(Length);
                    // As for the other character types, text and ntext get the same constant
                    // collation rather than the collation of the column.
                    writer.WriteBytes(TdsConstants.Collation);
                    break;
                case TdsDataType.Image:
                    writer.WriteInt32(Length);
                    break;
                case TdsDataType.Xml:
                    writer.WriteByte(0);
                    break;
            }
        }

        /// <summary>Writes a value (as in a ROW or RETURNVALUE token), converting the engine's CLR value.</summary>
        public void WriteValue(TdsWriter writer, object? value)
        {
            if (value is DBNull)
            {
                value = null;
            }
            switch (Token)
            {
                case TdsDataType.Null:
                    return;
                case TdsDataType.IntN:
                    WriteIntN(writer, value);
                    return;
                case TdsDataType.BitN:
                    if (value == null)
                    {
                        writer.WriteByte(0);
                        return;
                    }
                    writer.WriteByte(1);
                    writer.WriteByte(TdsValues.ToBoolean(value) ? (byte)1 : (byte)0);
                    return;
                case TdsDataType.FltN:
                    if (value == null)
                    {
                        writer.WriteByte(0);
                        return;
                    }
                    if (Length == 4)
                    {
                        writer.WriteByte(4);
                        writer.WriteSingle((float)TdsValues.ToDouble(value, "real"));
                    }
                    else
                    {
                        writer.WriteByte(8);
                        writer.WriteDouble(TdsValues.ToDouble(value, "float"));
                    }
                    return;
                case TdsDataType.MoneyN:
                    WriteMoney(writer, value);
                    return;
                case TdsDataType.DateTimN:
                    WriteDateTime(writer, value);
                    return;
                case TdsDataType.DecimalN:
                case TdsDataType.NumericN:
                    WriteDecimal(writer, value);
                    return;
                case TdsDataType.Guid:
                    if (value == null)
                    {
                        writer.WriteByte(0);
                        return;
                    }
                    writer.WriteByte(16);
                    writer.WriteBytes(TdsValues.ToGuid(value).ToByteArray());
                    return;
                case TdsDataType.DateN:
                    if (value == null)
                    {
                        writer.WriteByte(0);
                        return;
                    }
                    writer.WriteByte(3);
                    WriteDate(writer, TdsValues.ToDateTime(value, "date"));
                    return;
                case TdsDataType.TimeN:
                    if (value == null)
                    {
                        writer.WriteByte(0);
                        return;
                    }
                    writer.WriteByte((byte)TimeLength(Scale));
                    WriteTime(writer, TdsValues.ToTimeSpan(value), Scale);
                    return;
                case TdsDataType.DateTime2N:
                    {
                        if (value == null)
                        {
                            writer.WriteByte(0);
                            return;
                        }
                        DateTime dt = TdsValues.ToDateTime(value, "datetime2");
                        writer.WriteByte((byte)(TimeLength(Scale) + 3));
                        WriteTime(writer, dt.TimeOfDay, Scale);
                        WriteDate(writer, dt);
                        return;
                    }
                case TdsDataType.DateTimeOffsetN:
                    {
                        if (value == null)
                        {
                            writer.WriteByte(0);
                            return;
                        }
                        DateTime dt = TdsValues.ToDateTime(value, "datetimeoffset");
                        writer.WriteByte((byte)(TimeLength(Scale) + 5));
                        WriteTime(writer, dt.TimeOfDay, Scale);
                        WriteDate(writer, dt);
                        // The offset is always written as zero, so the client sees the value at
                        // +00:00, whereas SQL Server sends the offset that is stored with the
                        // value.
                        writer.WriteInt16(0);
                        return;
                    }
                case TdsDataType.BigVarChar:
                case TdsDataType.BigChar:
                case TdsDataType.NVarChar:
                case TdsDataType.NChar:
                case TdsDataType.BigVarBinary:
                case TdsDataType.BigBinary:
                case TdsDataType.Xml:
                    WriteVariable(writer, value);
                    return;
                case TdsDataType.Text:
                case TdsDataType.NText:
                case TdsDataType.Image:
                    WriteLongText(writer, value);
                    return;
                default:
                    throw new NotSupportedException("Cannot write TDS type 0x" + Token.ToString("X2") + ".");
            }
        }

        private void WriteIntN(TdsWriter writer, object? value)
        {
            if (value == null)
            {
                writer.WriteByte(0);
                return;
            }
            writer.WriteByte((byte)Length);
            switch (Length)
            {
                case 1:
                    writer.WriteByte((byte)TdsValues.ToInt64InRange(value, "tinyint", 0, 255));
                    break;
                case 2:
                    writer.WriteInt16((short)TdsValues.ToInt64InRange(value, "smallint", short.MinValue, short.MaxValue));
                    break;
                case 4:
                    writer.WriteInt32((int)TdsValues.ToInt64InRange(value, "int", int.MinValue, int.MaxValue));
                    break;
                default:
                    writer.WriteInt64(TdsValues.ToInt64(value, "bigint"));
                    break;
            }
        }

        private void WriteMoney(TdsWriter writer, object? value)
        {
            if (value == null)
            {
                writer.WriteByte(0);
                return;
            }
            decimal amount = decimal.Round(TdsValues.ToDecimal(value, "money"), 4, MidpointRounding.AwayFromZero);
            long scaled;
            try
            {
                scaled = (long)(amount * 10000m);
            }
            catch (OverflowException)
            {
                throw TdsValues.Overflow("money");
            }
            if (Length == 4)
            {
                if (scaled < int.MinValue || scaled > int.MaxValue)
                {
                    throw TdsValues.Overflow("smallmoney");
                }
                writer.WriteByte(4);
                writer.WriteInt32((int)scaled);
                return;
            }
            writer.WriteByte(8);
            writer.WriteInt32((int)(scaled >> 32));
            writer.WriteUInt32(unchecked((uint)scaled));
        }

        private void WriteDateTime(TdsWriter writer, object? value)
        {
            if (value == null)
            {
                writer.WriteByte(0);
                return;
            }
            DateTime dt = TdsValues.ToDateTime(value, Length == 4 ? "smalldatetime" : "datetime");
            if (Length == 4)
            {
                DateTime rounded = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
                if (dt.Second >= 30)
                {
                    rounded = rounded.AddMinutes(1);
                }
                int smallDays = (rounded.Date - SqlDateTimeEpoch).Days;
                if (smallDays < 0 || smallDays > ushort.MaxValue)
                {
                    throw TdsValues.Overflow("smalldatetime");
                }
                writer.WriteByte(4);
                writer.WriteUInt16((ushort)smallDays);
                writer.WriteUInt16((ushort)(rounded.Hour * 60 + rounded.Minute));
                return;
            }
            int days = (dt.Date - SqlDateTimeEpoch).Days;
            long ticks300 = (dt.TimeOfDay.Ticks * 300 + TimeSpan.TicksPerSecond / 2) / TimeSpan.TicksPerSecond;
            if (ticks300 >= 300L * 86400)
            {
                days++;
                ticks300 = 0;
            }
            if (days < -53690 || days > 2958463)
            {
                throw new SqlErrorException(
                    "The conversion of a value to datetime resulted in an out-of-range value.", 242);
            }
            writer.WriteByte(8);
            writer.WriteInt32(days);
            writer.WriteUInt32((uint)ticks300);
        }

        private void WriteDecimal(TdsWriter writer, object? value)
        {
            if (value == null)
            {
                writer.WriteByte(0);
                return;
            }
            decimal d = TdsValues.ToDecimal(value, "decimal");
            int roundTo = Math.Min((int)Scale, 28);
            d = decimal.Round(d, roundTo, MidpointRounding.AwayFromZero);
            int[] bits = decimal.GetBits(d);
            BigInteger magnitude = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
            int valueScale = (bits[3] >> 16) & 0xFF;
            bool negative = bits[3] < 0 && !magnitude.IsZero;
            if (valueScale < Scale)
            {
                magnitude *= BigInteger.Pow(10, Scale - valueScale);
            }
            else if (valueScale > Scale)
            {
                magnitude /= BigInteger.Pow(10, valueScale - Scale);
            }
            if (magnitude >= BigInteger.Pow(10, 38))
            {
                throw TdsValues.Overflow("numeric");
            }
            byte[] bytes = magnitude.ToByteArray(isUnsigned: true, isBigEndian: false);
            int size = Length - 1;
            if (bytes.Length > size)
            {
                size = 16;
            }
            writer.WriteByte((byte)(size + 1));
            writer.WriteByte(negative ? (byte)0 : (byte)1);
            var padded = new byte[size];
            Buffer.BlockCopy(bytes, 0, padded, 0, Math.Min(bytes.Length, size));
            writer.WriteBytes(padded);
        }

        private static int TimeLength(byte scale)
        {
            return scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
        }

        private static void WriteTime(TdsWriter writer, TimeSpan time, byte scale)
        {
            long factor = Pow10(7 - scale);
            long units = (time.Ticks + factor / 2) / factor;
            long maxUnits = TimeSpan.TicksPerDay / factor - 1;
            if (units > maxUnits)
            {
                units = maxUnits;
            }
            if (units < 0)
            {
                units = 0;
            }
            int length = TimeLength(scale);
            for (int i = 0; i < length; i++)
            {
                writer.WriteByte((byte)(units >> (8 * i)));
            }
        }

        private static void WriteDate(TdsWriter writer, DateTime date)
        {
            int days = (int)(date.Date.Ticks / TimeSpan.TicksPerDay);
            writer.WriteByte((byte)days);
            writer.WriteByte((byte)(days >> 8));
            writer.WriteByte((byte)(days >> 16));
        }

        private byte[] EncodeValue(object value)
        {
            switch (Token)
            {
                case TdsDataType.BigVarBinary:
                case TdsDataType.BigBinary:
                case TdsDataType.Image:
                    {
                        byte[] bytes = TdsValues.ToBytes(value);
                        if (Token == TdsDataType.BigBinary && bytes.Length < Length)
                        {
                            Array.Resize(ref bytes, Length);
                        }
                        return bytes;
                    }
                case TdsDataType.NChar:
                    return Encoding.Unicode.GetBytes(TdsValues.ToText(value).PadRight(Length / 2));
                case TdsDataType.BigChar:
                    return TdsValues.Ansi.GetBytes(TdsValues.ToText(value).PadRight(Length));
                case TdsDataType.BigVarChar:
                case TdsDataType.Text:
                    return TdsValues.Ansi.GetBytes(TdsValues.ToText(value));
                default:
                    return Encoding.Unicode.GetBytes(TdsValues.ToText(value));
            }
        }

        private void WriteVariable(TdsWriter writer, object? value)
        {
            if (IsPlp)
            {
                if (value == null)
                {
                    writer.WriteUInt64(TdsConstants.PlpNull);
                    return;
                }
                byte[] data = EncodeValue(value);
                writer.WriteUInt64((ulong)data.Length);
                if (data.Length > 0)
                {
                    writer.WriteUInt32((uint)data.Length);
                    writer.WriteBytes(data);
                }
                writer.WriteUInt32(0);
                return;
            }
            if (value == null)
            {
                writer.WriteUInt16(0xFFFF);
                return;
            }
            byte[] bytes = EncodeValue(value);
            int length = Math.Min(bytes.Length, 0xFFFE);
            if (Token == TdsDataType.NVarChar || Token == TdsDataType.NChar)
            {
                length &= ~1;
            }
            writer.WriteUInt16((ushort)length);
            writer.WriteBytes(new ReadOnlySpan<byte>(bytes, 0, length));
        }

        private static readonly byte[] TextPointer = new byte[16];
        private static readonly byte[] TextTimestamp = new byte[8];

        private void WriteLongText(TdsWriter writer, object? value)
        {
            if (value == null)
            {
                writer.WriteByte(0);
                return;
            }
            byte[] data = EncodeValue(value);
            // Every value shares the same static text pointer and timestamp here, whereas SQL
            // Server sends a pointer and timestamp for the stored value.
            writer.WriteByte((byte)TextPointer.Length);
            writer.WriteBytes(TextPointer);
            writer.WriteBytes(TextTimestamp);
            writer.WriteInt32(data.Length);
            writer.WriteBytes(data);
        }
    }
}
