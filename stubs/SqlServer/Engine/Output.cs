// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// The OUTPUT clause of INSERT, UPDATE and DELETE: the affected rows are found by rowid, the old
// values are kept in a temp table before the change ("deleted"), the new ones are read from the
// table after it ("inserted"), and the OUTPUT list is sent as a result set or inserted INTO a table.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed partial class Session
    {
        /// <summary>Where the pseudo-tables of one OUTPUT clause are.</summary>
        private sealed class OutputRows
        {
            /// <summary>Temp table holding the old rows with their rowid in __rid, or null.</summary>
            public string? DeletedTable;
            /// <summary>Condition on inserted.rowid that selects the new rows, or null.</summary>
            public string? InsertedCondition;
        }

        private static bool HasOutput(OutputClause? oc, OutputIntoClause? oic) => oc != null || oic != null;

        /// <summary>Runs body inside a transaction of its own unless one is open.</summary>
        private void Atomically(Action body)
        {
            if (tranCount > 0)
            {
                body();
                return;
            }
            NonQuery("BEGIN IMMEDIATE", NoParameters);
            try
            {
                body();
                NonQuery("COMMIT", NoParameters);
            }
            catch (Exception)
            {
                try
                {
                    Exec("ROLLBACK");
                }
                catch (SqliteException)
                {
                }
                throw;
            }
        }

        /// <summary>Copies the rows whose rowids the query gives into a temp table (the "deleted" rows).</summary>
        private string SnapshotRows(Target target, string rowidQuery, List<Variable> parameters)
        {
            string name = NewTempName("__deleted");
            NonQuery("CREATE TEMP TABLE " + Translator.Q(name) + " AS SELECT rowid AS __rid, * FROM " + target.SqlName
                + " WHERE rowid IN (" + rowidQuery + ")", parameters);
            return name;
        }

        private void DropSnapshot(string? name)
        {
            if (name != null)
            {
                try
                {
                    Exec("DROP TABLE IF EXISTS temp." + Translator.Q(name));
                }
                catch (SqliteException)
                {
                }
            }
        }

        private void EmitOutput(OutputClause? oc, OutputIntoClause? oic, Target target, OutputRows rows)
        {
            IList<SelectElement> elements = oc != null ? oc.SelectColumns : oic!.SelectColumns;
            var t = NewTranslator();
            var scope = new Scope(null);
            string from;
            var conds = new List<string>();
            if (rows.DeletedTable != null)
            {
                scope.Sources.Add(PseudoTable(target, "deleted"));
                from = "temp." + Translator.Q(rows.DeletedTable) + " AS \"deleted\"";
                if (rows.InsertedCondition != null)
                {
                    scope.Sources.Add(PseudoTable(target, "inserted"));
                    from += " JOIN " + target.SqlName + " AS \"inserted\" ON \"inserted\".rowid = \"deleted\".__rid";
                }
            }
            else
            {
                scope.Sources.Add(PseudoTable(target, "inserted"));
                from = target.SqlName + " AS \"inserted\"";
                conds.Add(rows.InsertedCondition ?? "0");
            }
            var items = new List<string>();
            var columns = new List<OutColumn>();
            foreach (SelectElement el in elements)
            {
                switch (el)
                {
                    case SelectStarExpression star:
                        {
                            string qual = star.Qualifier?.Identifiers.Last().Value ?? (rows.DeletedTable != null && rows.InsertedCondition == null ? "deleted" : "inserted");
                            Source src = scope.Sources.FirstOrDefault(s => s.Alias.Equals(qual, StringComparison.OrdinalIgnoreCase))
                                ?? throw new SqlErrorException("The multi-part identifier \"" + qual + "\" could not be bound.", 4104);
                            foreach (SourceColumn c in src.Columns)
                            {
                                items.Add(Translator.Q(src.Alias) + "." + Translator.Q(c.Name));
                                columns.Add(new OutColumn { Name = c.Name, Type = c.Type });
                            }
                            break;
                        }
                    case SelectScalarExpression sse:
                        {
                            Expr x = t.Scalar(sse.Expression, scope);
                            string name = sse.ColumnName != null ? sse.ColumnName.Value
                                : sse.Expression is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null ? cr.MultiPartIdentifier.Identifiers.Last().Value : "";
                            items.Add(x.Sql);
                            columns.Add(new OutColumn { Name = name, Type = x.Type ?? SqlTypes.Int });
                            break;
                        }
                    default:
                        throw new SqlErrorException("This OUTPUT form is not supported by the stand-in.", 40000);
                }
            }
            string order = rows.DeletedTable != null ? "\"deleted\".__rid" : "\"inserted\".rowid";
            var q = new TranslatedQuery();
            for (int i = 0; i < items.Count; i++)
            {
                string alias = "__o" + i;
                q.Columns.Add(new OutColumn { Name = columns[i].Name, SqlAlias = alias, Type = columns[i].Type, Sql = items[i] });
            }
            q.Sql = "SELECT " + string.Join(", ", q.Columns.Select(c => c.Sql + " AS " + Translator.Q(c.SqlAlias))) + " FROM " + from
                + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "") + " ORDER BY " + order;
            if (oc != null)
            {
                StreamQuery(q, t.Parameters);
                return;
            }
            Target into = ResolveTarget(oic!.IntoTable);
            List<ColumnInfo> intoColumns = oic.IntoTableColumns.Count > 0
                ? oic.IntoTableColumns.Select(c => into.Table.Column(c.MultiPartIdentifier.Identifiers.Last().Value)
                    ?? throw new SqlErrorException("Invalid column name '" + c.MultiPartIdentifier.Identifiers.Last().Value + "'.", 207)).ToList()
                : into.Table.Columns.Where(c => !string.Equals(c.Name, into.Table.IdentityColumn, StringComparison.OrdinalIgnoreCase)).ToList();
            if (intoColumns.Count != q.Columns.Count)
            {
                throw new SqlErrorException("Column name or number of supplied values does not match table definition.", 213);
            }
            var values = new List<string>();
            for (int i = 0; i < intoColumns.Count; i++)
            {
                values.Add(t.Coerce(new Expr(Translator.Q(q.Columns[i].SqlAlias), q.Columns[i].Type), intoColumns[i].Type).Sql);
            }
            NonQuery("INSERT INTO " + into.SqlName + " (" + string.Join(", ", intoColumns.Select(c => Translator.Q(c.Name))) + ") SELECT "
                + string.Join(", ", values) + " FROM (" + q.Sql + ")", t.Parameters);
        }

        private static Source PseudoTable(Target target, string alias)
        {
            var src = new Source { Alias = alias, TableName = alias };
            foreach (ColumnInfo c in target.Table.Columns)
            {
                src.Columns.Add(new SourceColumn(c.Name, c.Type));
            }
            return src;
        }
    }
}
