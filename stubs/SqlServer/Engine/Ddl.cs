// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// DDL: tables (with IDENTITY through a trigger and a counter table), table variables, views,
// procedures, functions, sequences, indexes.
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
                case DropTableStatement s:
                    foreach (SchemaObjectName o in s.Objects)
                    {
                        string name = o.BaseIdentifier.Value;
                        string schema = SchemaFor(o.DatabaseIdentifier?.Value, name);
                        TableInfo? ti = Catalog.FindTable(name, schema);
                        if (ti == null)
                        {
                            if (s.IsIfExists)
                            {
                                continue;
                            }
                            throw new SqlErrorException("Cannot drop the table '" + Translator.NameText(o) + "', because it does not exist or you do not have permission.", 3701);
                        }
                        NonQuery("DROP TABLE " + schema + "." + Translator.Q(ti.Name), NoParameters);
                        string identTable = schema == "temp" ? "temp.__tident" : schema + ".__identity";
                        NonQuery("DELETE FROM " + identTable + " WHERE tbl = " + Translator.Str(ti.Name), NoParameters);
                    }
                    Catalog.Invalidate();
                    return;
                case TruncateTableStatement s:
                    {
                        Target t = ResolveTarget(new NamedTableReference { SchemaObject = s.TableName });
                        NonQuery("DELETE FROM " + t.SqlName, NoParameters);
                        string identTable = t.Table.Schema == "temp" ? "temp.__tident" : t.Table.Schema + ".__identity";
                        NonQuery("UPDATE " + identTable + " SET cur = NULL WHERE tbl = " + Translator.Str(t.Table.Name), NoParameters);
                        return;
                    }
                case ViewStatementBody s:
                    {
                        // Translating now reports errors at CREATE time as SQL Server does.
                        NewTranslator().TranslateSelect(s.SelectStatement, null);
                        StoreObject(s.SchemaObjectName.BaseIdentifier.Value, "V", s, st is AlterViewStatement, st is CreateOrAlterViewStatement);
                        return;
                    }
                case ProcedureStatementBody s:
                    StoreObject(s.ProcedureReference.Name.BaseIdentifier.Value, "P", s, st is AlterProcedureStatement, st is CreateOrAlterProcedureStatement);
                    return;
                case FunctionStatementBody s:
                    {
                        string kind = s.ReturnType switch
                        {
                            ScalarFunctionReturnType => "FN",
                            SelectFunctionReturnType => "IF",
                            TableValuedFunctionReturnType => "TF",
                            _ => throw new SqlErrorException("This kind of function is not supported by the stand-in.", 40000)
                        };
                        StoreObject(s.Name.BaseIdentifier.Value, kind, s, st is AlterFunctionStatement, st is CreateOrAlterFunctionStatement);
                        return;
                    }
                case DropProcedureStatement s:
                    DropObjects(s.Objects, s.IsIfExists, "procedure");
                    return;
                case DropFunctionStatement s:
                    DropObjects(s.Objects, s.IsIfExists, "function");
                    return;
                case DropViewStatement s:
                    DropObjects(s.Objects, s.IsIfExists, "view");
                    return;
                case CreateSequenceStatement s:
                    CreateSequence(s);
                    return;
                case DropSequenceStatement s:
                    foreach (SchemaObjectName o in s.Objects)
                    {
                        int n = NonQuery("DELETE FROM main.__sequences WHERE name = " + Translator.Str(o.BaseIdentifier.Value), NoParameters);
                        if (n == 0 && !s.IsIfExists)
                        {
                            throw new SqlErrorException("Cannot drop the sequence '" + o.BaseIdentifier.Value + "', because it does not exist or you do not have permission.", 3701);
                        }
                    }
                    return;
                case CreateIndexStatement s:
                    CreateIndex(s);
                    return;
                case DropIndexStatement:
                    return;
                case AlterTableAddTableElementStatement s:
                    {
                        Target t = ResolveTarget(new NamedTableReference { SchemaObject = s.SchemaObjectName });
                        foreach (ColumnDefinition cd in s.Definition.ColumnDefinitions)
                        {
                            var pk = new List<string>();
                            string def = ColumnSql(cd, null, pk, out long[]? identity, out _);
                            if (identity != null)
                            {
                                throw new SqlErrorException("The stand-in cannot add an IDENTITY column to an existing table.", 40000);
                            }
                            NonQuery("ALTER TABLE " + t.SqlName + " ADD COLUMN " + def, NoParameters);
                        }
                        foreach (ConstraintDefinition c in s.Definition.TableConstraints)
                        {
                            AddConstraint(t.Table, c);
                        }
                        Catalog.Invalidate();
                        return;
                    }
                case AlterTableAlterColumnStatement s:
                    {
                        Target t = ResolveTarget(new NamedTableReference { SchemaObject = s.SchemaObjectName });
                        string cn = s.ColumnIdentifier.Value;
                        if (t.Table.Column(cn) == null)
                        {
                            throw new SqlErrorException("Invalid column name '" + cn + "'.", 207);
                        }
                        if (s.DataType != null)
                        {
                            SqlTypeInfo type = SqlTypes.FromReference(s.DataType);
                            RebuildTable(t.Table, cols =>
                            {
                                RebuildColumn c = cols.First(x => x.Name.Equals(cn, StringComparison.OrdinalIgnoreCase));
                                c.Type = SqlTypes.ToDeclared(type);
                                if (s.AlterTableAlterColumnOption == AlterTableAlterColumnOption.NotNull)
                                {
                                    c.NotNull = true;
                                }
                                else if (s.AlterTableAlterColumnOption == AlterTableAlterColumnOption.Null)
                                {
                                    c.NotNull = false;
                                }
                            });
                        }
                        return;
                    }
                case AlterTableDropTableElementStatement s:
                    {
                        Target t = ResolveTarget(new NamedTableReference { SchemaObject = s.SchemaObjectName });
                        foreach (AlterTableDropTableElement e in s.AlterTableDropTableElements)
                        {
                            if (e.TableElementType == TableElementType.Column)
                            {
                                NonQuery("ALTER TABLE " + t.SqlName + " DROP COLUMN " + Translator.Q(e.Name.Value), NoParameters);
                            }
                        }
                        Catalog.Invalidate();
                        return;
                    }
                case AlterTableStatement:
                case CreateSchemaStatement:
                case GrantStatement:
                case DenyStatement:
                case RevokeStatement:
                case CreateStatisticsStatement:
                case UpdateStatisticsStatement:
                case DbccStatement:
                case CheckpointStatement:
                    return;
                default:
                    throw new SqlErrorException("The stand-in does not support the statement " + st.GetType().Name.Replace("Statement", "")
                        + " (line " + st.StartLine + ").", 40000);
            }
        }

        private void AddConstraint(TableInfo table, ConstraintDefinition c)
        {
            switch (c)
            {
                case DefaultConstraintDefinition d when d.Column != null:
                    {
                        ColumnInfo col = table.Column(d.Column.Value) ?? throw new SqlErrorException("Invalid column name '" + d.Column.Value + "'.", 207);
                        string sql = "(" + DefaultSql(d.Expression, col.Type) + ")";
                        RebuildTable(table, cols => cols.First(x => x.Name.Equals(col.Name, StringComparison.OrdinalIgnoreCase)).Default = sql);
                        break;
                    }
                case UniqueConstraintDefinition u when u.IsPrimaryKey:
                    {
                        var names = u.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
                        RebuildTable(table, cols =>
                        {
                            foreach (RebuildColumn rc in cols)
                            {
                                int i = names.FindIndex(n => n.Equals(rc.Name, StringComparison.OrdinalIgnoreCase));
                                rc.PrimaryKey = i + 1;
                            }
                        });
                        break;
                    }
                case UniqueConstraintDefinition u:
                    {
                        var cols = u.Columns.Select(x => Translator.Q(x.Column.MultiPartIdentifier.Identifiers.Last().Value));
                        string ix = table.Name + "__" + (u.ConstraintIdentifier?.Value ?? "uq" + (++tempCounter));
                        NonQuery("CREATE UNIQUE INDEX IF NOT EXISTS " + table.Schema + "." + Translator.Q(ix) + " ON " + Translator.Q(table.Name)
                            + " (" + string.Join(", ", cols) + ")", NoParameters);
                        break;
                    }
            }
        }

        private sealed class RebuildColumn
        {
            public string Name = "";
            public string Type = "";
            public bool NotNull;
            public string? Default;
            public int PrimaryKey;
        }

        /// <summary>
        /// SQLite cannot change a column's type, default or the primary key in place: the table is
        /// made again with the change, its rows copied, and its indexes and triggers re-created.
        /// </summary>
        private void RebuildTable(TableInfo table, Action<List<RebuildColumn>> change)
        {
            string schema = table.Schema;
            var cols = new List<RebuildColumn>();
            using (var cmd = Command("PRAGMA " + schema + ".table_info(" + Translator.Q(table.Name) + ")"))
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    cols.Add(new RebuildColumn
                    {
                        Name = r.GetString(1),
                        Type = r.IsDBNull(2) ? "" : r.GetString(2),
                        NotNull = r.GetInt64(3) != 0,
                        Default = r.IsDBNull(4) ? null : r.GetString(4),
                        PrimaryKey = (int)r.GetInt64(5)
                    });
                }
            }
            var oldNames = cols.Select(c => Translator.Q(c.Name)).ToList();
            change(cols);
            var extras = new List<string>();
            using (var cmd = Command("SELECT sql FROM " + schema + ".sqlite_master WHERE tbl_name = $t AND type IN ('index', 'trigger') AND sql IS NOT NULL"))
            {
                cmd.Parameters.AddWithValue("$t", table.Name);
                using var r = cmd.ExecuteReader();
                while (r.Read())
                {
                    extras.Add(r.GetString(0));
                }
            }
            var parts = new List<string>();
            foreach (RebuildColumn c in cols)
            {
                SqlTypeInfo t = SqlTypes.ParseDeclared(c.Type);
                parts.Add(Translator.Q(c.Name) + " " + c.Type + (c.NotNull ? " NOT NULL" : "")
                    + (SqlTypes.IsString(t) || t.Type == SqlType.UniqueIdentifier ? " COLLATE SQLSRV" : "")
                    + (c.Default != null ? " DEFAULT " + c.Default : ""));
            }
            var pk = cols.Where(c => c.PrimaryKey > 0).OrderBy(c => c.PrimaryKey).Select(c => Translator.Q(c.Name)).ToList();
            if (pk.Count > 0)
            {
                parts.Add("PRIMARY KEY (" + string.Join(", ", pk) + ")");
            }
            string temp = Translator.Q("__rebuild_" + table.Name);
            string create = schema == "temp" ? "CREATE TEMP TABLE " + temp : "CREATE TABLE " + schema + "." + temp;
            NonQuery("SAVEPOINT __rebuild", NoParameters);
            try
            {
                NonQuery(create + " (" + string.Join(", ", parts) + ")", NoParameters);
                NonQuery("INSERT INTO " + schema + "." + temp + " (" + string.Join(", ", oldNames) + ") SELECT " + string.Join(", ", oldNames)
                    + " FROM " + schema + "." + Translator.Q(table.Name), NoParameters);
                NonQuery("DROP TABLE " + schema + "." + Translator.Q(table.Name), NoParameters);
                NonQuery("ALTER TABLE " + schema + "." + temp + " RENAME TO " + Translator.Q(table.Name), NoParameters);
                foreach (string sql in extras)
                {
                    NonQuery(sql, NoParameters);
                }
                NonQuery("RELEASE __rebuild", NoParameters);
            }
            catch (Exception)
            {
                NonQuery("ROLLBACK TO __rebuild", NoParameters);
                NonQuery("RELEASE __rebuild", NoParameters);
                throw;
            }
            Catalog.Invalidate();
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

        private void StoreObject(string name, string kind, TSqlFragment definition, bool isAlter, bool isCreateOrAlter)
        {
            CatalogObject? existing = Catalog.FindObject(name);
            bool tableExists = Catalog.FindTable(name, "main") != null;
            if (!isAlter && !isCreateOrAlter && (existing != null || tableExists))
            {
                throw new SqlErrorException("There is already an object named '" + name + "' in the database.", 2714);
            }
            if (isAlter && existing == null)
            {
                throw new SqlErrorException("Cannot alter '" + name + "' because it does not exist.", 208);
            }
            string text = FragmentText(definition);
            NonQuery("INSERT OR REPLACE INTO main.__objects (name, kind, definition) VALUES (" + Translator.Str(name) + ", "
                + Translator.Str(kind) + ", " + Translator.Str(text) + ")", NoParameters);
            Catalog.ObjectsChanged();
        }

        private void DropObjects(IList<SchemaObjectName> names, bool ifExists, string what)
        {
            foreach (SchemaObjectName o in names)
            {
                int n = NonQuery("DELETE FROM main.__objects WHERE name = " + Translator.Str(o.BaseIdentifier.Value), NoParameters);
                if (n == 0 && !ifExists)
                {
                    throw new SqlErrorException("Cannot drop the " + what + " '" + Translator.NameText(o) + "', because it does not exist or you do not have permission.", 3701);
                }
            }
            Catalog.ObjectsChanged();
        }

        private void CreateSequence(CreateSequenceStatement s)
        {
            string name = s.Name.BaseIdentifier.Value;
            SqlTypeInfo type = SqlTypes.BigInt;
            long? start = null;
            long incr = 1;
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
            long first = start ?? (type.Type == SqlType.Int ? int.MinValue : type.Type == SqlType.TinyInt ? 0 : type.Type == SqlType.SmallInt ? short.MinValue : long.MinValue);
            NonQuery("INSERT INTO main.__sequences (name, type, cur, incr, start) VALUES (" + Translator.Str(name) + ", "
                + Translator.Str(SqlTypes.ToDeclared(type)) + ", NULL, " + incr + ", " + first + ")", NoParameters);
        }

        private void CreateIndex(CreateIndexStatement s)
        {
            string table = s.OnName.BaseIdentifier.Value;
            string schema = SchemaFor(s.OnName.DatabaseIdentifier?.Value, table);
            TableInfo ti = Catalog.FindTable(table, schema) ?? throw new SqlErrorException("Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.", 1088);
            var cols = new List<string>();
            foreach (ColumnWithSortOrder c in s.Columns)
            {
                string cn = c.Column.MultiPartIdentifier.Identifiers.Last().Value;
                ColumnInfo col = ti.Column(cn) ?? throw new SqlErrorException("Column name '" + cn + "' does not exist in the target table or view.", 1911);
                cols.Add(Translator.Q(col.Name) + (c.SortOrder == SortOrder.Descending ? " DESC" : ""));
            }
            string ix = ti.Name + "__" + s.Name.Value;
            NonQuery("CREATE " + (s.Unique ? "UNIQUE " : "") + "INDEX IF NOT EXISTS " + schema + "." + Translator.Q(ix) + " ON " + Translator.Q(ti.Name)
                + " (" + string.Join(", ", cols) + ")", NoParameters);
        }

        /// <summary>One column of CREATE TABLE in SQLite, with its T-SQL type as the declared type.</summary>
        private string ColumnSql(ColumnDefinition cd, ScalarExpression? tableDefault, List<string> primaryKey, out long[]? identity, out string? defaultSql)
        {
            identity = null;
            defaultSql = null;
            string name = cd.ColumnIdentifier.Value;
            if (cd.ComputedColumnExpression != null || cd.DataType == null)
            {
                throw new SqlErrorException("Computed columns are not supported by the stand-in (column '" + name + "').", 40000);
            }
            SqlTypeInfo type = SqlTypes.FromReference(cd.DataType);
            var sb = new StringBuilder(Translator.Q(name) + " " + SqlTypes.ToDeclared(type));
            bool notNull = false;
            bool unique = false;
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
