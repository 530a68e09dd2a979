using System;
using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table OUTASN (outbound ASN headers).
    /// </summary>
    public class OUTASN
    {
        /// <summary>
        /// 出库通知单头ID
        /// </summary>
        [Key]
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
        /// 单号标识
        /// </summary>
        public string cticketcode { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string cstatus { get; set; }
        /// <summary>
        /// ERP单号
        /// </summary>
        public string cerpcode { get; set; }
        /// <summary>
        /// 出库类型
        /// </summary>
        public decimal itype { get; set; }
        /// <summary>
        /// 自定义2
        /// </summary>
        public string cdefine2 { get; set; }
        /// <summary>
        /// 自定义数字5
        /// </summary>
        public decimal? idefine5 { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string cclientcode { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string cclient { get; set; }
        /// <summary>
        /// 是否合并
        /// </summary>
        public decimal? is_merge { get; set; }
        /// <summary>
        /// 特殊出库
        /// </summary>
        public decimal? special_out { get; set; }
        /// <summary>
        /// 成品数量
        /// </summary>
        public decimal? fg_qty { get; set; }
        /// <summary>
        /// 理由码
        /// </summary>
        public string reasoncode { get; set; }
        /// <summary>
        /// 作业类型
        /// </summary>
        public string worktype { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public string billno { get; set; }
    }
}
