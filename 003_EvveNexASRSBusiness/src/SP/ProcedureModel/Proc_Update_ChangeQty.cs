/*
 * Describes a call to the stored procedure Proc_Update_ChangeQty. It sends an ID value, a
 * quantity, a user and two reserve fields, and receives pRetCode (Int) and pRetMsg (up to 1500
 * characters). The constructor only sets the name, so every property starts as null.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Update_ChangeQty : ProcedureBase
    {
        public Proc_Update_ChangeQty()
        {
            this.ProcedureName = "Proc_Update_ChangeQty";
        }

        /// <summary>
        /// pIds is an NVarChar(50) input; the class applies no format to its value.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pIds", ParamDirection = System.Data.ParameterDirection.Input)]
        public string pIds { get; set; }

        /// <summary>
        /// The quantity is declared SqlDbType.Float while the property is a string, the same
        /// pairing used for P_Qty in Proc_SpecialAllo_Update.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Float, ParamName = "pQty", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pQty { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pUserNo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField1", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField1 { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField2 { get; set; }

        /// <summary>
        /// The outputs are not initialised, so a read before assignment returns null.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "pRetCode", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetCode { get; set; }

        /// <summary>
        /// The message output is 1500 wide, matching the pRetMsg of the change-by-ASN classes.
        /// </summary>
        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetMsg { get; set; }
    }
}
