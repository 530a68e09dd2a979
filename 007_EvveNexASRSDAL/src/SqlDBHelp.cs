using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// ADO.NET helpers on the connection string named "connstring". Each call opens its own
    /// connection and closes it before returning; the SQL text is run exactly as given, and errors
    /// are passed on to the caller.
    /// </summary>
    public static class SqlDBHelp
    {
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["connstring"].ConnectionString; }
        }

        /// <summary>
        /// Runs a query and returns its first result set.
        /// </summary>
        public static DataTable ExecuteToDataTable(string sql)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, conn))
            {
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns the first column of the first row as text, or null when there is no row or the
        /// value is NULL.
        /// </summary>
        public static string ExecuteScalar(string sql)
        {
            object value = ExcuteScalarSQL(sql);
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Returns the first column of the first row as SqlCommand.ExecuteScalar gives it: null when
        /// there is no row, DBNull.Value when the value is NULL.
        /// </summary>
        public static object ExcuteScalarSQL(string sql)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs a statement whose result is not needed.
        /// </summary>
        public static void ExecuteNonQuery(string sql)
        {
            ExecuteToInt(sql);
        }

        /// <summary>
        /// Runs a statement and returns the number of rows it affected.
        /// </summary>
        public static int ExecuteToInt(string sql)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
