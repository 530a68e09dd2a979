namespace EvveNex.WMS.DAL.Model.Report
{
   
    using System;

    /// <summary>
    /// Crane command view row. Every field except createtime is a string, including result (1
    /// success, 0 failure), completeIndex (0 to 255), distances, counts and times. Numeric
    /// comparison or sorting needs parsing first; compared as text, "9" sorts after "10".
    /// </summary>
    public class V_PLC_CMD_MST
    {

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// lineID
        /// </summary>
        public string lineID { get; set; }

        /// <summary>
        /// cmdSno
        /// </summary>
        public string cmdSno { get; set; }

        /// <summary>
        /// cmdModeName
        /// </summary>
        public string cmdModeName { get; set; }

        /// <summary>
        /// cmdMode
        /// </summary>
        public string cmdMode { get; set; }

        /// <summary>
        /// 取出口
        /// </summary>
        public string siteNo { get; set; }

        /// <summary>
        /// 取出库货位编码
        /// </summary>
        public string positionCode { get; set; }

        /// <summary>
        /// 放到货位编码
        /// </summary>
        public string topositionCode { get; set; }

        /// <summary>
        /// 操作返回情况1：成功 0：失败（执行结果）
        /// </summary>
        public string result { get; set; }

        /// <summary>
        /// 当前完成情况（0-255）
        /// </summary>
        public string completeIndex { get; set; }

        /// <summary>
        /// 行走距离
        /// </summary>
        public string runposition { get; set; }

        /// <summary>
        /// 上升叉长下降距离
        /// </summary>
        public string SJJposition { get; set; }

        /// <summary>
        /// 操作次数
        /// </summary>
        public string difftimes { get; set; }

        /// <summary>
        /// 单指令耗费总时间
        /// </summary>
        public string runTime { get; set; }

        /// <summary>
        /// 指令创建时间
        /// </summary>
        public DateTime? createtime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }


        /// <summary>
        /// 操作开始时间
        /// </summary>
        public string starttime { get; set; }


        /// <summary>
        /// 操作结束时间
        /// </summary>
        public string endtime { get; set; }

      


     }
}
