/*
 * Checks report queries, a report-filling procedure, notification mail and the Excel export button
 * on rows seeded under the random prefix k. The mail test sends through configured accounts to a
 * local sink. Mail then finds the sink's .eml files under .run/test/mail beside the solution file
 * and decodes their headers and base64 body. The export test runs a full System.Web page lifecycle
 * inside a separate AppDomain through PageRunner and returns the content type and everything
 * written.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvveNex.ASRS.Business;
using EvveNex.ASRS.Business.Import;
using EvveNex.ASRS.Business.Report;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.DAL;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>Reports, notification mail and the Excel export button (J23, J24, J26).</summary>
    public class ReportMailExportTests
    {
        private readonly string k = "R" + Guid.NewGuid().ToString("N").Substring(0, 9);

        [Fact]
        public void ReportsShowTheBillsOfTheirDayLineAndUser()
        {
            // Seeds one line with its location, inbound lines of 5 on the first day and 3 on the
            // next, and outbound lines of 2 on the first day and 7 two days later, all for part
            // k+C.
            Sql(@"
                insert into BASE_LINE_LIST (id, lineid, linename) values (@p0, @p1, @p2);
                insert into BASE_LINE_INFO (id, cpositioncode, lineid) values (@p0, @p3, @p1);
                insert into INASSIT (id, cticketcode) values (@p4, @p5);
                insert into INBILL (id, cticketcode, itype, inassit_id, dcreatetime) values (@p6, @p7, 46, @p4, '2031-03-04');
                insert into INBILL_D (ids, id, cinvcode, iquantity, cpositioncode, dindate)
                    values (@p8, @p6, @p9, 5, @p3, '2031-03-04 10:00'), (@p10, @p6, @p9, 3, @p3, '2031-03-05');
                insert into OUTBILL (id, cticketcode, otype, dcreatetime) values (@p11, @p12, 202, '2031-03-04 22:00'), (@p13, @p14, 202, '2031-03-06');
                insert into OUTBILL_D (ids, id, cinvcode, iquantity, cpositioncode, doutdate)
                    values (@p15, @p11, @p9, 2, @p3, '2031-03-04 11:00'), (@p16, @p13, @p9, 7, @p3, '2031-03-06');
                insert into WARN_TEMP_STOCK_INFO (id, createuser, createdate) values (@p0, 'WMS', GETDATE());",
                k, k + "L", "Line" + k, k + "P", k + "A", k + "TA", k + "I", k + "IB", k + "I1", k + "C", k + "I2", k + "O", k + "OB", k + "X", k + "XB", k + "O1", k + "X1");
            var q = new ReportQuery();
            int count;
            // Filtered to assist ticket k+TA, type "46", part k+C and a single day, only the line
            // of 5 matches, not the 3 of the next day.
            DataTable dt = q.GetInassitReportList(null, k + "TA", null, "46", "2031-03-04", "2031-03-04", null, null, k + "C", null, 1, 10, out count);
            Assert.Equal(1, count);
            Assert.Equal(k + "IB", dt.Rows[0]["cticketcode"]);
            Assert.Equal(5m, dt.Rows[0]["iquantity"]);

            dt = q.GetLineWorkReportList("2031-03-04", "Line" + k, 1, 10, out count);
            Assert.Equal(1, count);
            // The first day shows one inbound line of 5 and one outbound line of 2. Each cell goes
            // through decimal and "0" formatting so that whole numbers compare as text.
            Assert.Equal("1 5 1 2", string.Join(" ", new[] { "InLines", "InQty", "OutLines", "OutQty" }.Select(c => Convert.ToDecimal(dt.Rows[0][c]).ToString("0"))));

            // Over the three days the procedure writes both inbound lines and the outbound 2 for
            // user k, but not the 7 dated after the range. The prefix k is cut from ticket codes
            // so the expected text is fixed.
            new GET_INANDOUTBILLINFO { P_BeginDate = new DateTime(2031, 3, 3), P_EndDate = new DateTime(2031, 3, 5), P_UserNo = k }.Execute();
            dt = Rows("select billtype, cticketcode, iquantity from RPT_INANDOUTBILLINFO where userno = @p0 and cinvcode = @p1 order by billtype, iquantity", k, k + "C");
            Assert.Equal("IN IB 3;IN IB 5;OUT OB 2", string.Join(";", dt.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1].ToString().Substring(k.Length) + " " + Convert.ToDecimal(r[2]).ToString("0"))));

            Assert.True(new ReportDataSource().StockWareCount());
        }

        [Fact]
        public void MailOfInboundAndOutboundBillTypesReachesItsRecipients()
        {
            // Replaces the mail settings with one sender account pointing at the sink. IQCI gets
            // one recipient; IQCO gets a named address and a plain one, separated by ';'.
            Sql(@"
                delete from BASE_SENDEMAIL where billtype in ('IQCI', 'IQCO');
                delete from BASE_SENDEMAILPELON;
                insert into BASE_SENDEMAILPELON (email, host, prot, password, enablessl) values (@p0, '127.0.0.1', 14325, 'pw', 1);
                insert into BASE_SENDEMAIL (billtype, isuser, sendpeople) values ('IQCI', 1, @p1), ('IQCO', 1, @p2);
                insert into INASN_IA (id, CTICKETCODE, PONO) values (@p3, @p4, @p5);
                insert into INASN_IA_D (ids, id, POLINE, CINVCODE, CINVNAME, QTYTOTAL) values (@p3, @p3, '10', @p6, N'螺丝', 5);",
                k + "@wms.local", "a" + k + "@x.local", "张三<b" + k + "@x.local>;c" + k + "@x.local", k, k + "IA", k + "PO", k + "C");
            string err = "";
            using (var db = new DBContext())
            {
                // err is passed as the assertion message, so a false result shows why sending
                // failed.
                Assert.True(SendEmail.IntoMail(db, "IQCI", "入库" + k, k + "IN", ref err), err);
                Assert.True(SendEmail.IntoMail(db, "IQCO", "出库" + k, k + "IA", ref err), err);
            }
            string i = Mail("a" + k), o = Mail("b" + k);
            Assert.Contains("From: \"WMS系统发送\" <" + k + "@wms.local>", i);
            Assert.Contains("Subject: 入库" + k, i);
            Assert.Contains(k + "IN已质检", i);
            // The "name<address>" entry comes out as a quoted display name, and the entries are
            // joined with ", ".
            Assert.Contains("To: \"张三\" <b" + k + "@x.local>, c" + k + "@x.local", o);
            Assert.Contains("Subject: 出库" + k, o);
            Assert.Contains(k + "PO已抛转成功", o);
            Assert.Contains("<td>" + k + "IA</td><td>" + k + "PO</td><td>10</td><td>" + k + "C</td><td>螺丝</td>", o);

            // the overload without ErrorMsg sends from the account, showing strfrom as the name
            Assert.True(SendEmail.IntoMail("127.0.0.1", k + "@wms.local", "pw", "WMS", "d" + k + "@x.local", "s", "b", 14325, false));
            Assert.Contains("From: \"WMS\" <" + k + "@wms.local>", Mail("d" + k));
        }

        /// <summary>The mail the sink kept for recipient to: headers with encoded words decoded, then the body.</summary>
        private static string Mail(string to)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binaries' directory until it reaches the folder holding the
            // solution file.
            while (!File.Exists(Path.Combine(dir, "EvveNex.sln")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
            }
            // Single requires exactly one stored mail naming the recipient, so each test's unique
            // k keeps its mails apart.
            string eml = Directory.GetFiles(Path.Combine(dir, ".run", "test", "mail"), "*.eml").Select(File.ReadAllText).Single(t => t.Contains(to + "@"));
            int split = eml.IndexOf("\r\n\r\n");
            // Decodes Q-encoded words: '_' is a space, "=XX" is a hex byte, and other characters
            // are taken as bytes; the bytes are then read as UTF-8. For example, "a_b=3Dc" becomes
            // "a b=c".
            string head = Regex.Replace(eml.Substring(0, split), @"=\?utf-8\?Q\?(.*?)\?=", m => Encoding.UTF8.GetString(Regex.Matches(m.Groups[1].Value.Replace('_', ' '), "=([0-9A-F]{2})|.")
                .Cast<Match>().Select(c => c.Groups[1].Success ? Convert.ToByte(c.Groups[1].Value, 16) : (byte)c.Value[0]).ToArray()), RegexOptions.IgnoreCase);
            // Headers end at the first blank line, and everything after it is taken as one base64
            // UTF-8 body.
            return head + Encoding.UTF8.GetString(Convert.FromBase64String(eml.Substring(split + 4)));
        }

        /// <summary>
        /// Raising the button's postback in OnLoad makes it export on a plain request with no form
        /// post. The empty VerifyRenderingInServerForm keeps Page from throwing when the grid
        /// renders outside a server form.
        /// </summary>
        private class ExportPage : Page
        {
            public ExcelButton Button;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                RaisePostBackEvent(Button, "");
            }

            public override void VerifyRenderingInServerForm(Control control)
            {
            }
        }

        /// <summary>
        /// Runs the page in an application domain of its own: once a page has run, System.Web answers
        /// ConfigurationManager's calls, and the other tests would no longer find their settings.
        /// </summary>
        private class PageRunner : MarshalByRefObject
        {
            public string[] Run(string k)
            {
                // Three columns: a visible bound one, a hidden bound one and a template field. The
                // expected workbook shows only the visible column plus the button's block column
                // built from qty.
                var grid = new GridView { ID = "grid", AutoGenerateColumns = false };
                grid.Columns.Add(new BoundField { DataField = "code", HeaderText = "编码" });
                grid.Columns.Add(new BoundField { DataField = "hidden", HeaderText = "Hidden", Visible = false });
                grid.Columns.Add(new TemplateField { HeaderText = "T" });
                var button = new ExcelButton { ID = "export", GridID = "grid", ExcelName = "报表" };
                button.BlockList.Add(new Block { Key = "数量", value = "qty", seq = "2" });
                button.GetExportToExcelSource += () =>
                {
                    var t = new DataTable();
                    t.Columns.Add("code");
                    t.Columns.Add("hidden");
                    t.Columns.Add("qty");
                    t.Rows.Add(k + "A", "h1", "5");
                    t.Rows.Add(k + "B", "h2", "7");
                    return t;
                };
                var page = new ExportPage { Button = button };
                page.Controls.Add(grid);
                page.Controls.Add(button);
                var writer = new StringWriter();
                // The response writes into the StringWriter, so the whole output can be returned
                // as a string.
                var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(writer));
                page.ProcessRequest(context);
                return new[] { context.Response.ContentType, writer.ToString() };
            }
        }

        [Fact]
        public void ExcelButtonStreamsTheVisibleColumnsWithTheRowsOfItsEvent()
        {
            // PageRunner derives from MarshalByRefObject, so the call runs inside the new domain
            // through a proxy. The finally block unloads that domain even when Run throws.
            AppDomain domain = AppDomain.CreateDomain("page", null, AppDomain.CurrentDomain.SetupInformation);
            string[] result;
            try
            {
                result = ((PageRunner)domain.CreateInstanceAndUnwrap(typeof(PageRunner).Assembly.FullName, typeof(PageRunner).FullName)).Run(k);
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            // Mono's Response.End outside a hosted application does not abort, so the page renders after the workbook
            string text = result[1];
            // The workbook is the text up to the first "</table>", with whitespace removed so the
            // grid's indentation does not matter; EndsWith ignores whatever precedes the header
            // row.
            string book = Regex.Replace(text.Substring(0, text.IndexOf("</table>")), @"\s+", "");
            Assert.Equal("application/vnd.ms-excel", result[0]);
            Assert.EndsWith("<tr><thscope=\"col\">编码</th><thscope=\"col\">数量</th></tr><tr><td>" + k + "A</td><td>5</td></tr><tr><td>" + k + "B</td><td>7</td></tr>", book);
        }
    }
}
