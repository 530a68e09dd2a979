/*
 * Wraps Proc_DelInBill_D, which the summary describes as deleting inbound bill details. It sends
 * an inbound bill id, an ASN id and a user, each VarChar(50), and receives an integer return value
 * and a message of up to 200 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 删除入库单详细信息
    /// </summary>
    public class Proc_DelInBill_D : ProcedureBaseNew
    {
        /// <summary>
        /// Starts P_INFO at an empty string and P_Return_value at 0 before the procedure sets them.
        /// </summary>
        public Proc_DelInBill_D()
        {
			ProcedureName = "Proc_DelInBill_D";
			P_INFO = string.Empty;
            P_Return_value = 0;
		}
		
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_InBillID", ParamDirection = ParameterDirection.Input)]
		public string P_InBillID { get; set; }
			
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_ASN_ID", ParamDirection = ParameterDirection.Input)]
		public string P_ASN_ID { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_UserNO", ParamDirection = ParameterDirection.Input)]
		public string P_UserNO { get; set; }
			
					
		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_Return_value", ParamDirection = ParameterDirection.Output)]
		public int P_Return_value { get; set; }
			
					
		/// <summary>
		/// The message output allows only 200 characters.
		/// </summary>
		[SqlType(Size = 200, SqlType = SqlDbType.NVarChar, ParamName = "P_INFO", ParamDirection = ParameterDirection.Output)]
		public string P_INFO { get; set; }
			
	}
}
