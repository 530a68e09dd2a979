/*
 * Runs a stored procedure with parameters built from the subclass's attributed public properties,
 * in the same way as the import base. Its Output values are then read into ReturnValue or
 * ErrorMessage. A subclass fills its inputs and calls Execute, and callers judge the run by those
 * two properties, as Fun_Change_InAsn does. Errors from the database call are logged and kept in
 * ErrorMessage instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Reflection;
using System.Data;

namespace EvveNex.ASRS.Business.SP
{
    /// <summary>
    ///  存储过程基类。 执行成功。 ErrorMessage=null;  执行失败。 ErrorMessage!=null, 表失败原因
    /// </summary>
    public class ProcedureBase
    {
        public string ProcedureName { get; set; }
        /// <summary>
        /// 储存过程中须包含output字段名errmsg（错误信息）;  retcode（成功或失败信息0或一个数字）;
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Holds the last numeric output; it stays 0 by default when no output parses as a number,
        /// and it is not reset between calls.
        /// </summary>
        public int ReturnValue { get; set; }

        public void Execute()
        {
            Type proctype = this.GetType();
            PropertyInfo[] ppinfos = proctype.GetProperties();
            object pvalue = null;
            List<SqlParameter> sqlparams = new List<SqlParameter>();
            foreach (PropertyInfo ppinfo in ppinfos)
            {
                pvalue = ppinfo.GetValue(this, null);

                if (ppinfo.PropertyType == typeof(string) || ppinfo.PropertyType == typeof(decimal) || ppinfo.PropertyType == typeof(int) || ppinfo.PropertyType == typeof(double) || ppinfo.PropertyType == typeof(DateTime))
                {
                    SqlTypeAttribute typeAttr = (SqlTypeAttribute)Attribute.GetCustomAttribute(ppinfo, typeof(SqlTypeAttribute));
                    if (typeAttr != null)
                    {

                        SqlParameter sqlparam = new SqlParameter();
                        sqlparam.SqlDbType = typeAttr.SqlType;
                        sqlparam.ParameterName = typeAttr.ParamName;
                        if (typeAttr.Size > 0)
                        {
                            sqlparam.Size = typeAttr.Size;
                        }
                        sqlparam.Direction = typeAttr.ParamDirection;
                        sqlparam.Value = pvalue;
                        sqlparams.Add(sqlparam);

                    }
                }
            }
            if (sqlparams.Count > 0)
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString))
                    {
                        SqlCommand sqlcmd = new SqlCommand(ProcedureName, conn);

                        sqlcmd.CommandType = CommandType.StoredProcedure;

                        for (int i = 0; i < sqlparams.Count; i++)
                        {

                            sqlcmd.Parameters.Add(sqlparams[i]);

                        }
                        conn.Open();
                        // No CommandTimeout is set, so the SqlCommand default of 30 seconds
                        // applies.
                        sqlcmd.ExecuteNonQuery();
                        conn.Close();
                        // rv is reused for every output, and each TryParse overwrites it.
                        int rv = 0;
                        for (int i = 0; i < sqlparams.Count; i++)
                        {
                            SqlParameter sqlp = sqlparams[i];
                            if (sqlp.Direction == System.Data.ParameterDirection.Output)
                            {
                                // Each non-empty Output value is sorted by its content, not its
                                // name: text that parses as int goes to ReturnValue, and anything
                                // else goes to ErrorMessage. Example: retcode "0" with an empty
                                // errmsg sets ReturnValue 0 and leaves ErrorMessage null, which
                                // reads as success. An errmsg of "part not found" sets
                                // ErrorMessage, while a numeric text such as "12" lands in
                                // ReturnValue instead.
                                if (sqlp.Value != null && !string.IsNullOrEmpty(sqlp.Value.ToString()))
                                {
                                     
                                    if (int.TryParse(sqlp.Value.ToString(), out rv))
                                    {
                                        ReturnValue = rv;
                                    }
                                    else
                                    {
                                        ErrorMessage = sqlp.Value.ToString(); 
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // The error is logged, and its message goes to ErrorMessage, so the caller sees
                    // the call as failed.
                    ErrorMessage = ex.Message;
                    Repository.DBLog.Log("");
                    Repository.DBLog.Log("ProcedureBase执行报错时间：" + DateTime.Now.ToString());
                    Repository.DBLog.Log("ProcedureBase Name："+ProcedureName);
                    Repository.DBLog.Log("ProcedureBase执行报错Message：" + ex.Message);
                    if (ex.InnerException != null)
                    {
                        Repository.DBLog.Log("ProcedureBase执行报错InnerException："+ex.InnerException.Message);
                    }
                }
            }
        }
    }
}
