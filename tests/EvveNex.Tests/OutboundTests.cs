/*
 * Runs the outbound procedures and the two outbound query classes against the shared database, on
 * notices and stock that each test seeds under the random prefix p. A notice must be split before
 * picks are accepted. Picks then occupy stock on the locations Notice created, and shipping,
 * release or deletion later consumes or frees it; Stock reads this back as "iqty/ioccupyqty".
 * Split, Pick and the inline procedure calls each fold a return code and message into Outcome, so
 * one Assert.Equal checks both.
 */
using System;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.WMS.DAL.Common;
using Xunit;
using static EvveNex.Tests.Db;
using OutAssit = EvveNex.ASRS.Business.OUT.OutQuery;
using OutLine = EvveNex.ASRS.Business.RD.OutQuery;

namespace EvveNex.Tests
{
    /// <summary>Outbound picking and shipping (J14) on notices and stock each test inserts, keyed by a unique prefix p.</summary>
    public class OutboundTests
    {
        /// <summary>
        /// The prefix is O plus nine hex digits of a new GUID, and xUnit builds a new instance per
        /// test, so every test keys its rows apart from those of other tests and earlier runs.
        /// </summary>
        readonly string p = "O" + Guid.NewGuid().ToString("N").Substring(0, 9);

        // Notice p+n (ERP order SO+n) for qty of part p+P, and stock rows of that part at locations p+L1, p+L2.
        void Notice(string n, int qty, params int[] stock)
        {
            // The notice id doubles as its ticket code, which is why Pick can pass p+n as both the
            // notice and the assist code.
            Sql("insert into OUTASN (id, cticketcode, cerpcode, itype, cstatus) values (@p0, @p0, @p1, 202, '0')", p + n, "SO" + n);
            // The single line's ids is p+n+"1", so notice A has line p+A1, the id later given to
            // Proc_Check_OutBill_DQty.
            Sql("insert into OUTASN_D (ids, id, lineid, cinvcode, cinvname, iquantity) values (@p0, @p1, 1, @p2, 'part', @p3)", p + n + "1", p + n, p + "P", qty);
            for (int i = 0; i < stock.Length; i++)
            {
                // Stock argument i becomes row p+S(i+1) at location p+L(i+1), with the row id as
                // its pallet code and nothing occupied. For example, Notice("A", 5, 3, 4) gives S1
                // of 3 at L1 and S2 of 4 at L2.
                Sql("insert into STOCK_CURRENT (id, cpositioncode, cinvcode, iqty, ioccupyqty, palletcode, createtime) values (@p0, @p1, @p2, @p3, 0, @p0, getdate())", p + "S" + (i + 1), p + "L" + (i + 1), p + "P", stock[i]);
            }
        }

        Outcome Split(string n)
        {
            var proc = new Proc_OutAsn_DSplit { P_OUTASN_ID = p + n, P_UserNO = "u1" };
            proc.Execute();
            return new Outcome(proc.ReturnValue, proc.ErrorMessage);
        }

        Outcome Pick(string n, int loc, decimal qty, string sn = null)
        {
            var proc = new Proc_Save_OutBill_D { P_Outasn_Code = p + n, P_Outassit_Code = p + n, P_Cpositioncode = p + "L" + loc, P_SN = sn, P_Cinvcode = p + "P", P_Qty = qty, P_UserNo = "u1" };
            proc.Execute();
            return new Outcome(proc.ReturnValue, proc.ErrorMessage);
        }

        string Stock(int i)
        {
            // Formats the row as whole numbers, e.g. "4/2". A null result means the stock row no
            // longer exists.
            return Val("select convert(nvarchar(20), cast(iqty as int)) + '/' + convert(nvarchar(20), cast(ioccupyqty as int)) from STOCK_CURRENT where id = @p0", p + "S" + i);
        }

