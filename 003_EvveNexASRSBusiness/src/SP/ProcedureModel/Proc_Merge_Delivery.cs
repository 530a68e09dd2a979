/*
 * Maps the inputs and outputs of the Proc_Merge_Delivery stored procedure. A merge id, a P_BZ
 * value, an item code, a decimal quantity and a user number go in. An error text of up to 1000
 * characters and an integer return value come back. The constructor fixes the procedure name and
 * seeds both outputs.
 */
using System;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Merge_Delivery : ProcedureBase
    {

        /// <summary>
        /// Seeding errText with an empty string and P_return_Value with 0 gives both outputs a
        /// defined value before any call, so reading them never yields null.
        /// </summary>
        public Proc_Merge_Delivery()
        {
            this.ProcedureName = "Proc_Merge_Delivery";
            this.errText = string.Empty;
            this.P_return_Value = 0;
        }


        /// <summary>
        /// P_Merge_ID
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Merge_ID", ParamDirection = ParameterDirection.Input)]
        public string P_Merge_ID { get; set; }

        /// <summary>
        /// P_BZ
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_BZ", ParamDirection = ParameterDirection.Input)]
        public string P_BZ { get; set; }
        /// <summary>
        /// P_CinvCode
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode { get; set; }

        /// <summary>
        /// P_QTY 
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.Decimal, ParamName = "P_QTY", ParamDirection = ParameterDirection.Input)]
        public decimal P_QTY { get; set; }
        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }
        /// <summary>
        /// P_ERRINFO
        /// </summary>
        [SqlType(Size = 1000, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
        public string errText { get; set; }

        /// <summary>
        /// P_RETURNVALUE
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
        public int P_return_Value { get; set; }
    }
}
