// Part of the stand-in for the ERP's (U8) EAI interface, used because the ERP can't be had here.
// Takes one posted <ufinterface> envelope, runs the SQL of its <sql value="..."/> against the ERP's
// database and writes the rows back as the project's XMLHelper reads them.
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Data.SqlClient;

namespace ErpStandIn
{
    /// <summary>
    /// Answer shape (the project reads only these parts: XMLHelper.GetCountInfo and GetMainRows_U8):
    /// <code>
    /// &lt;ufinterface sender="u8" receiver="{sender}" roottag="sqlexe" proc="Query" succeed="0" dsc=""&gt;
    ///   &lt;Query&gt;&lt;cCusCode&gt;C1&lt;/cCusCode&gt;&lt;cCusName&gt;A&lt;/cCusName&gt;&lt;/Query&gt;   one per row
    /// &lt;/ufinterface&gt;
    /// </code>
    /// A "SELECT COUNT(1) AS count" therefore gives &lt;Query&gt;&lt;count&gt;N&lt;/count&gt;&lt;/Query&gt;.
    /// A NULL leaves its element out (DataSync treats a missing element as "not given", while an
    /// empty one counts as present, e.g. cInvDefine4). On failure the answer has succeed="1", the
    /// error text in dsc and in &lt;error&gt;, and neither count nor Query, which the callers read
    /// as a count of 0 or no rows.
    /// </summary>
    public sealed class EaiHandler
    {
        // The ERP gives its dates in China time with the offset written out.
        private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss.fff";
        private const string ErpOffset = "+08:00";

        private readonly string connectionString;

        public EaiHandler(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public async Task<string> AnswerAsync(string body)
        {
            string sender = "";
            string sql;
            try
            {
                XElement root = ParseEnvelope(body);
                sender = (string?)root.Attribute("sender") ?? "";
                sql = ReadSql(root);
            }
            catch (Exception e)
            {
                Program.Log("bad request: " + e.Message);
                return ErrorAnswer(sender, "bad request: " + e.Message);
            }

            try
            {
                string answer = await RunAsync(sender, sql);
                return answer;
            }
            catch (Exception e)
            {
                Program.Log("SQL failed: " + e.Message + " | " + OneLine(sql));
                return ErrorAnswer(sender, e.Message);
            }
        }

        private static XElement ParseEnvelope(string body)
        {
            // The project sends a space before the XML declaration; a strict parser refuses that,
            // so the body is trimmed first.
            string text = body.Trim().TrimStart('\uFEFF').Trim();
            if (text.Length == 0)
            {
                throw new FormatException("empty body");
            }

            XElement root = XElement.Parse(text);
            if (root.Name.LocalName != "ufinterface")
            {
                throw new FormatException("the root element is <" + root.Name.LocalName + ">, not <ufinterface>");
            }
            return root;
        }

        private static string ReadSql(XElement root)
        {
            string roottag = (string?)root.Attribute("roottag") ?? "";
            string proc = (string?)root.Attribute("proc") ?? "";
            if (!string.Equals(roottag, "sqlexe", StringComparison.OrdinalIgnoreCase)
                || !string.Equals(proc, "Query", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("only roottag=\"sqlexe\" proc=\"Query\" is answered (got roottag=\""
                    + roottag + "\" proc=\"" + proc + "\")");
            }

            XElement? sqlElement = root.Element("sql");
            if (sqlElement == null)
            {
                throw new FormatException("no <sql> element");
            }

            // The parser has already undone the XML escapes of the attribute.
            string sql = (string?)sqlElement.Attribute("value") ?? "";
            if (sql.Trim().Length == 0)
            {
                throw new FormatException("<sql> has no statement in its value attribute");
            }
            return sql;
        }

        private async Task<string> RunAsync(string sender, string sql)
        {
            var rows = new List<List<(string Name, string Value)>>();

            using (var connection = new SqlConnection(connectionString))
            {
                await connection.OpenAsync();
                using (var command = new SqlCommand(sql, connection))
                {
                    command.CommandType = CommandType.Text;
                    using (SqlDataReader reader = await command.ExecuteReaderAsync())
                    {
                        // Every result set becomes rows; the project's queries have one.
                        do
                        {
                            string[] names = ColumnNames(reader);
                            while (await reader.ReadAsync())
                            {
                                var row = new List<(string Name, string Value)>();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        continue;
                                    }
                                    row.Add((names[i], FormatValue(reader.GetValue(i))));
                                }
                                rows.Add(row);
                            }
                        }
                        while (await reader.NextResultAsync());
                    }
                }
            }

            Program.Log(rows.Count.ToString(CultureInfo.InvariantCulture) + " row(s) | " + OneLine(sql));
            return RowsAnswer(sender, rows);
        }

