/*
 * Exercises the stock-transfer stored procedures and the AllocateQuery, StockQuery and OutQuery
 * look-ups against a live database, using the Sql and Val helpers imported statically from Db.
 * Most tests seed their own rows with Stock(), and every code is built from the per-instance
 * prefix p so each test sees only its own rows. Add, Lock and Scan wrap the creation, locking and
 * scanning procedures and hand back their result codes and messages as tuples, so one assert can
 * compare both. Qty reads a location's stock as quantity/occupied, which lets the tests trace how
 * each step moves and reserves stock.
 */
using System;
using System.Data;
using EvveNex.ASRS.Business.Allocate;
using EvveNex.ASRS.Business.Others;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.Business.Stock;
using Xunit;
using static EvveNex.Tests.Db;
using OutAssit = EvveNex.ASRS.Business.OUT.OutQuery;

namespace EvveNex.Tests
{
    /// <summary>Stock transfers and stock/location look-ups (J15, J16) on stock each test inserts, keyed by a unique prefix p.</summary>
    public class TransferTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own prefix: 'T' plus 9
        /// hex characters, to which every code below adds a short suffix.
        /// </summary>
        readonly string p = "T" + Guid.NewGuid().ToString("N").Substring(0, 9);

        // Flat warehouse p+W with locations p+L1..L4 (crane p+C), part p+P: 10 on L1 (date code D1, serial p+SN of 2).
        void Stock()
        {
            Sql("insert into BASE_WAREHOUSE (id, cwareid, cwarename, cdefine2) values (@p0, @p0, @p1, '1')", p + "W", p + "wh");
            // All four locations share lineid p+C, which GetCargospaceLine returns and which links
            // them to the crane detail rows of the look-up test; ctype 'A' is what GetCpositionZL
            // returns.
            Sql("insert into BASE_CARGOSPACE (id, cpositioncode, cposition, warehouseid, lineid, ctype) values (@p0, @p0, 'l1', @p4, @p5, 'A'), (@p1, @p1, 'l2', @p4, @p5, 'A'), (@p2, @p2, 'l3', @p4, @p5, 'A'), (@p3, @p3, 'l4', @p4, @p5, 'A')", p + "L1", p + "L2", p + "L3", p + "L4", p + "W", p + "C");
            Sql("insert into BASE_PART (id, cpartnumber, cpartname, cspecifications) values (@p0, @p0, 'part', @p1)", p + "P", p + "spec");
            // Only L1 holds stock: 10 pieces with none occupied, so every Qty reading below starts
            // from 10/0.
            Sql("insert into STOCK_CURRENT (id, cwarehousecode, cwarehouse, cpositioncode, cposition, cinvcode, cinvname, iqty, ioccupyqty, cdatecode) values (@p0, @p1, @p2, @p3, 'l1', @p4, 'part', 10, 0, 'D1')", p + "S", p + "W", p + "wh", p + "L1", p + "P");
            // The serial covers 2 of those 10 and is unlocked; scanning it moves it along with its
            // stock row.
            Sql("insert into STOCK_CURRENT_SN (ids, stock_id, sncode, qty, islock) values (@p0, @p1, @p2, 2, '0')", p + "N", p + "S", p + "SN");
        }

        string Qty(string pos)
        {
            // Casts both numbers to int so the result is a plain string such as 10/0, comparable
            // as text in the asserts.
            return Val("select convert(varchar(20), cast(iqty as int)) + '/' + convert(varchar(20), cast(ioccupyqty as int)) from STOCK_CURRENT where cpositioncode = @p0", p + pos);
        }

        string Add(string from, string to)
        {
            // Asserts that the procedure returns "0"; the new transfer's ALLOCATE id comes back in
            // INFOTEXT, and the tests key every later call on it.
            var proc = new PRC_CreateAllocateDetails_Add { P_PostionFrom = p + from, P_PostionTo = p + to, P_UserNo = "u1" };
            proc.Execute();
            Assert.Equal("0", proc.P_ReturnValue);
            return proc.INFOTEXT;
        }

