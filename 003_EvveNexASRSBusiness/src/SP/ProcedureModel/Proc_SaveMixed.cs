/*
 * Parameter object for Proc_SaveMixed. An ERP code, an order type of up to 10 characters, a
 * package number, an item code, a decimal quantity, a user number and a mixed code go in. A return
 * value and an info text of up to 500 characters come back. It shares the P_ErpCode, P_Otype and
 * P_UserNo inputs with Proc_MixedComplete.
 */
using System;
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_SaveMixed : ProcedureBase
    {

        /// <summary>
        /// The return value is held as a string, and both outputs start as empty strings so neither
        /// is null before the call.
        /// </summary>
        public Proc_SaveMixed()
        {
            this.ProcedureName = "Proc_SaveMixed";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }
       
        /// <summary>
        /// P_ErpCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ErpCode", ParamDirection = ParameterDirection.Input)]
        public string P_ErpCode { get; set; }

        /// <summary>
        /// The order type is capped at 10 characters, the same size Proc_MixedComplete declares for
        /// its P_Otype.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_Otype", ParamDirection = ParameterDirection.Input)]
        public string P_Otype { get; set; }

        /// <summary>
        /// P_PackageNo
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PackageNo", ParamDirection = ParameterDirection.Input)]
        public string P_PackageNo { get; set; }


       
        /// <summary>
        /// P_CinvCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode { get; set; }


        /// <summary>
        /// P_Qty
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.Decimal, ParamName = "P_Qty", ParamDirection = ParameterDirection.Input)]
        public decimal P_Qty { get; set; }


        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_MixedCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_MixedCode", ParamDirection = ParameterDirection.Input)]
        public string P_MixedCode { get; set; }

        /// <summary>
        /// P_ReturnValue
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }

        /// <summary>
        /// P_INFOTEXT
        /// </summary>
        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT { get; set; }

    }
}
