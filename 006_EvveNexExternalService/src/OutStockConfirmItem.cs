using System;
using System.Runtime.Serialization;

namespace EvveNex.ExternalService
{
    /// <summary>
    /// Issue line. The issued amount travels in Quantity_InBound, the same member name as on
    /// receipt lines, so the JSON key is the same in both directions.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OutStockConfirmItem
    {
        /// <summary>
        /// ID
        /// </summary>
        /// <returns></returns>
        [DataMember]
        public int Docentry { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        [DataMember]
        public int Docline { get; set; }

        /// <summary>
        /// 原单ID
        /// </summary>
        [DataMember]
        public int ? Baseentry { get; set; }

        /// <summary>
        /// 原单行号
        /// </summary>
        [DataMember]
        public int? Baseline { get; set; }

        /// <summary>
        ///  物料代码
        /// </summary>
        [DataMember]
        public string Itemcode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        [DataMember]
        public string Itemname { get; set; }

        /// <summary>
        /// 预期数量
        /// </summary>
        [DataMember]
        public decimal Quantity { get; set; }


        /// <summary>
        /// 出库数量
        /// </summary>
        [DataMember]
        public decimal Quantity_InBound { get; set; }

        /// <summary>
        /// 仓库代码
        /// </summary>
        [DataMember]
        public string Whscode { get; set; }

    }
}
