/*
 * Describes a call to the stored procedure proc_del_outchangeByAsn_detial. Its parameters match
 * Proc_Del_OutChangeByAsn: four NVarChar(50) inputs (pID, pUserNo and two reserve fields) and the
 * outputs pRetCode and pRetMsg. The constructor only names the procedure.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Del_OutChangeByAsn_Detial : ProcedureBase
    {
        public Proc_Del_OutChangeByAsn_Detial()
        {
            // The string keeps the spelling "detial" used in the class name. Changing it here
            // alone would make it name a different procedure from the one the class is called
            // after.
            this.ProcedureName = "proc_del_outchangeByAsn_detial";
        }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pID", ParamDirection = System.Data.ParameterDirection.Input)]
        public string pID { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pUserNo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField1", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField1 { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField2 { get; set; }

        /// <summary>
        /// Both outputs start as null because the constructor leaves them unset.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "pRetCode", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetCode { get; set; }

        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetMsg { get; set; }
    }
}
