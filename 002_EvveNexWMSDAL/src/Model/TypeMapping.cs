namespace EvveNex.WMS.DAL.Model
{
    using System;
    /// <summary>
    /// Pairs one WMS type code and name with one ERP type code and name. The type field tells
    /// inbound from outbound mappings, and dcreatetime is null when no creation time is stored.
    /// </summary>
    public class TypeMapping
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// WMS类型编号
        /// </summary>
        public string WMS_TypeCode { get; set; }
        /// <summary>
        /// WMS类型名称
        /// </summary>
        public string WMS_TypeName { get; set; }
        /// <summary>
        /// ERP类型编号
        /// </summary>
        public string ERP_TypeCode { get; set; }
        /// <summary>
        /// ERP类型名称
        /// </summary>
        public string ERP_TypeName { get; set; }
        /// <summary>
        /// 入库/出库
        /// </summary>
        public string type { get; set; }


       /// <summary>
       /// 行状态(Q, W, Y, N)
       /// </summary>
       public string CStatus { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
       public Nullable<DateTime> dcreatetime { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
       public string dcreateuser { get; set; }
    }
}
