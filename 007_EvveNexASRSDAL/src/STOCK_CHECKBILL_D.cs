using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table STOCK_CHECKBILL_D (stock-taking bill lines).
    /// </summary>
    public class STOCK_CHECKBILL_D
    {
        /// <summary>
        /// 明细ID
        /// </summary>
        [Key]
        public string ids { get; set; }
        /// <summary>
        /// 货位编码
        /// </summary>
        public string cpositioncode { get; set; }
        /// <summary>
        /// ASRS任务号
        /// </summary>
        public decimal? wmstskid { get; set; }
    }
}
