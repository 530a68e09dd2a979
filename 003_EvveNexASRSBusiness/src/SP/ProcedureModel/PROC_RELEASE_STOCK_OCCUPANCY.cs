/*
 * Carries the parameters for the PROC_RELEASE_STOCK_OCCUPANCY stored procedure, which releases SNs
 * held by transfer or product outbound task orders. Inputs are the task order id, a decimal
 * release quantity, the SN (sent in the pStorage parameter), the item number and the operator
 * number. Outputs are a message of up to 4000 characters and an integer code. The constructor
 * names the procedure and seeds both outputs.
 */
using System;
using System.Data;
namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// PROC_RELEASE_STOCK_OCCUPANCY
    /// 释放调拨出库任务单/产品出库任务单占用的SN
    /// </summary>
    public class PROC_RELEASE_STOCK_OCCUPANCY : ProcedureBase
    {
        public PROC_RELEASE_STOCK_OCCUPANCY()
        {
            this.ProcedureName = "PROC_RELEASE_STOCK_OCCUPANCY";
            // The message starts empty rather than null, so it can be read without a null check
            // even if nothing overwrites it.
            this.pRetMsg = string.Empty;
            // The code starts at -1, which is neither documented result (1 for success, 2 for
            // failure). A code left unchanged therefore cannot be mistaken for either outcome.
            this.pRetCode = -1;
        }

        /// <summary>
        /// 出库任务单ID
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "pId", ParamDirection = ParameterDirection.Input)]
        public string pId { get; set; }

        /// <summary>
        /// 释放数量
        /// </summary>
        [SqlType(SqlType = SqlDbType.Decimal, ParamName = "pReleaseQty", ParamDirection = ParameterDirection.Input)]
        public decimal pReleaseQty { get; set; }

        /// <summary>
        /// SN
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "pStorage", ParamDirection = ParameterDirection.Input)]
        public string pStorage { get; set; }

        /// <summary>
        /// 品号
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "pItemId", ParamDirection = ParameterDirection.Input)]
        public string pItemId { get; set; }

        /// <summary>
        /// 员工编号
        /// </summary>
        [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = ParameterDirection.Input)]
        public string pUserNo { get; set; }

        /// <summary>
        /// 返回消息
        /// |f-t:PROC_RELEASE_STOCK_OCCUPANCY.pRetMsg
        /// </summary>
        [SqlType(Size = 4000, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
        public string pRetMsg { get; set; }

        /// <summary>
        /// 返回码
        /// |f-t:PROC_RELEASE_STOCK_OCCUPANCY.pRetCode
        /// 成功：1
        /// 不成功：2
        /// </summary>
        [SqlType(SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
        public int pRetCode { get; set; }
    }
}
