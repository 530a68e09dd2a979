namespace EvveNex.WMS.DAL.Model
{
    using System.Data.Common;
    using System;
    /// <summary>
    /// 出料单头
    /// </summary>
    public class OutBillModel
    { 
        /// <summary>
        /// 出料单头主键
        /// </summary>	
        public string id { get; set; }
        /// <summary>
        /// 所属货主
        /// </summary>	
        public string ccreateownercode { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>	
        public DateTime dcreatetime { get; set; }
        /// <summary>
        /// 审核人
        /// </summary>	
        public string cauditperson { get; set; }
        /// <summary>
        /// 审核时间
        /// </summary>	
        public DateTime? daudittime { get; set; }
        /// <summary>
        /// 单号
        /// </summary>	
        public string cticketcode { get; set; }
         /// <summary>
        /// 状态（ C: 关闭   O: 开启   ）
        /// </summary>	
        public string cstatus { get; set; }
         /// <summary>
        /// ERP单号
        /// </summary>	
        public string cerpcode { get; set; }
         /// <summary>
        /// 出库通知id
        /// </summary>	
        public string coutasnid { get; set; }
         /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
         /// <summary>
        /// 完成时间
        /// </summary>	
        public DateTime dindate { get; set; }
         /// <summary>
        /// 自定义1
        /// </summary>	
        public string cdefine1 { get; set; }
        /// <summary>
        /// 自定义2
        /// </summary>	
        public string cdefine2 { get; set; }
        /// <summary>
        /// 自定义日期3
        /// </summary>	
        public DateTime? ddefine3 { get; set; }
         /// <summary>
        /// 自定义日期4
        /// </summary>	
        public string ddefine4 { get; set; }
        /// <summary>
        /// 自定义数字5
        /// </summary>	
        public decimal? idefine5 { get; set; }
         /// <summary>
        /// 供应商编码
        /// </summary>	
        public string cclientcode { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>	
        public string cclient { get; set; }
         /// <summary>
        /// 出库类型
        /// </summary>	
        public decimal otype { get; set; }
         /// <summary>
        /// SONANO
        /// </summary>	
        public string cso { get; set; }
         /// <summary>
        /// 取消时间
        /// </summary>	
        public DateTime? debittime { get; set; }
         /// <summary>
        /// 取消人
        /// </summary>	
        public string debitowner { get; set; }
         /// <summary>
        /// PALLET号
        /// </summary>	
        public string palletcode { get; set; }
        /// <summary>
        /// worktype
        /// </summary>	
        public string worktype { get; set; }
        /// <summary>
        /// operationtype
        /// </summary>	
        public int? operationtype { get; set; }
    }
}
