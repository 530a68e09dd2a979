/*
 * Parameter model for Proc_CheckInBillTOCURRENT. P_InBillId, P_UserNo and P_Guid go in as
 * NVarChar(50). A single P_ReturnValue comes back, and there is no text output.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_CheckInBillTOCURRENT : ProcedureBase
    {

        public Proc_CheckInBillTOCURRENT()
        {
            this.ProcedureName = "Proc_CheckInBillTOCURRENT";
            // Only the return value is preset, to an empty string.
            this.P_ReturnValue = string.Empty;
        }
  
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_InBillId", ParamDirection = ParameterDirection.Input)]
        public string P_InBillId
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
        public string P_UserNo
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Guid", ParamDirection = ParameterDirection.Input)]
        public string P_Guid
        {
            get;
            set;
        }

        /// <summary>
        /// The output is declared Float, while the property is a string, so a numeric result
        /// arrives as text.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Float, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue
        {
            get;
            set;
        }
    }
}
