/*
 * Reports whether stock warning rows exist for today. It counts warn_temp_stock_info rows created
 * by 'WMS' whose creation date, cut to yyyy-mm-dd with style 120, equals the database server's
 * current date, and returns true when the count is above zero.
 */
using System.Linq;
using EvveNex.ASRS.DAL;

namespace EvveNex.ASRS.Business.Report
{
    public class ReportDataSource
    {
        public DBContext context = new DBContext();

        /// <summary>
        /// 当天是否已有库存预警数据
        /// </summary>
        /// <returns></returns>
        public bool StockWareCount()
        {
            bool hasData = false;
            string sql = @"SELECT count(1) from warn_temp_stock_info fo 
                           where fo.createuser='WMS' and CONVERT(VARCHAR(10),fo.createdate,120)=CONVERT(VARCHAR(10),GETDATE(),120)";
            int count = context.Database.SqlQuery<int>(sql).SingleOrDefault();
            hasData = count > 0 ? true : false;
            return hasData;
        }
    }
}
