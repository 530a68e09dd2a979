// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Translates T-SQL query expressions (ScriptDom AST) into SQLite SQL text, inferring the SQL Server
// type of every expression so result sets report the declared types.
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>A translated scalar expression; Type null means an untyped NULL.</summary>
    internal sealed class Expr
    {
        public string Sql;
        public SqlTypeInfo? Type;

        public Expr(string sql, SqlTypeInfo? type)
        {
            Sql = sql;
            Type = type;
        }
    }

    internal sealed class OutColumn
    {
        public string Name = "";
        public string SqlAlias = "";
        public SqlTypeInfo Type = SqlTypes.Int;
        public string Sql = "";
        /// <summary>The column is a bare NULL: in a UNION the other branch gives the type.</summary>
        public bool Untyped;
    }

    internal sealed class SourceColumn
    {
        public string Name;
        public SqlTypeInfo Type;

        public SourceColumn(string name, SqlTypeInfo type)
        {
            Name = name;
            Type = type;
        }
    }

    /// <summary>A table, view, derived table or function in a FROM clause.</summary>
    internal sealed class Source
    {
        public string Alias = "";
        public string? TableName;
        public bool IsBaseTable;
        public List<SourceColumn> Columns = new List<SourceColumn>();
    }

    internal sealed class Scope
    {
        public readonly List<Source> Sources = new List<Source>();
        public readonly Scope? Parent;
        public List<OutColumn>? Outputs;

        public Scope(Scope? parent)
        {
            Parent = parent;
        }
    }

    internal sealed class TranslatedQuery
    {
        public string Sql = "";
        public List<OutColumn> Columns = new List<OutColumn>();
        public bool HasOrderOrLimit;
    }

    internal sealed partial class Translator
    {
        private readonly Session session;
        /// <summary>Variables used by the SQL, bound as @v0, @v1, ...</summary>
        public readonly List<Variable> Parameters = new List<Variable>();
        /// <summary>Inline function parameters replaced by the caller's argument expressions.</summary>
        private readonly Dictionary<string, Expr>? substitutions;
        private readonly List<Dictionary<string, TranslatedQuery>> ctes = new List<Dictionary<string, TranslatedQuery>>();
        private int aliasCounter;
        /// <summary>Variables assigned row by row in SELECT @v = ...: read and written through functions.</summary>
        public Dictionary<Variable, int>? LiveVariables;
        /// <summary>Column references (by their SQL) replaced by other expressions, e.g. row values bound as parameters.</summary>
        public Dictionary<string, Expr>? ColumnOverrides;

        public Translator(Session session, Dictionary<string, Expr>? substitutions = null)
        {
            this.session = session;
            this.substitutions = substitutions;
        }

        public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        public static string Str(string s) => "'" + s.Replace("'", "''") + "'";

        private static SqlErrorException NotSupported(TSqlFragment f, string what)
        {
            return new SqlErrorException("The stand-in does not support " + what + " (line " + f.StartLine + ").", 40000);
        }

        // ------------------------------------------------------------------ queries

        public TranslatedQuery TranslateSelect(SelectStatement st, Scope? outer)
        {
            int pushed = PushCtes(st.WithCtesAndXmlNamespaces);
            try
            {
                TranslatedQuery q = TranslateQuery(st.QueryExpression, outer);
                q.Sql = CtePrefix(pushed) + q.Sql;
                return q;
            }
            finally
            {
                PopCtes(pushed);
            }
        }

        public TranslatedQuery TranslateQueryWithCtes(WithCtesAndXmlNamespaces? with, QueryExpression qe)
        {
            int pushed = PushCtes(with);
            try
            {
                TranslatedQuery q = TranslateQuery(qe, null);
                q.Sql = CtePrefix(pushed) + q.Sql;
                return q;
            }
            finally
            {
                PopCtes(pushed);
            }
        }

        private string pendingCteSql = "";

        private int PushCtes(WithCtesAndXmlNamespaces? with)
        {
            pendingCteSql = "";
            if (with == null || with.CommonTableExpressions.Count == 0)
            {
                return 0;
            }
            var map = new Dictionary<string, TranslatedQuery>(StringComparer.OrdinalIgnoreCase);
            ctes.Add(map);
            var parts = new List<string>();
            bool recursive = false;
            foreach (CommonTableExpression cte in with.CommonTableExpressions)
            {
                string name = cte.ExpressionName.Value;
                QueryExpression body = cte.QueryExpression;
                if (body is BinaryQueryExpression bq && References(bq.SecondQueryExpression, name))
                {
                    // Recursive CTE: the anchor gives the columns.
                    recursive = true;
                    TranslatedQuery anchor = TranslateQuery(bq.FirstQueryExpression, null);
                    map[name] = CteColumns(anchor, cte.Columns);
                }
                TranslatedQuery q = TranslateQuery(body, null);
                TranslatedQuery named = CteColumns(q, cte.Columns);
                map[name] = named;
                string cteSql = q.Sql;
                // SQL Server's default limit is 100 recursion levels, after which the statement
                // fails with an error; here depth is not counted, and a recursion that never ends
                // is cut at 1,000,000 rows with no error.
                if (recursive && !q.HasOrderOrLimit)
                {
                    // SQL Server stops a runaway recursion (MAXRECURSION); a row limit does it here.
                    cteSql += " LIMIT 1000000";
                }
                parts.Add(Q(name) + "(" + string.Join(", ", named.Columns.Select(c => Q(c.SqlAlias))) + ") AS (" + cteSql + ")");
            }
            pendingCteSql = "WITH " + (recursive ? "RECURSIVE " : "") + string.Join(", ", parts) + " ";
            return 1;
        }

        private string CtePrefix(int pushed)
        {
            string s = pushed > 0 ? pendingCteSql : "";
            pendingCteSql = "";
            return s;
        }

        private void PopCtes(int pushed)
        {
            if (pushed > 0)
            {
                ctes.RemoveAt(ctes.Count - 1);
            }
        }

        private static bool References(TSqlFragment f, string name)
        {
            var v = new NameFinder(name);
            f.Accept(v);
            return v.Found;
        }

        private sealed class NameFinder : TSqlFragmentVisitor
        {
            private readonly string name;
            public bool Found;

            public NameFinder(string name)
            {
                this.name = name;
            }

            public override void Visit(NamedTableReference node)
            {
                if (string.Equals(node.SchemaObject.BaseIdentifier.Value, name, StringComparison.OrdinalIgnoreCase))
                {
                    Found = true;
                }
            }
        }

        /// <summary>The columns a CTE exposes (its column list renames them in the WITH header).</summary>
        private static TranslatedQuery CteColumns(TranslatedQuery q, IList<Identifier>? names)
        {
            var r = new TranslatedQuery { Sql = q.Sql };
            for (int i = 0; i < q.Columns.Count; i++)
            {
                OutColumn c = q.Columns[i];
                string n = names != null && i < names.Count ? names[i].Value : c.SqlAlias;
                r.Columns.Add(new OutColumn { Name = n, SqlAlias = n, Type = c.Type, Sql = Q(n) });
            }
            return r;
        }

        private static TranslatedQuery Named(TranslatedQuery q, IList<Identifier>? names)
        {
            if (names == null || names.Count == 0)
            {
                return q;
            }
            var r = new TranslatedQuery { HasOrderOrLimit = q.HasOrderOrLimit };
            var outs = new List<string>();
            for (int i = 0; i < q.Columns.Count; i++)
            {
                OutColumn c = q.Columns[i];
                string n = i < names.Count ? names[i].Value : c.Name;
                r.Columns.Add(new OutColumn { Name = n, SqlAlias = n, Type = c.Type, Sql = Q(n) });
                outs.Add(Q(c.SqlAlias) + " AS " + Q(n));
            }
            r.Sql = "SELECT " + string.Join(", ", outs) + " FROM (" + q.Sql + ")";
            return r;
        }

        public TranslatedQuery TranslateQuery(QueryExpression qe, Scope? outer)
        {
            switch (qe)
            {
                case QuerySpecification qs:
                    return TranslateSpec(qs, outer);
                case QueryParenthesisExpression qp:
                    {
                        TranslatedQuery inner = TranslateQuery(qp.QueryExpression, outer);
                        return ApplyOrderAndOffset(inner, qp.OrderByClause, qp.OffsetClause);
                    }
                case BinaryQueryExpression bq:
                    {
                        TranslatedQuery l = TranslateQuery(bq.FirstQueryExpression, outer);
                        TranslatedQuery r = TranslateQuery(bq.SecondQueryExpression, outer);
                        if (l.Columns.Count != r.Columns.Count)
                        {
                            throw new SqlErrorException("All queries combined using a UNION, INTERSECT or EXCEPT operator must have an equal number of expressions in their target lists.", 205);
                        }
                        // Only UNION and UNION ALL are translated; INTERSECT and EXCEPT, which SQL
                        // Server runs, throw the not-supported error 40000.
                        string op = bq.BinaryQueryExpressionType switch
                        {
                            BinaryQueryExpressionType.Union => bq.All ? " UNION ALL " : " UNION ",
                            _ => throw NotSupported(bq, bq.BinaryQueryExpressionType.ToString().ToUpperInvariant())
                        };
                        var q = new TranslatedQuery();
                        q.Sql = Compoundable(l) + op + Compoundable(r);
                        for (int i = 0; i < l.Columns.Count; i++)
                        {
                            OutColumn c = l.Columns[i];
                            OutColumn rc = r.Columns[i];
                            SqlTypeInfo t = c.Untyped ? rc.Type : rc.Untyped ? c.Type : MergeTypes(c.Type, rc.Type);
                            q.Columns.Add(new OutColumn { Name = c.Name, SqlAlias = c.SqlAlias, Type = t, Sql = Q(c.SqlAlias), Untyped = c.Untyped && rc.Untyped });
                        }
                        return ApplyOrderAndOffset(q, bq.OrderByClause, bq.OffsetClause);
                    }
                default:
                    throw NotSupported(qe, qe.GetType().Name);
            }
        }

        private static SqlTypeInfo MergeTypes(SqlTypeInfo a, SqlTypeInfo b)
        {
            SqlTypeInfo t = SqlTypes.Copy(SqlTypes.Higher(a, b));
            if (SqlTypes.IsString(a) && SqlTypes.IsString(b))
            {
                t.Length = a.Length < 0 || b.Length < 0 ? -1 : Math.Max(a.Length, b.Length);
            }
            if (t.Type == SqlType.Decimal && a.Type == SqlType.Decimal && b.Type == SqlType.Decimal)
            {
                t.Scale = Math.Max(a.Scale, b.Scale);
                t.Precision = (byte)Math.Min(38, Math.Max(a.Precision - a.Scale, b.Precision - b.Scale) + t.Scale);
            }
            return t;
        }

        private static string Compoundable(TranslatedQuery q)
        {
            return q.HasOrderOrLimit ? "SELECT * FROM (" + q.Sql + ")" : q.Sql;
        }

        /// <summary>ORDER BY / OFFSET on a union or parenthesised query: only output names can be used.</summary>
        private TranslatedQuery ApplyOrderAndOffset(TranslatedQuery q, OrderByClause? order, OffsetClause? offset)
        {
            if (order == null && offset == null)
            {
                return q;
            }
            var scope = new Scope(null) { Outputs = q.Columns };
            var src = new Source { Alias = "__u" };
            foreach (OutColumn c in q.Columns)
            {
                src.Columns.Add(new SourceColumn(c.SqlAlias, c.Type));
            }
            scope.Sources.Add(src);
            var sb = new StringBuilder("SELECT * FROM (" + q.Sql + ") AS \"__u\"");
            if (order != null)
            {
                sb.Append(" ORDER BY ").Append(OrderBy(order, scope));
            }
            if (offset != null)
            {
                sb.Append(" LIMIT ").Append(offset.FetchExpression != null ? Scalar(offset.FetchExpression, scope).Sql : "-1");
                sb.Append(" OFFSET ").Append(Scalar(offset.OffsetExpression, scope).Sql);
            }
            var r = new TranslatedQuery { Sql = sb.ToString(), HasOrderOrLimit = true };
            foreach (OutColumn c in q.Columns)
            {
                r.Columns.Add(new OutColumn { Name = c.Name, SqlAlias = c.SqlAlias, Type = c.Type, Sql = Q(c.SqlAlias) });
            }
            return r;
        }

        /// <summary>inWindow: for a window's ORDER BY, which can't name the select list's aliases.</summary>
        private string OrderBy(OrderByClause order, Scope scope, bool inWindow = false)
        {
            var parts = new List<string>();
            foreach (ExpressionWithSortOrder e in order.OrderByElements)
            {
                Expr x = OrderExpression(e.Expression, scope, inWindow);
                string s = x.Sql;
                // Every string key is sorted under the one SQLSRV collation, so a column's
                // declared collation, which SQL Server would sort by, plays no part.
                if (SqlTypes.IsString(x.Type))
                {
                    s += " COLLATE SQLSRV";
                }
                if (e.SortOrder == SortOrder.Descending)
                {
                    s += " DESC";
                }
                parts.Add(s);
            }
            return string.Join(", ", parts);
        }

        private Expr OrderExpression(ScalarExpression e, Scope scope, bool inWindow)
        {
            if (scope.Outputs != null)
            {
                if (e is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null && cr.MultiPartIdentifier.Count == 1)
                {
                    string n = cr.MultiPartIdentifier.Identifiers[0].Value;
                    OutColumn? o = scope.Outputs.FirstOrDefault(c => string.Equals(c.Name, n, StringComparison.OrdinalIgnoreCase));
                    if (o != null)
                    {
                        // As in SQL Server, a select-list alias wins over a column of the same name.
                        return new Expr(inWindow ? o.Sql : Q(o.SqlAlias), o.Type);
                    }
                }
                if (e is IntegerLiteral il)
                {
                    int i = int.Parse(il.Value, CultureInfo.InvariantCulture);
                    // A position outside 1 to the column count is passed on to SQLite as the plain
                    // number, where SQL Server rejects it with error 108.
                    if (i >= 1 && i <= scope.Outputs.Count)
                    {
                        return new Expr(inWindow ? scope.Outputs[i - 1].Sql : Q(scope.Outputs[i - 1].SqlAlias), scope.Outputs[i - 1].Type);
                    }
                }
            }
            return Scalar(e, scope);
        }

        private TranslatedQuery TranslateSpec(QuerySpecification qs, Scope? outer)
        {
            var scope = new Scope(outer);
            string from = "";
            if (qs.FromClause != null)
            {
                from = " FROM " + string.Join(", ", qs.FromClause.TableReferences.Select(t => TableRef(t, scope, outer)));
            }
            var q = new TranslatedQuery();
            var items = new List<string>();
            foreach (SelectElement el in qs.SelectElements)
            {
                switch (el)
                {
                    case SelectStarExpression star:
                        {
                            IEnumerable<Source> sources = scope.Sources;
                            if (star.Qualifier != null)
                            {
                                string qual = star.Qualifier.Identifiers.Last().Value;
                                sources = scope.Sources.Where(s => string.Equals(s.Alias, qual, StringComparison.OrdinalIgnoreCase)
                                    || string.Equals(s.TableName, qual, StringComparison.OrdinalIgnoreCase)).Take(1).ToList();
                                if (!sources.Any())
                                {
                                    throw new SqlErrorException("The column prefix '" + qual + "' does not match with a table name or alias name used in the query.", 107);
                                }
                            }
                            foreach (Source s in sources)
                            {
                                foreach (SourceColumn c in s.Columns)
                                {
                                    string sql = Q(s.Alias) + "." + Q(c.Name);
                                    Expr x = ColumnOverrides != null && ColumnOverrides.TryGetValue(sql, out Expr? replaced) ? replaced : new Expr(sql, c.Type);
                                    AddOutput(q, items, c.Name, x);
                                }
                            }
                            break;
                        }
                    case SelectScalarExpression sse:
                        {
                            Expr x = Scalar(sse.Expression, scope);
                            string name = sse.ColumnName != null ? sse.ColumnName.Value
                                : sse.Expression is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null
                                    ? cr.MultiPartIdentifier.Identifiers.Last().Value : "";
                            AddOutput(q, items, name, x);
                            break;
                        }
                    case SelectSetVariable ssv:
                        {
                            Expr x = Scalar(ssv.Expression, scope);
                            // SELECT @v += ... and the other compound forms, which SQL Server
                            // allows, throw 40000 here.
                            if (ssv.AssignmentKind != AssignmentKind.Equals)
                            {
                                throw NotSupported(ssv, "compound assignment in SELECT");
                            }
                            Variable? target = session.LookupVariable(ssv.Variable.Name);
                            if (LiveVariables != null && target != null && LiveVariables.TryGetValue(target, out int idx))
                            {
                                x = new Expr("tsql_setvar(" + idx + ", " + x.Sql + ", " + Str(SqlTypes.ToDeclared(x.Type ?? SqlTypes.Int)) + ")", SqlTypes.Int);
                            }
                            AddOutput(q, items, ssv.Variable.Name, x);
                            break;
                        }
                    default:
                        throw NotSupported(el, el.GetType().Name);
                }
            }
            var sb = new StringBuilder("SELECT ");
            if (qs.UniqueRowFilter == UniqueRowFilter.Distinct)
            {
                sb.Append("DISTINCT ");
            }
            sb.Append(string.Join(", ", items));
            int listEnd = sb.Length;
            sb.Append(from);
            if (qs.WhereClause != null)
            {
                sb.Append(" WHERE ").Append(Bool(qs.WhereClause.SearchCondition, scope));
            }
            if (qs.GroupByClause != null)
            {
                var g = new List<string>();
                foreach (GroupingSpecification gs in qs.GroupByClause.GroupingSpecifications)
                {
                    if (gs is ExpressionGroupingSpecification egs)
                    {
                        g.Add(Scalar(egs.Expression, scope).Sql);
                    }
                    else
                    {
                        // ROLLUP, CUBE and GROUPING SETS, which SQL Server accepts, end here with
                        // error 40000.
                        throw NotSupported(gs, "this GROUP BY form");
                    }
                }
                sb.Append(" GROUP BY ").Append(string.Join(", ", g));
            }
            if (qs.HavingClause != null)
            {
                sb.Append(" HAVING ").Append(Bool(qs.HavingClause.SearchCondition, scope));
            }
            scope.Outputs = q.Columns;
            if (qs.OrderByClause != null)
            {
                sb.Append(" ORDER BY ").Append(OrderBy(qs.OrderByClause, scope));
                q.HasOrderOrLimit = true;
            }
            // TOP ... PERCENT matches none of these branches, so no row limit is added and every
            // row comes back, where SQL Server returns only that share of the rows; a query with
            // both TOP and OFFSET, which SQL Server rejects, takes the TOP limit and its OFFSET is
            // dropped.
            if (qs.TopRowFilter != null && !qs.TopRowFilter.Percent && qs.TopRowFilter.WithTies)
            {
                if (qs.OrderByClause == null)
                {
                    throw new SqlErrorException("The TOP N WITH TIES clause is not allowed without a corresponding ORDER BY clause.", 1062);
                }
                // WITH TIES: the rows ranked within the first n, so those that tie with the last
                // of the n come as well.
                sb.Insert(listEnd, ", RANK() OVER (ORDER BY " + OrderBy(qs.OrderByClause, scope, true) + ") AS \"__ties\"");
                sb.Insert(0, "SELECT " + string.Join(", ", q.Columns.Select(c => Q(c.SqlAlias))) + " FROM (");
                sb.Append(") WHERE \"__ties\" <= ").Append(Scalar(qs.TopRowFilter.Expression, scope).Sql).Append(" ORDER BY \"__ties\"");
                q.HasOrderOrLimit = true;
            }
            else if (qs.TopRowFilter != null && !qs.TopRowFilter.Percent)
            {
                sb.Append(" LIMIT ").Append(Scalar(qs.TopRowFilter.Expression, scope).Sql);
                q.HasOrderOrLimit = true;
            }
            else if (qs.OffsetClause != null)
            {
                sb.Append(" LIMIT ").Append(qs.OffsetClause.FetchExpression != null ? Scalar(qs.OffsetClause.FetchExpression, scope).Sql : "-1");
                sb.Append(" OFFSET ").Append(Scalar(qs.OffsetClause.OffsetExpression, scope).Sql);
                q.HasOrderOrLimit = true;
            }
            q.Sql = sb.ToString();
            return q;
        }

        private void AddOutput(TranslatedQuery q, List<string> items, string name, Expr x)
        {
            string alias = name.Length > 0 ? name : "__c" + q.Columns.Count;
            if (q.Columns.Any(c => string.Equals(c.SqlAlias, alias, StringComparison.OrdinalIgnoreCase)))
            {
                alias = alias + "__" + q.Columns.Count;
            }
            SqlTypeInfo t = x.Type ?? SqlTypes.Int;
            q.Columns.Add(new OutColumn { Name = name, SqlAlias = alias, Type = t, Sql = x.Sql, Untyped = x.Type == null });
            items.Add(x.Sql + " AS " + Q(alias));
        }

        // ------------------------------------------------------------------ FROM

        public string TableRef(TableReference tr, Scope scope, Scope? outer)
        {
            switch (tr)
            {
                case NamedTableReference nt:
                    {
                        Source src = ResolveNamedTable(nt.SchemaObject, nt.Alias?.Value, out string sql);
                        scope.Sources.Add(src);
                        return sql;
                    }
                case QualifiedJoin qj:
                    {
                        string l = TableRef(qj.FirstTableReference, scope, outer);
                        string r = TableRef(qj.SecondTableReference, scope, outer);
                        // RIGHT and FULL OUTER joins, which SQL Server supports, throw the
                        // not-supported error.
                        string kind = qj.QualifiedJoinType switch
                        {
                            QualifiedJoinType.LeftOuter => " LEFT JOIN ",
                            QualifiedJoinType.Inner => " JOIN ",
                            _ => throw NotSupported(qj, qj.QualifiedJoinType + " JOIN")
                        };
                        return l + kind + r + " ON " + Bool(qj.SearchCondition, scope);
                    }
                case UnqualifiedJoin uj:
                    {
                        string l = TableRef(uj.FirstTableReference, scope, outer);
                        if (uj.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin)
                        {
                            return l + " CROSS JOIN " + TableRef(uj.SecondTableReference, scope, outer);
                        }
                        return l + Apply(uj, scope);
                    }
                case JoinParenthesisTableReference jp:
                    return "(" + TableRef(jp.Join, scope, outer) + ")";
                case QueryDerivedTable dt:
                    {
                        TranslatedQuery q = Named(TranslateQuery(dt.QueryExpression, outer), dt.Columns);
                        string alias = dt.Alias?.Value ?? "__d" + (aliasCounter++);
                        var src = new Source { Alias = alias };
                        foreach (OutColumn c in q.Columns)
                        {
                            src.Columns.Add(new SourceColumn(c.SqlAlias, c.Type));
                        }
                        scope.Sources.Add(src);
                        return "(" + q.Sql + ") AS " + Q(alias);
                    }
                case VariableTableReference vt:
                    {
                        Variable v = session.LookupVariable(vt.Variable.Name)
                            ?? throw new SqlErrorException("Must declare the table variable \"" + vt.Variable.Name + "\".", 1087);
                        if (v.TableName == null)
                        {
                            throw new SqlErrorException("Must declare the table variable \"" + vt.Variable.Name + "\".", 1087);
                        }
                        TableInfo ti = session.Catalog.FindTable(v.TableName, "temp")!;
                        string alias = vt.Alias?.Value ?? vt.Variable.Name;
                        scope.Sources.Add(SourceOf(ti, alias));
                        return "temp." + Q(ti.Name) + " AS " + Q(alias);
                    }
                case SchemaObjectFunctionTableReference ft:
                    return FunctionTable(ft, scope);
                case InlineDerivedTable idt:
                    {
                        var rows = new List<string>();
                        List<Expr>? first = null;
                        foreach (RowValue rv in idt.RowValues)
                        {
                            List<Expr> vals = rv.ColumnValues.Select(v => Scalar(v, scope)).ToList();
                            first ??= vals;
                            rows.Add("SELECT " + string.Join(", ", vals.Select((v, i) => v.Sql + " AS " + Q(idt.Columns[i].Value))));
                        }
                        string alias = idt.Alias.Value;
                        var src = new Source { Alias = alias };
                        for (int i = 0; i < idt.Columns.Count; i++)
                        {
                            // Each column takes its type from the first row alone; SQL Server
                            // gives a VALUES column the highest-precedence type over all rows, so
                            // VALUES (1), (2.5) is decimal there but int here.
                            src.Columns.Add(new SourceColumn(idt.Columns[i].Value, first![i].Type ?? SqlTypes.Int));
                        }
                        scope.Sources.Add(src);
                        return "(" + string.Join(" UNION ALL ", rows) + ") AS " + Q(alias);
                    }
                default:
                    throw NotSupported(tr, tr.GetType().Name);
            }
        }

        /// <summary>
        /// CROSS/OUTER APPLY of a derived table that gives at most one row (TOP 1, or aggregates
        /// without GROUP BY): SQLite has no lateral join, so each of its columns becomes a correlated
        /// scalar subquery, and CROSS APPLY keeps only the rows for which the query has a row.
        /// </summary>
        private string Apply(UnqualifiedJoin uj, Scope scope)
        {
            if (!(uj.SecondTableReference is QueryDerivedTable dt) || dt.Alias == null)
            {
                throw NotSupported(uj, "APPLY of anything but a derived table (SELECT ...) alias");
            }
            if (!(dt.QueryExpression is QuerySpecification qs) || !AtMostOneRow(qs))
            {
                throw NotSupported(uj, "APPLY of a query that may give more than one row (use TOP 1 or an aggregate without GROUP BY)");
            }
            TranslatedQuery q = Named(TranslateQuery(dt.QueryExpression, scope), dt.Columns);
            string alias = dt.Alias.Value;
            var src = new Source { Alias = alias };
            ColumnOverrides ??= new Dictionary<string, Expr>();
            foreach (OutColumn c in q.Columns)
            {
                src.Columns.Add(new SourceColumn(c.SqlAlias, c.Type));
                ColumnOverrides[Q(alias) + "." + Q(c.SqlAlias)] = new Expr("(SELECT " + Q(c.SqlAlias) + " FROM (" + q.Sql + "))", c.Type);
            }
            scope.Sources.Add(src);
            if (uj.UnqualifiedJoinType == UnqualifiedJoinType.CrossApply)
            {
                return " JOIN (SELECT 1) AS " + Q(alias) + " ON EXISTS (" + q.Sql + ")";
            }
            return " LEFT JOIN (SELECT 1) AS " + Q(alias) + " ON 1";
        }

        private static bool AtMostOneRow(QuerySpecification qs)
        {
            if (qs.TopRowFilter != null && qs.TopRowFilter.Expression is IntegerLiteral il && il.Value == "1" && !qs.TopRowFilter.Percent)
            {
                return true;
            }
            if (qs.GroupByClause == null && qs.SelectElements.Count > 0)
            {
                return qs.SelectElements.All(e => e is SelectScalarExpression sse && sse.Expression is FunctionCall fc && fc.OverClause == null
                    && (fc.FunctionName.Value.Equals("count", StringComparison.OrdinalIgnoreCase) || fc.FunctionName.Value.Equals("sum", StringComparison.OrdinalIgnoreCase)
                        || fc.FunctionName.Value.Equals("min", StringComparison.OrdinalIgnoreCase) || fc.FunctionName.Value.Equals("max", StringComparison.OrdinalIgnoreCase)));
            }
            return false;
        }

        private static Source SourceOf(TableInfo ti, string alias)
        {
            var src = new Source { Alias = alias, TableName = ti.Name, IsBaseTable = true };
            foreach (ColumnInfo c in ti.Columns)
            {
                src.Columns.Add(new SourceColumn(c.Name, c.Type));
            }
            return src;
        }

        /// <summary>Looks a name up as CTE, temp table, table or view.</summary>
        public Source ResolveNamedTable(SchemaObjectName name, string? alias, out string sql)
        {
            string baseName = name.BaseIdentifier.Value;
            alias ??= baseName;
            if (name.SchemaIdentifier == null)
            {
                for (int i = ctes.Count - 1; i >= 0; i--)
                {
                    if (ctes[i].TryGetValue(baseName, out TranslatedQuery? cq))
                    {
                        var src = new Source { Alias = alias, TableName = baseName };
                        foreach (OutColumn c in cq.Columns)
                        {
                            src.Columns.Add(new SourceColumn(c.SqlAlias, c.Type));
                        }
                        sql = Q(baseName) + " AS " + Q(alias);
                        return src;
                    }
                }
            }
            string schema = session.SchemaFor(name.DatabaseIdentifier?.Value, baseName);
            TableInfo? ti = session.Catalog.FindTable(baseName, schema);
            if (ti != null)
            {
                sql = schema + "." + Q(ti.Name) + " AS " + Q(alias);
                return SourceOf(ti, alias);
            }
            if (schema == "main")
            {
                CatalogObject? obj = session.Catalog.FindObject(baseName);
                if (obj != null && obj.Kind == "V")
                {
                    var view = (ViewStatementBody)obj.Fragment;
                    var t = new Translator(session);
                    TranslatedQuery q = Named(t.TranslateSelect(view.SelectStatement, null), view.Columns);
                    Parameters.AddRange(t.Parameters.Where(p => !Parameters.Contains(p)));
                    var src = new Source { Alias = alias, TableName = baseName };
                    foreach (OutColumn c in q.Columns)
                    {
                        src.Columns.Add(new SourceColumn(c.SqlAlias, c.Type));
                    }
                    sql = "(" + q.Sql + ") AS " + Q(alias);
                    return src;
                }
            }
            throw new SqlErrorException("Invalid object name '" + NameText(name) + "'.", 208);
        }

        public static string NameText(SchemaObjectName name)
        {
            return string.Join(".", name.Identifiers.Select(i => i.Value));
        }

        private string FunctionTable(SchemaObjectFunctionTableReference ft, Scope scope)
        {
            string name = ft.SchemaObject.BaseIdentifier.Value;
            CatalogObject? obj = session.Catalog.FindObject(name);
            if (obj == null || obj.Kind != "IF")
            {
                throw new SqlErrorException("Invalid object name '" + NameText(ft.SchemaObject) + "'.", 208);
            }
            var fn = (FunctionStatementBody)obj.Fragment;
            var args = ft.Parameters.Select(p => Scalar(p, scope)).ToList();
            string alias = ft.Alias?.Value ?? name;
            var subs = new Dictionary<string, Expr>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < fn.Parameters.Count; i++)
            {
                ProcedureParameter p = fn.Parameters[i];
                SqlTypeInfo pt = SqlTypes.FromReference(p.DataType);
                Expr a = i < args.Count && !(ft.Parameters[i] is DefaultLiteral) ? args[i]
                    : p.Value != null ? Scalar(p.Value, scope) : new Expr("NULL", null);
                subs[p.VariableName.Value] = new Expr(Coerce(a, pt).Sql, pt);
            }
            var ret = (SelectFunctionReturnType)fn.ReturnType;
            var t = new Translator(session, subs);
            TranslatedQuery q = Named(t.TranslateSelect(ret.SelectStatement, null), ft.Columns);
            foreach (Variable v in t.Parameters)
            {
                if (!Parameters.Contains(v))
                {
                    Parameters.Add(v);
                }
            }
            // The inner translator numbered its parameters itself: renumber into ours.
            string sql = RenumberParameters(q.Sql, t.Parameters);
            var src = new Source { Alias = alias, TableName = name };
            foreach (OutColumn c in q.Columns)
            {
                src.Columns.Add(new SourceColumn(c.SqlAlias, c.Type));
            }
            scope.Sources.Add(src);
            return "(" + sql + ") AS " + Q(alias);
        }

        /// <summary>Rewrites @vN of an inner translation into this translator's numbering.</summary>
        private string RenumberParameters(string sql, List<Variable> inner)
        {
            if (inner.Count == 0)
            {
                return sql;
            }
            var sb = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                char ch = sql[i];
                if (ch == '\'' || ch == '"')
                {
                    int j = i + 1;
                    while (j < sql.Length)
                    {
                        if (sql[j] == ch)
                        {
                            if (j + 1 < sql.Length && sql[j + 1] == ch)
                            {
                                j += 2;
                                continue;
                            }
                            break;
                        }
                        j++;
                    }
                    sb.Append(sql, i, Math.Min(j + 1, sql.Length) - i);
                    i = j + 1;
                    continue;
                }
                if (ch == '@' && i + 2 < sql.Length && sql[i + 1] == 'v' && char.IsDigit(sql[i + 2]))
                {
                    int j = i + 2;
                    while (j < sql.Length && char.IsDigit(sql[j]))
                    {
                        j++;
                    }
                    int n = int.Parse(sql.Substring(i + 2, j - i - 2), CultureInfo.InvariantCulture);
                    sb.Append("@v").Append(Parameters.IndexOf(inner[n]));
                    i = j;
                    continue;
                }
                sb.Append(ch);
                i++;
            }
            return sb.ToString();
        }

        // ------------------------------------------------------------------ columns

        private sealed class Found
        {
            public Source Source = null!;
            public SourceColumn Column = null!;
        }

        private static Found? FindColumn(Scope scope, string? qualifier, string column, bool searchParents)
        {
            for (Scope? s = scope; s != null; s = searchParents ? s.Parent : null)
            {
                Found? found = null;
                foreach (Source src in s.Sources)
                {
                    if (qualifier != null && !string.Equals(src.Alias, qualifier, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(src.TableName, qualifier, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    foreach (SourceColumn c in src.Columns)
                    {
                        if (string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase))
                        {
                            if (found != null && qualifier == null && found.Source != src)
                            {
                                throw new SqlErrorException("Ambiguous column name '" + column + "'.", 209);
                            }
                            found ??= new Found { Source = src, Column = c };
                            break;
                        }
                    }
                    if (found != null && qualifier != null)
                    {
                        return found;
                    }
                }
                if (found != null)
                {
                    return found;
                }
                if (!searchParents)
                {
                    break;
                }
            }
            return null;
        }

        private Expr Column(ColumnReferenceExpression cr, Scope? scope)
        {
            if (cr.ColumnType != ColumnType.Regular || cr.MultiPartIdentifier == null)
            {
                throw NotSupported(cr, "this column reference");
            }
            IList<Identifier> ids = cr.MultiPartIdentifier.Identifiers;
            string col = ids[ids.Count - 1].Value;
            string? qual = ids.Count > 1 ? ids[ids.Count - 2].Value : null;
            Found? f = scope != null ? FindColumn(scope, qual, col, true) : null;
            if (f == null)
            {
                if (scope != null && qual == null && scope.Outputs != null)
                {
                    OutColumn? o = scope.Outputs.FirstOrDefault(c => string.Equals(c.Name, col, StringComparison.OrdinalIgnoreCase));
                    if (o != null)
                    {
                        return new Expr(Q(o.SqlAlias), o.Type);
                    }
                }
                if (qual != null && (scope == null || !AnySource(scope, qual)))
                {
                    throw new SqlErrorException("The multi-part identifier \"" + string.Join(".", ids.Select(i => i.Value)) + "\" could not be bound.", 4104);
                }
                throw new SqlErrorException("Invalid column name '" + col + "'.", 207);
            }
            string sql = Q(f.Source.Alias) + "." + Q(f.Column.Name);
            if (ColumnOverrides != null && ColumnOverrides.TryGetValue(sql, out Expr? replaced))
            {
                return replaced;
            }
            return new Expr(sql, f.Column.Type);
        }

        private static bool AnySource(Scope scope, string qual)
        {
            for (Scope? s = scope; s != null; s = s.Parent)
            {
                if (s.Sources.Any(src => string.Equals(src.Alias, qual, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(src.TableName, qual, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }
            return false;
        }

        // ------------------------------------------------------------------ scalar expressions

        public Expr Param(Variable v)
        {
            int i = Parameters.IndexOf(v);
            if (i < 0)
            {
                Parameters.Add(v);
                i = Parameters.Count - 1;
            }
            return new Expr("@v" + i, v.Type);
        }

        public Expr Scalar(ScalarExpression e, Scope? scope)
        {
            switch (e)
            {
                case IntegerLiteral il:
                    {
                        long v = long.Parse(il.Value, CultureInfo.InvariantCulture);
                        // An integer constant such as 3000000000 gets bigint here, while SQL
                        // Server types a constant above the int range as decimal, numeric(10,0)
                        // for this one; a constant beyond the long range makes long.Parse throw
                        // OverflowException rather than an SQL error.
                        return new Expr(il.Value, v >= int.MinValue && v <= int.MaxValue ? SqlTypes.Int : SqlTypes.BigInt);
                    }
                case NumericLiteral nl:
                    {
                        string s = nl.Value;
                        int dot = s.IndexOf('.');
                        int scale = dot < 0 ? 0 : s.Length - dot - 1;
                        int prec = Math.Max(1, s.Replace(".", "").TrimStart('0').Length);
                        // The value is carried as double text, so 12345678901234567.89 loses
                        // digits here, while SQL Server keeps it exactly as decimal(19,2); only
                        // the reported type keeps the full precision and scale.
                        return new Expr(double.Parse(s, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture),
                            SqlTypes.Decimal(Math.Max(prec, scale), scale));
                    }
                case StringLiteral sl:
                    {
                        int len = Math.Max(1, sl.Value.Length);
                        return new Expr(Str(sl.Value), sl.IsNational ? SqlTypes.NVarChar(len) : SqlTypes.VarChar(len));
                    }
                case NullLiteral:
                    return new Expr("NULL", null);
                case DefaultLiteral:
                    return new Expr("NULL", null);
                case VariableReference vr:
                    {
                        if (substitutions != null && substitutions.TryGetValue(vr.Name, out Expr? sub))
                        {
                            return sub;
                        }
                        Variable v = session.LookupVariable(vr.Name)
                            ?? throw new SqlErrorException("Must declare the scalar variable \"" + vr.Name + "\".", 137);
                        if (LiveVariables != null && LiveVariables.TryGetValue(v, out int live))
                        {
                            return new Expr("tsql_getvar(" + live + ")", v.Type);
                        }
                        return Param(v);
                    }
                case GlobalVariableExpression gv:
                    {
                        (object? value, SqlTypeInfo type) = session.GlobalVariable(gv.Name);
                        return new Expr(SqlTypes.Literal(value), type);
                    }
                case ColumnReferenceExpression cr:
                    return Column(cr, scope);
                case ParenthesisExpression pe:
                    {
                        Expr x = Scalar(pe.Expression, scope);
                        return new Expr("(" + x.Sql + ")", x.Type);
                    }
                case UnaryExpression ue:
                    {
                        Expr x = Scalar(ue.Expression, scope);
                        switch (ue.UnaryExpressionType)
                        {
                            case UnaryExpressionType.Negative: return new Expr("(-" + x.Sql + ")", x.Type);
                            case UnaryExpressionType.Positive: return x;
                            default: return new Expr("(~" + x.Sql + ")", x.Type);
                        }
                    }
                case BinaryExpression be:
                    return Binary(be, scope);
                case ScalarSubquery sq:
                    {
                        TranslatedQuery q = TranslateQuery(sq.QueryExpression, scope);
                        if (q.Columns.Count != 1)
                        {
                            throw new SqlErrorException("Only one expression can be specified in the select list when the subquery is not introduced with EXISTS.", 116);
                        }
                        return new Expr("(" + q.Sql + ")", q.Columns[0].Type);
                    }
                case SearchedCaseExpression sc:
                    {
                        var sb = new StringBuilder("CASE");
                        var results = new List<Expr>();
                        foreach (SearchedWhenClause w in sc.WhenClauses)
                        {
                            results.Add(Scalar(w.ThenExpression, scope));
                        }
                        Expr? els = sc.ElseExpression != null ? Scalar(sc.ElseExpression, scope) : null;
                        SqlTypeInfo? t = ResultType(results, els);
                        for (int i = 0; i < sc.WhenClauses.Count; i++)
                        {
                            sb.Append(" WHEN ").Append(Bool(sc.WhenClauses[i].WhenExpression, scope)).Append(" THEN ").Append(Coerce(results[i], t).Sql);
                        }
                        if (els != null)
                        {
                            sb.Append(" ELSE ").Append(Coerce(els, t).Sql);
                        }
                        sb.Append(" END");
                        return new Expr(sb.ToString(), t);
                    }
                case SimpleCaseExpression sc:
                    {
                        Expr input = Scalar(sc.InputExpression, scope);
                        var results = new List<Expr>();
                        foreach (SimpleWhenClause w in sc.WhenClauses)
                        {
                            results.Add(Scalar(w.ThenExpression, scope));
                        }
                        Expr? els = sc.ElseExpression != null ? Scalar(sc.ElseExpression, scope) : null;
                        SqlTypeInfo? t = ResultType(results, els);
                        var sb = new StringBuilder("CASE");
                        for (int i = 0; i < sc.WhenClauses.Count; i++)
                        {
                            Expr w = Scalar(sc.WhenClauses[i].WhenExpression, scope);
                            sb.Append(" WHEN ").Append(Compare(input, w, "=")).Append(" THEN ").Append(Coerce(results[i], t).Sql);
                        }
                        if (els != null)
                        {
                            sb.Append(" ELSE ").Append(Coerce(els, t).Sql);
                        }
                        sb.Append(" END");
                        return new Expr(sb.ToString(), t);
                    }
                case CoalesceExpression ce:
                    {
                        List<Expr> xs = ce.Expressions.Select(x => Scalar(x, scope)).ToList();
                        SqlTypeInfo? t = ResultType(xs, null);
                        return new Expr("coalesce(" + string.Join(", ", xs.Select(x => Coerce(x, t).Sql)) + ")", t);
                    }
                case NullIfExpression ni:
                    {
                        Expr a = Scalar(ni.FirstExpression, scope);
                        Expr b = Scalar(ni.SecondExpression, scope);
                        return new Expr("(CASE WHEN " + Compare(a, b, "=") + " THEN NULL ELSE " + a.Sql + " END)", a.Type);
                    }
                case IIfCall iif:
                    {
                        Expr a = Scalar(iif.ThenExpression, scope);
                        Expr b = Scalar(iif.ElseExpression, scope);
                        SqlTypeInfo? t = ResultType(new List<Expr> { a, b }, null);
                        return new Expr("(CASE WHEN " + Bool(iif.Predicate, scope) + " THEN " + Coerce(a, t).Sql + " ELSE " + Coerce(b, t).Sql + " END)", t);
                    }
                case CastCall cc:
                    return Cast(Scalar(cc.Parameter, scope), SqlTypes.FromReference(cc.DataType, true), -1, false);
                case ConvertCall cv:
                    return Cast(Scalar(cv.Parameter, scope), SqlTypes.FromReference(cv.DataType, true), StyleOf(cv.Style), false);
                case TryCastCall tc:
                    return Cast(Scalar(tc.Parameter, scope), SqlTypes.FromReference(tc.DataType, true), -1, true);
                case TryConvertCall tcv:
                    return Cast(Scalar(tcv.Parameter, scope), SqlTypes.FromReference(tcv.DataType, true), StyleOf(tcv.Style), true);
                case LeftFunctionCall lf:
                    {
                        Expr s = Scalar(lf.Parameters[0], scope);
                        Expr n = Scalar(lf.Parameters[1], scope);
                        // A negative length gives an empty string through SQLite's substr, where
                        // SQL Server's LEFT raises an invalid length error.
                        return new Expr("substr(" + AsText(s).Sql + ", 1, " + n.Sql + ")", StringResult(s));
                    }
                case RightFunctionCall rf:
                    {
                        Expr s = Scalar(rf.Parameters[0], scope);
                        Expr n = Scalar(rf.Parameters[1], scope);
                        return new Expr("tsql_right(" + AsText(s).Sql + ", " + n.Sql + ")", StringResult(s));
                    }
                case NextValueForExpression nv:
                    {
                        string seq = nv.SequenceName.BaseIdentifier.Value;
                        SqlTypeInfo t = session.Catalog.SequenceType(seq)
                            ?? throw new SqlErrorException("Invalid object name '" + NameText(nv.SequenceName) + "'.", 208);
                        return new Expr("tsql_nextval(" + Str(seq) + ")", t);
                    }
                case FunctionCall fc:
                    return Function(fc, scope);
                default:
                    throw NotSupported(e, e.GetType().Name);
            }
        }

        private static int StyleOf(ScalarExpression? style)
        {
            if (style is IntegerLiteral il)
            {
                return int.Parse(il.Value, CultureInfo.InvariantCulture);
            }
            return -1;
        }

        private static SqlTypeInfo StringResult(Expr s)
        {
            if (SqlTypes.IsString(s.Type))
            {
                return s.Type!.Type == SqlType.NText || s.Type.Type == SqlType.NChar ? SqlTypes.NVarChar(s.Type.Length)
                    : s.Type.Type == SqlType.Text || s.Type.Type == SqlType.Char ? SqlTypes.VarChar(s.Type.Length) : s.Type;
            }
            return SqlTypes.VarChar(30);
        }

        /// <summary>The type of CASE/COALESCE: the highest precedence of the branches.</summary>
        private static SqlTypeInfo? ResultType(List<Expr> xs, Expr? extra)
        {
            SqlTypeInfo? t = null;
            foreach (Expr x in extra != null ? xs.Append(extra) : xs)
            {
                if (x.Type == null)
                {
                    continue;
                }
                t = t == null ? x.Type : MergeTypes(t, x.Type);
            }
            return t;
        }

        public Expr Cast(Expr x, SqlTypeInfo to, int style, bool tryCast)
        {
            if (x.Type == null)
            {
                return new Expr("NULL", to);
            }
            // No range check is made: CAST(300 AS tinyint) passes 300 through unchanged with type
            // tinyint, whereas SQL Server raises an arithmetic overflow error for a value outside
            // the target integer range.
            if (!tryCast && style < 0 && SqlTypes.IsInteger(to) && SqlTypes.IsInteger(x.Type) && to.Type != SqlType.Bit)
            {
                return new Expr(x.Sql, to);
            }
            if (!tryCast && style < 0 && SqlTypes.IsString(to) && SqlTypes.IsString(x.Type) && (to.Length < 0 || (x.Type.Length > 0 && x.Type.Length <= to.Length)))
            {
                return new Expr(x.Sql, to);
            }
            return new Expr("tsql_convert(" + x.Sql + ", " + Str(SqlTypes.ToDeclared(to)) + ", " + style + ", " + Str(SqlTypes.ToDeclared(x.Type))
                + (tryCast ? ", 1" : ", 0") + ")", to);
        }

        /// <summary>Converts x to type t where SQL Server would convert implicitly (assignments, CASE branches).</summary>
        public Expr Coerce(Expr x, SqlTypeInfo? t)
        {
            if (t == null || x.Type == null)
            {
                return x;
            }
            SqlTypeInfo f = x.Type;
            if (SqlTypes.IsNumeric(t) && SqlTypes.IsNumeric(f))
            {
                if (SqlTypes.IsInteger(t) && !SqlTypes.IsInteger(f))
                {
                    return Cast(x, t, -1, false);
                }
                if (t.Type == SqlType.Bit && f.Type != SqlType.Bit)
                {
                    return Cast(x, t, -1, false);
                }
                if (SqlTypes.IsExact(t) && !SqlTypes.IsInteger(f))
                {
                    int scale = t.Type == SqlType.Money ? 4 : t.Scale;
                    int fromScale = f.Type == SqlType.Money ? 4 : f.Scale;
                    if (SqlTypes.IsApprox(f) || fromScale > scale)
                    {
                        return new Expr("tsql_round(" + x.Sql + ", " + scale + ", 0)", t);
                    }
                }
                return new Expr(x.Sql, t);
            }
            if (SqlTypes.IsString(t) && SqlTypes.IsString(f))
            {
                // The text is not cut to t's length: an argument 'abcdef' bound to a varchar(3)
                // parameter of an inline function keeps all six characters, where SQL Server
                // truncates it to 'abc'.
                return new Expr(x.Sql, t);
            }
            if (SqlTypes.IsDateLike(t) && f.Type == t.Type)
            {
                return x;
            }
            if (f.Type == t.Type)
            {
                return x;
            }
            if (t.Type == SqlType.UniqueIdentifier && SqlTypes.IsString(f))
            {
                return Cast(x, t, -1, false);
            }
            return Cast(x, t, -1, false);
        }

        private Expr AsText(Expr x)
        {
            if (x.Type == null || SqlTypes.IsString(x.Type))
            {
                return x;
            }
            return Cast(x, SqlTypes.NVarChar(4000), -1, false);
        }

        private Expr Binary(BinaryExpression be, Scope? scope)
        {
            Expr a = Scalar(be.FirstExpression, scope);
            Expr b = Scalar(be.SecondExpression, scope);
            string op;
            switch (be.BinaryExpressionType)
            {
                case BinaryExpressionType.Add: op = "+"; break;
                case BinaryExpressionType.Subtract: op = "-"; break;
                case BinaryExpressionType.Multiply: op = "*"; break;
                // Division, modulo and the bitwise operators, all of which SQL Server supports,
                // throw the not-supported error here.
                default: throw NotSupported(be, "the operator " + be.BinaryExpressionType);
            }
            bool aStr = a.Type == null || SqlTypes.IsString(a.Type);
            bool bStr = b.Type == null || SqlTypes.IsString(b.Type);
            if (op == "+" && aStr && bStr && (a.Type != null || b.Type != null))
            {
                SqlTypeInfo ta = a.Type ?? b.Type!;
                SqlTypeInfo tb = b.Type ?? a.Type!;
                bool unicode = SqlTypes.IsUnicode(ta) || SqlTypes.IsUnicode(tb);
                int len = ta.Length < 0 || tb.Length < 0 ? -1 : Math.Min(8000, ta.Length + tb.Length);
                if (unicode && len > 4000)
                {
                    len = -1;
                }
                return new Expr("(" + a.Sql + " || " + b.Sql + ")", unicode ? SqlTypes.NVarChar(len) : SqlTypes.VarChar(len));
            }
            // SQL Server allows adding or subtracting a number only on datetime and smalldatetime,
            // and raises an operand type clash for a date operand, date minus date included; here
            // any date-like operand gets day arithmetic, and a date result comes back as datetime.
            if ((op == "+" || op == "-") && (SqlTypes.IsDateLike(a.Type) || SqlTypes.IsDateLike(b.Type)))
            {
                if (SqlTypes.IsDateLike(a.Type) && SqlTypes.IsDateLike(b.Type) && op == "-")
                {
                    return new Expr("tsql_convert(julianday(" + a.Sql + ") - julianday(" + b.Sql + "), 'datetime', -1, 'float', 0)", SqlTypes.DateTime);
                }
                Expr d = SqlTypes.IsDateLike(a.Type) ? a : b;
                Expr n = SqlTypes.IsDateLike(a.Type) ? b : a;
                string nSql = op == "-" ? "-(" + n.Sql + ")" : n.Sql;
                return new Expr("tsql_dateadd('day', " + nSql + ", " + d.Sql + ")", d.Type!.Type == SqlType.Date ? SqlTypes.DateTime : d.Type);
            }
            SqlTypeInfo? t = ArithmeticType(a.Type, b.Type, op);
            string sa = a.Sql;
            string sb = b.Sql;
            if (a.Type != null && !SqlTypes.IsNumeric(a.Type))
            {
                sa = Cast(a, SqlTypes.IsNumeric(t) ? t! : SqlTypes.Float, -1, false).Sql;
            }
            if (b.Type != null && !SqlTypes.IsNumeric(b.Type))
            {
                sb = Cast(b, SqlTypes.IsNumeric(t) ? t! : SqlTypes.Float, -1, false).Sql;
            }
            string sql = "(" + sa + " " + op + " " + sb + ")";
            if (t != null && (t.Type == SqlType.Decimal || t.Type == SqlType.Money))
            {
                sql = "tsql_round(" + sql + ", " + (t.Type == SqlType.Money ? 4 : t.Scale) + ", 0)";
            }
            return new Expr(sql, t);
        }

        private static SqlTypeInfo DecimalOf(SqlTypeInfo t)
        {
            switch (t.Type)
            {
                case SqlType.Decimal: return t;
                case SqlType.Money: return SqlTypes.Decimal(19, 4);
                case SqlType.BigInt: return SqlTypes.Decimal(19, 0);
                case SqlType.Int: return SqlTypes.Decimal(10, 0);
                case SqlType.SmallInt: return SqlTypes.Decimal(5, 0);
                default: return SqlTypes.Decimal(3, 0);
            }
        }

        private static SqlTypeInfo? ArithmeticType(SqlTypeInfo? a, SqlTypeInfo? b, string op)
        {
            if (a == null || b == null)
            {
                return a ?? b;
            }
            SqlTypeInfo h = SqlTypes.Higher(a, b);
            if (!SqlTypes.IsNumeric(h))
            {
                // A string in arithmetic with a number: the number's type wins.
                h = SqlTypes.IsNumeric(a) ? a : SqlTypes.IsNumeric(b) ? b : SqlTypes.Float;
            }
            if (h.Type == SqlType.Bit)
            {
                return SqlTypes.Int;
            }
            if (h.Type == SqlType.Decimal && SqlTypes.IsNumeric(a) && SqlTypes.IsNumeric(b) && !SqlTypes.IsApprox(a) && !SqlTypes.IsApprox(b))
            {
                SqlTypeInfo da = DecimalOf(a);
                SqlTypeInfo db = DecimalOf(b);
                int scale;
                int intDigits;
                switch (op)
                {
                    case "*":
                        // SQL Server gives a product precision p1 + p2 + 1 and scale s1 + s2 while
                        // that fits in 38; here the precision is one less and the scale is capped
                        // at 12, so decimal(5,2) * decimal(5,2) is decimal(10,4) here and
                        // decimal(11,4) there, and decimal(10,8) * decimal(10,8) is decimal(16,12)
                        // here and decimal(21,16) there.
                        scale = Math.Min(12, da.Scale + db.Scale);
                        intDigits = (da.Precision - da.Scale) + (db.Precision - db.Scale);
                        break;
                    default:
                        scale = Math.Max(da.Scale, db.Scale);
                        intDigits = Math.Max(da.Precision - da.Scale, db.Precision - db.Scale) + 1;
                        break;
                }
                return SqlTypes.Decimal(Math.Min(38, intDigits + scale), scale);
            }
            return h;
        }

        // ------------------------------------------------------------------ predicates

        public string Bool(BooleanExpression b, Scope? scope)
        {
            switch (b)
            {
                case BooleanBinaryExpression bb:
                    return "(" + Bool(bb.FirstExpression, scope) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ")
                        + Bool(bb.SecondExpression, scope) + ")";
                case BooleanNotExpression bn:
                    return "(NOT " + Bool(bn.Expression, scope) + ")";
                case BooleanParenthesisExpression bp:
                    return "(" + Bool(bp.Expression, scope) + ")";
                case BooleanComparisonExpression bc:
                    {
                        Expr l = Scalar(bc.FirstExpression, scope);
                        Expr r = Scalar(bc.SecondExpression, scope);
                        string op = bc.ComparisonType switch
                        {
                            BooleanComparisonType.Equals => "=",
                            BooleanComparisonType.NotEqualToBrackets => "<>",
                            BooleanComparisonType.NotEqualToExclamation => "<>",
                            BooleanComparisonType.GreaterThan => ">",
                            BooleanComparisonType.LessThan => "<",
                            BooleanComparisonType.GreaterThanOrEqualTo => ">=",
                            BooleanComparisonType.LessThanOrEqualTo => "<=",
                            BooleanComparisonType.NotLessThan => ">=",
                            BooleanComparisonType.NotGreaterThan => "<=",
                            _ => throw NotSupported(bc, "this comparison")
                        };
                        return Compare(l, r, op);
                    }
                case BooleanIsNullExpression bn:
                    return "(" + Scalar(bn.Expression, scope).Sql + (bn.IsNot ? " IS NOT NULL)" : " IS NULL)");
                case LikePredicate lp:
                    {
                        Expr s = AsText(Scalar(lp.FirstExpression, scope));
                        Expr p = AsText(Scalar(lp.SecondExpression, scope));
                        string esc = lp.EscapeExpression != null ? Scalar(lp.EscapeExpression, scope).Sql : "NULL";
                        bool simple = lp.SecondExpression is StringLiteral sl && !sl.Value.Contains('[') && lp.EscapeExpression == null;
                        string sql = simple ? "(" + s.Sql + " LIKE " + p.Sql + ")" : "(tsql_like(" + s.Sql + ", " + p.Sql + ", " + esc + ") = 1)";
                        return lp.NotDefined ? "(NOT " + sql + ")" : sql;
                    }
                case InPredicate ip:
                    {
                        Expr x = Scalar(ip.Expression, scope);
                        string list;
                        bool text = SqlTypes.IsString(x.Type) || x.Type?.Type == SqlType.UniqueIdentifier;
                        string left = x.Sql;
                        if (ip.Subquery != null)
                        {
                            TranslatedQuery q = TranslateQuery(ip.Subquery.QueryExpression, scope);
                            list = q.Sql;
                            // Only the first column's type is read and no column count is checked,
                            // where SQL Server rejects an IN subquery with more than one column
                            // with error 116.
                            SqlTypeInfo qt = q.Columns[0].Type;
                            if (SqlTypes.IsNumeric(qt) && text)
                            {
                                left = Cast(x, SqlTypes.Float, -1, false).Sql;
                                text = false;
                            }
                            else if (SqlTypes.IsDateLike(qt) && !SqlTypes.IsDateLike(x.Type))
                            {
                                left = Cast(x, qt, -1, false).Sql;
                            }
                        }
                        else
                        {
                            var items = new List<string>();
                            foreach (ScalarExpression v in ip.Values)
                            {
                                Expr y = Scalar(v, scope);
                                if (x.Type != null && y.Type != null && !SameFamily(x.Type, y.Type))
                                {
                                    if (SqlTypes.IsNumeric(x.Type) && SqlTypes.IsString(y.Type))
                                    {
                                        y = Cast(y, SqlTypes.Float, -1, false);
                                    }
                                    else if (SqlTypes.IsString(x.Type) && SqlTypes.IsNumeric(y.Type))
                                    {
                                        left = Cast(x, SqlTypes.Float, -1, false).Sql;
                                        text = false;
                                    }
                                    else
                                    {
                                        y = Coerce(y, x.Type);
                                    }
                                }
                                items.Add(y.Sql);
                            }
                            list = string.Join(", ", items);
                        }
                        return "(" + left + (text ? " COLLATE SQLSRV" : "") + (ip.NotDefined ? " NOT IN (" : " IN (") + list + "))";
                    }
                case ExistsPredicate ep:
                    return "(EXISTS (" + TranslateQuery(ep.Subquery.QueryExpression, scope).Sql + "))";
                case BooleanTernaryExpression bt:
                    {
                        Expr x = Scalar(bt.FirstExpression, scope);
                        Expr lo = Scalar(bt.SecondExpression, scope);
                        Expr hi = Scalar(bt.ThirdExpression, scope);
                        string sql = "(" + Compare(x, lo, ">=") + " AND " + Compare(x, hi, "<=") + ")";
                        return bt.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "(NOT " + sql + ")" : sql;
                    }
                default:
                    throw NotSupported(b, b.GetType().Name);
            }
        }

        /// <summary>What a string compared with a number is converted to ('true' works for bit).</summary>
        private static SqlTypeInfo NumericTarget(SqlTypeInfo numeric)
        {
            if (numeric.Type == SqlType.Bit)
            {
                return SqlTypes.Bit;
            }
            // A string compared with an integer is read as float, so '1.5' = 1 is simply false
            // here, whereas SQL Server converts the string to int and fails with a conversion
            // error.
            return SqlTypes.IsInteger(numeric) ? SqlTypes.Float : numeric;
        }

        private static bool SameFamily(SqlTypeInfo a, SqlTypeInfo b)
        {
            return (SqlTypes.IsNumeric(a) && SqlTypes.IsNumeric(b)) || (SqlTypes.IsString(a) && SqlTypes.IsString(b)) || a.Type == b.Type;
        }

        /// <summary>A comparison with SQL Server's implicit conversions and case-insensitive text.</summary>
        public string Compare(Expr l, Expr r, string op)
        {
            string ls = l.Sql;
            string rs = r.Sql;
            string collate = "";
            if (l.Type != null && r.Type != null)
            {
                if (SqlTypes.IsDateLike(l.Type) || SqlTypes.IsDateLike(r.Type))
                {
                    SqlTypeInfo target = SqlTypes.Higher(l.Type, r.Type);
                    if (!SqlTypes.IsDateLike(target))
                    {
                        target = SqlTypes.DateTime;
                    }
                    if (target.Type == SqlType.Date && (l.Type.Type != SqlType.Date || r.Type.Type != SqlType.Date))
                    {
                        target = SqlTypes.DateTime;
                    }
                    if (l.Type.Type != target.Type)
                    {
                        ls = Cast(l, target, -1, false).Sql;
                    }
                    if (r.Type.Type != target.Type)
                    {
                        rs = Cast(r, target, -1, false).Sql;
                    }
                }
                else if (SqlTypes.IsNumeric(l.Type) && !SqlTypes.IsNumeric(r.Type))
                {
                    rs = Cast(r, NumericTarget(l.Type), -1, false).Sql;
                }
                else if (SqlTypes.IsNumeric(r.Type) && !SqlTypes.IsNumeric(l.Type))
                {
                    ls = Cast(l, NumericTarget(r.Type), -1, false).Sql;
                }
                else if (!SqlTypes.IsNumeric(l.Type) && !SqlTypes.IsBinary(l.Type))
                {
                    // Text on both sides is compared under the one SQLSRV collation whatever
                    // collation the columns declare, where SQL Server uses the column's or
                    // database's collation, which can be case-sensitive.
                    collate = " COLLATE SQLSRV";
                }
            }
            else if (SqlTypes.IsString(l.Type) || SqlTypes.IsString(r.Type))
            {
                collate = " COLLATE SQLSRV";
            }
            return "(" + ls + " " + op + " " + rs + collate + ")";
        }
    }
}
