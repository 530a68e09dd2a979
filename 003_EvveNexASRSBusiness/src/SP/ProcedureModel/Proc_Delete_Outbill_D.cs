/*
 * Wraps Proc_Delete_Outbill_D. It sends an ASN code, an assist code, an id list and a user, each
 * NVarChar(200), and receives an error text and a return value as NVarChar(200) strings.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Unlike Proc_Delete_Allo_StockScan, this class derives from ProcedureBase, though its output
    /// names match it.
    /// </summary>
    public class Proc_Delete_Outbill_D : ProcedureBase
    {
        /// <summary>
        /// Starts errText and P_return_Value as empty strings so both are non-null before the call.
        /// </summary>
        public Proc_Delete_Outbill_D()
        {
            ProcedureName = "Proc_Delete_Outbill_D";
            errText = string.Empty;
            P_return_Value = string.Empty;
		}
		          	
					
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_AsnCode", ParamDirection = ParameterDirection.Input)]
		public string P_AsnCode { get; set; }
			
					
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_AssitCode", ParamDirection = ParameterDirection.Input)]
		public string P_AssitCode { get; set; }
			
					
		/// <summary>
		/// P_ids is a single string of up to 200 characters.
		/// </summary>
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_ids", ParamDirection = ParameterDirection.Input)]
		public string P_ids { get; set; }
			
					
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			

	   [SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
		public string errText { get; set; }	

			
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
		public string P_return_Value { get; set; }	
				
	}
}
