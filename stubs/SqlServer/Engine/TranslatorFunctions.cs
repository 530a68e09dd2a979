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
                case "sysdatetime":
                case "getutcdate":
                case "sysutcdatetime":
                    return new Expr(name.Contains("utc") ? "tsql_utcnow()" : "tsql_now()",
                        name.StartsWith("sys") ? new SqlTypeInfo(SqlType.DateTime2, 0, 0, 7) : SqlTypes.DateTime);
                case "isnull":
                    {
                        Need(2, 2);
                        Expr a = P(0);
                        Expr b = P(1);
                        SqlTypeInfo? t = a.Type ?? b.Type;
                        return new Expr("ifnull(" + a.Sql + ", " + Coerce(b, t).Sql + ")", t);
                    }
                case "count":
                case "count_big":
                    {
                        SqlTypeInfo t = name == "count" ? SqlTypes.Int : SqlTypes.BigInt;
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
                case "avg":
                    {
                        Expr a = P(0);
                        if (a.Type != null && SqlTypes.IsInteger(a.Type))
                        {
                            SqlTypeInfo ti = a.Type.Type == SqlType.BigInt ? SqlTypes.BigInt : SqlTypes.Int;
                            return new Expr("CAST(avg(" + Distinct(fc) + a.Sql + ") AS INTEGER)", ti);
                        }
                        if (a.Type != null && a.Type.Type == SqlType.Decimal)
                        {
                            int s = Math.Max(6, (int)a.Type.Scale);
                            return new Expr("tsql_round(avg(" + Distinct(fc) + a.Sql + "), " + s + ", 0)", SqlTypes.Decimal(38, s));
                        }
                        return new Expr("avg(" + Distinct(fc) + NumericArg(a) + ")", a.Type != null && SqlTypes.IsNumeric(a.Type) ? a.Type : SqlTypes.Float);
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
                        return new Expr("group_concat(" + a.Sql + ", " + P(1).Sql + ")", SqlTypes.NVarChar(-1));
                    }
                case "coalesce":
                    {
                        List<Expr> xs = ps.Select(x => Scalar(x, scope)).ToList();
                        SqlTypeInfo? t = ResultType(xs, null);
                        return new Expr("coalesce(" + string.Join(", ", xs.Select(x => Coerce(x, t).Sql)) + ")", t);
                    }
                case "len":
                    return new Expr("length(rtrim(" + AsText(P(0)).Sql + ", ' '))", SqlTypes.Int);
                case "datalength":
                    {
                        Expr a = P(0);
                        return new Expr("tsql_datalength(" + a.Sql + ", " + (SqlTypes.IsUnicode(a.Type) ? 1 : 0) + ")", SqlTypes.Int);
                    }
                case "charindex":
                    Need(2, 3);
                    return new Expr("tsql_charindex(" + AsText(P(0)).Sql + ", " + AsText(P(1)).Sql + ", " + (ps.Count > 2 ? P(2).Sql : "1") + ")", SqlTypes.Int);
                case "patindex":
                    return new Expr("tsql_patindex(" + AsText(P(0)).Sql + ", " + AsText(P(1)).Sql + ")", SqlTypes.Int);
                case "substring":
                    {
                        Need(3, 3);
                        Expr s = P(0);
                        return new Expr("tsql_substring(" + AsText(s).Sql + ", " + P(1).Sql + ", " + P(2).Sql + ")", StringResult(s));
                    }
                case "left":
                    {
                        Expr s = P(0);
                        return new Expr("substr(" + AsText(s).Sql + ", 1, " + P(1).Sql + ")", StringResult(s));
                    }
                case "right":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_right(" + AsText(s).Sql + ", " + P(1).Sql + ")", StringResult(s));
                    }
                case "ltrim":
                case "rtrim":
                case "trim":
                    {
                        Expr s = P(0);
                        return new Expr(name + "(" + AsText(s).Sql + ", ' ')", StringResult(s));
                    }
                case "upper":
                case "lower":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_" + name + "(" + AsText(s).Sql + ")", StringResult(s));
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
                case "space":
                    return new Expr("tsql_replicate(' ', " + P(0).Sql + ")", SqlTypes.VarChar(8000));
                case "stuff":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_stuff(" + AsText(s).Sql + ", " + P(1).Sql + ", " + P(2).Sql + ", " + AsText(P(3)).Sql + ")",
                            SqlTypes.IsUnicode(s.Type) ? SqlTypes.NVarChar(-1) : SqlTypes.VarChar(-1));
                    }
                case "reverse":
                    {
                        Expr s = P(0);
                        return new Expr("tsql_reverse(" + AsText(s).Sql + ")", StringResult(s));
                    }
                case "str":
                    return new Expr("tsql_str(" + P(0).Sql + ", " + (ps.Count > 1 ? P(1).Sql : "10") + ", " + (ps.Count > 2 ? P(2).Sql : "0") + ")", SqlTypes.VarChar(10));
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
                case "ascii":
                case "unicode":
                    return new Expr("unicode(" + AsText(P(0)).Sql + ")", SqlTypes.Int);
                case "char":
                case "nchar":
                    return new Expr("char(" + P(0).Sql + ")", name == "char" ? new SqlTypeInfo(SqlType.Char, 1) : new SqlTypeInfo(SqlType.NChar, 1));
                case "format":
                    return new Expr("tsql_format(" + P(0).Sql + ", " + P(1).Sql + ", " + Str(SqlTypes.ToDeclared(P(0).Type ?? SqlTypes.Int)) + ")", SqlTypes.NVarChar(4000));
                case "dateadd":
                    {
                        Need(3, 3);
                        Expr d = P(2);
                        SqlTypeInfo t = d.Type != null && SqlTypes.IsDateLike(d.Type) ? d.Type : SqlTypes.DateTime;
                        return new Expr("tsql_dateadd(" + Str(DatePartName(ps[0])) + ", " + P(1).Sql + ", " + d.Sql + ")", t);
                    }
                case "datediff":
                case "datediff_big":
                    Need(3, 3);
                    return new Expr("tsql_datediff(" + Str(DatePartName(ps[0])) + ", " + P(1).Sql + ", " + P(2).Sql + ")",
                        name == "datediff" ? SqlTypes.Int : SqlTypes.BigInt);
                case "datepart":
                    return new Expr("tsql_datepart(" + Str(DatePartName(ps[0])) + ", " + P(1).Sql + ")", SqlTypes.Int);
                case "datename":
                    return new Expr("tsql_datename(" + Str(DatePartName(ps[0])) + ", " + P(1).Sql + ")", SqlTypes.NVarChar(30));
                case "year":
                case "month":
                case "day":
                    return new Expr("tsql_datepart(" + Str(name) + ", " + P(0).Sql + ")", SqlTypes.Int);
                case "eomonth":
                    return new Expr("tsql_eomonth(" + P(0).Sql + ", " + (ps.Count > 1 ? P(1).Sql : "0") + ")", new SqlTypeInfo(SqlType.Date));
                case "datefromparts":
                    return new Expr("tsql_convert(printf('%04d-%02d-%02d', " + P(0).Sql + ", " + P(1).Sql + ", " + P(2).Sql + "), 'date', -1, 'varchar(10)', 0)", new SqlTypeInfo(SqlType.Date));
                case "isdate":
                    return new Expr("tsql_isdate(" + P(0).Sql + ")", SqlTypes.Int);
                case "isnumeric":
                    return new Expr("tsql_isnumeric(" + P(0).Sql + ")", SqlTypes.Int);
                case "newid":
                case "newsequentialid":
                    return new Expr("tsql_newid()", new SqlTypeInfo(SqlType.UniqueIdentifier));
                case "abs":
                    {
                        Expr a = P(0);
                        return new Expr("abs(" + NumericArg(a) + ")", a.Type);
                    }
                case "round":
                    {
                        Expr a = P(0);
                        string mode = ps.Count > 2 ? P(2).Sql : "0";
                        SqlTypeInfo t = a.Type != null && SqlTypes.IsNumeric(a.Type) ? a.Type : SqlTypes.Float;
                        return new Expr("tsql_round(" + NumericArg(a) + ", " + P(1).Sql + ", " + mode + ")", t);
                    }
                case "floor":
                case "ceiling":
                    {
                        Expr a = P(0);
                        SqlTypeInfo t = a.Type != null && SqlTypes.IsNumeric(a.Type) ? a.Type : SqlTypes.Float;
                        if (t.Type == SqlType.Decimal)
                        {
                            t = SqlTypes.Decimal(t.Precision, 0);
                        }
                        return new Expr("tsql_" + name + "(" + NumericArg(a) + ")", t);
                    }
                case "power":
                    {
                        Expr a = P(0);
                        SqlTypeInfo t = a.Type != null && SqlTypes.IsNumeric(a.Type) ? a.Type : SqlTypes.Float;
                        return new Expr("tsql_power(" + NumericArg(a) + ", " + P(1).Sql + ", " + (SqlTypes.IsInteger(t) ? 1 : 0) + ")", t);
                    }
                case "sign":
                    {
                        Expr a = P(0);
                        return new Expr("(CASE WHEN " + a.Sql + " > 0 THEN 1 WHEN " + a.Sql + " < 0 THEN -1 WHEN " + a.Sql + " = 0 THEN 0 END)", a.Type ?? SqlTypes.Int);
                    }
                case "sqrt":
                case "exp":
                case "log":
                case "log10":
                    return new Expr("tsql_math(" + Str(name) + ", " + P(0).Sql + ")", SqlTypes.Float);
                case "pi":
                    return new Expr("3.141592653589793", SqlTypes.Float);
                case "rand":
                    return new Expr("((random() & 9007199254740991) / 9007199254740992.0)", SqlTypes.Float);
                case "scope_identity":
                case "ident_current":
                    {
                        object? v = name == "scope_identity" ? session.ScopeIdentity : session.IdentCurrent(ps.Count > 0 ? ps[0] : null);
                        return new Expr(SqlTypes.Literal(v), SqlTypes.Decimal(38, 0));
                    }
                case "error_message":
                case "error_number":
                case "error_severity":
                case "error_state":
                case "error_line":
                case "error_procedure":
                    {
                        (object? v, SqlTypeInfo t) = session.ErrorFunction(name);
                        return new Expr(SqlTypes.Literal(v), t);
                    }
                case "serverproperty":
                    {
                        string prop = ps[0] is StringLiteral sl ? sl.Value.ToLowerInvariant() : "";
                        object? v = prop switch
                        {
                            "engineedition" => 3L,
                            "edition" => "Developer Edition (64-bit)",
                            "productversion" => "16.0.1000.6",
                            "productlevel" => "RTM",
                            "servername" or "machinename" => "localhost",
                            "collation" => "Chinese_PRC_CI_AS",
                            "isfulltextinstalled" => 0L,
                            _ => null
                        };
                        return new Expr(SqlTypes.Literal(v), v is long ? SqlTypes.Int : SqlTypes.NVarChar(128));
                    }
                case "db_name":
                    return new Expr(Str(session.Database), SqlTypes.NVarChar(128));
                case "db_id":
                    return new Expr("5", SqlTypes.Int);
                case "object_id":
                    return new Expr("tsql_object_id(" + P(0).Sql + ")", SqlTypes.Int);
                case "objectproperty":
                    return new Expr("tsql_objectproperty(" + P(0).Sql + ", " + P(1).Sql + ")", SqlTypes.Int);
                case "col_length":
                    return new Expr("tsql_col_length(" + P(0).Sql + ", " + P(1).Sql + ")", new SqlTypeInfo(SqlType.SmallInt));
                case "object_name":
                    return new Expr("tsql_object_name(" + P(0).Sql + ")", SqlTypes.NVarChar(128));
                case "user_name":
                case "suser_sname":
                case "suser_name":
                case "system_user":
                case "current_user":
                case "session_user":
                case "original_login":
                    return new Expr("'sa'", SqlTypes.NVarChar(128));
                case "user_id":
                case "suser_id":
                    return new Expr("1", SqlTypes.Int);
                case "host_name":
                    return new Expr("'localhost'", SqlTypes.NVarChar(128));
                case "app_name":
                    return new Expr("''", SqlTypes.NVarChar(128));
                case "schema_name":
                    return new Expr("'dbo'", SqlTypes.NVarChar(128));
                case "has_dbaccess":
                case "is_member":
                case "is_srvrolemember":
                    return new Expr("1", SqlTypes.Int);
                case "checksum":
                case "binary_checksum":
                    return new Expr("tsql_checksum(" + string.Join(", ", ps.Select(x => AsText(Scalar(x, scope)).Sql)) + ")", SqlTypes.Int);
                case "xact_state":
                    return new Expr(session.TransactionCount > 0 ? "1" : "0", new SqlTypeInfo(SqlType.SmallInt));
                case "@@trancount":
                    return new Expr(session.TransactionCount.ToString(), SqlTypes.Int);
                case "try_parse":
                case "parse":
                    throw NotSupported(fc, name);
            }
            CatalogObject? obj = session.Catalog.FindObject(fc.FunctionName.Value);
            if (obj != null && obj.Kind == "FN")
            {
                return UserFunction(fc, scope);
            }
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
                over.Append("PARTITION BY ").Append(string.Join(", ", oc.Partitions.Select(p => Scalar(p, scope).Sql)));
            }
            if (oc.OrderByClause != null)
            {
                if (oc.Partitions != null && oc.Partitions.Count > 0)
                {
                    over.Append(' ');
                }
                var parts = new List<string>();
                foreach (ExpressionWithSortOrder e in oc.OrderByClause.OrderByElements)
                {
                    Expr x = Scalar(e.Expression, scope);
                    parts.Add(x.Sql + (SqlTypes.IsString(x.Type) ? " COLLATE SQLSRV" : "") + (e.SortOrder == SortOrder.Descending ? " DESC" : ""));
                }
                over.Append("ORDER BY ").Append(string.Join(", ", parts));
            }
            over.Append(')');
            switch (name)
            {
                case "row_number":
                case "rank":
                case "dense_rank":
                    return new Expr(name + "()" + over, SqlTypes.BigInt);
                case "ntile":
                    return new Expr("ntile(" + Scalar(fc.Parameters[0], scope).Sql + ")" + over, SqlTypes.BigInt);
                case "count":
                case "count_big":
                    {
                        string arg = fc.Parameters.Count == 1 && fc.Parameters[0] is ColumnReferenceExpression star && star.ColumnType == ColumnType.Wildcard
                            ? "*" : Scalar(fc.Parameters[0], scope).Sql;
                        return new Expr("count(" + arg + ")" + over, name == "count" ? SqlTypes.Int : SqlTypes.BigInt);
                    }
                case "sum":
                case "avg":
                case "min":
                case "max":
                    {
                        Expr a = Scalar(fc.Parameters[0], scope);
                        SqlTypeInfo t = a.Type ?? SqlTypes.Int;
                        if (name == "sum" && t.Type == SqlType.Decimal)
                        {
                            t = SqlTypes.Decimal(38, t.Scale);
                        }
                        return new Expr(name + "(" + a.Sql + ")" + over, t);
                    }
                case "lag":
                case "lead":
                case "first_value":
                case "last_value":
                    {
                        List<Expr> xs = fc.Parameters.Select(p => Scalar(p, scope)).ToList();
                        return new Expr(name + "(" + string.Join(", ", xs.Select(x => x.Sql)) + ")" + over, xs[0].Type);
                    }
                default:
                    throw NotSupported(fc, name + " with OVER");
            }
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
