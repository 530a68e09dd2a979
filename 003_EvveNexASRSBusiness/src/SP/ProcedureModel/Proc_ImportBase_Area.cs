/*
 * Names the database procedure Proc_ImportBase_Area and declares its parameters with SqlType
 * attributes. There is one input, P_UserNo as NVarChar(50), and three outputs: INFOTEXT as
 * NVarChar(50), SucCount as Int and NGCount as Float. Both count properties are decimal whatever
 * their declared SqlDbType.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Proc_ImportBase_Area
    /// </summary>
    public class Proc_ImportBase_Area : ImPortProcedureBase
    {
        /// <summary>
        /// The name is a string literal, so renaming this class leaves the named procedure
        /// unchanged.
        /// </summary>
        public Proc_ImportBase_Area()
        {
            // ProcedureName is inherited from the base and given this subclass's own value here.
            ProcedureName = "Proc_ImportBase_Area";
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
