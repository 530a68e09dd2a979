namespace EvveNex.WMS.DAL.Model
{
	using System;

	/// <summary>
	/// 现 存 量 表（库存表）
	/// </summary>
	public class Stock_Current
	{
		   
		/// <summary>
		/// 现存量表主键
		/// </summary>	
		public string id {get;set;}
		   
		/// <summary>
		/// 状态
		/// </summary>	
		public string cstatus {get;set;}
		   
		/// <summary>
		/// 仓库
		/// </summary>	
		public string cwarehouse {get;set;}
		   
		/// <summary>
		/// 仓库号
		/// </summary>	
		public string cwarehousecode {get;set;}
		   
		/// <summary>
		/// 货位号
		/// </summary>	
		public string cpositioncode {get;set;}
		   
		/// <summary>
		/// 货位
		/// </summary>	
		public string cposition {get;set;}
		   
		/// <summary>
		/// 料号
		/// </summary>	
		public string cinvcode {get;set;}
		   
		/// <summary>
		/// 品名
		/// </summary>	
		public string cinvname {get;set;}
		 
		/// <summary>
		/// Quantity on hand for this row. Unlike idefine5 it is not nullable, so a new instance
		/// holds 0 until set; ioccupyqty records the part already in use.
		/// </summary>
		public decimal iqty {get;set;}
		   
		/// <summary>
		/// 单位
		/// </summary>	
		public string cunits {get;set;}
		   
		/// <summary>
		/// DateCode
		/// </summary>	
		public string cdatecode {get;set;}
		   
		/// <summary>
		/// 料号条码
		/// </summary>	
		public string cbarcode {get;set;}
		   
		/// <summary>
		/// 已用库存
		/// </summary>	
		public decimal ioccupyqty {get;set;}
		   
		/// <summary>
		/// 备注
		/// </summary>	
		public string cmemo {get;set;}
		   
		/// <summary>
		/// 自定义1
		/// </summary>	
		public string cdefine1 {get;set;}
		   
		/// <summary>
		/// 自定义2
		/// </summary>	
		public string cdefine2 {get;set;}
		   
		/// <summary>
		/// 自定义日期3
		/// </summary>	
		public DateTime? ddefine3 {get;set;}
		   
		/// <summary>
		/// 自定义日期4
		/// </summary>	
		public DateTime? ddefine4 {get;set;}
		   
		/// <summary>
		/// 自定义数字5
		/// </summary>	
		public decimal? idefine5 {get;set;}
		   
		/// <summary>
		/// 计划入库数量
		/// </summary>	
		public decimal iplanin {get;set;}
		 
		/// <summary>
		/// Planned outbound quantity, the counterpart of iplanin; both are non-nullable and start
		/// at 0.
		/// </summary>
		public decimal iplanout {get;set;}
		
		 
		/// <summary>
		/// Code of the pallet this stock row is recorded on.
		/// </summary>
		public string palletcode {get;set;}
		 
	}
}
