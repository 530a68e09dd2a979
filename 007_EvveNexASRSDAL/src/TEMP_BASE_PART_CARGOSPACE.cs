using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the staging table TEMP_BASE_PART_CARGOSPACE: one row per location chosen for a part,
    /// all rows of one call under one guid, read by the procedure Proc_SetBasePartCargospace. The
    /// key is guid and location code together ("*" stands for all locations).
    /// </summary>
    public class TEMP_BASE_PART_CARGOSPACE
    {
        /// <summary>
        /// 批次guid
        /// </summary>
        [Key]
        [Column(Order = 0)]
        public string guid { get; set; }
        /// <summary>
        /// 货位编码
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public string cpositioncode { get; set; }
        /// <summary>
        /// 零件ID
        /// </summary>
        public string cpartid { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string ccreateownercode { get; set; }
    }
}
