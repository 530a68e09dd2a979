using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_TypeMapping: pairs of a WMS type code and an ERP type code (warehouses,
    /// part types, in/out types). The code only reads it; the key is type, ERP code and WMS code
    /// together.
    /// </summary>
    public class BASE_TypeMapping
    {
        /// <summary>
        /// 映射类别
        /// </summary>
        [Key]
        [Column(Order = 0)]
        public string type { get; set; }
        /// <summary>
        /// ERP类型编号
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public string ERP_TypeCode { get; set; }
        /// <summary>
        /// WMS类型编号
        /// </summary>
        [Key]
        [Column(Order = 2)]
        public string WMS_TypeCode { get; set; }
        /// <summary>
        /// 状态（0：启用）
        /// </summary>
        public string CStatus { get; set; }
    }
}
