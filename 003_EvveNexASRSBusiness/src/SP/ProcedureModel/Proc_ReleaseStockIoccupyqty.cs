/*
 * Parameter object for Proc_ReleaseStockIoccupyqty. A transfer order id and a status code go in,
 * both as text. A message of up to 2000 characters and a result flag come back, also as text.
 */
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_ReleaseStockIoccupyqty : ProcedureBaseNew
    {
        public Proc_ReleaseStockIoccupyqty()
        {
            this.ProcedureName = "Proc_ReleaseStockIoccupyqty";
            this.P_ReturnMsg = string.Empty;
            // The result starts empty, which is neither "1" nor "2", so a result the procedure
            // never wrote can be told apart from either documented value.
            this.P_return_Value = string.Empty;
        }

        /// <summary>
        ///炸箱首次扫描成功：需要锁定的调拨单
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Allocate_id", ParamDirection = ParameterDirection.Input)]
        public string P_Allocate_id { get; set; }


        /// <summary>
        ///状态(1:包装扫描完成时、出库口已分配出库口且扫描成功时。2:出库口取消分配、出库二次确认时。）
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_Cstatus", ParamDirection = ParameterDirection.Input)]
        public string P_Cstatus { get; set; }


        /// <summary>
        /// 锁定结果:成功：返回空,已经被生成单据:返回报警信息,其他:程序出错
        /// </summary>
        [SqlType(Size = 2000, SqlType = SqlDbType.NVarChar, ParamName = "P_ReturnMsg", ParamDirection = ParameterDirection.Output)]
        public string P_ReturnMsg { get; set; }


        /// <summary>
        /// 成功：1 失败：2
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
        public string P_return_Value { get; set; }




    }
}
