/*
 * Runs read-only queries for mixed outbound documents against SQL Server. Each query is built as
 * SQL text, with every filter value's single quotes doubled, and handed to SqlDBHelp. The two list
 * methods follow one pattern. A base select and a count select receive the same WHERE fragment.
 * PageSpliter then wraps the select with an order clause, page size and page index, and the count
 * select fills the out parameter. The other methods each send one scalar query or database
 * function call and return its result as a string.
 */
using System;
using System.Linq;
using System.Data;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Business.SP;

namespace EvveNex.ASRS.Business.Mixed
{
    public class MixedQuery
    {
        public DBContext context = new DBContext();

        /// <summary>
        /// Doubles every single quote so the value fits inside a '...' SQL literal, for example
        /// ab'c becomes ab''c. Null stays null, and string.Format writes a null argument as empty
        /// text.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取混合出库的单据信息
        /// </summary>
        public DataTable MixedQueryList(string mixedcode, string erpcode, string packageno, string otype, string cinvcode, string cstatus, string createruser, string dcreatetime_from, string dcreatetime_to, int index, int pagesize, out int count)
        {
            // Stays 0 when the count query returns null or text that does not parse as an integer.
            count = 0;
            // The current thread's culture name picks which language rows of V_SYS_PARAMETER
            // supply the status and out-type names. Both joins are INNER, so a record whose
            // CSTATUS or OTYPE has no parameter row in that language is dropped. The where 1=1
            // lets every filter below start with " and".
            string strSql = "" +
						@" select dbo.Fun_GetOperatorInfo(v.CREATERUSER,'1') AS CREATERUSERName,v.*,s.FLAG_NAME AS cstatusname,otype.FLAG_NAME AS OTYPENAME from OUTMIXED v
									   INNER JOIN dbo.V_SYS_PARAMETER s WITH(NOLOCK) ON s.FLAG_ID= v.CSTATUS AND s.FLAG_TYPE='MixedStatus' AND s.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + @"' INNER JOIN dbo.V_SYS_PARAMETER otype WITH(NOLOCK) ON otype.FLAG_ID= v.OTYPE AND otype.FLAG_TYPE='OUTTYPE' AND otype.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + @"' where 1=1 ";
            // Repeats the same joins as the select so the total counts exactly the rows the paged
            // list can return.
            string strSqlTotalCount = "" +
                 @" select count(1) from OUTMIXED v
									   INNER JOIN dbo.V_SYS_PARAMETER s WITH(NOLOCK) ON s.FLAG_ID= v.CSTATUS AND s.FLAG_TYPE='MixedStatus' AND s.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + @"' INNER JOIN dbo.V_SYS_PARAMETER otype WITH(NOLOCK) ON otype.FLAG_ID= v.OTYPE AND otype.FLAG_TYPE='OUTTYPE' AND otype.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + @"' where 1=1";
            string strWhereSql = string.Empty;

            //3、条件
            if (!string.IsNullOrEmpty(mixedcode))
            {
                strWhereSql += string.Format(" and v.MIXEDCODE like '%{0}%' ", SqlSafe(mixedcode));
            }
            if (!string.IsNullOrEmpty(cinvcode))
            {
                // Matches a header when any OUTMIXED_D row with the same id has a CINVCODE
                // containing the text.
                strWhereSql += string.Format(" and  exists ( select 1 from OUTMIXED_D d where v.id = d.id and d.CINVCODE like '%{0}%' ) ", SqlSafe(cinvcode));
            }
            if (!string.IsNullOrEmpty(erpcode))
            {
                strWhereSql += string.Format(" and v.ERPCODE like '%{0}%' ", SqlSafe(erpcode));
            }
            if (!string.IsNullOrEmpty(packageno))
            {
                strWhereSql += string.Format(" and v.CINVBARCODE like '%{0}%' ", SqlSafe(packageno));
            }
            if (!string.IsNullOrEmpty(createruser))
            {
                // Filters on the display name produced by Fun_GetOperatorInfo, not on the raw
                // CREATERUSER value.
                strWhereSql += string.Format(" and dbo.Fun_GetOperatorInfo(v.CREATERUSER,'1') like '%{0}%' ", SqlSafe(createruser));
            }
            if (!string.IsNullOrEmpty(otype))
            {
                // Out type and status are exact matches. The other text filters are substring
                // matches.
                strWhereSql += string.Format(" and v.OTYPE = '{0}' ", SqlSafe(otype));
            }
            if (!string.IsNullOrEmpty(cstatus))
            {
                strWhereSql += string.Format(" and v.CSTATUS='{0}' ", SqlSafe(cstatus));
            }
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                // Style 120 cut to 10 characters yields a yyyy-mm-dd string, so the bounds are
                // compared as text and only behave as dates when passed in that form. Both ends
                // are inclusive, so equal from and to values return that whole day.
                strWhereSql += string.Format(" and CONVERT(varchar(10),v.CREATERTIME,120) >= '{0}' ", SqlSafe(dcreatetime_from));
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                strWhereSql += string.Format(" and CONVERT(varchar(10),v.CREATERTIME,120) <= '{0}' ", SqlSafe(dcreatetime_to));
            }
            // Appending one fragment to both statements keeps the page rows and the total in step.
            strSql += strWhereSql;
            strSqlTotalCount += strWhereSql;
            // PageSpliter receives the filtered select without an ORDER BY; the order goes through
            // OrderBySql instead.
            PageSpliter pageSpliter = new PageSpliter(strSql);
            pageSpliter.OrderBySql = " order by CREATERTIME desc ";
            pageSpliter.PageSize = pagesize;
            pageSpliter.PageIndex = index;
            string pageSql = pageSpliter.GetPageSQL();

