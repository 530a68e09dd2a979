/*
 * Parameter object for Proc_Save_Allo_SN_Add. A P_Guid value, an SN, a date code, an item code, a
 * position code, a to-position code, a decimal quantity, models, a user number and two reserved
 * fields go in. Every text input is NVarChar of up to 200 characters. An error text of up to 1000
 * characters and a return value of up to 200 characters come back as strings.
 */
using System;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Save_Allo_SN_Add : ProcedureBaseNew
    {

        /// <summary>
        /// The outputs use the errText and P_return_Value names also used by Proc_Lock_Stock_SN and
        /// Proc_Merge_Delivery. Their sizes match Proc_Merge_Delivery's (1000 and 200), not
        /// Proc_Lock_Stock_SN's (500 and 10), so code shared between these classes should not
        /// assume one length.
        /// </summary>
        public Proc_Save_Allo_SN_Add()
        {
            this.ProcedureName = "Proc_Save_Allo_SN_Add";
            this.errText = string.Empty;
            // The return value is text, so the caller compares it as a string. Starting it empty
            // separates an unset result from any non-empty code the procedure writes.
            this.P_return_Value = string.Empty;
        }

        /// <summary>
        /// P_Guid
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Guid", ParamDirection = ParameterDirection.Input)]
        public string P_Guid { get; set; }

        /// <summary>
        /// P_SN
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_SN", ParamDirection = ParameterDirection.Input)]
        public string P_SN { get; set; }

        /// <summary>
        /// P_DateCode
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_DateCode", ParamDirection = ParameterDirection.Input)]
        public string P_DateCode { get; set; }

        /// <summary>
        /// P_CinvCode
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode { get; set; }

        /// <summary>
        /// P_PositionCode
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_PositionCode", ParamDirection = ParameterDirection.Input)]
        public string P_PositionCode { get; set; }

        /// <summary>
        /// P_ToPositionCode
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ToPositionCode", ParamDirection = ParameterDirection.Input)]
        public string P_ToPositionCode { get; set; }

        /// <summary>
        /// P_Qty
        /// </summary>
        [SqlType(Size = 20, SqlType = SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = ParameterDirection.Input)]
        public decimal P_Qty { get; set; }

        /// <summary>
        /// P_Models
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Models", ParamDirection = ParameterDirection.Input)]
        public string P_Models { get; set; }

        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }
        /// <summary>
        /// P_ReservedFiled1
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ReservedFiled1", ParamDirection = ParameterDirection.Input)]
        public string P_ReservedFiled1 { get; set; }
        /// <summary>
        /// P_ReservedFiled2
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ReservedFiled2", ParamDirection = ParameterDirection.Input)]
        public string P_ReservedFiled2 { get; set; }
        /// <summary>
        /// P_ERRINFO
        /// </summary>
        [SqlType(Size = 1000, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
        public string errText { get; set; }

        /// <summary>
        /// P_RETURNVALUE
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
        public string P_return_Value { get; set; }


    }
}
