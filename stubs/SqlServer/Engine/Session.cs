// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// A connection's session: its SQLite connection, variables, transactions and the ISession entry points.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// Keeps one client connection's state over a private SQLite connection: a stack of frames
    /// holding variables and temp tables, a transaction count, and the row count, identity and
    /// fetch status that global variables read. ExecuteBatch parses T-SQL with ScriptDom, pushes
    /// one frame and runs each batch in it. ExecuteRpc and RpcExecuteSql turn RPC parameters into
    /// arguments and collect the output values afterwards. Each entry point swaps in the caller's
    /// result sink and restores it when done. Each entry point also turns SQLite failures into SQL
    /// Server error numbers through ConvertError.
    /// </summary>
    internal sealed class Variable
    {
        public string Name = "";
        public SqlTypeInfo Type = SqlTypes.Int;
        public object? Value;
        /// <summary>For a table variable: its temp table.</summary>
        public string? TableName;
        /// <summary>For a table variable: its definition, to make it again after a ROLLBACK.</summary>
        public TableDefinition? TableDefinition;
    }

    /// <summary>A batch, procedure, function or dynamic SQL scope: its variables and temp objects.</summary>
    internal sealed class Frame
    {
        public readonly Dictionary<string, Variable> Variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> TempTables = new List<string>();
        public string ProcedureName = "";
        public bool IsModule;
        public object? ReturnValue;
        public SqlTypeInfo? ReturnType;
        public int Id;
    }

    internal sealed class ErrorInfo
    {
        public SqlErrorException Error = null!;
    }

    internal sealed partial class Session : ISession
    {
        public readonly SqliteEngine Engine;
        public readonly Catalog Catalog;
        private readonly SqliteConnection conn;
        private readonly int spid;
        private readonly List<Frame> frames = new List<Frame>();
        private readonly List<ErrorInfo> errorStack = new List<ErrorInfo>();
        private readonly HashSet<string> registeredFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private IResultSink sink = null!;
        private int tranCount;
        private long rowCount;
        private object? lastIdentity;
        private bool noCount;
        private int fetchStatus = -1;
        private int frameCounter;
        private int tempCounter;
        private int nestLevel;
        // GETDATE() is read once per statement, as in SQL Server; a function body called from a
        // query keeps its caller's time.
        private DateTime? statementTime;
        private int functionDepth;

        public DateTime StatementTime()
        {
            return statementTime ??= DateTime.Now;
        }
        /// <summary>An error raised inside a SQLite function callback, rethrown as is.</summary>
        public SqlErrorException? PendingError;

        public string Database { get; }

        public int TransactionCount => tranCount;

        public Session(SqliteEngine engine, string database)
        {
            Engine = engine;
            Database = database;
            spid = engine.NewSessionId();
            conn = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = engine.FileFor(database),
                Mode = SqliteOpenMode.ReadWriteCreate,
                Pooling = false,
                DefaultTimeout = 60
            }.ToString());
            Catalog = new Catalog(this);
            try
            {
                conn.Open();
                Functions.Register(conn, this);
                conn.CreateFunction("tsql_getvar", (long i) => liveVariables[(int)i].Value, false);
                conn.CreateFunction("tsql_setvar", (object?[] a) =>
                {
                    Variable v = liveVariables[(int)(long)a[0]!];
                    object? value = a[1] is DBNull ? null : a[1];
                    try
                    {
                        v.Value = SqlTypes.Convert(value, SqlTypes.ParseDeclared((string)a[2]!), v.Type);
                    }
                    catch (SqlErrorException ex)
                    {
                        PendingError = ex;
                        throw;
                    }
                    return 0L;
                }, false);
                Exec("PRAGMA busy_timeout = 30000");
                Exec("PRAGMA journal_mode = WAL");
                Exec("PRAGMA synchronous = NORMAL");
                // Foreign keys go unchecked at the SQLite level, while SQL Server enforces FOREIGN
                // KEY constraints on every change.
                Exec("PRAGMA foreign_keys = OFF");
                Exec(Catalog.Setup);
                Exec(Catalog.TempSetup);
            }
            catch (Exception ex)
            {
                conn.Dispose();
                throw new SqlErrorException("Cannot open database \"" + database + "\" requested by the login: " + ex.Message, 4060, 11);
            }
        }

        public void Dispose()
        {
            try
            {
                if (tranCount > 0)
                {
                    Exec("ROLLBACK");
                }
            }
            catch (Exception)
            {
            }
            conn.Dispose();
        }

        // ------------------------------------------------------------------ SQLite helpers

        public SqliteCommand Command(string sql)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        public void Exec(string sql)
        {
            using SqliteCommand cmd = Command(sql);
            cmd.ExecuteNonQuery();
        }

        public object? Scalar(string sql)
        {
            using SqliteCommand cmd = Command(sql);
            object? v = cmd.ExecuteScalar();
            return v is DBNull ? null : v;
        }

        public SqliteCommand Command(string sql, List<Variable> parameters)
        {
            SqliteCommand cmd = Command(sql);
            for (int i = 0; i < parameters.Count; i++)
            {
                cmd.Parameters.AddWithValue("@v" + i, parameters[i].Value ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>Runs a statement and turns SQLite's errors into SQL Server's.</summary>
        public int NonQuery(string sql, List<Variable> parameters)
        {
            try
            {
                using SqliteCommand cmd = Command(sql, parameters);
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
        }

        public object? EvaluateSql(string sqlExpression, List<Variable> parameters)
        {
            try
            {
                using SqliteCommand cmd = Command("SELECT " + sqlExpression, parameters);
                object? v = cmd.ExecuteScalar();
                return v is DBNull ? null : v;
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
        }

        public SqlErrorException ConvertError(Exception ex)
        {
            if (ex is SqlErrorException se)
            {
                return se;
            }
            if (PendingError != null)
            {
                SqlErrorException p = PendingError;
                PendingError = null;
                return p;
            }
            if (ex is SqliteException sq)
            {
                string m = sq.Message;
                int i = m.IndexOf("'", StringComparison.Ordinal);
                string inner = i >= 0 && m.EndsWith("'.") ? m.Substring(i + 1, m.Length - i - 3) : m;
                Match mm;
                if ((mm = Regex.Match(inner, @"no such table: (?:\w+\.)?(.+)$")).Success)
                {
                    return new SqlErrorException("Invalid object name '" + mm.Groups[1].Value + "'.", 208);
                }
                if ((mm = Regex.Match(inner, @"no such column: (?:.*\.)?(.+)$")).Success)
                {
                    return new SqlErrorException("Invalid column name '" + mm.Groups[1].Value + "'.", 207);
                }
                // Every UNIQUE failure is reported as a PRIMARY KEY violation with an invented
                // name PK_<table>. SQL Server names the real constraint and reports unique index
                // violations as error 2601.
                if ((mm = Regex.Match(inner, @"UNIQUE constraint failed: ([^.]+)\.")).Success)
                {
                    string t = mm.Groups[1].Value;
                    return new SqlErrorException("Violation of PRIMARY KEY constraint 'PK_" + t + "'. Cannot insert duplicate key in object 'dbo." + t + "'. The statement has been terminated.", 2627, 14);
                }
                if ((mm = Regex.Match(inner, @"NOT NULL constraint failed: ([^.]+)\.(.+)$")).Success)
                {
                    string kind = Regex.IsMatch(inner, "UPDATE", RegexOptions.IgnoreCase) ? "UPDATE" : "INSERT";
                    return new SqlErrorException("Cannot insert the value NULL into column '" + mm.Groups[2].Value + "', table '" + Database + ".dbo."
                        + mm.Groups[1].Value + "'; column does not allow nulls. " + kind + " fails. The statement has been terminated.", 515);
                }
                if ((mm = Regex.Match(inner, @"ambiguous column name: (?:.*\.)?(.+)$")).Success)
                {
                    return new SqlErrorException("Ambiguous column name '" + mm.Groups[1].Value + "'.", 209);
                }
                // A busy SQLite lock gives error 1222 once the busy timeout runs out. SQL Server
                // by default waits for a lock with no time limit.
                if (inner.Contains("database is locked") || inner.Contains("busy"))
                {
                    return new SqlErrorException("Lock request time out period exceeded.", 1222);
                }
                if (inner.Contains("syntax error"))
                {
                    return new SqlErrorException("Incorrect syntax (stand-in translation): " + inner, 102, 15);
                }
                // Any other SQLite error keeps its own text under number 50000, the number SQL
                // Server gives to user RAISERROR messages.
                return new SqlErrorException(inner, 50000);
            }
            if (Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") == "1")
            {
                Console.Error.WriteLine(ex);
            }
            return new SqlErrorException(ex.Message, 50000);
        }

        // ------------------------------------------------------------------ names and variables

        private Frame Current => frames[frames.Count - 1];

        public Variable? LookupVariable(string name)
        {
            if (frames.Count == 0)
            {
                return null;
            }
            return Current.Variables.TryGetValue(name, out Variable? v) ? v : null;
        }

        /// <summary>The SQLite schema for a table name: temp for #t.</summary>
        public string SchemaFor(string? database, string table)
        {
            if (table.StartsWith("#") || table.StartsWith("@"))
            {
                return "temp";
            }
            if (database == null || database.Equals(Database, StringComparison.OrdinalIgnoreCase))
            {
                return "main";
            }
            // SQL Server accepts names in another database on the same server; this stub refuses
            // them.
            throw new SqlErrorException("The stand-in does not support names in another database (" + database + ").", 40000);
        }

        public (object? value, SqlTypeInfo type) GlobalVariable(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return (rowCount, SqlTypes.Int);
                case "@@TRANCOUNT": return ((long)tranCount, SqlTypes.Int);
                case "@@FETCH_STATUS": return ((long)fetchStatus, SqlTypes.Int);
                // Only three global variables are known here. SQL Server also answers others such
                // as @@ERROR, @@IDENTITY and @@SPID, which this stub reports as undeclared.
                default: throw new SqlErrorException("Must declare the scalar variable \"" + name + "\".", 137);
            }
        }

        public object? ScopeIdentity => lastIdentity;

        public string? ErrorMessage()
        {
            return errorStack.Count > 0 ? errorStack[errorStack.Count - 1].Error.Message : null;
        }

        public static string StripName(string name)
        {
            string n = name.Trim();
            string[] parts = n.Split('.');
            return parts[parts.Length - 1].Trim().TrimStart('[').TrimEnd(']');
        }

        /// <summary>
        /// Object ids are a hash of the lower-cased name, so two names can share an id. SQL Server
        /// assigns each object_id from its catalog.
        /// </summary>
        private static long IdOf(string name)
        {
            unchecked
            {
                int h = 17;
                foreach (char c in name.ToLowerInvariant())
                {
                    h = h * 31 + c;
                }
                return (h & 0x3FFFFFFF) + 1000;
            }
        }

        public object? ObjectId(string name)
        {
            string n = StripName(name);
            string sql = n.StartsWith("#")
                ? "SELECT name FROM temp.sqlite_master WHERE type = 'table' AND name = $n COLLATE NOCASE"
                : "SELECT name FROM main.sqlite_master WHERE type IN ('table','view') AND name = $n COLLATE NOCASE "
                  + "UNION ALL SELECT name FROM main.__objects WHERE name = $n UNION ALL SELECT name FROM main.__sequences WHERE name = $n";
            using SqliteCommand cmd = Command(sql);
            cmd.Parameters.AddWithValue("$n", n);
            object? found = cmd.ExecuteScalar();
            return found is string s ? IdOf(s) : null;
        }

        public object? NextSequenceValue(string name)
        {
            // Only the start and increment are used: no minimum, maximum or CYCLE check is made.
            // SQL Server raises an error when a sequence without CYCLE passes its limit.
            using (SqliteCommand cmd = Command("UPDATE main.__sequences SET cur = CASE WHEN cur IS NULL THEN start ELSE cur + incr END WHERE name = $n"))
            {
                cmd.Parameters.AddWithValue("$n", name);
                if (cmd.ExecuteNonQuery() == 0)
                {
                    throw new SqlErrorException("Invalid object name '" + name + "'.", 208);
                }
            }
            using (SqliteCommand cmd = Command("SELECT cur FROM main.__sequences WHERE name = $n"))
            {
                cmd.Parameters.AddWithValue("$n", name);
                return cmd.ExecuteScalar();
            }
        }

        // ------------------------------------------------------------------ ISession

        public void ExecuteBatch(string sql, IResultSink sink)
        {
            IResultSink saved = this.sink;
            this.sink = sink;
            try
            {
                TSqlFragment f = SqliteEngine.Parse(sql, out IList<ParseError> errors);
                if (errors.Count > 0)
                {
                    ParseError e = errors[0];
                    throw new SqlErrorException(e.Message, 102, 15) { LineNumber = e.Line };
                }
                Catalog.CheckVersion();
                var script = (TSqlScript)f;
                PushFrame("", false);
                int startCount = tranCount;
                try
                {
                    foreach (TSqlBatch batch in script.Batches)
                    {
                        RunList(batch.Statements);
                    }
                }
                catch (Exception)
                {
                    AbortTransactionsStartedHere(startCount);
                    throw;
                }
                finally
                {
                    PopFrame();
                }
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
            finally
            {
                this.sink = saved;
            }
        }

        public RpcResult ExecuteRpc(string procedureName, IReadOnlyList<Parameter> parameters, IResultSink sink)
        {
            IResultSink saved = this.sink;
            this.sink = sink;
            try
            {
                Catalog.CheckVersion();
                string name = StripName(procedureName);
                if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    return RpcExecuteSql(parameters);
                }
                var args = new List<ProcArgument>();
                foreach (Parameter p in parameters)
                {
                    args.Add(new ProcArgument
                    {
                        Name = p.Name.Trim(),
                        Value = SqlTypes.ToStorage(p.Value, p.Type),
                        Type = p.Type,
                        IsOutput = p.IsOutput
                    });
                }
                var result = new RpcResult();
                int startCount = tranCount;
                try
                {
                    result.ReturnStatus = CallProcedure(name, args);
                }
                catch (Exception)
                {
                    AbortTransactionsStartedHere(startCount);
                    throw;
                }
                foreach (ProcArgument a in args)
                {
                    if (a.IsOutput)
                    {
                        result.Outputs.Add(new Parameter
                        {
                            Name = a.Name,
                            Type = a.Type!,
                            IsOutput = true,
                            Value = OutputValue(a.Value, a.Type!)
                        });
                    }
                }
                return result;
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
            finally
            {
                this.sink = saved;
            }
        }

        private static object? OutputValue(object? storage, SqlTypeInfo type)
        {
            try
            {
                return SqlTypes.FromStorage(storage, type);
            }
            catch (SqlErrorException)
            {
                return null;
            }
        }

        private RpcResult RpcExecuteSql(IReadOnlyList<Parameter> parameters)
        {
            var result = new RpcResult();
            if (parameters.Count == 0 || parameters[0].Value == null)
            {
                throw new SqlErrorException("Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.", 201);
            }
            string statement = Convert.ToString(parameters[0].Value) ?? "";
            string declaration = parameters.Count > 1 ? Convert.ToString(parameters[1].Value) ?? "" : "";
            var values = new List<ProcArgument>();
            for (int i = 2; i < parameters.Count; i++)
            {
                Parameter p = parameters[i];
                values.Add(new ProcArgument { Name = p.Name.Trim(), Value = SqlTypes.ToStorage(p.Value, p.Type), Type = p.Type, IsOutput = p.IsOutput });
            }
            int startCount = tranCount;
            try
            {
                RunDynamic(statement, declaration, values);
            }
            catch (Exception)
            {
                AbortTransactionsStartedHere(startCount);
                throw;
            }
            foreach (ProcArgument a in values)
            {
                if (a.IsOutput)
                {
                    result.Outputs.Add(new Parameter { Name = a.Name, Type = a.Type!, IsOutput = true, Value = OutputValue(a.Value, a.Type!) });
                }
            }
            return result;
        }

        public void BeginTransaction()
        {
            Guarded(BeginTran);
        }

        public void Commit()
        {
            Guarded(CommitTran);
        }

        public void Rollback()
        {
            Guarded(RollbackTran);
        }

        private void Guarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
        }

        private void BeginTran()
        {
            if (tranCount == 0)
            {
                try
                {
                    // BEGIN IMMEDIATE takes SQLite's write lock on the whole database at once, so
                    // an open transaction blocks writers in every other session. SQL Server's
                    // BEGIN TRANSACTION takes no locks until data is touched.
                    Exec("BEGIN IMMEDIATE");
                }
                catch (Exception ex)
                {
                    throw ConvertError(ex);
                }
            }
            tranCount++;
        }

        private void CommitTran()
        {
            if (tranCount == 0)
            {
                throw new SqlErrorException("The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3902);
            }
            tranCount--;
            if (tranCount == 0)
            {
                try
                {
                    Exec("COMMIT");
                }
                catch (Exception ex)
                {
                    throw ConvertError(ex);
                }
            }
        }

        private void RollbackTran()
        {
            if (tranCount == 0)
            {
                throw new SqlErrorException("The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3903);
            }
            tranCount = 0;
            try
            {
                Exec("ROLLBACK");
            }
            catch (SqliteException)
            {
            }
            Catalog.Invalidate();
            RestoreTableVariables();
        }

        /// <summary>Table variables outlive a ROLLBACK in SQL Server: make again any that it undid (empty).</summary>
        private void RestoreTableVariables()
        {
            foreach (Frame f in frames)
            {
                foreach (Variable v in f.Variables.Values)
                {
                    if (v.TableName != null && v.TableDefinition != null && Catalog.FindTable(v.TableName, "temp") == null)
                    {
                        CreateTable(v.TableName, "temp", v.TableDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// An error that ends a batch or RPC rolls back a transaction that the batch itself opened
        /// (as with XACT_ABORT ON), so that no SQLite write lock is left held by an idle session.
        /// A transaction the client opened before the call stays open for the client to end.
        /// </summary>
        private void AbortTransactionsStartedHere(int startCount)
        {
            if (tranCount > startCount)
            {
                try
                {
                    RollbackTran();
                }
                catch (Exception)
                {
                }
            }
        }

        private Frame PushFrame(string procedureName, bool isModule)
        {
            var f = new Frame { ProcedureName = procedureName, IsModule = isModule, Id = ++frameCounter };
            frames.Add(f);
            return f;
        }

        private void PopFrame()
        {
            Frame f = frames[frames.Count - 1];
            frames.RemoveAt(frames.Count - 1);
            foreach (string t in f.TempTables)
            {
                try
                {
                    Exec("DROP TABLE IF EXISTS temp." + Translator.Q(t));
                    using SqliteCommand cmd = Command("DELETE FROM temp.__tident WHERE tbl = $n");
                    cmd.Parameters.AddWithValue("$n", t);
                    cmd.ExecuteNonQuery();
                }
                catch (SqliteException)
                {
                }
            }
            if (f.TempTables.Count > 0)
            {
                Catalog.Invalidate();
            }
        }

        private string NewTempName(string baseName)
        {
            return baseName + "__" + spid + "_" + (++tempCounter);
        }
    }
}
