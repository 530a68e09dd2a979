using System;

namespace EvveNex.WMS.DAL.Model.Base
{
    /// <summary>
    /// Holds one user's language choice for a project, with the time of login; all text fields may
    /// be null and LoginTime defaults to DateTime.MinValue.
    /// </summary>
    public class Base_UserLanguage
    {
        public string ID { get; set; }
        /// <summary>
        /// 登录账号
        /// </summary>
        public string UserNo { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        public string Project { get; set; }

        /// <summary>
        /// 语言ID
        /// </summary>
        public string LanguageId { get; set; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
