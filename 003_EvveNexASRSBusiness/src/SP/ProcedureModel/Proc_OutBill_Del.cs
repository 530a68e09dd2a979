/*
 * Parameter object for Proc_OutBill_Del, which deletes an outbound task order. The order id and
 * user id go in as VarChar of up to 50 characters. An integer return value and an NVarChar message
 * of up to 4000 characters come back.
 */
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 执行出库任务出库单删除
    /// </summary>
    public class Proc_OutBill_Del : ProcedureBaseNew
    {
        /// <summary>
        /// The constructor seeds the message as empty and the return value as 0, so both outputs
        /// hold defined values before the call.
        /// </summary>
        public Proc_OutBill_Del() {
            this.ProcedureName = "Proc_OutBill_Del";
            this.P_ReturnMsg = string.Empty;
            this.P_ReturnValue = 0;
        }

        /// <summary>
        /// 出库任务单ID|Proc_OutBill_Del.P_OutBill_Id
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_OutBill_Id", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_OutBill_Id { get; set; }

        /// <summary>
        /// 用户Id|Proc_OutBill_Del.P_UserNo
        /// </summary>
        [SqlType(Size = 50, SqlType = System.Data.SqlDbType.VarChar, ParamName = "P_UserNo", ParamDirection = System.Data.ParameterDirection.Input)]
        public string P_UserNo { get; set; }

        /// <summary>
        /// 返回值|Proc_OutBill_Del.P_ReturnValue
        /// </summary>
        [SqlType(Size = 10, SqlType = System.Data.SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = System.Data.ParameterDirection.Output)]
        public int P_ReturnValue { get; set; }

        /// <summary>
        /// 异常消息|Proc_OutBill_Del.P_ReturnMsg
        /// </summary>
        [SqlType(Size = 4000, SqlType = System.Data.SqlDbType.NVarChar, ParamName = "P_ReturnMsg", ParamDirection = System.Data.ParameterDirection.Output)]
        public string P_ReturnMsg { get; set; }
    }
}
