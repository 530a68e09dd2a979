/*
 * Parameter model for Proc_CheckBillForAsrs. P_CticketCode, P_Storey and P_UserNo go in as
 * NVarChar(50). P_ReturnValue and P_INFOTEXT are output parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_CheckBillForAsrs : ProcedureBase
    {

        public Proc_CheckBillForAsrs()
        {
            // Unlike most models here, the constructor presets no output. P_INFOTEXT is null and
            // P_ReturnValue is 0 until written.
            this.ProcedureName = "Proc_CheckBillForAsrs";
        }
 
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_CticketCode", ParamDirection = ParameterDirection.Input)]
        public string P_CticketCode
        {
            get;
            set;
        }

        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Storey", ParamDirection = ParameterDirection.Input)]
        public string P_Storey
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

        /// <summary>
        /// The property is a decimal, but the attribute declares NVarChar of size 50.
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public decimal P_ReturnValue
        {
            get;
            set;
        }

        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
        public string P_INFOTEXT
        {
            get;
            set;
        }
  
    }
}
