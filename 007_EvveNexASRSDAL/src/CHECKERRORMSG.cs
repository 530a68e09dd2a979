using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table CHECKERRORMSG: error messages that the import check procedures write under
    /// the guid of one import. The code only reads it, and no id column is used, so the key is
    /// guid and errormsg together.
    /// </summary>
    public class CHECKERRORMSG
    {
        /// <summary>
        /// 导入批次guid
        /// </summary>
        [Key]
        [Column(Order = 0)]
        public string guid { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public string errormsg { get; set; }
    }
}
