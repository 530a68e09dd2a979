/*
 * Parameter model for Proc_Change_InAsn: one P_ID input and one Message output of up to 1500
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Change_InAsn : ProcedureBase
    {

        public Proc_Change_InAsn()
        {
            this.ProcedureName = "Proc_Change_InAsn";
        }
  
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ID", ParamDirection = ParameterDirection.Input)]
        public string P_ID
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor does not preset Message, so it stays null until the procedure writes it.
        /// </summary>
        [SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "Message", ParamDirection = ParameterDirection.Output)]
        public string Message
        {
            get;
            set;
        }
    }
}
