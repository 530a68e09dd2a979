/*
 * Wraps the procedure PROC_CreateUnionPallet, which the summary describes as merging pallets of
 * the same kind. It sends a pallet code and an original ASN id, each NVarChar(50), and receives an
 * integer return value and a message of up to 1500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 合盘（同质）
    /// </summary>
    public class PROC_CreateUnionPallet : ProcedureBaseNew
    {
        /// <summary>
        /// Only the procedure name is set here, so P_ReturnValue starts at 0 and P_INFOTEXT starts
        /// as null.
        /// </summary>
        public PROC_CreateUnionPallet()
        {
			ProcedureName = "PROC_CreateUnionPallet";
		}
		          	
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_PalletCode", ParamDirection = ParameterDirection.Input)]
		public string P_PalletCode { get; set; }
			
					
		[SqlType(Size = 50, SqlType = SqlDbType.NVarChar, ParamName = "P_Original_INAsnID", ParamDirection = ParameterDirection.Input)]
		public string P_Original_INAsnID { get; set; }
			
		
		[SqlType(Size = 10, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
		public int P_ReturnValue { get; set; }	

        [SqlType(Size = 1500, SqlType = SqlDbType.NVarChar, ParamName = "P_INFOTEXT", ParamDirection = ParameterDirection.Output)]
		public string P_INFOTEXT { get; set; }	
    }
}
