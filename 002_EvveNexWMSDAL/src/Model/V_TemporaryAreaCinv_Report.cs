namespace EvveNex.WMS.DAL.Model
{
	/// <summary>
	/// 暂 存 区 品 号 报 表 
	/// </summary>
	public class V_TemporaryAreaCinv_Report
	{
		   
		/// <summary>
		/// 料号
		/// </summary>	
		public string cinvcode {get;set;}
		   
		/// <summary>
		/// 料号名
		/// </summary>	
		public string cinvname {get;set;}
		   
		/// <summary>
		/// 料号规格
		/// </summary>	
		public string cspecifications {get;set;}
		   
		/// <summary>
		/// DateCode
		/// </summary>	
		public decimal datecode {get;set;}
		   
		/// <summary>
		/// LK日
		/// </summary>	
		public string LKDate {get;set;}
		   
		/// <summary>
		/// Warning日
		/// </summary>	
		public string WarningDate {get;set;}
		   
		/// <summary>
		/// Ageing
		/// </summary>	
		public int Ageing {get;set;}
		   
		/// <summary>
		/// Cycle
		/// </summary>	
		public string Cycle {get;set;}
	}
}
