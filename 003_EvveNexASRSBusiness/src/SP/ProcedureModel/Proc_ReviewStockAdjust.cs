/*
 * Parameter object for Proc_ReviewStockAdjust. An id and a user number go in, each NVarChar of up
 * to 50 characters. An error text of up to 500 characters and a return value of up to 50
 * characters come back as strings.
 */
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_ReviewStockAdjust : ProcedureBaseNew
    {
        /// <summary>
        /// The constructor fixes the procedure name and seeds both string outputs with empty
        /// strings instead of null.
        /// </summary>
        public Proc_ReviewStockAdjust()
        {
            this.ProcedureName = "Proc_ReviewStockAdjust";
            this.P_Return_Value = string.Empty;
            this.P_Error_Value = string.Empty;
        }

        /// <summary>
        /// P_ID
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ID", ParamDirection = ParameterDirection.Input)]
        public string P_ID { get; set; }

        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_Error_Value
        /// </summary>
        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "P_Error_Value", ParamDirection = ParameterDirection.Output)]
        public string P_Error_Value { get; set; }


        /// <summary>
        /// P_Return_Value
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = ParameterDirection.Output)]
        public string P_Return_Value { get; set; }


    }
}
