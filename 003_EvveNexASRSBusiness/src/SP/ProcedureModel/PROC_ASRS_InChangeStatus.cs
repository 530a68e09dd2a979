/*
 * Parameter model for PROC_ASRS_InChangeStatus. Four NVarChar(50) inputs are sent: Ids, Space,
 * Lineid and UserNo. An errText of up to 500 characters and an Int returnValue come back. The
 * constructor presets errText to an empty string and returnValue to 1, so both outputs hold
 * defined values before the procedure runs.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_InChangeStatus : ProcedureBase
    {

        public PROC_ASRS_InChangeStatus()
        {
            this.ProcedureName = "PROC_ASRS_InChangeStatus";
            this.errText = string.Empty;
            // A preset of 1 means an unwritten output cannot be mistaken for a 0 result.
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
        /// A decimal property mapped to an Int parameter of size 10.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
