/*
 * Names the procedure Proc_CheckImportOperatorArea with two NVarChar(50) inputs, P_UserNo and
 * P_Guid, and a single output, P_ReturnValue. It derives from ProcedureBase and declares no
 * INFOTEXT or count outputs.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Proc_CheckImportOperatorArea
    /// </summary>
    public class Proc_CheckImportOperatorArea : ProcedureBase
    {
        /// <summary>
        /// The procedure name is a string literal independent of the class name.
        /// </summary>
        public Proc_CheckImportOperatorArea()
        {
            ProcedureName = "Proc_CheckImportOperatorArea";
        }
        #region 输入参数
        /// <summary>
        /// 用户
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo"
            , ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// P_Guid is not assigned in this class; callers supply it together with P_UserNo.
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_Guid"
            , ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_Guid { get; set; }

        #endregion

        #region 输出参数
        /// <summary>
        /// P_ReturnValue is declared Int to the database but held in a string property.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_ReturnValue"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }
        #endregion
    }
}
