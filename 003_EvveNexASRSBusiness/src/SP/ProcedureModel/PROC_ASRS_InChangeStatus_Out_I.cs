/*
 * Parameter model for PROC_ASRS_InChangeStatus_Out_I. It matches PROC_ASRS_InChangeStatus except
 * that it has no Space input: only Ids, Lineid and UserNo are sent. errText and an Int returnValue
 * come back, preset by the constructor to empty and 1.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_InChangeStatus_Out_I : ProcedureBase
    {

        public PROC_ASRS_InChangeStatus_Out_I()
        {
            this.ProcedureName = "PROC_ASRS_InChangeStatus_Out_I";
            this.errText = string.Empty;
            this.returnValue = 1;
        }
  
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "Ids", ParamDirection = ParameterDirection.Input)]
        public string Ids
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
        /// As in the sibling models, the decimal property mirrors an Int output and starts at 1.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
