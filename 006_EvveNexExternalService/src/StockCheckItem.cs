/*
 * Carries one item's quantity for a warehouse as a data contract whose four properties are all
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace EvveNex.ExternalService
{
    /// <summary>
    /// Serializable permits runtime serialization too; DataContract limits contract serializers to
    /// the DataMember properties.
    /// </summary>
    [Serializable]
    [DataContract]
    public class StockCheckItem
    {
        /// <summary>
        /// 物料号
        /// </summary>
        [DataMember]
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        [DataMember]
        public string ItemName { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        [DataMember]
        public string Whscode { get; set; }

        /// <summary>
        /// ERP数量
        /// </summary>
        [DataMember]
        public decimal SAPQty { get; set; }
    }
}
