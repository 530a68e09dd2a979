using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table SYS_CONFIG: system settings, one value per code.
    /// </summary>
    public class SYS_CONFIG
    {
        /// <summary>
        /// 配置编码
        /// </summary>
        [Key]
        public string code { get; set; }
        /// <summary>
        /// 配置值
        /// </summary>
        public string config_value { get; set; }
    }
}
