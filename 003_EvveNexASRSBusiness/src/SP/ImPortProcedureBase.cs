/*
 * Runs the stored procedure named in ProcedureName, with its parameters built by reflection from
 * the subclass's public properties. Each string, decimal, int, double or DateTime property that
 * carries a SqlTypeAttribute becomes one SqlParameter. That parameter takes the attribute's name,
 * type, size and direction and the property's current value. A subclass sets ProcedureName and its
 * input properties, calls Execute, then reads ErrorMessage and the two counts; a failed database
 * call is logged rather than thrown.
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
    /// For import procedures. Outputs are routed by SQL type: text goes to ErrorMessage and to the
    /// model's property of the same name (INFOTEXT), Int to SuccessCnt, Float to NGCnt.
    /// </summary>
    public class ImPortProcedureBase
    {

        public string ProcedureName { get; set; }

        /// <summary>
        /// Not cleared before a call, so a reused instance keeps the text from its last run.
        /// </summary>
        public string ErrorMessage { get; set; }

        public int SuccessCnt { get; set; }

        public int NGCnt { get; set; }

        public void Execute()
        {
            Type proctype = this.GetType();
            // GetProperties returns public properties, inherited ones included; the base's own
            // properties carry no SqlTypeAttribute, so they are never sent.
            PropertyInfo[] ppinfos = proctype.GetProperties();
            object pvalue = null;
            List<SqlParameter> sqlparams = new List<SqlParameter>();
            foreach (PropertyInfo ppinfo in ppinfos)
            {
                pvalue = ppinfo.GetValue(this, null);

                // Any other property type, nullable ones included, is skipped even when it carries
                // the attribute.
                if (ppinfo.PropertyType == typeof(string) || ppinfo.PropertyType == typeof(decimal) || ppinfo.PropertyType == typeof(int) || ppinfo.PropertyType == typeof(double) || ppinfo.PropertyType == typeof(DateTime))
                {
                    SqlTypeAttribute typeAttr = (SqlTypeAttribute)Attribute.GetCustomAttribute(ppinfo, typeof(SqlTypeAttribute));
                    if (typeAttr != null)
                    {

                        SqlParameter sqlparam = new SqlParameter();
                        sqlparam.SqlDbType = typeAttr.SqlType;
                        sqlparam.ParameterName = typeAttr.ParamName;
                        // A Size of 0, the default, leaves the size to SqlParameter.
                        if (typeAttr.Size > 0)
                        {
                            sqlparam.Size = typeAttr.Size;
                        }
                        sqlparam.Direction = typeAttr.ParamDirection;
                        // The value goes as the property holds it; a null string is not turned
                        // into DBNull here.
                        sqlparam.Value = pvalue;
                        sqlparams.Add(sqlparam);

                    }
                }
            }
            // With no attributed properties, nothing runs and no result changes.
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
                        // Allows the procedure up to 1800 seconds (30 minutes), against the
                        // SqlCommand default of 30 seconds.
                        sqlcmd.CommandTimeout = 1800;
                        sqlcmd.ExecuteNonQuery();
                        conn.Close();
                        for (int i = 0; i < sqlparams.Count; i++)
                        {
                            SqlParameter sqlp = sqlparams[i];
                            // Only parameters marked Output are read back; InputOutput ones are
                            // not.
                            if (sqlp.Direction == System.Data.ParameterDirection.Output)
                            {
                                if (sqlp.SqlDbType == System.Data.SqlDbType.NVarChar || sqlp.SqlDbType == System.Data.SqlDbType.VarChar)
                                {
                                    if (sqlp.Value != null && !string.IsNullOrEmpty(sqlp.Value.ToString()))
                                    {
                                        ErrorMessage = sqlp.Value.ToString();
                                        // Each non-empty text output overwrites ErrorMessage, so
                                        // the last one wins; it is copied to a property only when
                                        // one has exactly the parameter's name.
                                        proctype.GetProperty(sqlp.ParameterName)?.SetValue(this, ErrorMessage, null);
                                    }
                                }
                                else if (sqlp.SqlDbType == System.Data.SqlDbType.Int)
                                {
                                    if (sqlp.Value != null && !string.IsNullOrEmpty(sqlp.Value.ToString()))
                                    {
                                        int _int = 1;
                                        // TryParse sets _int to 0 when parsing fails, so an
                                        // unparsable value stores 0.
                                        int.TryParse(sqlp.Value.ToString(), out _int);
                                        SuccessCnt = _int;
                                    }
                                }
                                else if (sqlp.SqlDbType == System.Data.SqlDbType.Float)
                                {
                                    if (sqlp.Value != null && !string.IsNullOrEmpty(sqlp.Value.ToString()))
                                    {
                                        int _int = 1;
                                        // A Float output such as 2.5 does not parse as int, so
                                        // NGCnt becomes 0; whole values such as 2 parse normally.
                                        int.TryParse(sqlp.Value.ToString(), out _int);
                                        NGCnt = _int;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged, and its message goes to ErrorMessage. The counts keep
                    // their earlier values.
                    ErrorMessage = ex.Message;
                    // Writes a blank separator line, then the time, the procedure name, the
                    // message and, when present, the inner message.
                    Repository.DBLog.Log("");
                    Repository.DBLog.Log("ProcedureBase执行报错时间：" + DateTime.Now.ToString());
                    Repository.DBLog.Log("ProcedureBase Name：" + ProcedureName);
                    Repository.DBLog.Log("ProcedureBase执行报错Message：" + ex.Message);
                    if (ex.InnerException != null)
                    {
                        Repository.DBLog.Log("ProcedureBase执行报错InnerException：" + ex.InnerException.Message);
                    }
                }
            }
        }
    }
}
