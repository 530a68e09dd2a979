using System;
using System.Runtime.Serialization;

namespace EvveNex.ExternalService
{
    /// <summary>
    /// Receipt line. Baseentry and Baseline are nullable, so a line need not refer to a source
    /// document. Quantity is the expected amount and Quantity_InBound the received amount; both are
    /// decimal, so fractions are kept.
    /// </summary>
    [Serializable]
    [DataContract]
    public class InStockConfirmItem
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
        public int? Baseentry { get; set; }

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
        /// 入库数量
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