            DataTable dt = SqlDBHelp.ExecuteToDataTable(pageSql);
            object objCount = SqlDBHelp.ExcuteScalarSQL(strSqlTotalCount);
            if (objCount != null)
            {
                int.TryParse(objCount.ToString(), out count);
            }
            return dt;
        }

        public string GetOtypeName(string otype)
        {
            string strSql = string.Format(@"SELECT  typename
                                            FROM    dbo.OUTTYPE
                                            WHERE   cerpcode = '{0}'", SqlSafe(otype));
            return SqlDBHelp.ExecuteScalar(strSql);
        }

        public string GetStatusName(string status)
        {
            // Reads SYS_PARAMETER with no language filter, unlike the list query, which picks
            // names by the current culture.
            string strSql = string.Format(@" SELECT flag_name
                                             FROM   dbo.SYS_PARAMETER
                                             WHERE  flag_type = 'MixedStatus'
                                                    AND flag_id = '{0}'", SqlSafe(status));
            return SqlDBHelp.ExecuteScalar(strSql);
        }

        public string IsExistsSiteWithMixed(string mixedcode, string endsiteID)
        {
            string strSql = string.Format(@" SELECT dbo.FUN_IsSiteOccupy('{0}','{1}')
                                            ", SqlSafe(mixedcode), SqlSafe(endsiteID));
            return SqlDBHelp.ExecuteScalar(strSql);
        }

        public string IsExistsMixedDetails(string mixedcode)
        {
            string strSql = string.Format(@"SELECT dbo.Fun_IsExistsOutMixedDetails('{0}')", SqlSafe(mixedcode));
            return SqlDBHelp.ExecuteScalar(strSql);
        }

        /// <summary>
        /// 获取调整出库的单据信息，从视图获取
        /// </summary>
        public DataTable MixedQueryList(string cerpcode, int index, int pagesize, out int count)
        {
            count = 0;
            // This overload reads the V_OutBill_Adj view, filters only on a cerpcode substring and
            // pages in descending cerpcode order.
            string strSql = "" +
						@" select * from V_OutBill_Adj v where 1=1 ";
            string strSqlTotalCount = "" +
                 @" select count(1) from V_OutBill_Adj v where 1=1";
            string strWhereSql = string.Empty;

            //3、条件
            if (!string.IsNullOrEmpty(cerpcode))
            {
                strWhereSql += string.Format(" and v.cerpcode like '%{0}%' ", SqlSafe(cerpcode));
            }

            strSql += strWhereSql;
            strSqlTotalCount += strWhereSql;
            PageSpliter pageSpliter = new PageSpliter(strSql);
            pageSpliter.OrderBySql = " order by cerpcode desc ";
            pageSpliter.PageSize = pagesize;
            pageSpliter.PageIndex = index;
            string pageSql = pageSpliter.GetPageSQL();

            DataTable dt = SqlDBHelp.ExecuteToDataTable(pageSql);
            object objCount = SqlDBHelp.ExcuteScalarSQL(strSqlTotalCount);
            if (objCount != null)
            {
                int.TryParse(objCount.ToString(), out count);
            }
            return dt;
        }
    }
}
