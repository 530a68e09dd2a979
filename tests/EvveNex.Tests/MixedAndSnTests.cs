/*
 * Drives stored-procedure wrappers and query classes for mixed packs, pallet merging and
 * splitting, and serial-number locking and checks. Each test inserts its own rows keyed by the
 * field p, so tests share the database without clearing it. The Order and Pallets helpers build
 * the common fixtures. Procedures are judged by their return value and message, and Run joins
 * these as "value:message", so "0:" means success with an empty message. Several steps reuse one
 * procedure object and change a property between calls, so later assertions depend on the rows
 * that earlier calls left behind.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using EvveNex.ASRS.Business.Base;
using EvveNex.ASRS.Business.Mixed;
using EvveNex.ASRS.Business.Others;
using EvveNex.ASRS.Business.SP;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>Mixed packs, pallets and serial numbers (J18, J19) on rows each test inserts, keyed by a unique prefix p.</summary>
    public class MixedAndSnTests
    {
        /// <summary>
        /// "M" plus nine hex digits gives a ten-character prefix that starts every key, code and
        /// name the test writes.
        /// </summary>
        readonly string p = "M" + Guid.NewGuid().ToString("N").Substring(0, 9);

        /// <summary>
        /// Concatenating a null ErrorMessage yields an empty string, which is how a success reads
        /// as "0:".
        /// </summary>
        static string Run(ProcedureBase proc)
        {
            proc.Execute();
            return proc.ReturnValue + ":" + proc.ErrorMessage;
        }

        // ERP order p+E shipped 5 of part p+P1 and 3 of p+P2; operator p+u named p+name.
        void Order()
        {
            Sql("insert into OUTBILL (id, cerpcode, cstatus) values (@p0, @p1, '2')", p + "B", p + "E");
            Sql("insert into OUTBILL_D (ids, id, cinvcode, iquantity) values (@p0, @p1, @p2, 5), (@p3, @p1, @p4, 3)", p + "B1", p + "B", p + "P1", p + "B2", p + "P2");
            Sql("insert into BASE_OPERATOR (id, caccountid, coperatorname) values (@p0, @p1, @p2)", p + "O", p + "u", p + "name");
        }

        /// <summary>
        /// erp is a suffix added to p, so the default "E" targets the order that Order creates; a
        /// null code leaves P_MixedCode unset.
        /// </summary>
        string Save(string package, string part, decimal qty, string code = null, string erp = "E")
        {
            return Run(new Proc_SaveMixed { P_ErpCode = p + erp, P_Otype = "202", P_PackageNo = p + package, P_CinvCode = p + part, P_Qty = qty, P_UserNo = p + "u", P_MixedCode = code });
        }

        string Complete()
        {
            return Run(new Proc_MixedComplete { P_ErpCode = p + "E", P_Otype = "202", P_UserNo = p + "u" });
        }

        [Fact]
        public void MixedPackIsCheckedSavedListedAndCompleted()
        {
            Order();
            Sql("insert into OUTTYPE (id, cerpcode, typename) values (@p0, @p1, N'销售')", p, p + "T");
            // The three checks accept a new package, a part that is on the order, and a quantity
            // of 5, which equals the 5 ordered of P1.
            Assert.Equal("0:", Run(new Proc_CheckPackageNo { P_ErpCode = p + "E", P_PackageNo = p + "K1" }));
            Assert.Equal("0:", Run(new Proc_CheckCinvCode { P_ErpCode = p + "E", P_CinvCode = p + "P1" }));
            Assert.Equal("0:", Run(new Proc_CheckMixedQty { P_ErpCode = p + "E", P_CinvCode = p + "P1", P_Qty = 5 }));
            // Two saves of 2 and 3 under mixed code p+X fill the full 5 of P1, both into package
            // K1.
            Assert.Equal("0:", Save("K1", "P1", 2, p + "X"));
            Assert.Equal("0:", Save("K1", "P1", 3, p + "X"));
            // Completion is refused while P2 still has 3 not packed, and the message names the
            // part and the amount left.
            Assert.Equal("1:物料[" + p + "P2]还有3未混箱", Complete());
            Assert.Equal("0:", Save("K2", "P2", 3));
            // Setting ENDSITEID on the p+X pack gives IsExistsSiteWithMixed a pack at site p+S to
            // find.
            Sql("update OUTMIXED set ENDSITEID = @p0 where MIXEDCODE = @p1", p + "S", p + "X");

            var query = new MixedQuery();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The list is read under zh-CN. The finally block puts the thread's culture back even
            // when an assertion fails, so later code on this thread is not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            try
            {
                DataTable list = query.MixedQueryList(p + "X", p + "E", p + "K1", "202", p + "P1", "0", p + "name", null, null, 1, 10, out int count);
                // The two saves of 2 and 3 add up to 5, which SQL casts to "5.0000".
                Assert.Equal((1, 1, "5.0000"), (count, list.Rows.Count, Val("select cast(sum(d.QTY) as varchar(20)) from OUTMIXED m join OUTMIXED_D d on d.id = m.id where m.MIXEDCODE = @p0", p + "X")));
                Assert.Equal((p + "name", "新建", "销售出库"), (list.Rows[0]["CREATERUSERName"].ToString(), list.Rows[0]["cstatusname"].ToString(), list.Rows[0]["OTYPENAME"].ToString()));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(("销售", "新建"), (query.GetOtypeName(p + "T"), query.GetStatusName("0")));
            Assert.Equal(("1", "0"), (query.IsExistsMixedDetails(p + "X"), query.IsExistsMixedDetails(p + "K9")));
            Assert.Equal(("1", "0"), (query.IsExistsSiteWithMixed(p + "K2", p + "S"), query.IsExistsSiteWithMixed(p + "X", p + "S")));

            // Once P2's 3 are packed, completion succeeds, and the lowest CSTATUS over the order's
            // packs becomes "1", so every pack reached it.
            Assert.Equal("0:", Complete());
            Assert.Equal("1", Val("select min(CSTATUS) from OUTMIXED where ERPCODE = @p0", p + "E"));
            // The overload that takes only the order returns one row per part, giving n = 2, and
            // P2 shows 3 as its mixed quantity.
            DataTable adj = query.MixedQueryList(p + "E", 1, 10, out int n);
            Assert.Equal((2, "3.0000"), (n, adj.Rows.Cast<DataRow>().First(r => r["cinvcode"].ToString() == p + "P2")["mixedqty"].ToString()));
        }

        [Fact]
        public void MixedPackRefusals()
        {
            Order();
            // A second order p+F also asks for 1 of P1, so package reuse can be tried across
            // orders.
            Sql("insert into OUTBILL (id, cerpcode, cstatus) values (@p0, @p1, '2')", p + "C", p + "F");
            Sql("insert into OUTBILL_D (ids, id, cinvcode, iquantity) values (@p0, @p1, @p2, 1)", p + "C1", p + "C", p + "P1");
            // Saving 4 of the 5 ordered leaves room for exactly 1 more.
            Assert.Equal("0:", Save("K1", "P1", 4));
            Assert.Equal("1:包装号不能为空", Run(new Proc_CheckPackageNo { P_ErpCode = p + "E", P_PackageNo = "" }));
            Assert.Equal("1:订单[" + p + "Z]没有出库单", Run(new Proc_CheckPackageNo { P_ErpCode = p + "Z", P_PackageNo = p + "K3" }));
            // Package K1 already holds P1 for order E, so saving it under order F is refused.
            Assert.Equal("1:包装号[" + p + "K1]已被使用", Save("K1", "P1", 1, null, "F"));
            Assert.Equal("1:物料[" + p + "P9]不在订单[" + p + "E]中", Run(new Proc_CheckCinvCode { P_ErpCode = p + "E", P_CinvCode = p + "P9" }));
            // 4 already saved plus 2 exceeds 5, so the message gives 1 as the amount still
            // allowed.
            Assert.Equal("1:超出订单数量，最多还可混1", Save("K1", "P1", 2));
            Assert.Equal("1:数量必须大于0", Save("K1", "P2", 0));
            // Package number K1 may not be reused as the mixed code of a different pack.
            Assert.Equal("1:混箱号[" + p + "K1]已用于其它订单或包装", Save("K2", "P2", 1, p + "K1"));
            // Order F has no mixed pack at all, so there is nothing to complete.
            Assert.Equal("1:订单[" + p + "F]没有未完成的混箱", Run(new Proc_MixedComplete { P_ErpCode = p + "F", P_Otype = "202" }));
        }

        // Crane p+C (not in BASE_CRANECONFIG, so the WCS dispatch leaves its commands) with station p+S; part p+P on
        // L1 (pallet p+A: SNs p+N1 5, p+N2 5) and L2 (pallet p+B: p+N3 4), notice p+I put away pallet p+A on L1.
        void Pallets()
        {
            // L1 and L2 lie on line p+C and differ only in cz, so L1's cx, cy and cz join into the
            // Loc "01002003" seen later in CMD_MST.
            Sql("insert into BASE_CARGOSPACE (id, cpositioncode, cposition, lineid, ctype, cx, cy, cz) values (@p0, @p0, 'l1', @p1, 'A', '01', '002', '003'), (@p2, @p2, 'l2', @p1, 'A', '01', '002', '004')", p + "L1", p + "C", p + "L2");
            Sql("insert into BASE_CRANECONFIG_DETIAL (id, CRANEID, SITEID, SITETYPE) values (@p0, @p1, @p2, '2')", p, p + "C", p + "S");
            // Stock row S1 on L1 holds 10, matching two SNs of 5 on pallet A, and S2 on L2 holds
            // 4, matching N3 on pallet B.
            Sql("insert into STOCK_CURRENT (id, cpositioncode, cinvcode, iqty, ioccupyqty, cdatecode) values (@p0, @p1, @p2, 10, 0, 'D1'), (@p3, @p4, @p2, 4, 0, 'D1')", p + "S1", p + "L1", p + "P", p + "S2", p + "L2");
            Sql("insert into STOCK_CURRENT_SN (ids, stock_id, sncode, qty, palletcode, islock, datecode) values (@p0, @p1, @p2, 5, @p3, '0', '240101'), (@p4, @p1, @p5, 5, @p3, '0', '240101'), (@p6, @p7, @p8, 4, @p9, '0', '240102')",
                p + "1", p + "S1", p + "N1", p + "A", p + "2", p + "N2", p + "3", p + "S2", p + "N3", p + "B");
            Sql("insert into INASN (id, cticketcode) values (@p0, @p0)", p + "I");
            Sql("insert into INBILL (id, casnid, cstatus) values (@p0, @p1, '1')", p + "IB", p + "I");
            Sql("insert into INBILL_D (ids, id, cinvcode, cpositioncode, pallet_code, iquantity) values (@p0, @p1, @p2, @p3, @p4, 10)", p + "IB1", p + "IB", p + "P", p + "L1", p + "A");
            Sql("insert into INBILL_D_SN (ids, inbill_id, sn_code) values (@p0, @p1, @p2)", p, p + "IB", p + "N1");
        }

        [Fact]
        public void PalletsAreMergedPutBackCalledAndSplit()
        {
            Pallets();
            // Pallet D holds part Q on L2, while pallet A holds part P, so merging D into A must
            // be refused.
            Sql("insert into STOCK_CURRENT (id, cpositioncode, cinvcode, iqty, ioccupyqty) values (@p0, @p1, @p2, 1, 0)", p + "S3", p + "L2", p + "Q");
            Sql("insert into STOCK_CURRENT_SN (ids, stock_id, sncode, qty, palletcode) values (@p0, @p1, @p2, 1, @p3)", p + "4", p + "S3", p + "N4", p + "D");
            // P_Original_INAsnID names notice p+I, whose bill line put pallet A on L1, which makes
            // A the merge target.
            var merge = new PROC_CreateUnionPallet { P_PalletCode = p + "D", P_Original_INAsnID = p + "I" };
            merge.Execute();
            Assert.Equal((1, "托盘[" + p + "D]与托盘[" + p + "A]物料不同，不能合盘"), (merge.P_ReturnValue, merge.P_INFOTEXT));
            merge.P_PalletCode = p + "A";
            merge.Execute();
            Assert.Equal((1, "托盘[" + p + "A]不能与自身合盘"), (merge.P_ReturnValue, merge.P_INFOTEXT));
            merge.P_PalletCode = p + "B";
            merge.Execute();
            Assert.Equal(0, merge.P_ReturnValue);
            // Merging B into A moves stock into S1: 10 + 4 = 14, S1 now lists three SNs on pallet
            // A, and the S2 row is gone.
            Assert.Equal("14|3|0", Val("select cast(cast(iqty as int) as varchar(9)) + '|' + (select cast(count(1) as varchar(9)) from STOCK_CURRENT_SN where stock_id = @p0 and palletcode = @p1) + '|' + (select cast(count(1) as varchar(9)) from STOCK_CURRENT where id = @p2) from STOCK_CURRENT where id = @p0", p + "S1", p + "A", p + "S2"));

            // On success, P_ErrText carries the new CMD_MST task id, which the assertion below
            // parses with int.Parse.
            var back = new Proc_UnionInAgain { P_Positioncode = p + "L1", P_UserNo = "u1" };
            back.Execute();
            Assert.Equal("0", back.P_Return_Value);
            // The station comes from the crane detail row for p+C, and the command mode is 1 for
            // this put-back.
            Assert.Equal(p + "S|1|01002003|" + p + "A", Val("select StnNo + '|' + CmdMode + '|' + Loc + '|' + PACKAGENO from CMD_MST where WmsTskId = @p0", int.Parse(back.P_ErrText)));
            var call = new PROC_QuickMixedCallCar { P_PalletCode = p + "A", P_UserNo = "u1" };
            call.Execute();
            // The call is refused while the put-back command is still open. After CmdSts becomes
            // '2' on the line, the same object succeeds and P_INFOTEXT returns the id of a mode-2
            // command.
            Assert.Equal((1, "托盘[" + p + "A]有未完成的命令"), (call.P_ReturnValue, call.P_INFOTEXT));
            Sql("update CMD_MST set CmdSts = '2' where LineId = @p0", p + "C");
            call.Execute();
            Assert.Equal((0, "2"), (call.P_ReturnValue, Val("select CmdMode from CMD_MST where WmsTskId = @p0", int.Parse(call.P_INFOTEXT))));
            // No stock exists on L9, so the put-back finds no pallet there.
            back.P_Positioncode = p + "L9";
            back.Execute();
            Assert.Equal(("1", "储位[" + p + "L9]没有在库的托盘"), (back.P_Return_Value, back.P_ErrText));

            // Record G covers N3 and record H covers N2, both on pallet A.
            Sql("insert into PALLETCARTON_D (ids, guid, palletcode, sncode) values (@p0, @p1, @p2, @p3), (@p4, @p5, @p2, @p6)", p + "1", p + "G", p + "A", p + "N3", p + "2", p + "H", p + "N2");
            // BZ 1 on G takes N3 off the pallet (its palletcode ends up null), while BZ 0 on H
            // leaves N2 on it, so A keeps 2 SNs. G's record is then gone, so a repeat call is
            // refused.
            Assert.Equal("0:", Run(new Proc_Del_PalletCarton_D { P_GUID = p + "G", P_BZ = 1, P_UserNo = "u1" }));
            Assert.Equal("0:", Run(new Proc_Del_PalletCarton_D { P_GUID = p + "H", P_BZ = 0, P_UserNo = "u1" }));
            Assert.Equal("1:拆盘单据[" + p + "G]不存在", Run(new Proc_Del_PalletCarton_D { P_GUID = p + "G", P_BZ = 1 }));
            Assert.Equal(("2", null), (Val("select count(1) from STOCK_CURRENT_SN where palletcode = @p0", p + "A"), Val("select palletcode from STOCK_CURRENT_SN where sncode = @p0", p + "N3")));
        }

        (string, string) Lock(string begin, string end, decimal enable, string lockDate = "", string bz = "0")
        {
            // The SN range is prefixed with p, the unlock date is fixed, and lockDate defaults to
            // empty.
            var proc = new Proc_Lock_Stock_SN { P_CinvCode = p + "P", P_PositionCode = p + "L1", P_BeginSN = p + begin, P_EndSN = p + end, P_LockDate = lockDate, P_UnLockDate = "2099-01-01", P_Enable = enable, P_BZ = bz, P_UserNo = "u1" };
            proc.Execute();
            return (proc.P_return_Value, proc.errText);
        }

        [Fact]
        public void SnRangeIsLockedUnlockedResetAndSplit()
        {
            Pallets();
            var check = new BaseCommQuery();
            // Locks N1 through N2 on L1, after which the check reports N2 as locked together with
            // its unlock date.
            Assert.Equal(("0", ""), Lock("N1", "N2", 1, "2020-01-01"));
            Assert.True(check.Fun_CheckLock_SN(p + "P", p + "L1", p + "N2", 0, "", "u1", "", "", out string msg));
            Assert.Equal("SN[" + p + "N2]已锁定至2099-01-01", msg);
            // With mode 1 the check takes pallet code A instead of an SN and reports it as locked.
            Assert.True(Comm_Function.Fun_CheckLock_SN(p + "P", p + "L1", p + "A", 1, "", "u1", "", "", out msg));
            // Enable 0 unlocks the same range, and the check then returns false.
            Assert.Equal(("0", ""), Lock("N1", "N2", 0));
            Assert.False(check.Fun_CheckLock_SN(p + "P", p + "L1", p + "N2", 0, "", "u1", "", "", out msg));
            // A reversed range, an unparseable lock date, and N3 (which lies on L2, not L1) are
            // each refused.
            Assert.Equal(("1", "SN区间无效"), Lock("N2", "N1", 1));
            Assert.Equal(("1", "锁定日期无效"), Lock("N1", "N2", 1, "x"));
            Assert.Equal(("1", "储位[" + p + "L1]中没有料号[" + p + "P]在[" + p + "N3~" + p + "N3]内的SN"), Lock("N3", "N3", 1));

            // The TEMP_SN_LOCK rows under guid p pick N1 and N2 for the reset.
            Sql("insert into TEMP_SN_LOCK (guid, sncode) values (@p0, @p1), (@p0, @p2)", p, p + "N1", p + "N2");
            var reset = new Proc_SNReSet_LockorUnLock { P_Guid = p, P_Cinvcode = p + "P", P_BZ = "1", P_InAsnCode = p + "I", P_UserNo = "u1" };
            reset.Execute();
            // After the reset with BZ "1", N1 is locked but N2 is not, and N1 is the one SN listed
            // under notice p+I.
            Assert.Equal(("0", "1|0"), (reset.P_return_Value, Val("select islock + '|' + (select islock from STOCK_CURRENT_SN where ids = @p0) from STOCK_CURRENT_SN where ids = @p1", p + "2", p + "1")));
            // Rerunning the same reset finds no SN to change and is refused.
            reset.Execute();
            Assert.Equal(("1", "没有符合条件的SN"), (reset.P_return_Value, reset.errText));
            reset.P_BZ = "2";
            reset.Execute();
            Assert.Equal("锁定标志[2]无效", reset.errText);

            // Splitting 2 out of N2's 5 into new SN N2b leaves 3 on N2 and puts 2 on N2b, which
            // stays on pallet A.
            var split = new Proc_ProcessSNSplit { P_ID = p + "2", P_SN = p + "N2b", P_Qty = 2, P_Createor = "u1", P_Createtime = "2026-01-02 08:00:00" };
            split.Execute();
            Assert.Equal(("0", "3|2|" + p + "A"), (split.P_Return_Value, Val("select cast(cast(qty as int) as varchar(9)) + '|' + (select cast(cast(qty as int) as varchar(9)) + '|' + palletcode from STOCK_CURRENT_SN where sncode = @p0) from STOCK_CURRENT_SN where ids = @p1", p + "N2b", p + "2")));
            // N2b now exists, so a repeat split is refused. A quantity of 3 equals N2's remaining
            // 3 and is refused. N1 was locked by the reset, so splitting it is refused too.
            split.Execute();
            Assert.Equal(("1", "新SN[" + p + "N2b]为空或已存在"), (split.P_Return_Value, split.P_Error_Value));
            split.P_Qty = 3;
            split.Execute();
            Assert.Equal("拆分数量必须大于0且小于SN数量3", split.P_Error_Value);
            split.P_ID = p + "1";
            split.Execute();
            Assert.Equal("SN[" + p + "N1]已锁定", split.P_Error_Value);
        }

        [Fact]
        public void SnChecksAnswerForGoodAndBadSn()
        {
            Pallets();
            // Part P is marked as needing serials and part R is not.
            Sql("insert into BASE_PART (id, cpartnumber, NeedSerial) values (@p0, @p0, 1), (@p1, @p1, 0)", p + "P", p + "R");
            Sql("insert into TEMP_INBILL_D (ids, cinvcode, cinvbarcode) values (@p0, @p1, @p2)", p, p + "R", p + "T1");
            // Locking row p+3 makes N3 locked for the position checks below.
            Sql("update STOCK_CURRENT_SN set islock = '1' where ids = @p0", p + "3");
            var q = new BaseCommQuery();
            string good = p + "N1", bad = p + "NX", msg;
            // For a known SN, CheckSNFormate returns its datecode; for an unknown one, it returns
            // a message.
            Assert.Equal(("240101", "SN[" + bad + "]不存在"), (q.CheckSNFormate(good), q.CheckSNFormate(bad)));
            Assert.Equal(("1", "0"), (q.GetSNCode(good), q.GetSNCode(bad)));
            Assert.Equal((true, false), (q.CheckSN_IsNew(good), q.CheckSN_IsNew(bad)));
            Assert.Equal((true, false), (q.CheckSN_IN(p + "T1"), q.CheckSN_IN(bad)));
            Assert.Equal((true, false), (q.IsSnCinvCode(p + "T1", p + "R"), q.IsSnCinvCode(p + "T1", p + "P")));
            // A quantity that matches N1's 5 gives false, while 4 gives true and sets the mismatch
            // message.
            Assert.False(q.CheckExistsSNQuantity(good, p + "L1", 5, out msg));
            Assert.True(q.CheckExistsSNQuantity(good, p + "L1", 4, out msg));
            Assert.Equal("原始储位[" + p + "L1]中的此sn[" + good + "]数量=[5.0000],与输入的数量[4]不匹配！", msg);
            Assert.False(q.CheckExistsSNQuantity(bad, p + "L1", 4, out msg));
            Assert.Equal("原始储位[" + p + "L1]中找不到此sn[" + bad + "]", msg);
            Assert.Equal((false, true), (q.CheckNotExistsSN(good, p + "L1", p + "L9", out msg), q.CheckNotExistsSN(good, p + "L2", p + "L9", out msg)));
            Assert.Equal((true, false), (q.CheckExistsSNInToPositionCode(good, p + "L1"), q.CheckExistsSNInToPositionCode(good, p + "L2")));
            // Pallet A's SNs add 5 + 5 and N3 adds 4, giving 14; N1 + N2 gives 10; an unknown code
            // gives 0.
            Assert.Equal((14m, 0m, 10m), (q.Fun_GetNum_FromSN(p + "A," + p + "N3"), q.Fun_GetNum_FromSN(bad), Comm_Function.Fun_GetNum_FromSN(good + "," + p + "N2")));
            Assert.Equal((10m, 0m), (q.GetPallorCarQty(p + "A"), q.GetPallorCarQty(bad)));
            // GetSNType answers "1" for a pallet code, "2" for an SN and "0" for an unknown code.
            Assert.Equal(("1", "2", "0"), (q.GetSNType(p + "A"), q.GetSNType(good), q.GetSNType(bad)));
            Assert.Equal((true, false), (q.IsCinSNPossible(p + "P", "u1"), q.IsCinSNPossible(p + "R", "u1")));

            // In mode "2", N1 checked against L1 gives false, while against L2 it gives true with
            // a message naming where N1 really is.
            Assert.False(q.Fun_CheckSN_PositionCode(good, p + "P", p + "L1", "u1", "2", "", "", out msg));
            Assert.True(Comm_Function.Fun_CheckSN_PositionCode(good, p + "P", p + "L2", "u1", "2", "", "", out msg));
            Assert.Equal("SN[" + good + "]在储位[" + p + "L1]，不在储位[" + p + "L2]", msg);
            Assert.True(q.Fun_CheckSN_PositionCode(p + "N3", p + "P", p + "L2", "u1", "2", "", "", out msg));
            Assert.Equal("SN[" + p + "N3]已锁定", msg);
            Assert.True(q.Fun_CheckSN_PositionCode(good, p + "P", p + "L1", "u1", "1", "", "", out msg));
            Assert.False(Comm_Function.Fun_CheckLock_SN(p + "P", p + "L1", good, 0, "", "u1", "", "", out msg));
            Assert.True(q.Fun_CheckLock_SN(p + "P", p + "L2", p + "B", 1, "", "u1", "", "", out msg));

            // Fun_IsExist_SN returns each SN's datecode through its out parameter, and it gives
            // false when the part or the SN does not match.
            Assert.True(q.Fun_IsExist_SN(p + "P", good, "u1", "", "", out string dc));
            Assert.True(Comm_Function.Fun_IsExist_SN(p + "P", p + "N3", "u1", "", "", out string dc3));
            Assert.Equal(("240101", "240102"), (dc, dc3));
            Assert.False(q.Fun_IsExist_SN(p + "R", good, "u1", "", "", out dc));
            Assert.False(Comm_Function.Fun_IsExist_SN(p + "P", bad, "u1", "", "", out dc));
        }
    }
}
