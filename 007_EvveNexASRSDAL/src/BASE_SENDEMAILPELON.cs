using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_SENDEMAILPELON: the SMTP account the notification mail is sent from.
    /// </summary>
    public class BASE_SENDEMAILPELON
    {
        /// <summary>
        /// 发件邮箱
        /// </summary>
        [Key]
        public string email { get; set; }
        /// <summary>
        /// 是否启用（1：启用）
        /// </summary>
        public decimal? enablessl { get; set; }
        /// <summary>
        /// SMTP服务器
        /// </summary>
        public string host { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public decimal? prot { get; set; }
    }
}
