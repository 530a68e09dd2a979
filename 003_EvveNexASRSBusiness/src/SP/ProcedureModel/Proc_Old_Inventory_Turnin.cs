/*
 * Parameter object for Proc_Old_Inventory_Turnin. It takes a stock-count document number, an
 * operator and two reserved fields, and it returns an integer code and a message of up to 4000
 * characters. All four inputs are VarChar rather than NVarChar, so they carry non-Unicode text.
 * The constructor names the procedure and seeds both outputs.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    public class Proc_Old_Inventory_Turnin : ProcedureBaseNew
    {
        public Proc_Old_Inventory_Turnin()
        {
            this.ProcedureName = "Proc_Old_Inventory_Turnin";
            // The message starts empty, not null.
            this.pRetMsg = string.Empty;
            this.pRetCode = 0;
        }


        /// <summary>
        /// 盘点单号
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pID", ParamDirection = ParameterDirection.Input)]
        public string pID { get; set; }


        /// <summary>
        /// 操作员
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pUserNo", ParamDirection = ParameterDirection.Input)]
        public string pUserNo { get; set; }


        /// <summary>
        /// 保留字段
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pReserveField1", ParamDirection = ParameterDirection.Input)]
        public string pReserveField1 { get; set; }

        /// <summary>
        /// 保留字段
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pReserveField2", ParamDirection = ParameterDirection.Input)]
        public string pReserveField2 { get; set; }


        /// <summary>
        /// 返回值(0：成功；<0报错)
        /// </summary>
        [SqlType(Size = 50, SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
        public int pRetCode { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        [SqlType(Size = 4000, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
        public string pRetMsg { get; set; }





    }
}
