namespace EvveNex.WMS.DAL.Model
{
    using System;

   
    /// <summary>
    /// 入库通知单行
    /// </summary>
    public class InAsn_DModel
    {
       /// <summary>
        /// 入库通知单头行主键
        /// </summary>	
        public string ids { get; set; }
         /// <summary>
        /// 入库通知单头ID
        /// </summary>	
        public string id { get; set; }
         /// <summary>
        /// (N: C   O:开启,W：暂时关闭   C:关闭   Q:备料入库)
        /// </summary>	
        public string cstatus { get; set; }
         /// <summary>
        /// 料号
        /// </summary>	
        public string cinvcode { get; set; }
        /// <summary>
        /// 料号名
        /// </summary>	
        public string cinvname { get; set; }
         /// <summary>
        /// 数量
        /// </summary>	
        public decimal? iquantity { get; set; }
         /// <summary>
        /// 料号条码
        /// </summary>	
        public string cinvbarcode { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>	
        public string cbatch { get; set; }
         /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
         /// <summary>
        /// ERP行号
        /// </summary>	
        public string cerpcodeline { get; set; }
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
        /// PO号
        /// </summary>	
        public string cpo { get; set; }
         /// <summary>
        /// PO行号
        /// </summary>	
        public decimal? ipoline { get; set; }
         /// <summary>
        /// ERP行号的数字
        /// </summary>	
        public string erpcodelinenum { get; set; }

        /// <summary>
        /// PO号的英文
        /// </summary>	
        public string po_numbername { get; set; }
        /// <summary>
        /// PO行号的英文
        /// </summary>	
        public string po_linenumbername { get; set; }
         /// <summary>
        /// 手工创建数据
        /// </summary>	
        public decimal? manual { get; set; }
         /// <summary>
        /// DateCode
        /// </summary>	
        public decimal? datecode { get; set; }
         /// <summary>
        /// 备料主表ID
        /// </summary>	
        public string inasn_ia_d_ids { get; set; }
        /// <summary>
        /// 行id
        /// </summary>	
        public int? LineID { get; set; }

        /// <summary>
        /// 单位
        /// </summary>	
        public string Unit { get; set; }
        /// <summary>
        /// 默认仓库
        /// </summary>	
        public string DfWHSCode { get; set; }

        /// <summary>
        /// 默认货位
        /// </summary>	
        public string DfSHSCode { get; set; }

        /// <summary>
        /// 原因代码
        /// </summary>	
        public string REASONCODE { get; set; }
    }
}
