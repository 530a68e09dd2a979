/*
 * Builds paged report queries over PLC command records and over rows of CMD_MST_Error. Each method
 * grows two SQL strings side by side, one for the page and one for COUNT(1). The same condition is
 * appended to both whenever a filter value is non-empty. The page runs through
 * DapperHelper.QuerySpliter with pageSize and pageIndex, and the count runs through
 * DapperHelper.GetTotal with the same parameter object. Starting both strings with where 1=1 lets
 * every filter begin with AND, whatever came before it.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model.Report;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.Report
{
    public class ReportRepository
    {
        /// <summary>
        /// 查询PLC		指令执行详情
        /// </summary>
        /// <returns></returns>
        public IEnumerable<V_PLC_CMD_MST> GetPLCCmdList(V_PLC_CMD_MST whereObject, int pageSize, int pageIndex, out int total)
        {
            // The cmdMode label comes from V_SYS_PARAMETER rows of type CommandType_PLC for the
            // current thread's culture name, such as 'en-US'. Through the LEFT JOIN and ISNULL,
            // the raw cmdMode shows when that culture has no label.
            string sql = string.Format(@" select v.*,ISNULL(s.FLAG_NAME,v.cmdMode) AS cmdModeName from dbo.V_PLC_CMD_MST v WITH(NOLOCK) " +
                " LEFT JOIN dbo.V_SYS_PARAMETER s WITH(NOLOCK) ON s.FLAG_ID= v.cmdMode AND s.FLAG_TYPE='CommandType_PLC' AND s.LANGUAGEID='{0}' "+
                " where 1=1 ", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            string totalSql = string.Format(@" select COUNT(1) from dbo.V_PLC_CMD_MST v WITH(NOLOCK) " +
                "LEFT JOIN dbo.V_SYS_PARAMETER s WITH(NOLOCK) ON s.FLAG_ID= v.cmdMode AND s.FLAG_TYPE='CommandType_PLC' AND s.LANGUAGEID='{0}' "+
                " where 1=1 ", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            
            // Filter values are rewritten in place on whereObject before binding. cmdSno gets a
            // trailing % for a prefix match, so 'A1' also matches 'A10'. The caller's object keeps
            // the change, so passing it in again appends a second %.
            if (!string.IsNullOrEmpty(whereObject.cmdSno))
            {
                whereObject.cmdSno = whereObject.cmdSno + "%";
                sql += " AND v.cmdSno LIKE @cmdSno";
                totalSql += " AND v.cmdSno LIKE @cmdSno";
            }
            // Setting either position field turns on a test of both, joined by OR. With default
            // ANSI_NULLS, a field left null never compares equal, so only the set field can match.
            if (!string.IsNullOrEmpty(whereObject.positionCode) || !string.IsNullOrEmpty(whereObject.topositionCode))
            {
                sql += " AND (v.positionCode=@positionCode OR v.topositionCode=@topositionCode)";
                totalSql += " AND (v.positionCode=@positionCode OR v.topositionCode=@topositionCode)";
            }
            if (!string.IsNullOrEmpty(whereObject.lineID))
            {
                sql += " AND v.lineID = @lineID";
                totalSql += " AND v.lineID = @lineID";
            }
            if (!string.IsNullOrEmpty(whereObject.cmdMode))
            {
                sql += " AND v.cmdMode=@cmdMode";
                totalSql += " AND v.cmdMode=@cmdMode";
            }
            if (!string.IsNullOrEmpty(whereObject.siteNo))
            {
                sql += " AND v.siteNo=@siteNo";
                totalSql += " AND v.siteNo=@siteNo";
            }
            // A bare date is widened to the whole day: starttime gets 00:00:00 appended and
            // endtime gets 23:59:59.
            if (!string.IsNullOrEmpty(whereObject.starttime))
            {
                whereObject.starttime = whereObject.starttime + " 00:00:00";
                sql += " AND v.runTime>=@starttime";
                totalSql += " AND v.runTime>=@starttime";
            }
            if (!string.IsNullOrEmpty(whereObject.endtime))
            {
                whereObject.endtime = whereObject.endtime + " 23:59:59";
                sql += " AND v.runTime<=@endtime";
                totalSql += " AND v.runTime<=@endtime";
            }

            if (!string.IsNullOrEmpty(whereObject.result))
            {
                // result is wrapped in % on both sides for a contains match, again changing
                // whereObject in place.
                whereObject.result = "%" + whereObject.result + "%";
                sql += " AND v.result like @result";
                totalSql += " AND v.result like @result";
            }
            // Ordering is added to the page query only; the count query needs none.
            sql += " ORDER BY v.runTime DESC";
            var result = DapperHelper.QuerySpliter<V_PLC_CMD_MST>(sql, pageSize, pageIndex, whereObject);
            total = DapperHelper.GetTotal(totalSql, whereObject);
            return result;
        }

        /// <summary>
        /// 查询人巷道异常报告
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CMD_MST_Error> GetCMDMSTErrorList(string lineid, string datefrom, string dateto, string errorcode, string errormsg, int pageSize, int pageIndex, out int total)
        {
            string sql = string.Format(" SELECT * FROM CMD_MST_Error cme WHERE 1=1 ");
            string totalSql = string.Format(" SELECT COUNT(1) FROM CMD_MST_Error cme where 1=1 ");
            // dtto stays null unless dateto is given, and it is only referenced once its condition
            // has been added.
            string dtto = null;

            if (!string.IsNullOrEmpty(lineid))
            {
                sql += " AND cme.lineid = @lineid ";
                totalSql += " AND cme.lineid = @lineid ";
            }
            if (!string.IsNullOrEmpty(datefrom))
            {
                sql += " AND cme.createtime >= @datefrom ";
                totalSql += " AND cme.createtime >= @datefrom ";
            }
            if (!string.IsNullOrEmpty(dateto))
            {
                // The end date is made exclusive. dateto is parsed, moved on one day and compared
                // with <, so rows at any time on the chosen day are kept. An unparseable dateto
                // throws FormatException from DateTime.Parse.
                DateTime ddt = DateTime.Parse(dateto);
                ddt = ddt.AddDays(1);
                dtto = ddt.ToString("yyyy-MM-dd");
                sql += " AND cme.createtime < @dtto ";
                totalSql += " AND cme.createtime < @dtto ";
            }
            if (!string.IsNullOrEmpty(errorcode))
            {
                // The wildcards are joined inside SQL, so the bound value stays unchanged and
                // matches anywhere within hexerrorcode.
                sql += " AND cme.hexerrorcode like '%' + @errorcode + '%' ";
                totalSql += " AND cme.hexerrorcode like '%' + @errorcode + '%' ";
            }
            if (!string.IsNullOrEmpty(errormsg))
            {
                sql += " AND cme.errormsg like '%' + @errormsg + '%' ";
                totalSql += " AND cme.errormsg like '%' + @errormsg + '%' ";
            }

            sql += " ORDER BY cme.createtime DESC";

            // One anonymous object feeds both queries. dateto itself is never bound, only the
            // derived dtto.
            var param = new { lineid, datefrom, dtto, errorcode, errormsg };
            var result = DapperHelper.QuerySpliter<CMD_MST_Error>(sql, pageSize, pageIndex, param);
            total = DapperHelper.GetTotal(totalSql, param);
            return result;
        }
    }
}
