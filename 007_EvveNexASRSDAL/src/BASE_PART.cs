using System;
using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table BASE_PART (parts / materials).
    /// </summary>
    public class BASE_PART
    {
        /// <summary>
        /// 零件ID
        /// </summary>
        [Key]
        public string id { get; set; }
        /// <summary>
        /// 料号
        /// </summary>
        public string cpartnumber { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string cpartname { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string cspecifications { get; set; }
        /// <summary>
        /// 零件类型
        /// </summary>
        public string ctype { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string cstatus { get; set; }
        /// <summary>
        /// 单品长度
        /// </summary>
        public decimal? ilength { get; set; }
        /// <summary>
        /// 单品宽度
        /// </summary>
        public decimal? iwidth { get; set; }
        /// <summary>
        /// 单品高度
        /// </summary>
        public decimal? iheight { get; set; }
        /// <summary>
        /// 单品毛重
        /// </summary>
        public decimal? icw { get; set; }
        /// <summary>
        /// 体积
        /// </summary>
        public decimal? cvolume { get; set; }
        /// <summary>
        /// 助记码
        /// </summary>
        public string calias { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public string cunits { get; set; }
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
        /// <summary>
        /// 是否管控序列号
        /// </summary>
        public int? NeedSerial { get; set; }
        /// <summary>
        /// 是否保税
        /// </summary>
        public decimal? bonded { get; set; }
    }
}
