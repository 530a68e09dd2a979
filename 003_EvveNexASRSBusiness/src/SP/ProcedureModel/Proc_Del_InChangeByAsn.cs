/*
 * Wraps proc_del_InChangeByAsn. Its summary reads "delete inbound bill details", the same as the
 * two neighbouring delete wrappers. It sends an id, a user and two reserve fields, and receives a
 * return code and a message.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 删除入库单详细信息
    /// </summary>
    public class Proc_Del_InChangeByAsn : ProcedureBase
    {
        /// <summary>
        /// Only the name is set, so pRetCode and pRetMsg start as null.
        /// </summary>
        public Proc_Del_InChangeByAsn()
		{
			// The procedure name string starts in lower case and differs in case from the class
			// name. This string, not the class name, names the procedure.
			ProcedureName = "proc_del_InChangeByAsn";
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
