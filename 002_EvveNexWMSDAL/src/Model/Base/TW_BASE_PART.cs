namespace EvveNex.WMS.DAL.Model.Base
{
    using System;

    /// <summary>
    /// 料 号 表 
    /// </summary>	
    public class TW_BASE_PART
    {
        /// <summary>
        /// 料 号 
        /// </summary>	
        public string PART { get; set; }

        /// <summary>
        /// 料 号 等 级 
        /// </summary>	
        public string RANK_FINAL { get; set; }

        /// <summary>
        /// 规 格 
        /// </summary>	
        public string cspecifications { get; set; }

        /// <summary>
        /// 安 全 库 存 下 限 
        /// </summary>	
        public decimal? inw { get; set; }

        /// <summary>
        /// 安 全 库 存 上 限 
        /// </summary>	
        public decimal? icw { get; set; }

        /// <summary>
        /// 计 量 单 位 
        /// </summary>	
        public string cunits { get; set; }

        /// <summary>
        /// 是 否 超 期 预 警 
        /// </summary>	
        public decimal? ineedcheck { get; set; }

        /// <summary>
        /// 预 警 日 期 
        /// </summary>	
        public string cinrule { get; set; }

        /// <summary>
        /// 过 期 日 期 
        /// </summary>	
        public string coutrule { get; set; }

        /// <summary>
        /// 单 品 长 度 
        /// </summary>	
        public decimal? ilength { get; set; }

        /// <summary>
        /// 单 品 宽 度 
        /// </summary>	
        public decimal? iwidth { get; set; }

        /// <summary>
        /// 单 品 高 度 
        /// </summary>	
        public decimal? iheight { get; set; }

        /// <summary>
        /// 用 科 目 
        /// </summary>	
        public string cusetype { get; set; }

        /// <summary>
        /// 描 述 
        /// </summary>	
        public string cdefine1 { get; set; }

        /// <summary>
        /// 自 定 义 2 
        /// </summary>	
        public string cdefine2 { get; set; }

        /// <summary>
        /// 自 定 义 日 期 3 
        /// </summary>	
        public DateTime? ddefine3 { get; set; }

        /// <summary>
        /// 自 定 义 日 期 4 
        /// </summary>	
        public DateTime? ddefine4 { get; set; }

        /// <summary>
        /// 自 定 义 数 量 5 
        /// </summary>	
        public decimal? idefine5 { get; set; }

        /// <summary>
        /// 备 注 
        /// </summary>	
        public string cmemo { get; set; }

        /// <summary>
        /// 失 效 期 
        /// </summary>	
        public DateTime? dexpiredate { get; set; }

        /// <summary>
        /// 外 部 编 码 
        /// </summary>	
        public string calias { get; set; }

        /// <summary>
        /// 类 型 编 码 
        /// </summary>	
        public string cerpcode { get; set; }

        /// <summary>
        /// 来 料 安 全 库 存 下 限
        /// </summary>	
        public decimal? csafeqty { get; set; }

        /// <summary>
        /// 安 全 库 存 预 警 
        /// </summary>	
        public decimal? ineedwarn { get; set; }

        /// <summary>
        /// ID

        /// </summary>	
        public string id { get; set; }

        /// <summary>
        /// 状 态 
        /// </summary>	
        public string cstatus { get; set; }

        /// <summary>
        /// 料 号 编 码 
        /// </summary>	
        public string cpartnumber { get; set; }

        /// <summary>
        /// 名 称 
        /// </summary>	
        public string cpartname { get; set; }

        /// <summary>
        /// 辨 识 码 编 码 
        /// </summary>	
        public string ctype { get; set; }

        /// <summary>
        /// 默 认 仓 库 
        /// </summary>	
        public string cdefaultware { get; set; }

        /// <summary>
        /// 默 认 货 位 
        /// </summary>	
        public string cdefaultcargo { get; set; }

        /// <summary>
        /// 版 本 历 史 
        /// </summary>	
        public string cversion { get; set; }

        /// <summary>
        /// 条 码 规 则 
        /// </summary>	
        public string cbarrule { get; set; }

        /// <summary>
        /// 默 认 供 应 商 
        /// </summary>	
        public string cdefaultvendor { get; set; }

        /// <summary>
        /// 体 积  
        /// </summary>	
        public decimal? cvolume { get; set; }

        /// <summary>
        /// 创 建 时 间 
        /// </summary>	
        public DateTime? createtime { get; set; }

        /// <summary>
        /// 创 建 时 间 
        /// </summary>	
        public DateTime? createtimeFROM { get; set; }


        /// <summary>
        /// Text form of the creation time, kept next to the DateTime fields createtime and
        /// createtimeFROM. Because it is a plain string it is never checked as a date, so anything
        /// that filters or sorts by it must parse it first. It does not follow createtime either:
        /// setting one leaves the other unchanged.
        /// </summary>
        public string TXTcreatetime { get; set; }

        /// <summary> 
        /// 创 建 人 
        /// </summary>	
        public string createowner { get; set; }

        /// <summary>
        /// 修 改 时 间 
        /// </summary>	
        public DateTime? lastupdatetime { get; set; }

        /// <summary>
        /// 修 改 人 
        /// </summary>	
        public string lastupdateowner { get; set; }

        /// <summary>
        /// 型 号 
        /// </summary>	
        public decimal? mtype { get; set; }

        /// <summary>
        /// 保 税 料 号 
        /// </summary>	
        public decimal? bonded { get; set; }

        /// <summary>
        /// 失 效 天 数 
        /// </summary>	
        public decimal? exp_days { get; set; }
        /// <summary>
        /// 型 号 代 码 
        /// </summary>	
        public string productcode { get; set; }

        /// <summary>
        /// 箱 数 
        /// </summary>	
        public decimal? boxnum { get; set; }
        /// <summary>
        /// 单 位 
        /// </summary>	
        public string UNIT { get; set; }

        /// <summary>
        /// 是否需要锁定SERIAL号
        /// </summary>	
        public int? NeedSerial { get; set; }

        /// <summary>
        /// 上限安全库存
        /// </summary>	
        public decimal? csafeqtyceiling { get; set; }
    }
}
