/*
 * Names the database procedure IMPORT_SPACE_PART_AREA and declares its parameters through SqlType
 * attributes. There is one input, P_UserNo as NVarChar(50), and three outputs: INFOTEXT as
 * NVarChar(50), SucCount as Int and NGCount as Float. Both counts are held in decimal properties
 * whatever their declared SqlDbType.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// IMPORT_SPACE_PART_AREA
    /// </summary>
    public class IMPORT_SPACE_PART_AREA : ImPortProcedureBase
    {
        /// <summary>
        /// The procedure name is a string literal, so renaming this class does not change which
        /// procedure it names.
        /// </summary>
        public IMPORT_SPACE_PART_AREA()
        {
            // ProcedureName is not declared in this class; the base supplies it and each subclass
            // sets its own value.
            ProcedureName = "IMPORT_SPACE_PART_AREA";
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
