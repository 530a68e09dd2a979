/*
 * Obtains a new document number for the given table name from the database scalar function
 * dbo.Fun_CreateNo, escaping the name before it is placed into the SQL.
 */
using EvveNex.ASRS.DAL;
namespace EvveNex.ASRS.Business.Base
{
   public class Fun_CreateNo
   {
       /// <summary>
       /// 获取单据编码
       /// </summary>
       /// <param name="tableName">表单名称</param>
       /// <returns></returns>
       public string CreateNo(string tableName)
       {
           string strSql = "select dbo.Fun_CreateNo('" + tableName.EscapeSql() + "')";
           return SqlDBHelp.ExecuteScalar(strSql).ToString();
       }
   }
}
