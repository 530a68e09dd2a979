/*
 * Names the procedure Proc_CheckImportBaseDate and declares two NVarChar(50) inputs, P_UserNo and
 * P_Guid. Its outputs are INFOTEXT as NVarChar(50) and P_ReturnValue, which is declared Int but
 * held in a string property. It derives from ProcedureBase, not ImPortProcedureBase, and has no
 * count outputs.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Proc_CheckImportBaseDate
    /// </summary>
    public class Proc_CheckImportBaseDate : ProcedureBase
    {
        /// <summary>
        /// The literal name, not the class name, decides which procedure is named.
        /// </summary>
        public Proc_CheckImportBaseDate()
        {
            ProcedureName = "Proc_CheckImportBaseDate";
        }
        #region 输入
        /// <summary>
        /// 用户
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo"
            , ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// Nothing in this class assigns P_Guid, so callers set it alongside P_UserNo before the
        /// call.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Guid"
            , ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Guid { get; set; }

        #endregion

        #region 输出参数

        /// <summary>
        /// 导入提示语
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "INFOTEXT", ParamDirection = System.Data.ParameterDirection.Output)]
        public string INFOTEXT { get; set; }

        /// <summary>
        /// P_ReturnValue
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_ReturnValue"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }

        #endregion
    }
}
