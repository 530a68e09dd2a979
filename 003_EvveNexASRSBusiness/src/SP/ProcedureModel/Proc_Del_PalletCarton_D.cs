/*
 * Wraps Proc_Del_PalletCarton_D, which the summary describes as deleting pallet records of a
 * pallet-split document. It sends a GUID, an integer P_BZ and a user, and receives a return value
 * and a message of up to 1500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 删除拆盘单据 - 托盘单据
    /// </summary>
    public class Proc_Del_PalletCarton_D : ProcedureBase
    {
        /// <summary>
        /// Starts both outputs as empty strings, so they are non-null before the call.
        /// </summary>
        public Proc_Del_PalletCarton_D()
        {
			ProcedureName = "Proc_Del_PalletCarton_D";
            P_INFOTEXT = string.Empty;
            P_ReturnValue = string.Empty;
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_GUID", ParamDirection = ParameterDirection.Input)]
		public string P_GUID { get; set; }
			
					
		/// <summary>
		/// P_BZ is the only integer input, declared as Int with size 10.
		/// </summary>
		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_BZ", ParamDirection = ParameterDirection.Input)]
		public int P_BZ { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_UserNo", ParamDirection = ParameterDirection.Input)]
		public string P_UserNo { get; set; }
			
	
        /// <summary>
        /// The return value is declared as Int but held in a string property.
        /// </summary>
        [SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
		public string P_ReturnValue { get; set; }	

			
		[SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
		public string P_INFOTEXT { get; set; }	
				
	}
}
