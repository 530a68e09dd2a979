using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_PART_AREA: the areas a part may be stored in, with a priority. The code
    /// reads it through EF and writes it with plain SQL; the key is part number and area id.
    /// </summary>
    public class BASE_PART_AREA
    {
        /// <summary>
        /// 料号
        /// </summary>
        [Key]
        [Column(Order = 0)]
        public string partnumber { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public string area_id { get; set; }
        /// <summary>
        /// 优先级
        /// </summary>
        public int? ipriority { get; set; }
    }
}
