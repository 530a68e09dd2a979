/*
 * Wraps Proc_Delete_Allo_StockScan. It sends a scan id and a user, each NVarChar(200), and
 * receives an error text and a return value, both as NVarChar(200) strings.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// It derives from ProcedureBaseNew and, like the other delete wrappers, returns its result as
    /// text.
    /// </summary>
    public class Proc_Delete_Allo_StockScan : ProcedureBaseNew
    {
        /// <summary>
        /// Starts both outputs as empty strings rather than null.
        /// </summary>
        public Proc_Delete_Allo_StockScan()
        {
            ProcedureName = "Proc_Delete_Allo_StockScan";
            errText = string.Empty;
            P_return_Value = string.Empty;
		}
		          	
					
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_Scan_ID", ParamDirection = ParameterDirection.Input)]
		public string P_Scan_ID { get; set; }
			
					
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			

	   [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
		public string errText { get; set; }	

			
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
		public string P_return_Value { get; set; }	
				
	}
}
