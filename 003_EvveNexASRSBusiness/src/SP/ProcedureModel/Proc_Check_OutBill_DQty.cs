/*
 * Wraps Proc_Check_OutBill_DQty, which the summary describes as checking whether a pick list has
 * been split and picked. It sends an id, a user, a quantity and a reserve field, and receives a
 * return code and a message of up to 1500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 验证拣货单是否拆分及拣货
    /// </summary>
    public class Proc_Check_OutBill_DQty : ProcedureBase
    {
        /// <summary>
        /// Only the name is set, so pRetCode and pRetMsg start as null until they are assigned.
        /// </summary>
        public Proc_Check_OutBill_DQty()
		{
			ProcedureName = "Proc_Check_OutBill_DQty";
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pID", ParamDirection = ParameterDirection.Input)]
		public string pID { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = ParameterDirection.Input)]
		public string pUserNo { get; set; }
			
					
		/// <summary>
		/// The quantity is held as a string, while its declared SQL type is Float.
		/// </summary>
		[SqlType(Size = 50, SqlType = SqlDbType.Float, ParamName = "pQty", ParamDirection = ParameterDirection.Input)]
		public string pQty { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = ParameterDirection.Input)]
		public string pReserveField2 { get; set; }
			

	   /// <summary>
	   /// The return code is declared as Int but held in a string property.
	   /// </summary>
	   [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
		public string pRetCode { get; set; }	

			
		[SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
		public string pRetMsg { get; set; }	
				
	}
}
