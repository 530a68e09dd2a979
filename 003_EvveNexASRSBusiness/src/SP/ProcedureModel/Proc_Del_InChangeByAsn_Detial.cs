/*
 * Wraps Proc_Del_InChangeByAsn_Detial, with the same summary and parameter shape as
 * Proc_Del_InChangeByAsn. It sends an id, a user and two reserve fields, each NVarChar(50), and
 * receives a return code and a message of up to 1500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 删除入库单详细信息
    /// </summary>
    public class Proc_Del_InChangeByAsn_Detial : ProcedureBase
    {
        /// <summary>
        /// Only the procedure name is set, so both outputs start as null.
        /// </summary>
        public Proc_Del_InChangeByAsn_Detial()
		{
			// The name string keeps the spelling Detial, matching the class name.
			ProcedureName = "Proc_Del_InChangeByAsn_Detial";
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pID", ParamDirection = ParameterDirection.Input)]
		public string pID { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pUserNo", ParamDirection = ParameterDirection.Input)]
		public string pUserNo { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pReserveField1", ParamDirection = ParameterDirection.Input)]
		public string pReserveField1 { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "pReserveField2", ParamDirection = ParameterDirection.Input)]
		public string pReserveField2 { get; set; }
			

	   /// <summary>
	   /// The return code is declared as Int but held as a string.
	   /// </summary>
	   [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
		public string pRetCode { get; set; }	

			
		[SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
		public string pRetMsg { get; set; }	
				
	}
}
