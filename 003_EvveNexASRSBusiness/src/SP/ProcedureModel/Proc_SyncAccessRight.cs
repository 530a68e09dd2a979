/*
 * Describes a call to the stored procedure Proc_SyncAccessRight. It passes one input,
 * P_ProjectCode, of up to 100 characters, and reads one NVarChar(10) output, P_Return_Value, which
 * starts as empty text.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_SyncAccessRight : ProcedureBaseNew
    {
        public Proc_SyncAccessRight()
        {
            this.ProcedureName = "Proc_SyncAccessRight";
            P_Return_Value = string.Empty;
        }

        /// <summary>
        /// This is the only input among the Sync classes; the other three take no parameters in.
        /// </summary>
        [SqlType(Size = 100, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ProjectCode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ProjectCode { get; set; }

        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_Return_Value { get; set; }
    }
}
