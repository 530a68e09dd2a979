/*
 * Parameter model for PROC_ASRS_InCancel_All. Unlike the status-change models, it takes only Ids
 * and UserNo as inputs, with no Space or Lineid. It returns errText and an Int returnValue. The
 * constructor presets errText to empty and returnValue to 1.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_InCancel_All : ProcedureBase
    {

        public PROC_ASRS_InCancel_All()
        {
            this.ProcedureName = "PROC_ASRS_InCancel_All";
            this.errText = string.Empty;
            this.returnValue = 1;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "Ids", ParamDirection = ParameterDirection.Input)]
        public string Ids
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
        /// The decimal property starts at 1, set by the constructor, until the output is written.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
