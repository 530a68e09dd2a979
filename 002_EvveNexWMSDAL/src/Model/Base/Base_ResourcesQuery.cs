namespace EvveNex.WMS.DAL.Model.Base
{
	using System;

	/// <summary>
	/// 多 语 言 表
	/// </summary>
	public class Base_ResourcesQuery
	{
		   
		/// <summary>
		/// 主 键
		/// </summary>	
		public string ID {get;set;}
		   
		/// <summary>
		/// 代码
		/// </summary>	
		public string SourceKey {get;set;}
		   
		/// <summary>
		/// 文本
		/// </summary>	
		public string SourceValue {get;set;}
		   
		/// <summary>
		/// 语言
		/// </summary>	
		public string LanguageId {get;set;}
		   
		/// <summary>
		/// 状 态
		/// </summary>	
		public string CStatus {get;set;}
		 
		/// <summary>
		/// Display name for LanguageId. Base_Resources has no such field, so it exists only on this
		/// query type.
		/// </summary>
		public string LanguageName {get;set;}
		 
		/// <summary>
		/// Display text for CStatus, also only on this query type. CreateTime and Modifytime here
		/// are non-nullable, so an unset value is DateTime.MinValue.
		/// </summary>
		public string StatusName {get;set;}
		   
		/// <summary>
		/// 模块Id
		/// </summary>	
		public string ModuleId {get;set;}
		   
		/// <summary>
		/// 描 述
		/// </summary>	
		public string Remark {get;set;}
		   
		/// <summary>
		/// cdefined1
		/// </summary>	
		public string CDefined1 {get;set;}
		   
		/// <summary>
		/// cdefined2
		/// </summary>	
		public string CDefined2 {get;set;}
		   
		/// <summary>
		/// cdefined3
		/// </summary>	
		public string CDefined3 {get;set;}
		   
		/// <summary>
		/// cdefined4
		/// </summary>	
		public string CDefined4 {get;set;}
		   
		/// <summary>
		/// 创 建 人
		/// </summary>	
		public string CreateUser {get;set;}
		   
		/// <summary>
		/// 创 建 时 间
		/// </summary>	
		public DateTime CreateTime {get;set;}
		   
		/// <summary>
		/// 修 改 人
		/// </summary>	
		public string ModifyUser {get;set;}
		   
		/// <summary>
		/// 修 改 时 间
		/// </summary>	
		public DateTime Modifytime {get;set;}
	}
}
