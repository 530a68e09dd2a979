/*
 * Describes a call to the Proc_MixedComplete stored procedure. An ERP code, an order type of up to
 * 10 characters and a user number go in. A return value and an info text of up to 1500 characters
 * come out.
 */
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_MixedComplete : ProcedureBase
    {

        public Proc_MixedComplete()
        {
            this.ProcedureName = "Proc_MixedComplete";
            this.P_INFOTEXT = string.Empty;
            // Both outputs, including the return value, are held as strings and start empty rather
            // than null.
            this.P_ReturnValue = string.Empty;
        }
        /// <summary>
        /// P_ErpCode
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ErpCode", ParamDirection = ParameterDirection.Input)]
        public string P_ErpCode { get; set; }

        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_Otype", ParamDirection = ParameterDirection.Input)]
        public string P_Otype { get; set; }


        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }


        [SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT { get; set; }

    }
}
