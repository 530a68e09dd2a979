namespace EvveNex.WMS.DAL.Model
{
    using System;

    /// <summary>
    /// 入库通知单头
    /// </summary>
    public class InAsnModel
    {
       /// <summary>
        /// 入库通知单头ID
        /// </summary>	
        public string id { get; set; }
         /// <summary>
        /// 所属货主
        /// </summary>	
        public string ccreateownercode { get; set; }
         /// <summary>
        /// 创建时间
        /// </summary>	
        public DateTime dcreatetime { get; set; }
         /// <summary>
        /// 审核人
        /// </summary>	
        public string cauditpersoncode { get; set; }
         /// <summary>
        /// 审核时间
        /// </summary>	
        public DateTime? dauditdate { get; set; }
         /// <summary>
        /// 单号标识
        /// </summary>	
        public string cticketcode { get; set; }
         /// <summary>
        /// 单据状态（ N: 新建   O: 开启    C: 关闭）  W:暂时关闭
        /// </summary>	
        public string cstatus { get; set; }
         /// <summary>
        /// PO号
        /// </summary>	
        public string cpo { get; set; }
         /// <summary>
        /// 入库通知类型（Q：备料入库  T :退货入库  P: PO入库）  O:其他入库   X:生产退料   W:完成品入库
        /// </summary>	
        public string itype { get; set; }
         /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
         /// <summary>
        /// ERP单号
        /// </summary>	
        public string cerpcode { get; set; }
         /// <summary>
        /// 自定义1
        /// </summary>	
        public string cdefine1 { get; set; }
        /// <summary>
        /// 自定义2
        /// </summary>	
        public string cdefine2 { get; set; }
        /// <summary>
        /// 自定义日期3
        /// </summary>	
        public string ddefine3 { get; set; }
        /// <summary>
        /// 自定义日期4
        /// </summary>	
        public string ddefine4 { get; set; }
        /// <summary>
        /// 自定义数字5
        /// </summary>	
        public decimal? idefine5 { get; set; }
         /// <summary>
        /// 供应商编码
        /// </summary>	
        public string cvendercode { get; set; }
        /// <summary>
        /// 供应商
        /// </summary>	
        public string cvender { get; set; }
         /// <summary>
        /// 备料主表ID
        /// </summary>	
        public string inasn_ia_id { get; set; }
         /// <summary>
        /// 特殊退料
        /// </summary>	
        public decimal? specil_return { get; set; }
         /// <summary>
        /// 关键物料
        /// </summary>	
        public decimal? critical_part { get; set; }
         /// <summary>
        /// reasoncode
        /// </summary>	
        public string reasoncode { get; set; }
         /// <summary>
        /// reasoncontent
        /// </summary>	
        public string reasoncontent { get; set; }
        /// <summary>
        /// worktype
        /// </summary>	
        public string WORKTYPE { get; set; }
        /// <summary>
        /// 单拆单号
        /// </summary>	
        public string SPLITCASENO { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>	
        public DateTime? Docdate { get; set; }
        /// <summary>
        /// 交貨日期
        /// </summary>	
        public DateTime? DocDueDate { get; set; }

        /// <summary>
        /// HY单号
        /// </summary>	
        public string HYNum { get; set; }

        /// <summary>
        /// 申請人
        /// </summary>	
        public string Slpname { get; set; }
    }
}
