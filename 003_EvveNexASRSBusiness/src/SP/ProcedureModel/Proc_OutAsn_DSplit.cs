/*
 * Parameter object for Proc_OutAsn_DSplit. A P_OUTASN_ID value and a user number go in. A return
 * value and an info text of up to 4000 characters come back.
 */
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_OutAsn_DSplit : ProcedureBase
    {
        /// <summary>
        /// Only the procedure name is set here, so both outputs keep the string default of null
        /// until something assigns them.
        /// </summary>
        public Proc_OutAsn_DSplit() {
            this.ProcedureName = "Proc_OutAsn_DSplit";
        }


        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_OUTASN_ID", ParamDirection = ParameterDirection.Input)]
        public string P_OUTASN_ID { get; set; }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNO", ParamDirection = ParameterDirection.Input)]
        public string P_UserNO { get; set; }

        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }

        [SqlType(Size = 4000, SqlType = SqlDbType.NVarChar, ParamName = "P_Info", ParamDirection = ParameterDirection.Output)]
        public string P_Info { get; set; }
    }
}
