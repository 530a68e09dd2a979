/*
 * Names the procedure Proc_ImportBaseOperatorAreaNew, derived from ProcedureBase. Its only input
 * is P_UserNo as NVarChar(50), and its only output is INFOTEXT.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Proc_ImportBaseOperatorAreaNew
    /// </summary>
    public class Proc_ImportBaseOperatorAreaNew : ProcedureBase
    {
        /// <summary>
        /// The procedure named is fixed by the literal below, not by the class name.
        /// </summary>
        public Proc_ImportBaseOperatorAreaNew()
        {
            ProcedureName = "Proc_ImportBaseOperatorAreaNew";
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
        /// INFOTEXT is declared as NVarChar of size 10, and there is no return-value or count
        /// output.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "INFOTEXT",
            ParamDirection = System.Data.ParameterDirection.Output)]
        public string INFOTEXT { get; set; }

        #endregion
    }
}
