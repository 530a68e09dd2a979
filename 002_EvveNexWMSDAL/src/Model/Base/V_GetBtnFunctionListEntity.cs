/*
 * Flat record of one function entry for a user, with code, name, data, type and parent id.
 */
namespace EvveNex.WMS.DAL.Model.Base
{
	public class V_GetBtnFunctionListEntity
	{
        
		public string F_Id {get;set;}
        
		public string F_Code {get;set;}
        
		public string F_Name {get;set;}
        
		public string F_Data {get;set;}
        
		public string F_Type {get;set;}
        
		/// <summary>
		/// Sort code, status and layer are nullable, so absent values stay null, not zero.
		/// </summary>
		public int? F_SortCode {get;set;}
        
		public int? F_Status {get;set;}
        
		public int? F_Layers {get;set;}
        
		public string F_ParentId {get;set;}
        
		public string F_UserId {get;set;}
	}
}
