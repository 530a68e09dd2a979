/*
 * Names the database procedure PROC_IMPORTALLBASE_CARGOSPACE and declares its parameters with
 * SqlType attributes. The single input is P_UserNo as NVarChar(50); the outputs are INFOTEXT as
 * NVarChar(50), SucCount as Int and NGCount as Float. Both count properties are decimal,
 * independent of the SqlDbType each declares.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// PROC_IMPORTALLBASE_CARGOSPACE
    /// </summary>
    public class PROC_IMPORTALLBASE_CARGOSPACE : ImPortProcedureBase
    {
        /// <summary>
        /// The string set here, not the class name, decides which procedure is named, so the two
        /// can change independently.
        /// </summary>
        public PROC_IMPORTALLBASE_CARGOSPACE()
        {
            // ProcedureName comes from the base class and receives this subclass's own value here.
            ProcedureName = "PROC_IMPORTALLBASE_CARGOSPACE";
        }

        #region 输入参数
        /// <summary>
        /// 用户
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_UserNo"
            , ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }
        #endregion

        #region 输出参数
        /// <summary>
        /// 提示语
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "INFOTEXT"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public string INFOTEXT { get; set; }

        /// <summary>
        /// 成功数量
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "SucCount"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public decimal SucCount { get; set; }

        /// <summary>
        /// 失败数
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Float, ParamName = "NGCount"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public decimal NGCount { get; set; }
        #endregion
    }
}
