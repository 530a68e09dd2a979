/*
 * Runs the inbound flow against the database through stored-procedure wrappers and the INQuery and
 * OutQuery helpers. A notice is split into a task, a bill is opened, goods are received line by
 * line, checked, and posted to stock. Notice seeds a warehouse, a location, two parts and a
 * two-line notice. SplitAndOpenBill has to run next, because Receive, Line and Bill look up bill
 * p+B and its lines. Other tests undo tasks, bill lines and pallet scans, import notice lines, and
 * take change orders through save, approve, carry out and delete, each procedure reporting through
 * a return value and message pair.
 */
using System;
using System.Data;
using EvveNex.ASRS.Business;
using EvveNex.ASRS.Business.Import;
using EvveNex.ASRS.Business.Others;
using EvveNex.ASRS.Business.RD;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.DAL;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>Inbound notices, receiving and notice change orders (J12, J13) on rows each test inserts, keyed by a unique prefix p.</summary>
    public class InboundTests
    {
        /// <summary>
        /// 'I' plus nine hex characters; every key and code in a test is built from it.
        /// </summary>
        readonly string p = "I" + Guid.NewGuid().ToString("N").Substring(0, 9);

        // Location p+L, serial part p+S and plain part p+N, notice p+A (PO p+PO) with lines p+A1 (2 of S) and p+A2 (10 of N).
        void Notice()
        {
            Sql("insert into BASE_WAREHOUSE (id, cwareid, cwarename, bonded) values (@p0, @p0, 'wh', 'N')", p + "W");
            Sql("insert into BASE_CARGOSPACE (id, cpositioncode, cposition, warehouseid) values (@p0, @p0, 'loc', @p1)", p + "L", p + "W");
            // S requires serial numbers and N does not. Receiving S without an SN is refused
            // below.
            Sql("insert into BASE_PART (id, cpartnumber, cpartname, NeedSerial) values (@p0, @p0, 'serial', 1), (@p1, @p1, 'plain', 0)", p + "S", p + "N");
            Sql("insert into INASN (id, cticketcode, itype, cstatus, cpo, dcreatetime) values (@p0, @p0, '46', '0', @p1, getdate())", p + "A", p + "PO");
            // Line A1 asks for 2 of S and A2 for 10 of N. These quantities bound what can be
            // received and posted.
            Sql("insert into INASN_D (ids, id, LineID, cinvcode, iquantity) values (@p0, @p1, 1, @p2, 2), (@p3, @p1, 2, @p4, 10)", p + "A1", p + "A", p + "S", p + "A2", p + "N");
        }

        // Splits the notice and opens bill p+B for the new task; gives the task's ticket code.
        string SplitAndOpenBill()
        {
            // The split returns the new task's id in P_Info, which the bill head then takes as its
            // task list.
            var split = new Proc_InAsn_DSplit { P_ASN_ID = p + "A", P_UserNO = "u1" };
            split.Execute();
            Assert.Equal(0, split.P_ReturnValue);
            var head = new PROC_CreateInbillHead { LoginUser = "u1", P_Inasn_id = p + "A", P_Inassit_ids = split.P_Info, P_CTICKETCODE = p + "B" };
            head.Execute();
            // Return value and message are compared as one tuple, so a failure shows both.
            Assert.Equal((0, (string)null), (head.ReturnValue, head.ErrorMessage));
            // Receive needs the task's ticket code rather than its id, so the code is read back
            // here.
            return Val("select cticketcode from INASSIT where id = @p0", split.P_Info);
        }

        (int, string) Receive(string task, string part, string qty, string sn = null, string location = null)
        {
            // Every receipt is booked to notice p+A, pallet p+PL and date code D1. The location
            // defaults to p+L.
            var proc = new Proc_Save_InBill_D { P_Inasn_Code = p + "A", P_Inassit_Code = task, P_Cpositioncode = location ?? p + "L", P_SN = sn, P_SNT = p + "PL", P_DateCode = "D1", P_Cinvcode = p + part, P_Qty = qty, P_UserNo = "u1" };
            proc.Execute();
            return (proc.ReturnValue, proc.ErrorMessage);
        }

        string Line(string part)
        {
            // Finds the bill line by part alone. Val takes the first row, so one line per part is
            // expected.
            return Val("select ids from INBILL_D where cinvcode = @p0", p + part);
        }

        string Bill()
        {
            return Val("select id from INBILL where cticketcode = @p0", p + "B");
        }

        [Fact]
        public void NoticeIsSplitReceivedPutAwayAndPosted()
        {
            Notice();
            string task = SplitAndOpenBill();
            Assert.Equal((0, (string)null), Receive(task, "S", "1", p + "SN1"));
            Assert.Equal((0, (string)null), Receive(task, "S", "1", p + "SN2"));
            // Two serial units with SN1 and SN2, and 4 of N on line A2.
            Assert.Equal((0, (string)null), Receive(task, "N", "4"));

            var query = new INQuery();
            // 11 is more than the 10 asked on line A2.
            Assert.Equal("入库数量超过通知单数量！", query.ValidateInQty_Ajax(Line("N"), "11"));
            Assert.Equal("OK", query.CheckSelectCARGOSPACE(Line("N"), p + "L", 5));
            // Raises N's bill line from 4 to 5, which is the quantity that reaches stock below.
            Assert.True(query.UpdateInBill_DByIds(Line("N"), 5, p + "L"));
            Assert.True(query.ExistSN(Line("S")));
            // CheckStatus is true while the line is open and turns false after posting, as checked
            // below.
            Assert.True(query.CheckStatus("IN", Line("N")));

            var check = new Proc_CheckInBillTOCURRENT { P_InBillId = Bill(), P_UserNo = "u1", P_Guid = p };
            check.Execute();
            Assert.Equal(0, check.ReturnValue);
            // Two stock rows of one key (as imports can make): the bill goes to one of them only.
            Sql("insert into STOCK_CURRENT (id, cpositioncode, cinvcode, iqty, cdatecode) values (@p0, @p1, @p2, 0, 'D1'), (@p3, @p1, @p2, 0, 'D1')", p + "K1", p + "L", p + "S", p + "K2");
            var post = new Proc_InBillTOSTOCK_CURRENT { P_InBillId = Bill(), P_UserNo = "u1" };
            post.Execute();
            Assert.Equal((0, (string)null), (post.ReturnValue, post.ErrorMessage));

            // S's 2 units go into only one of the two K rows, so the sum over both is 2.
            Assert.Equal("2", Val("select cast(sum(iqty) as int) from STOCK_CURRENT where cpositioncode = @p0 and cinvcode = @p1", p + "L", p + "S"));
            // N posts 5, the quantity set by UpdateInBill_DByIds, not the 4 received.
            Assert.Equal("5", Val("select cast(iqty as int) from STOCK_CURRENT where cpositioncode = @p0 and cinvcode = @p1", p + "L", p + "N"));
            // Both serial numbers are stored under pallet p+PL with stocktype '1'.
            Assert.Equal("2", Val("select count(1) from STOCK_CURRENT_SN n join STOCK_CURRENT s on s.id = n.stock_id where s.cinvcode = @p0 and n.palletcode = @p1 and n.stocktype = '1'", p + "S", p + "PL"));
            Assert.False(query.CheckStatus("IN", Line("N")));
            // Only the PO filter is set, so count 1 is the seeded notice, now in status '2'.
            DataTable notices = query.InAsnQuery(null, null, null, null, p + "PO", null, null, null, null, null, null, null, null, null, 1, 10, out int count);
            Assert.Equal(1, count);
            Assert.Equal("2", notices.Rows[0]["cstatus"]);
        }

        [Fact]
        public void ReceivingAndPostingRefuseBadLines()
        {
            Notice();
            string task = SplitAndOpenBill();
            // Three refusals: S without an SN, the unknown location p+X, and 11 against the 10
            // asked.
            Assert.Equal((1, "该物料必须扫描SN！"), Receive(task, "S", "1"));
            Assert.Equal((1, "库位不存在！"), Receive(task, "N", "1", null, p + "X"));
            Assert.Equal((1, "入库数量超过通知单数量！"), Receive(task, "N", "11"));
            // an empty quantity cannot be sent, and the call says so
            Assert.NotNull(Receive(task, "N", "").Item2);
            Assert.Equal((0, (string)null), Receive(task, "S", "1", p + "SN1"));
            // SN1 was accepted just above, so sending it again is refused.
            Assert.Equal((1, "SN已存在！"), Receive(task, "S", "1", p + "SN1"));

            var query = new INQuery();
            Assert.Equal("库位不存在！", query.CheckSelectCARGOSPACE(Line("S"), p + "X", 1));
            Assert.True(query.UpdateInBill_DByIds(Line("S"), 2, null));
            var post = new Proc_InBillTOSTOCK_CURRENT { P_InBillId = Bill(), P_UserNo = "u1" };
            post.Execute();
            Assert.Equal((1, "第1行：SN数量与入库数量不符！"), (post.ReturnValue, post.ErrorMessage));
            Assert.Equal("0", Val("select count(1) from STOCK_CURRENT where cinvcode = @p0", p + "S"));
        }

        [Fact]
        public void TasksBillLinesAndPalletScansAreUndone()
        {
            Notice();
            // Task T is inserted directly in status '0', so the auto-split has to create its
            // lines.
            Sql("insert into INASSIT (id, cticketcode, casnid, cstatus) values (@p0, @p0, @p1, '0')", p + "T", p + "A");
            var auto = new Proc_AutoCreateInAssit_D_Test { P_InAssit_id = p + "T", P_UserNo = "u1", P_Guid = p };
            auto.Execute();
            Assert.Equal((0, ""), (auto.P_ReturnValue, auto.INFOTEXT));
            // The first auto-split makes one task line for each notice line.
            Assert.Equal("2", Val("select count(1) from INASSIT_D where id = @p0", p + "T"));
            auto.Execute();
            // A second run has nothing left to split. It returns 1 and writes its message to
            // CHECKERRORMSG under P_Guid p.
            Assert.Equal(1, auto.P_ReturnValue);
            Assert.Equal("入库通知单没有可分解的数量！", Val("select errormsg from CHECKERRORMSG where guid = @p0", p));

            var head = new PROC_CreateInbillHead { LoginUser = "u1", P_Inasn_id = p + "A", P_Inassit_ids = p + "T", P_CTICKETCODE = p + "B" };
            head.Execute();
            // Receives 3 of N on task T, so bill p+B has a line for the delete below.
            Assert.Equal((0, (string)null), Receive(p + "T", "N", "3"));
            var delLines = new Proc_DelInBill_D { P_InBillID = Bill(), P_ASN_ID = p + "A", P_UserNO = "u1" };
            delLines.Execute();
            Assert.Equal((0, ""), (delLines.P_Return_value, delLines.P_INFO));
            Assert.Equal("0", Val("select count(1) from INBILL_D where id = @p0", Bill()));
            var delTask = new Proc_DeleteInAssit { P_InAssit_Id = p + "T" };
            delTask.Execute();
            // Deleting the task fails while bill p+B still exists. Once that bill row is removed
            // directly, the second attempt succeeds and clears the task lines.
            Assert.Equal(1, delTask.P_ReturnValue);
            Sql("delete from INBILL where cticketcode = @p0", p + "B");
            delTask.Execute();
            Assert.Equal((0, ""), (delTask.P_ReturnValue, delTask.INFOTEXT));
            Assert.Equal("0", Val("select count(1) from INASSIT_D where id = @p0", p + "T"));

            // A pending scan row, status '0', on pallet p+PL.
            Sql("insert into TEMP_INBILL_D (ids, palletcode, cinvcode, iquantity, cstatus) values (@p0, @p1, @p2, 1, '0')", p + "1", p + "PL", p + "S");
            var revoke = new Proc_Revoke_TempInBill_D { PalledCode = p + "PL", P_UserNo = "u1" };
            revoke.Execute();
            Assert.Equal((0, (string)null), (revoke.ReturnValue, revoke.ErrorMessage));
            // The first revoke consumes the pending row, so the second finds nothing left to
            // revoke.
            revoke.Execute();
            Assert.Equal((1, "该托盘没有可撤销的扫描记录！"), (revoke.ReturnValue, revoke.ErrorMessage));
        }

        [Fact]
        public void ImportedNoticeLinesAreCheckedThenAdded()
        {
            Notice();
            var sheet = new DataTable();
            sheet.Columns.Add("part");
            sheet.Columns.Add("qty");
            // Sheet columns are read by position, part first and quantity second; the column names
            // are not looked up.
            sheet.Rows.Add(p + "N", "7");
            Assert.Equal("验证成功！<br>导入成功<br>完成导入。", new ImportDate().ImportAsnDetail(sheet, "IN", p + "A", "u1"));
            Assert.Equal("3|7", Val("select convert(nvarchar(10), LineID) + '|' + convert(nvarchar(10), cast(iquantity as int)) from INASN_D where id = @p0 and LineID = 3", p + "A"));
            // The table keeps the good row and adds an unknown part with a non-numeric quantity.
            // Validation fails, and the staging table is left with no rows for the notice.
            sheet.Rows.Add(p + "Z", "x");
            Assert.Equal("验证失败！<br>错误消息如下:<br>物料" + p + "Z不存在！\r\n", new ImportDate().ImportAsnDetail(sheet, "IN", p + "A", "u1"));
            Assert.Equal("0", Val("select count(1) from TEMP_IMPORTOUTASNDETAIL where asnid = @p0", p + "A"));
        }

        [Fact]
        public void ChangeOrderIsSavedApprovedCarriedOutAndDeleted()
        {
            Notice();
            // The notice is set to status '2' with a bill that received 2 of S and 4 of N. The
            // change order therefore starts from those worked quantities.
            Sql("update INASN set cstatus = '2' where id = @p0", p + "A");
            Sql("insert into INBILL (id, cticketcode, casnid, cstatus) values (@p0, @p0, @p1, '1')", p + "B", p + "A");
            Sql("insert into INBILL_D (ids, id, asn_d_ids, cinvcode, iquantity) values (@p0, @p1, @p2, @p3, 2), (@p4, @p1, @p5, @p6, 4)", p + "B1", p + "B", p + "A1", p + "S", p + "B2", p + "A2", p + "N");
            var save = new Proc_Save_InchangeByAsn { pID = p + "C", pInAsnCticketCode = p + "A", pUserNo = "u1", pMemo = "m" };
            save.Execute();
            Assert.Equal((0, (string)null), (save.ReturnValue, save.ErrorMessage));
            // Same notice, new change id. It is refused because C is still not finished.
            save.pID = p + "D";
            save.Execute();
            Assert.Equal((1, "该入库通知单已有未完成的变更单！"), (save.ReturnValue, save.ErrorMessage));
            var query = new INQuery();
            // Fun_CheckINChange gives "1" while the notice has an open change order.
            Assert.Equal("1", query.Fun_CheckINChange(p + "A"));

            string line = Val("select ids from INASN_CHANGE_D where asn_d_ids = @p0", p + "A2");
            var lines = new OutQuery();
            // 3 is below the 4 already received on line A2; 4 itself is accepted.
            Assert.Equal("变更数量不能小于已作业数量！", lines.UpdateAsnChange_DByIds(line, 3, "u1", "IN"));
            Assert.Equal("OK", lines.UpdateAsnChange_DByIds(line, 4, "u1", "IN"));
            // After the Comm_Function approval, carrying out the order still reports it as not
            // approved. Only after INQuery.Fun_Change_InAsn does the deal procedure succeed.
            Assert.True(Comm_Function.Fun_Change_InAsn(p + "C", out string msg));
            var deal = new Proc_Deal_InasnChangeByAsn { pID = p + "C", pUserNo = "u1" };
            deal.Execute();
            Assert.Equal((1, "变更单未审核！"), (deal.ReturnValue, deal.ErrorMessage));
            Assert.True(query.Fun_Change_InAsn(p + "C", out msg));
            deal = new Proc_Deal_InasnChangeByAsn { pID = p + "C", pUserNo = "u1" };
            deal.Execute();
            Assert.Equal((0, (string)null), (deal.ReturnValue, deal.ErrorMessage));
            Assert.Equal("4", Val("select cast(iquantity as int) from INASN_D where ids = @p0", p + "A2"));
            // Carrying out the order sets A2 to 4 and the notice to status '3'.
            Assert.Equal("3", Val("select cstatus from INASN where id = @p0", p + "A"));
            // Approval is refused once the order has been carried out, and msg says so.
            Assert.False(query.Fun_Change_InAsn(p + "C", out msg));
            Assert.Equal("变更单已执行！", msg);

            Sql("insert into INASN_CHANGE (id, casnid, cstatus) values (@p0, @p1, '0')", p + "E", p + "A");
            // Change order E is unapproved, status '0', and has one line for A1.
            Sql("insert into INASN_CHANGE_D (ids, id, asn_d_ids, iquantity, ichangeqty) values (@p0, @p1, @p2, 2, 2)", p + "E1", p + "E", p + "A1");
            var delLine = new Proc_Del_InChangeByAsn_Detial { pID = p + "E1", pUserNo = "u1" };
            delLine.Execute();
            Assert.Equal((0, (string)null), (delLine.ReturnValue, delLine.ErrorMessage));
            var del = new Proc_Del_InChangeByAsn { pID = p + "C", pUserNo = "u1" };
            del.Execute();
            // C has been approved and cannot be deleted. E, still '0', is deleted and its header
            // row is gone.
            Assert.Equal((1, "变更单已审核，不能删除！"), (del.ReturnValue, del.ErrorMessage));
            del.pID = p + "E";
            del.Execute();
            Assert.Equal((0, "0"), (del.ReturnValue, Val("select count(1) from INASN_CHANGE where id = @p0", p + "E")));
        }

        [Fact]
        public void OutboundChangeQtyAndPoIaStatus()
        {
            Notice();
            Sql("insert into OUTASN_CHANGE (id, cstatus) values (@p0, '1')", p + "C");
            // The outbound change order is already approved, so its line is refused for editing;
            // its asn_d_ids p+X need not exist for that answer.
            Sql("insert into OUTASN_CHANGE_D (ids, id, asn_d_ids, iquantity, ichangeqty) values (@p0, @p1, @p2, 5, 5)", p + "C1", p + "C", p + "X");
            Assert.Equal("变更单已审核，不能修改！", new OutQuery().UpdateAsnChange_DByIds(p + "C1", 3, "u1", "OUT"));

            Sql("insert into INASN_IA (id, cstatus) values (@p0, '1')", p + "IA");
            // Notice lines A1 and A2 go in as one comma-separated string together with IA header
            // p+IA. All three end in status '0'.
            Assert.True(Comm_Function.Proc_Change_PoIa_Status(new DBContext(), p + "A1," + p + "A2", p + "IA", "u1", "0", "", "", out string msg));
            // string_agg joins both line statuses, and with the IA status in front this gives
            // 0|0|0.
            Assert.Equal("0|0|0", Val("select (select cstatus from INASN_IA where id = @p0) + '|' + string_agg(cstatus, '|') from INASN_D where id = @p1", p + "IA", p + "A"));
            // Unknown ids update nothing, so the call returns false with a message.
            Assert.False(Comm_Function.Proc_Change_PoIa_Status(new DBContext(), p + "Z", p + "Z", "u1", "0", "", "", out msg));
            Assert.Equal("没有找到要更新的PO/IA单据！", msg);
        }
    }
}
