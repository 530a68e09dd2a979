using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_CARGOSPACE (storage locations).
    /// </summary>
    public class BASE_CARGOSPACE
    {
        /// <summary>
        /// 货位ID
        /// </summary>
        [Key]
        public string id { get; set; }
        /// <summary>
        /// 货位编码
        /// </summary>
        public string cpositioncode { get; set; }
        /// <summary>
        /// 货位名称
        /// </summary>
        public string cposition { get; set; }
    }
}
