/*
 * Parameter object for the Proc_Save_CheckedBill stored procedure. A check code of up to 100
 * characters, check ids, a status, a P_BZ value, a position, an item code, a decimal quantity, a
 * memo and a user number go in. An error text of up to 200 characters and a return value of up to
 * 20 characters come back as strings.
 */
using System;
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Save_CheckedBillS : ProcedureBase
    {

        /// <summary>
        /// This constructor, like Proc_OutAsn_DSplit's, leaves errText and P_return_Value unset, so
        /// reading them before the call gives null rather than an empty string.
        /// </summary>
        public Proc_Save_CheckedBillS()
        {
            // The name sent is Proc_Save_CheckedBill, without the class name's trailing S, so look
            // up this string, not the class name, on the database side.
            this.ProcedureName = "Proc_Save_CheckedBill";
        }

        /// <summary>
        /// P_Check_Code
        /// </summary>
        [SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "P_Check_Code", ParamDirection = ParameterDirection.Input)]
        public string P_Check_Code { get; set; }


        /// <summary>
        /// P_Check_IDS
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Check_IDS", ParamDirection = ParameterDirection.Input)]
        public string P_Check_IDS { get; set; }

        /// <summary>
        /// P_Status
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Status", ParamDirection = ParameterDirection.Input)]
        public string P_Status { get; set; }

        /// <summary>
        /// P_BZ
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_BZ", ParamDirection = ParameterDirection.Input)]
        public string P_BZ { get; set; }

        /// <summary>
        /// P_Cpositon
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Cpositon", ParamDirection = ParameterDirection.Input)]
        public string P_Cpositon { get; set; }


        /// <summary>
        /// P_CinvCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode { get; set; }


        /// <summary>
        /// P_Qty
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = ParameterDirection.Input)]
        public decimal P_Qty { get; set; }

        /// <summary>
        /// P_Memo
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Memo", ParamDirection = ParameterDirection.Input)]
        public string P_Memo { get; set; }


        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }


        /// <summary>
        /// P_ERRINFO
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
        public string errText { get; set; }

        /// <summary>
        /// P_RETURNVALUE
        /// </summary>
        [SqlType(Size = 20, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
        public string P_return_Value { get; set; }

    }
}
