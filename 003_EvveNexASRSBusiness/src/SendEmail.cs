/*
 * Builds notification emails and sends them over SMTP. The DBContext-based IntoMail finds the
 * first enabled recipient row for a bill type and the first account row with enablessl == 1. It
 * then builds an HTML body with getBordy and hands everything to the overload that reports errors
 * through ErrorMsg. Both string-based overloads parse a semicolon-separated recipient list in the
 * same way and send one UTF-8 HTML message. One overload turns any exception into a false result.
 * The other lets the exception reach the caller.
 */
using EvveNex.ASRS.DAL;

using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Net;
using System.Text;
namespace EvveNex.ASRS.Business
{
    public class SendEmail
    {
        /// <summary>
        /// Returns false with an empty ErrorMsg when there is no row with isuser == 1 for the bill
        /// type, when its sendpeople is empty, or when no account row has enablessl == 1.
        /// Exceptions from the lookups, body building or port conversion come back as false with
        /// their message.
        /// </summary>
        public static bool IntoMail(DBContext modContext, string BillType, string subj, string ticketcode, ref string ErrorMsg)
        {
            bool result = false;
            // Cleared first, so a false result with an empty message means nothing was configured
            // rather than that a send failed.
            ErrorMsg = "";
            try
            {
                BASE_SENDEMAIL model = modContext.BASE_SENDEMAIL.Where(x => x.isuser == 1 && x.billtype == BillType).FirstOrDefault();

                if (model != null)
                {
                    if (!string.IsNullOrEmpty(model.sendpeople))
                    {
                        BASE_SENDEMAILPELON info = modContext.BASE_SENDEMAILPELON.Where(x => x.enablessl == 1).FirstOrDefault();
                        if (info != null)
                        {
                            string bordys = getBordy(BillType, ticketcode);
                            // The recipient list is the sendpeople text and the port comes from
                            // the prot column. The SSL argument is fixed at false, and the inner
                            // call sets ErrorMsg itself when sending fails.
                            result = IntoMail(info.host, info.email, info.password, "WMS系统发送", model.sendpeople, subj, bordys, Convert.ToInt32(info.prot), false, ref ErrorMsg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                return false;

            }
            return result;
        }
        /// <summary>
        /// Picks the body by bill type. An unknown type gives an empty string, and so does IQCO
        /// when the query returns no rows or null.
        /// </summary>
        private static string getBordy(string billType, string cTicketCode)
        {
            string result = "";
            switch (billType)
            {
                case "IQCI":
                    // The IQCI body is the ticket code followed by fixed text and a link. It needs
                    // no database access.
                    result = cTicketCode + "已质检，请点击下方链接打印条码";
                    result += "</br><a  href='http://203.0.113.31:2319/Layout/Baselayout/MainFrameNew.aspx?RootMenuID=1200&TopPage=FrmTopCompany.aspx&MenuPage=&TopSize=50#'>点击链接</a>";
                    break;
                case "IQCO":
                    DataTable dt = new DataTable();
                    string sql = @"select a.CTICKETCODE,a.PONO,b.POLINE,CINVCODE,CINVNAME,CSPECIFICATIONS,QTYTOTAL from INASN_IA a
                                     left join INASN_IA_D b on a. id=b.id
                                     left join base_part c on b.CINVCODE=c.CPARTNUMBER
                                     where  cticketcode='{0}'";
                    // The ticket code fills the {0} placeholder with single quotes doubled; a null
                    // code becomes an empty string.
                    sql = string.Format(sql, (cTicketCode ?? "").Replace("'", "''"));
                    dt = EvveNex.ASRS.DAL.SqlDBHelp.ExecuteToDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The heading uses PONO from the first row only. Every row then adds one
                        // table row after the header cells, so three rows give three tr elements
                        // before the closing table tag.
                        result = dt.Rows[0]["PONO"].ToString() + "已抛转成功，请质检</br>";
                        result += "<table border='1' cellpadding='0' cellspacing='0'><th>预入库通知单单号</th><th>PO</th><th>PO项次</th><th>料号</th><th>品名</th><th>规格</th><th>总数量</th>";
                        string htmCell = "";
                        string htmAll = "</table>";
                        // The seven placeholders follow the same column order as the seven header
                        // cells above.
                        string plateHtm= "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td></tr>";
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string CTICKETCODE = dt.Rows[i]["CTICKETCODE"].ToString();
                            string PONO = dt.Rows[i]["PONO"].ToString();
                            string POLINE = dt.Rows[i]["POLINE"].ToString();
                            string CINVCODE = dt.Rows[i]["CINVCODE"].ToString();
                            string CINVNAME = dt.Rows[i]["CINVNAME"].ToString();
                            string CSPECIFICATIONS = dt.Rows[i]["CSPECIFICATIONS"].ToString();
                            string QTYTOTAL = dt.Rows[i]["QTYTOTAL"].ToString();
                            // Each value is taken as returned by ToString(), so a DBNull column
                            // gives an empty cell.
                            htmCell += string.Format(plateHtm, CTICKETCODE, PONO, POLINE, CINVCODE, CINVNAME, CSPECIFICATIONS, QTYTOTAL);
                        }
                        result = result + htmCell + htmAll;
                    }
                         break;
                default:
                    break;
            }
            return result;
         }

        /// <summary>
        /// 这里用Web的MailMessage发送EMail，使用authentication认证方式与smtp服务器通信。
        /// </summary>
        /// <param name="smtpserver">smtp服务器，可以是域名或者是IP。</param>
        /// <param name="userName">用户名@域名。</param>
        /// <param name="pwd">密码。</param>
        /// <param name="strfrom">发信方显示的名称。</param>
        /// <param name="strto">收信方。以分号结束，可以给多个收信方发送Email。</param>
        /// <param name="subj">邮件标题。</param>
        /// <param name="bodys">邮件内容。</param>
        /// <param name="SendPort">服务器端口。</param>
        /// <param name="ssl">是否使用SSL加密链接。</param>
        public static bool IntoMail(string smtpserver, string userName, string pwd, string strfrom, string strto, string subj,
            string bodys,int SendPort,bool ssl, ref string ErrorMsg)
        {

            // Any exception, from building the sender address to the send itself, is caught: the
            // method returns false and puts the exception message in ErrorMsg. On success ErrorMsg
            // is left untouched. Subject and body pass through StringEncoding.UTF8Formate first.
            try
            {
                //创建发件人
                System.Net.Mail.MailAddress from = new System.Net.Mail.MailAddress(userName, strfrom);
                //创建邮件
                using System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();

                //邮件标题
                message.Subject = StringEncoding.UTF8Formate(subj);
                //邮件发送者
                message.From = from;
                //邮件地址
                string adr = "";
                //联系人
                string lxr = "";
                // Appending ";" guarantees a trailing empty entry, which the empty check skips. So
                // "a@x;b@y" gives two recipients and an empty string gives none.
                string[] mailto = (strto + ";").Split(';');
                foreach (string s in mailto)
                {
                    if (s != string.Empty)//避免分号导致的空地址
                    {
                        // "Name<a@x>" becomes display name "Name" and address "a@x " with the '>'
                        // turned into a space. An entry without '<' gets IndexOf -1, so
                        // Substring(0) keeps the whole entry. An entry starting with '<' also
                        // takes the else branch and loses that first character.
                        if (s.IndexOf('<') > 0)
                        {
                            lxr = s.Substring(0, s.IndexOf('<'));
                            adr = s.Substring(s.IndexOf('<') + 1).Replace('>', ' ');
                        }
                        else
                        {
                            lxr = string.Empty;
                            adr = s.Substring(s.IndexOf('<') + 1).Replace('>', ' ');
                        }
                        // A malformed address makes the MailAddress constructor throw, which ends
                        // the whole send and lands in the catch below.
                        message.To.Add(new System.Net.Mail.MailAddress(adr, lxr));
                    }
                }

                //邮件内容
                message.Body = StringEncoding.UTF8Formate(bodys);
                message.BodyEncoding = System.Text.Encoding.UTF8;
                // The body is sent as HTML, which the table and link built by getBordy rely on.
                message.IsBodyHtml = true;
                message.Priority = System.Net.Mail.MailPriority.Normal;
                //创建smtpclient对象
                using System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                //邮件服务器地址
                client.Host = smtpserver;
                //客户端对象，服务器端口默认25
                client.Port = SendPort;
                //证确连接到SMTP服务器
                client.UseDefaultCredentials = false;
                //是否使用SSL加密链接，gmail需要，一般不需要
                client.EnableSsl = ssl;
                //会话认证认证
                client.Credentials = new System.Net.NetworkCredential(userName, pwd);
                //设置邮件传输方式
                client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                //发送邮件
                client.Send(message);
                // Reached only when Send returns without throwing.
                return true;
            }
            catch (Exception ex)
            {
                //记录发送错误信息

                ErrorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 这里用Web的MailMessage发送EMail，使用authentication认证方式与smtp服务器通信。
        /// </summary>
        /// <param name="smtpserver">smtp服务器，可以是域名或者是IP。</param>
        /// <param name="userName">用户名@域名。</param>
        /// <param name="pwd">密码。</param>
        /// <param name="strfrom">发信方显示的名称。</param>
        /// <param name="strto">收信方。以分号结束，可以给多个收信方发送Email。</param>
        /// <param name="subj">邮件标题。</param>
        /// <param name="bodys">邮件内容。</param>
        /// <param name="SendPort">服务器端口。</param>
        /// <param name="ssl">是否使用SSL加密链接。</param>
        public static bool IntoMail(string smtpserver, string userName, string pwd, string strfrom, string strto, string subj,
            string bodys, int SendPort, bool ssl)
        {
            // Uses the same recipient parsing and SMTP settings as the overload above, but subject
            // and body are used unchanged. Exceptions are rethrown, so this overload either
            // returns true or throws.
            try
            {
                //创建发件人
                System.Net.Mail.MailAddress from = new System.Net.Mail.MailAddress(userName, strfrom);
                //创建邮件
                using System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();

                //邮件标题
                message.Subject = subj;
                //邮件发送者
                message.From = from;
                //邮件地址
                string adr = "";
                //联系人
                string lxr = "";
                // Same splitting as above: the added ";" leaves a trailing empty entry that the
                // check below skips.
                string[] mailto = (strto + ";").Split(';');
                foreach (string s in mailto)
                {
                    if (s != string.Empty)//避免分号导致的空地址
                    {
                        // Same split as above: the text before '<' becomes the display name, and
                        // everything after it becomes the address, with '>' replaced by a space.
                        if (s.IndexOf('<') > 0)
                        {
                            lxr = s.Substring(0, s.IndexOf('<'));
                            adr = s.Substring(s.IndexOf('<') + 1).Replace('>', ' ');
                        }
                        else
                        {
                            lxr = string.Empty;
                            adr = s.Substring(s.IndexOf('<') + 1).Replace('>', ' ');
                        }
                        message.To.Add(new System.Net.Mail.MailAddress(adr, lxr));
                    }
                }

                //邮件内容
                message.Body = bodys;
                // The body is sent as UTF-8 HTML, the same as in the overload above.
                message.BodyEncoding = System.Text.Encoding.UTF8;
                message.IsBodyHtml = true;
                message.Priority = System.Net.Mail.MailPriority.Normal;
                //创建smtpclient对象
                using System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                //邮件服务器地址
                client.Host = smtpserver;
                //客户端对象，服务器端口默认25
                client.Port = SendPort;
                //证确连接到SMTP服务器
                client.UseDefaultCredentials = false;
                //是否使用SSL加密链接，gmail需要，一般不需要
                client.EnableSsl = ssl;
                //会话认证认证
                client.Credentials = new System.Net.NetworkCredential(userName, pwd);
                //设置邮件传输方式
                client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                //发送邮件
                client.Send(message);
                return true;
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so callers see the exception from
                // MailAddress or Send.
                throw;
            }
        }

    }
}
