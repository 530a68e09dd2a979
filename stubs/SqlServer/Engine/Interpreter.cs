// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// The statement interpreter: control flow, variables, errors, transactions, cursors, EXEC and modules.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs parsed T-SQL statements one at a time. RunStatement hands each statement to Dispatch,
    /// and a Break or Return result goes back up through RunList and WHILE until the loop or module
    /// that owns it stops it. Expressions and predicates are translated to SQLite SQL by a
    /// Translator and evaluated there. Errors get the statement's line and the current procedure
    /// name on the way out. Procedures, dynamic SQL and scalar functions each push a frame with
    /// their own variables and raise nestLevel, and they undo both in finally blocks.
    /// </summary>
    internal enum Flow
    {
        Normal,
        Break,
        Return
    }

    internal sealed class ProcArgument
    {
        public string Name = "";
        public object? Value;
        public SqlTypeInfo? Type;
        public bool IsOutput;
        /// <summary>EXEC p DEFAULT: the parameter takes its declared default.</summary>
        public bool UseDefault;
        /// <summary>For EXEC in a batch: the variable receiving an OUTPUT value.</summary>
        public Variable? Target;
    }

    internal sealed class CursorState
    {
        public SelectStatement Select = null!;
        public List<object?[]>? Rows;
        public List<OutColumn> Columns = new List<OutColumn>();
        public int Position = -1;
    }

    internal sealed partial class Session
    {
        private readonly List<Variable> liveVariables = new List<Variable>();
        private readonly Dictionary<string, CursorState> cursors = new Dictionary<string, CursorState>(StringComparer.OrdinalIgnoreCase);

        private Flow RunList(IList<TSqlStatement> statements)
        {
            foreach (TSqlStatement st in statements)
            {
                Flow f = RunStatement(st);
                if (f != Flow.Normal)
                {
                    return f;
                }
            }
            return Flow.Normal;
        }

        private Flow RunStatement(TSqlStatement st)
        {
            if (functionDepth == 0)
            {
                statementTime = null;
            }
            try
            {
                Flow f = Dispatch(st);
                return f;
            }
            catch (Exception ex)
            {
                SqlErrorException e = ConvertError(ex);
                if (e.LineNumber == 0)
                {
                    e.LineNumber = st.StartLine;
                }
                if (e.ProcedureName.Length == 0 && frames.Count > 0 && Current.ProcedureName.Length > 0)
                {
                    e.ProcedureName = Current.ProcedureName;
                }
                throw e;
            }
        }

        private Flow Dispatch(TSqlStatement st)
        {
            switch (st)
            {
                case SelectStatement s:
                    ExecSelect(s);
                    return Flow.Normal;
                case InsertStatement s:
                    ExecInsert(s);
                    return Flow.Normal;
                case UpdateStatement s:
                    ExecUpdate(s);
                    return Flow.Normal;
                case DeleteStatement s:
                    ExecDelete(s);
                    return Flow.Normal;
                case DeclareVariableStatement s:
                    foreach (DeclareVariableElement d in s.Declarations)
                    {
                        Declare(d);
                    }
                    return Flow.Normal;
                case DeclareTableVariableStatement s:
                    DeclareTable(s.Body);
                    return Flow.Normal;
                case SetVariableStatement s:
                    ExecSetVariable(s);
                    return Flow.Normal;
                case IfStatement s:
                    if (EvalBool(s.Predicate))
                    {
                        return RunStatement(s.ThenStatement);
                    }
                    return s.ElseStatement != null ? RunStatement(s.ElseStatement) : Flow.Normal;
                case WhileStatement s:
                    while (EvalBool(s.Predicate))
                    {
                        Flow f = RunStatement(s.Statement);
                        if (f == Flow.Break)
                        {
                            break;
                        }
                        if (f == Flow.Return)
                        {
                            return f;
                        }
                    }
                    return Flow.Normal;
                case BeginEndBlockStatement s:
                    return RunList(s.StatementList.Statements);
                case BreakStatement:
                    return Flow.Break;
                case ReturnStatement s:
                    {
                        SqlTypeInfo? returnType = null;
                        Current.ReturnValue = s.Expression != null ? Eval(s.Expression, out returnType) : null;
                        Current.ReturnType = returnType;
                        return Flow.Return;
                    }
                case TryCatchStatement s:
                    return RunTryCatch(s);
                case RaiseErrorStatement s:
                    RaiseError(s);
                    return Flow.Normal;
                case BeginTransactionStatement s:
                    BeginTran();
                    return Flow.Normal;
                case CommitTransactionStatement:
                    CommitTran();
                    return Flow.Normal;
                case RollbackTransactionStatement:
                    RollbackTran();
                    return Flow.Normal;
                case ExecuteStatement s:
                    ExecExecute(s.ExecuteSpecification);
                    return Flow.Normal;
                case DeclareCursorStatement s:
                    cursors[s.Name.Value] = new CursorState { Select = s.CursorDefinition.Select };
                    return Flow.Normal;
                case OpenCursorStatement s:
                    OpenCursor(s.Cursor.Name.Value);
                    return Flow.Normal;
                case FetchCursorStatement s:
                    Fetch(s);
                    return Flow.Normal;
                case CloseCursorStatement s:
                    // CLOSE and DEALLOCATE of an unknown cursor do nothing here, while SQL Server
                    // raises error 16916 for a cursor name that does not exist.
                    if (cursors.TryGetValue(s.Cursor.Name.Value, out CursorState? cs))
                    {
                        cs.Rows = null;
                    }
                    return Flow.Normal;
                case DeallocateCursorStatement s:
                    cursors.Remove(s.Cursor.Name.Value);
                    return Flow.Normal;
                case PredicateSetStatement s:
                    if ((s.Options & SetOptions.NoCount) != 0)
                    {
                        noCount = s.IsOn;
                    }
                    return Flow.Normal;
                default:
                    RunDdl(st);
                    return Flow.Normal;
            }
        }

        // ------------------------------------------------------------------ expressions

        private Translator NewTranslator() => new Translator(this);

        /// <summary>Evaluates a scalar expression with no FROM clause.</summary>
        public object? Eval(ScalarExpression e, out SqlTypeInfo? type)
        {
            switch (e)
            {
                case VariableReference vr:
                    {
                        Variable v = LookupVariable(vr.Name) ?? throw new SqlErrorException("Must declare the scalar variable \"" + vr.Name + "\".", 137);
                        type = v.Type;
                        return v.Value;
                    }
                case NullLiteral:
                    type = null;
                    return null;
                case IntegerLiteral il when long.TryParse(il.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l):
                    type = l >= int.MinValue && l <= int.MaxValue ? SqlTypes.Int : SqlTypes.BigInt;
                    return l;
                case StringLiteral sl:
                    type = sl.IsNational ? SqlTypes.NVarChar(Math.Max(1, sl.Value.Length)) : SqlTypes.VarChar(Math.Max(1, sl.Value.Length));
                    return sl.Value;
            }
            Translator t = NewTranslator();
            Expr x = t.Scalar(e, null);
            type = x.Type;
            return EvaluateSql(x.Sql, t.Parameters);
        }

        public bool EvalBool(BooleanExpression b)
        {
            Translator t = NewTranslator();
            string sql = t.Bool(b, null);
            object? v = EvaluateSql("CASE WHEN " + sql + " THEN 1 ELSE 0 END", t.Parameters);
            return v is long l && l == 1;
        }

        private void Assign(Variable v, object? value, SqlTypeInfo? from)
        {
            v.Value = SqlTypes.Convert(value, from, v.Type);
        }

        private void Declare(DeclareVariableElement d)
        {
            string name = d.VariableName.Value;
            if (d.DataType is SqlDataTypeReference sdt && sdt.SqlDataTypeOption == SqlDataTypeOption.Cursor)
            {
                return;
            }
            // A repeated DECLARE of a name in the same scope reuses the existing variable and
            // keeps its value unless there is an initializer. SQL Server rejects a duplicate name
            // in one batch at compile time, though a DECLARE inside a loop body that runs again
            // likewise keeps the value.
            if (!Current.Variables.TryGetValue(name, out Variable? v))
            {
                v = new Variable { Name = name, Type = SqlTypes.FromReference(d.DataType) };
                Current.Variables[name] = v;
            }
            if (d.Value != null)
            {
                object? value = Eval(d.Value, out SqlTypeInfo? t);
                Assign(v, value, t);
            }
        }

        private void ExecSetVariable(SetVariableStatement s)
        {
            // SET @v += x and the other compound operators are rejected here, though SQL Server
            // supports them.
            if (s.CursorDefinition != null || s.AssignmentKind != AssignmentKind.Equals)
            {
                throw new SqlErrorException("This SET form is not supported by the stand-in.", 40000);
            }
            Variable v = LookupVariable(s.Variable.Name) ?? throw new SqlErrorException("Must declare the scalar variable \"" + s.Variable.Name + "\".", 137);
            object? value = Eval(s.Expression, out SqlTypeInfo? t);
            Assign(v, value, t);
            rowCount = 1;
        }

        // ------------------------------------------------------------------ errors

        private Flow RunTryCatch(TryCatchStatement s)
        {
            try
            {
                return RunList(s.TryStatements.Statements);
            }
            catch (SqlErrorException ex)
            {
                errorStack.Add(new ErrorInfo { Error = ex });
                try
                {
                    return RunList(s.CatchStatements.Statements);
                }
                finally
                {
                    errorStack.RemoveAt(errorStack.Count - 1);
                }
            }
        }

        private void RaiseError(RaiseErrorStatement s)
        {
            object? first = Eval(s.FirstParameter, out SqlTypeInfo? ft);
            int severity = (int)(ToLong(Eval(s.SecondParameter, out _)) ?? 16);
            int state = (int)(ToLong(Eval(s.ThirdParameter, out _)) ?? 1);
            var args = new List<(object? value, SqlTypeInfo? type)>();
            foreach (ScalarExpression a in s.OptionalParameters)
            {
                object? v = Eval(a, out SqlTypeInfo? t);
                args.Add((v, t));
            }
            string message;
            int number = 50000;
            // A numeric message id gives a fixed text with that number, and nothing added with
            // sp_addmessage is looked up. SQL Server takes the text from sys.messages and raises
            // error 18054 when the number is not there.
            if (first is long id && !SqlTypes.IsString(ft))
            {
                number = (int)id;
                message = "Error " + id + " raised.";
            }
            else
            {
                message = FormatMessage(first == null ? "" : SqlTypes.ToText(first, ft), args);
            }
            if (severity <= 10)
            {
                sink.Info(message);
                return;
            }
            // Severity above 25 becomes 25, as in SQL Server. State is clamped to 0 through 255,
            // whereas SQL Server turns a negative state into 1 and rejects states above 255.
            // Severity 19 and above is not checked for WITH LOG or permissions here, unlike SQL
            // Server.
            throw new SqlErrorException(message, number, (byte)Math.Min(25, severity), (byte)Math.Max(0, Math.Min(255, state)));
        }

        private static long? ToLong(object? v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (long)d;
                case string s when long.TryParse(s, out long r): return r;
                default: return null;
            }
        }

        /// <summary>RAISERROR's printf-like format: %s %d %i %u %x %X %o, widths, and %%.</summary>
        public static string FormatMessage(string format, List<(object? value, SqlTypeInfo? type)> args)
        {
            var sb = new StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length)
                {
                    sb.Append(c);
                    continue;
                }
                if (format[i + 1] == '%')
                {
                    sb.Append('%');
                    i++;
                    continue;
                }
                int j = i + 1;
                bool left = false;
                // Only the '-' flag has an effect. '0', '+', ' ' and '#' are skipped, while SQL
                // Server uses them for zero padding, signs and prefixes.
                while (j < format.Length && "-+ 0#".IndexOf(format[j]) >= 0)
                {
                    left |= format[j] == '-';
                    j++;
                }
                int width = 0;
                while (j < format.Length && char.IsDigit(format[j]))
                {
                    width = width * 10 + (format[j] - '0');
                    j++;
                }
                // Precision is read and dropped. In SQL Server it limits how many characters of a
                // string argument are printed.
                if (j < format.Length && format[j] == '.')
                {
                    j++;
                    while (j < format.Length && char.IsDigit(format[j]))
                    {
                        j++;
                    }
                }
                if (j + 2 < format.Length && format.Substring(j, 3).Equals("I64", StringComparison.Ordinal))
                {
                    j += 3;
                }
                else if (j < format.Length && (format[j] == 'l' || format[j] == 'h'))
                {
                    j++;
                }
                if (j >= format.Length)
                {
                    sb.Append(format, i, format.Length - i);
                    break;
                }
                char conv = format[j];
                string text;
                (object? value, SqlTypeInfo? type) arg = next < args.Count ? args[next] : (null, null);
                next++;
                switch (conv)
                {
                    case 'd':
                    case 'i':
                    case 'u':
                        text = arg.value == null ? "(null)" : Convert.ToInt64(arg.value is string sv ? long.Parse(sv) : arg.value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                        break;
                    case 'x':
                        text = arg.value == null ? "(null)" : Convert.ToInt64(arg.value, CultureInfo.InvariantCulture).ToString("x");
                        break;
                    case 'X':
                        text = arg.value == null ? "(null)" : Convert.ToInt64(arg.value, CultureInfo.InvariantCulture).ToString("X");
                        break;
                    case 'o':
                        text = arg.value == null ? "(null)" : Convert.ToString(Convert.ToInt64(arg.value, CultureInfo.InvariantCulture), 8);
                        break;
                    default:
                        text = arg.value == null ? "(null)" : SqlTypes.ToText(arg.value, arg.type);
                        break;
                }
                if (text.Length < width)
                {
                    text = left ? text.PadRight(width) : text.PadLeft(width);
                }
                sb.Append(text);
                i = j;
            }
            return sb.ToString();
        }

        // ------------------------------------------------------------------ cursors

        private void OpenCursor(string name)
        {
            if (!cursors.TryGetValue(name, out CursorState? c))
            {
                throw new SqlErrorException("A cursor with the name '" + name + "' does not exist.", 16916);
            }
            Translator t = NewTranslator();
            TranslatedQuery q = t.TranslateSelect(c.Select, null);
            c.Columns = q.Columns;
            // Every row is read when the cursor is opened, so later changes to the tables are not
            // seen, as with a STATIC cursor. Opening an already open cursor just reloads it, where
            // SQL Server raises error 16905.
            c.Rows = new List<object?[]>();
            c.Position = -1;
            try
            {
                using SqliteCommand cmd = Command(q.Sql, t.Parameters);
                using SqliteDataReader r = cmd.ExecuteReader();
                while (r.Read())
                {
                    var row = new object?[r.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    }
                    c.Rows.Add(row);
                }
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
        }

        private void Fetch(FetchCursorStatement s)
        {
            string name = s.Cursor.Name.Value;
            if (!cursors.TryGetValue(name, out CursorState? c) || c.Rows == null)
            {
                throw new SqlErrorException("The cursor is not open.", 16917);
            }
            FetchOrientation o = s.FetchType?.Orientation ?? FetchOrientation.Next;
            // ABSOLUTE n and RELATIVE n fall to the default case and move one row forward like
            // NEXT.
            switch (o)
            {
                case FetchOrientation.First: c.Position = 0; break;
                case FetchOrientation.Last: c.Position = c.Rows.Count - 1; break;
                case FetchOrientation.Prior: c.Position--; break;
                default: c.Position++; break;
            }
            if (c.Position < 0 || c.Position >= c.Rows.Count)
            {
                c.Position = Math.Max(-1, Math.Min(c.Position, c.Rows.Count));
                fetchStatus = -1;
                return;
            }
            object?[] row = c.Rows[c.Position];
            // Extra INTO variables or extra columns are skipped silently. SQL Server raises error
            // 16924 when the counts differ.
            for (int i = 0; i < s.IntoVariables.Count && i < row.Length; i++)
            {
                Variable v = LookupVariable(s.IntoVariables[i].Name)
                    ?? throw new SqlErrorException("Must declare the scalar variable \"" + s.IntoVariables[i].Name + "\".", 137);
                Assign(v, row[i], c.Columns[i].Type);
            }
            fetchStatus = 0;
        }

        // ------------------------------------------------------------------ EXEC, procedures, functions

        private void ExecExecute(ExecuteSpecification spec)
        {
            switch (spec.ExecutableEntity)
            {
                case ExecutableProcedureReference pr:
                    {
                        string name;
                        if (pr.ProcedureReference.ProcedureVariable != null)
                        {
                            name = Convert.ToString(Eval(pr.ProcedureReference.ProcedureVariable, out _)) ?? "";
                        }
                        else
                        {
                            name = pr.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
                        }
                        name = StripName(name);
                        var args = new List<ProcArgument>();
                        foreach (ExecuteParameter p in pr.Parameters)
                        {
                            var a = new ProcArgument { Name = p.Variable?.Name ?? "", IsOutput = p.IsOutput };
                            if (p.ParameterValue is DefaultLiteral)
                            {
                                a.UseDefault = true;
                                args.Add(a);
                                continue;
                            }
                            a.Value = Eval(p.ParameterValue, out SqlTypeInfo? t);
                            a.Type = t;
                            if (p.IsOutput && p.ParameterValue is VariableReference vr)
                            {
                                a.Target = LookupVariable(vr.Name);
                            }
                            args.Add(a);
                        }
                        int status = CallProcedure(name, args);
                        foreach (ProcArgument a in args)
                        {
                            if (a.Target != null)
                            {
                                Assign(a.Target, a.Value, a.Type);
                            }
                        }
                        if (spec.Variable != null)
                        {
                            Variable? rv = LookupVariable(spec.Variable.Name);
                            if (rv != null)
                            {
                                Assign(rv, (long)status, SqlTypes.Int);
                            }
                        }
                        return;
                    }
                default:
                    throw new SqlErrorException("This form of EXECUTE is not supported by the stand-in.", 40000);
            }
        }

        /// <summary>Runs dynamic SQL (EXEC(@sql), sp_executesql) in its own variable scope.</summary>
        private void RunDynamic(string statement, string declaration, List<ProcArgument> values)
        {
            TSqlFragment f = SqliteEngine.Parse(statement, out IList<ParseError> errors);
            if (errors.Count > 0)
            {
                throw new SqlErrorException(errors[0].Message, 102, 15) { LineNumber = errors[0].Line };
            }
            var declared = new List<ProcedureParameter>();
            if (declaration.Trim().Length > 0)
            {
                TSqlFragment d = SqliteEngine.Parse("CREATE PROCEDURE __decl " + declaration + " AS RETURN", out IList<ParseError> derr);
                if (derr.Count > 0)
                {
                    throw new SqlErrorException("Incorrect syntax in the parameter declaration of sp_executesql: " + derr[0].Message, 102, 15);
                }
                declared.AddRange(((ProcedureStatementBody)((TSqlScript)d).Batches[0].Statements[0]).Parameters);
            }
            Frame frame = PushFrame(frames.Count > 0 ? Current.ProcedureName : "", false);
            nestLevel++;
            try
            {
                BindParameters("sp_executesql", declared, values, frame);
                foreach (TSqlBatch batch in ((TSqlScript)f).Batches)
                {
                    RunList(batch.Statements);
                }
                CopyOutputs(declared, values, frame);
            }
            finally
            {
                nestLevel--;
                PopFrame();
            }
        }

        private void BindParameters(string module, IList<ProcedureParameter> declared, List<ProcArgument> args, Frame frame)
        {
            var bound = new Dictionary<string, ProcArgument>(StringComparer.OrdinalIgnoreCase);
            int position = 0;
            foreach (ProcArgument a in args)
            {
                if (a.Name.Length == 0)
                {
                    // Extra positional arguments are dropped here, while SQL Server raises error
                    // 8144 for too many arguments.
                    if (position < declared.Count)
                    {
                        bound[declared[position].VariableName.Value] = a;
                        a.Name = declared[position].VariableName.Value;
                    }
                    position++;
                }
                else
                {
                    string n = a.Name.StartsWith("@") ? a.Name : "@" + a.Name;
                    if (!declared.Any(p => p.VariableName.Value.Equals(n, StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new SqlErrorException(n + " is not a parameter for procedure " + module + ".", 8145);
                    }
                    // A parameter passed twice keeps its last value, where SQL Server raises error
                    // 8143. A positional argument after a named one is also accepted here, though
                    // SQL Server rejects it with error 119.
                    bound[n] = a;
                }
            }
            foreach (ProcedureParameter p in declared)
            {
                string n = p.VariableName.Value;
                var v = new Variable { Name = n, Type = SqlTypes.FromReference(p.DataType) };
                if (bound.TryGetValue(n, out ProcArgument? a) && !a.UseDefault)
                {
                    v.Value = SqlTypes.Convert(a.Value, a.Type, v.Type);
                }
                else if (p.Value != null)
                {
                    object? dv = Eval(p.Value, out SqlTypeInfo? dt);
                    v.Value = SqlTypes.Convert(dv, dt, v.Type);
                }
                else if (p.Modifier != ParameterModifier.Output)
                {
                    throw new SqlErrorException("Procedure or function '" + module + "' expects parameter '" + n + "', which was not supplied.", 201);
                }
                frame.Variables[n] = v;
            }
        }

        private static void CopyOutputs(IList<ProcedureParameter> declared, List<ProcArgument> args, Frame frame)
        {
            foreach (ProcArgument a in args)
            {
                if (!a.IsOutput)
                {
                    continue;
                }
                string n = a.Name.StartsWith("@") ? a.Name : "@" + a.Name;
                ProcedureParameter? p = declared.FirstOrDefault(x => x.VariableName.Value.Equals(n, StringComparison.OrdinalIgnoreCase));
                // An argument marked OUTPUT is copied back even when the procedure declares that
                // parameter without OUTPUT, where SQL Server raises error 8162.
                if (p != null && frame.Variables.TryGetValue(n, out Variable? v))
                {
                    a.Value = v.Value;
                    a.Type ??= v.Type;
                    if (a.Target == null)
                    {
                        a.Value = SqlTypes.Convert(v.Value, v.Type, a.Type);
                    }
                    else
                    {
                        a.Type = v.Type;
                    }
                }
            }
        }

        /// <summary>Runs a stored procedure; returns its RETURN status. Output values are written into args.</summary>
        private int CallProcedure(string name, List<ProcArgument> args)
        {
            CatalogObject? obj = Catalog.FindObject(name);
            if (obj == null || obj.Kind != "P")
            {
                throw new SqlErrorException("Could not find stored procedure '" + name + "'.", 2812);
            }
            var body = (ProcedureStatementBody)obj.Fragment;
            if (nestLevel >= 32)
            {
                throw new SqlErrorException("Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).", 217);
            }
            bool savedNoCount = noCount;
            Frame frame = PushFrame(obj.Name, true);
            nestLevel++;
            try
            {
                var declared = body.Parameters;
                frames.RemoveAt(frames.Count - 1);
                try
                {
                    BindParameters(obj.Name, declared, args, frame);
                }
                finally
                {
                    frames.Add(frame);
                }
                if (body.StatementList != null)
                {
                    RunList(body.StatementList.Statements);
                }
                CopyOutputs(declared, args, frame);
                return frame.ReturnValue == null ? 0 : (int)(ToLong(frame.ReturnValue) ?? 0);
            }
            catch (SqlErrorException ex)
            {
                if (ex.ProcedureName.Length == 0)
                {
                    ex.ProcedureName = obj.Name;
                }
                throw;
            }
            finally
            {
                nestLevel--;
                noCount = savedNoCount;
                PopFrame();
            }
        }

        /// <summary>Registers a scalar UDF as a SQLite function that runs its body here.</summary>
        public string EnsureUserFunction(string name)
        {
            string sqlName = "udf_" + name.ToLowerInvariant();
            if (registeredFunctions.Add(sqlName))
            {
                conn.CreateFunction(sqlName, (object?[] a) =>
                {
                    functionDepth++;
                    try
                    {
                        return CallScalarFunction(name, a.Select(x => x is DBNull ? null : x).ToArray());
                    }
                    catch (Exception ex)
                    {
                        SqlErrorException e = ConvertError(ex);
                        PendingError = e;
                        throw e;
                    }
                    finally
                    {
                        functionDepth--;
                    }
                }, false);
            }
            return sqlName;
        }

        private object? CallScalarFunction(string name, object?[] args)
        {
            CatalogObject obj = Catalog.FindObject(name) ?? throw new SqlErrorException("Invalid object name '" + name + "'.", 208);
            var fn = (FunctionStatementBody)obj.Fragment;
            var ret = (ScalarFunctionReturnType)fn.ReturnType;
            SqlTypeInfo rt = SqlTypes.FromReference(ret.DataType);
            if (nestLevel >= 32)
            {
                throw new SqlErrorException("Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).", 217);
            }
            Frame frame = PushFrame(obj.Name, true);
            nestLevel++;
            IResultSink savedSink = sink;
            sink = new CaptureSink();
            try
            {
                for (int i = 0; i < fn.Parameters.Count; i++)
                {
                    ProcedureParameter p = fn.Parameters[i];
                    SqlTypeInfo pt = SqlTypes.FromReference(p.DataType);
                    frame.Variables[p.VariableName.Value] = new Variable
                    {
                        Name = p.VariableName.Value,
                        Type = pt,
                        Value = i < args.Length ? SqlTypes.Convert(args[i], null, pt) : null
                    };
                }
                RunList(fn.StatementList.Statements);
                return SqlTypes.Convert(frame.ReturnValue, frame.ReturnType, rt);
            }
            finally
            {
                sink = savedSink;
                nestLevel--;
                PopFrame();
            }
        }

        /// <summary>SELECT @a = x, @b = y FROM ...: assigned row by row, so @s = @s + x accumulates.</summary>
        private void SelectAssign(SelectStatement s, QuerySpecification qs)
        {
            var vars = new List<Variable>();
            foreach (SelectElement el in qs.SelectElements)
            {
                if (!(el is SelectSetVariable ssv))
                {
                    throw new SqlErrorException("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141);
                }
                vars.Add(LookupVariable(ssv.Variable.Name) ?? throw new SqlErrorException("Must declare the scalar variable \"" + ssv.Variable.Name + "\".", 137));
            }
            if (qs.OrderByClause != null && qs.GroupByClause == null && s.WithCtesAndXmlNamespaces == null && !HasAggregate(qs))
            {
                SelectAssignInOrder(qs, vars);
                return;
            }
            int baseIndex = liveVariables.Count;
            liveVariables.AddRange(vars);
            try
            {
                var t = new Translator(this);
                t.LiveVariables = new Dictionary<Variable, int>();
                for (int i = 0; i < vars.Count; i++)
                {
                    t.LiveVariables[vars[i]] = baseIndex + i;
                }
                TranslatedQuery q = t.TranslateSelect(s, null);
                long n = 0;
                using SqliteCommand cmd = Command(q.Sql, t.Parameters);
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        n++;
                    }
                }
                rowCount = n;
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
            finally
            {
                liveVariables.RemoveRange(baseIndex, vars.Count);
            }
        }

        private static readonly HashSet<string> AggregateNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "count", "sum", "min", "max", "string_agg"
        };

        private static bool HasAggregate(QuerySpecification qs)
        {
            var finder = new AggregateFinder();
            foreach (SelectElement el in qs.SelectElements)
            {
                el.Accept(finder);
            }
            return finder.Found;
        }

        private sealed class AggregateFinder : TSqlFragmentVisitor
        {
            public bool Found;

            public override void ExplicitVisit(ScalarSubquery node)
            {
                // Aggregates inside a subquery belong to the subquery.
            }

            public override void Visit(FunctionCall node)
            {
                if (node.OverClause == null && AggregateNames.Contains(node.FunctionName.Value))
                {
                    Found = true;
                }
            }
        }

        /// <summary>
        /// SELECT @s = @s + col FROM ... ORDER BY ...: the rows are read in order first, then the
        /// assignments run row by row with the row's values bound as parameters.
        /// </summary>
        private void SelectAssignInOrder(QuerySpecification qs, List<Variable> vars)
        {
            var rowsQuery = new QuerySpecification
            {
                FromClause = qs.FromClause,
                WhereClause = qs.WhereClause,
                OrderByClause = qs.OrderByClause,
                TopRowFilter = qs.TopRowFilter,
                OffsetClause = qs.OffsetClause,
                UniqueRowFilter = qs.UniqueRowFilter
            };
            rowsQuery.SelectElements.Add(new SelectStarExpression());
            Translator rowsTranslator = NewTranslator();
            TranslatedQuery rq = rowsTranslator.TranslateQuery(rowsQuery, null);
            var rows = new List<object?[]>();
            try
            {
                using SqliteCommand cmd = Command(rq.Sql, rowsTranslator.Parameters);
                using SqliteDataReader r = cmd.ExecuteReader();
                while (r.Read())
                {
                    var row = new object?[r.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
            // One parameter per column of the row; column references in the assignments use them.
            var t = NewTranslator();
            var rowValues = new List<Variable>();
            t.ColumnOverrides = new Dictionary<string, Expr>();
            foreach (OutColumn c in rq.Columns)
            {
                var v = new Variable { Name = "__row_" + rowValues.Count, Type = c.Type };
                rowValues.Add(v);
                t.ColumnOverrides[c.Sql] = t.Param(v);
            }
            var scope = new Scope(null);
            if (qs.FromClause != null)
            {
                foreach (TableReference tr in qs.FromClause.TableReferences)
                {
                    t.TableRef(tr, scope, null);
                }
            }
            var exprs = new List<Expr>();
            foreach (SelectElement el in qs.SelectElements)
            {
                exprs.Add(t.Scalar(((SelectSetVariable)el).Expression, scope));
            }
            foreach (object?[] row in rows)
            {
                for (int i = 0; i < row.Length; i++)
                {
                    rowValues[i].Value = row[i];
                }
                for (int i = 0; i < vars.Count; i++)
                {
                    object? value = EvaluateSql(exprs[i].Sql, t.Parameters);
                    Assign(vars[i], value, exprs[i].Type);
                }
            }
            rowCount = rows.Count;
        }
    }
}
