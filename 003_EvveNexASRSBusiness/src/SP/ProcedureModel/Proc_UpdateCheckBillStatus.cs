/*
 * Describes a call to the stored procedure Proc_UpdateCheckBillStatus. It sends the single input
 * P_ID and receives P_Error_Value (up to 500 characters) and P_Return_Value (up to 50). The
 * constructor sets both outputs to empty text.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_UpdateCheckBillStatus : ProcedureBaseNew
    {
        public Proc_UpdateCheckBillStatus()
        {
            this.ProcedureName = "Proc_UpdateCheckBillStatus";
            P_Return_Value = string.Empty;
            P_Error_Value = string.Empty;
        }

        /// <summary>
        /// P_ID is the only input and is NVarChar(50).
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ID", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_ID { get; set; }

        [SqlType(Size = 500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Error_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_Error_Value { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_Return_Value { get; set; }
    }
}
