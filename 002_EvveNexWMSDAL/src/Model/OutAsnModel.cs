namespace EvveNex.WMS.DAL.Model
{
    using System;
    /// <summary>
    /// 出库通知单头
    /// </summary>
    public class OutAsnModel
    { 
        /// <summary>
        /// 出库通知单头主键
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
        /// 单据状态（ N: 新建   O: 开启    C: 关闭, W:生成单据）
        /// </summary>	
        public string cstatus { get; set; }
        /// <summary>
        /// ERP单号
        /// </summary>	
        public string cerpcode { get; set; }
        /// <summary>
        /// 备注
        /// </summary>	
        public string cmemo { get; set; }
        /// <summary>
        /// SONumber
        /// </summary>	
        public string cso { get; set; }
        /// <summary>
        /// 出库类型（0：生产领料   1：PO系统   2：人工创建    3：生产退料   4：其他出库  5:报废领出）
        /// </summary>	
        public decimal itype { get; set; }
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
        public DateTime? ddefine3 { get; set; }
         /// <summary>
        /// 自定义日期4
        /// </summary>	
        public DateTime? ddefine4 { get; set; }
        /// <summary>
        /// 自定义5
        /// </summary>	
        public decimal? idefine5 { get; set; }
         /// <summary>
        /// 客户
        /// </summary>	
        public string cclientcode { get; set; }
         /// <summary>
        /// 客户名称
        /// </summary>	
        public string cclient { get; set; }
         /// <summary>
        /// 绑定供应商
        /// </summary>	
        public string out_vendor { get; set; }
         /// <summary>
        /// 是否合并工单 
        /// </summary>	
        public decimal? is_merge { get; set; }
         /// <summary>
        /// 成品料号 
        /// </summary>	
        public string fg_cinvcode { get; set; }
         /// <summary>
        /// 合并ID 
        /// </summary>	
        public string merge_id { get; set; }
         /// <summary>
        /// SITE
        /// </summary>	
        public string site { get; set; }
         /// <summary>
        /// SMT工单
        /// </summary>	
        public decimal? is_smt { get; set; }
         /// <summary>
        /// Class Code
        /// </summary>	
        public string class_code { get; set; }
              /// <summary>
        ///半成品
        /// </summary>	
        public decimal? is_semi { get; set; }
       
              /// <summary>
        ///特殊出库
        /// </summary>	
        public decimal? special_out { get; set; }

        /// <summary>
        /// 关键物料
        /// </summary>	
        public decimal? critical_part { get; set; }

        /// <summary>
        /// FG数量
        /// </summary>	
        public decimal? fg_qty { get; set; }

        /// <summary>
        /// 辅料
        /// </summary>	
        public decimal? is_assiting { get; set; }

        /// <summary>
        /// 半拆
        /// </summary>	
        public decimal? is_whole { get; set; }

        /// <summary>
        /// 原因代码
        /// </summary>	
        public string reasoncode { get; set; }

        /// <summary>
        /// worktype
        /// </summary>	
        public string worktype { get; set; }

        /// <summary>
        /// 方案编码
        /// </summary>	
        public string billno { get; set; }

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
    }
}
