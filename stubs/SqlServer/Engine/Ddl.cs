// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// DDL: tables (with IDENTITY through a trigger and a counter table), table variables, views,
// procedures, functions, sequences.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed partial class Session
    {
        private static readonly List<Variable> NoParameters = new List<Variable>();

        private void RunDdl(TSqlStatement st)
        {
            switch (st)
            {
                case CreateTableStatement s:
                    {
                        string name = s.SchemaObjectName.BaseIdentifier.Value;
                        string schema = SchemaFor(s.SchemaObjectName.DatabaseIdentifier?.Value, name);
                        if (Catalog.FindTable(name, schema) != null)
                        {
                            throw new SqlErrorException("There is already an object named '" + name + "' in the database.", 2714);
                        }
                        CreateTable(name, schema, s.Definition);
                        if (schema == "temp" && Current.IsModule)
                        {
                            Current.TempTables.Add(name);
                        }
                        return;
                    }
                case CreateViewStatement s:
                    {
                        // Translating now reports errors at CREATE time as SQL Server does.
                        NewTranslator().TranslateSelect(s.SelectStatement, null);
                        StoreObject(s.SchemaObjectName.BaseIdentifier.Value, "V", s);
                        return;
                    }
                case CreateProcedureStatement s:
                    StoreObject(s.ProcedureReference.Name.BaseIdentifier.Value, "P", s);
                    return;
                case CreateFunctionStatement s:
                    {
                        string kind = s.ReturnType switch
                        {
                            ScalarFunctionReturnType => "FN",
                            SelectFunctionReturnType => "IF",
                            _ => throw new SqlErrorException("This kind of function is not supported by the stand-in.", 40000)
                        };
                        StoreObject(s.Name.BaseIdentifier.Value, kind, s);
                        return;
                    }
                case CreateSequenceStatement s:
                    CreateSequence(s);
                    return;
                default:
                    // Any statement other than these CREATE kinds that reaches here raises error
                    // 40000, whereas SQL Server would run it.
                    throw new SqlErrorException("The stand-in does not support the statement " + st.GetType().Name.Replace("Statement", "")
                        + " (line " + st.StartLine + ").", 40000);
            }
        }

        private static string FragmentText(TSqlFragment f)
        {
            var sb = new StringBuilder();
            for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++)
            {
                sb.Append(f.ScriptTokenStream[i].Text);
            }
            return sb.ToString();
        }

        private void StoreObject(string name, string kind, TSqlFragment definition)
        {
            CatalogObject? existing = Catalog.FindObject(name);
            bool tableExists = Catalog.FindTable(name, "main") != null;
            if (existing != null || tableExists)
            {
                throw new SqlErrorException("There is already an object named '" + name + "' in the database.", 2714);
            }
            string text = FragmentText(definition);
            NonQuery("INSERT OR REPLACE INTO main.__objects (name, kind, definition) VALUES (" + Translator.Str(name) + ", "
                + Translator.Str(kind) + ", " + Translator.Str(text) + ")", NoParameters);
            Catalog.ObjectsChanged();
        }

        private void CreateSequence(CreateSequenceStatement s)
        {
            string name = s.Name.BaseIdentifier.Value;
            SqlTypeInfo type = SqlTypes.BigInt;
            long? start = null;
            long incr = 1;
            // Only the data type, START WITH and INCREMENT BY are read. MINVALUE, MAXVALUE, CYCLE
            // and CACHE are ignored, while SQL Server applies them to the sequence.
            foreach (SequenceOption o in s.SequenceOptions)
            {
                if (o is DataTypeSequenceOption dt)
                {
                    type = SqlTypes.FromReference(dt.DataType);
                }
                else if (o is ScalarExpressionSequenceOption se && se.OptionValue != null)
                {
                    long v = Convert.ToInt64(Eval(se.OptionValue, out _));
                    if (se.OptionKind == SequenceOptionKind.Start)
                    {
                        start = v;
                    }
                    else if (se.OptionKind == SequenceOptionKind.Increment)
                    {
                        incr = v;
                    }
                }
            }
            if (ObjectId(name) != null)
            {
                throw new SqlErrorException("There is already an object named '" + name + "' in the database.", 2714);
            }
            // Without START WITH, the stub always starts at the type's minimum, even for a
            // negative increment. SQL Server starts a descending sequence at the type's maximum
            // instead. Decimal and numeric types fall through to long.MinValue here.
            long first = start ?? (type.Type == SqlType.Int ? int.MinValue : type.Type == SqlType.TinyInt ? 0 : type.Type == SqlType.SmallInt ? short.MinValue : long.MinValue);
            NonQuery("INSERT INTO main.__sequences (name, type, cur, incr, start) VALUES (" + Translator.Str(name) + ", "
                + Translator.Str(SqlTypes.ToDeclared(type)) + ", NULL, " + incr + ", " + first + ")", NoParameters);
        }

        /// <summary>One column of CREATE TABLE in SQLite, with its T-SQL type as the declared type.</summary>
        private string ColumnSql(ColumnDefinition cd, ScalarExpression? tableDefault, List<string> primaryKey, out long[]? identity, out string? defaultSql)
        {
            identity = null;
            defaultSql = null;
            string name = cd.ColumnIdentifier.Value;
            if (cd.ComputedColumnExpression != null || cd.DataType == null)
            {
                // Computed columns are rejected with error 40000, although SQL Server supports
                // them.
                throw new SqlErrorException("Computed columns are not supported by the stand-in (column '" + name + "').", 40000);
            }
            SqlTypeInfo type = SqlTypes.FromReference(cd.DataType);
            var sb = new StringBuilder(Translator.Q(name) + " " + SqlTypes.ToDeclared(type));
            bool notNull = false;
            bool unique = false;
            // Only NULL/NOT NULL, PRIMARY KEY and UNIQUE column constraints are handled. CHECK and
            // FOREIGN KEY constraints fall through the switch and are not enforced, unlike in SQL
            // Server.
            foreach (ConstraintDefinition c in cd.Constraints)
            {
                switch (c)
                {
                    case NullableConstraintDefinition n:
                        notNull = !n.Nullable;
                        break;
                    case UniqueConstraintDefinition u:
                        if (u.IsPrimaryKey)
                        {
                            primaryKey.Add(name);
                            notNull = true;
                        }
                        else
                        {
                            unique = true;
                        }
                        break;
                }
            }
            if (cd.IdentityOptions != null)
            {
                long seed = cd.IdentityOptions.IdentitySeed != null ? Convert.ToInt64(Eval(cd.IdentityOptions.IdentitySeed, out _)) : 1;
                long incr = cd.IdentityOptions.IdentityIncrement != null ? Convert.ToInt64(Eval(cd.IdentityOptions.IdentityIncrement, out _)) : 1;
                identity = new[] { seed, incr };
                // The identity column is left nullable, so the AFTER INSERT trigger can fill a
                // NULL in. In SQL Server an identity column is always NOT NULL.
                notNull = false;
            }
            if (notNull)
            {
                sb.Append(" NOT NULL");
            }
            if (unique)
            {
                sb.Append(" UNIQUE");
            }
            if (SqlTypes.IsString(type) || type.Type == SqlType.UniqueIdentifier)
            {
                sb.Append(" COLLATE SQLSRV");
            }
            ScalarExpression? defaultExpression = cd.DefaultConstraint?.Expression ?? tableDefault;
            if (defaultExpression != null)
            {
                defaultSql = DefaultSql(defaultExpression, type);
                sb.Append(" DEFAULT (").Append(defaultSql).Append(')');
            }
            return sb.ToString();
        }

        private string DefaultSql(ScalarExpression e, SqlTypeInfo type)
        {
            Translator t = NewTranslator();
            Expr x = t.Coerce(t.Scalar(e, null), type);
            if (t.Parameters.Count > 0)
            {
                throw new SqlErrorException("Variables are not allowed in a DEFAULT constraint.", 128);
            }
            return x.Sql;
        }

        private void CreateTable(string name, string schema, TableDefinition def)
        {
            var primaryKey = new List<string>();
            var columns = new List<string>();
            var defaults = new Dictionary<string, ScalarExpression>(StringComparer.OrdinalIgnoreCase);
            var uniques = new List<string>();
            // Only DEFAULT constraints that name a column are taken from the table-level list.
            // Table-level CHECK and FOREIGN KEY constraints are ignored here and in the loop
            // below, while SQL Server enforces them.
            foreach (ConstraintDefinition c in def.TableConstraints)
            {
                if (c is DefaultConstraintDefinition d && d.Column != null)
                {
                    defaults[d.Column.Value] = d.Expression;
                }
            }
            string? identityColumn = null;
            long[]? identity = null;
            foreach (ColumnDefinition cd in def.ColumnDefinitions)
            {
                defaults.TryGetValue(cd.ColumnIdentifier.Value, out ScalarExpression? tableDefault);
                columns.Add(ColumnSql(cd, tableDefault, primaryKey, out long[]? id, out _));
                if (id != null)
                {
                    identity = id;
                    identityColumn = cd.ColumnIdentifier.Value;
                }
            }
            foreach (ConstraintDefinition c in def.TableConstraints)
            {
                if (c is UniqueConstraintDefinition u)
                {
                    var cols = u.Columns.Select(x => Translator.Q(x.Column.MultiPartIdentifier.Identifiers.Last().Value)).ToList();
                    if (u.IsPrimaryKey)
                    {
                        primaryKey.Clear();
                        primaryKey.AddRange(u.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value));
                    }
                    else
                    {
                        uniques.Add("UNIQUE (" + string.Join(", ", cols) + ")");
                    }
                }
            }
            var parts = new List<string>(columns);
            if (primaryKey.Count > 0)
            {
                parts.Add("PRIMARY KEY (" + string.Join(", ", primaryKey.Select(Translator.Q)) + ")");
            }
            parts.AddRange(uniques);
            bool temp = schema == "temp";
            string qualified = (temp ? "" : schema + ".") + Translator.Q(name);
            NonQuery("CREATE " + (temp ? "TEMP " : "") + "TABLE " + qualified + " (" + string.Join(", ", parts) + ")", NoParameters);
            if (identityColumn != null)
            {
                string identTable = temp ? "__tident" : "__identity";
                NonQuery("INSERT OR REPLACE INTO " + (temp ? "temp." : schema + ".") + identTable + " (tbl, col, seed, incr, cur) VALUES ("
                    + Translator.Str(name) + ", " + Translator.Str(identityColumn) + ", " + identity![0] + ", " + identity[1] + ", NULL)", NoParameters);
                string trigger = Translator.Q("__ident_" + name);
                string where = "tbl = " + Translator.Str(name);
                NonQuery("CREATE " + (temp ? "TEMP TRIGGER " + trigger : "TRIGGER " + schema + "." + trigger) + " AFTER INSERT ON " + Translator.Q(name)
                    + " FOR EACH ROW WHEN NEW." + Translator.Q(identityColumn) + " IS NULL BEGIN "
                    + "UPDATE " + identTable + " SET cur = CASE WHEN cur IS NULL THEN seed ELSE cur + incr END WHERE " + where + "; "
                    + "UPDATE " + Translator.Q(name) + " SET " + Translator.Q(identityColumn) + " = (SELECT cur FROM " + identTable + " WHERE " + where + ") WHERE rowid = NEW.rowid; "
                    + "END", NoParameters);
            }
            Catalog.Invalidate();
        }

        /// <summary>DECLARE @t TABLE (...): a temp table dropped when the batch or module ends.</summary>
        private Variable DeclareTable(DeclareTableVariableBody body)
        {
            string varName = body.VariableName.Value;
            if (Current.Variables.TryGetValue(varName, out Variable? existing) && existing.TableName != null)
            {
                // DECLARE runs once per scope even inside a loop, as in SQL Server.
                return existing;
            }
            string tableName = NewTempName(varName);
            CreateTable(tableName, "temp", body.Definition);
            var v = new Variable { Name = varName, Type = SqlTypes.Int, TableName = tableName, TableDefinition = body.Definition };
            Current.Variables[varName] = v;
            Current.TempTables.Add(tableName);
            return v;
        }
    }
}
