/*
 * Parameter model for PROC_ASRS_AlloChangeStatus. It sends four NVarChar inputs of size 50: Ids,
 * Space, Lineid and UserNo. It receives an errText message and an Int returnValue. These parameter
 * names have no P_ prefix, unlike most procedures in this folder.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_AlloChangeStatus : ProcedureBase
    {

        public PROC_ASRS_AlloChangeStatus()
        {
            this.ProcedureName = "PROC_ASRS_AlloChangeStatus";
            this.errText = string.Empty;
            // returnValue starts at 1. If the procedure never writes the output, a reader sees 1,
            // not the decimal default 0.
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
        /// The property is a decimal while the SQL type is Int, so a whole number from the
        /// procedure arrives here as a decimal, such as 0 becoming 0m.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
