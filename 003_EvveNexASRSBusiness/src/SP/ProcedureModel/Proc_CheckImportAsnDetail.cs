/*
 * Describes a call to the stored procedure Proc_CheckImportAsnDetail. The constructor sets the
 * procedure name. Each property carries a SqlType attribute that gives its parameter name,
 * SqlDbType, size and direction. The caller fills the four inputs, and P_ReturnValue is the only
 * Output parameter.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_CheckImportAsnDetail : ProcedureBase
    {
        public Proc_CheckImportAsnDetail()
        {
            this.ProcedureName = "Proc_CheckImportAsnDetail";
        }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_AsnId", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_AsnId { get; set; }


        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Type", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Type { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Guid", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Guid { get; set; }

        /// <summary>
        /// This is the only output here and it carries no message text. Proc_ImportStock_Current
        /// declares the same parameters and adds INFOTEXT for a message.
        /// </summary>
        [SqlType(Size = 10, SqlType =  System.Data.SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }
    }
}
