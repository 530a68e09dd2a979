/*
 * Parameter model for Proc_CheckPackageNo. It sends a P_ErpCode and a P_PackageNo. It receives an
 * Int P_ReturnValue and a P_INFOTEXT of up to 1500 characters, both preset to empty strings in the
 * constructor.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_CheckPackageNo:ProcedureBase
    {
        public Proc_CheckPackageNo()
        {
            this.ProcedureName = "Proc_CheckPackageNo";
            this.P_INFOTEXT = string.Empty;
            this.P_ReturnValue = string.Empty;
        }
  
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ErpCode", ParamDirection = ParameterDirection.Input)]
        public string P_ErpCode
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PackageNo", ParamDirection = ParameterDirection.Input)]
        public string P_PackageNo
        {
            get;
            set;
        }


        /// <summary>
        /// Declared Int, held as a string.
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
