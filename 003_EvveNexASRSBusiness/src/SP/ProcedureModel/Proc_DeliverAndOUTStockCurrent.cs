/*
 * Wraps Proc_DeliverAndOUTStockCurrent, which the summary describes as deducting outbound stock
 * from the current location. It sends an outbound bill id, a user and a GUID, and receives a
 * single return value with no message output.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 出库当前库位扣账
    /// </summary>
    public class Proc_DeliverAndOUTStockCurrent : ProcedureBase
    {
        /// <summary>
        /// Only P_ReturnValue is initialised, to an empty string.
        /// </summary>
        public Proc_DeliverAndOUTStockCurrent()
        {
			ProcedureName = "Proc_DeliverAndOUTStockCurrent";
            P_ReturnValue = string.Empty;
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_OutBill_Id", ParamDirection = ParameterDirection.Input)]
		public string P_OutBill_Id { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Guid", ParamDirection = ParameterDirection.Input)]
		public string P_Guid { get; set; }
			
					
		/// <summary>
		/// The return value is declared as Float but kept as a string.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.Float, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
		public string P_ReturnValue { get; set; }	
				
	}
}
