/*
 * Reads shared reference data through SqlDBHelp: parameter lists by type from sys_parameter, the
 * configured document-number length from sys_config, and new document numbers from dbo.Fun_GetNo.
 * String arguments are escaped with Comm_Function.SqlText.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using EvveNex.ASRS.Repository;
using EvveNex.ASRS.DAL;
namespace EvveNex.ASRS.Business.Others
{
    /// <summary>
    /// 公共业务方法类
    /// </summary>
    public class Comm_Sys
    {
        /// <summary>
        /// 根据参数类型获取参数集合
        /// </summary>
        /// <param name="flag_type">参数类型</param>
        /// <returns></returns>
        public static DataTable GetSysType(string flag_type)
        {
            // Returns only the flag_id and flag_name columns, one row per parameter of that type.
            string strsql = string.Format(@"select sy.flag_id,sy.flag_name from sys_parameter sy where sy.flag_type='{0}'", Comm_Function.SqlText(flag_type));
            return SqlDBHelp.ExecuteToDataTable(strsql);
        }
        /// <summary>
        /// 获取单据长度
        /// </summary>
        /// <returns>单据Length</returns>
        public static decimal GetLength()
        {
            // Fixed code '000003'. Convert.ToDecimal throws on non-numeric text or DBNull, and
            // nothing is caught.
            string strsql = string.Format("select sc.config_value from sys_config sc where sc.code='000003'");
            return Convert.ToDecimal(SqlDBHelp.ExecuteScalar(strsql));
        }
        /// <summary>
        /// 获取单据号
        /// </summary>
        /// <param name="pID">单据字母</param>
        /// <param name="pType">日-D,月-M,年-Y</param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <returns>单据Strcode</returns>
        public static string Fun_GetNo(string pID, string pType, string pReserved1, string pReserved2)
        {
            // All four arguments, the reserved ones included, are quoted and escaped. The number
            // comes back as text, and a null scalar throws on ToString.
            string sql = string.Format("select dbo.Fun_GetNo('{0}','{1}','{2}','{3}') from dual", Comm_Function.SqlText(pID), Comm_Function.SqlText(pType), Comm_Function.SqlText(pReserved1), Comm_Function.SqlText(pReserved2));
            return SqlDBHelp.ExecuteScalar(sql).ToString();
        }
    }
}
