/*
 * Wraps a query in SQL Server paging clauses, producing either a ROW_NUMBER window over OrderBySql
 * or an OFFSET/FETCH suffix on OriginalSql.
 */
namespace EvveNex.WMS.DAL.Common
{
    public class PageSpliter
    {
        public PageSpliter(string sql)
        {
            this.OriginalSql = sql;
        }

        public string OriginalSql { get; set; }
        /// <summary>
        /// ORDER BY ID
        /// </summary>
        public string OrderBySql { get; set; }
        /// <summary>
        /// 从1开始
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }


        public string GetPageSQL()
        {
            // OrderBySql fills the OVER clause, so it must hold a full ORDER BY; PageIndex 2 with
            // PageSize 10 keeps row numbers 11 to 20, and the result gains a PageSpliterROWNUM
            // column.
            string sql = string.Format(@"
                          SELECT *
                          FROM
                          (
                            SELECT ROW_NUMBER() OVER( {3} )AS PageSpliterROWNUM,*
                            FROM 
                            (
                               {0}
                            ) AAA
                          ) T WHERE PageSpliterROWNUM>{1} AND PageSpliterROWNUM<={2}
                          
                          ", this.OriginalSql, (this.PageIndex - 1) * this.PageSize, this.PageIndex * this.PageSize, this.OrderBySql);

            return sql;
        }

        public string GetPageSQLNew()
        {
            // Ignores OrderBySql, so OriginalSql must itself end in ORDER BY.
            string sql = string.Format(this.OriginalSql + " offset {0} ROWS  fetch next {1} rows only  ", this.PageSize * (this.PageIndex - 1), this.PageSize);
            return sql;
        }
    }
}
