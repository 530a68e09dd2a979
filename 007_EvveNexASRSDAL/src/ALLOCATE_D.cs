using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table ALLOCATE_D (stock-transfer order lines).
    /// </summary>
    public class ALLOCATE_D
    {
        /// <summary>
        /// 明细ID
        /// </summary>
        [Key]
        public string ids { get; set; }
        /// <summary>
        /// ASRS任务号
        /// </summary>
        public decimal? wmstskid { get; set; }
        /// <summary>
        /// ASRS状态
        /// </summary>
        public decimal? asrs_status { get; set; }
        /// <summary>
        /// ASRS任务数
        /// </summary>
        public decimal? asrs_num { get; set; }
    }
}
