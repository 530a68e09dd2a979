using System;
using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_CLIENT (customers).
    /// </summary>
    public class BASE_CLIENT
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        [Key]
        public string id { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string cclientid { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string cclientname { get; set; }
        /// <summary>
        /// 助记码
        /// </summary>
        public string calias { get; set; }
        /// <summary>
        /// 状态（0：启用）
        /// </summary>
        public string cstatus { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? createtime { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createowner { get; set; }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime? lastupdatetime { get; set; }
        /// <summary>
        /// 最后修改人
        /// </summary>
        public string lastupdateowner { get; set; }
    }
}
