using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table OUTASN_D (outbound ASN lines); id is the header's id.
    /// </summary>
    public class OUTASN_D
    {
        /// <summary>
        /// 出库通知单明细ID
        /// </summary>
        [Key]
        public string ids { get; set; }
        /// <summary>
        /// 出库通知单头ID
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
        public decimal iquantity { get; set; }
        /// <summary>
        /// ERP行号
        /// </summary>
        public string cerpcodeline { get; set; }
        /// <summary>
        /// 是否手工
        /// </summary>
        public decimal? manual { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        public int? lineid { get; set; }
        /// <summary>
        /// 默认仓库编码
        /// </summary>
        public string DfWHSCode { get; set; }
    }
}
