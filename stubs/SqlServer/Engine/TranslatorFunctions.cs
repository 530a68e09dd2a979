// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Translation of T-SQL built-in function calls (and calls of user scalar functions) to SQLite.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed partial class Translator
    {
        private static string DatePartName(ScalarExpression e)
        {
            if (e is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null)
            {
                return cr.MultiPartIdentifier.Identifiers.Last().Value.ToLowerInvariant();
            }
            if (e is StringLiteral sl)
            {
                return sl.Value.ToLowerInvariant();
            }
            if (e.ScriptTokenStream != null && e.FirstTokenIndex >= 0)
            {
                return e.ScriptTokenStream[e.FirstTokenIndex].Text.Trim('[', ']').ToLowerInvariant();
            }
            throw new SqlErrorException("Invalid parameter 1 specified for date function (" + e.GetType().Name + ").", 9810);
        }

        private Expr Function(FunctionCall fc, Scope? scope)
        {
            string name = fc.FunctionName.Value.ToLowerInvariant();
            IList<ScalarExpression> ps = fc.Parameters;

            if (fc.CallTarget != null)
            {
                return UserFunction(fc, scope);
            }
            if (fc.OverClause != null)
            {
                return Window(fc, name, scope);
            }

            Expr P(int i) => Scalar(ps[i], scope);
            void Need(int min, int max)
            {
                if (ps.Count < min || ps.Count > max)
                {
                    throw new SqlErrorException("The " + fc.FunctionName.Value + " function requires " + min + " argument(s).", 174);
                }
            }

            switch (name)
            {
                case "getdate":
                    return new Expr("tsql_now()", SqlTypes.DateTime);
                case "isnull":
                    {
                        Need(2, 2);
                        Expr a = P(0);
                        Expr b = P(1);
                        SqlTypeInfo? t = a.Type ?? b.Type;
                        return new Expr("ifnull(" + a.Sql + ", " + Coerce(b, t).Sql + ")", t);
                    }
                case "count":
                    {
                        SqlTypeInfo t = SqlTypes.Int;
                        if (ps.Count == 1 && ps[0] is ColumnReferenceExpression star && star.ColumnType == ColumnType.Wildcard)
                        {
                            return new Expr("count(*)", t);
                        }
                        return new Expr("count(" + Distinct(fc) + P(0).Sql + ")", t);
                    }
                case "sum":
                    {
                        Expr a = P(0);
                        SqlTypeInfo t = a.Type == null ? SqlTypes.Int
                            : a.Type.Type == SqlType.BigInt ? SqlTypes.BigInt
                            : SqlTypes.IsInteger(a.Type) ? SqlTypes.Int
                            : a.Type.Type == SqlType.Decimal ? SqlTypes.Decimal(38, a.Type.Scale)
                            : SqlTypes.IsNumeric(a.Type) ? a.Type : SqlTypes.Float;
                        string sql = "sum(" + Distinct(fc) + NumericArg(a) + ")";
                        if (t.Type == SqlType.Decimal || t.Type == SqlType.Money)
                        {
                            sql = "tsql_round(" + sql + ", " + (t.Type == SqlType.Money ? 4 : t.Scale) + ", 0)";
                        }
                        return new Expr(sql, t);
                    }
                case "min":
                case "max":
                    {
                        Expr a = P(0);
                        string arg = a.Sql + (SqlTypes.IsString(a.Type) ? " COLLATE SQLSRV" : "");
                        return new Expr(name + "(" + arg + ")", a.Type);
                    }
                case "string_agg":
                    {
                        Expr a = AsText(P(0));
                        // A WITHIN GROUP (ORDER BY ...) clause is never read here, so the
                        // concatenation order is whatever SQLite's group_concat produces, unlike
                        // SQL Server, which orders the values as that clause asks.
                        return new Expr("group_concat(" + a.Sql + ", " + P(1).Sql + ")", SqlTypes.NVarChar(-1));
                    }
                case "len":
                    return new Expr("length(rtrim(" + AsText(P(0)).Sql + ", ' '))", SqlTypes.Int);
                case "charindex":
                    Need(2, 3);
                    return new Expr("tsql_charindex(" + AsText(P(0)).Sql + ", " + AsText(P(1)).Sql + ", " + (ps.Count > 2 ? P(2).Sql : "1") + ")", SqlTypes.Int);
                case "substring":
                    {
                        Need(3, 3);
                        Expr s = P(0);
                        return new Expr("tsql_substring(" + AsText(s).Sql + ", " + P(1).Sql + ", " + P(2).Sql + ")", StringResult(s));
                    }
                case "ltrim":
                case "rtrim":
                    {
                        Expr s = P(0);
                        return new Expr(name + "(" + AsText(s).Sql + ", ' ')", StringResult(s));
                    }
                case "upper":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_upper(" + AsText(s).Sql + ")", StringResult(s));
                    }
                case "replace":
                    {
                        Expr s = P(0);
                        SqlTypeInfo t = StringResult(s);
                        return new Expr("tsql_replace(" + AsText(s).Sql + ", " + AsText(P(1)).Sql + ", " + AsText(P(2)).Sql + ")",
                            SqlTypes.IsUnicode(t) ? SqlTypes.NVarChar(-1) : SqlTypes.VarChar(-1));
                    }
                case "replicate":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_replicate(" + AsText(s).Sql + ", " + P(1).Sql + ")", SqlTypes.IsUnicode(s.Type) ? SqlTypes.NVarChar(-1) : SqlTypes.VarChar(-1));
                    }
                case "stuff":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_stuff(" + AsText(s).Sql + ", " + P(1).Sql + ", " + P(2).Sql + ", " + AsText(P(3)).Sql + ")",
                            SqlTypes.IsUnicode(s.Type) ? SqlTypes.NVarChar(-1) : SqlTypes.VarChar(-1));
                    }
                case "concat":
                    {
                        var parts = ps.Select(x => "ifnull(" + AsText(Scalar(x, scope)).Sql + ", '')");
                        return new Expr("(" + string.Join(" || ", parts) + ")", SqlTypes.NVarChar(-1));
                    }
                case "concat_ws":
                    {
                        Expr sep = P(0);
                        var parts = ps.Skip(1).Select(x => AsText(Scalar(x, scope)).Sql);
                        return new Expr("tsql_concat_ws(" + sep.Sql + ", " + string.Join(", ", parts) + ")", SqlTypes.NVarChar(-1));
                    }
                case "dateadd":
                    {
                        Need(3, 3);
                        Expr d = P(2);
                        SqlTypeInfo t = d.Type != null && SqlTypes.IsDateLike(d.Type) ? d.Type : SqlTypes.DateTime;
                        return new Expr("tsql_dateadd(" + Str(DatePartName(ps[0])) + ", " + P(1).Sql + ", " + d.Sql + ")", t);
                    }
                case "datediff":
                    Need(3, 3);
                    return new Expr("tsql_datediff(" + Str(DatePartName(ps[0])) + ", " + P(1).Sql + ", " + P(2).Sql + ")", SqlTypes.Int);
                case "isdate":
                    return new Expr("tsql_isdate(" + P(0).Sql + ")", SqlTypes.Int);
                case "newid":
                    return new Expr("tsql_newid()", new SqlTypeInfo(SqlType.UniqueIdentifier));
                case "floor":
                    {
                        Expr a = P(0);
                        SqlTypeInfo t = a.Type != null && SqlTypes.IsNumeric(a.Type) ? a.Type : SqlTypes.Float;
                        if (t.Type == SqlType.Decimal)
                        {
                            t = SqlTypes.Decimal(t.Precision, 0);
                        }
                        return new Expr("tsql_floor(" + NumericArg(a) + ")", t);
                    }
                case "sign":
                    {
                        Expr a = P(0);
                        return new Expr("(CASE WHEN " + a.Sql + " > 0 THEN 1 WHEN " + a.Sql + " < 0 THEN -1 WHEN " + a.Sql + " = 0 THEN 0 END)", a.Type ?? SqlTypes.Int);
                    }
                case "scope_identity":
                    return new Expr(SqlTypes.Literal(session.ScopeIdentity), SqlTypes.Decimal(38, 0));
                case "error_message":
                    return new Expr(SqlTypes.Literal(session.ErrorMessage()), SqlTypes.NVarChar(4000));
                case "serverproperty":
                    {
                        // EF6 asks for the engine edition (3, not Azure) when it first opens a connection.
                        string prop = ps[0] is StringLiteral sl ? sl.Value.ToLowerInvariant() : "";
                        // Any property other than EngineEdition gives NULL here, unlike SQL
                        // Server, which returns values for valid properties such as ProductVersion
                        // or Edition.
                        object? v = prop == "engineedition" ? 3L : null;
                        return new Expr(SqlTypes.Literal(v), SqlTypes.Int);
                    }
            }
            CatalogObject? obj = session.Catalog.FindObject(fc.FunctionName.Value);
            if (obj != null && obj.Kind == "FN")
            {
                return UserFunction(fc, scope);
            }
            // Built-ins that are missing from the switch above, such as ABS or ROUND, end here
            // with error 195, unless a user scalar function has that name, whereas SQL Server
            // supports them.
            throw new SqlErrorException("'" + fc.FunctionName.Value + "' is not a recognized built-in function name.", 195);
        }

        private static string Distinct(FunctionCall fc)
        {
            return fc.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        }

        private string NumericArg(Expr a)
        {
            if (a.Type != null && !SqlTypes.IsNumeric(a.Type))
            {
                return Cast(a, SqlTypes.Float, -1, false).Sql;
            }
            return a.Sql;
        }

        private Expr Window(FunctionCall fc, string name, Scope? scope)
        {
            var over = new StringBuilder(" OVER (");
            OverClause oc = fc.OverClause;
            if (oc.Partitions != null && oc.Partitions.Count > 0)
            {
                // SQL Server accepts PARTITION BY in an OVER clause; this stub rejects any OVER
                // clause that has one.
                throw NotSupported(fc, "PARTITION BY");
            }
            if (oc.OrderByClause != null)
            {
                var parts = new List<string>();
                foreach (ExpressionWithSortOrder e in oc.OrderByClause.OrderByElements)
                {
                    Expr x = Scalar(e.Expression, scope);
                    parts.Add(x.Sql + (SqlTypes.IsString(x.Type) ? " COLLATE SQLSRV" : "") + (e.SortOrder == SortOrder.Descending ? " DESC" : ""));
                }
                over.Append("ORDER BY ").Append(string.Join(", ", parts));
            }
            over.Append(')');
            if (name != "row_number")
            {
                // SQL Server also allows ranking functions such as RANK and aggregates such as SUM
                // with OVER; this stub accepts only ROW_NUMBER.
                throw NotSupported(fc, name + " with OVER");
            }
            return new Expr("row_number()" + over, SqlTypes.BigInt);
        }

        private Expr UserFunction(FunctionCall fc, Scope? scope)
        {
            string name = fc.FunctionName.Value;
            CatalogObject? obj = session.Catalog.FindObject(name);
            if (obj == null || obj.Kind != "FN")
            {
                throw new SqlErrorException("Cannot find either column \"dbo\" or the user-defined function or aggregate \"dbo." + name + "\", or the name is ambiguous.", 4121);
            }
            var fn = (FunctionStatementBody)obj.Fragment;
            var args = new List<string>();
            for (int i = 0; i < fn.Parameters.Count; i++)
            {
                SqlTypeInfo pt = SqlTypes.FromReference(fn.Parameters[i].DataType);
                if (i < fc.Parameters.Count && !(fc.Parameters[i] is DefaultLiteral))
                {
                    args.Add(Coerce(Scalar(fc.Parameters[i], scope), pt).Sql);
                }
                else if (fn.Parameters[i].Value != null)
                {
                    args.Add(Coerce(Scalar(fn.Parameters[i].Value, scope), pt).Sql);
                }
                else
                {
                    throw new SqlErrorException("An insufficient number of arguments were supplied for the procedure or function dbo." + name + ".", 313);
                }
            }
            string sqlName = session.EnsureUserFunction(name);
            var ret = (ScalarFunctionReturnType)fn.ReturnType;
            return new Expr(sqlName + "(" + string.Join(", ", args) + ")", SqlTypes.FromReference(ret.DataType));
        }
    }
}
