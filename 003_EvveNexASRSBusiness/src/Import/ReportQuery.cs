/*
 * Builds SQL text for two reports: one over the V_INASSIT_Report view with optional filters, and
 * one over the Fun_GetLineWorkReport function. Each input is quote-escaped by EscapeSql before it
 * goes into the SQL. The row query is optionally wrapped for paging by PageSpliter and run through
 * SqlDBHelp. A separate count query with the same conditions supplies the total through the out
 * parameter.
 */
using EvveNex.ASRS.Business.SP;
using EvveNex.ASRS.DAL;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace EvveNex.ASRS.Business.Import
{
    /// <summary>
    /// 查询类
    /// </summary>
    public class ReportQuery
    {
        public DBContext context = new DBContext();

        /// <summary>
        /// 查询搬运任务报表
        /// </summary>
        public DataTable GetInassitReportList(string inasncticketcode,string inassicticketcode, string erpcode,string intype,
                                          string dcreatetime_from, string dcreatetime_to,string wcode,
                                          string ccode,string cinvcode,string worktype, int index, int pagesize, out int count)
        {
            count = 0;
            // Starting with "where 1=1" lets each set filter append itself with a leading " and ",
            // whichever filters are present. The same clause is later appended to both the row
            // query and the count query, so both count the same rows.
            string sql = " select * from dbo.V_INASSIT_Report v where 1=1 ";
            string sqlcount = " select count(1) from dbo.V_INASSIT_Report v where 1=1";

            string sqlwhere = string.Empty;
            if (!string.IsNullOrEmpty(inasncticketcode))
            {
                // Wrapping the value in % matches it anywhere in the field; intype and worktype
                // below use exact equality instead.
                sqlwhere += string.Format(" and v.inasncticketcode like '%{0}%' ", EscapeSql(inasncticketcode));
            }
            if (!string.IsNullOrEmpty(inassicticketcode))
            {
                sqlwhere += string.Format(" and v.inassicticketcode like '%{0}%' ", EscapeSql(inassicticketcode));
            }
            if (!string.IsNullOrEmpty(erpcode))
            {
                sqlwhere += string.Format(" and v.cerpcode like '%{0}%' ", EscapeSql(erpcode));
            }
            if (!string.IsNullOrEmpty(intype))
            {
                sqlwhere += string.Format(" and v.intype='{0}' ", EscapeSql(intype));
            }
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                // Style 120 turns dindate into year-month-day text, so the bounds are compared as
                // strings by day. The inputs must use that same ten-character form, and the time
                // of day is ignored, so the upper bound includes the whole day.
                sqlwhere += string.Format(" and CONVERT(varchar(10),v.dindate,120) >= '{0}' ", EscapeSql(dcreatetime_from));
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                sqlwhere += string.Format(" and CONVERT(varchar(10),v.dindate,120) <= '{0}' ", EscapeSql(dcreatetime_to));
            }
            if (!string.IsNullOrEmpty(wcode))
            {
                sqlwhere += string.Format(" and v.cwareid like '%{0}%' ", EscapeSql(wcode));
            }
            if (!string.IsNullOrEmpty(ccode))
            {
                sqlwhere += string.Format(" and v.cpositioncode like '%{0}%' ", EscapeSql(ccode));
            }
            if (!string.IsNullOrEmpty(cinvcode))
            {
                sqlwhere += string.Format(" and v.cinvcode like '%{0}%' ", EscapeSql(cinvcode));
            }
            if (!string.IsNullOrEmpty(worktype))
            {
                sqlwhere += string.Format(" and v.worktype = '{0}' ", EscapeSql(worktype));
            }

            sql += sqlwhere;
            sqlcount += sqlwhere;

            string pagesql = sql;
            // An index of -1 skips paging: every matching row is returned and pagesize is not
            // used.
            if (index != -1)
            {
                PageSpliter p = new PageSpliter(sql);
                // Pages are taken newest first by dindate.
                p.OrderBySql = " order by dindate desc ";
                p.PageSize = pagesize;
                p.PageIndex = index;
                pagesql = p.GetPageSQL();//分页
            }

            DataTable dt = SqlDBHelp.ExecuteToDataTable(pagesql);//查询SQL到DataTable
            // The count runs on the unpaged conditions, so it gives the total number of matches
            // rather than the size of the page. It stays 0 when the result is null or does not
            // parse as an int.
            object obje = SqlDBHelp.ExcuteScalarSQL(sqlcount);//查询SQL,返回第一行第一列
            if (obje != null)
            {
                int.TryParse(obje.ToString(), out count);
            }
            return dt;
        }


        /// <summary>
        /// 查询线边仓作业量（线边仓基数时间与查询时间）
        /// </summary>
        public DataTable GetLineWorkReportList(string asrsdate, string line, int index, int pagesize, out int count)
        {
            count = 0;
            // Both arguments are passed to the function as quoted string literals, and the count
            // query passes the same arguments.
            string sql = string.Format(" select * from dbo.Fun_GetLineWorkReport('{0}','{1}')", EscapeSql(asrsdate), EscapeSql(line));
            string sqlcount = string.Format(" select COUNT(1) from dbo.Fun_GetLineWorkReport('{0}','{1}')", EscapeSql(asrsdate), EscapeSql(line));

            string pagesql = sql;
            // As above, -1 returns all rows without paging.
            if (index != -1)
            {
                PageSpliter p = new PageSpliter(sql);
                p.OrderBySql = " order by LineName,LineName ";
                p.PageSize = pagesize;
                p.PageIndex = index;
                pagesql = p.GetPageSQL();//分页
            }

            DataTable dt = SqlDBHelp.ExecuteToDataTable(pagesql);//查询SQL到DataTable
            object obje = SqlDBHelp.ExcuteScalarSQL(sqlcount);//查询SQL,返回第一行第一列
            if (obje != null)
            {
                int.TryParse(obje.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each quote keeps it inside the SQL literal; for example, ab'c becomes
            // ab''c. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
