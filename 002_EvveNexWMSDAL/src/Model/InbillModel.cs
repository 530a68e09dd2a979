namespace EvveNex.WMS.DAL.Model
{
    using System.Data.Common;
    using System;
    /// <summary>
    /// 入库单头
    /// </summary>
    public class InbillModel 
    {
        /// <summary>
        /// 入库单单头ID
        /// </summary>	
        public string id { get; set; }
         /// <summary>
        /// 所属货主
        /// </summary>	
        public string ccreateownercode { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>	
        public DateTime? dcreatetime { get; set; }
         /// <summary>
        /// 审核人
        /// </summary>	
        public string cauditperson { get; set; }
         /// <summary>
        /// 审核时间
        /// </summary>	
        public DateTime? daudittime { get; set; }
         /// <summary>
        /// 单据标识
        /// </summary>	
        public string cticketcode { get; set; }
         /// <summary>
        /// 单据状态（N: 新建    O:开启   C:关闭 W:生成单据）  T: 生成HU 
        /// </summary>	
        public string cstatus { get; set; }
         /// <summary>
        /// 入库通知类型（N: 备料入库   O: 其他入库   P: PO入库   W:正常生产进料  X:生产退料 F:半成品入库 ）
        /// </summary>	
        public string casnid { get; set; }
         /// <summary>
        /// 入库时间
        /// </summary>	
        public DateTime dindate { get; set; }
         /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
         /// <summary>
        /// ERP单号
        /// </summary>	
        public string cerpcode { get; set; }
         /// <summary>
        /// 自定义日期3
        /// </summary>	
        public DateTime? ddefine3 { get; set; }
         /// <summary>
        /// 自定义1
        /// </summary>	
        public string cdefine1 { get; set; }
         /// <summary>
        /// 自定义2
        /// </summary>	
        public string cdefine2 { get; set; }
        /// <summary>
        /// 自定义日期4
        /// </summary>	
        public string ddefine4 { get; set; }
         /// <summary>
        /// 自定义5
        /// </summary>	
        public decimal? idefine5 { get; set; }
         /// <summary>
        /// 入库类型
        /// </summary>	
        public decimal itype { get; set; }
         /// <summary>
        /// 供应商编码
        /// </summary>	
        public string cvendercode { get; set; }
         /// <summary>
        /// 供应商名称
        /// </summary>	
        public string cvender { get; set; }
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
        /// creatertype
        /// </summary>	
        public string creatertype { get; set; }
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
