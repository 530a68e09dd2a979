// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// SELECT (result sets, SELECT INTO, variable assignment), INSERT, UPDATE and DELETE.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed partial class Session
    {
        private void ExecSelect(SelectStatement s)
        {
            if (s.QueryExpression is QuerySpecification qs && qs.SelectElements.Any(e => e is SelectSetVariable))
            {
                SelectAssign(s, qs);
                return;
            }
            Translator t = NewTranslator();
            TranslatedQuery q = t.TranslateSelect(s, null);
            if (s.Into != null)
            {
                SelectInto(s.Into, q, t);
                return;
            }
            StreamQuery(q, t.Parameters);
        }

        private void StreamQuery(TranslatedQuery q, List<Variable> parameters)
        {
            // Every column is reported as nullable. SQL Server reports each result column's real
            // nullability in its metadata.
            var columns = q.Columns.Select(c => new Column { Name = c.Name, Type = SqlTypes.ForWire(c.Type), Nullable = true }).ToList();
            long n = 0;
            bool begun = false;
            try
            {
                using SqliteCommand cmd = Command(q.Sql, parameters);
                using SqliteDataReader r = cmd.ExecuteReader();
                sink.BeginResultSet(columns);
                begun = true;
                while (r.Read())
                {
                    var row = new object?[columns.Count];
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = r.IsDBNull(i) ? null : SqlTypes.FromStorage(r.GetValue(i), columns[i].Type);
                    }
                    sink.Row(row);
                    n++;
                }
            }
            catch (Exception ex) when (!(ex is SqlErrorException))
            {
                throw ConvertError(ex);
            }
            finally
            {
                if (begun)
                {
                    sink.EndResultSet(n);
                }
            }
            rowCount = n;
        }

        /// <summary>Runs a query and collects its rows as stored values (for INSERT ... EXEC and cursors).</summary>
        private void SelectInto(SchemaObjectName into, TranslatedQuery q, Translator t)
        {
            string name = into.BaseIdentifier.Value;
            string schema = SchemaFor(into.DatabaseIdentifier?.Value, name);
            if (Catalog.FindTable(name, schema) != null)
            {
                throw new SqlErrorException("There is already an object named '" + name + "' in the database.", 2714);
            }
            var cols = new List<string>();
            foreach (OutColumn c in q.Columns)
            {
                if (c.Name.Length == 0)
                {
                    throw new SqlErrorException("An object or column name is missing or empty. For SELECT INTO statements, verify each column has a name.", 1038);
                }
                cols.Add(Translator.Q(c.Name) + " " + SqlTypes.ToDeclared(c.Type) + (SqlTypes.IsString(c.Type) ? " COLLATE SQLSRV" : ""));
            }
            string create = "CREATE " + (schema == "temp" ? "TEMP " : "") + "TABLE " + (schema == "temp" ? "" : schema + ".") + Translator.Q(name) + " (" + string.Join(", ", cols) + ")";
            NonQuery(create, new List<Variable>());
            Catalog.Invalidate();
            if (schema == "temp" && frames.Count > 0 && Current.IsModule)
            {
                Current.TempTables.Add(name);
            }
            int n = NonQuery("INSERT INTO " + schema + "." + Translator.Q(name) + " SELECT * FROM (" + q.Sql + ")", t.Parameters);
            DmlDone(n);
        }

        private void DmlDone(long n)
        {
            rowCount = n;
            sink.Done(noCount ? null : n);
        }

        // ------------------------------------------------------------------ targets

        private sealed class Target
        {
            public TableInfo Table = null!;
            public string SqlName = "";
        }

        private Target ResolveTarget(TableReference tr)
        {
            switch (tr)
            {
                case NamedTableReference nt:
                    {
                        string name = nt.SchemaObject.BaseIdentifier.Value;
                        string schema = SchemaFor(nt.SchemaObject.DatabaseIdentifier?.Value, name);
                        TableInfo? ti = Catalog.FindTable(name, schema);
                        if (ti == null)
                        {
                            if (schema == "main" && Catalog.FindObject(name) is CatalogObject o && o.Kind == "V")
                            {
                                // The stub refuses every view as a DML target. SQL Server modifies
                                // an updatable view's base table and raises 4405 only when the
                                // change touches more than one base table.
                                throw new SqlErrorException("The stand-in cannot modify view '" + name + "'.", 4405);
                            }
                            throw new SqlErrorException("Invalid object name '" + Translator.NameText(nt.SchemaObject) + "'.", 208);
                        }
                        return new Target { Table = ti, SqlName = schema + "." + Translator.Q(ti.Name) };
                    }
                case VariableTableReference vt:
                    {
                        Variable v = LookupVariable(vt.Variable.Name) ?? throw new SqlErrorException("Must declare the table variable \"" + vt.Variable.Name + "\".", 1087);
                        if (v.TableName == null)
                        {
                            throw new SqlErrorException("Must declare the table variable \"" + vt.Variable.Name + "\".", 1087);
                        }
                        TableInfo ti = Catalog.FindTable(v.TableName, "temp")!;
                        return new Target { Table = ti, SqlName = "temp." + Translator.Q(ti.Name) };
                    }
                default:
                    // Other targets, such as a CTE or derived table, raise error 40000 here. SQL
                    // Server accepts updatable ones.
                    throw new SqlErrorException("The stand-in cannot use this kind of DML target.", 40000);
            }
        }

        private void AfterInsert(Target target, int n)
        {
            if (target.Table.IdentityColumn != null && n > 0)
            {
                string identTable = target.Table.Schema == "temp" ? "temp.__tident" : target.Table.Schema + ".__identity";
                using SqliteCommand cmd = Command("SELECT cur FROM " + identTable + " WHERE tbl = $n");
                cmd.Parameters.AddWithValue("$n", target.Table.Name);
                object? v = cmd.ExecuteScalar();
                lastIdentity = v is DBNull ? null : v;
            }
        }

        // ------------------------------------------------------------------ INSERT

        private static void RejectOutput(OutputClause? oc, OutputIntoClause? oic)
        {
            if (oc != null || oic != null)
            {
                // OUTPUT and OUTPUT INTO raise error 40000 for INSERT, UPDATE and DELETE alike,
                // while SQL Server returns or stores the affected rows.
                throw new SqlErrorException("The stand-in does not support the OUTPUT clause.", 40000);
            }
        }

        private void ExecInsert(InsertStatement s)
        {
            InsertSpecification spec = s.InsertSpecification;
            RejectOutput(spec.OutputClause, spec.OutputIntoClause);
            Target target = ResolveTarget(spec.Target);
            List<ColumnInfo> cols;
            if (spec.Columns.Count > 0)
            {
                cols = new List<ColumnInfo>();
                foreach (ColumnReferenceExpression c in spec.Columns)
                {
                    string cn = c.MultiPartIdentifier.Identifiers.Last().Value;
                    cols.Add(target.Table.Column(cn) ?? throw new SqlErrorException("Invalid column name '" + cn + "'.", 207));
                }
            }
            else
            {
                cols = target.Table.Columns.Where(c => !string.Equals(c.Name, target.Table.IdentityColumn, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            string colList = "(" + string.Join(", ", cols.Select(c => Translator.Q(c.Name))) + ")";
            Translator t = NewTranslator();
            string sql;
            switch (spec.InsertSource)
            {
                case ValuesInsertSource vs:
                    {
                        var rows = new List<string>();
                        foreach (RowValue rv in vs.RowValues)
                        {
                            // A VALUES clause with fewer columns than values also gets error 109
                            // here, where SQL Server uses 110. No 1000-row limit is checked, while
                            // SQL Server rejects a VALUES list of more than 1000 rows.
                            if (rv.ColumnValues.Count != cols.Count)
                            {
                                throw new SqlErrorException("There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.", 109);
                            }
                            var vals = new List<string>();
                            for (int i = 0; i < cols.Count; i++)
                            {
                                vals.Add(t.Coerce(t.Scalar(rv.ColumnValues[i], null), cols[i].Type).Sql);
                            }
                            rows.Add("(" + string.Join(", ", vals) + ")");
                        }
                        sql = "INSERT INTO " + target.SqlName + " " + colList + " VALUES " + string.Join(", ", rows);
                        break;
                    }
                case SelectInsertSource ss:
                    {
                        TranslatedQuery q = t.TranslateQueryWithCtes(s.WithCtesAndXmlNamespaces, ss.Select);
                        if (q.Columns.Count != cols.Count)
                        {
                            throw new SqlErrorException("The select list for the INSERT statement contains " + (q.Columns.Count < cols.Count ? "fewer" : "more")
                                + " items than the insert list. The number of SELECT values must match the number of INSERT columns.", 120);
                        }
                        var outs = new List<string>();
                        for (int i = 0; i < cols.Count; i++)
                        {
                            outs.Add(t.Coerce(new Expr(Translator.Q(q.Columns[i].SqlAlias), q.Columns[i].Type), cols[i].Type).Sql);
                        }
                        sql = "INSERT INTO " + target.SqlName + " " + colList + " SELECT " + string.Join(", ", outs) + " FROM (" + q.Sql + ") WHERE true";
                        break;
                    }
                default:
                    // Any other INSERT source, such as EXEC or DEFAULT VALUES, raises error 40000,
                    // whereas SQL Server supports those forms.
                    throw new SqlErrorException("This INSERT form is not supported by the stand-in.", 40000);
            }
            int n = NonQuery(sql, t.Parameters);
            // A listed identity column is accepted without consulting IDENTITY_INSERT. SQL Server
            // raises error 544 when IDENTITY_INSERT is OFF for the table.
            if (target.Table.IdentityColumn != null && cols.Any(c => c.Name.Equals(target.Table.IdentityColumn, StringComparison.OrdinalIgnoreCase)))
            {
                string identTable = target.Table.Schema == "temp" ? "temp.__tident" : target.Table.Schema + ".__identity";
                NonQuery("UPDATE " + identTable + " SET cur = max(ifnull(cur, seed - incr), (SELECT max(" + Translator.Q(target.Table.IdentityColumn) + ") FROM "
                    + target.SqlName + ")) WHERE tbl = " + Translator.Str(target.Table.Name), new List<Variable>());
            }
            AfterInsert(target, n);
            DmlDone(n);
        }

        private sealed class CaptureSink : IResultSink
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

        // ------------------------------------------------------------------ UPDATE / DELETE

        /// <summary>Finds the FROM-clause source that an UPDATE/DELETE target names (by alias or table).</summary>
        private static Source? TargetSource(Scope scope, TableReference target)
        {
            if (!(target is NamedTableReference nt) || nt.SchemaObject.SchemaIdentifier != null && nt.SchemaObject.Count > 2)
            {
                return null;
            }
            string n = nt.SchemaObject.BaseIdentifier.Value;
            return scope.Sources.FirstOrDefault(s => s.IsBaseTable && string.Equals(s.Alias, n, StringComparison.OrdinalIgnoreCase))
                ?? scope.Sources.FirstOrDefault(s => s.IsBaseTable && string.Equals(s.TableName, n, StringComparison.OrdinalIgnoreCase));
        }

        private static string FindTableNameOfAlias(Scope scope, string alias)
        {
            Source? s = scope.Sources.FirstOrDefault(x => string.Equals(x.Alias, alias, StringComparison.OrdinalIgnoreCase));
            return s?.TableName ?? alias;
        }

        private void ExecUpdate(UpdateStatement s)
        {
            UpdateSpecification spec = s.UpdateSpecification;
            RejectOutput(spec.OutputClause, spec.OutputIntoClause);
            if (spec.TopRowFilter != null)
            {
                // UPDATE TOP raises error 40000, although SQL Server supports it.
                throw new SqlErrorException("UPDATE TOP is not supported by the stand-in.", 40000);
            }
            Translator t = NewTranslator();
            var scope = new Scope(null);
            string from = "";
            Target target;
            string targetAlias;
            string extraWhere = "";
            if (spec.FromClause != null)
            {
                from = string.Join(", ", spec.FromClause.TableReferences.Select(x => t.TableRef(x, scope, null)));
                Source? src = TargetSource(scope, spec.Target);
                if (src != null)
                {
                    var nt = new NamedTableReference { SchemaObject = new SchemaObjectName() };
                    nt.SchemaObject.Identifiers.Add(new Identifier { Value = src.TableName! });
                    target = ResolveTarget(nt);
                    targetAlias = "__upd";
                    extraWhere = Translator.Q(targetAlias) + ".rowid = " + Translator.Q(src.Alias) + ".rowid";
                }
                else
                {
                    target = ResolveTarget(spec.Target);
                    targetAlias = target.Table.Name;
                    scope.Sources.Insert(0, TargetScopeSource(target, targetAlias));
                }
            }
            else
            {
                target = ResolveTarget(spec.Target);
                targetAlias = spec.Target is VariableTableReference vt ? (vt.Alias?.Value ?? target.Table.Name) : target.Table.Name;
                scope.Sources.Add(TargetScopeSource(target, targetAlias));
                if (spec.Target is VariableTableReference vtr)
                {
                    scope.Sources[0].TableName = vtr.Variable.Name;
                }
            }
            var sets = new List<string>();
            foreach (SetClause sc in spec.SetClauses)
            {
                // Only plain column = value assignments pass. Compound forms such as += and SET @v
                // = column raise error 40000, although SQL Server allows them.
                if (!(sc is AssignmentSetClause a) || a.Variable != null || a.AssignmentKind != AssignmentKind.Equals)
                {
                    throw new SqlErrorException("This SET form is not supported by the stand-in.", 40000);
                }
                string cn = a.Column.MultiPartIdentifier.Identifiers.Last().Value;
                ColumnInfo col = target.Table.Column(cn) ?? throw new SqlErrorException("Invalid column name '" + cn + "'.", 207);
                Expr x = t.Coerce(t.Scalar(a.NewValue, scope), col.Type);
                sets.Add(Translator.Q(col.Name) + " = " + x.Sql);
            }
            string where = spec.WhereClause != null ? t.Bool(spec.WhereClause.SearchCondition, scope) : "";
            var conds = new List<string>();
            if (extraWhere.Length > 0)
            {
                conds.Add(extraWhere);
            }
            if (where.Length > 0)
            {
                conds.Add(where);
            }
            string sql = "UPDATE " + target.SqlName + " AS " + Translator.Q(targetAlias) + " SET " + string.Join(", ", sets);
            if (from.Length > 0)
            {
                sql += " FROM " + from;
            }
            if (conds.Count > 0)
            {
                sql += " WHERE " + string.Join(" AND ", conds);
            }
            DmlDone(NonQuery(sql, t.Parameters));
        }

        private static Source TargetScopeSource(Target target, string alias)
        {
            var src = new Source { Alias = alias, TableName = target.Table.Name, IsBaseTable = true };
            foreach (ColumnInfo c in target.Table.Columns)
            {
                src.Columns.Add(new SourceColumn(c.Name, c.Type));
            }
            return src;
        }

        private void ExecDelete(DeleteStatement s)
        {
            DeleteSpecification spec = s.DeleteSpecification;
            RejectOutput(spec.OutputClause, spec.OutputIntoClause);
            Translator t = NewTranslator();
            var scope = new Scope(null);
            Target target;
            // The rowids of the rows to delete, as a query.
            string rowidQuery;
            if (spec.FromClause != null)
            {
                string from = string.Join(", ", spec.FromClause.TableReferences.Select(x => t.TableRef(x, scope, null)));
                Source? src = TargetSource(scope, spec.Target);
                string rowidOf;
                if (src != null)
                {
                    var nt = new NamedTableReference { SchemaObject = new SchemaObjectName() };
                    nt.SchemaObject.Identifiers.Add(new Identifier { Value = src.TableName! });
                    target = ResolveTarget(nt);
                    rowidOf = Translator.Q(src.Alias);
                }
                else
                {
                    target = ResolveTarget(spec.Target);
                    if (spec.Target is VariableTableReference)
                    {
                        Source? vs = scope.Sources.FirstOrDefault(x => string.Equals(x.TableName, target.Table.Name, StringComparison.OrdinalIgnoreCase));
                        if (vs == null)
                        {
                            throw new SqlErrorException("The DELETE target must appear in its FROM clause.", 40000);
                        }
                        rowidOf = Translator.Q(vs.Alias);
                    }
                    else
                    {
                        // DELETE t FROM u WHERE t.x = u.x: the target joins the FROM list.
                        string alias = target.Table.Name;
                        scope.Sources.Insert(0, TargetScopeSource(target, alias));
                        from = target.SqlName + " AS " + Translator.Q(alias) + ", " + from;
                        rowidOf = Translator.Q(alias);
                    }
                }
                string where = spec.WhereClause != null ? " WHERE " + t.Bool(spec.WhereClause.SearchCondition, scope) : "";
                // The PERCENT flag of TOP is ignored, so DELETE TOP (10) PERCENT deletes at most
                // 10 rows. SQL Server deletes 10 percent of the qualifying rows.
                string top = spec.TopRowFilter != null ? " LIMIT " + t.Scalar(spec.TopRowFilter.Expression, scope).Sql : "";
                rowidQuery = "SELECT " + rowidOf + ".rowid FROM " + from + where + top;
            }
            else
            {
                target = ResolveTarget(spec.Target);
                string alias = target.Table.Name;
                var src = TargetScopeSource(target, alias);
                if (spec.Target is VariableTableReference vt)
                {
                    src.TableName = vt.Variable.Name;
                }
                scope.Sources.Add(src);
                string where = spec.WhereClause != null ? " WHERE " + t.Bool(spec.WhereClause.SearchCondition, scope) : "";
                string top = spec.TopRowFilter != null ? " LIMIT " + t.Scalar(spec.TopRowFilter.Expression, scope).Sql : "";
                rowidQuery = "SELECT " + Translator.Q(alias) + ".rowid FROM " + target.SqlName + " AS " + Translator.Q(alias) + where + top;
            }
            int n = NonQuery("DELETE FROM " + target.SqlName + " WHERE rowid IN (" + rowidQuery + ")", t.Parameters);
            DmlDone(n);
        }
    }
}
