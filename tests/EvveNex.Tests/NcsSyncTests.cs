/*
 * Runs the inbound and outbound notice sync jobs and the stock comparison against a service whose
 * request log is ncs-store.jsonl and whose stock answer is ncs-stock.json, both under .run/test.
 * Each test keys rows by an eight-character prefix p and a random six-digit ERP code. Sync tests
 * insert notices with their bills, run a pass, and then read back the notice and bill statuses
 * together with the BASE_INTERFACELOG entry whose body carries the notice number. The stock test
 * writes the answer file first and then reads RPT_STOCK_DISCREPENCY rows created today.
 */
using System;
using System.IO;
using System.Linq;
using EvveNex.ExternalService.NCS;
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>The NCS jobs (J7-J9) against the NCS stand-in test.sh starts, on rows keyed by a unique prefix p.</summary>
    public class NcsSyncTests
    {
        readonly string p = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Next(100000, 999999) always yields six digits. Notices carry this value as cerpcode, and
        /// it is sent as Docentry.
        /// </summary>
        readonly int erp = new Random().Next(100000, 999999);

        /// <summary>The stand-in's files, in .run/test of the repository root.</summary>
        static string RunFile(string name)
        {
            // Walks up from the test binary folder until it finds EvveNex.sln; if the file is
            // never found, dir becomes null and the loop throws.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "EvveNex.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, ".run", "test", name);
        }

        static string Val(string sql, object param)
        {
            // Joins every returned value with commas, so no rows give an empty string, which State
            // shows as an empty log part.
            return string.Join(",", DapperHelper.Query<string>(sql, param));
        }

        /// <summary>Inbound notice p+n (status st, ERP code, with lines when lines) with bill p+n+B (status 1) receiving 6 of 10.</summary>
        void InNotice(string n, string st, bool lines)
        {
            // One batch shares @id: the bill is id+'B', its line is id+'B1' receiving 6, and the
            // part is id+'M'. The optional notice line orders 10 of the same part.
            DapperHelper.Execute(@"insert into INASN (id, cticketcode, cerpcode, itype, cstatus, dcreatetime, DocDueDate, cvendercode) values (@id, @id, @erp, '46', @st, '2000-01-01', getdate(), 'V1');
                insert into INBILL (id, casnid, cstatus, dindate, dcreatetime) values (@id + 'B', @id, '1', getdate(), getdate());
                insert into INBILL_D (ids, id, cinvcode, iquantity, cerpcodeline) values (@id + 'B1', @id + 'B', @id + 'M', 6, '1')", new { id = p + n, erp, st });
            if (lines)
            {
                DapperHelper.Execute("insert into INASN_D (ids, id, LineID, cinvcode, cinvname, iquantity, cerpcodeline) values (@id + '1', @id, 1, @id + 'M', 'motor', 10, '1')", new { id = p + n });
            }
        }

        /// <summary>Outbound notice p+n (status st) with line 5 of p+n+M and bill p+n+B (status 2) shipping them.</summary>
        void OutNotice(string n, string st)
        {
            DapperHelper.Execute(@"insert into OUTASN (id, cticketcode, cerpcode, itype, cstatus, dcreatetime, DocDueDate, cclientcode) values (@id, @id, @erp, 202, @st, '2000-01-01', getdate(), 'C1');
                insert into OUTASN_D (ids, id, lineid, cinvcode, iquantity, cerpcodeline, cso, isoline) values (@id + '1', @id, 1, @id + 'M', 5, '1', '77', 2);
                insert into OUTBILL (id, coutasnid, cstatus, dindate, daudittime, dcreatetime) values (@id + 'B', @id, '2', getdate(), getdate(), getdate());
                insert into OUTBILL_D (ids, id, cinvcode, iquantity, cerpcodeline) values (@id + 'B1', @id + 'B', @id + 'M', 5, '1')", new { id = p + n, erp, st });
        }

        /// <summary>Status of the notice and of its bill, and the result codes logged for it.</summary>
        string State(string head, string bill, string method, string n)
        {
            // The result reads "notice status|bill status|log". The log part holds TYPEID and the
            // first 10 characters of ERRORMSG, and entries are matched by the WmsNo JSON field
            // inside BO.
            return Val("select cstatus from " + head + " where id = @id", new { id = p + n }) + "|" + Val("select cstatus from " + bill + " where id = @id", new { id = p + n + "B" })
                + "|" + Val("select TYPEID + ':' + substring(ERRORMSG, 1, 10) from BASE_INTERFACELOG where METHODNAME = @method and BO like @bo", new { method, bo = "%\"WmsNo\":\"" + p + n + "\"%" });
        }

        [Fact]
        public void InboundNoticeIsReportedAndMarkedSynced()
        {
            InNotice("I", "3", true);
            // an older notice whose ERP code is not a number can't be sent; the pass goes on past it
            InNotice("J", "3", true);
            DapperHelper.Execute("update INASN set cerpcode = 'X' + cerpcode, dcreatetime = '1999-01-01' where id = @id", new { id = p + "J" });
            new InAsnSync().InAsnAotoSync();
            // A sent notice moves to status 7 and its bill to 2, with a type 5 log whose body
            // starts with Code 1; notice J keeps 3 and 1 and has no log.
            Assert.Equal("7|2|5:{\"Code\":\"1", State("INASN", "INBILL", "WS_INASN_COMPLETE", "I"));
            Assert.Equal("3|1|", State("INASN", "INBILL", "WS_INASN_COMPLETE", "J"));
            // Single makes the test fail unless exactly one logged request names notice I.
            string sent = File.ReadAllLines(RunFile("ncs-store.jsonl")).Single(l => l.Contains("\"WMSNO\":\"" + p + "I\""));
            Assert.Contains("\"Docentry\":\"" + erp + "\"", sent);
            // Quantity is the notice line's 10 and Quantity_InBound is the bill line's 6.
            Assert.Contains("\"Quantity\":\"10\",\"Quantity_InBound\":\"6\",\"Whscode\":\"101\"", sent);
        }

        [Fact]
        public void NoticeWithoutLinesIsRefusedAndStaysUnsynced()
        {
            InNotice("R", "3", false);
            new InAsnSync().InAsnAotoSync();
            // Without INASN_D lines, the logged answer starts with Code 0 and both statuses stay
            // unchanged.
            Assert.Equal("3|1|5:{\"Code\":\"0", State("INASN", "INBILL", "WS_INASN_COMPLETE", "R"));
            Assert.False(new InAsnSync().InAsnSyncById(p + "R", out string msg));
            Assert.Equal("INASN 1 (" + p + "R): Detaile holds no INASN_DF", msg);
            // An id with no INASN row gives the not-found message.
            Assert.False(new InAsnSync().InAsnSyncById(p + "X", out msg));
            Assert.Equal("入库通知单不存在！", msg);
        }

        [Fact]
        public void OutboundNoticesAreReportedAndMarkedSynced()
        {
            OutNotice("O", "3");
            OutNotice("P", "2");
            // an older notice whose bill has no audit time can't be sent; the pass goes on past it
            OutNotice("Q", "3");
            DapperHelper.Execute("update OUTASN set dcreatetime = '1999-01-01' where id = @id; update OUTBILL set daudittime = NULL where id = @id + 'B'", new { id = p + "Q" });
            new OutAsnSync().OutAsnAotoSync();
            // A sent outbound notice moves to 7 and its bill to 3, with a type 8 log starting with
            // Code 1.
            Assert.Equal("7|3|8:{\"Code\":\"1", State("OUTASN", "OUTBILL", "WS_OUTASN_COMPLETE", "O"));
            Assert.Equal("3|2|", State("OUTASN", "OUTBILL", "WS_OUTASN_COMPLETE", "Q"));
            // The status-2 notice is left alone by the automatic pass, yet OutAsnSyncById sends it
            // and brings it to the same end state.
            Assert.Equal("2|2|", State("OUTASN", "OUTBILL", "WS_OUTASN_COMPLETE", "P"));
            Assert.True(new OutAsnSync().OutAsnSyncById(p + "P", out string msg), msg);
            Assert.Equal("7|3|8:{\"Code\":\"1", State("OUTASN", "OUTBILL", "WS_OUTASN_COMPLETE", "P"));
            string sent = File.ReadAllLines(RunFile("ncs-store.jsonl")).Single(l => l.Contains("\"WMSNO\":\"" + p + "O\""));
            // Baseentry and Baseline come from the line's cso 77 and isoline 2.
            Assert.Contains("\"Baseentry\":\"77\",\"Baseline\":\"2\",\"Itemcode\":\"" + p + "OM\"", sent);
        }

        [Fact]
        public void StockDifferencesAreListedForToday()
        {
            // In warehouse 101, S1 has two rows totalling 8 under two names, S2 has 4, S3 has 7
            // and S5 has 0; warehouse 102 holds 9 of S2. The answer file gives 101 stock of S1 10,
            // S2 4 and S4 6.
            DapperHelper.Execute(@"insert into STOCK_CURRENT (id, cwarehousecode, cinvcode, cinvname, iqty) values
                (@p + '1', '101', @p + 'S1', 'one', 5), (@p + '2', '101', @p + 'S1', 'one (old name)', 3), (@p + '3', '101', @p + 'S2', 'two', 4), (@p + '4', '101', @p + 'S3', 'three', 7), (@p + '5', '101', @p + 'S5', 'five', 0),
                (@p + '6', '102', @p + 'S2', 'two', 9)", new { p });
            File.WriteAllText(RunFile("ncs-stock.json"), "[" + string.Join(",", new[] { "S1\",\"SAPQty\":10", "S2\",\"SAPQty\":4", "S4\",\"ItemName\":\"four\",\"SAPQty\":6" }
                .Select(s => "{\"Whscode\":\"101\",\"ItemCode\":\"" + p + s + "}")) + "]");
            // Expected differences are ERP minus WMS: S1 10 - 8 = 2, S2 in 102 is 0 - 9, S3 is 0 -
            // 7, and S4 is 6 - 0 with its name taken from the answer. S2 in 101 and S5 balance, so
            // neither is listed.
            new StockCompare().CompareAllFromErp();
            // S1 is compared in whole under either name; S2 of warehouse 102 against no ERP stock there
            Assert.Equal(new[] { "S1 one 101 10 8 2", "S2 two 102 0 9 -9", "S3 three 101 0 7 -7", "S4 four 101 6 0 6" },
                DapperHelper.Query<Rrt_Stock_Discrepency>("select * from RPT_STOCK_DISCREPENCY where cpartnumber like @p and create_time >= cast(getdate() as date)", new { p = p + "%" })
                .Select(r => string.Format("{0} {1} {2} {3:0} {4:0} {5:0}", r.cpartnumber.Substring(p.Length), r.cpartname, r.warehouseid, r.ebs_stock_qty, r.wms_stock_qty, r.discrepency_qty)).OrderBy(s => s));
            // A single-part compare returns one row per part: S1 differs by 2, and S2 returns only
            // its warehouse 101 row with 0.
            Assert.Equal("S1 2", new StockCompare().CompareStockByCeriaFromErp(p + "S1").Select(r => r.cpartnumber.Substring(p.Length) + " " + r.discrepency_qty.ToString("0")).Single());
            Assert.Equal("S2 101 0", new StockCompare().CompareStockByCeriaFromErp(p + "S2").Select(r => r.cpartnumber.Substring(p.Length) + " " + r.warehouseid + " " + r.discrepency_qty.ToString("0")).Single());
        }
    }
}
