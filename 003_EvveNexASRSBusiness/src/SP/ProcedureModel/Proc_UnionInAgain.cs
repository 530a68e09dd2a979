/*
 * Describes a call to the stored procedure Proc_UnionInAgain. It sends a position code and a user
 * number, and receives error text of up to 2000 characters and an NVarChar(10) return value. The
 * constructor starts both outputs as empty text.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_UnionInAgain : ProcedureBaseNew
    {
        public Proc_UnionInAgain()
        {
            this.ProcedureName = "Proc_UnionInAgain";
            P_Return_Value = string.Empty;
            P_ErrText = string.Empty;
        }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Positioncode", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Positioncode { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// At 2000 characters, this error field is wider than the 1500 or 200 used in most of the
        /// other classes here.
        /// </summary>
        [SqlType(Size = 2000, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ErrText", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ErrText { get; set; }

        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_Return_Value { get; set; }
    }
}
