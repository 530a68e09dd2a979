using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_AREA (storage areas).
    /// </summary>
    public class BASE_AREA
    {
        /// <summary>
        /// 区域ID
        /// </summary>
        [Key]
        public string id { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string area_name { get; set; }
    }
}
