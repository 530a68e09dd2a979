/*
 * Wraps Proc_Deal_InasnChangeByAsn. It sends an id, a user and two reserve fields, each
 * NVarChar(50), and receives a return code and a message of up to 1500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// Uses the same pID, pUserNo, reserve-field and pRetCode/pRetMsg parameter shape as the other
    /// inbound-change procedures in this folder.
    /// </summary>
    public class Proc_Deal_InasnChangeByAsn : ProcedureBase
    {
        /// <summary>
        /// Only the procedure name is set, so both outputs start as null.
        /// </summary>
        public Proc_Deal_InasnChangeByAsn()
		{
			ProcedureName = "Proc_Deal_InasnChangeByAsn";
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
	   /// The return code is declared as Int but kept in a string property.
	   /// </summary>
	   [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "pRetCode", ParamDirection = ParameterDirection.Output)]
		public string pRetCode { get; set; }	

			
		[SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "pRetMsg", ParamDirection = ParameterDirection.Output)]
		public string pRetMsg { get; set; }	
				
	}
}
