namespace EvveNex.WMS.DAL.Model.Base
{
	using System;

	/// <summary>
	/// 语言表
	/// </summary>
	public class Sys_Language
	{
		   
		/// <summary>
		/// 主键
		/// </summary>	
		public string id {get;set;}
		   
		/// <summary>
		/// 语言类型
		/// </summary>	
		public decimal lang_type {get;set;}
		   
		/// <summary>
		/// 代码
		/// </summary>	
		public string code {get;set;}
		   
		/// <summary>
		/// 文本
		/// </summary>	
		public string text {get;set;}
		   
		/// <summary>
		/// 描述
		/// </summary>	
		public string memo {get;set;}
		   
		/// <summary>
		/// 创建时间
		/// </summary>	
		public DateTime? createtime {get;set;}
		   
		/// <summary>
		/// 创建人
		/// </summary>	
		public string createowner {get;set;}
		   
		/// <summary>
		/// 修改时间
		/// </summary>	
		public DateTime? lastupdatetime {get;set;}
		   
		/// <summary>
		/// 修改人
		/// </summary>	
		public string lastupdateowner {get;set;}
	}
}
