namespace EvveNex.WMS.DAL.Model.Base
{
    using System;

    /// <summary>
    /// One call of an interface (ERP, NCS, WCS) recorded in BASE_INTERFACELOG: the request in BO,
    /// the reply or error text in ERRORMSG, and TYPEID/TYPENAME telling which interface it was.
    /// </summary>
    public class Base_InterFaceLog
    {

        /// <summary>
        /// 主键
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string TICKETCODE { get; set; }

        /// <summary>
        /// ERP单号
        /// </summary>
        public string ERPCODE { get; set; }

        /// <summary>
        /// 接口类型
        /// </summary>
        public string TYPEID { get; set; }

        /// <summary>
        /// 接口方法名
        /// </summary>
        public string METHODNAME { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string ERRORMSG { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CREATEDATE { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CREATEOWNER { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; }

        /// <summary>
        /// 请求内容
        /// </summary>
        public string BO { get; set; }

        /// <summary>
        /// 接口类型名称
        /// </summary>
        public string TYPENAME { get; set; }
    }
}
