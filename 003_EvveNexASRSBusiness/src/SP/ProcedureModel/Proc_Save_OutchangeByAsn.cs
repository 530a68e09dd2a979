/*
 * Describes a call to the stored procedure proc_save_outchangeByAsn. The inputs are pID,
 * pOutAsnCticketCode, pUserNo, pMemo and two reserve fields, all NVarChar(50). The outputs are
 * pRetCode (Int) and pRetMsg (up to 1500 characters). Its parameter list mirrors
 * Proc_Save_InchangeByAsn, with the outbound ticket-code parameter in place of the inbound one.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Save_OutchangeByAsn : ProcedureBase
    {
        public Proc_Save_OutchangeByAsn()
        {
            // The lower-case-first spelling is the name this class carries in ProcedureName.
            this.ProcedureName = "proc_save_outchangeByAsn";
        }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pID", ParamDirection = System.Data.ParameterDirection.Input)]
        public string pID { get; set; }

        /// <summary>
        /// This is the outbound counterpart of pInAsnCticketCode, with the same size of 50.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pOutAsnCticketCode", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pOutAsnCticketCode { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pUserNo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pMemo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string pMemo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField1", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField1 { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = System.Data.ParameterDirection.Input)]

        public string pReserveField2 { get; set; }

        /// <summary>
        /// The return code and the message start as null; the constructor leaves them unset.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "pRetCode", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetCode { get; set; }

        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetMsg { get; set; }
    }
}
