namespace EvveNex.WMS.DAL.Model
{
    using System;

   
    /// <summary>
    /// 出料单行
    /// </summary>
    public class OutBill_DModel
    { 
        /// <summary>
        /// 出料单头行主键
        /// </summary>	
        public string ids { get; set; }
        /// <summary>
        /// 出料单头主件
        /// </summary>	
        public string id { get; set; }
        /// <summary>
        /// 状态（ C: 关闭   O: 开启   ）
        /// </summary>	
        public string cstatus { get; set; }
         /// <summary>
        /// 数量
        /// </summary>	
        public decimal iquantity { get; set; }
        /// <summary>
        /// 货位编码
        /// </summary>	
        public string cpositioncode { get; set; }
        /// <summary>
        /// 货位名
        /// </summary>	
        public string cposition { get; set; }
         /// <summary>
        /// 料号条码
        /// </summary>	
        public string cinvbarcode { get; set; }
        /// <summary>
        /// 料号
        /// </summary>	
        public string cinvcode { get; set; }
         /// <summary>
        /// 品名
        /// </summary>	
        public string cinvname { get; set; }
         /// <summary>
        /// ERP行号
        /// </summary>	
        public string cerpcodeline { get; set; }
        /// <summary>
        /// 出料时间
        /// </summary>	
        public DateTime? doutdate { get; set; }
         /// <summary>
        /// 出料人
        /// </summary>	
        public string coutpersoncode { get; set; }
        /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
        /// <summary>
        /// 出料通知行主键
        /// </summary>	
        public decimal? ioutasnline { get; set; }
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
        /// 自定义5
        /// </summary>	
        public decimal? idefine5 { get; set; }
         /// <summary>
        /// 出料单的同分组行的行数总和（非出库通知）
        /// </summary>	
        public decimal? line_qty { get; set; }
         /// <summary>
        /// 已分配的行id集合
        /// </summary>	
        public string allocate_d_ids { get; set; }
         /// <summary>
        /// 分配的类型
        /// </summary>	
        public decimal? allotype { get; set; }
         /// <summary>
        /// 出库通知单的行id集合
        /// </summary>	
        public string asn_d_ids { get; set; }
         /// <summary>
        /// 接收后绑定PART号
        /// </summary>	
        public decimal? part_bond { get; set; }
         /// <summary>
        /// ASRS状态
        /// </summary>	
        public decimal? asrs_status { get; set; }
         /// <summary>
        /// 任务条码
        /// </summary>	
        public decimal? wmstskid { get; set; }
         /// <summary>
        /// ASRS任务号
        /// </summary>	
        public decimal? asrs_num { get; set; }
         /// <summary>
        /// 托盘号
        /// </summary>	
        public string pallet_code { get; set; }
         /// <summary>
        /// 回库
        /// </summary>	
        public decimal? isgoback { get; set; }
         /// <summary>
        /// 原始货位编码
        /// </summary>
        public string cstoppositioncode { get; set; }
         /// <summary>
        /// 新货位编码
        /// </summary>
        public string cnewpositioncode { get; set; }
         /// <summary>
        /// 分配ID
        /// </summary>
        public string callocateid { get; set; }
        /// <summary>
        /// 行id
        /// </summary>	
        public int? lineid { get; set; }
        /// <summary>
        /// 对应通知单行id
        /// </summary>	
        public int? outasndlineid { get; set; }
         /// <summary>
        /// Run Card 号码
        /// </summary>	
        public string wire { get; set; }

        /// <summary>
        /// 原始料号
        /// </summary>
        public string sourcecode { get; set; }
    }
}
