using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_DOCUREASON: document reason codes. The code only reads it; the key is
    /// the reason code.
    /// </summary>
    public class BASE_DOCUREASON
    {
        /// <summary>
        /// 理由码
        /// </summary>
        [Key]
        public string reasoncode { get; set; }
        /// <summary>
        /// 理由内容
        /// </summary>
        public string reasoncontent { get; set; }
        /// <summary>
        /// 是否来自ERP（1：是）
        /// </summary>
        public string isfromerp { get; set; }
    }
}
