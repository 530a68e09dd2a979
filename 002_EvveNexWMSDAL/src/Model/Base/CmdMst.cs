namespace EvveNex.WMS.DAL.Model.Base
{
	/// <summary>
	/// Crane command row. WmsTskId is the only numeric field; TrnDate, ActTime and EndTime are
	/// strings and need parsing before any date arithmetic. IsPause, SendAPI and APIStatus hold
	/// Chinese status words (是, 已传/未传, 成功/失败/未传) rather than codes, so comparisons must use those
	/// exact texts. SourceWmsTskId is a string, so matching it to WmsTskId needs a conversion.
	/// </summary>
	public class CmdMst
	{
		   
		/// <summary>
		/// WMSTSKID
		/// </summary>	
		public int WmsTskId {get;set;}
		   
		/// <summary>
		/// CMDSNO
		/// </summary>	
		public string CmdSno {get;set;}
		   
		/// <summary>
		/// CMDSTS
		/// </summary>	
		public string CmdSts {get;set;}
		   
		/// <summary>
		/// PRT
		/// </summary>	
		public string PRT {get;set;}
		   
		/// <summary>
		/// STNNO
		/// </summary>	
		public string StnNo {get;set;}
		   
		/// <summary>
		/// CMDMODE
		/// </summary>	
		public string CmdMode {get;set;}
		   
		/// <summary>
		/// LOC
		/// </summary>	
		public string Loc {get;set;}
		   
		/// <summary>
		/// NewLOC
		/// </summary>	
		public string NewLoc {get;set;}
		   
		/// <summary>
		/// LOCSIZE
		/// </summary>	
		public string LocSize {get;set;}
		   
		/// <summary>
		/// RODID
		/// </summary>	
		public string RodID {get;set;}
		   
		/// <summary>
		/// TRACE
		/// </summary>	
		public string Trace {get;set;}
		   
		/// <summary>
		/// TRNDATE
		/// </summary>	
		public string TrnDate {get;set;}
		   
		/// <summary>
		/// ACTTIME
		/// </summary>	
		public string ActTime {get;set;}
		   
		/// <summary>
		/// ENDTIME
		/// </summary>	
		public string EndTime {get;set;}
		   
		/// <summary>
		/// RESULT
		/// </summary>	
		public string Result {get;set;}
		   
		/// <summary>
		/// TRNNO
		/// </summary>	
		public string TrnNo {get;set;}
		   
		/// <summary>
		/// LINEID
		/// </summary>	
		public string LineId {get;set;}
		   
		/// <summary>
		/// CREATEUSER
		/// </summary>	
		public string CreateUser {get;set;}
		   
		/// <summary>
		/// MSG
		/// </summary>	
		public string MSG {get;set;}
		   
		/// <summary>
		/// CTICKETCODE
		/// </summary>	
		public string CTICKETCODE {get;set;}
		   
		/// <summary>
		/// PACKAGENO
		/// </summary>	
		public string PACKAGENO {get;set;}
		   
		/// <summary>
		/// REMARK
		/// </summary>	
		public string REMARK {get;set;}
		   
		/// <summary>
		/// PLCD51
		/// </summary>	
		public string PLCD51 {get;set;}
		   
		/// <summary>
		/// BillingNO
		/// </summary>	
		public string BillingNO {get;set;}
		   
		/// <summary>
		/// TaskNO单号
		/// </summary>	
		public string TaskNO {get;set;}
		   
		/// <summary>
		/// 源任务ID
		/// </summary>	
		public string SourceWmsTskId {get;set;}
		   
		/// <summary>
		/// 暂停（是）
		/// </summary>	
		public string IsPause {get;set;}
		   
		/// <summary>
		/// 发送API（已传 未传）
		/// </summary>	
		public string SendAPI {get;set;}
		   
		/// <summary>
		/// 接收情况（成功 失败 未传）
		/// </summary>	
		public string APIStatus {get;set;}
		   
		/// <summary>
		/// 仓库
		/// </summary>	
		public string JHSite {get;set;}
		
                 
		
	}
}
