using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace EvveNex.Tests
{
    /// <summary>The tests' own SQL, values passed as parameters @p0, @p1, ...</summary>
    static class Db
    {
        static readonly string wmsConn = ConfigurationManager.ConnectionStrings["connstring"].ConnectionString;

        /// <summary>Runs SQL on the given database and reads its outcome with read.</summary>
        public static T Run<T>(string connString, string sql, object[] values, Func<SqlCommand, T> read)
        {
            using (var conn = new SqlConnection(connString))
            {
                conn.Open();
                var cmd = new SqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                return read(cmd);
            }
        }

        /// <summary>Runs SQL on the WMS database.</summary>
        public static void Sql(string sql, params object[] values)
        {
            Run(wmsConn, sql, values, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>The first column of the first row as text, null for no row or NULL.</summary>
        public static string Val(string sql, params object[] values)
        {
            object value = Run(wmsConn, sql, values, cmd => cmd.ExecuteScalar());
            return value == null || value == DBNull.Value ? null : value.ToString();
        }

        /// <summary>The rows of a query on the WMS database.</summary>
        public static DataTable Rows(string sql, params object[] values)
        {
            return Run(wmsConn, sql, values, cmd =>
            {
                var dt = new DataTable();
                dt.Load(cmd.ExecuteReader());
                return dt;
            });
        }
    }
}
