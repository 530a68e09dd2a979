/*
 * Parameter model for Proc_CheckCinvCode. A P_CinvCode and a P_ErpCode go in. An Int P_ReturnValue
 * and a P_INFOTEXT of up to 1500 characters come out, and the constructor sets both outputs to
 * empty strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_CheckCinvCode : ProcedureBase
    {

        public Proc_CheckCinvCode()
        {
            this.ProcedureName = "Proc_CheckCinvCode";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }
 
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_CinvCode", ParamDirection = ParameterDirection.Input)]
        public string P_CinvCode
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ErpCode", ParamDirection = ParameterDirection.Input)]
        public string P_ErpCode
        {
            get;
            set;
        }


        /// <summary>
        /// An Int output mapped to a string property.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnValue
        {
            get;
            set;
        }
        [SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT
        {
            get;
            set;
        }

    }
}
