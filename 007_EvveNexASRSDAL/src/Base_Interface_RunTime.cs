using System;
using System.ComponentModel.DataAnnotations;

namespace EvveNex.ASRS.DAL
{
    /// <summary>
    /// Maps the table Base_Interface_RunTime: one row per run of an ERP interface; the latest
    /// RUNTIME of a case name is where the next incremental fetch starts.
    /// </summary>
    public class Base_Interface_RunTime
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Key]
        public string ID { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string JOBNAME { get; set; }
        /// <summary>
        /// 任务描述
        /// </summary>
        public string JOBDESC { get; set; }
        /// <summary>
        /// 运行时间
        /// </summary>
        public DateTime? RUNTIME { get; set; }
        /// <summary>
        /// 接口名称
        /// </summary>
        public string CDEFINE1 { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CREATEUSER { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CREATETIME { get; set; }
    }
}
