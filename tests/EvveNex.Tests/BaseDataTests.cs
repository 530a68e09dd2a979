/*
 * Exercises query classes and static helpers over base data: part, location and area links; bond,
 * area and capacity checks; stock, batch and document quantity checks; numbering and settings;
 * user and rights sync; and the licence check. Each fact seeds rows keyed by the random k, through
 * MakeBaseData or inline SQL, and asserts the true/false answers and messages that come back.
 * Several checks are called both on a BaseCommQuery instance and through the static Comm_Function
 * or CommFunction with the same inputs, and the same answer is expected. Some facts read
 * configuration rows, such as 000003, that they do not seed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvveNex.ASRS.Business;
using EvveNex.ASRS.Business.Base;
using EvveNex.ASRS.Business.Others;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>Base data, business checks, numbering and settings, users and rights, licence (J21, J25).</summary>
    public class BaseDataTests
    {
        /// <summary>
        /// Ten hex characters of a new GUID, fresh for each fact. Suffixes such as W1, L1, P and U2
        /// build every key from it.
        /// </summary>
        private readonly string k = Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>Part {k}P (bonded) in warehouse {k}W1 (bonded, automated) location {k}L1 of capacity 10
        /// with 6 in stock (batch {k}B, date code 240101) and 1 reserved, location {k}L2 in {k}W2 (not bonded,
        /// flat), areas {k}A1/{k}A2.</summary>
        private void MakeBaseData()
        {
            // The part's id is k+T while its number is k+P. Link setters take the id, and stock
            // and the checks take the number. The two warehouses differ in bonded ('Y'/'N') and
            // cdefine2 ('0'/'1').
            Sql(@"
                insert into BASE_WAREHOUSE (id, bonded, cdefine2) values (@p0 + 'W1', 'Y', '0'), (@p0 + 'W2', 'N', '1');
                insert into BASE_CARGOSPACE (id, cpositioncode, cposition, warehouseid, imaxcapacity, ioccupyqty)
                    values (@p0 + 'C1', @p0 + 'L1', @p0 + 'S1', @p0 + 'W1', 10, 1), (@p0 + 'C2', @p0 + 'L2', @p0 + 'S2', @p0 + 'W2', 10, 0);
                insert into BASE_PART (id, cpartnumber, bonded, icw, exp_days) values (@p0 + 'T', @p0 + 'P', 1, 2, 30);
                insert into BASE_AREA (id, area_name, backupcpositioncode) values (@p0 + 'A1', N'区' + @p0 + '1', @p0 + 'L1'), (@p0 + 'A2', N'区' + @p0 + '2', @p0 + 'L2');
                insert into STOCK_CURRENT (id, cpositioncode, cposition, cinvcode, iqty, ioccupyqty) values (@p0 + 'K', @p0 + 'L1', @p0 + 'S1', @p0 + 'P', 6, 0);
                insert into STOCK_CURRENT_SN (ids, stock_id, sncode, qty, datecode, islock) values (@p0 + 'N', @p0 + 'K', @p0 + 'B', 6, '240101', '0');", k);
        }

        [Fact]
        public void PartLocationAndAreaLinksAreSetAndCancelled()
        {
            MakeBaseData();
            var q = new BasePartListQuery();
            string part = k + "T", l1 = k + "L1", l2 = k + "L2", a1 = k + "A1", a2 = k + "A2";
            // Linking L1 to the part by its id succeeds, and reading back by the same id yields
            // exactly L1.
            Assert.True(q.SetBasePartCargospace(new Dictionary<string, string> { { l1, l1 } }, part, "u"));
            Assert.Equal(new[] { l1 }, q.GetBasePartCargoSpaceByPartId(part).Keys);
            // An unknown part id makes the link save fail.
            Assert.False(q.SetBasePartCargospace(new Dictionary<string, string> { { l1, l1 } }, k + "none", "u"));
            Assert.True(q.SetWLAreaRel(part, "u", true));
            // After SetWLAreaRel with true, the location list includes L2, which was never linked
            // directly.
            Assert.True(q.GetAllLablePlace(part).ContainsKey(l2));
            Assert.True(q.SetCancelAllPRel(part));
            Assert.Empty(q.GetAllLablePlace(part));

            Assert.Equal(a1, q.GetAREANAMEBYName("区" + k + "1"));
            // Both areas are offered but only A1 has a priority, and afterwards only A1 is linked.
            Assert.True(q.SetWLArea(new Dictionary<string, string> { { a1, a1 }, { a2, a2 } }, new Dictionary<string, string> { { a1, "2" } }, part, "u"));
            Assert.Equal(new[] { a1 }, q.GetWLAreaByPartId(part).Keys);
            Assert.True(q.SetWLAreaQY(part, "u", new Dictionary<string, string> { { a1, "3" } }, true));
            // The priority list also includes A2, which is unlinked, with "0".
            Dictionary<string, string> yxj = q.GetWLAreaYXJ(part);
            Assert.Equal("3", yxj[a1]);
            Assert.Equal("0", yxj[a2]);
            // A priority that is not a number fails the save, and the part keeps the links it had.
            Assert.False(q.SetWLArea(new Dictionary<string, string> { { a1, a1 }, { a2, a2 } }, new Dictionary<string, string> { { a1, "2" }, { a2, "高" } }, part, "u"));
            Assert.Equal(yxj, q.GetWLAreaYXJ(part));
            Assert.False(q.SetWLAreaQY(part, "u", new Dictionary<string, string> { { a1, "高" } }, true));
            Assert.Equal(yxj, q.GetWLAreaYXJ(part));
            Assert.True(q.SetCancelAllOperArea(part));
            // A second cancel returns false because no area links are left.
            Assert.False(q.SetCancelAllOperArea(part));

            // With bond flag "Y", the check passes for L2 in the non-bonded warehouse and fails
            // for L1 in the bonded one. With the last argument true, it passes even with no
            // locations.
            Assert.True(q.CheckBondedWithCargospace("Y", new Dictionary<string, string> { { l2, l2 } }, false));
            Assert.False(q.CheckBondedWithCargospace("Y", new Dictionary<string, string> { { l1, l1 } }, false));
            Assert.True(q.CheckBondedWithCargospace("", null, true));
            // This is 10 capacity minus 6 in stock minus 1 reserved.
            Assert.Equal(3m, q.GetSurplusQtyByPartCodeAndCPositionCode(l1));
            // Looking up by number returns the part whose id is k+T.
            Assert.Equal(part, q.GetBasePartByNumber(k + "P").id);
            Assert.Equal(a2, q.GetBASE_AREA_ById(a2).id);
            var cargo = new BASE_CARGOSPACE_Query();
            Assert.Equal(k + "C1", cargo.GetBaseCargoByCode(l1).id);
            Assert.Equal(l2, cargo.GetBaseCargoByID(k + "C2").cpositioncode);
        }

        [Fact]
        public void BondAreaAndCapacityChecksAnswerGoodAndBad()
        {
            MakeBaseData();
            var c = new BaseCommQuery();
            string msg, p = k + "P", l1 = k + "L1", l2 = k + "L2";
            // The part is bonded and L1's warehouse is bonded, so they agree. L2's warehouse is
            // not bonded, which gives the mismatch message.
            Assert.True(c.Fun_CheckTax_SameBond(p, l1, out msg));
            Assert.False(c.Fun_CheckTax_SameBond(p, l2, out msg));
            Assert.Contains("保税属性不一致", msg);
            // Without a location, the check passes for this part.
            Assert.True(c.Fun_CheckTax_SameBond(p, out msg));
            Assert.True(Comm_Function.Fun_CheckTax_SameBond(p, l1, out msg));

            // This links the part to area A1 and location L1, and gives operator account U only
            // area A2.
            Sql(@"insert into BASE_PART_AREA values (@p0 + 'P', @p0 + 'A1', getdate(), 'u', 1);
                insert into BASE_PART_CARGOSPACE (cpartnumber, cpositioncode) values (@p0 + 'P', @p0 + 'L1');
                insert into BASE_OPERATOR_AREA_NEW (id, caccountid, area_id) values (@p0 + 'O', @p0 + 'U', @p0 + 'A2')", k);
            // With an empty user, L1 passes since the part is linked there, and L2 fails as
            // unlinked.
            Assert.True(c.Fun_IsControl_Area(p, l1, "", 0, "", "", out msg));
            Assert.False(c.Fun_IsControl_Area(p, l2, "", 0, "", "", out msg));
            Assert.Contains("未绑定", msg);
            // User U may work only in A2, so L1 is refused with a rights message.
            Assert.False(Comm_Function.Fun_IsControl_Area(p, l1, k + "U", 0, "", "", out msg));
            Assert.Contains("权限", msg);

            // capacity 10 - stock 6 - reserved 1 leaves 3
            Assert.Equal(3m, c.GetAvailableNum(l1, "0"));
            // A true answer means the quantity is more than the 3 left: 3 gives false, and 4 gives
            // true.
            Assert.False(c.CheckOccpuyNum(p, l1, "3", "0"));
            Assert.True(c.CheckOccpuyNum(p, l1, "4", "0"));
            // Only L1 gives its warehouse's cdefine2, '0'. Adding L2 from W2 gives '1'.
            Assert.Equal("0", c.GetWareType_Cargo(l1, ""));
            Assert.Equal("1", c.GetWareType_Cargo(l1, l2));
        }

        [Fact]
        public void ExistenceDeleteAndStockChecksAnswerGoodAndBad()
        {
            MakeBaseData();
            var c = new BaseCommQuery();
            string msg;
            Assert.Equal(6m, c.GetQtyByPartCodeAndCPositionCode(k + "P", k + "L1"));
            Assert.Equal("Y", c.GetCpositionBond(k + "L1"));
            Assert.True(c.ExistPart(k + "P"));
            Assert.False(c.ExistPart(k + "X"));
            Assert.True(c.ExistCargospace(k + "L1"));
            Assert.False(c.ExistCargospace(k + "X"));
            // C2 has no stock and may be deleted, so the answer is "Ok". C1 is refused because
            // stock uses its location.
            Assert.Equal("Ok", c.CheckDelCondition(k + "C2", "cal"));
            Assert.Contains("在库存中使用", c.CheckDelCondition(k + "C1", "code"));

            // A true answer means the batch cannot cover the quantity: batch B holds 6, so 6 gives
            // false and 7 gives true with a shortage message.
            Assert.False(Comm_Function.Fun_CheckBatch_PositionCode(k + "B", k + "P", k + "L1", 6, "u", "", "", "", out msg));
            Assert.True(Comm_Function.Fun_CheckBatch_PositionCode(k + "B", k + "P", k + "L1", 7, "u", "", "", "", out msg));
            Assert.Contains("数量不足", msg);
            decimal qty;
            string dc;
            // The batch on L1 yields its quantity 6 and its date code. An unknown batch gives
            // false.
            Assert.True(Comm_Function.Fun_GetDateNum_FromBatch(k + "B", k + "P", k + "L1", 0, "", "", out qty, out dc));
            Assert.Equal(6m, qty);
            Assert.Equal("240101", dc);
            Assert.False(Comm_Function.Fun_GetDateNum_FromBatch(k + "X", k + "P", k + "L1", 0, "", "", out qty, out dc));
            Assert.Equal("240101", Comm_Function.GetDateCode_FromBatch(k + "B", k + "P", k + "L1"));
            // The batch is not on L2, so no date code is found.
            Assert.Equal("", Comm_Function.GetDateCode_FromBatch(k + "B", k + "P", k + "L2"));
            // The part keeps for 30 days, so the seed's fixed date code gives false and today's
            // date code gives true.
            Assert.False(Comm_Function.Fun_CheckPart_ExpDays("240101", k + "P", "", "", "", out msg));
            Assert.True(Comm_Function.Fun_CheckPart_ExpDays(DateTime.Now.ToString("yyMMdd"), k + "P", "", "", "", out msg));

            // Puts pallet PL on both an inbound bill and the stock row, and adds an adjustment
            // line and a check-bill line that both use L1.
            Sql(@"insert into INBILL (id, palletcode) values (@p0 + 'I', @p0 + 'PL');
                update STOCK_CURRENT set palletcode = @p0 + 'PL' where id = @p0 + 'K';
                insert into STOCK_CURRENT_ADJUST (id) values (@p0 + 'J');
                insert into STOCK_CHECKBILL (id) values (@p0 + 'H');
                insert into STOCK_CHECKBILL_D (ids, id, cpositioncode, cinvcode) values (@p0 + 'H1', @p0 + 'H', @p0 + 'L1', @p0 + 'P');
                insert into STOCK_CURRENT_ADJUST_D (ids, id, cpositioncode, sncode) values (@p0 + 'J1', @p0 + 'J', @p0 + 'L1', @p0 + 'B')", k);
            // The bill's pallet lies on L1, so L1 passes and L2 fails.
            Assert.True(Comm_Function.Fun_RMA_To_WareHouse(k + "I", k + "L1", "u", "", "", out msg));
            Assert.False(Comm_Function.Fun_RMA_To_WareHouse(k + "I", k + "L2", "u", "", "", out msg));
            var cargo = new BASE_CARGOSPACE_Query();
            // L1 counts as used by others ("1") until the adjustment's own line and header ids are
            // passed, which gives "0".
            Assert.Equal("1", cargo.isPositionUsedByOthers(k + "L1", "", ""));
            Assert.Equal("0", cargo.isPositionUsedByOthers(k + "L1", k + "J1", k + "J"));
            Assert.Equal("1", cargo.isSNCODEUsedByOthers(k + "B", "", ""));
            // Check bill H has a line for the part on L1 and none on L2.
            Assert.True(cargo.HasBill(k + "P", k + "L1", k + "H"));
            Assert.False(cargo.HasBill(k + "P", k + "L2", k + "H"));
        }

        [Fact]
        public void ValueAndDocumentChecksAnswerGoodAndBad()
        {
            var c = new BaseCommQuery();
            string msg, ymd, err;
            Assert.True(c.Fun_IsDecimal("2.5", 0, 0, 1, out msg));
            Assert.False(c.Fun_IsDecimal("2.5", 0, 0, 0, out msg));
            Assert.False(Comm_Function.Fun_IsDecimal("-1", 0, 1, 1, out msg));
            // A six-digit yyMMdd code is returned as given. Month 13 is rejected.
            Assert.True(Comm_Function.CheckDateCode("240115", "", out ymd, out err));
            Assert.Equal("240115", ymd);
            Assert.False(Comm_Function.CheckDateCode("241345", "", out ymd, out err));
            Assert.True(Comm_Function.Check_Is_Date("2024-01-05"));
            Assert.False(Comm_Function.Check_Is_Date("x"));
            Assert.True(Comm_Function.CheckFun_GetBatchNo("A", "B1", out msg));
            Assert.False(Comm_Function.CheckFun_GetBatchNo("A", "", out msg));
            // The batch number here is the second and third arguments joined.
            Assert.Equal("AB1", Comm_Function.Fun_GetBatchNo("T", "A", "B1"));

            // ASN line D holds 5, an outbound line already takes 3 of it, an allocation line holds
            // 4, and ASN E2 is merged into E.
            Sql(@"insert into OUTASN (id, cerpcode, cstatus) values (@p0 + 'O', @p0 + 'E', '2'), (@p0 + 'O2', @p0 + 'E2', '0');
                update OUTASN set merge_id = @p0 + 'O' where id = @p0 + 'O2';
                insert into OUTASN_D (ids, id, lineid, cinvcode, iquantity) values (@p0 + 'D', @p0 + 'O', 1, @p0 + 'P', 5);
                insert into OUTBILL_D (ids, id, asn_d_ids, cinvcode, iquantity) values (@p0 + 'BD', @p0 + 'B', @p0 + 'D', @p0 + 'P', 3);
                insert into ALLOCATE_D (ids, id, cinvcode, iquantity) values (@p0 + 'AD', @p0 + 'A', @p0 + 'P', 4);
                insert into IN_MO_INFO (id, WO, SEC_CINVCODE) values (@p0 + 'M', @p0 + 'WO', @p0 + 'P')", k);
            // With 3 of 5 taken, 2 more fit and 3 exceed.
            Assert.True(Comm_Function.Fun_Check_Asn_DQty(k + "D", "", k + "P", 2, 2, 0, out msg));
            Assert.False(Comm_Function.Fun_Check_Asn_DQty(k + "D", "", k + "P", 3, 2, 0, out msg));
            Assert.Contains("超出", msg);
            // The answer is false while the outbound line holds 3 of the ASN's 5, and true once it
            // is raised to 5.
            Assert.False(c.Fun_CheckCinvCode_ChaoFa(k + "D", k + "P", "u", "", "", ""));
            Sql("update OUTBILL_D set iquantity = 5 where ids = @p0", k + "BD");
            Assert.True(Comm_Function.Fun_CheckCinvCode_ChaoFa(k + "D", k + "P", "u", "", "", ""));
            // An allocation of 4 matches the line's 4, and 5 is reported as exceeding.
            Assert.Equal("OK", c.CheckAllocateNum(k + "AD", "4", 1));
            Assert.Contains("超出", c.CheckAllocateNum(k + "AD", "5", 1));
            // The known work order with this part gives "1", and an unknown part gives "0".
            Assert.Equal("1", c.CanModDebit(k + "WO", k + "P", "", "", "", ""));
            Assert.Equal("0", c.CanModDebit("", k + "X", "", "", "", ""));
            Assert.Equal("2", Comm_Function.Fun_Check_SWR_Status(k + "E", 2));
            // The merged ASN's ERP code follows "0+".
            Assert.Equal("0+" + k + "E2", Comm_Function.Fun_Get_Special_MergeErp(k + "E", 0));
            Assert.Equal("0+1", Comm_Function.Fun_Get_Merge_LineID(k + "E", 0));
            // An unknown ERP code gives an answer starting with "1+".
            Assert.StartsWith("1+", Comm_Function.Fun_Get_Merge_LineID(k + "X", 0));
        }

        [Fact]
        public void NumbersAndSettingsComeBack()
        {
            // The upper-cased random head keeps the serial count from meeting other numbers.
            string head = "Q" + k.ToUpper();
            // The number is head, then yyyyMMdd, then a serial padded to four digits, the length
            // that setting 000003 and GetLength give.
            string no = Comm_Sys.Fun_GetNo(head, "D", "", "");
            Assert.Equal(head + DateTime.Now.ToString("yyyyMMdd") + "0001", no);
            Sql("insert into ALLOCATE (id, cticketcode) values (@p0, @p1)", k, no);
            // Once an ALLOCATE ticket uses the first number, the next call returns serial 0002.
            Assert.EndsWith("0002", Comm_Sys.Fun_GetNo(head, "D", "", ""));
            Assert.StartsWith("INASN" + DateTime.Now.ToString("yyyyMMdd"), new Fun_CreateNo().CreateNo("INASN"));
            Assert.Equal(4m, Comm_Sys.GetLength());
            Assert.Equal("4", CommFunction.GetConFig("000003"));
            Assert.Equal("4", Comm_Function.GetConFig("000003"));
            Assert.Equal("4", new BaseCommQuery().GetConFig("000003"));
            Assert.Equal("单据流水号长度", CommFunction.GetConFigDesc("000003"));
            // The WorkType system list includes flag "0".
            Assert.Contains(Comm_Sys.GetSysType("WorkType").Rows.Cast<DataRow>(), r => (string)r["flag_id"] == "0");
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), CommFunction.GetDBDateTime("yyyy-MM-dd"));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Comm_Function.GetDBDateTime("yyyy-MM-dd"));
        }

        [Fact]
        public void UsersAreListedRemovedAndRightsSynced()
        {
            // U1 and U2 are enabled in department DP, and U3 is disabled with no department. U2 is
            // already an operator with area 'a' and delivery department 'd'. U1 and U3 each hold
            // function 'f'.
            Sql(@"
                insert into ZSICT1_USER (USERNO, USERNAME, DEPARTMENTNO, FLAG) values (@p0 + 'U1', N'新名', @p0 + 'DP', '1'), (@p0 + 'U2', 'B', @p0 + 'DP', '1'), (@p0 + 'U3', 'C', '', '0');
                insert into BASE_OPERATOR (id, caccountid, coperatorname) values (@p0 + 'O', @p0 + 'U2', 'old');
                insert into BASE_OPERATOR_AREA_NEW (id, caccountid, area_id) values (@p0 + 'OA', @p0 + 'U2', 'a');
                insert into BASE_DELIVER_DEPARTMENT (id, operatorno, departmentno) values (@p0 + 'DD', @p0 + 'U2', 'd');
                insert into UserFunction (ID, UserNo, UserName, FuncNo, Modno) values (@p0 + 'F1', @p0 + 'U1', 'x', 'f', 'WMS'), (@p0 + 'F2', @p0 + 'U3', 'y', 'f', 'WMS')", k);
            var q = new ZSICT1_USERQuery();
            // U2 is an operator already, so only U1 and U3 are offered
            Assert.Equal(2, q.GetList(k, "", false).Rows.Count);
            // With true and name "C", the first cell of the first row is 1.
            Assert.Equal(1, Convert.ToInt32(q.GetList(k, "C", true).Rows[0][0]));
            Assert.True(q.GetAllUserName().Rows.Count >= 2);
            // Deleting by account U2 succeeds.
            Assert.True(q.DeleteInfoByOperationID(k + "U2"));
            // U2's area and delivery department rows ('a', 'd') go with it
            string left = "select (select count(1) from BASE_OPERATOR_AREA_NEW where area_id = 'a') + (select count(1) from BASE_DELIVER_DEPARTMENT where departmentno = 'd')";
            Assert.Equal("0", SqlServerWebServiceHelp.ExecuteScalar(left).ToString());

            var right = new Proc_SyncAccessRight { P_ProjectCode = "WMS" };
            right.Execute();
            Assert.Equal("0", right.P_Return_Value);
            var dept = new Proc_SyncDepartmentFmOracle();
            dept.Execute();
            var oper = new Proc_SyncOperatorFmOracle();
            oper.Execute();
            var access = new Proc_SyncAccessFmOracle();
            access.Execute();
            // Each sync returns "0", so the three joined read "000".
            Assert.Equal("000", dept.P_Return_Value + oper.P_Return_Value + access.P_Return_Value);
            // U3 is disabled: only U1's function stays, under U1's name
            DataTable funcs = WebServiceHelper.ExecuteDataTable("select ID, UserName from UserFunction where FuncNo = 'f'");
            Assert.Equal(1, funcs.Rows.Count);
            Assert.Equal(k + "F1 新名", funcs.Rows[0]["ID"] + " " + funcs.Rows[0]["UserName"]);
            // The department sync creates DP from U1 and U2, marked with createowner SYNC.
            Assert.Contains(k + "DP", SqlServerWebServiceHelp.ExecuteDataTable("select departmentno from BASE_DEPARTMENT where createowner = 'SYNC'").Rows.Cast<DataRow>().Select(r => r[0]));
            // After the sync, exactly one operator row is named B, the user name of U2.
            Assert.Equal(1, SqlServerWebServiceHelp.ExecuteNonQuery("update BASE_OPERATOR set cstatus = '1' where coperatorname = 'B'"));
        }

        [Fact]
        public void LicenceCheckReportsTheLicenceMissing()
        {
            // Both client types, WEB and ANDROID, get true from the expiry check, and the WEB
            // message reports expiry.
            Assert.True(BaseCommQuery.CheckLoginExpire("WEB"));
            Assert.True(BaseCommQuery.CheckLoginExpire("ANDROID"));
            Assert.Contains("已到期", BaseCommQuery.ShowExpireMSG("WEB"));
        }
    }
}