        string LineIds(int loc)
        {
            return Val("select ids from OUTBILL_D where cpositioncode = @p0", p + "L" + loc);
        }

        [Fact]
        public void NoticeIsSplitPickedCheckedAndShipped()
        {
            Notice("A", 5, 3, 4);
            // With this allocation of 1 at L1, the location list below is expected to hold two
            // rows at L1, and still one after the notice's L1 quantity is picked.
            Sql("insert into ALLOCATE (id, cticketcode, cerpcode, cstatus) values (@p0, @p0, 'T', '1')", p + "T");
            Sql("insert into ALLOCATE_D (ids, id, cinvcode, iquantity, cpositioncode) values (@p0, @p1, @p2, 1, @p3)", p + "T1", p + "T", p + "P", p + "L1");
            Assert.Equal(new Outcome(0, null), Split("A"));
            // The split gives L1 its whole 3; the other 2 of the 5 are what is later picked at L2.
            Assert.Equal("3", Val("select cast(sum(d.inum) as int) from OUTASSIT_D d join OUTASSIT a on a.id = d.id where a.coutasnid = @p0 and d.cpositioncode = @p1", p + "A", p + "L1"));

            var assist = new OutAssit();
            // The arguments are location, part, a count flag and page 1 of 10. With false the call
            // returns rows; with true it returns one cell holding the row count.
            var rows = assist.GetOutAssitListByPositionCodeAndCinvcode(p + "L1", p + "P", false, 1, 10);
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal(p + "A", rows.Rows[0]["cticketcode"]);
            Assert.Equal("SOA", rows.Rows[0]["cerpcode"]);
            Assert.Equal(3m, rows.Rows[0]["Qty"]);
            Assert.Equal(2, Convert.ToInt32(assist.GetOutAssitListByPositionCodeAndCinvcode(p + "L1", p + "P", true, 1, 10).Rows[0][0]));

            Assert.Equal(new Outcome(0, null), Pick("A", 1, 3));
            // A serial of 4 on S2 lets the L2 pick name it. Shipping later takes the 2 picked off
            // it, leaving 2.
            Sql("insert into STOCK_CURRENT_SN (ids, stock_id, sncode, qty) values (@p0, @p1, @p2, 4)", p + "N", p + "S2", p + "SN");
            Assert.Equal(new Outcome(0, null), Pick("A", 2, 2, p + "SN"));
            Assert.Equal(3m, assist.GetStock_CurrentById(p + "S1").Rows[0]["ioccupyqty"]);
            Assert.Equal("4/2", Stock(2));
            Assert.Equal(1, assist.GetOutAssitListByPositionCodeAndCinvcode(p + "L1", p + "P", false, 1, 10).Rows.Count);

            var line = new OutLine();
            // The L2 bill line holds 2, so 2 passes the check and 3 does not.
            Assert.True(line.CheckOutBillQty_Ajax(LineIds(2), "2"));
            Assert.False(line.CheckOutBillQty_Ajax(LineIds(2), "3"));
            Assert.Equal(p + "L2", line.GetPositioncodeByOutBillIds(LineIds(2)));
            Assert.True(line.ExistSN(LineIds(2)));
            // All 5 are picked (3 + 2), so 0 more returns "0" while 1 more returns a refusal
            // message.
            Assert.Equal("0", line.CheckOverCollar("SOA", p + "P", 0, "u1", LineIds(2)));
            Assert.StartsWith("超领", line.CheckOverCollar("SOA", p + "P", 1, "u1", ""));

            var check = new Proc_Check_OutBill_DQty { pID = p + "A1", pUserNo = "u1", pQty = "1" };
            check.Execute();
            // Line A1 asks for 5 and all 5 are picked, so 1 more is refused with a remaining 0 in
            // the message.
            Assert.Equal(new Outcome(1, "拣货数量超出通知单剩余数量0"), new Outcome(check.ReturnValue, check.ErrorMessage));

            string bill = Val("select id from OUTBILL where coutasnid = @p0", p + "A");
            var ship = new Proc_DeliverAndOUTStockCurrent { P_OutBill_Id = bill, P_UserNo = "u1", P_Guid = p };
            ship.Execute();
            Assert.Equal(0, ship.ReturnValue);
            // Shipping consumes the picks: S1, with all 3 picked, is deleted, S2 goes from 4/2 to
            // 2/0, and the notice status becomes "3".
            Assert.Null(Stock(1));
            Assert.Equal("2/0", Stock(2));
            Assert.Equal("2", Val("select cast(qty as int) from STOCK_CURRENT_SN where ids = @p0", p + "N"));
            Assert.Equal("3", Val("select cstatus from OUTASN where id = @p0", p + "A"));
            int count;
            var bills = assist.GetOutAsn_DList(null, null, p + "P", null, "2", null, null, null, null, null, null, null, null, null, null, p + "A", null, null, "202", 1, 10, out count);
            Assert.Equal(1, count);
            Assert.Equal(p + "A", bills.Rows[0]["bccode"]);

            // p+S2 is the pallet code Notice gave stock row S2. The log row it leads to carries
            // the notice code plus "-1" as its ticket.
            var oa = new Proc_OutBillHandBack { P_PalletCode = p + "S2", P_Type = "1", P_UserNo = "u1" };
            oa.Execute();
            Assert.Equal(0, oa.P_ReturnValue);
            Assert.Equal(p + "A-1", Val("select TICKETCODE from BASE_INTERFACELOG where REMARK like @p0", "%" + p + "S2"));

            // A second ship of the same bill returns 1, and its message is stored in CHECKERRORMSG
            // under the guid p given as P_Guid.
            ship.Execute();
            Assert.Equal(1, ship.ReturnValue);
            Assert.Equal("出库单不存在或已扣账", Val("select errormsg from CHECKERRORMSG where guid = @p0", p));
        }

