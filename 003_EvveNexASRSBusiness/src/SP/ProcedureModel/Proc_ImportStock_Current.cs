/*
 * Describes a call to the stored procedure Proc_ImportStock_Current. The constructor sets its
 * name, and SqlType attributes on the properties describe four NVarChar(50) inputs and two
 * outputs. The outputs are an Int return value and a message parameter of up to 200 characters.
 */
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// This class has the same parameters as Proc_CheckImportAsnDetail, plus the message INFOTEXT.
    /// </summary>
    public class Proc_ImportStock_Current : ProcedureBase
    {
        /// <summary>
        /// Unlike the ProcedureBaseNew classes, this constructor gives no starting value to its
        /// outputs, so P_ReturnValue and INFOTEXT begin as null.
        /// </summary>
        public Proc_ImportStock_Current()
        {
            this.ProcedureName = "Proc_ImportStock_Current";
        }

        /// <summary>
        /// The four inputs have the same names, types and sizes as in Proc_CheckImportAsnDetail, so
        /// one set of values can fill either class.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_AsnId", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_AsnId { get; set; }


        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Type", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Type { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Guid", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Guid { get; set; }

        /// <summary>
        /// Return value declared SqlDbType.Int with size 10 and held in a string property.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }

        /// <summary>
        /// 导入提示语 (read back as ErrorMessage)
        /// </summary>
        [SqlType(Size = 200, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "INFOTEXT", ParamDirection = System.Data.ParameterDirection.Output)]
        public string INFOTEXT { get; set; }
    }
}
