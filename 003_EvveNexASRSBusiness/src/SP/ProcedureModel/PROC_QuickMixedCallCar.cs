/*
 * Describes a call to the PROC_QuickMixedCallCar stored procedure as a typed parameter object. A
 * pallet code and a user number go in, and an integer result plus an info text of up to 1500
 * characters come back. Each property's SqlType attribute declares the parameter's name, SQL type,
 * size and direction.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// PROC_QuickMixedCallCar
    /// </summary>
    public class PROC_QuickMixedCallCar : ProcedureBaseNew
    {
        /// <summary>
        /// The constructor fixes the procedure name and seeds both outputs, so the info text is an
        /// empty string rather than null before any call.
        /// </summary>
        public PROC_QuickMixedCallCar() {
            this.ProcedureName = "PROC_QuickMixedCallCar";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = 0;
        }

        /// <summary>
        /// P_PalletCode
        /// </summary>
        [SqlType(Size = 50,
            SqlType = System.Data.SqlDbType.NVarChar,
            ParamName = "P_PalletCode",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_PalletCode { get; set; }

        /// <summary>
        /// P_UserNo
        /// </summary>
        [SqlType(Size = 50,
            SqlType = System.Data.SqlDbType.NVarChar,
            ParamName = "P_UserNo",
            ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_ReturnValue
        /// </summary>
        [SqlType(Size = 10,
            SqlType = System.Data.SqlDbType.Int,
            ParamName = "P_ReturnValue",
            ParamDirection = System.Data.ParameterDirection.Output)]
        public int P_ReturnValue { get; set; }

        /// <summary>
        /// P_INFOTEXT
        /// </summary>
        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar,
            ParamName = "P_INFOTEXT",
            ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_INFOTEXT { get; set; }
    }
}
