/*
 * Describes the Proc_ProcessSNSplit stored procedure call. A finished-goods production order id,
 * an SN of up to 200 characters, a decimal quantity, a creator and a creation time go in. An error
 * text and a return value come back, both as strings. The constructor names the procedure and
 * starts both outputs empty.
 */
using System;
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_ProcessSNSplit : ProcedureBaseNew
    {
        public Proc_ProcessSNSplit()
        {
            this.ProcedureName = "Proc_ProcessSNSplit";
            // Both outputs are strings, so starting them empty keeps any read before the call from
            // returning null.
            this.P_Return_Value = string.Empty;
            this.P_Error_Value = string.Empty;
        }

        /// <summary>
        /// 成品生产单ID
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ID", ParamDirection = ParameterDirection.Input)]
        public string P_ID { get; set; }


        /// <summary>
        /// SN
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_SN", ParamDirection = ParameterDirection.Input)]
        public string P_SN { get; set; }


        /// <summary>
        /// 数量
        /// </summary>
        [SqlType(Size = 20, SqlType = SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = ParameterDirection.Input)]
        public decimal P_Qty { get; set; }


        /// <summary>
        /// P_Createor
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Createor", ParamDirection = ParameterDirection.Input)]
        public string P_Createor { get; set; }

        /// <summary>
        /// P_Createtime
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.DateTime, ParamName = "P_Createtime", ParamDirection = ParameterDirection.Input)]
        public string P_Createtime { get; set; }


        /// <summary>
        /// P_Error_Value
        /// </summary>
        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "P_Error_Value", ParamDirection = ParameterDirection.Output)]
        public string P_Error_Value { get; set; }

        /// <summary>
        /// The return value is text of up to 10 characters, so it is compared as a string, not as a
        /// number.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = ParameterDirection.Output)]
        public string P_Return_Value { get; set; }
    }
}
