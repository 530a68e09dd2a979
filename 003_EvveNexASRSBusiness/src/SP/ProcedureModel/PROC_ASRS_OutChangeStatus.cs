/*
 * Parameter model for PROC_ASRS_OutChangeStatus. Ids, Space, Lineid and UserNo go in as
 * NVarChar(50). errText and an Int returnValue come out. It has the same shape and constructor
 * presets as PROC_ASRS_InChangeStatus, so code that fills one can fill the other the same way.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_OutChangeStatus : ProcedureBase
    {

        public PROC_ASRS_OutChangeStatus()
        {
            this.ProcedureName = "PROC_ASRS_OutChangeStatus";
            this.errText = string.Empty;
            // returnValue starts at 1 and errText starts empty before the call.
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
        /// The property is a decimal while the SQL type is Int.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
