/*
 * Wraps Proc_Inventory_TurnOver, which the summary describes as carrying forward balances when a
 * stock count ends. It sends a plan id, a user and two reserve fields, each NVarChar(50), and
 * receives a return code and a message of up to 1500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 盘点结束结存数据
    /// </summary>
    public class Proc_Inventory_TurnOver : ProcedureBase
    {
        /// <summary>
        /// Starts pRetCode and pRetMsg as empty strings, unlike the similar wrappers that leave
        /// them null.
        /// </summary>
        public Proc_Inventory_TurnOver()
        {
            ProcedureName = "Proc_Inventory_TurnOver";
            pRetCode = string.Empty;
            pRetMsg = string.Empty;
		}
		          	
					
		/// <summary>
		/// The first input is a plan id, pPlanId, where the sibling wrappers use pID.
		/// </summary>
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pPlanId", ParamDirection = ParameterDirection.Input)]
		public string pPlanId { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = ParameterDirection.Input)]
		public string pUserNo { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pReserveField1", ParamDirection = ParameterDirection.Input)]
		public string pReserveField1 { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = ParameterDirection.Input)]
		public string pReserveField2 { get; set; }
			

	   /// <summary>
	   /// The return code is declared as Int but held in a string.
	   /// </summary>
	   [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
		public string pRetCode { get; set; }	

			
		[SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
		public string pRetMsg { get; set; }	
				
	}
}
