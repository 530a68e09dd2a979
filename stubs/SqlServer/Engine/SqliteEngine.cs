// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// The engine: one SQLite file per database name, sessions over them, scripts split on GO.
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    public sealed class SqliteEngine : IEngine
    {
        private readonly string dataDirectory;
        private readonly ConcurrentDictionary<string, TSqlFragment> definitions = new ConcurrentDictionary<string, TSqlFragment>();
        private int nextSessionId = 51;

        public SqliteEngine(string dataDirectory)
        {
            this.dataDirectory = Path.GetFullPath(dataDirectory);
            Directory.CreateDirectory(this.dataDirectory);
        }

        internal int NewSessionId() => Interlocked.Increment(ref nextSessionId);

        /// <summary>The SQLite file of a database; names are case-insensitive.</summary>
        internal string FileFor(string database)
        {
            string safe = Regex.Replace(database.Trim().ToLowerInvariant(), "[^a-z0-9_.-]", "_");
            if (safe.Length == 0)
            {
                safe = "master";
            }
            return Path.Combine(dataDirectory, safe + ".db");
        }

        public void RunScript(string database, string script)
        {
            using ISession s = OpenSession(database);
            var sink = new NullSink();
            foreach (string batch in SplitBatches(script))
            {
                try
                {
                    s.ExecuteBatch(batch, sink);
                }
                catch (SqlErrorException ex)
                {
                    string head = batch.Trim();
                    if (head.Length > 80)
                    {
                        head = head.Substring(0, 80) + "...";
                    }
                    // The message gains the first 80 characters of the failing batch, which SQL
                    // Server's own error messages do not include; number, severity, state, line
                    // and procedure are carried over unchanged.
                    throw new SqlErrorException(ex.Message + " [batch: " + head + "]", ex.Number, ex.Severity, ex.State)
                    {
                        LineNumber = ex.LineNumber,
                        ProcedureName = ex.ProcedureName
                    };
                }
            }
        }

        public static List<string> SplitBatches(string script)
        {
            var result = new List<string>();
            var current = new System.Text.StringBuilder();
            foreach (string rawLine in script.Replace("\r\n", "\n").Split('\n'))
            {
                // A line such as GO 2, which sqlcmd and SSMS take as running the batch twice, does
                // not match here and is left inside the batch text.
                if (Regex.IsMatch(rawLine, @"^\s*GO\s*(--.*)?$", RegexOptions.IgnoreCase))
                {
                    string text = current.ToString();
                    if (text.Trim().Length > 0)
                    {
                        result.Add(text);
                    }
                    current.Clear();
                    continue;
                }
                current.Append(rawLine).Append('\n');
            }
            if (current.ToString().Trim().Length > 0)
            {
                result.Add(current.ToString());
            }
            return result;
        }

        public ISession OpenSession(string database)
        {
            return new Session(this, database);
        }

        internal static TSqlFragment Parse(string sql, out IList<ParseError> errors)
        {
            var parser = new TSql160Parser(true);
            using var reader = new StringReader(sql);
            return parser.Parse(reader, out errors);
        }

        /// <summary>Parses a stored CREATE VIEW/PROCEDURE/FUNCTION text once and keeps its body.</summary>
        internal TSqlFragment ParseDefinition(string text)
        {
            return definitions.GetOrAdd(text, t =>
            {
                TSqlFragment f = Parse(t, out IList<ParseError> errors);
                if (errors.Count > 0)
                {
                    throw new SqlErrorException("Stored definition does not parse: " + errors[0].Message, 102);
                }
                TSqlStatement st = ((TSqlScript)f).Batches[0].Statements[0];
                switch (st)
                {
                    case ProcedureStatementBody p: return p;
                    case FunctionStatementBody fn: return fn;
                    case ViewStatementBody v: return v;
                    default: throw new SqlErrorException("Unexpected stored definition.", 50000);
                }
            });
        }

        private sealed class NullSink : IResultSink
        {
            public void BeginResultSet(IReadOnlyList<Column> columns)
            {
            }

            public void Row(object?[] values)
            {
            }

            public void EndResultSet(long rowCount)
            {
            }

            public void Done(long? rowCount)
            {
            }

            public void Info(string message)
            {
            }
        }
    }
}
