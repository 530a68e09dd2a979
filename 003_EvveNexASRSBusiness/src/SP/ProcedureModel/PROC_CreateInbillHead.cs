/*
 * Wraps the database procedure PROC_CreateInbillHead, which the summary describes as generating
 * the inbound bill for an ASN. It passes the login user, the ASN id, the id list, a ticket code
 * and an ASN line, each as NVarChar(100), and receives an integer return value and a message of up
 * to 2000 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 生成ASN单对应入库单
    /// </summary>
    public class PROC_CreateInbillHead : ProcedureBase
    {
        /// <summary>
        /// Starts the integer output at 0 and the message at an empty string, so both hold a
        /// defined value before the procedure fills them.
        /// </summary>
        public PROC_CreateInbillHead()
        {
			ProcedureName = "PROC_CreateInbillHead";
            P_INFOTEXT = string.Empty;
            P_ReturnValue = 0;
		}
		
		/// <summary>
		/// This input is declared as LoginUser, without the P_ prefix the other inputs use.
		/// </summary>
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "LoginUser", ParamDirection = ParameterDirection.Input)]
		public string LoginUser { get; set; }

		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "P_Inasn_id", ParamDirection = ParameterDirection.Input)]
		public string P_Inasn_id { get; set; }
			
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "P_Inassit_ids", ParamDirection = ParameterDirection.Input)]
		public string P_Inassit_ids { get; set; }
			
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "P_CTICKETCODE", ParamDirection = ParameterDirection.Input)]
		public string P_CTICKETCODE { get; set; }
			
		[SqlType(Size = 100, SqlType = SqlDbType.NVarChar, ParamName = "P_IAsnLine", ParamDirection = ParameterDirection.Input)]
		public string P_IAsnLine { get; set; }
			
					
        
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_return_Value", ParamDirection = ParameterDirection.Output)]
		public int P_ReturnValue { get; set; }  
			

        /// <summary>
        /// The message output is declared as errText even though the property is P_INFOTEXT.
        /// </summary>
        [SqlType(Size = 2000, SqlType = SqlDbType.NVarChar, ParamName = "errText", ParamDirection = ParameterDirection.Output)]
		public string P_INFOTEXT { get; set; }	
    }
}
