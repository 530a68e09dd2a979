/*
 * Describes a call to the stored procedure proc_deal_outasnchangeByAsn, with one SqlType attribute
 * per property. pID, pUserNo and two reserve fields are NVarChar(50) inputs. pRetCode and pRetMsg
 * are outputs. The constructor only sets ProcedureName, so every property starts as null.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Deal_OutasnChangeByAsn : ProcedureBase
    {
        public Proc_Deal_OutasnChangeByAsn()
        {
            // The name is written in its own casing, starting lower-case, and does not match the
            // class name. This string, not the class name, is what ProcedureName holds.
            this.ProcedureName = "proc_deal_outasnchangeByAsn";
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
        /// Neither output gets a starting value in the constructor, so both are null until
        /// something assigns them.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "pRetCode", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetCode { get; set; }

        /// <summary>
        /// The message output is declared 1500 wide, far wider than the 50 used for the inputs.
        /// </summary>
        [SqlType(Size = 1500, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = System.Data.ParameterDirection.Output)]
        public string pRetMsg { get; set; }
    }
}
