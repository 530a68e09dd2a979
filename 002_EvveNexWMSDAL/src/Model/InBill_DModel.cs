namespace EvveNex.WMS.DAL.Model
{
    using System;

   
    /// <summary>
    /// 入库单单行
    /// </summary>
    public class InBill_DModel
    {
        /// <summary>
        /// 入库单单头行主键
        /// </summary>	
        public string ids { get; set; }
        /// <summary>
        /// 入库单单头主键
        /// </summary>	
        public string id { get; set; }
         /// <summary>
        /// 状态（N: 关闭    O:开启  C:关闭  P:上架）
        /// </summary>	
        public string cstatus { get; set; }
         /// <summary>
        /// 料号
        /// </summary>	
        public string cinvcode { get; set; }
         /// <summary>
        /// 产品名称
        /// </summary>	
        public string cinvname { get; set; }
         /// <summary>
        /// 数量
        /// </summary>	
        public decimal? iquantity { get; set; }
        /// <summary>
        /// 条码
        /// </summary>	
        public string cinvbarcode { get; set; }
        /// <summary>
        /// ERP行号
        /// </summary>	
        public string cerpcodeline { get; set; }
         /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
         /// <summary>
        /// 货位编码
        /// </summary>	
        public string cpositioncode { get; set; }
         /// <summary>
        /// 货位
        /// </summary>	
        public string cposition { get; set; }
         /// <summary>
        /// 入库时间
        /// </summary>	
        public DateTime? dindate { get; set; }
         /// <summary>
        /// 入库员
        /// </summary>	
        public string cinpersoncode { get; set; }
         /// <summary>
        /// 对应通知单行名
        /// </summary>	
        public decimal? iasnline { get; set; }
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
        /// 备料行id的集合
        /// </summary>	
        public string asn_d_ids { get; set; }
         /// <summary>
        /// Asrs状态
        /// </summary>	
        public decimal? asrs_status { get; set; }
        /// <summary>
        /// 任务是否为条码形式
        /// </summary>	
        public decimal? wmstskid { get; set; }
        /// <summary>
        /// 任务号
        /// </summary>	
        public decimal? asrs_num { get; set; }
         /// <summary>
        /// 车位
        /// </summary>	
        public string space { get; set; }
         /// <summary>
        /// 车位状态
        /// </summary>	
        public string space_status { get; set; }
         /// <summary>
        /// 托盘号
        /// </summary>	
        public string pallet_code { get; set; }
         /// <summary>
        /// 入库类型
        /// </summary>	
        public string inbilltype { get; set; }
        
         /// <summary>
        /// 包装号
        /// </summary>	
        public string partno { get; set; }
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
        public int? LineID { get; set; }
        /// <summary>
        /// 对应通知单行id
        /// </summary>	
        public int? AsndLineID { get; set; }
        /// <summary>
        /// 人工排序的序号
        /// </summary>
        public int? iline { get; set; }
         /// <summary>
        /// Run Card 号码
        /// </summary>	
        public string wire { get; set; }
    }
}
