/*
 * Static pass-throughs that hand a SQL string to SqlDBHelp unchanged, returning a DataTable, a
 * single scalar value, or an Int32 result, with no extra checks or handling.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvveNex.ASRS.DAL;
using System.Net.Mail;
namespace EvveNex.ASRS.Business
{
    public class SqlServerWebServiceHelp
    {
        public static DataTable ExecuteDataTable(string strSql)
        {

            return SqlDBHelp.ExecuteToDataTable(strSql);

        }

        public static object ExecuteScalar(string strSql)
        {
            return SqlDBHelp.ExecuteScalar(strSql);
        }

        public static Int32 ExecuteNonQuery(string strSql)
        {
            return SqlDBHelp.ExecuteToInt(strSql);

        }
    }

}
