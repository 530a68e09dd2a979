/*
 * Reads and maintains stock data: current stock rows, a daily stock discrepancy report, and paged
 * lookups over storage positions, stock details and a temporary-area warning view. The discrepancy
 * methods key on today's date from the application clock. They compare it with create_time
 * converted by CONVERT style 23 (yyyy-mm-dd), so clearing, reading and inserting all target the
 * same calendar day. The paged lookups build matching page and count SQL from the non-empty
 * filters on the passed object. They then run DapperHelper.QuerySpliter and DapperHelper.GetTotal
 * with that same object as the parameters.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.Stock
{
    public class StockRepository
    {
        /// <summary>
        /// 查询所有库存列表
        /// </summary>
        /// <returns></returns>
        public List<Stock_Current> GetAllStockCurrent()
        {
            // Rows with zero or negative iqty are left out.
            string sql = string.Format(" select * from dbo.Stock_Current where iqty>0 ");
            List<Stock_Current> result = DapperHelper.Query<Stock_Current>(sql).ToList<Stock_Current>();

            return result;
        }

        /// <summary>
        /// 查询库存差异报告今日记录
        /// </summary>
        /// <returns></returns>
        public Rrt_Stock_Discrepency GetStockDiscrepencyToday(string warehouse, string cinvcode)
        {
            // Returns the first row created today for this warehouse and part, or null. 'Today' is
            // the application's date, so after midnight a row from the day before is no longer
            // found.
            string sql = string.Format(" select * from dbo.RPT_STOCK_DISCREPENCY where warehouseid = @warehouse and cpartnumber = @cinvcode and CONVERT(varchar(100), create_time, 23) = \'{0}\' ", DateTime.Now.ToString("yyyy-MM-dd"));
            Rrt_Stock_Discrepency result = DapperHelper.Query<Rrt_Stock_Discrepency>(sql, new { warehouse, cinvcode }).FirstOrDefault<Rrt_Stock_Discrepency>();

            return result;
        }

        /// <summary>
        /// 清除当日的库存差异报告记录
        /// </summary>
        /// <returns></returns>
        public void DeleteStockDiscrepencyToday()
        {
            // Removes today's rows for every warehouse and part in one statement, which lets the
            // day's report be built again from scratch.
            string sql = string.Format(" delete from dbo.RPT_STOCK_DISCREPENCY where CONVERT(varchar(100), create_time, 23) = \'" + DateTime.Now.ToString("yyyy-MM-dd") + "\' ");
            DapperHelper.Execute(sql);
        }

        /// <summary>
        /// 插入一条库存差异报告
        /// </summary>
        /// <param name="bo"></param>
        /// <returns></returns>
        public int InsertStockDiscrepency(Rrt_Stock_Discrepency bo)
        {
            // Every value comes from a parameter named after its column and bound from bo, so id
            // and create_time are whatever bo carries. This method fills nothing in itself.
            string sql = string.Format(@" insert into dbo.RPT_STOCK_DISCREPENCY (
                                                      id,
                                                      warehouseid,
                                                      positionid,
                                                      positionname,
                                                      cpartnumber,
                                                      cpartname,
                                                      ebs_stock_qty,
                                                      wms_stock_qty,
                                                      discrepency_qty,
                                                      create_time,
                                                      create_owner
                                                  ) 
                                                  values (
                                                      @id,
                                                      @warehouseid,
                                                      @positionid,
                                                      @positionname,
                                                      @cpartnumber,
                                                      @cpartname,
                                                      @ebs_stock_qty,
                                                      @wms_stock_qty,
                                                      @discrepency_qty,
                                                      @create_time,
                                                      @create_owner
                                                  )  ");

            return DapperHelper.Execute(sql, bo);
        }

        #region 库存明细
        /// <summary>
        /// 查询所有库存列表
        /// </summary>
        /// <returns></returns>
        public List<Stock_Current> GetAllStockCurrent(string cinvcode)
        {
            // Same base query as the parameterless overload. A null or empty cinvcode returns all
            // rows with positive quantity, and the bound value is simply unused when the condition
            // is not added.
            string sql = string.Format(" select * from dbo.Stock_Current where iqty>0 ");

            if (string.IsNullOrEmpty(cinvcode) == false)
            {
                sql += " and cinvcode = @cinvcode";
            }

            List<Stock_Current> result = DapperHelper.Query<Stock_Current>(sql, new { cinvcode }).ToList<Stock_Current>();

            return result;
        }

        /// <summary>
        /// 查询所有库存位置
        /// </summary>
        /// <returns></returns>
        public IEnumerable<V_STOCK_POSTITON> GetAllStockCurrentPosition(V_STOCK_POSTITON whereObject, int pageSize, int pageIndex, out int total)
        {
            string sql = string.Format(" select * from dbo.V_STOCK_POSTITON v where 1=1 ");
            string totalSql = string.Format(" select COUNT(1) from dbo.V_STOCK_POSTITON v where 1=1 ");

            if (!string.IsNullOrEmpty(whereObject.wareid))
            {
                sql += " AND v.wareid=@wareid";
                totalSql += " AND v.wareid=@wareid";
            }

            if (!string.IsNullOrEmpty(whereObject.ctype))
            {
                sql += " AND v.ctype=@ctype";
                totalSql += " AND v.ctype=@ctype";
            }

            if (!string.IsNullOrEmpty(whereObject.cpositioncode))
            {
                sql += " AND v.cpositioncode=@cpositioncode";
                totalSql += " AND v.cpositioncode=@cpositioncode";
            }

            // The filter is switched on by palletcode but binds whereObject.palletcodes. Dapper
            // expands that value into the IN list when it is a sequence.
            if (!string.IsNullOrEmpty(whereObject.palletcode))
            {
                sql += " AND v.palletcode in @palletcodes";
                totalSql += " AND v.palletcode in @palletcodes";

            }
            // Keeps positions that hold at least one STOCK_CURRENT row of the part, whatever its
            // quantity. EXISTS returns each position once, however many rows match.
            if (!string.IsNullOrEmpty(whereObject.cinvcode))
            {
                sql += " AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s WITH(NOLOCK) WHERE s.cpositioncode = v.cpositioncode AND s.cinvcode = @cinvcode)";
                totalSql += " AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s WITH(NOLOCK) WHERE s.cpositioncode = v.cpositioncode AND s.cinvcode = @cinvcode)";
            }
            if (!string.IsNullOrEmpty(whereObject.hasPallet))
            {
                sql += " AND v.hasPallet=@hasPallet";
                totalSql += " AND v.hasPallet=@hasPallet";
            }
            // The product code is reached through BASE_PART, joining stock parts on cpartnumber.
            if (!string.IsNullOrEmpty(whereObject.productcode))
            {
                sql += " AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s WITH(NOLOCK) INNER JOIN dbo.BASE_PART p WITH(NOLOCK) ON s.cinvcode = p.cpartnumber WHERE s.cpositioncode = v.cpositioncode AND                               p.productcode = @productcode)";

                totalSql += " AND EXISTS (SELECT 1 FROM dbo.STOCK_CURRENT s WITH(NOLOCK) INNER JOIN dbo.BASE_PART p WITH(NOLOCK) ON s.cinvcode = p.cpartnumber WHERE s.cpositioncode = v.cpositioncode AND                               p.productcode = @productcode)";

            }
            // usage is unqualified and resolves against V_STOCK_POSTITON, the only table of the
            // outer query.
            sql += " ORDER BY usage ASC";
            var result = DapperHelper.QuerySpliter<V_STOCK_POSTITON>(sql, pageSize, pageIndex, whereObject);
            total = DapperHelper.GetTotal(totalSql, whereObject);
            return result;
        }

        /// <summary>
        /// 查询库存明细
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Query_Stock_Current_Details> GetStockCurrentDetails(Query_Stock_Current_Details whereObject, int pageSize, int pageIndex, out int total)
        {
            // The inner JOIN drops stock rows whose cinvcode has no BASE_PART entry. Unlike
            // GetAllStockCurrent there is no iqty > 0 test, so zero-quantity rows appear.
            string sql = string.Format(@"SELECT s.id,s.cwarehousecode,s.cwarehouse,s.cinvcode,s.cinvname,s.iqty,p.calias,s.cpositioncode,s.cposition FROM dbo.STOCK_CURRENT s WITH(NOLOCK)
                                            JOIN dbo.BASE_PART p WITH(NOLOCK) ON s.cinvcode = p.cpartnumber where 1=1 ");
            string totalSql = string.Format(@"SELECT count(1) FROM dbo.STOCK_CURRENT s WITH(NOLOCK)
                                            JOIN dbo.BASE_PART p WITH(NOLOCK) ON s.cinvcode = p.cpartnumber where 1=1 ");

            if (!string.IsNullOrEmpty(whereObject.cpositioncode))
            {
                sql += " AND s.cpositioncode=@cpositioncode";
                totalSql += " AND s.cpositioncode=@cpositioncode";
            }
            sql += " ORDER BY s.cinvcode ASC";
            var result = DapperHelper.QuerySpliter<Query_Stock_Current_Details>(sql, pageSize, pageIndex, whereObject);
            total = DapperHelper.GetTotal(totalSql, whereObject);
            return result;
        }

        /// <summary>
        /// 临时库存预警报表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<V_TemporaryAreaCinv_Report> GetTempAreaStockWarningReport(V_TemporaryAreaCinv_Report whereObject, int pageSize, int pageIndex, out int total)
        {
            string sql = string.Format(@"SELECT * FROM dbo.V_TemporaryAreaCinv_Report s WITH(NOLOCK) WHERE 1=1 ");
            string totalSql = string.Format(@"SELECT count(1) FROM dbo.V_TemporaryAreaCinv_Report s WITH(NOLOCK) WHERE 1=1");

            if (!string.IsNullOrEmpty(whereObject.cinvcode))
            {
                // cinvcode and cspecifications are wrapped in % in place for contains matching,
                // and the caller's whereObject keeps the change.
                whereObject.cinvcode = "%" + whereObject.cinvcode + "%";
                sql += " AND s.cinvcode like @cinvcode";
                totalSql += " AND s.cinvcode like @cinvcode";
            }

            if (!string.IsNullOrEmpty(whereObject.cspecifications))
            {
                whereObject.cspecifications = "%" + whereObject.cspecifications + "%";
                sql += " AND s.cspecifications like @cspecifications";
                totalSql += " AND s.cspecifications like @cspecifications";
            }

            if (!string.IsNullOrEmpty(whereObject.WarningDate))
            {
                // WarningDate is matched by equality, not as a range.
                sql += " AND s.WarningDate=@WarningDate";
                totalSql += " AND s.WarningDate=@WarningDate";
            }



            sql += " ORDER BY s.cinvcode ASC";
            IEnumerable<V_TemporaryAreaCinv_Report> result;
            // pageIndex -1 returns every matching row unpaged and ignores pageSize. total is still
            // counted the same way in both branches.
            if (pageIndex == -1)
            {
                result = DapperHelper.Query<V_TemporaryAreaCinv_Report>(sql, whereObject);
            }
            else
            {
                result = DapperHelper.QuerySpliter<V_TemporaryAreaCinv_Report>(sql, pageSize, pageIndex, whereObject);
            }
            
            total = DapperHelper.GetTotal(totalSql, whereObject);
            return result;
        }
        #endregion
    }
}