        (string, string) Lock(string id, string status)
        {
            // With P_Cstatus "1" the source's ioccupyqty rises by the line quantity (10/0 becomes
            // 10/10); "2" is refused on a transfer that was never given "1".
            var proc = new Proc_ReleaseStockIoccupyqty { P_Allocate_id = id, P_Cstatus = status };
            proc.Execute();
            return (proc.P_return_Value, proc.P_ReturnMsg);
        }

        (string, string) Scan(string id, string to, decimal qty, string sn = null)
        {
            // The scan procedure is keyed by ticket code, so it is looked up from the transfer id;
            // source L1 and part p+P are fixed, and only target, quantity and serial vary.
            var proc = new Proc_Save_Allo_StockScan { P_Allo_Code = Val("select cticketcode from ALLOCATE where id = @p0", id), P_CinvCode = p + "P", P_PositionCode = p + "L1", P_ToPositionCode = p + to, P_SN = sn, P_Qty = qty, P_UserNo = "u1", P_ReservedFiled1 = "2" };
            proc.Execute();
            return (proc.P_return_Value, proc.errText);
        }

        [Fact]
        public void TransferIsCreatedLockedScannedAdjustedAndFinished()
        {
            Stock();
            string id = Add("L1", "L2");
            string line = Val("select ids from ALLOCATE_D where id = @p0", id);
            var query = new AllocateQuery();
            // Only the status "0" and part-code filters are set, on page 1 of size 10; the new
            // transfer is the single match.
            DataTable list = query.GetAllocateList(null, null, null, null, null, null, null, null, null, "0", null, p + "P", null, null, null, null, 1, 10, out int count);
            Assert.Equal((1, id), (count, list.Rows[0]["id"].ToString()));
            Assert.False(query.CheckAlloStatus(id));
            // isBD holds until scanning starts; it turns false after the scans below.
            Assert.True(query.isBD(id) && query.ExistSN(line));

            // Locking reserves all 10 at L1.
            Assert.Equal(("1", ""), Lock(id, "1"));
            Assert.Equal("10/10", Qty("L1"));
            // Two scans, 2 with the serial and 3 without: 5 leave L1 and its reservation (5/5),
            // arrive at L2 unreserved (5/0), and the serial's stock row moves to L2.
            Assert.Equal(("0", ""), Scan(id, "L2", 2, p + "SN"));
            Assert.Equal(("0", ""), Scan(id, "L2", 3));
            Assert.Equal(("5/5", "5/0", p + "L2"), (Qty("L1"), Qty("L2"), Val("select c.cpositioncode from STOCK_CURRENT_SN n join STOCK_CURRENT c on c.id = n.stock_id where n.sncode = @p0", p + "SN")));
            Assert.False(query.isBD(id));

            string err = null;
            // Shrinks the line from 10 to 7 and retargets it at L3; with 5 already scanned only 7
            // - 5 = 2 stay reserved, so L1 reads 5/2.
            Assert.True(query.Run_Proc_SpecialAllo_Update(line, 7, p + "L3", "u1", ref err));
            Assert.Equal(("5/2", p + "L3"), (Qty("L1"), Val("select ctopositioncode from ALLOCATE_D where ids = @p0", line)));
            // Deleting the scan without a serial reverses it: 3 return from L2 to L1 (5 + 3 = 8,
            // leaving 2 at L2) and are reserved again (2 + 3 = 5).
            var del = new Proc_Delete_Allo_StockScan { P_Scan_ID = Val("select ids from STOCK_ALLO_SCAN_D where allo_ids = @p0 and sncode is null", id), P_UserNo = "u1" };
            del.Execute();
            Assert.Equal(("0", "8/5", "2/0"), (del.P_return_Value, Qty("L1"), Qty("L2")));
            // Status "2" is accepted now that the transfer was set to "1" earlier.
            Assert.Equal(("1", ""), Lock(id, "2"));
            // The remaining 5 go to the new target L3 and release L1's reservation (8 - 5 = 3, 5 -
            // 5 = 0); with 2 + 5 = 7 scanned against the line's 7, the header's cstatus reads 2.
            Assert.Equal(("0", ""), Scan(id, "L3", 5, null));
            Assert.Equal(("3/0", "5/0", "2"), (Qty("L1"), Qty("L3"), Val("select cstatus from ALLOCATE where id = @p0", id)));
        }

