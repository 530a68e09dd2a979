/*
 * Static helpers that run SQL through Dapper, each call opening a fresh SQL Server connection from
 * the connstring setting and closing it before returning. Query methods rely on Dapper's default
 * buffered mode, so rows are read before the connection is disposed. QuerySpliter and GetTotal
 * together give one page of rows plus the full count.
 */
using Dapper;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;

namespace EvveNex.WMS.DAL.Common
{
    public class DapperHelper
    {
        /// <summary>
        /// Read when the type is initialized, so a missing connstring entry makes the first use of
        /// the class fail.
        /// </summary>
        static string connString = ConfigurationManager.ConnectionStrings["connstring"].ToString();

        public static int Execute(string sql)
        {
            int recordsAffected = 0;

            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(connString))
            {
                conn.Open();
                recordsAffected = conn.Execute(sql);
            }

            return recordsAffected;
        }

        public static int Execute(string sql, object whereObj)
        {
            int recordsAffected = 0;

            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(connString))
            {
                conn.Open();
                recordsAffected = conn.Execute(sql, whereObj);
            }

            return recordsAffected;
        }

        public static IEnumerable<T> Query<T>(string sql)
        {
            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(connString))
            {
                conn.Open();
                return conn.Query<T>(sql);
            }
        }

        public static IEnumerable<T> Query<T>(string sql, object whereObj) 
        {
            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(connString))
            {
                conn.Open();
                return conn.Query<T>(sql, whereObj);
            }
        }

        public static IEnumerable<T> QuerySpliter<T>(string orderBySQL, int pageSize, int pageIndex, object whereObj)
        {

            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(connString))
            {
                conn.Open();
                StringBuilder sb = new StringBuilder();
                // orderBySQL must already end in an ORDER BY, which SQL Server needs for
                // OFFSET/FETCH; pageIndex starts at 1, so pageSize 20 and pageIndex 3 skip 40 rows
                // and return the next 20.
                sb.AppendFormat(orderBySQL + " offset {0} ROWS  fetch next {1} rows only  ", pageSize * (pageIndex - 1), pageSize);
                return conn.Query<T>(sb.ToString(), whereObj);
            }
        }

        public static int GetTotal(string countSql, object whereObj)
        {
            using (System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection(connString))
            {
                conn.Open();
                // Takes the first column of the first row as text; no rows gives null, and null or
                // non-numeric text leaves total at 0.
                string result = conn.Query<string>(countSql, whereObj).FirstOrDefault();
                int total = 0;
                int.TryParse(result, out total);
                return total;
            }
        }

    }
}