        private static string[] ColumnNames(SqlDataReader reader)
        {
            var names = new string[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);
                // A column without a name (an expression with no alias) gets one, as an element
                // needs a name.
                names[i] = name.Length == 0
                    ? "Column" + (i + 1).ToString(CultureInfo.InvariantCulture)
                    : XmlConvert.EncodeLocalName(name);
            }
            return names;
        }

        /// <summary>
        /// Text as the project gets it. The project passes every answer through
        /// HttpUtility.UrlDecode before parsing it, so '%' and '+' inside values are sent as %25 and
        /// %2B to come out unchanged. Dates keep their '+' as the ERP writes it: the decode turns
        /// "+08:00" into " 08:00", which is what XMLHelper.GetDateFormat1 splits on.
        /// </summary>
        public static string FormatValue(object value)
        {
            switch (value)
            {
                case DateTime date:
                    return date.ToString(DateFormat, CultureInfo.InvariantCulture) + ErpOffset;
                case DateTimeOffset dateOffset:
                    return dateOffset.ToString(DateFormat + "zzz", CultureInfo.InvariantCulture);
                case string text:
                    return ProtectFromUrlDecode(CleanText(text));
                case bool flag:
                    return flag ? "1" : "0";
                case decimal number:
                    return number.ToString(CultureInfo.InvariantCulture);
                case double number:
                    return ProtectFromUrlDecode(FormatDouble(number));
                case float number:
                    return ProtectFromUrlDecode(FormatSingle(number));
                case byte[] bytes:
                    return "0x" + Convert.ToHexString(bytes);
                case TimeSpan time:
                    return time.ToString("c", CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return ProtectFromUrlDecode(formattable.ToString(null, CultureInfo.InvariantCulture));
                default:
                    return ProtectFromUrlDecode(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
            }
        }

        private static string FormatDouble(double number)
        {
            // The project reads numbers with decimal.TryParse, which refuses exponents, so floats
            // are written out in plain digits where a decimal can hold them.
            if (!double.IsNaN(number) && !double.IsInfinity(number)
                && Math.Abs(number) < 7.9e27 && (number == 0 || Math.Abs(number) >= 1e-20))
            {
                return ((decimal)number).ToString(CultureInfo.InvariantCulture);
            }
            return number.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string FormatSingle(float number)
        {
            // Through decimal directly, so a real keeps its own 7 digits (0.1, not 0.100000001490116).
            if (!float.IsNaN(number) && !float.IsInfinity(number)
                && Math.Abs(number) < 7.9e27f && (number == 0 || Math.Abs(number) >= 1e-20f))
            {
                return ((decimal)number).ToString(CultureInfo.InvariantCulture);
            }
            return number.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string ProtectFromUrlDecode(string text)
        {
            if (text.IndexOf('%') < 0 && text.IndexOf('+') < 0)
            {
                return text;
            }
            return text.Replace("%", "%25").Replace("+", "%2B");
        }

        private static string RowsAnswer(string sender, List<List<(string Name, string Value)>> rows)
        {
            var buffer = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(buffer, WriterSettings()))
            {
                writer.WriteStartDocument();
                WriteRootStart(writer, sender, "0", "");
                foreach (List<(string Name, string Value)> row in rows)
                {
                    writer.WriteStartElement("Query");
                    foreach ((string name, string value) in row)
                    {
                        writer.WriteElementString(name, value);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return Encoding.UTF8.GetString(buffer.ToArray());
        }

        public static string ErrorAnswer(string sender, string message)
        {
            string text = ProtectFromUrlDecode(CleanText(message));
            var buffer = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(buffer, WriterSettings()))
            {
                writer.WriteStartDocument();
                WriteRootStart(writer, sender, "1", text);
                writer.WriteElementString("error", text);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return Encoding.UTF8.GetString(buffer.ToArray());
        }

        private static void WriteRootStart(XmlWriter writer, string sender, string succeed, string description)
        {
            writer.WriteStartElement("ufinterface");
            writer.WriteAttributeString("sender", "u8");
            writer.WriteAttributeString("receiver", CleanText(sender));
            writer.WriteAttributeString("roottag", "sqlexe");
            writer.WriteAttributeString("proc", "Query");
            writer.WriteAttributeString("succeed", succeed);
            writer.WriteAttributeString("dsc", description);
        }

        private static XmlWriterSettings WriterSettings()
        {
            // UTF-8 without a byte order mark, declared as such, with nothing before the declaration
            // (XElement.Parse would refuse that).
            return new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = false,
                OmitXmlDeclaration = false,
            };
        }

        private static string CleanText(string text)
        {
            // Drops characters XML 1.0 cannot carry, so an odd error text cannot break the answer.
            var builder = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (XmlConvert.IsXmlChar(c) || char.IsSurrogate(c))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        private static string OneLine(string sql)
        {
            string line = string.Join(" ", sql.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
            return line.Length > 300 ? line.Substring(0, 300) + "..." : line;
        }
    }
}
