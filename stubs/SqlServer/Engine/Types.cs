// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// SQL Server types: how they are named, stored in SQLite, converted and handed back as CLR values.
//
// Storage in SQLite: integers and bit as INTEGER; decimal, money, float and real as REAL (results
// rounded to their scale); datetime as TEXT 'yyyy-MM-dd HH:mm:ss.fff', date as 'yyyy-MM-dd',
// time as 'HH:mm:ss.fff'; strings as TEXT; uniqueidentifier as upper-case TEXT; binary as BLOB.
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal static class SqlTypes
    {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public const string DateFormat = "yyyy-MM-dd";
        public const string TimeFormat = "HH:mm:ss.fff";

        public static SqlTypeInfo Int => new SqlTypeInfo(SqlType.Int);
        public static SqlTypeInfo BigInt => new SqlTypeInfo(SqlType.BigInt);
        public static SqlTypeInfo Bit => new SqlTypeInfo(SqlType.Bit);
        public static SqlTypeInfo Float => new SqlTypeInfo(SqlType.Float);
        public static SqlTypeInfo DateTime => new SqlTypeInfo(SqlType.DateTime);
        public static SqlTypeInfo NVarChar(int length) => new SqlTypeInfo(SqlType.NVarChar, length);
        public static SqlTypeInfo VarChar(int length) => new SqlTypeInfo(SqlType.VarChar, length);
        public static SqlTypeInfo Decimal(int precision, int scale) =>
            new SqlTypeInfo(SqlType.Decimal, 0, (byte)Math.Min(38, precision), (byte)Math.Min(38, scale));

        public static bool IsString(SqlTypeInfo? t) => t != null && (t.Type == SqlType.NVarChar || t.Type == SqlType.VarChar
            || t.Type == SqlType.NChar || t.Type == SqlType.Char || t.Type == SqlType.NText || t.Type == SqlType.Text);

        public static bool IsUnicode(SqlTypeInfo? t) => t != null && (t.Type == SqlType.NVarChar || t.Type == SqlType.NChar || t.Type == SqlType.NText);

        public static bool IsInteger(SqlTypeInfo? t) => t != null && (t.Type == SqlType.Int || t.Type == SqlType.BigInt
            || t.Type == SqlType.SmallInt || t.Type == SqlType.TinyInt || t.Type == SqlType.Bit);

        public static bool IsExact(SqlTypeInfo? t) => t != null && (t.Type == SqlType.Decimal || t.Type == SqlType.Money);

        public static bool IsApprox(SqlTypeInfo? t) => t != null && (t.Type == SqlType.Float || t.Type == SqlType.Real);

        public static bool IsNumeric(SqlTypeInfo? t) => IsInteger(t) || IsExact(t) || IsApprox(t);

        public static bool IsDateLike(SqlTypeInfo? t) => t != null && (t.Type == SqlType.DateTime || t.Type == SqlType.Date
            || t.Type == SqlType.DateTime2 || t.Type == SqlType.Time);

        public static bool IsBinary(SqlTypeInfo? t) => t != null && (t.Type == SqlType.VarBinary || t.Type == SqlType.Binary || t.Type == SqlType.Image);

        /// <summary>SQL Server's data type precedence: higher wins in an expression.</summary>
        public static int Precedence(SqlTypeInfo? t)
        {
            if (t == null)
            {
                return -1;
            }
            switch (t.Type)
            {
                case SqlType.DateTime2: return 30;
                case SqlType.DateTime: return 29;
                case SqlType.Date: return 28;
                case SqlType.Time: return 27;
                case SqlType.Float: return 26;
                case SqlType.Real: return 25;
                case SqlType.Decimal: return 24;
                case SqlType.Money: return 23;
                case SqlType.BigInt: return 22;
                case SqlType.Int: return 21;
                case SqlType.SmallInt: return 20;
                case SqlType.TinyInt: return 19;
                case SqlType.Bit: return 18;
                case SqlType.NText: return 17;
                case SqlType.Text: return 16;
                case SqlType.Image: return 15;
                case SqlType.UniqueIdentifier: return 14;
                case SqlType.NVarChar: return 13;
                case SqlType.NChar: return 12;
                case SqlType.VarChar: return 11;
                case SqlType.Char: return 10;
                case SqlType.VarBinary: return 9;
                default: return 8;
            }
        }

        public static SqlTypeInfo Higher(SqlTypeInfo? a, SqlTypeInfo? b)
        {
            if (a == null)
            {
                return b ?? Int;
            }
            if (b == null)
            {
                return a;
            }
            return Precedence(a) >= Precedence(b) ? a : b;
        }

        public static SqlTypeInfo Copy(SqlTypeInfo t) => new SqlTypeInfo(t.Type, t.Length, t.Precision, t.Scale);

        /// <summary>Facets that SQL Server can send: lengths within 4000/8000 or max, precision 1-38.</summary>
        public static SqlTypeInfo ForWire(SqlTypeInfo t)
        {
            SqlTypeInfo r = Copy(t);
            switch (r.Type)
            {
                case SqlType.NVarChar:
                case SqlType.NChar:
                    if (r.Length == 0)
                    {
                        r.Length = 1;
                    }
                    if (r.Length > 4000)
                    {
                        r.Type = SqlType.NVarChar;
                        r.Length = -1;
                    }
                    break;
                case SqlType.VarChar:
                case SqlType.Char:
                case SqlType.VarBinary:
                case SqlType.Binary:
                    if (r.Length == 0)
                    {
                        r.Length = 1;
                    }
                    if (r.Length > 8000)
                    {
                        r.Type = r.Type == SqlType.Binary || r.Type == SqlType.VarBinary ? SqlType.VarBinary : SqlType.VarChar;
                        r.Length = -1;
                    }
                    break;
                case SqlType.Decimal:
                    if (r.Precision == 0)
                    {
                        r.Precision = 18;
                    }
                    if (r.Precision > 38)
                    {
                        r.Precision = 38;
                    }
                    if (r.Scale > r.Precision)
                    {
                        r.Scale = r.Precision;
                    }
                    break;
                case SqlType.Money:
                    r.Precision = 19;
                    r.Scale = 4;
                    break;
            }
            return r;
        }

        /// <summary>Type name as written in DDL, e.g. nvarchar(50), decimal(18,4), nvarchar(max).</summary>
        public static string ToDeclared(SqlTypeInfo t)
        {
            string name = t.Type.ToString().ToLowerInvariant();
            switch (t.Type)
            {
                case SqlType.NVarChar:
                case SqlType.VarChar:
                case SqlType.NChar:
                case SqlType.Char:
                case SqlType.VarBinary:
                case SqlType.Binary:
                    return name + "(" + (t.Length < 0 ? "-1" : t.Length.ToString(Inv)) + ")";
                case SqlType.Decimal:
                    return "decimal(" + t.Precision + "," + t.Scale + ")";
                default:
                    return name;
            }
        }

        /// <summary>Reads back a declared type (as stored in SQLite's schema).</summary>
        public static SqlTypeInfo ParseDeclared(string declared)
        {
            string s = declared.Trim().ToLowerInvariant();
            string baseName = s;
            var args = new List<int>();
            int p = s.IndexOf('(');
            if (p >= 0)
            {
                baseName = s.Substring(0, p).Trim();
                foreach (string a in s.Substring(p + 1).TrimEnd(')', ' ').Split(','))
                {
                    string x = a.Trim();
                    args.Add(x == "max" ? -1 : int.TryParse(x, NumberStyles.Integer, Inv, out int v) ? v : 0);
                }
            }
            int a0 = args.Count > 0 ? args[0] : 0;
            int a1 = args.Count > 1 ? args[1] : 0;
            switch (baseName)
            {
                case "int": return Int;
                case "integer": return Int;
                case "bigint": return BigInt;
                case "smallint": return new SqlTypeInfo(SqlType.SmallInt);
                case "tinyint": return new SqlTypeInfo(SqlType.TinyInt);
                case "bit": return Bit;
                case "decimal":
                case "numeric": return Decimal(args.Count > 0 ? a0 : 18, a1);
                case "money": return new SqlTypeInfo(SqlType.Money, 0, 19, 4);
                case "smallmoney": return new SqlTypeInfo(SqlType.Money, 0, 10, 4);
                case "float": return Float;
                case "real": return new SqlTypeInfo(SqlType.Real);
                case "datetime":
                // smalldatetime is read back as datetime, so it keeps whole milliseconds and
                // datetime's range. SQL Server's smalldatetime rounds to the minute and covers
                // only 1900 to 2079.
                case "smalldatetime": return DateTime;
                case "date": return new SqlTypeInfo(SqlType.Date);
                case "time": return new SqlTypeInfo(SqlType.Time);
                case "datetime2":
                // datetimeoffset becomes datetime2 here, and its time-zone offset is dropped. SQL
                // Server keeps the offset as part of the value.
                case "datetimeoffset": return new SqlTypeInfo(SqlType.DateTime2, 0, 0, 7);
                case "nvarchar": return NVarChar(args.Count > 0 ? a0 : 1);
                case "varchar": return VarChar(args.Count > 0 ? a0 : 1);
                case "nchar": return new SqlTypeInfo(SqlType.NChar, args.Count > 0 ? a0 : 1);
                case "char": return new SqlTypeInfo(SqlType.Char, args.Count > 0 ? a0 : 1);
                case "ntext": return new SqlTypeInfo(SqlType.NText, -1);
                case "text": return new SqlTypeInfo(SqlType.Text, -1);
                case "xml": return NVarChar(-1);
                case "sysname": return NVarChar(128);
                case "uniqueidentifier": return new SqlTypeInfo(SqlType.UniqueIdentifier);
                case "varbinary": return new SqlTypeInfo(SqlType.VarBinary, args.Count > 0 ? a0 : 1);
                case "binary": return new SqlTypeInfo(SqlType.Binary, args.Count > 0 ? a0 : 1);
                case "image": return new SqlTypeInfo(SqlType.Image, -1);
                case "timestamp":
                case "rowversion": return new SqlTypeInfo(SqlType.Binary, 8);
                case "real affinity": return Float;
                // A type name that is not listed falls back to nvarchar(4000). SQL Server instead
                // rejects a data type it cannot find.
                default: return NVarChar(4000);
            }
        }

        /// <summary>The type of a ScriptDom data type reference (CAST target, DECLARE, column).</summary>
        public static SqlTypeInfo FromReference(DataTypeReference dt, bool castTarget = false)
        {
            if (dt is SqlDataTypeReference sdt)
            {
                var args = new List<int>();
                foreach (Literal l in sdt.Parameters)
                {
                    args.Add(l is MaxLiteral || string.Equals(l.Value, "max", StringComparison.OrdinalIgnoreCase)
                        ? -1 : int.TryParse(l.Value, NumberStyles.Integer, Inv, out int v) ? v : 0);
                }
                string name = sdt.SqlDataTypeOption.ToString().ToLowerInvariant();
                bool isStringType = name == "nvarchar" || name == "varchar" || name == "nchar" || name == "char"
                    || name == "varbinary" || name == "binary";
                if (args.Count == 0 && isStringType)
                {
                    args.Add(castTarget ? 30 : 1);
                }
                if (name == "decimal" || name == "numeric")
                {
                    if (args.Count == 0)
                    {
                        args.Add(18);
                    }
                }
                string text = name + (args.Count > 0 ? "(" + string.Join(",", args) + ")" : "");
                return ParseDeclared(text);
            }
            if (dt is XmlDataTypeReference)
            {
                return NVarChar(-1);
            }
            if (dt is UserDataTypeReference udt)
            {
                return ParseDeclared(udt.Name.BaseIdentifier.Value);
            }
            return NVarChar(4000);
        }

        // ---------------------------------------------------------------- values

        public static string FormatDateTime(DateTime d) => d.ToString(DateTimeFormat, Inv);

        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss.FFFFFFF",
            "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss.fff",
            "yyyy.MM.dd", "yyyy-M-d", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy/M/d", "yyyy/M/d H:m:s", "yyyy/M/d H:m",
            "yyyy-M-d H:m:s.fff", "yyyy/M/d H:m:s.fff", "MM/dd/yyyy", "M/d/yyyy", "MM/dd/yyyy HH:mm:ss", "M/d/yyyy H:m:s",
            "MMM d yyyy h:mmtt", "MMM d yyyy  h:mmtt", "MMM  d yyyy  h:mmtt", "MMM dd yyyy hh:mmtt", "HH:mm:ss", "HH:mm:ss.fff", "HH:mm",
            "yyyy-MM-ddTHH:mm:ssK", "yyyy-MM-ddTHH:mm:ss.fffK", "yyyy年M月d日", "yyyy-MM-dd tt h:mm:ss", "yyyy/M/d tt h:mm:ss"
        };

        public static bool TryParseDateTime(string s, out DateTime d)
        {
            s = s.Trim();
            if (s.Length == 0)
            {
                d = new DateTime(1900, 1, 1);
                return true;
            }
            if (System.DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d))
            {
                if (d.Year == 1 && d.Month == 1 && d.Day == 1)
                {
                    d = new DateTime(1900, 1, 1) + d.TimeOfDay;
                }
                return true;
            }
            return System.DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d);
        }

        public static string TypeDisplayName(SqlTypeInfo t)
        {
            switch (t.Type)
            {
                case SqlType.Decimal: return "numeric";
                default: return t.Type.ToString().ToLowerInvariant();
            }
        }

        private static SqlErrorException ConversionFailed(object value, SqlTypeInfo? from, SqlTypeInfo to)
        {
            if (IsNumeric(to) && !IsInteger(to))
            {
                return new SqlErrorException("Error converting data type " + (from != null ? TypeDisplayName(from) : "varchar") + " to " + TypeDisplayName(to) + ".", 8114);
            }
            if (IsDateLike(to))
            {
                return new SqlErrorException("Conversion failed when converting date and/or time from character string.", 241);
            }
            return new SqlErrorException("Conversion failed when converting the " + (from != null ? TypeDisplayName(from) : "varchar")
                + " value '" + System.Convert.ToString(value, Inv) + "' to data type " + TypeDisplayName(to) + ".", 245);
        }

        /// <summary>Guess the type of a stored value whose expression type is unknown.</summary>
        public static SqlTypeInfo TypeOfStorage(object? v)
        {
            switch (v)
            {
                case long l: return l >= int.MinValue && l <= int.MaxValue ? Int : BigInt;
                case double: return Float;
                case byte[]: return new SqlTypeInfo(SqlType.VarBinary, -1);
                default: return NVarChar(4000);
            }
        }

        /// <summary>CAST/CONVERT semantics on stored values (see the file header for the storage forms).</summary>
        public static object? Convert(object? v, SqlTypeInfo? from, SqlTypeInfo to, int style = -1)
        {
            if (v == null || v is DBNull)
            {
                return null;
            }
            from ??= TypeOfStorage(v);
            switch (to.Type)
            {
                case SqlType.Bit:
                    {
                        if (v is string bs)
                        {
                            string t = bs.Trim();
                            if (t.Equals("true", StringComparison.OrdinalIgnoreCase))
                            {
                                return 1L;
                            }
                            if (t.Equals("false", StringComparison.OrdinalIgnoreCase))
                            {
                                return 0L;
                            }
                        }
                        double d = ToDouble(v, from, to);
                        return d != 0 ? 1L : 0L;
                    }
                case SqlType.TinyInt:
                case SqlType.SmallInt:
                case SqlType.Int:
                case SqlType.BigInt:
                    {
                        long r;
                        if (v is long l)
                        {
                            r = l;
                        }
                        else if (v is double dd)
                        {
                            r = (long)Math.Truncate(dd);
                        }
                        else if (v is string s)
                        {
                            string t = s.Trim();
                            if (t.Length == 0)
                            {
                                r = 0;
                            }
                            else if (!long.TryParse(t, NumberStyles.AllowLeadingSign, Inv, out r))
                            {
                                if (IsDateLike(from) && TryParseDateTime(t, out DateTime dt))
                                {
                                    r = (long)Math.Round((dt - new DateTime(1900, 1, 1)).TotalDays);
                                }
                                else
                                {
                                    throw ConversionFailed(v, from, to);
                                }
                            }
                        }
                        else
                        {
                            throw ConversionFailed(v, from, to);
                        }
                        if ((to.Type == SqlType.Int && (r < int.MinValue || r > int.MaxValue))
                            || (to.Type == SqlType.SmallInt && (r < short.MinValue || r > short.MaxValue))
                            || (to.Type == SqlType.TinyInt && (r < 0 || r > 255)))
                        {
                            throw new SqlErrorException("Arithmetic overflow error converting expression to data type " + TypeDisplayName(to) + ".", 8115);
                        }
                        return r;
                    }
                case SqlType.Decimal:
                case SqlType.Money:
                    {
                        double d = ToDouble(v, from, to);
                        // Only the rounding to scale is applied, with no check against precision.
                        // SQL Server raises arithmetic overflow 8115 when the integer digits
                        // exceed precision minus scale, for example 12345 cast to decimal(3,0).
                        // The value also passes through double, so it keeps about 15 to 17
                        // significant digits, while a SQL Server decimal holds up to 38 digits
                        // exactly.
                        return Math.Round(d, to.Type == SqlType.Money ? 4 : to.Scale, MidpointRounding.AwayFromZero);
                    }
                case SqlType.Float:
                case SqlType.Real:
                    // A real target is returned as a full double here. SQL Server's real is a
                    // 4-byte single-precision value.
                    return ToDouble(v, from, to);
                case SqlType.DateTime:
                case SqlType.DateTime2:
                case SqlType.Date:
                case SqlType.Time:
                    {
                        DateTime d;
                        if (v is string s)
                        {
                            if (!TryParseDateTime(s, out d))
                            {
                                throw ConversionFailed(v, from, to);
                            }
                        }
                        else if (v is long || v is double)
                        {
                            // Numbers are turned into days since 1900-01-01 for all four date and
                            // time types. SQL Server allows this only for datetime and
                            // smalldatetime, and refuses an explicit conversion from int to date,
                            // time or datetime2.
                            d = new DateTime(1900, 1, 1).AddDays(ToDouble(v, from, to));
                        }
                        else
                        {
                            throw ConversionFailed(v, from, to);
                        }
                        return StoreDate(d, to);
                    }
                case SqlType.UniqueIdentifier:
                    {
                        if (v is byte[] gb && gb.Length == 16)
                        {
                            return new Guid(gb).ToString("D").ToUpperInvariant();
                        }
                        if (Guid.TryParse(System.Convert.ToString(v, Inv)?.Trim(), out Guid g))
                        {
                            return g.ToString("D").ToUpperInvariant();
                        }
                        throw new SqlErrorException("Conversion failed when converting from a character string to uniqueidentifier.", 8169);
                    }
                case SqlType.VarBinary:
                case SqlType.Binary:
                case SqlType.Image:
                    {
                        // A byte array is returned unchanged, whatever the target length. SQL
                        // Server pads binary(n) with zeros to n bytes and cuts longer values to n.
                        if (v is byte[])
                        {
                            return v;
                        }
                        if (v is string s)
                        {
                            // Non-Unicode text is encoded as UTF-8 here. SQL Server uses the code
                            // page of the collation, so characters outside ASCII give different
                            // bytes.
                            return IsUnicode(from) ? Encoding.Unicode.GetBytes(s) : Encoding.UTF8.GetBytes(s);
                        }
                        if (v is long l)
                        {
                            // Every integer becomes 4 big-endian bytes here, whatever its source
                            // type. This matches SQL Server for int, but SQL Server gives 8 bytes
                            // for bigint, 2 for smallint and 1 for tinyint. A bigint above the int
                            // range loses its high bits here.
                            byte[] b = BitConverter.GetBytes((int)l);
                            Array.Reverse(b);
                            return b;
                        }
                        return Encoding.UTF8.GetBytes(System.Convert.ToString(v, Inv) ?? "");
                    }
                default:
                    {
                        string s = ToText(v, from, style);
                        int max = to.Length;
                        if (max > 0 && s.Length > max)
                        {
                            s = s.Substring(0, max);
                        }
                        if ((to.Type == SqlType.NChar || to.Type == SqlType.Char) && max > 0 && s.Length < max)
                        {
                            s = s.PadRight(max);
                        }
                        return s;
                    }
            }
        }

        public static string StoreDate(DateTime d, SqlTypeInfo to)
        {
            switch (to.Type)
            {
                case SqlType.Date: return d.ToString(DateFormat, Inv);
                case SqlType.Time: return d.ToString(TimeFormat, Inv);
                // datetime and datetime2 are both cut to whole milliseconds by the format. SQL
                // Server rounds datetime to .000, .003 or .007 second steps, and keeps up to seven
                // fractional digits in datetime2.
                default: return d.ToString(DateTimeFormat, Inv);
            }
        }

        private static double ToDouble(object v, SqlTypeInfo from, SqlTypeInfo to)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return d;
                case string s:
                    {
                        string t = s.Trim();
                        if (t.Length == 0 && IsApprox(to))
                        {
                            return 0;
                        }
                        if (double.TryParse(t, NumberStyles.Float, Inv, out double r))
                        {
                            return r;
                        }
                        if (IsDateLike(from) && TryParseDateTime(t, out DateTime dt))
                        {
                            return (dt - new DateTime(1900, 1, 1)).TotalDays;
                        }
                        throw ConversionFailed(v, from, to);
                    }
                default: throw ConversionFailed(v, from, to);
            }
        }

        /// <summary>A stored value as text the way SQL Server converts it to (n)varchar.</summary>
        public static string ToText(object v, SqlTypeInfo? from, int style = -1)
        {
            from ??= TypeOfStorage(v);
            // The style argument only affects strings of a date-like type. SQL Server also applies
            // CONVERT styles to float, money and binary sources, for example style 1 for binary
            // giving '0x41'.
            switch (v)
            {
                case string s:
                    if (IsDateLike(from) && TryParseDateTime(s, out DateTime d))
                    {
                        return FormatDateStyle(d, from, style);
                    }
                    return s;
                case long l:
                    if (from.Type == SqlType.Decimal || from.Type == SqlType.Money)
                    {
                        return FormatDecimal(l, from);
                    }
                    return l.ToString(Inv);
                case double dbl:
                    if (from.Type == SqlType.Decimal || from.Type == SqlType.Money)
                    {
                        return FormatDecimal(dbl, from);
                    }
                    if (IsInteger(from))
                    {
                        return ((long)dbl).ToString(Inv);
                    }
                    // Up to 14 decimals are written here, with scientific notation only from 1e15
                    // up or below 1e-4. SQL Server's default float-to-varchar conversion keeps at
                    // most six significant digits and switches to scientific form sooner, so
                    // 123456789e0 becomes 1.23457e+008.
                    return FormatFloat(dbl);
                case byte[] b:
                    return IsUnicode(from) ? Encoding.Unicode.GetString(b) : Encoding.UTF8.GetString(b);
                default:
                    return System.Convert.ToString(v, Inv) ?? "";
            }
        }

        public static string FormatDecimal(double d, SqlTypeInfo t)
        {
            int scale = t.Type == SqlType.Money ? 2 : t.Scale;
            decimal m = RoundDecimal(d, t.Type == SqlType.Money ? 4 : t.Scale);
            return m.ToString("F" + scale, Inv);
        }

        public static decimal RoundDecimal(double d, int scale)
        {
            decimal m;
            try
            {
                m = (decimal)d;
            }
            catch (OverflowException)
            {
                throw new SqlErrorException("Arithmetic overflow error converting float to data type numeric.", 8115);
            }
            return Math.Round(m, Math.Min(28, scale), MidpointRounding.AwayFromZero);
        }

        public static string FormatFloat(double d)
        {
            if (Math.Abs(d) >= 1e15 || (d != 0 && Math.Abs(d) < 1e-4))
            {
                return d.ToString("0.#####e+0", Inv);
            }
            return d.ToString("0.##############", Inv);
        }

        public static string FormatDateStyle(DateTime d, SqlTypeInfo from, int style)
        {
            if (style < 0)
            {
                if (from.Type == SqlType.Date)
                {
                    return d.ToString("yyyy-MM-dd", Inv);
                }
                if (from.Type == SqlType.Time)
                {
                    return d.ToString("HH:mm:ss.fffffff", Inv);
                }
                if (from.Type == SqlType.DateTime2)
                {
                    return d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", Inv);
                }
                style = 0;
            }
            switch (style)
            {
                case 0: return d.ToString("MMM ", Inv) + d.Day.ToString(Inv).PadLeft(2) + d.ToString(" yyyy ", Inv)
                        + d.ToString("h:mm", Inv).PadLeft(5) + d.ToString("tt", Inv);
                case 12: return d.ToString("yyMMdd", Inv);
                case 112: return d.ToString("yyyyMMdd", Inv);
                case 120: return d.ToString("yyyy-MM-dd HH:mm:ss", Inv);
                case 23: return d.ToString("yyyy-MM-dd", Inv);
                // Only styles 0, 12, 23, 112 and 120 are known here, and any other style raises
                // error 40000. SQL Server accepts many more date styles, such as 101, 103, 121 and
                // 126.
                default: throw new SqlErrorException("The stand-in does not support the date style " + style + ".", 40000);
            }
        }

        /// <summary>A CLR value (as RPC parameters carry them) to its stored form for type t.</summary>
        public static object? ToStorage(object? v, SqlTypeInfo t)
        {
            switch (v)
            {
                case null:
                case DBNull:
                    return null;
                case bool b: return b ? 1L : 0L;
                case byte x: return (long)x;
                case short x: return (long)x;
                case int x: return (long)x;
                case long x: return x;
                // A decimal parameter is stored as a double, so digits beyond about 15 to 17
                // significant are lost. SQL Server keeps all digits up to the column's precision.
                case decimal x: return (double)x;
                case double x: return x;
                case float x: return (double)x;
                case DateTime d: return StoreDate(d, IsDateLike(t) ? t : DateTime);
                // A TimeSpan is stored to whole milliseconds. SQL Server's time keeps up to seven
                // fractional digits.
                case TimeSpan ts: return new DateTime(1900, 1, 1).Add(ts).ToString(TimeFormat, Inv);
                case Guid g: return g.ToString("D").ToUpperInvariant();
                case byte[] bytes: return bytes;
                case string s: return s;
                default: return System.Convert.ToString(v, Inv);
            }
        }

        /// <summary>A stored value to the CLR value handed to the front end for type t.</summary>
        public static object? FromStorage(object? v, SqlTypeInfo t)
        {
            if (v == null || v is DBNull)
            {
                return null;
            }
            SqlTypeInfo from = TypeOfStorage(v);
            if (v is string && IsDateLike(t))
            {
                from = t;
            }
            switch (t.Type)
            {
                // Bit comes back as bool, true for any stored value that is not zero, as in SQL
                // Server. Strings 'true' and 'false' are also accepted, as SQL Server accepts
                // them.
                case SqlType.Bit: return (long)Convert(v, from, t)! != 0;
                case SqlType.TinyInt: return (byte)(long)Convert(v, from, t)!;
                case SqlType.SmallInt: return (short)(long)Convert(v, from, t)!;
                case SqlType.Int: return (int)(long)Convert(v, from, t)!;
                case SqlType.BigInt: return (long)Convert(v, from, t)!;
                case SqlType.Decimal:
                case SqlType.Money:
                    {
                        object c = Convert(v, from, new SqlTypeInfo(SqlType.Float))!;
                        return RoundDecimal((double)c, t.Type == SqlType.Money ? 4 : t.Scale);
                    }
                case SqlType.Float: return (double)Convert(v, from, t)!;
                case SqlType.Real: return (float)(double)Convert(v, from, t)!;
                case SqlType.DateTime:
                case SqlType.DateTime2:
                case SqlType.Date:
                    {
                        string s = (string)Convert(v, from, t)!;
                        // The result of the parse is not checked, so text that fails to parse
                        // yields DateTime's default value. SQL Server would raise error 241 on
                        // such text.
                        TryParseDateTime(s, out DateTime d);
                        return d;
                    }
                case SqlType.Time:
                    {
                        string s = (string)Convert(v, from, t)!;
                        TryParseDateTime(s, out DateTime d);
                        return d.TimeOfDay;
                    }
                case SqlType.UniqueIdentifier: return Guid.Parse((string)Convert(v, from, t)!);
                case SqlType.VarBinary:
                case SqlType.Binary:
                case SqlType.Image: return (byte[])Convert(v, from, t)!;
                default:
                    return ToText(v, from);
            }
        }

        /// <summary>A SQL literal for a stored value.</summary>
        public static string Literal(object? v)
        {
            switch (v)
            {
                case null: return "NULL";
                case long l: return l.ToString(Inv);
                case double d: return d.ToString("R", Inv);
                // The X'..' hex form is SQLite literal syntax for the storage side. SQL Server
                // itself writes binary literals as 0x followed by hex digits.
                case byte[] b: return "X'" + System.Convert.ToHexString(b) + "'";
                default: return "'" + System.Convert.ToString(v, Inv)!.Replace("'", "''") + "'";
            }
        }
    }
}
