using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_SENDEMAIL: who gets the notification mail of a bill type.
    /// </summary>
    public class BASE_SENDEMAIL
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        [Key]
        public string billtype { get; set; }
        /// <summary>
        /// 是否启用（1：启用）
        /// </summary>
        public decimal? isuser { get; set; }
        /// <summary>
        /// 收件人，以 ; 分隔
        /// </summary>
        public string sendpeople { get; set; }
    }
}
