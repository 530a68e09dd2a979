using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table INASN_D (inbound ASN lines); id is the header's id.
    /// </summary>
    public class INASN_D
    {
        /// <summary>
        /// 入库通知单明细ID
        /// </summary>
        [Key]
        public string ids { get; set; }
        /// <summary>
        /// 入库通知单头ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string cstatus { get; set; }
        /// <summary>
        /// 料号
        /// </summary>
        public string cinvcode { get; set; }
        /// <summary>
        /// 品名
        /// </summary>
        public string cinvname { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal? iquantity { get; set; }
        /// <summary>
        /// ERP行号
        /// </summary>
        public string cerpcodeline { get; set; }
        /// <summary>
        /// PO号
        /// </summary>
        public string po_numbername { get; set; }
        /// <summary>
        /// PO行号
        /// </summary>
        public string po_linenumbername { get; set; }
        /// <summary>
        /// 是否手工
        /// </summary>
        public decimal? manual { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public int? LineID { get; set; }
        /// <summary>
        /// 默认仓库编码
        /// </summary>
        public string DfWHSCode { get; set; }
    }
}
