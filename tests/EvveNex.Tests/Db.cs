using System;
using System.Configuration;
using System.Data.SqlClient;

namespace EvveNex.Tests
{
    /// <summary>The tests' own SQL, values passed as parameters @p0, @p1, ...</summary>
    static class Db
    {
        static readonly string wmsConn = ConfigurationManager.ConnectionStrings["connstring"].ConnectionString;

        /// <summary>Runs SQL on the given database; the first column of the first row, or the rows affected.</summary>
        public static object Run(string connString, string sql, bool scalar, object[] values)
        {
            using (var conn = new SqlConnection(connString))
            {
                conn.Open();
                var cmd = new SqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                return scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs SQL on the WMS database.</summary>
        public static void Sql(string sql, params object[] values)
        {
            Run(wmsConn, sql, false, values);
        }

        /// <summary>The first column of the first row as text, null for no row or NULL.</summary>
        public static string Val(string sql, params object[] values)
        {
            object value = Run(wmsConn, sql, true, values);
            return value == null || value == DBNull.Value ? null : value.ToString();
        }
    }
}
