/*
 * Wraps Proc_DeleteInAssit, which deletes inbound material by id. It receives an integer result
 * and a VarChar message of up to 500 characters.
 */
using System.Data;

namespace EvveNex.ASRS.Business.SP.ProcedureModel
{
    /// <summary>
    /// 删除入库资料--返回 0 成功 ,其他值 失败
    /// </summary>
    public class Proc_DeleteInAssit : ProcedureBaseNew
    {
        /// <summary>
        /// The starting P_ReturnValue of 0 equals the success code in the summary, so this value
        /// alone does not show that a call ran.
        /// </summary>
        public Proc_DeleteInAssit()
        {
			ProcedureName = "Proc_DeleteInAssit";
			INFOTEXT = string.Empty;
			P_ReturnValue = 0;
		}
		
		[SqlType(Size = 200, SqlType = SqlDbType.VarChar, ParamName = "P_InAssit_Id", ParamDirection = ParameterDirection.Input)]
		public string P_InAssit_Id { get; set; }
		
					
		/// <summary>
		/// Size 200 is declared on an Int parameter.
		/// </summary>
		[SqlType(Size = 200, SqlType = SqlDbType.Int, ParamName = "P_ReturnValue", ParamDirection = ParameterDirection.Output)]
		public int P_ReturnValue { get; set; }
			
					
		[SqlType(Size = 500, SqlType = SqlDbType.VarChar, ParamName = "INFOTEXT", ParamDirection = ParameterDirection.Output)]
		public string INFOTEXT { get; set; }
			
			
    }
}
