/*
 * Names the procedure Proc_ImportBaseDate, derived from ProcedureBase, with one NVarChar(50)
 * input, P_UserNo. Its two outputs are P_ReturnValue, declared Int and held as a string, and
 * INFOTEXT.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Proc_ImportBaseDate
    /// </summary>
    public class Proc_ImportBaseDate : ProcedureBase
    {
        /// <summary>
        /// The name is a literal, so renaming the class does not change the procedure named.
        /// </summary>
        public Proc_ImportBaseDate()
        {
            ProcedureName = "Proc_ImportBaseDate";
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
        /// 1 失败 0 成功
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_ReturnValue"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ReturnValue { get; set; }

        /// <summary>
        /// INFOTEXT is declared here with size 10, unlike the size 50 used for P_UserNo.
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "INFOTEXT"
            , ParamDirection = System.Data.ParameterDirection.Output)]
        public string INFOTEXT { get; set; }
        #endregion
    }
}