        [Fact]
        public void PicksAreRefusedBeforeSplitAndBeyondTheNotice()
        {
            // Stock of 3 + 1 = 4 is below the notice's 5, so both the pick before the split and
            // the split itself are refused.
            Notice("A", 5, 3, 1);
            Assert.Equal(new Outcome(1, "出库通知单未拆分"), Pick("A", 1, 1));
            Assert.Equal(new Outcome(1, "物料" + p + "P库存不足"), Split("A"));
            // Raising S2 to 4 makes 7, enough to split. Splitting the same notice again is
            // refused.
            Sql("update STOCK_CURRENT set iqty = 4 where id = @p0", p + "S2");
            Assert.Equal(new Outcome(0, null), Split("A"));
            Assert.Equal(new Outcome(1, "出库通知单已拆分"), Split("A"));
            Assert.Equal(new Outcome(1, "库位可用库存不足"), Pick("A", 1, 4));
            Assert.Equal(new Outcome(0, null), Pick("A", 2, 4));
            // With 4 picked, the notice has 5 - 4 = 1 left, so 2 is refused with that 1 in the
            // message. Refused picks leave S1 unoccupied.
            Assert.Equal(new Outcome(1, "拣货数量超出通知单剩余数量1"), Pick("A", 1, 2));
            Assert.Equal("3/0", Stock(1));
        }

