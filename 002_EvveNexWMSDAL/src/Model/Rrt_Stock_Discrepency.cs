namespace EvveNex.WMS.DAL.Model
{
	using System;

	/// <summary>
	/// 仓 库 信 息 表（一致性报表TABLE） 
	/// </summary>
	public class Rrt_Stock_Discrepency
	{
		   
		/// <summary>
		/// 表 I D 
		/// </summary>	
		public string id {get;set;}
		   
		/// <summary>
		/// 仓 库 I D 
		/// </summary>	
		public string warehouseid {get;set;}
		   
		/// <summary>
		/// 货 位 I D 
		/// </summary>	
		public string positionid {get;set;}
		   
		/// <summary>
		/// 货 位 名 称 
		/// </summary>	
		public string positionname {get;set;}
		   
		/// <summary>
		/// 料 号 
		/// </summary>	
		public string cpartnumber {get;set;}
		   
		/// <summary>
		/// 料 号 名 称 
		/// </summary>	
		public string cpartname {get;set;}
		   
		/// <summary>
		/// EBS总数量 
		/// </summary>	
		public decimal ebs_stock_qty {get;set;}
		   
		/// <summary>
		/// WMS总数量 
		/// </summary>	
		public decimal wms_stock_qty {get;set;}
		   
		/// <summary>
		/// 差异数量 
		/// </summary>	
		public decimal discrepency_qty {get;set;}
		   
		/// <summary>
		/// 日期 
		/// </summary>	
		public DateTime create_time {get;set;}
		   
		/// <summary>
		/// 创建人 
		/// </summary>	
		public string create_owner {get;set;}
		
		
	}
}
