using System;
using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table TEMP_STOCK_CHECK: the ERP's stock per warehouse and part, kept for the stock
    /// comparison.
    /// </summary>
    public class TEMP_STOCK_CHECK
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Key]
        public string id { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string whid { get; set; }
        /// <summary>
        /// 料号
        /// </summary>
        public string cinvcode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal? iquantity { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? createtime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? updatetime { get; set; }
    }
}
