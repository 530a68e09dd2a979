/*
 * Wraps Proc_CreateTicketsByPositioncode_OUT, which the summary describes as creating a transport
 * task to move goods out of a storage location. It sends a position code, a user, a line id of up
 * to 10 characters and a site id of up to 20. Both outputs, the error text and the return value,
 * come back as NVarChar.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 库位货物搬出 创建搬运任务
    /// </summary>
    public class Proc_CreateTicketsByPositioncode_OUT : ProcedureBaseNew
    {
        /// <summary>
        /// Starts both string outputs as empty strings, so a read before the call gives an empty
        /// string rather than null.
        /// </summary>
        public Proc_CreateTicketsByPositioncode_OUT()
        {
            ProcedureName = "Proc_CreateTicketsByPositioncode_OUT";
            P_Return_Value = string.Empty;
            P_ErrText = string.Empty;
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Positioncode", ParamDirection = ParameterDirection.Input)]
		public string P_Positioncode { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			
					
		[SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_LineId", ParamDirection = ParameterDirection.Input)]
		public string P_LineId { get; set; }
			
					
		[SqlType(Size = 20, SqlType = SqlDbType.NVarChar, ParamName = "P_SITEID", ParamDirection = ParameterDirection.Input)]
		public string P_SITEID { get; set; }
			

        [SqlType(Size = 2000, SqlType = SqlDbType.NVarChar, ParamName = "P_ErrText", ParamDirection = ParameterDirection.Output)]
		public string P_ErrText { get; set; }	

			
		/// <summary>
		/// The return value is declared as NVarChar(10), so it arrives as text and not as a number.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.NVarChar, ParamName = "P_Return_Value", ParamDirection = ParameterDirection.Output)]
		public string P_Return_Value { get; set; }	
    }
}
