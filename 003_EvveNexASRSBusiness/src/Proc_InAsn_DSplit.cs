/*
 * Describes one call to the stored procedure named in the constructor, with attributes mapping
 * each property to a SQL parameter: two VarChar inputs the caller sets and two outputs for
 * results.
 */
using System.Data;
using EvveNex.ASRS.Business.SP;

namespace EvveNex.ASRS.Business
{
    /// <summary>
    /// 入库通知单分解存储过程入口
    /// </summary>
    public class Proc_InAsn_DSplit : ProcedureBaseNew
    {
        /// <summary>
        /// Sets the procedure name and gives both output properties starting values, 0 and empty,
        /// before any call.
        /// </summary>
        public Proc_InAsn_DSplit()
            : base()
        {ProcedureName = "Proc_InAsn_DSplit"; P_Info = string.Empty; P_ReturnValue = 0;}

        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_ASN_ID", ParamDirection = ParameterDirection.Input)]
        public string P_ASN_ID { get; set; }

        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_UserNO", ParamDirection = ParameterDirection.Input)]
        public string P_UserNO { get; set; }

        [SqlType(Size = 50, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
        public int P_ReturnValue { get; set; }

        /// <summary>
        /// Output text of up to 500 characters, typed NVarChar unlike the VarChar inputs.
        /// </summary>
        [SqlType(Size = 500, SqlType = SqlDbType.NVarChar, ParamName = "P_Info", ParamDirection = ParameterDirection.Output)]
        public string P_Info { get; set; }
    }
}
