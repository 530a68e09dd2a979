/*
 * Describes a call to the stored procedure proc_save_inchangeByAsn. The inputs are pID,
 * pInAsnCticketCode, pUserNo, pMemo and two reserve fields, all NVarChar(50). The outputs are an
 * Int return code and a message of up to 1500 characters. It has the same shape as
 * Proc_Save_OutchangeByAsn, with the inbound ticket-code parameter in place of the outbound one.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Save_InchangeByAsn : ProcedureBase
    {
        public Proc_Save_InchangeByAsn()
        {
            // The procedure name starts lower-case and is kept apart from the class name; it is
            // the value placed in ProcedureName.
            this.ProcedureName = "proc_save_inchangeByAsn";
        }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pID", ParamDirection = System.Data.ParameterDirection.Input)]
        public string pID { get; set; }

        /// <summary>
        /// This input exists only in the save classes; the delete and deal classes take pID alone.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pInAsnCticketCode", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pInAsnCticketCode { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pUserNo { get; set; }

        /// <summary>
        /// pMemo is capped at size 50 like the other inputs.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pMemo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string pMemo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField1", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField1 { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField2 { get; set; }

        /// <summary>
        /// The outputs get no starting value, so both are null until assigned.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "pRetCode", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetCode { get; set; }

        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetMsg { get; set; }
    }
}
