/*
 * Wraps proc_inventory_turnin, which the summary describes as posting stock-count differences into
 * stock. It sends an id, a user and two reserve fields as VarChar(50), and receives an integer
 * return code and an NVarChar message of up to 4000 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 将盘点差异数据入库
    /// </summary>
    public class proc_inventory_turnin : ProcedureBaseNew
    {
        /// <summary>
        /// Starts pRetCode at 0 and pRetMsg at an empty string before the procedure writes them.
        /// </summary>
        public proc_inventory_turnin()
        {
			ProcedureName = "proc_inventory_turnin";
            pRetMsg = string.Empty;
            pRetCode = 0;
		}
		
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pID", ParamDirection = ParameterDirection.Input)]
		public string pID { get; set; }
			
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pUserNo", ParamDirection = ParameterDirection.Input)]
		public string pUserNo { get; set; }
			
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pReserveField1", ParamDirection = ParameterDirection.Input)]
		public string pReserveField1 { get; set; }
			
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "pReserveField2", ParamDirection = ParameterDirection.Input)]
		public string pReserveField2 { get; set; }
			

	   /// <summary>
	   /// This wrapper holds pRetCode as an int, while the NVarChar siblings hold it as a string.
	   /// </summary>
	   [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
		public int pRetCode { get; set; }	

			
		[SqlType(Size = 4000, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
		public string pRetMsg { get; set; }	
				
	}
}
