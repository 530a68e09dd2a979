/*
 * Wraps Proc_CreateRGVCommandManually, which the summary describes as a manual outbound command.
 * It sends a line, site, type and area, each as VarChar(10), a pallet code as VarChar(50) and a
 * user as NVarChar(50). It receives a message of up to 2000 characters and an integer return
 * value.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 出库手动指令
    /// </summary>
    public class Proc_CreateRGVCommandManually : ProcedureBaseNew
    {
        /// <summary>
        /// Starts P_ReturnValue at 0 and P_INFOTEXT at an empty string, so neither output is null
        /// before the call.
        /// </summary>
        public Proc_CreateRGVCommandManually()
        {
            ProcedureName = "Proc_CreateRGVCommandManually";
            P_ReturnValue = 0;
            P_INFOTEXT = string.Empty;
		}
		          	
					
		/// <summary>
		/// The line, site, type and area inputs are each limited to 10 characters and use VarChar
		/// rather than NVarChar.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.VarChar, ParamName = "P_LineId", ParamDirection = ParameterDirection.Input)]
		public string P_LineId { get; set; }
			
					
		[SqlType(Size = 10, SqlType = SqlDbType.VarChar, ParamName = "P_SiteId", ParamDirection = ParameterDirection.Input)]
		public string P_SiteId { get; set; }
			
					
		[SqlType(Size = 10, SqlType = SqlDbType.VarChar, ParamName = "P_Type", ParamDirection = ParameterDirection.Input)]
		public string P_Type { get; set; }
			
					
		[SqlType(Size = 10, SqlType = SqlDbType.VarChar, ParamName = "P_AreaId", ParamDirection = ParameterDirection.Input)]
		public string P_AreaId { get; set; }
			
					
		/// <summary>
		/// The pallet code allows up to 50 characters, five times the width of the location inputs
		/// above it.
		/// </summary>
		[SqlType(Size = 50, SqlType = SqlDbType.VarChar, ParamName = "P_PalletCode", ParamDirection = ParameterDirection.Input)]
		public string P_PalletCode { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			
					
		[SqlType(Size = 2000, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
		public string P_INFOTEXT { get; set; }

        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
		public int P_ReturnValue { get; set; }	
    }
}
