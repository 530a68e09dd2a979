/*
 * Runs a SQL query against the "connstring" connection string and returns the rows as a DataTable.
 */
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Newtonsoft.Json;
namespace EvveNex.ASRS.Business.Base
{
	public class WebServiceHelper
	{
        /// <summary>
        /// Read once when the type is first used; a missing entry makes that first use throw.
        /// </summary>
        private static readonly string connStr = ConfigurationManager.ConnectionStrings["connstring"].ConnectionString;
		public static DataTable ExecuteDataTable(string strSql)
		{
			DataTable dt = new DataTable();
			  using (SqlConnection conn = new SqlConnection(connStr)) {
                  SqlDataAdapter sda = new SqlDataAdapter(strSql, conn);
				sda.Fill(dt);
				dt.Dispose();
			}
			return dt;
		}
	}
}
