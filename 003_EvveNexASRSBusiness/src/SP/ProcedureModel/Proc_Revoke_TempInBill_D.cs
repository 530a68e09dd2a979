/*
 * Parameter object for a stored procedure that takes a pallet code, under the parameter name
 * PalledCode as spelled, and a user number. It returns a return value and an info text of up to
 * 2000 characters, both as NVarChar strings.
 */
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Revoke_TempInBill_D : ProcedureBase
    {

        public Proc_Revoke_TempInBill_D()
        {
            // The procedure invoked is Proc_RevokeInTempBill_D, whose word order differs from the
            // class name, so trace the database side by this string and not by the class name.
            this.ProcedureName = "Proc_RevokeInTempBill_D";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }
        /// <summary>
        /// PalledCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "PalledCode", ParamDirection = ParameterDirection.Input)]
        public string PalledCode { get; set; }
        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_ReturnValue
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }


        /// <summary>
        /// P_INFOTEXT
        /// </summary>
        [SqlType(Size = 2000, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT { get; set; }

    }
}
