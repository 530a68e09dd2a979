using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_PART_CARGOSPACE: the recommended locations of a part. The code only
    /// reads it; the key is the pair part number and location code.
    /// </summary>
    public class BASE_PART_CARGOSPACE
    {
        /// <summary>
        /// 料号
        /// </summary>
        [Key]
        [Column(Order = 0)]
        public string cpartnumber { get; set; }
        /// <summary>
        /// 推荐货位编码
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public string cpositioncode { get; set; }
    }
}
