using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EvveNex.ExternalService
{
    /// <summary>
    /// Receipt confirmation header serialized by data contract. Docdate cannot be null, so an unset
    /// value goes out as DateTime.MinValue, while DocDueDate may be null. items holds the lines.
    /// </summary>
    [Serializable]
    [DataContract]
    public class InStockConfirm
    {
        /// <summary>
        /// ID
        /// </summary>
        /// <returns></returns>
        [DataMember]
        public int Docentry { get; set; }


        /// <summary>
        /// 类型
        /// </summary>
        /// <returns></returns>
        [DataMember]
        public string DocType { get; set; }

        /// <summary>
        /// 单据生成时间
        /// </summary>
        [DataMember]
        public DateTime Docdate { get; set; }

        //到周期时间
        [DataMember]
        public DateTime?  DocDueDate { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        [DataMember]
        public string WMSNO { get; set; }

        /// <summary>
        /// 对应到商检单号
        /// </summary>
        [DataMember]
        public string HYNum { get; set; }

        /// <summary>
        /// 供应商/客户代码
        /// </summary>
        [DataMember]
        public string Cardcode { get; set; }

        [DataMember]
        public string Cardname { get; set; }

        /// <summary>
        /// 业务员名称
        /// </summary>
        [DataMember]
        public string Slpname { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        [DataMember]
        public List<InStockConfirmItem> items { get; set; }

    }
}
