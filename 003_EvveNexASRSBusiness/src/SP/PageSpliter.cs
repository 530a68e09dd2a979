/*
 * Wraps any query so that SQL Server returns one numbered page of its rows.
 */
namespace EvveNex.ASRS.Business.SP
{
    public class PageSpliter
    {


        public string OriginalSql { get; set; }

        public PageSpliter(string sql)
        {
            this.OriginalSql = sql;
        }

        public string OrderBySql { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public string GetPageSQL()
        {
            // OrderBySql must be a full "order by ..." clause, as it sits inside OVER(). Page N of
            // size S keeps rows numbered above (N-1)*S up to N*S, so index 3 and size 20 give rows
            // 41 to 60. The index starts at 1, and each row gains a PageSpliterROWNUM column.
            string resultSql = string.Format(@"
                          SELECT *
                          FROM
                          (
                            SELECT ROW_NUMBER() OVER( {3} )AS PageSpliterROWNUM,*
                            FROM 
                            (
                               {0}
                            ) AAA
                          ) T WHERE PageSpliterROWNUM>{1} AND PageSpliterROWNUM<={2}
                          
                          ", OriginalSql, (PageIndex - 1) * PageSize, PageIndex * PageSize, OrderBySql);
            return resultSql;

        }
    }
}
