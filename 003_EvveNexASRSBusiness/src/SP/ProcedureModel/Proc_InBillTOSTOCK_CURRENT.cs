/*
 * Wraps Proc_InBillTOSTOCK_CURRENT, which the summary describes as posting an inbound bill into
 * current stock. It sends a bill id and a user, each NVarChar(50), and receives a message of up to
 * 1500 characters and a return value.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 当前库存入账
    /// </summary>
    public class Proc_InBillTOSTOCK_CURRENT : ProcedureBase
    {
        /// <summary>
        /// Starts both outputs as empty strings, so neither is null before the call.
        /// </summary>
        public Proc_InBillTOSTOCK_CURRENT()
        {
			ProcedureName = "Proc_InBillTOSTOCK_CURRENT";
            P_ReturnValue = string.Empty;
            INFOTEXT = string.Empty;
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_InBillId", ParamDirection = ParameterDirection.Input)]
		public string P_InBillId { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			
					
		[SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "INFOTEXT", ParamDirection = ParameterDirection.Output)]
		public string INFOTEXT { get; set; }
			
					
		/// <summary>
		/// The return value is declared as Int but held as a string.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
		public string P_ReturnValue { get; set; }	
				
	}
}
