/*
 * Parameter model for PROC_ASRS_InBill_All. It has the same layout as the other PROC_ASRS status
 * models: Ids, Space, Lineid and UserNo go in as NVarChar(50), and an errText of up to 500
 * characters plus an Int returnValue come back. The constructor sets errText to empty and
 * returnValue to 1.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_InBill_All : ProcedureBase
    {

        public PROC_ASRS_InBill_All()
        {
            this.ProcedureName = "PROC_ASRS_InBill_All";
            this.errText = string.Empty;
            // The preset 1 is what a reader sees if the procedure leaves returnValue unset.
            this.returnValue = 1;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "Ids", ParamDirection = ParameterDirection.Input)]
        public string Ids
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "Space", ParamDirection = ParameterDirection.Input)]
        public string Space
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "Lineid", ParamDirection = ParameterDirection.Input)]
        public string Lineid
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "UserNo", ParamDirection = ParameterDirection.Input)]
        public string UserNo
        {
            get;
            set;
        }

        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
        public string errText
        {
            get;
            set;
        }

        /// <summary>
        /// Held as a decimal although declared Int, matching the other PROC_ASRS models.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
