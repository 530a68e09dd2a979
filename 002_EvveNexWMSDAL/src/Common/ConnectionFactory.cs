/*
 * Builds opened database connections from the configuration connection string named connstring,
 * read once when the class is first used; callers own and must dispose each returned connection.
 */
using System.Configuration;

namespace EvveNex.WMS.DAL.Common
{
    public class ConnectionFactory
    {
        static string connString = ConfigurationManager.ConnectionStrings["connstring"].ToString();

        public static System.Data.IDbConnection CreateConnection<T>() where T : System.Data.IDbConnection, new()
        {
            System.Data.IDbConnection conn = new T();
            conn.ConnectionString = connString;
            conn.Open();
            return conn;
        }

        public static System.Data.IDbConnection CreateSqlConnection()
        {
            return CreateConnection<System.Data.SqlClient.SqlConnection>();
        }
    }
}