        [Fact]
        public void ReleasingAndDeletingPicksFreesTheStock()
        {
            Notice("A", 7, 3, 4);
            Split("A");
            Pick("A", 1, 3);
            Pick("A", 2, 4);
            string bill = Val("select id from OUTBILL where coutasnid = @p0", p + "A");

            var release = new PROC_RELEASE_STOCK_OCCUPANCY { pId = bill, pReleaseQty = 5, pItemId = p + "P", pUserNo = "u1" };
            release.Execute();
            // Releasing 5 of the 7 picked removes the whole L2 line of 4 and frees 1 on L1,
            // leaving S1 at 3/2. The procedure reports 1 with no message.
            Assert.Equal(new Outcome(1, null), new Outcome(release.ReturnValue, release.ErrorMessage));
            Assert.Equal("3/2", Stock(1));
            Assert.Null(LineIds(2));

            // Deleting the last remaining line frees its 2 on S1, and the bill, now without lines,
            // is removed too.
            var delete = new Proc_Delete_Outbill_D { P_AsnCode = p + "A", P_ids = LineIds(1), P_UserNo = "u1" };
            delete.Execute();
            Assert.Equal(new Outcome(0, null), new Outcome(delete.ReturnValue, delete.ErrorMessage));
            Assert.Equal("3/0", Stock(1));
            Assert.Null(Val("select id from OUTBILL where id = @p0", bill));

            // The fresh pick opens a new bill, so its id is looked up again. Deleting that bill
            // frees S2's 4, and a second delete reports a refusal in P_ReturnMsg.
            Pick("A", 2, 4);
            var del = new Proc_OutBill_Del { P_OutBill_Id = Val("select id from OUTBILL where coutasnid = @p0", p + "A"), P_UserNo = "u1" };
            del.Execute();
            Assert.Equal(0, del.P_ReturnValue);
            Assert.Equal("4/0", Stock(2));
            del.Execute();
            Assert.Equal("出库单不存在或已扣账", del.P_ReturnMsg);
        }

        [Fact]
        public void PicksFillTheNextOpenLineAndBillLinesKeepOwnNumbers()
        {
            Notice("A", 2, 9);
            Sql("insert into OUTASN_D (ids, id, lineid, cinvcode, cinvname, iquantity) values (@p0, @p1, 2, @p2, 'part', 3)", p + "A2", p + "A", p + "P");
            Split("A");
            Pick("A", 1, 2);
            Assert.Equal(new Outcome(0, null), Pick("A", 1, 1));
            Assert.Equal(p + "A2", Val("select asn_d_ids from OUTBILL_D where cpositioncode = @p0 and lineid = 2", p + "L1"));

            Pick("A", 1, 1);
            var delete = new Proc_Delete_Outbill_D { P_AsnCode = p + "A", P_ids = Val("select ids from OUTBILL_D where cpositioncode = @p0 and lineid = 2", p + "L1"), P_UserNo = "u1" };
            delete.Execute();
            Pick("A", 1, 1);
            Func<string> lines = () => string.Join(",", DapperHelper.Query<string>("select concat(lineid, ':', cast(iquantity as int)) from OUTBILL_D where cpositioncode = @p order by lineid", new { p = p + "L1" }));
            Assert.Equal("1:2,3:1,4:1", lines());
            var release = new PROC_RELEASE_STOCK_OCCUPANCY { pId = Val("select id from OUTBILL where coutasnid = @p0", p + "A"), pReleaseQty = 1, pItemId = p + "P", pUserNo = "u1" };
            release.Execute();
            // Releasing 1 removes the newest line, 4:1, and leaves the others.
            Assert.Equal("1:2,3:1", lines());
        }

