/*
 * Parameter model for PROC_ASRS_OutCancel, which has the fewest inputs of the PROC_ASRS models:
 * only Ids is sent, with no user number. errText and an Int returnValue come back, preset to empty
 * and 1.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class PROC_ASRS_OutCancel : ProcedureBase
    {

        public PROC_ASRS_OutCancel()
        {
            this.ProcedureName = "PROC_ASRS_OutCancel";
            this.errText = string.Empty;
            this.returnValue = 1;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "Ids", ParamDirection = ParameterDirection.Input)]
        public string Ids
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
        /// Starts at 1 from the constructor; the property is a decimal over an Int parameter.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "returnValue", ParamDirection = ParameterDirection.Output)]
        public decimal returnValue
        {
            get;
            set;
        }
    }
}
