/*
 * Wraps PROC_IMPORTBASE_DEPARTMENT on ImPortProcedureBase. It sends a user number and receives a
 * message of up to 50 characters plus success and failure counts.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_ImportBase_Department : ImPortProcedureBase
    {
        /// <summary>
        /// Only the name is set, so SucCount and NGCount start at 0 and INFOTEXT starts as null.
        /// </summary>
        public Proc_ImportBase_Department()
        {
            ProcedureName = "PROC_IMPORTBASE_DEPARTMENT";    
        }
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string INFOTEXT { get; set; }


        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "SucCount", ParamDirection = ParameterDirection.Output)]
        public decimal SucCount { get; set; }


        /// <summary>
        /// NGCount is declared as Float while SucCount is declared as Int, and both are held as
        /// decimals.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Float, ParamName = "NGCount", ParamDirection = ParameterDirection.Output)]
        public decimal NGCount { get; set; }
    }
}
