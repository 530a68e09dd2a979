/*
 * Holds the parameters for the Proc_Lock_Stock_SN stored procedure. An item code, a position code,
 * a begin and end SN, lock and unlock dates, an enable value, a P_BZ value and a user number go
 * in. An error text and a return value come back, both as strings. The constructor names the
 * procedure and starts both outputs as empty strings.
 */
using System;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Lock_Stock_SN : ProcedureBaseNew
    {
        public Proc_Lock_Stock_SN()
        {
            this.ProcedureName = "Proc_Lock_Stock_SN";
            this.errText = string.Empty;
            this.P_return_Value = string.Empty;
        }

        /// <summary>
        /// P_CinvCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode { get; set; }


        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PositionCode", ParamDirection = ParameterDirection.Input)]
        public string P_PositionCode { get; set; }

        /// <summary>
        /// P_BeginSN and P_EndSN are sent as separate strings of up to 200 characters each; nothing
        /// in this class checks their order or that both are set.
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_BeginSN", ParamDirection = ParameterDirection.Input)]
        public string P_BeginSN { get; set; }

        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_EndSN", ParamDirection = ParameterDirection.Input)]
        public string P_EndSN { get; set; }

        /// <summary>
        /// The lock and unlock dates are plain strings of up to 50 characters, so no date parsing
        /// or format check happens on this side; the procedure receives whatever text the caller
        /// writes.
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_LockDate", ParamDirection = ParameterDirection.Input)]
        public string P_LockDate { get; set; }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UnLockDate", ParamDirection = ParameterDirection.Input)]
        public string P_UnLockDate { get; set; }

        /// <summary>
        /// P_Enable is a C# decimal declared as SQL Decimal, so it travels as a number, not text.
        /// </summary>
        [SqlType(Size = 20, SqlType = SqlDbType.Decimal, ParamName = "P_Enable", ParamDirection = ParameterDirection.Input)]
        public decimal P_Enable { get; set; }

        [SqlType(Size = 20, SqlType = SqlDbType.Decimal, ParamName = "P_BZ", ParamDirection = ParameterDirection.Input)]
        public string P_BZ { get; set; }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
        public string errText { get; set; }

        /// <summary>
        /// The return value is text of up to 10 characters, so callers compare it as a string
        /// rather than as an integer.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
        public string P_return_Value { get; set; }

    }
}