        [Fact]
        public void NoticesAreMergedAndTheMergeCancelled()
        {
            Notice("A", 5);
            Notice("B", 3);
            Func<string, decimal, Outcome> merge = (n, qty) =>
            {
                // Every call merges qty of the part from notice p+n into the same merged notice
                // p+M.
                var proc = new Proc_Merge_Delivery { P_Merge_ID = p + "M", P_BZ = p + n, P_CinvCode = p + "P", P_QTY = qty, P_UserNo = "u1" };
                proc.Execute();
                return new Outcome(proc.ReturnValue, proc.ErrorMessage);
            };
            Assert.Equal(new Outcome(0, null), merge("A", 2));
            Assert.Equal(new Outcome(0, null), merge("B", 3));
            // A has 5 - 2 = 3 left, so 4 more is refused. The merged line holds 2 + 3 = 5, and
            // FUN_GET_MO lists both source ERP codes.
            Assert.Equal(new Outcome(1, "合并数量超出通知单剩余数量"), merge("A", 4));
            Assert.Equal("5", Val("select cast(iquantity as int) from OUTASN_D where id = @p0", p + "M"));
            Assert.Equal("SOA,SOB", Val("select dbo.FUN_GET_MO(@p0, @p1)", p + "M", p + "P"));
            int count;
            new OutAssit().OutAsnQuery(null, p + "P", null, null, null, null, null, null, null, "0", null, null, null, "1", 1, 10, out count);
            Assert.Equal(1, count);

            // Cancelling returns both sources' MERGEQTY to 0 and deletes the merged notice. A
            // second cancel is refused as p+M is then not a merged notice.
            var cancel = new PRC_Cancel_MergeAsn { P_ASNOUT_ID = p + "M", P_UserNo = "u1" };
            cancel.Execute();
            Assert.Equal(new Outcome(0, null), new Outcome(cancel.ReturnValue, cancel.ErrorMessage));
            Assert.Equal("0", Val("select cast(sum(MERGEQTY) as int) from OUTASN_D where id in (@p0, @p1)", p + "A", p + "B"));
            Assert.Null(Val("select id from OUTASN where id = @p0 or merge_id = @p0", p + "M"));
            cancel.Execute();
            Assert.Equal("不是合并出库通知单", cancel.ErrorMessage);
        }

        [Fact]
        public void ChangeOrderMayNotGoBelowThePicked()
        {
            Notice("A", 5, 5);
            Split("A");
            Pick("A", 1, 3);
            var save = new Proc_Save_OutchangeByAsn { pID = p + "C", pOutAsnCticketCode = p + "A", pUserNo = "u1" };
            save.Execute();
            Assert.Equal(0, save.ReturnValue);
            string changeIds = Val("select ids from OUTASN_CHANGE_D where id = @p0", p + "C");
            var line = new OutLine();
            Assert.Equal("OK", line.UpdateAsnChange_DByIds(changeIds, 3, "u1", "OUT"));
            // The change to 3 was accepted with 3 picked. This pick makes 4 picked, so dealing the
            // change fails because 3 is below 4.
            Pick("A", 1, 1);
            var deal = new Proc_Deal_OutasnChangeByAsn { pID = p + "C", pUserNo = "u1" };
            deal.Execute();
            Assert.Equal(new Outcome(1, "物料" + p + "P变更数量小于已拣货数量"), new Outcome(deal.ReturnValue, deal.ErrorMessage));
            // At 4 the change matches the picked quantity, so dealing succeeds and writes 4 onto
            // line A1. Afterwards the change can no longer be deleted.
            Assert.Equal("OK", line.UpdateAsnChange_DByIds(changeIds, 4, "u1", "OUT"));
            deal = new Proc_Deal_OutasnChangeByAsn { pID = p + "C", pUserNo = "u1" };
            deal.Execute();
            Assert.Equal(new Outcome(0, null), new Outcome(deal.ReturnValue, deal.ErrorMessage));
            Assert.Equal("4", Val("select cast(iquantity as int) from OUTASN_D where ids = @p0", p + "A1"));
            var del = new Proc_Del_OutChangeByAsn { pID = p + "C", pUserNo = "u1" };
            del.Execute();
            Assert.Equal("变更单不存在或已审核", del.ErrorMessage);
        }

        /// <summary>
        /// As a struct, Outcome is compared field by field by ValueType.Equals in Assert.Equal, and
        /// ToString shows both fields when an assertion fails.
        /// </summary>
        struct Outcome
        {
            public Outcome(int code, string message)
            {
                Code = code;
                Message = message;
            }

            public int Code;
            public string Message;

            public override string ToString()
            {
                return Code + " " + Message;
            }
        }
    }
}
