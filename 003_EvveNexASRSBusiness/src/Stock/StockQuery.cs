/*
 * Runs the stock adjustment, stock check and item stock queries. The list methods share one
 * pattern. A SELECT and a COUNT query get the same WHERE fragment built from the non-empty
 * filters, PageSpliter wraps the SELECT with an ORDER BY, page size and page index, and the total
 * comes back through the out parameter. Some filter values are put into the SQL as quoted literals
 * after SqlEscape; the existence and function checks that go through the DbContext pass them as
 * SqlParameters. The remaining methods update an adjustment's status and look up the site for a
 * cargo position.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using EvveNex.ASRS.Business.SP;
using System.Data.Entity;
using System.Linq;

namespace EvveNex.ASRS.Business.Stock
{
    public class StockQuery
    {
        /// <summary>
        /// Used only by the parameterized queries; every other method goes through SqlDBHelp.
        /// </summary>
        public DBContext context = new DBContext();

        /// <summary>
        /// Doubles each single quote, so "a'b" becomes "a''b", which T-SQL reads back as one quote
        /// inside a quoted literal. Null is returned as null, and string.Format or concatenation
        /// then inserts it as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 库存调整查询列表
        /// </summary>
        /// <param name="ctickcode"></param>
        /// <param name="cstatus"></param>
        /// <param name="dcreatetime_from"></param>
        /// <param name="dcreatetime_to"></param>
        /// <param name="index"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable GetStockAdjustQueryList(string ctickcode, string cstatus, string dcreatetime_from, string dcreatetime_to, int index, int pagesize, out int count)
        {
            // count stays 0 if the COUNT query returns null or text that does not parse as an
            // integer.
            count = 0;
            string sql = @" select v.id,v.cticketcode,v.reason,v.cstatus,dbo.Fun_GetOperatorInfo(createowner,'1') AS createowner,v.createtime,dbo.Fun_GetOperatorInfo(v.reviewuser,'1') AS                   reviewuser,v.reviewtime,v.lastupdateuser,v.lastupdatetime from STOCK_CURRENT_ADJUST v where 1=1 ";
            string sqlCount = @" select count(1) from STOCK_CURRENT_ADJUST v where 1=1";

            string wh = string.Empty;

            if (!string.IsNullOrEmpty(ctickcode))
            {
                wh += string.Format(" and v.cticketcode like '%{0}%' ", SqlEscape(ctickcode));
            }
            if (!string.IsNullOrEmpty(cstatus))
            {
                wh += string.Format(" and v.CSTATUS='{0}' ", SqlEscape(cstatus));
            }
            // Dates are compared as yyyy-mm-dd text (style 120 cut to 10 characters), so the
            // filter strings must use that format. Both bounds are inclusive by day, so equal from
            // and to values return that whole day.
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                wh += string.Format(" and CONVERT(varchar(10),v.createtime,120) >= '{0}' ", SqlEscape(dcreatetime_from));
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                wh += string.Format(" and CONVERT(varchar(10),v.createtime,120) <= '{0}' ", SqlEscape(dcreatetime_to));
            }
            // The same fragment goes to both queries, so count is the total of the unpaged result
            // rather than of the current page.
            sql += wh;
            sqlCount += wh;
            // Only the SELECT is paged; ordering newest first decides which rows fall on each
            // page.
            PageSpliter sp = new PageSpliter(sql);
            sp.OrderBySql = " order by createtime desc ";
            sp.PageSize = pagesize;
            sp.PageIndex = index;
            string sqlTemp = sp.GetPageSQL();

            DataTable dt = SqlDBHelp.ExecuteToDataTable(sqlTemp);
            object obj = SqlDBHelp.ExcuteScalarSQL(sqlCount);
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// 库存调整明细查询列表
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cinvcode"></param>
        /// <param name="index"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable GetStockAdjustDQueryList(string id, string cinvcode, int index, int pagesize, out int count)
        {
            count = 0;
            // The id filter is always applied. The LEFT JOIN to BASE_PART adds alias and
            // specification by item code and still keeps lines whose item has no part record.
            string sql = @"SELECT a.ids,a.id,a.cpositioncode,a.cpositionname,a.cinvcode,a.cinvname,a.sncode,a.oriqty,a.newqty,dbo.Fun_GetOperatorInfo(a.createowner,'1') AS createowner
                            ,a.createtime,a.lastupdateuser,a.lastupdatetime ,part.calias,part.cspecifications
                            FROM STOCK_CURRENT_ADJUST_D A
                            LEFT JOIN dbo.BASE_PART part ON a.cinvcode=part.cpartnumber   where A.id = '" + SqlEscape(id) + @"'";
            string sqlCount = @" select count(1) from STOCK_CURRENT_ADJUST_D A where A.id = '" + SqlEscape(id) + @"'";
            // The optional item code is added to both queries as a substring match, so the count
            // follows the same filter.
            if (!string.IsNullOrEmpty(cinvcode))
            {
                sql = sql + "and A.cinvcode LIKE '%" + SqlEscape(cinvcode) + "%'";
                sqlCount = sqlCount + "and A.cinvcode LIKE '%" + SqlEscape(cinvcode) + "%'";
            }

            PageSpliter sp = new PageSpliter(sql);
            sp.OrderBySql = " order by createtime desc ";
            sp.PageSize = pagesize;
            sp.PageIndex = index;
            string sqlTemp = sp.GetPageSQL();

            DataTable dt = SqlDBHelp.ExecuteToDataTable(sqlTemp);
            object obj = SqlDBHelp.ExcuteScalarSQL(sqlCount);
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// 库存调整单查询已经存在该储位品项数据
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public bool HasStockAdjust(string cinvcode, string cpositioncode, string id,string sncode)
        {
            // Looks for an existing line with the same adjustment id, serial code, position and
            // item. NOLOCK reads without waiting on locks held by other transactions.
            string sql = @"SELECT COUNT(1)
                        FROM dbo.STOCK_CURRENT_ADJUST_D d WITH(NOLOCK)
                        WHERE d.id =@id
                        AND d.sncode = @sncode
                        AND d.cpositioncode =@cpositioncode
                        AND d.cinvcode =@cinvcode";
            
            // Null arguments are sent as empty strings, so a null matches only rows whose column
            // holds an empty string. SingleOrDefault gives 0 if no row comes back.
            int count = context.Database.SqlQuery<int>(sql,
                new SqlParameter("@id", id ?? string.Empty),
                new SqlParameter("@sncode", sncode ?? string.Empty),
                new SqlParameter("@cpositioncode", cpositioncode ?? string.Empty),
                new SqlParameter("@cinvcode", cinvcode ?? string.Empty)).SingleOrDefault();

            return count > 0 ? true : false;
        }


        public string CanStockDoAction(string id, string flag)
        {
            string sql = "SELECT dbo.Fun_IsAllowAction(@id,@flag)";
            // Returns the string result of Fun_IsAllowAction for this id and flag unchanged; what
            // it means is decided by that function and the caller.
            string returnStr = context.Database.SqlQuery<string>(sql,
                new SqlParameter("@id", id ?? string.Empty),
                new SqlParameter("@flag", flag ?? string.Empty)).SingleOrDefault();
            return returnStr;
        }


        /// <summary>
        /// 修改单据状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="lastupdateuser"></param>
        /// <param name="lastupdatetime"></param>
        /// <param name="cstatus"></param>
        public void UpdateStockAdjustData(string id,string lastupdateuser,string lastupdatetime,string cstatus)
        {
            // Only the header row's status and last-update fields change. All four values,
            // including lastupdatetime, are inserted as quoted text.
            string sql = string.Format(@"UPDATE  dbo.STOCK_CURRENT_ADJUST
                                            SET     cstatus='{0}' ,lastupdateuser='{1}', lastupdatetime ='{2}'                                                
                                            WHERE   id = '{3}'", SqlEscape(cstatus), SqlEscape(lastupdateuser), SqlEscape(lastupdatetime), SqlEscape(id));
            SqlDBHelp.ExecuteNonQuery(sql);
        }


        #region 品项库存查询

        /// <summary>
        /// Passing index -1 turns paging off and returns every matching row, while count is still
        /// filled. The cwarehousecode argument is matched as a substring of cwarename.
        /// </summary>
        public DataTable GetPartListByWareHouse(string cwarehousecode, string cspec, int index, int pagesize, out int count)
        {
            count = 0;
            string sql = @" select * from dbo.V_PartList_ByWareHouse v where 1=1 ";
            string sqlCount = @" select count(1) from dbo.V_PartList_ByWareHouse v where 1=1";

            string wh = string.Empty;

            if (!string.IsNullOrEmpty(cwarehousecode))
            {
                wh += string.Format(" and v.cwarename like '%{0}%' ", SqlEscape(cwarehousecode));
            }
            if (!string.IsNullOrEmpty(cspec))
            {
                wh += string.Format(" and v.cspecifications like '%{0}%' ", SqlEscape(cspec));
            }
            sql += wh;
            sqlCount += wh;

            string sqlTemp = sql;
            if (index != -1)
            {
                PageSpliter sp = new PageSpliter(sql);
                sp.OrderBySql = " order by cwarename desc ";
                sp.PageSize = pagesize;
                sp.PageIndex = index;
                sqlTemp = sp.GetPageSQL();
            }

            DataTable dt = SqlDBHelp.ExecuteToDataTable(sqlTemp);
            object obj = SqlDBHelp.ExcuteScalarSQL(sqlCount);
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// Works like GetPartListByWareHouse over V_PartList_ByArea: area is a substring match on
        /// area_name, and paging is ordered by area_name.
        /// </summary>
        public DataTable GetPartListByArea(string area, string cspec, int index, int pagesize, out int count)
        {
            count = 0;
            string sql = @" select * from dbo.V_PartList_ByArea v where 1=1 ";
            string sqlCount = @" select count(1) from dbo.V_PartList_ByArea v where 1=1";

            string wh = string.Empty;

            if (!string.IsNullOrEmpty(area))
            {
                wh += string.Format(" and v.area_name like '%{0}%' ", SqlEscape(area));
            }
            if (!string.IsNullOrEmpty(cspec))
            {
                wh += string.Format(" and v.cspecifications like '%{0}%' ", SqlEscape(cspec));
            }
            sql += wh;
            sqlCount += wh;


            string sqlTemp = sql;
            if (index != -1)
            {
                PageSpliter sp = new PageSpliter(sql);
                sp.OrderBySql = " order by area_name desc ";
                sp.PageSize = pagesize;
                sp.PageIndex = index;
                sqlTemp = sp.GetPageSQL();
            }

            DataTable dt = SqlDBHelp.ExecuteToDataTable(sqlTemp);
            object obj = SqlDBHelp.ExcuteScalarSQL(sqlCount);
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out count);
            }
            return dt;
        }

#endregion

        /// <summary>
        /// 库存盘点-是否已经存在单号
        /// </summary>
        /// <param name="cticketcode"></param>
        /// <returns></returns>
        public bool IsExistsCheckCticketcode(string cticketcode)
        {
            // Returns true when at least one stock check bill already uses this ticket code; a
            // null scalar or unparsable value leaves it false.
            bool isSuccess = false;
            int count = 0;
            string strsql = "SELECT COUNT(1) FROM dbo.STOCK_CHECKBILL WITH(NOLOCK) WHERE cticketcode ='" + SqlEscape(cticketcode) + "'";
            object obj = SqlDBHelp.ExcuteScalarSQL(strsql);
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out count);
                if (count > 0)
                {
                    isSuccess = true;
                }
            }

            return isSuccess;
        }


        /// <summary>
        /// 库存单状态与库存是否匹配
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="Cinvcode">品号</param>
        /// <param name="CpostionCode">储位</param>
        /// <param name="PallteCode">托盘</param>
        /// <returns></returns>

        public string IsSameWithStock(string ID, string Cinvcode, string CpostionCode, string PallteCode)
        {
            string returnValue = "";
            // Sends id, item, position and pallet code to Fun_IsSameWithStock, replacing nulls
            // with empty strings, and returns its string result unchanged.
            string sql = "SELECT dbo.Fun_IsSameWithStock(@ID,@Cinvcode,@CpostionCode,@PallteCode)";

            returnValue = context.Database.SqlQuery<string>(sql,
                new SqlParameter("@ID", ID ?? string.Empty),
                new SqlParameter("@Cinvcode", Cinvcode ?? string.Empty),
                new SqlParameter("@CpostionCode", CpostionCode ?? string.Empty),
                new SqlParameter("@PallteCode", PallteCode ?? string.Empty)).SingleOrDefault();

            return returnValue;
        }

        /// <summary>
        /// 库存调整-是否已经存在单号
        /// </summary>
        /// <param name="cticketcode"></param>
        /// <returns></returns>
        public bool IsExistsAdjCticketcode(string cticketcode)
        {
            // Performs the same existence check as IsExistsCheckCticketcode, against the
            // adjustment header table.
            bool isSuccess = false;
            int count = 0;
            string strsql = "SELECT COUNT(1) FROM dbo.STOCK_CURRENT_ADJUST WITH(NOLOCK) WHERE cticketcode ='" + SqlEscape(cticketcode) + "'";
            object obj = SqlDBHelp.ExcuteScalarSQL(strsql);
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out count);
                if (count > 0)
                {
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 获取巷道信息
        /// </summary>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public DataTable GetSiteInfoByCpositionCode(string cpositioncode)
        {
            // Joins the position's lineid to crane configuration rows with that CRANEID and
            // SITETYPE '2' or '3', and keeps the row with the lowest SITEID. An unknown position
            // gives an empty table.
            string sql = string.Format(@"SELECT TOP 1 bc.lineid,s.SITEID FROM dbo.BASE_CARGOSPACE bc WITH(NOLOCK)
                            JOIN dbo.BASE_CRANECONFIG_DETIAL s WITH(NOLOCK) ON bc.lineid = s.CRANEID AND s.SITETYPE IN ('2','3')
                            WHERE cpositioncode='{0}' ORDER BY s.SITEID", SqlEscape(cpositioncode));
            DataTable dt = SqlDBHelp.ExecuteToDataTable(sql);
            return dt;
        }


    }
}
