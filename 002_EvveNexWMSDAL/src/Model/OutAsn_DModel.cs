namespace EvveNex.WMS.DAL.Model
{
    using System;
    /// <summary>
    /// 出库通知单行
    /// </summary>
    public class OutAsn_DModel
    { 
        /// <summary>
        /// 出库通知单头行主键
        /// </summary>	
        public string ids { get; set; }
        /// <summary>
        /// 出库通知单头主键
        /// </summary>	
        public string id { get; set; }
        /// <summary>
        /// 状态( C: 关闭  O:开启  )
        /// </summary>	
        public string cstatus { get; set; }
        /// <summary>
        /// 存货编码
        /// </summary>	
        public string cinvcode { get; set; }
        /// <summary>
        /// 料号
        /// </summary>	
        public string cinvname { get; set; }
         /// <summary>
        /// 数量
        /// </summary>	
        public decimal iquantity { get; set; }
        /// <summary>
        /// 料号条码
        /// </summary>	
        public string cinvbarcode { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>	
        public string cbatch { get; set; }
         /// <summary>
        /// ERP行号
        /// </summary>	
        public string cerpcodeline { get; set; }
        /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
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
        public DateTime? ddefine4 { get; set; }
         /// <summary>
        /// 自定义数字5
        /// </summary>	
        public decimal? idefine5 { get; set; }
         /// <summary>
        /// SO
        /// </summary>	
        public string cso { get; set; }
         /// <summary>
        /// SO行号
        /// </summary>	
        public decimal? isoline { get; set; }
         /// <summary>
        /// SITE
        /// </summary>	
        public string site { get; set; }
         /// <summary>
        /// SMT工单
        /// </summary>	
        public decimal? is_smt { get; set; }
         /// <summary>
        /// 手工创建
        /// </summary>	
        public decimal? manual { get; set; }

        /// <summary>
        /// 行id
        /// </summary>	
        public int? lineid { get; set; }

        /// <summary>
        /// 合并数量
        /// </summary>	
        public decimal? MERGEQTY { get; set; }
        /// <summary>
        /// 单位
        /// </summary>	
        public string unit { get; set; }

        /// <summary>
        /// 默认仓库
        /// </summary>	
        public string DfWHSCode { get; set; }

        /// <summary>
        /// 默认货位
        /// </summary>	
        public string DfSHSCode { get; set; }
    }
}
