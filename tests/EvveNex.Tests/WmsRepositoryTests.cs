/*
 * Checks the WMS repository queries, SqlRepository and PageSpliter against a live database through
 * DapperHelper. Each test inserts rows whose ids and codes start with the per-instance prefix p,
 * and filters or strips by that prefix so that other rows do not show. Helpers such as Plc and
 * Positions return the total followed by the ids with p removed, so each assert compares one short
 * string array such as {"3", "1", "2"}.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DapperExtensions;
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using EvveNex.WMS.DAL.Model.Base;
using EvveNex.WMS.DAL.Model.Report;
using EvveNex.WMS.Repository.Base;
using EvveNex.WMS.Repository.OUT;
using EvveNex.WMS.Repository.RD;
using EvveNex.WMS.Repository.Report;
using EvveNex.WMS.Repository.Stock;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>The WMS repositories' queries (J11) on rows each test inserts, keyed by a unique prefix p.</summary>
    public class WmsRepositoryTests
    {
        /// <summary>
        /// 10 hex characters from a new Guid, fresh for each test because xUnit creates one
        /// instance per test.
        /// </summary>
        readonly string p = Guid.NewGuid().ToString("N").Substring(0, 10);

        void Sql(string sql)
        {
            // Passes p as the only parameter, so SQL given here may use @p and nothing else.
            DapperHelper.Execute(sql, new { p });
        }

        string[] Plc(V_PLC_CMD_MST w, int pageSize = 10, int pageIndex = 1)
        {
            // Scopes every report call to this test's line p.
            w.lineID = p;
            int total;
            string[] ids = new ReportRepository().GetPLCCmdList(w, pageSize, pageIndex, out total).Select(r => r.ID.Substring(p.Length)).ToArray();
            return new[] { total.ToString() }.Concat(ids).ToArray();
        }

        void AddPlcCommands()
        {
            // Three commands, run on 5 Jan, at 23:59:59 on 6 Jan and at 00:00:00 on 7 Jan; the
            // third's cmdSno starts with X rather than p.
            Sql("insert into PLC_CMD_MST (ID, lineID, cmdSno, cmdMode, siteNo, positionCode, topositionCode, result, runTime) values "
                + "(@p+'1', @p, @p+'1', '1', 'S1', @p+'A', @p+'B', '1', '2020-01-05 10:00:00'), "
                + "(@p+'2', @p, @p+'2', '2', 'S2', @p+'C', @p+'D', '0', '2020-01-06 23:59:59'), "
                + "(@p+'3', @p, 'X'+@p, '9', 'S3', @p+'E', @p+'F', '1', '2020-01-07 00:00:00')");
        }

        [Fact]
        public void PlcCommandReportPagesNewestRunFirstWithModeNames()
        {
            AddPlcCommands();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The name expected for mode '2' is the zh-CN one, so the culture is set here and
                // restored in finally for later tests on the thread.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
                int total;
                // Page 1 of size 2 holds the newest runs first, rows 3 and 2, while total counts
                // all 3.
                V_PLC_CMD_MST[] page = new ReportRepository().GetPLCCmdList(new V_PLC_CMD_MST { lineID = p }, 2, 1, out total).ToArray();
                Assert.Equal(3, total);
                Assert.Equal(new[] { p + "3", p + "2" }, page.Select(r => r.ID));
                // Mode 9 has no name and shows its code instead.
                Assert.Equal(new[] { "9", "出库" }, page.Select(r => r.cmdModeName));
                Assert.Equal(new[] { "3", "1" }, Plc(new V_PLC_CMD_MST(), 2, 2));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PlcCommandReportFilters()
        {
            AddPlcCommands();
            // The prefix p matches rows 1 and 2 but not 'X'+p, which contains p without starting
            // with it.
            Assert.Equal(new[] { "2", "2", "1" }, Plc(new V_PLC_CMD_MST { cmdSno = p }));
            Assert.Equal(new[] { "1", "1" }, Plc(new V_PLC_CMD_MST { positionCode = p + "A" }));
            Assert.Equal(new[] { "1", "2" }, Plc(new V_PLC_CMD_MST { topositionCode = p + "D" }));
            Assert.Equal(new[] { "1", "2" }, Plc(new V_PLC_CMD_MST { cmdMode = "2" }));
            Assert.Equal(new[] { "1", "3" }, Plc(new V_PLC_CMD_MST { siteNo = "S3" }));
            // With both dates set to 6 Jan, row 2 at 23:59:59 is inside and row 3 at midnight on 7
            // Jan is out, so the end date covers its whole day.
            Assert.Equal(new[] { "1", "2" }, Plc(new V_PLC_CMD_MST { starttime = "2020-01-06", endtime = "2020-01-06" }));
            Assert.Equal(new[] { "1", "2" }, Plc(new V_PLC_CMD_MST { result = "0" }));
        }

        [Fact]
        public void CommandErrorReportFiltersAndPages()
        {
            Sql("insert into CMD_MST_Error (id, lineid, errorcode, hexerrorcode, errormsg, createtime) values "
                + "(@p+'1', @p, '26', '1A', 'motor stalled', '2020-02-01 08:00:00'), "
                + "(@p+'2', @p, '43', '2B', 'sensor', '2020-02-02 23:59:59.500'), "
                + "(@p+'3', @p, '60', '3C', 'sensor', '2020-02-03 00:00:00')");
            Func<string, string, string, string, int, string[]> errors = (from, to, code, msg, page) =>
            {
                int total;
                string[] ids = new ReportRepository().GetCMDMSTErrorList(p, from, to, code, msg, 2, page, out total).Select(r => r.id.Substring(p.Length)).ToArray();
                return new[] { total.ToString() }.Concat(ids).ToArray();
            };
            // Newest createtime comes first: rows 3 and 2 on page 1, row 1 on page 2.
            Assert.Equal(new[] { "3", "3", "2" }, errors(null, null, null, null, 1));
            Assert.Equal(new[] { "3", "1" }, errors(null, null, null, null, 2));
            // 23:59:59.500 on 2 Feb still falls within an end date of 2 Feb.
            Assert.Equal(new[] { "1", "2" }, errors("2020-02-02", "2020-02-02", null, null, 1));
            // 'B' appears only in row 2's hexerrorcode 2B and in none of the errorcodes.
            Assert.Equal(new[] { "1", "2" }, errors(null, null, "B", null, 1));
            // 'motor' is part of row 1's message only; rows 2 and 3 both read 'sensor'.
            Assert.Equal(new[] { "1", "1" }, errors(null, null, null, "motor", 1));
        }

        /// <summary>
        /// Parts a and b have BASE_PART rows with 10 and 5 expiry days, and part c has stock but no
        /// BASE_PART row. Location 1 holds b on pallet P1 and c without a pallet, location 2 holds
        /// a on P2, location 3 holds only a zero-quantity row of b, and the flat store's F holds 6
        /// of a and 7 of b, all created 2020-03-01.
        /// </summary>
        void AddStock()
        {
            // warehouse p (automated store) with locations p1..p3, flat store p+'F' with location pF
            Sql("insert into BASE_WAREHOUSE (id, cwareid, cdefine2) values (@p, @p, '0'), (@p+'F', @p+'F', '1'); "
                + "insert into BASE_CARGOSPACE (id, cpositioncode, warehouseid, ctype, cusetype) values "
                + "(@p+'1', @p+'1', @p, 'T1', '1'), (@p+'2', @p+'2', @p, 'T2', '2'), (@p+'3', @p+'3', @p, 'T1', '3'), (@p+'F', @p+'F', @p+'F', 'T1', '1'); "
                + "insert into BASE_PART (id, cpartnumber, calias, productcode, cspecifications, exp_days) values "
                + "(@p+'a', @p+'a', 'alias', @p+'PC', 'spec red', 10), (@p+'b', @p+'b', 'alias', NULL, 'spec blue', 5); "
                + "insert into STOCK_CURRENT (id, cwarehousecode, cpositioncode, cinvcode, iqty, palletcode, createtime) values "
                + "(@p+'1', @p, @p+'1', @p+'b', 3, @p+'P1', '2020-03-01'), (@p+'2', @p, @p+'2', @p+'a', 4, @p+'P2', '2020-03-01'), "
                + "(@p+'0', @p, @p+'1', @p+'c', 5, NULL, '2020-03-01'), (@p+'9', @p, @p+'3', @p+'b', 0, NULL, '2020-03-01'), "
                + "(@p+'F1', @p+'F', @p+'F', @p+'a', 6, NULL, '2020-03-01'), (@p+'F2', @p+'F', @p+'F', @p+'b', 7, NULL, '2020-03-01')");
        }

        string[] Positions(V_STOCK_POSTITON w, int pageSize = 10, int pageIndex = 1)
        {
            // Scopes the query to warehouse p, which leaves the flat store out.
            w.wareid = p;
            int total;
            string[] codes = new StockRepository().GetAllStockCurrentPosition(w, pageSize, pageIndex, out total).Select(r => r.cpositioncode.Substring(p.Length)).ToArray();
            return new[] { total.ToString() }.Concat(codes).ToArray();
        }

        [Fact]
        public void StockPositionsPageByUsageAndFilter()
        {
            AddStock();
            // All three locations are counted, location 3 included even though its only row has
            // quantity 0; page 1 of size 2 holds locations 1 and 2.
            Assert.Equal(new[] { "3", "1", "2" }, Positions(new V_STOCK_POSTITON(), 2, 1));
            Assert.Equal(new[] { "3", "3" }, Positions(new V_STOCK_POSTITON(), 2, 2));
            Assert.Equal(new[] { "1", "2" }, Positions(new V_STOCK_POSTITON { ctype = "T2" }));
            Assert.Equal(new[] { "1", "3" }, Positions(new V_STOCK_POSTITON { cpositioncode = p + "3" }));
            // Only location 2 comes back, because its P2 is in palletcodes; 'x' matches no pallet
            // and P9 does not exist.
            Assert.Equal(new[] { "1", "2" }, Positions(new V_STOCK_POSTITON { palletcode = "x", palletcodes = new[] { p + "P2", p + "P9" } }));
            // Part c is found at location 1 even though it has no BASE_PART row.
            Assert.Equal(new[] { "1", "1" }, Positions(new V_STOCK_POSTITON { cinvcode = p + "c" }));
            // hasPallet '0' yields only location 3; location 1 has one row without a pallet but
            // also holds P1.
            Assert.Equal(new[] { "1", "3" }, Positions(new V_STOCK_POSTITON { hasPallet = "0" }));
            // Product code p+PC belongs to part a, which is stored at location 2.
            Assert.Equal(new[] { "1", "2" }, Positions(new V_STOCK_POSTITON { productcode = p + "PC" }));
        }

        [Fact]
        public void StockDetailsOfALocationWithPartAlias()
        {
            AddStock();
            int total;
            // p+'c' has no BASE_PART row, so only p+'b' is shown at location p1
            Query_Stock_Current_Details[] rows = new StockRepository().GetStockCurrentDetails(new Query_Stock_Current_Details { cpositioncode = p + "1" }, 10, 1, out total).ToArray();
            Assert.Equal(1, total);
            Assert.Equal(p + "b", rows.Single().cinvcode);
            // The alias comes from the joined BASE_PART row and the quantity from the stock row.
            Assert.Equal("alias", rows[0].calias);
            Assert.Equal(3m, rows[0].iqty);
        }

        [Fact]
        public void TemporaryAreaWarningReportListsFlatStoreStock()
        {
            AddStock();
            Func<V_TemporaryAreaCinv_Report, int, int, string[]> report = (w, size, page) =>
            {
                int total;
                // Each entry is the part code without p followed by WarningDate, which is
                // createtime plus exp_days: 2020-03-01 + 10 = 2020-03-11 for a and + 5 =
                // 2020-03-06 for b.
                string[] codes = new StockRepository().GetTempAreaStockWarningReport(w, size, page, out total).Select(r => r.cinvcode.Substring(p.Length) + r.WarningDate).ToArray();
                return new[] { total.ToString() }.Concat(codes).ToArray();
            };
            // Only the flat store's rows appear, not a's 4 at automated location 2; size 0 with
            // page -1 returns both.
            Assert.Equal(new[] { "2", "a2020-03-11", "b2020-03-06" }, report(new V_TemporaryAreaCinv_Report { cinvcode = p }, 0, -1));
            // Page 2 of size 1 holds b.
            Assert.Equal(new[] { "2", "b2020-03-06" }, report(new V_TemporaryAreaCinv_Report { cinvcode = p }, 1, 2));
            // 'red' is part of a's specification 'spec red' only.
            Assert.Equal(new[] { "1", "a2020-03-11" }, report(new V_TemporaryAreaCinv_Report { cinvcode = p, cspecifications = "red" }, 10, 1));
            Assert.Equal(new[] { "1", "b2020-03-06" }, report(new V_TemporaryAreaCinv_Report { cinvcode = p, WarningDate = "2020-03-06" }, 10, 1));
        }

        [Fact]
        public void TodaysDiscrepancyAndStockOfAPart()
        {
            AddStock();
            StockRepository repository = new StockRepository();
            // b's zero-quantity row p+'9' is left out, which leaves p+'1' and p+'F2'.
            Assert.Equal(new[] { p + "1", p + "F2" }, repository.GetAllStockCurrent(p + "b").Select(s => s.id).OrderBy(s => s));
            Assert.Contains(repository.GetAllStockCurrent(), s => s.id == p + "2");
            // Part a has two discrepancy rows, yesterday's 1 and today's 2; only today's counts.
            Sql("insert into RPT_STOCK_DISCREPENCY (id, warehouseid, cpartnumber, discrepency_qty, create_time) values "
                + "(@p+'1', @p, @p+'a', 1, DATEADD(day, -1, GETDATE())), (@p+'2', @p, @p+'a', 2, GETDATE())");
            Assert.Equal(2m, repository.GetStockDiscrepencyToday(p, p + "a").discrepency_qty);
            // b has no row today, so the result is null.
            Assert.Null(repository.GetStockDiscrepencyToday(p, p + "b"));
        }

        [Fact]
        public void UserFunctionsAndLanguages()
        {
            // The apostrophe means the user number has to be quoted properly in the query to
            // match.
            string user = "O'" + p;
            DapperHelper.Execute("insert into UserFunction (ID, UserNo, FuncNo, Extend1) values (@p+'1', @user, 'F1', 'IN'), (@p+'2', @user, 'F2', 'OUT'), (@p+'3', @p, 'F1', 'ALL')", new { p, user });
            UserFunctionRepository functions = new UserFunctionRepository();
            // Returns only this user's Extend1 values; the 'ALL' row belongs to user p.
            Assert.Equal(new[] { "IN", "OUT" }, functions.GetUserCaseTypeNew(user).OrderBy(s => s));
            Assert.Equal(3, functions.GetUserFunction().Count(f => f.ID.StartsWith(p)));

            // Inserted with the higher lang_type first; the read returns p+'2' (type 1) before
            // p+'1' (type 2), and the whole list is sorted ascending by lang_type.
            Sql("insert into SYS_LANGUAGE (id, lang_type, code) values (@p+'1', 2, 'en-US'), (@p+'2', 1, 'zh-CN')");
            Sys_Language[] languages = new SYS_RelatedRepository().GetSysLanguages().ToArray();
            Assert.Equal(new[] { p + "2", p + "1" }, languages.Where(l => l.id.StartsWith(p)).Select(l => l.id));
            Assert.Equal(languages.Select(l => l.lang_type).OrderBy(t => t), languages.Select(l => l.lang_type));
        }

        [Fact]
        public void SqlRepositoryInsertsFindsUpdatesAndDeletes()
        {
            SqlRepository<UserFunction> repository = new SqlRepository<UserFunction>();
            // Insert returns the entity, which is reused below for Update and Delete.
            UserFunction function = repository.Insert(new UserFunction { ID = p + "1", UserNo = p, FuncNo = "F1" });
            repository.Insert(new UserFunction { ID = p + "2", UserNo = p + "x", FuncNo = "F2" });
            function.FuncName = "changed";
            Assert.True(repository.Update(function));
            Assert.Equal("changed", repository.Get(p + "1").FuncName);
            // Eq with p matches only the first row, since the second's UserNo is p+'x'; Like p%
            // matches both.
            Assert.Equal(new[] { p + "1" }, repository.Find(f => f.UserNo, Operator.Eq, p).Select(f => f.ID));
            Assert.Equal(2, repository.Find(f => f.UserNo, Operator.Like, p + "%").Count());
            Assert.True(repository.Delete(function));
            // After Delete only this test's second row remains.
            Assert.Equal(new[] { p + "2" }, repository.GetList().Where(f => f.ID.StartsWith(p)).Select(f => f.ID));
        }

        [Fact]
        public void PageSpliterBuildsOnePage()
        {
            Sql("insert into UserFunction (ID, UserNo) values (@p+'1', @p), (@p+'2', @p), (@p+'3', @p)");
            // Descending order gives p3, p2, p1 in pages of 2, so page 2 holds p1.
            PageSpliter spliter = new PageSpliter("select ID from UserFunction where UserNo = @p") { OrderBySql = "ORDER BY ID DESC", PageIndex = 2, PageSize = 2 };
            Assert.Equal(new[] { p + "1" }, DapperHelper.Query<UserFunction>(spliter.GetPageSQL(), new { p }).Select(f => f.ID));
            // GetPageSQLNew returns p1, p2 ascending, as the ORDER BY now in OriginalSql gives,
            // although OrderBySql still says DESC.
            spliter.OriginalSql += " ORDER BY ID";
            spliter.PageIndex = 1;
            Assert.Equal(new[] { p + "1", p + "2" }, DapperHelper.Query<UserFunction>(spliter.GetPageSQLNew(), new { p }).Select(f => f.ID));
        }

        [Fact]
        public void InAndOutOrdersWithTheirUnsyncedBills()
        {
            Sql("insert into INASN (id, cticketcode, cstatus) values (@p, @p, '0'); "
                + "insert into INASN_D (ids, id, LineID) values (@p+'2', @p, 2), (@p+'1', @p, 1); "
                + "insert into INBILL (id, casnid, cstatus) values (@p+'1', @p, '1'), (@p+'2', @p, '2'); "
                + "insert into INBILL_D (ids, id) values (@p+'a', @p+'1'), (@p+'b', @p+'2'); "
                + "insert into OUTASN (id, cticketcode, cstatus) values (@p, @p, '0'); "
                + "insert into OUTASN_D (ids, id, lineid) values (@p+'2', @p, 2), (@p+'1', @p, 1); "
                + "insert into OUTBILL (id, coutasnid, cstatus) values (@p+'1', @p, '2'), (@p+'2', @p, '3'); "
                + "insert into OUTBILL_D (ids, id) values (@p+'a', @p+'1'), (@p+'b', @p+'2')");
            InStockRepository inStock = new InStockRepository();
            Assert.Equal(p, inStock.GetInAsnById(p).cticketcode);
            // Details come back as p1, p2 despite the reverse insert order.
            Assert.Equal(new[] { p + "1", p + "2" }, inStock.GetInAsnDetailsByAsnId(p).Select(d => d.ids));
            // Only the inbill with cstatus '1' is unsynced, and only its detail p+'a' is returned
            // for the ASN.
            Assert.Equal(new[] { p + "1" }, inStock.GetUnSyncInBillListByAsnId(p).Select(b => b.id));
            Assert.Equal(new[] { p + "a" }, inStock.GetInBillDetailsByAsnId(p).Select(d => d.ids));
            OutStockRepository outStock = new OutStockRepository();
            Assert.Equal(p, outStock.GetOutAsnById(p).cticketcode);
            Assert.Equal(new[] { p + "1", p + "2" }, outStock.GetOutAsnDetailsByAsnId(p).Select(d => d.ids));
            // Only the outbill with cstatus '2' is unsynced; the one at '3' is left out.
            Assert.Equal(new[] { p + "1" }, outStock.GetUnSyncOutBillListByAsnId(p).Select(b => b.id));
            Assert.Equal(new[] { p + "a" }, outStock.GetOutBillDetailsByAsnId(p).Select(d => d.ids));
        }
    }
}
