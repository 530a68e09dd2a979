/*
 * Runs a stored procedure built from attributed public properties, like the other bases, and also
 * accepts float. It has no result properties of its own: each Output parameter is written back
 * into the subclass property whose name matches it. Null strings are sent as empty text. A failed
 * call is logged and then rethrown, so callers must handle the exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Reflection;
using System.Data;

namespace EvveNex.ASRS.Business.SP
{
    public class ProcedureBaseNew
    {
        public string ProcedureName { get; set; }

        public void Execute()
        {
            Type proctype = this.GetType();
            PropertyInfo[] ppinfos = proctype.GetProperties();
            object pvalue = null;
            List<SqlParameter> sqlparams = new List<SqlParameter>();
            foreach (PropertyInfo ppinfo in ppinfos)
            {
                pvalue = ppinfo.GetValue(this, null);

                // float is accepted here, in addition to the types the other bases send.
                if (ppinfo.PropertyType == typeof(string) || ppinfo.PropertyType == typeof(decimal) || ppinfo.PropertyType == typeof(int) || ppinfo.PropertyType == typeof(double) || ppinfo.PropertyType == typeof(DateTime) || ppinfo.PropertyType == typeof(float))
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

                        if (pvalue == null)
                        {
                            // A null string property is sent as an empty string rather than as no
                            // value.
                            if (ppinfo.PropertyType == typeof(string))
                            {
                                sqlparam.Value = "";
                            }
                            else if (ppinfo.PropertyType == typeof(decimal) || ppinfo.PropertyType == typeof(int) || ppinfo.PropertyType == typeof(double) || ppinfo.PropertyType == typeof(float))
                            {
                                sqlparam.Value = "-1";
                            }
                            else if (ppinfo.PropertyType == typeof(DateTime))
                            {
                                sqlparam.Value = DateTime.Now.ToString();
                            }
                        }

                        sqlparams.Add(sqlparam);

                    }
                }
            }
            // Nothing runs when no property carries the attribute.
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
                        // No CommandTimeout is set, so the 30-second default applies.
                        sqlcmd.ExecuteNonQuery();
                        conn.Close();

                        for (int i = 0; i < sqlparams.Count; i++)
                        {
                            SqlParameter sqlp = sqlparams[i];
                            if (sqlp.Direction == System.Data.ParameterDirection.Output)
                            {
                                // The value goes to the property whose Name equals the attribute's
                                // ParamName exactly, case included. ParamName "RetMsg" matches a
                                // RetMsg property, while "@RetMsg" would not, and an unmatched
                                // output is dropped.
                                foreach (PropertyInfo ppinfo in ppinfos)
                                {
                                    if (sqlp.ParameterName.Equals(ppinfo.Name))
                                    {
                                        // A NULL output sets the property to null (0 for a
                                        // number), and a value of another type is converted to the
                                        // property's type.
                                        object value = sqlp.Value == DBNull.Value ? null : sqlp.Value;
                                        // Example: an Int output of 5 for a decimal property fails
                                        // the type check and becomes 5m through ChangeType; a
                                        // string property given that output gets "5".
                                        ppinfo.SetValue(this, value == null || ppinfo.PropertyType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ppinfo.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                                    }
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Logged in the same layout as ProcedureBase, under the ProcedureBaseNew
                    // label.
                    Repository.DBLog.Log("");
                    Repository.DBLog.Log("ProcedureBaseNew执行报错时间：" + DateTime.Now.ToString());
                    Repository.DBLog.Log("ProcedureBaseNew Name：" + ProcedureName);
                    Repository.DBLog.Log("ProcedureBaseNew执行报错Message：" + ex.Message);
                    if (ex.InnerException != null)
                    {
                        Repository.DBLog.Log("ProcedureBaseNew执行报错InnerException：" + ex.InnerException.Message);
                    }
                    // The outputs have no error field, so the failure goes on to the caller.
                    throw;
                }
            }
        }
    }
}
