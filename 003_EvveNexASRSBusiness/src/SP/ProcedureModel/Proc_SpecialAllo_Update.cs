/*
 * Describes a call to the stored procedure Proc_SpecialAllo_Update. It sends an ID value, a
 * quantity, a position and a user, and receives an Int return value and error text of up to 1500
 * characters. The constructor only sets the procedure name, so all properties start as null.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_SpecialAllo_Update : ProcedureBase
    {
        public Proc_SpecialAllo_Update()
        {
            this.ProcedureName = "Proc_SpecialAllo_Update";
        }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Allo_IDS", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Allo_IDS { get; set; }

        /// <summary>
        /// The attribute declares SqlDbType.Float, but the property is a string, so the quantity is
        /// supplied as text.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.Float, ParamName = "P_Qty", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Qty { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Position", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Position { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// Neither output is initialised, unlike the ProcedureBaseNew classes that start their
        /// outputs as empty text.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_return_Value { get; set; }

        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "errText", ParamDirection = System.Data.ParameterDirection.Output)]
        public string errText { get; set; }
    }
}
