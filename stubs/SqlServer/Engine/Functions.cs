// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// SQLite functions and the collation that give T-SQL built-ins their SQL Server behaviour.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    internal static class Functions
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly ConcurrentDictionary<string, Regex> LikeCache = new ConcurrentDictionary<string, Regex>();

        /// <summary>Case-insensitive, trailing spaces ignored: like a _CI_AS collation.</summary>
        public static int CompareText(string? a, string? b)
        {
            a = (a ?? "").TrimEnd(' ');
            b = (b ?? "").TrimEnd(' ');
            // This is an ordinal comparison of case-folded text. A SQL Server _CI_AS collation
            // orders by linguistic rules instead, so punctuation and accented letters can sort in
            // a different order here.
            int c = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            return c;
        }

        public static void Register(SqliteConnection conn, Session session)
        {
            conn.CreateCollation("SQLSRV", (a, b) => CompareText(a, b));

            void F(string name, Func<object?[], object?> body)
            {
                conn.CreateFunction(name, (object?[] args) =>
                {
                    try
                    {
                        var a = new object?[args.Length];
                        for (int i = 0; i < args.Length; i++)
                        {
                            a[i] = args[i] is DBNull ? null : args[i];
                        }
                        return body(a);
                    }
                    catch (SqlErrorException ex)
                    {
                        session.PendingError = ex;
                        throw;
                    }
                    catch (Exception ex) when (!(ex is SqliteException))
                    {
                        // Any .NET exception other than a SQLite one becomes error 50000 carrying
                        // the .NET message, where SQL Server would report its own error number for
                        // the failing built-in.
                        var e = new SqlErrorException(ex.Message, 50000);
                        session.PendingError = e;
                        throw e;
                    }
                }, false);
            }

            F("tsql_now", a => SqlTypes.FormatDateTime(session.StatementTime()));
            F("tsql_newid", a => Guid.NewGuid().ToString("D").ToUpperInvariant());
            F("tsql_convert", a =>
            {
                SqlTypeInfo to = SqlTypes.ParseDeclared((string)a[1]!);
                SqlTypeInfo from = SqlTypes.ParseDeclared((string)a[3]!);
                int style = (int)(long)a[2]!;
                bool tryCast = a.Length > 4 && a[4] is long t && t != 0;
                try
                {
                    return SqlTypes.Convert(a[0], from, to, style);
                }
                catch (SqlErrorException) when (tryCast)
                {
                    return null;
                }
            });
            F("tsql_right", a =>
            {
                if (a[0] == null || a[1] == null)
                {
                    return null;
                }
                string s = Text(a[0]);
                int n = (int)ToLong(a[1]);
                if (n < 0)
                {
                    throw new SqlErrorException("Invalid length parameter passed to the right function.", 536);
                }
                return n >= s.Length ? s : s.Substring(s.Length - n);
            });
            F("tsql_substring", a =>
            {
                if (a[0] == null || a[1] == null || a[2] == null)
                {
                    return null;
                }
                string s = Text(a[0]);
                long start = ToLong(a[1]);
                long len = ToLong(a[2]);
                if (len < 0)
                {
                    throw new SqlErrorException("Invalid length parameter passed to the substring function.", 537);
                }
                long from = Math.Max(1, start);
                long to = Math.Min(s.Length, start + len - 1);
                return to < from ? "" : s.Substring((int)from - 1, (int)(to - from + 1));
            });
            F("tsql_upper", a => a[0] == null ? null : Text(a[0]).ToUpperInvariant());
            F("tsql_replace", a =>
            {
                if (a[0] == null || a[1] == null || a[2] == null)
                {
                    return null;
                }
                string find = Text(a[1]);
                return find.Length == 0 ? Text(a[0]) : Text(a[0]).Replace(find, Text(a[2]), StringComparison.OrdinalIgnoreCase);
            });
            F("tsql_replicate", a =>
            {
                if (a[0] == null || a[1] == null)
                {
                    return null;
                }
                long n = ToLong(a[1]);
                if (n < 0)
                {
                    return null;
                }
                var sb = new StringBuilder();
                for (long i = 0; i < n; i++)
                {
                    sb.Append(Text(a[0]));
                }
                return sb.ToString();
            });
            F("tsql_stuff", a =>
            {
                if (a[0] == null || a[1] == null || a[2] == null)
                {
                    return null;
                }
                string s = Text(a[0]);
                int start = (int)ToLong(a[1]);
                int len = (int)ToLong(a[2]);
                if (start < 1 || start > s.Length || len < 0)
                {
                    return null;
                }
                int del = Math.Min(len, s.Length - start + 1);
                return s.Substring(0, start - 1) + (a[3] == null ? "" : Text(a[3])) + s.Substring(start - 1 + del);
            });
            F("tsql_concat_ws", a =>
            {
                string sep = a[0] == null ? "" : Text(a[0]);
                return string.Join(sep, a.Skip(1).Where(x => x != null).Select(x => Text(x)));
            });
            F("tsql_charindex", a =>
            {
                if (a[0] == null || a[1] == null)
                {
                    return null;
                }
                string find = Text(a[0]);
                string s = Text(a[1]);
                long start = a[2] == null ? 1 : Math.Max(1, ToLong(a[2]));
                if (find.Length == 0 || start > s.Length)
                {
                    return 0L;
                }
                return (long)(s.IndexOf(find, (int)start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            });
            F("tsql_like", a =>
            {
                if (a[0] == null || a[1] == null)
                {
                    return null;
                }
                string pattern = Text(a[1]);
                string? esc = a[2] == null ? null : Text(a[2]);
                Regex r = LikeCache.GetOrAdd(pattern + "\u0001" + esc, _ =>
                    new Regex("^" + LikeToRegex(pattern, esc) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline));
                return r.IsMatch(Text(a[0])) ? 1L : 0L;
            });
            F("tsql_isdate", a => a[0] is string s && s.Trim().Length > 0 && SqlTypes.TryParseDateTime(s, out _) ? 1L : 0L);
            F("tsql_round", a =>
            {
                if (a[0] == null || a[1] == null)
                {
                    return null;
                }
                int n = (int)ToLong(a[1]);
                bool truncate = a[2] is long t && t != 0;
                if (a[0] is long l && n >= 0)
                {
                    return l;
                }
                double x = ToDouble(a[0]);
                double r;
                if (Math.Abs(x) >= 1e27 || double.IsNaN(x) || double.IsInfinity(x))
                {
                    r = x;
                }
                else if (n >= 0)
                {
                    decimal m = (decimal)x;
                    int digits = Math.Min(n, 28);
                    r = (double)(truncate ? Math.Truncate(m * Pow10(digits)) / Pow10(digits) : Math.Round(m, digits, MidpointRounding.AwayFromZero));
                }
                else
                {
                    decimal f = Pow10(Math.Min(-n, 27));
                    decimal m = (decimal)x / f;
                    r = (double)((truncate ? Math.Truncate(m) : Math.Round(m, 0, MidpointRounding.AwayFromZero)) * f);
                }
                return a[0] is long ? (object)(long)r : r;
            });
            F("tsql_floor", a => a[0] == null ? null : a[0] is long ? a[0] : Math.Floor(ToDouble(a[0])));
            F("tsql_dateadd", a =>
            {
                if (a[1] == null || a[2] == null)
                {
                    return null;
                }
                DateTime d = DateArg(a[2]);
                double n = ToDouble(a[1]);
                int k = (int)Math.Truncate(n);
                DateTime r;
                // Only week and day are handled, and any other date part raises error 40000. SQL
                // Server's DATEADD also accepts year, quarter, month, hour, minute, second and
                // more.
                switch ((string)a[0]!)
                {
                    case "week": r = d.AddDays(7 * k); break;
                    case "day": r = d.AddDays(k); break;
                    default: throw UnsupportedPart((string)a[0]!);
                }
                // A 10-character string argument gives date-only text back, while SQL Server
                // returns datetime when the date argument is a string literal.
                bool dateOnly = a[2] is string s && s.Trim().Length == 10;
                return dateOnly ? r.ToString(SqlTypes.DateFormat, Inv) : SqlTypes.FormatDateTime(r);
            });
            F("tsql_datediff", a =>
            {
                if (a[1] == null || a[2] == null)
                {
                    return null;
                }
                DateTime x = DateArg(a[1]);
                DateTime y = DateArg(a[2]);
                // Only second and day are handled here, whereas SQL Server's DATEDIFF accepts
                // every date part.
                switch ((string)a[0]!)
                {
                    case "second": return (long)Math.Round((Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)).TotalSeconds);
                    case "day": return (long)(y.Date - x.Date).TotalDays;
                    default: throw UnsupportedPart((string)a[0]!);
                }
            });
            F("tsql_nextval", a => session.NextSequenceValue((string)a[0]!));
        }

        private static decimal Pow10(int n)
        {
            decimal r = 1m;
            for (int i = 0; i < n; i++)
            {
                r *= 10m;
            }
            return r;
        }

        private static DateTime Trunc(DateTime d, long ticks) => new DateTime(d.Ticks - d.Ticks % ticks);

        private static SqlErrorException UnsupportedPart(string part)
        {
            return new SqlErrorException("The stand-in does not support the date part " + part + ".", 40000);
        }

        private static DateTime DateArg(object? v)
        {
            if (v is string s)
            {
                if (SqlTypes.TryParseDateTime(s, out DateTime d))
                {
                    return d;
                }
                throw new SqlErrorException("Conversion failed when converting date and/or time from character string.", 241);
            }
            return new DateTime(1900, 1, 1).AddDays(ToDouble(v));
        }

        public static string LikeToRegex(string pattern, string? escape)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (escape != null && escape.Length > 0 && c == escape[0] && i + 1 < pattern.Length)
                {
                    sb.Append(Regex.Escape(pattern[++i].ToString()));
                    continue;
                }
                switch (c)
                {
                    case '%': sb.Append(".*"); break;
                    case '_': sb.Append('.'); break;
                    case '[':
                        {
                            int end = pattern.IndexOf(']', i + 1);
                            if (end < 0)
                            {
                                sb.Append("\\[");
                                break;
                            }
                            string set = pattern.Substring(i + 1, end - i - 1);
                            bool neg = set.StartsWith("^");
                            if (neg)
                            {
                                set = set.Substring(1);
                            }
                            sb.Append('[').Append(neg ? "^" : "").Append(set.Replace("\\", "\\\\")).Append(']');
                            i = end;
                            break;
                        }
                    default: sb.Append(Regex.Escape(c.ToString())); break;
                }
            }
            return sb.ToString();
        }

        private static string Text(object? v)
        {
            switch (v)
            {
                case null: return "";
                case string s: return s;
                case byte[] b: return Encoding.UTF8.GetString(b);
                case double d: return SqlTypes.FormatFloat(d);
                default: return Convert.ToString(v, Inv) ?? "";
            }
        }

        private static double ToDouble(object? v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return d;
                case string s:
                    if (double.TryParse(s.Trim(), NumberStyles.Float, Inv, out double r))
                    {
                        return r;
                    }
                    throw new SqlErrorException("Error converting data type varchar to float.", 8114);
                default: return 0;
            }
        }

        private static long ToLong(object? v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (long)d;
                default: return (long)ToDouble(v);
            }
        }
    }
}
