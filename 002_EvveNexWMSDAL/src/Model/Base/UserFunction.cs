namespace EvveNex.WMS.DAL.Model.Base
{
    /// <summary>
    /// Grants one function (FuncNo, FuncName) to one login account (UserNo), so a user with several
    /// functions has several rows.
    /// </summary>
    public class UserFunction
    {

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 登陆账号
        /// </summary>
        public string UserNo { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// FuncNo
        /// </summary>
        public string FuncNo { get; set; }

        /// <summary>
        /// 功能模块名称
        /// </summary>
        public string FuncName { get; set; }

        /// <summary>
        /// Extend1
        /// </summary>
        public string Extend1 { get; set; }
        

        public string Modno { get; set; }


    }
}