        [Fact]
        public void TransferIsCreatedAutomaticallyOnAHeaderAndFromSerials()
        {
            Stock();
            // Saves a serial-based line under header id p+G; the serial's quantity of 2 becomes
            // the line's iquantity.
            var sn = new Proc_Save_Allo_SN_Add { P_Guid = p + "G", P_SN = p + "SN", P_CinvCode = p + "P", P_PositionCode = p + "L1", P_ToPositionCode = p + "L4", P_Qty = 2, P_UserNo = "u1" };
            sn.Execute();
            Assert.Equal(("0", "2"), (sn.P_return_Value, Val("select cast(cast(d.iquantity as int) as varchar(10)) from ALLOCATE_D d join ALLOCATE_D_SN n on n.allocate_d_ids = d.ids where d.id = @p0 and n.sncode = @p1", p + "G", p + "SN")));

            // From the source L1 alone, the automatic procedure builds a header with allotype '1'
            // and a line moving all 10 to L2; the test gets no id back, so the assert finds the
            // line by source and allotype.
            var auto = new PROC_AUTO_ALLOCATE { P_PositonFrom = p + "L1", P_UserNo = "u1" };
            auto.Execute();
            Assert.Equal((0, (string)null), (auto.ReturnValue, auto.ErrorMessage));
            Assert.Equal("1|" + p + "L2|10", Val("select a.allotype + '|' + d.ctopositioncode + '|' + cast(cast(d.iquantity as int) as varchar(10)) from ALLOCATE a join ALLOCATE_D d on d.id = a.id where d.cpositioncode = @p0 and a.allotype = '1'", p + "L1"));

            // Here the header is inserted first by hand with status '0', and the details procedure
            // adds exactly one line to it.
            Sql("insert into ALLOCATE (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "A");
            var details = new PRC_CreateAllocateDetails { P_AllocateID = p + "A", P_PostionFrom = p + "L1", P_PostionTo = p + "L3", P_UserNo = "u1" };
            details.Execute();
            Assert.Equal((0, (string)null, "1"), (details.ReturnValue, details.ErrorMessage, Val("select count(1) from ALLOCATE_D where id = @p0", p + "A")));
        }

        [Fact]
        public void LookupsReturnStockTotalsAndFreeLocations()
        {
            Stock();
            // Binds the part to L4, which the later free-location searches run against.
            Sql("insert into BASE_PART_CARGOSPACE (cpartnumber, cpositioncode) values (@p0, @p1)", p + "P", p + "L4");
            // Line p+C gets three sites, with SITETYPE '1', '3' and '2';
            // GetSiteInfoByCpositionCode for L1 returns the '2' site, S2.
            Sql("insert into BASE_CRANECONFIG_DETIAL (id, CRANEID, SITEID, SITETYPE) values (@p0, @p3, @p4, '1'), (@p1, @p3, @p5, '3'), (@p2, @p3, @p6, '2')", p + "1", p + "2", p + "3", p + "C", p + "S9", p + "S3", p + "S2");
            Sql("insert into BASE_AREA (id, area_name) values (@p0, @p1)", p + "R", p + "area");
            // Puts the part into the area that GetPartListByArea looks up by its name.
            Sql("insert into BASE_PART_AREA (partnumber, area_id) values (@p0, @p1)", p + "P", p + "R");
            var query = new AllocateQuery();

            // Filters by warehouse name, prefix, flag "1", serial and specification; all of them
            // match L1's single row.
            DataTable stock = query.GetStockCurrentList(p + "wh", p, null, "1", p + "SN", null, p + "spec", 1, 10, out int count);
            Assert.Equal((1, p + "L1"), (count, stock.Rows[0]["cpositioncode"].ToString()));
            query.GetStockCurrentList(null, p, null, null, "0", null, null, null, -1, 0, out count);
            Assert.Equal(3, count);
            // The same filters without the serial sum to L1's 10, returned as a float.
            Assert.Equal(10f, query.GetStockCurrentTotalQty(p + "wh", p, null, "1", null, null, null));
            Assert.Equal(1, query.GetList_Stock(p + "L1", p + "P").Rows.Count);
            // L1 holds stock, which leaves L2, L3 and L4 empty; two of them are counted and L3
            // comes first.
            DataTable free = query.GetAllocateList(p, null, "1", "1", null, null, "1", 1, 10, out count);
            Assert.Equal((2, p + "L3"), (count, free.Rows[0]["cpositioncode"].ToString()));
            query.GetAllocateList(p, null, "2", "1", "A", p + "P", null, 1, 10, out count);
            Assert.Equal(1, count);
            // L1 lies in the warehouse seeded with cdefine2 '1'; IsPKCargospace is true for it and
            // IsLKCargospace false, and the line and type come from its lineid and ctype.
            Assert.Equal((false, true, p + "C", "A", "part"), (query.IsLKCargospace(p + "L1"), query.IsPKCargospace(p + "L1"), query.GetCargospaceLine(p + "L1"), query.GetCpositionZL(p + "L1"), AllocateQuery.GetCinvName(p + "P")));
            // 2.5 passes; -1 fails, and the out parameter then carries the refusal text checked
            // next.
            Assert.True(query.Fun_IsDecimal("2.5", 0, 0, 1, out string result) && !query.Fun_IsDecimal("-1", 0, 0, 1, out result));
            Assert.Equal("不能为负数", result);

            var stockQuery = new StockQuery();
            // Looks up by warehouse name: one part row, whose iqty 10 is read back as a decimal.
            DataTable byWare = stockQuery.GetPartListByWareHouse(p + "wh", null, 1, 10, out count);
            Assert.Equal((1, 10m), (count, (decimal)byWare.Rows[0]["iqty"]));
            // Looks up by area name with page size -1 and index 0, finding the part linked through
            // BASE_PART_AREA.
            DataTable byArea = stockQuery.GetPartListByArea(p + "area", null, -1, 0, out count);
            Assert.Equal((1, p + "P"), (count, byArea.Rows[0]["cinvcode"].ToString()));
            Assert.Equal(p + "S2", stockQuery.GetSiteInfoByCpositionCode(p + "L1").Rows[0]["SITEID"].ToString());
            // OutQuery, imported as OutAssit, reads the stock row by its id p+S.
            Assert.Equal(10m, (decimal)new OutAssit().GetStock_CurrentById(p + "S").Rows[0]["iqty"]);
        }

        [Fact]
        public void TransferLineChecksAndSnRemoval()
        {
            Stock();
            string id = Add("L1", "L2");
            string line = Val("select ids from ALLOCATE_D where id = @p0", id);
            var query = new AllocateQuery();
            Sql("insert into OUTBILL (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "O");
            // Pointing the transfer's cerpcode at the outbill's id makes AllocateFromOutBill true.
            Sql("update ALLOCATE set cerpcode = @p0 where id = @p1", p + "O", id);
            Sql("insert into INBILL (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "I");
            // The inbill serial row makes p+SN known to IsBillSc; p+X has no such row.
            Sql("insert into INBILL_D_SN (ids, inbill_id, sn_code) values (@p0, @p1, @p2)", p + "I1", p + "I", p + "SN");
            Assert.True(query.AllocateFromOutBill(id) && query.IsBillSc(p + "SN") && !query.IsBillSc(p + "X"));
            // CheckRepeat is true when the part is checked against a line id other than the
            // transfer's own line, and false against that line itself.
            Assert.True(query.CheckRepeat(id, p + "P", "other") && !query.CheckRepeat(id, p + "P", line));
            // Removes the line's serials, so ExistSN turns false.
            query.DeleteSn(line);
            Assert.False(query.ExistSN(line));
        }

        [Fact]
        public void AsrsCancelAndRefreshAreStored()
        {
            // Two task ids from the shared generator, one for the cancel case and one for the
            // refresh case.
            int cancel = SqlDBCommon_ASRS.GetWmsTskID(), refresh = SqlDBCommon_ASRS.GetWmsTskID();
            Sql("insert into ALLOCATE_D (ids, id, asrs_status, wmstskid, asrs_num) values (@p0, @p2, 1, @p3, 1), (@p1, @p2, 1, @p4, 1)", p + "D1", p + "D2", p + "A", cancel, refresh);
            // Both lines start at asrs_status 1 with a task; the cancel task's command has CmdSts
            // '0', the refresh task's '2'.
            Sql("insert into CMD_MST (WmsTskId, CmdSts) values (@p0, '0'), (@p1, '2')", cancel, refresh);
            // msg is the assert's failure text. Cancel sets the line to asrs_status 0, clears its
            // wmstskid (read as '' through isnull) and deletes its CMD_MST row.
            Assert.True(SqlDBCommon_ASRS.ASRS_AlloCancel(p + "D1", out string msg), msg);
            Assert.Equal(("0|", "0"), (Val("select cast(cast(asrs_status as int) as varchar(5)) + '|' + isnull(cast(wmstskid as varchar(20)), '') from ALLOCATE_D where ids = @p0", p + "D1"), Val("select count(1) from CMD_MST where WmsTskId = @p0", cancel)));
            // Refresh on the line whose command has CmdSts '2' moves asrs_status to 2.
            Assert.True(SqlDBCommon_ASRS.ASRS_AlloRefresh(p + "D2", out msg), msg);
            Assert.Equal("2", Val("select cast(cast(asrs_status as int) as varchar(5)) from ALLOCATE_D where ids = @p0", p + "D2"));
        }

        [Fact]
        public void WrongQuantitiesAndStatesAreRefused()
        {
            Stock();
            string id = Add("L1", "L2");
            string line = Val("select ids from ALLOCATE_D where id = @p0", id);
            // 30 is more than the 10 left on the line, and the message names that 10.
            Assert.Equal(("1", "数量必须大于0且不超过未调拨数量10"), Scan(id, "L2", 30));
            // A target other than the line's L2 is refused, and the message names L2.
            Assert.Equal(("1", "目标储位应为[" + p + "L2]"), Scan(id, "L3", 1));
            string err = null;
            // 11 is more than L1's 10, so the update fails and fills err.
            Assert.False(new AllocateQuery().Run_Proc_SpecialAllo_Update(line, 11, null, "u1", ref err));
            Assert.Equal("数量超过源储位可用库存", err);
            // Status "2" on a transfer never set to "1" is refused with code "2".
            Assert.Equal(("2", "调拨单未锁定"), Lock(id, "2"));
            // With 1 piece occupied only 9 of 10 are free, too few to reserve the whole line of
            // 10.
            Sql("update STOCK_CURRENT set ioccupyqty = 1 where id = @p0", p + "S");
            Assert.Equal(("2", "源储位可用库存不足，不能锁定"), Lock(id, "1"));

            Sql("insert into ALLOCATE (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "A");
            // L3 holds no stock, so the details procedure returns 1 with a message naming L3.
            var details = new PRC_CreateAllocateDetails { P_AllocateID = p + "A", P_PostionFrom = p + "L3", P_PostionTo = p + "L4", P_UserNo = "u1" };
            details.Execute();
            Assert.Equal((1, "源储位[" + p + "L3]没有可调拨的库存"), (details.ReturnValue, details.ErrorMessage));
            // 3 is above the serial's quantity of 2.
            var sn = new Proc_Save_Allo_SN_Add { P_Guid = p + "G", P_SN = p + "SN", P_CinvCode = p + "P", P_PositionCode = p + "L1", P_ToPositionCode = p + "L4", P_Qty = 3, P_UserNo = "u1" };
            sn.Execute();
            Assert.Equal(("1", "数量必须大于0且不超过SN数量2"), (sn.P_return_Value, sn.errText));
        }
    }
}
