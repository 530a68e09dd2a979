using System;
using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table INASN (inbound ASN headers).
    /// </summary>
    public class INASN
    {
        /// <summary>
        /// 入库通知单头ID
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
        /// 入库通知类型
        /// </summary>
        public string itype { get; set; }
        /// <summary>
        /// ERP单号
        /// </summary>
        public string cerpcode { get; set; }
        /// <summary>
        /// 自定义日期4
        /// </summary>
        public string ddefine4 { get; set; }
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string cvendercode { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>
        public string cvender { get; set; }
        /// <summary>
        /// 理由码
        /// </summary>
        public string reasoncode { get; set; }
        /// <summary>
        /// 理由内容
        /// </summary>
        public string reasoncontent { get; set; }
        /// <summary>
        /// 作业类型
        /// </summary>
        public string WORKTYPE { get; set; }
    }
}
