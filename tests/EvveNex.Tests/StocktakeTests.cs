/*
 * Drives stock adjustment approval, stocktake counting, ending and posting, and a stocktake's
 * crane commands through stored procedures, StockQuery and SqlDBCommon_ASRS. Stock seeds each
 * test's locations, stock, serial and stocktake under the random prefix p. The helpers wrap one
 * procedure each and return what it reported, and Qty reads the stock totals afterwards. The crane
 * test writes to CMD_MST and SYS_CONFIG, and its finally block sets config 300002 back to '1'
 * whatever happens.
 */
using System;
using System.Data;
using EvveNex.ASRS.Business.Others;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.Business.Stock;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>Stock adjustments and stocktaking, also through the crane (J17), on stock each test inserts, keyed by a unique prefix p.</summary>
    public class StocktakeTests
    {
        readonly string p = "K" + Guid.NewGuid().ToString("N").Substring(0, 9);

        // Locations p+L1, p+L2 (crane line p+C, not a configured crane, station p+S of format A), part p+P:
        // 10 on L1 (2 occupied) with pallet serial PALA+p of 4; new stocktake p+B with line p+B1 for L1 (book 10).
        void Stock()
        {
            Sql("insert into BASE_WAREHOUSE (id, cwareid, cwarename) values (@p0, @p0, 'wh')", p + "W");
            Sql("insert into BASE_CARGOSPACE (id, cpositioncode, cposition, warehouseid, lineid, ctype, cx, cy, cz) values (@p0, @p0, 'l1', @p2, @p3, 'A', '001', '002', '03'), (@p1, @p1, 'l2', @p2, @p3, 'A', '001', '003', '03')", p + "L1", p + "L2", p + "W", p + "C");
            // Registers station p+S for crane line p+C, the station and line that Crane passes on.
            Sql("insert into BASE_CRANECONFIG_DETIAL (id, CRANEID, SITEID, SITETYPE, FORMAT) values (@p0, @p1, @p2, '2', 'A')", p, p + "C", p + "S");
            Sql("insert into BASE_PART (id, cpartnumber, cpartname) values (@p0, @p0, 'part')", p + "P");
            // Book 10 with 2 occupied leaves 8 available, the limit the refused adjustment of 10
            // down to 1 runs into.
            Sql("insert into STOCK_CURRENT (id, cwarehousecode, cpositioncode, cinvcode, iqty, ioccupyqty) values (@p0, @p1, @p2, @p3, 10, 2)", p + "S", p + "W", p + "L1", p + "P");
            Sql("insert into STOCK_CURRENT_SN (ids, stock_id, sncode, qty, islock) values (@p0, @p1, @p2, 4, '0')", p + "N", p + "S", "PALA" + p);
            Sql("insert into STOCK_CHECKBILL (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "B");
            Sql("insert into STOCK_CHECKBILL_D (ids, id, cpositioncode, cinvcode, iqty, cstatus, asrs_status) values (@p0, @p1, @p2, @p3, 10, '0', 0)", p + "B1", p + "B", p + "L1", p + "P");
        }

        string Qty(string pos)
        {
            // Sums every stock row at the location and gives "0" when there is none, so a new row
            // created at L2 shows up here.
            return Val("select isnull(cast(sum(iqty) as int), 0) from STOCK_CURRENT where cpositioncode = @p0", p + pos);
        }

        (string, string) Review()
        {
            var proc = new Proc_ReviewStockAdjust { P_ID = p + "A", P_UserNo = p + "U" };
            proc.Execute();
            return (proc.P_Return_Value, proc.P_Error_Value);
        }

        Proc_Save_CheckedBillS Count(string ids, string pos, decimal qty, string bz = null)
        {
            // ids null counts a location that has no line on the stocktake. bz "1" adds to an
            // earlier count: 1 and then 2 at L2 give 3.
            var proc = new Proc_Save_CheckedBillS { P_Check_Code = p + "B", P_Check_IDS = ids, P_Cpositon = pos, P_CinvCode = p + "P", P_Qty = qty, P_BZ = bz, P_Memo = "m", P_UserNo = "u1" };
            proc.Execute();
            return proc;
        }

        (string, string) CheckStatus()
        {
            var proc = new Proc_UpdateCheckBillStatus { P_ID = p + "B" };
            proc.Execute();
            return (proc.P_Return_Value, Val("select cstatus from STOCK_CHECKBILL where id = @p0", p + "B"));
        }

        (string, string) Crane(string ids)
        {
            string msg;
            // Returns "result|asrs_status" of the line together with the message, e.g. ("True|1",
            // "").
            return (SqlDBCommon_ASRS.ASRS_Cy_ChangeStatus(p + "B", ids, p + "S", p + "C", out msg) + "|" + Val("select cast(asrs_status as int) from STOCK_CHECKBILL_D where ids = @p0", ids), msg);
        }

        [Fact]
        public void AdjustmentIsReviewedIntoStock()
        {
            Stock();
            Sql("insert into BASE_OPERATOR (id, caccountid, coperatorname) values (@p0, @p0, 'Wang')", p + "U");
            Sql("insert into STOCK_CURRENT_ADJUST (id, cticketcode, cstatus, createowner, createtime) values (@p0, @p0, '0', @p1, getdate())", p + "A", p + "U");
            // L1 goes from 4 to 6 on serial PALA+p, and L2 from 0 to 3 without a serial.
            Sql("insert into STOCK_CURRENT_ADJUST_D (ids, id, cpositioncode, cinvcode, sncode, oriqty, newqty) values (@p0, @p2, @p3, @p5, @p6, 4, 6), (@p1, @p2, @p4, @p5, '', 0, 3)", p + "A1", p + "A2", p + "A", p + "L1", p + "L2", p + "P", "PALA" + p);
            var query = new StockQuery();
            Assert.True(query.HasStockAdjust(p + "P", p + "L1", p + "A", "PALA" + p));
            query.GetStockAdjustDQueryList(p + "A", p + "P", 1, 10, out int lines);
            Assert.Equal(("OK", 2), (query.CanStockDoAction(p + "A", "2"), lines));
            Assert.Equal(("0", ""), Review());
            // L1 gains 6 - 4 = 2 and becomes 12, L2 gets a new row of 3, and the serial moves from
            // 4 to 6.
            Assert.Equal(("12", "3", "6"), (Qty("L1"), Qty("L2"), Val("select cast(qty as int) from STOCK_CURRENT_SN where sncode = @p0", "PALA" + p)));
            DataTable list = query.GetStockAdjustQueryList(p, "1", null, null, 1, 10, out int count);
            // The list shows creator and approver by the operator name of p+U rather than by the
            // account.
            Assert.Equal((1, "Wang", "Wang"), (count, list.Rows[0]["createowner"].ToString(), list.Rows[0]["reviewuser"].ToString()));
            Assert.True(query.IsExistsAdjCticketcode(p + "A"));
            Assert.Equal("调整单已审核，不能操作", query.CanStockDoAction(p + "A", "1"));
        }

        [Fact]
        public void StocktakeIsCountedEndedAndPosted()
        {
            Stock();
            var query = new StockQuery();
            Assert.True(query.IsExistsCheckCticketcode(p + "B"));
            Assert.Equal("OK", query.IsSameWithStock(p + "B", p + "P", p + "L1", ""));
            // Line B1 has book 10 and is counted 7. The uncounted L2 then gets its own line with
            // book 0 and count 3.
            var saved = Count(p + "B1", p + "L1", 7);
            Assert.Equal((0, (string)null), (saved.ReturnValue, saved.ErrorMessage));
            Count(null, p + "L2", 1);
            Count(null, p + "L2", 2, "1");
            Assert.Equal(("0", "2"), CheckStatus());
            Assert.Equal("0|3", Val("select cast(cast(iqty as int) as varchar(5)) + '|' + cast(cast(checkqty as int) as varchar(5)) from STOCK_CHECKBILL_D where id = @p0 and cpositioncode = @p1", p + "B", p + "L2"));

            var end = new Proc_Inventory_TurnOver { pPlanId = p + "B", pUserNo = "u1" };
            end.Execute();
            // Ending moves the stocktake from status "2" to "3", and posting moves it to "4" and
            // sets the stock to the counts: 7 at L1 and 3 at L2.
            Assert.Equal((0, (string)null, "3"), (end.ReturnValue, end.ErrorMessage, Val("select cstatus from STOCK_CHECKBILL where id = @p0", p + "B")));
            var post = new proc_inventory_turnin { pID = p + "B", pUserNo = "u1" };
            post.Execute();
            Assert.Equal((0, "", "4"), (post.pRetCode, post.pRetMsg, Val("select cstatus from STOCK_CHECKBILL where id = @p0", p + "B")));
            Assert.Equal(("7", "3"), (Qty("L1"), Qty("L2")));
        }

        [Fact]
        public void WrongCountsStatesAndChangedStockAreRefused()
        {
            Stock();
            Sql("insert into STOCK_CURRENT_ADJUST (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "A");
            Assert.Equal("调整单没有明细，不能审核", new StockQuery().CanStockDoAction(p + "A", "2"));
            Sql("insert into STOCK_CURRENT_ADJUST_D (ids, id, cpositioncode, cinvcode, oriqty, newqty) values (@p0, @p1, @p2, @p3, 9, 1)", p + "A1", p + "A", p + "L1", p + "P");
            // oriqty 9 differs from the 10 in stock, so the adjustment is refused; at 10, taking
            // it down to 1 needs 9 of the 8 available.
            Assert.Equal(("1", "储位[" + p + "L1]品项[" + p + "P]库存已变化，请重新调整"), Review());
            Sql("update STOCK_CURRENT_ADJUST_D set oriqty = 10 where ids = @p0", p + "A1");
            Assert.Equal(("1", "储位[" + p + "L1]品项[" + p + "P]可用库存不足"), Review());
            Assert.Equal("10", Qty("L1"));

            // B1 lies at L1, so counting it at L2 is refused.
            var wrong = Count(p + "B1", p + "L2", 1);
            Assert.Equal((1, "储位或品项与盘点明细不符"), (wrong.ReturnValue, wrong.ErrorMessage));
            var end = new Proc_Inventory_TurnOver { pPlanId = p + "B", pUserNo = "u1" };
            end.Execute();
            // Line B1 is still uncounted, so ending is refused, and so is posting before the
            // stocktake has ended.
            Assert.Equal((1, "盘点单未盘点完成或已结束，不能结束盘点"), (end.ReturnValue, end.ErrorMessage));
            var post = new Proc_Old_Inventory_Turnin { pID = p + "B", pUserNo = "u1" };
            post.Execute();
            Assert.Equal((-1, "盘点单未结束盘点或已过账，不能过账"), (post.pRetCode, post.pRetMsg));
            // Once the status is forced to "4", the status procedure refuses to change it.
            Sql("update STOCK_CHECKBILL set cstatus = '4' where id = @p0", p + "B");
            var status = new Proc_UpdateCheckBillStatus { P_ID = p + "B" };
            status.Execute();
            Assert.Equal(("1", "盘点单已结束，不能修改状态"), (status.P_Return_Value, status.P_Error_Value));
        }

        [Fact]
        public void CraneStocktakeCreatesRefreshesAndCancelsCommands()
        {
            Stock();
            string msg;
            try
            {
                // A pending command on the crane line p+C blocks new crane work for the stocktake,
                // and the line stays at 0.
                Sql("insert into CMD_MST (WmsTskId, CmdSts, LineId) values (@p0, '0', @p1)", SqlDBCommon_ASRS.GetWmsTskID(), p + "C");
                Assert.Equal(("False|0", "有正在执行的AS/RS命令，请稍后再试！"), Crane(p + "B1"));
                Sql("update SYS_CONFIG set config_value = '0' where code = '300002'");

                // a put-back command that cannot be stored (its task id is taken) leaves the line and no take-out command
                int taken = SqlDBCommon_ASRS.GetWmsTskID() + 2;
                Sql("insert into CMD_MST (WmsTskId, CmdSts) values (@p0, '9')", taken);
                Assert.Equal("False|0", Crane(p + "B1").Item1);
                Assert.Equal("0", Val("select count(1) from CMD_MST where CTICKETCODE = @p0", p + "B"));
                Sql("delete from CMD_MST where WmsTskId = @p0", taken);

                // another stocktake's line on the same location keeps its state
                Sql("insert into STOCK_CHECKBILL (id, cticketcode, cstatus) values (@p0, @p0, '0')", p + "X");
                Sql("insert into STOCK_CHECKBILL_D (ids, id, cpositioncode, cinvcode, iqty, cstatus, asrs_status) values (@p0, @p1, @p2, @p3, 10, '0', 0)", p + "X1", p + "X", p + "L1", p + "P");
                // B1 goes to 1 while line X1 of another stocktake at the same location keeps 0.
                // Its two commands share one cmdno with modes 1 and 2, and the line keeps the
                // higher task id.
                Assert.Equal(("True|1", ""), Crane(p + "B1"));
                Assert.Equal("0", Val("select cast(asrs_status as int) from STOCK_CHECKBILL_D where ids = @p0", p + "X1"));
                string task = Val("select cast(wmstskid as int) from STOCK_CHECKBILL_D where ids = @p0", p + "B1");
                Assert.Equal("1|" + task + "|2", Val("select min(CmdMode) + '|' + cast(max(WmsTskId) as varchar(20)) + '|' + max(CmdMode) from CMD_MST where CTICKETCODE = @p0 group by cmdno", p + "B"));
                // Calling Crane on a line at 1 cancels instead: its commands are deleted and the
                // line returns to 0.
                Assert.Equal(("True|0", ""), Crane(p + "B1"));
                Assert.Equal("0", Val("select count(1) from CMD_MST where CTICKETCODE = @p0", p + "B"));

                Crane(p + "B1");
                task = Val("select cast(wmstskid as int) from STOCK_CHECKBILL_D where ids = @p0", p + "B1");
                Sql("update CMD_MST set CmdSts = '8' where WmsTskId = @p0", int.Parse(task));
                // A second refresh on the same line also succeeds, and the command's status 8 is
                // copied onto the line.
                Assert.True(SqlDBCommon_ASRS.ASRS_Cy_Refresh(p + "B", p + "B1", out msg) && SqlDBCommon_ASRS.ASRS_Cy_Refresh(p + "B", p + "B1", out msg), msg);
                Assert.Equal("8", Val("select cast(asrs_status as int) from STOCK_CHECKBILL_D where ids = @p0", p + "B1"));
                // From 8, Crane issues the line again and sets the command back to '0'. Once the
                // command is at '1', cancelling is refused.
                Assert.Equal(("True|1", ""), Crane(p + "B1"));
                Assert.Equal("0", Val("select CmdSts from CMD_MST where WmsTskId = @p0", int.Parse(task)));
                Sql("update CMD_MST set CmdSts = '1' where WmsTskId = @p0", int.Parse(task));
                Assert.Equal(("False|1", "该明细状态是[执行中]，不能取消"), Crane(p + "B1"));
            }
            finally
            {
                Sql("update SYS_CONFIG set config_value = '1' where code = '300002'");
            }
        }
    }
}
