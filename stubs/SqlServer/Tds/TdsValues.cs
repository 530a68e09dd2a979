// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Conversions from the engine's CLR values to the CLR value a column or parameter type needs.
using System.Globalization;
using System.Text;

namespace SqlServerStandIn.Tds
{
    internal static class TdsValues
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-dd HH:mm:ss.FFFFFFFzzz",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFFZ",
            "yyyy-MM-dd HH:mm",
            "yyyy-MM-ddTHH:mm",
            "yyyy-MM-dd",
            "yyyyMMdd",
            "yyyyMMdd HH:mm:ss.FFFFFFF",
            "yyyy/MM/dd HH:mm:ss.FFFFFFF",
            "yyyy/MM/dd",
        };

        static TdsValues()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Ansi = Encoding.GetEncoding(936);
        }

        /// <summary>Code page 936, the one of Chinese_PRC collations, for varchar/char/text.</summary>
        public static Encoding Ansi { get; }

        public static long ToInt64(object value, string typeName)
        {
            switch (value)
            {
                case long l:
                    return l;
                case int i:
                    return i;
                case short s:
                    return s;
                case byte b:
                    return b;
                case bool flag:
                    return flag ? 1 : 0;
                case decimal d:
                    return CheckedInt64(() => (long)decimal.Truncate(d), typeName);
                case double dbl:
                    return CheckedInt64(() => checked((long)Math.Truncate(dbl)), typeName);
                case float f:
                    return CheckedInt64(() => checked((long)Math.Truncate(f)), typeName);
                case string text:
                    {
                        string t = text.Trim();
                        if (long.TryParse(t, NumberStyles.Integer, Invariant, out long parsed))
                        {
                            return parsed;
                        }
                        // A string with a fraction, such as '1.5', is parsed here as a decimal and
                        // truncated to 1, whereas SQL Server rejects such a string for an integer
                        // type with error 245.
                        if (decimal.TryParse(t, NumberStyles.Float, Invariant, out decimal dec))
                        {
                            return CheckedInt64(() => (long)decimal.Truncate(dec), typeName);
                        }
                        throw ConversionFailed(text, typeName);
                    }
                default:
                    try
                    {
                        return Convert.ToInt64(value, Invariant);
                    }
                    catch (Exception)
                    {
                        throw ConversionFailed(value, typeName);
                    }
            }
        }

        public static long ToInt64InRange(object value, string typeName, long min, long max)
        {
            long v = ToInt64(value, typeName);
            if (v < min || v > max)
            {
                throw Overflow(typeName);
            }
            return v;
        }

        public static bool ToBoolean(object value)
        {
            switch (value)
            {
                case bool flag:
                    return flag;
                case string text:
                    {
                        string t = text.Trim();
                        if (string.Equals(t, "true", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        if (string.Equals(t, "false", StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                        if (decimal.TryParse(t, NumberStyles.Float, Invariant, out decimal d))
                        {
                            return d != 0;
                        }
                        throw ConversionFailed(text, "bit");
                    }
                default:
                    return ToDecimal(value, "bit") != 0;
            }
        }

        public static decimal ToDecimal(object value, string typeName)
        {
            try
            {
                switch (value)
                {
                    case decimal d:
                        return d;
                    case double dbl:
                        return (decimal)dbl;
                    case float f:
                        return (decimal)f;
                    case bool flag:
                        return flag ? 1 : 0;
                    case string text:
                        {
                            if (decimal.TryParse(text.Trim(), NumberStyles.Float, Invariant, out decimal parsed))
                            {
                                return parsed;
                            }
                            throw ConversionFailed(text, typeName);
                        }
                    default:
                        return Convert.ToDecimal(value, Invariant);
                }
            }
            catch (OverflowException)
            {
                throw Overflow(typeName);
            }
            catch (InvalidCastException)
            {
                throw ConversionFailed(value, typeName);
            }
        }

        public static double ToDouble(object value, string typeName)
        {
            switch (value)
            {
                case double d:
                    return d;
                case float f:
                    return f;
                case decimal dec:
                    return (double)dec;
                case bool flag:
                    return flag ? 1 : 0;
                case string text:
                    {
                        if (double.TryParse(text.Trim(), NumberStyles.Float, Invariant, out double parsed))
                        {
                            return parsed;
                        }
                        throw ConversionFailed(text, typeName);
                    }
                default:
                    try
                    {
                        return Convert.ToDouble(value, Invariant);
                    }
                    catch (Exception)
                    {
                        throw ConversionFailed(value, typeName);
                    }
            }
        }

        public static DateTime ToDateTime(object value, string typeName)
        {
            switch (value)
            {
                case DateTime dt:
                    return dt;
                case DateTimeOffset dto:
                    return dto.DateTime;
                case TimeSpan ts:
                    return new DateTime(1900, 1, 1).Add(ts);
                case string text:
                    {
                        string t = text.Trim();
                        if (DateTime.TryParseExact(t, DateFormats, Invariant, DateTimeStyles.AllowWhiteSpaces, out DateTime exact))
                        {
                            return exact;
                        }
                        if (DateTime.TryParse(t, Invariant, DateTimeStyles.AllowWhiteSpaces, out DateTime loose))
                        {
                            return loose;
                        }
                        throw new SqlErrorException(
                            "Conversion failed when converting date and/or time from character string.", 241);
                    }
                // SQL Server reads a number as days since 1900-01-01 only for datetime and
                // smalldatetime, and refuses an explicit conversion of a number to date or
                // datetime2; this stub converts a number for whatever typeName it is given.
                case long:
                case int:
                case short:
                case byte:
                case double:
                case float:
                case decimal:
                    // SQL Server reads a number as days since 1900-01-01.
                    return new DateTime(1900, 1, 1).AddDays(ToDouble(value, typeName));
                default:
                    throw ConversionFailed(value, typeName);
            }
        }

        public static TimeSpan ToTimeSpan(object value)
        {
            switch (value)
            {
                case TimeSpan ts:
                    return ts;
                case DateTime dt:
                    return dt.TimeOfDay;
                case string text:
                    {
                        string t = text.Trim();
                        if (TimeSpan.TryParse(t, Invariant, out TimeSpan parsed) && parsed >= TimeSpan.Zero
                            && parsed < TimeSpan.FromDays(1))
                        {
                            return parsed;
                        }
                        return ToDateTime(t, "time").TimeOfDay;
                    }
                default:
                    return ToDateTime(value, "time").TimeOfDay;
            }
        }

        public static Guid ToGuid(object value)
        {
            switch (value)
            {
                case Guid g:
                    return g;
                case byte[] bytes when bytes.Length == 16:
                    return new Guid(bytes);
                case string text:
                    {
                        if (Guid.TryParse(text.Trim(), out Guid parsed))
                        {
                            return parsed;
                        }
                        throw new SqlErrorException(
                            "Conversion failed when converting from a character string to uniqueidentifier.", 8169);
                    }
                default:
                    throw ConversionFailed(value, "uniqueidentifier");
            }
        }

        public static string ToText(object value)
        {
            switch (value)
            {
                case string s:
                    return s;
                case bool flag:
                    return flag ? "1" : "0";
                case DateTime dt:
                    // SQL Server's default conversion of datetime to text uses style 0 (month
                    // name, day, year, 12-hour time); this stub always writes the 'yyyy-MM-dd
                    // HH:mm:ss.fff' form instead.
                    return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", Invariant);
                case TimeSpan ts:
                    return ts.ToString("hh\\:mm\\:ss\\.fffffff", Invariant);
                case Guid g:
                    return g.ToString().ToUpperInvariant();
                case double d:
                    // SQL Server's default float-to-text conversion keeps at most six significant
                    // digits and can switch to exponent form, whereas "R" here keeps every digit
                    // needed to round-trip.
                    return d.ToString("R", Invariant);
                case float f:
                    return f.ToString("R", Invariant);
                case byte[] bytes:
                    // SQL Server casting binary to a character type reinterprets the bytes as
                    // characters, and gives '0x' hex text only with CONVERT style 1; this stub
                    // always gives the hex form.
                    return "0x" + Convert.ToHexString(bytes);
                case IFormattable formattable:
                    return formattable.ToString(null, Invariant);
                default:
                    return value.ToString() ?? "";
            }
        }

        public static byte[] ToBytes(object value)
        {
            switch (value)
            {
                case byte[] bytes:
                    return bytes;
                case string s:
                    // Every string becomes UTF-16LE bytes here, which matches nvarchar, while SQL
                    // Server converts a varchar value to binary as its code-page bytes.
                    return Encoding.Unicode.GetBytes(s);
                case Guid g:
                    return g.ToByteArray();
                case bool flag:
                    return new[] { flag ? (byte)1 : (byte)0 };
                case byte b:
                    return new[] { b };
                case short sh:
                    return BigEndian(sh, 2);
                case int i:
                    return BigEndian(i, 4);
                case long l:
                    return BigEndian(l, 8);
                default:
                    throw ConversionFailed(value, "varbinary");
            }
        }

        private static byte[] BigEndian(long value, int size)
        {
            var result = new byte[size];
            for (int i = size - 1; i >= 0; i--)
            {
                result[i] = (byte)value;
                value >>= 8;
            }
            return result;
        }

        private static long CheckedInt64(Func<long> convert, string typeName)
        {
            try
            {
                return convert();
            }
            catch (OverflowException)
            {
                throw Overflow(typeName);
            }
        }

        public static SqlErrorException ConversionFailed(object value, string typeName)
        {
            string shown = value is string s ? s : ToText(value);
            // SQL Server names the source type in this message, as in 'the varchar value', whereas
            // this stub always writes just 'the value'.
            return new SqlErrorException(
                "Conversion failed when converting the value '" + shown + "' to data type " + typeName + ".", 245);
        }

        public static SqlErrorException Overflow(string typeName)
        {
            return new SqlErrorException(
                "Arithmetic overflow error converting expression to data type " + typeName + ".", 8115);
        }
    }
}
