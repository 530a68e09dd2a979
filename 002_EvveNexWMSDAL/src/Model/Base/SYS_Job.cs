namespace EvveNex.WMS.DAL.Model.Base
{
	using System;

	/// <summary>
	/// Scheduled job found by dllname, classname and functionname. oncedayfre holds a one-time run
	/// time as text, and splittime holds an interval. dayfretype, splittime and cstatus are ints,
	/// so an unset value reads as 0.
	/// </summary>
	public class SYS_Job
	{
		   
		/// <summary>
		/// 主键
		/// </summary>	
		public string id {get;set;}
		   
		/// <summary>
		/// 作业名
		/// </summary>	
		public string jobname {get;set;}
		   
		/// <summary>
		/// dll名
		/// </summary>	
		public string dllname {get;set;}
		   
		/// <summary>
		/// 类名
		/// </summary>	
		public string classname {get;set;}
		   
		/// <summary>
		/// 方法名
		/// </summary>	
		public string functionname {get;set;}
		   
		/// <summary>
		/// 执行类型
		/// </summary>	
		public int dayfretype {get;set;}
		   
		/// <summary>
		/// 执行时间（一次）
		/// </summary>	
		public string oncedayfre {get;set;}
		   
		/// <summary>
		/// 执行间隔时间
		/// </summary>	
		public int splittime {get;set;}
		   
		/// <summary>
		/// 描述
		/// </summary>	
		public string description {get;set;}
		   
		/// <summary>
		/// 起始执行时间
		/// </summary>	
		public DateTime? beginruntime {get;set;}
		   
		/// <summary>
		/// 上次执行完成时间
		/// </summary>	
		public DateTime? lastendtime {get;set;}
		   
		/// <summary>
		/// 状态
		/// </summary>	
		public int cstatus {get;set;}
	}
}
