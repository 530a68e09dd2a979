namespace EvveNex.WMS.DAL.Model.Report
{
    using System;

    /// <summary>
    /// Error record for one crane command, tied to it by id and lineid. hexerrorcode holds the
    /// hexadecimal form of the error code, also as a string.
    /// </summary>
    public class CMD_MST_Error
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// lineId
        /// </summary>
        public string lineid { get; set; }

        /// <summary>
        /// 错误下标
        /// </summary>
        public string errorindex { get; set; }

        /// <summary>
        /// 错误编码
        /// </summary>
        public string errorcode { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string errormsg { get; set; }

        /// <summary>
        /// createtime
        /// </summary>
        public DateTime createtime { get; set; }

        /// <summary>
        /// 十六进制错误编码
        /// </summary>
        public string hexerrorcode { get; set; }
    }
}
