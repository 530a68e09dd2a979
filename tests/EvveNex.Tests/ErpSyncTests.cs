/*
 * Exercises the DataSync pull jobs that copy ERP customers, materials, stock and inbound and
 * outbound vouchers into the WMS tables. Each test writes source rows into the UFDATA database
 * through Erp and starts a job through Run, which also checks how many Base_Interface_RunTime rows
 * the job added. It then reads the WMS side back with Wms and the interface log with Log. All
 * codes start with the per-instance prefix p, so a test only sees its own rows. A second run after
 * bumping a modification date shows that later runs take only the changed records.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using EvveNex.ExternalService.EvdaVio;
using EvveNex.WMS.DAL.Common;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>The ERP pull jobs (DataSync) against the ERP stand-in, which reads database UFDATA.</summary>
    [Collection("ERP")]
    public class ErpSyncTests
    {
        /// <summary>
        /// Uses the same server and credentials as the WMS connection string and switches only the
        /// initial catalog to UFDATA, so Erp writes into the ERP's tables.
        /// </summary>
        static readonly string erpConn = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString) { InitialCatalog = "UFDATA" }.ConnectionString;
        /// <summary>
        /// Voucher IDs start at a random multiple of 1000 and grow by one for each voucher. The
        /// field is static, so all tests in one run draw from the same counter and never reuse an
        /// ID within that run.
        /// </summary>
        static int voucherId = new Random().Next(1, 2000000) * 1000;
        /// <summary>
        /// Eight hex characters from a new GUID. Every code, name and LIKE filter a test uses
        /// begins with it, which keeps each test's rows apart from the others.
        /// </summary>
        readonly string p = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Modification time of each test's first batch of rows. Later edits use DateTime.Now, so
        /// they fall after it and are picked up by the following incremental run.
        /// </summary>
        readonly DateTime t0 = DateTime.Now;

        /// <summary>Runs SQL on the ERP's database, values as @p0, @p1, ...</summary>
        static void Erp(string sql, params object[] values)
        {
            Db.Run(erpConn, sql, values, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs the query on the WMS database through DapperHelper, with named parameters taken
        /// from the properties of param. It returns the first column of each row as a string.
        /// </summary>
        static string[] Wms(string sql, object param)
        {
            return DapperHelper.Query<string>(sql, param).ToArray();
        }

        /// <summary>The messages logged for the runs whose ERP answer holds text.</summary>
        static string Log(string method, string text)
        {
            // BO is matched with LIKE, so every run whose ERP payload contains text counts.
            // Several messages are joined with '/', which is why the exact "OK" checks rely on
            // exactly one matching run.
            return string.Join("/", Wms("select ERRORMSG from BASE_INTERFACELOG where METHODNAME = @method and BO like @text", new { method, text = "%" + text + "%" }));
        }

        /// <summary>Runs a job and checks it wrote runs new Base_Interface_RunTime rows.</summary>
        static void Run(Action job, int runs = 1)
        {
            // Counts the whole table rather than this job's rows. Runs of other jobs in the same
            // window would therefore change the difference.
            Func<int> count = () => DapperHelper.Query<int>("select count(*) from Base_Interface_RunTime").Single();
            int before = count();
            job();
            // runs is 2 for the manual voucher jobs, which the tests expect to log two runs each.
            Assert.Equal(before + runs, count());
        }

        /// <summary>A voucher header of RdRecordNN with its lines (item, quantity, irowno).</summary>
        int Voucher(string nn, string rdCode, string code, string cusCode, DateTime verified, params object[] lines)
        {
            // The counter is pre-incremented, so each voucher gets a fresh ID, even several within
            // one test.
            int id = ++voucherId;
            // nn chooses both the RdRecordNN and rdRecordsNN tables and the voucher type written
            // into cVouchType. The warehouse is always '01'.
            Erp("insert into RdRecord" + nn + " (ID, cRdCode, cWhCode, cCode, cVouchType, cCusCode, dnverifytime) values (@p0, @p1, '01', @p2, @p3, @p4, @p5)", id, rdCode, code, nn, cusCode, verified);
            // lines is read in triples of item, quantity and irowno, so it must hold a multiple of
            // three values. With no values, only the header is written, as for voucher OC below.
            for (int i = 0; i < lines.Length; i += 3)
            {
                Erp("insert into rdRecords" + nn + " (ID, cInvCode, iQuantity, irowno) values (@p0, @p1, @p2, @p3)", id, lines[i], lines[i + 1], lines[i + 2]);
            }
            return id;
        }

        void AddClientAndPart()
        {
            // Adds one client p+V and one part p+M1, both with status '0'. Vouchers naming them
            // can then be matched, while p+X and p+M2 stay unknown to the WMS; a line for M2 shows
            // its code in place of a name.
            DapperHelper.Execute("insert into BASE_CLIENT (id, cclientid, cclientname, cstatus) values (@p, @p, @name, '0')", new { p = p + "V", name = "Vendor " + p });
            DapperHelper.Execute("insert into BASE_PART (id, cpartnumber, cpartname, cstatus) values (@p, @p, @name, '0')", new { p = p + "M1", name = "Motor " + p });
        }

        [Fact]
        public void CustomersBecomeClientsThenOnlyChangedOnesAreTaken()
        {
            // Parameters @p0..@p5 give C1 a mnemonic, C2 none and C3 no name. One run therefore
            // yields a full row, a row with an empty alias and a refused row.
            Erp("insert into customer (cCusCode, cCusName, cCusMnemCode, dModifyDate) values (@p0, @p1, 'AC', @p4), (@p2, @p3, NULL, @p4), (@p5, NULL, NULL, @p4)",
                p + "C1", "Acme " + p, p + "C2", "Beta " + p, t0, p + "C3");
            // a first run: no earlier run and no start date (SYS_CONFIG 900001) takes every customer
            string start = Db.Val("select config_value from SYS_CONFIG where code = '900001'");
            // Deleting the start date and this job's earlier run records makes the job behave as
            // on its first run. The old start date is saved in start beforehand.
            Db.Sql("delete from SYS_CONFIG where code = '900001'; delete from Base_Interface_RunTime where CDEFINE1 = 'WS_CUSTOMER_U8'");
            try
            {
                // The job runs inside try so that the start date is put back even if it throws.
                Run(new DataSync().SyncCUSTOMER);
            }
            finally
            {
                // Restores the saved start date. When start is null, Db sends DBNull.
                Db.Sql("insert into SYS_CONFIG (code, config_value, config_desc) values ('900001', @p0, N'ERP接口首次同步起始日期')", start);
            }
            // C3 is absent because a nameless customer is only logged. C2's alias must be stored
            // as an empty string: a NULL in this + chain would make the whole value NULL.
            Assert.Equal(new[] { "Acme " + p + "|AC|0", "Beta " + p + "||0" },
                Wms("select cclientname + '|' + calias + '|' + cstatus from BASE_CLIENT where cclientid like @p order by cclientid", new { p = p + "%" }));
            Assert.Contains("客户名称不能为空", Log("WS_CUSTOMER_U8", p + "C3"));

            // Only C1 gets a later modification date, so the next run should take C1 alone.
            Erp("update customer set cCusName = @p0, dModifyDate = @p1 where cCusCode = @p2", "Acme2 " + p, DateTime.Now, p + "C1");
            Run(new DataSync().SyncCUSTOMER);
            Assert.Equal(new[] { "Acme2 " + p, "Beta " + p }, Wms("select cclientname from BASE_CLIENT where cclientid like @p order by cclientid", new { p = p + "%" }));
            // A single "OK" log row for the new name shows that the second run sent C1 once and
            // succeeded.
            Assert.Equal("OK", Log("WS_CUSTOMER_U8", "Acme2 " + p));
        }

        [Fact]
        public void MaterialsBecomePartsInTheConfiguredAreaThenOnlyChangedOnesAreTaken()
        {
            string sql = "insert into inventory (cInvCode, cInvName, cInvCCode, fLength, cVUnit, cInvDefine4, dModifyDate) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
            // P1 has category 0102, a length and a unit; P2 has category 99 and an cInvDefine4
            // value; P3 has an empty name. The job ends with P1 as type 2, status 0 and P2 as type
            // 3, status 1.
            Erp(sql, p + "P1", "Bolt " + p, "0102", 1.5, "PCS", null, t0);
            Erp(sql, p + "P2", "Nut " + p, "99", null, null, "x", t0);
            Erp(sql, p + "P3", "", "01", null, null, null, t0);
            Run(new DataSync().SyncMATERIAL);
            Assert.Equal(new[] { "Bolt " + p + "|2|0|PCS|1.5000", "Nut " + p + "|3|1||" },
                Wms("select cpartname + '|' + ctype + '|' + cstatus + '|' + isnull(cunits, '') + '|' + isnull(cast(ilength as varchar(20)), '') from BASE_PART where cpartnumber like @p order by cpartnumber", new { p = p + "%" }));
            // Each accepted part gets one BASE_PART_AREA row in area AREA-LK. P3 gets none.
            Assert.Equal(new[] { "AREA-LK", "AREA-LK" }, Wms("select area_id from BASE_PART_AREA where partnumber like @p", new { p = p + "%" }));
            Assert.Contains("物料名称不能为空", Log("WS_MATERIAL_U8", p + "P3"));

            Erp("update inventory set cInvName = @p0, dModifyDate = @p1 where cInvCode = @p2", "Bolt2 " + p, DateTime.Now, p + "P1");
            Run(new DataSync().SyncMATERIAL);
            Assert.Equal(new[] { "Bolt2 " + p, "Nut " + p }, Wms("select cpartname from BASE_PART where cpartnumber like @p order by cpartnumber", new { p = p + "%" }));
            // There are still two area rows after the second sync, so updating a part does not add
            // another area row.
            Assert.Equal(2, Wms("select area_id from BASE_PART_AREA where partnumber like @p", new { p = p + "%" }).Length);
            Assert.Equal("OK", Log("WS_MATERIAL_U8", "Bolt2 " + p));

            // a new name with a unit too long: the row is refused whole, its new name is not kept
            Erp("update inventory set cInvName = @p0, cVUnit = @p1, dModifyDate = @p2 where cInvCode = @p3", "Nut2 " + p, new string('U', 21), DateTime.Now, p + "P2");
            Run(new DataSync().SyncMATERIAL);
            Assert.Equal(new[] { "Bolt2 " + p, "Nut " + p }, Wms("select cpartname from BASE_PART where cpartnumber like @p order by cpartnumber", new { p = p + "%" }));
            Assert.Contains("单位长度不能超过20", Log("WS_MATERIAL_U8", "Nut2 " + p));
        }

        [Fact]
        public void StockOfTheMappedWarehouseIsSummedPerItem()
        {
            // 51 rows of 50 items in warehouse 01: one page of 50 (a count of the rows would ask for a second, empty page)
            Erp("insert into CurrentStock (cWhCode, cInvCode, iQuantity) values ('01', @p0, 5), ('01', @p0, 2.5), ('01', @p1, 3), ('02', @p2, 9), ('01', '', 1)", p + "S1", p + "S2", p + "S3");
            // A recursive CTE counts 1 to 47 and adds items F1..F47 in warehouse 01. Warehouse 01
            // then holds 51 rows: S1 twice, S2, the blank code and these 47. That makes 50
            // distinct codes.
            Erp("with n as (select 1 as i union all select i + 1 from n where i < 47) insert into CurrentStock (cWhCode, cInvCode, iQuantity) select '01', @p0 + cast(i as varchar(9)), 1 from n", p + "F");
            Run(new DataSync().SyncSTOCK);
            // S1's 5 and 2.5 are summed to 7.5000. S3 is missing because it sits in warehouse 02,
            // not the mapped warehouse 01.
            Assert.Equal(new[] { p + "S1|01|7.5000", p + "S2|01|3.0000" },
                Wms("select cinvcode + '|' + whid + '|' + cast(iquantity as varchar(20)) from TEMP_STOCK_CHECK where cinvcode like @p order by cinvcode", new { p = p + "S%" }));
            // All 47 filler items arrive, so the single page of 50 item groups was read in full.
            Assert.Equal(47, Wms("select cinvcode from TEMP_STOCK_CHECK where cinvcode like @p", new { p = p + "F%" }).Length);
            // The blank-code row's refusal is found by S1's code, so it is logged in a run whose
            // payload also holds S1.
            Assert.Contains("物料编码不能为空", Log("WS_STOCK_U8", p + "S1"));
        }

        [Fact]
        public void InboundVouchersBecomeNoticesThenAChangedOneGetsItsNewLine()
        {
            AddClientAndPart();
            // PA is an RdRecord10 voucher of the known client p+V with lines M1 ×2 and M2 ×3. PB
            // is of the same kind but names p+X, which the WMS does not know.
            int a = Voucher("10", "102", p + "PA", p + "V", t0, p + "M1", 2, 1, p + "M2", 3, 2);
            Voucher("10", "102", p + "PB", p + "X", t0.AddMilliseconds(10), p + "M1", 1, 1);
            Voucher("08", "109", p + "OA", p + "V", t0, p + "M1", 4, 1);
            // OB has no customer and a null irowno. It is refused in the WMS_OTHERINASN log rather
            // than in the returned text.
            Voucher("08", "109", p + "OB", null, t0.AddMilliseconds(10), p + "M1", 1, null);
            string result = null;
            Run(() => result = new DataSync().SyncINASNManual(), 2);
            Assert.Equal("第3条数据客户编码在WMS中不存在!", result);
            // Rows are ordered by ERP code descending, giving PA then OA; PB and OB are not
            // written. OA names p+V as well, but for this kind the customer goes onto each line's
            // po_numbername, as the last Lines entry shows, and the header vendor stays empty.
            Assert.Equal(new[] { "46|0|" + p + "V|Vendor " + p + "|0|102", "1110|0|||0|109" },
                Wms("select itype + '|' + cstatus + '|' + isnull(cvendercode, '') + '|' + isnull(cvender, '') + '|' + WORKTYPE + '|' + reasoncode from INASN where cerpcode like @p order by cerpcode desc", new { p = p + "%" }));
            // A ticket code is INASN, then the current date as yyyyMMdd, then four digits.
            Assert.Matches("^INASN" + DateTime.Now.ToString("yyyyMMdd") + @"\d{4}$", Wms("select cticketcode from INASN where cerpcode = @p", new { p = p + "PA" }).Single());
            // Known parts show their name and the unknown M2 shows its code. Every line gets
            // warehouse XL.
            Assert.Equal(new[] { "1|Motor " + p + "|2.0000|XL|", "2|" + p + "M2|3.0000|XL|", "1|Motor " + p + "|4.0000|XL|" + p + "V" }, Lines("INASN", "LineID"));
            Assert.Contains("第2条数据格式不正确", Log("WS_OTHERINASN_U8", p + "OB"));

            Erp("update RdRecord10 set dnmodifytime = @p0 where ID = @p1", DateTime.Now, a);
            Erp("update rdRecords10 set iQuantity = 5 where ID = @p0 and irowno = 1", a);
            Erp("insert into rdRecords10 (ID, cInvCode, iQuantity, irowno) values (@p0, @p1, 1, 3)", a, p + "M3");
            Run(new DataSync().SyncPDTINASN);
            Assert.Equal(new[] { "1|Motor " + p + "|5.0000|XL|", "2|" + p + "M2|3.0000|XL|", "3|" + p + "M3|1.0000|XL|", "1|Motor " + p + "|4.0000|XL|" + p + "V" }, Lines("INASN", "LineID"));
            Assert.Equal("OK", Log("WS_PDTINASN_U8", p + "M3"));

            // voucher a changed to an unknown customer: its lines are refused and keep their quantities;
            // a voucher whose notice is in work is refused by its code (one with an '&');
            // a voucher of 51 lines, one more than a batch (SYS_CONFIG 010001), comes whole
            Erp("update RdRecord10 set dnmodifytime = @p0, cCusCode = @p1 where ID = @p2", DateTime.Now, p + "X", a);
            Erp("update rdRecords10 set iQuantity = 9 where ID = @p0 and irowno = 1", a);
            // The id doubles as the ticket and ERP code, and the status is '1'. The voucher
            // inserted next with code p+R&D therefore maps onto a notice already in work.
            DapperHelper.Execute("insert into INASN (id, cticketcode, cerpcode, itype, cstatus, ccreateownercode) values (@id, @id, @id, '46', '1', 'ERP')", new { id = p + "R&D" });
            Voucher("10", "102", p + "R&D", p + "V", DateTime.Now.AddSeconds(1), p + "M1", 1, 1);
            // OC is created without lines; the next statement gives it 51 lines in one go.
            int c = Voucher("08", "109", p + "OC", null, DateTime.Now.AddSeconds(1));
            Erp("with n as (select 1 as i union all select i + 1 from n where i < 51) insert into rdRecords08 (ID, cInvCode, iQuantity, irowno) select @p0, @p1, 1, i from n", c, p + "M1");
            Run(() => result = new DataSync().SyncINASNManual(), 2);
            // Only the first four items are refused: three for an unknown customer and one for
            // being in work. OC raises no message.
            Assert.Equal("第1条数据客户编码在WMS中不存在!第2条数据客户编码在WMS中不存在!第3条数据客户编码在WMS中不存在!第4条数据" + p + "R&D已经开始作业!", result);
            Assert.Equal(new[] { "5.0000", "3.0000", "1.0000" }, Wms("select cast(d.iquantity as varchar(20)) from INASN_D d join INASN h on h.id = d.id where h.cerpcode = @p order by d.LineID", new { p = p + "PA" }));
            // All 51 lines of OC arrive, so a voucher larger than one batch is not cut at the
            // batch size.
            Assert.Equal(51, Wms("select d.ids from INASN_D d join INASN h on h.id = d.id where h.cerpcode = @p", new { p = p + "OC" }).Length);
        }

        [Fact]
        public void OutboundVouchersBecomeNoticesThenAChangedOneGetsItsNewLine()
        {
            AddClientAndPart();
            // SA is an RdRecord32 voucher of the known client with two lines, and SB names the
            // unknown p+X. OA and OB are RdRecord09 vouchers without a customer, and OB's line has
            // no item.
            int a = Voucher("32", "201", p + "SA", p + "V", t0, p + "M1", 2, 1, p + "M2", 1, 2);
            Voucher("32", "201", p + "SB", p + "X", t0.AddMilliseconds(10), p + "M1", 1, 1);
            Voucher("09", "209", p + "OA", null, t0, p + "M1", 3, 1);
            Voucher("09", "209", p + "OB", null, t0.AddMilliseconds(10), null, 1, 1);
            string result = null;
            Run(() => result = new DataSync().SyncOutManual(), 2);
            Assert.Equal("第3条数据客户编码在WMS中不存在!", result);
            // No isnull is used here, so the job must store '' rather than NULL in the client
            // fields of the 206 notice. cdefine2 is 1 on both notices.
            Assert.Equal(new[] { "202|0|" + p + "V|Vendor " + p + "|0|201|1", "206|0|||0|209|1" },
                Wms("select cast(itype as varchar(9)) + '|' + cstatus + '|' + cclientcode + '|' + cclient + '|' + worktype + '|' + reasoncode + '|' + cdefine2 from OUTASN where cerpcode like @p order by cerpcode desc", new { p = p + "%" }));
            Assert.Matches("^OUTASN" + DateTime.Now.ToString("yyyyMMdd") + @"\d{4}$", Wms("select cticketcode from OUTASN where cerpcode = @p", new { p = p + "SA" }).Single());
            Assert.Equal(new[] { "1|Motor " + p + "|2.0000|XL|", "2|" + p + "M2|1.0000|XL|", "1|Motor " + p + "|3.0000|XL|" }, Lines("OUTASN", "lineid"));
            Assert.Contains("第2条数据格式不正确", Log("WS_OTHEROUTASN_U8", p + "OB"));

            Erp("update RdRecord32 set dnmodifytime = @p0 where ID = @p1", DateTime.Now, a);
            Erp("insert into rdRecords32 (ID, cInvCode, iQuantity, irowno) values (@p0, @p1, 1, 3)", a, p + "M3");
            Run(new DataSync().SyncSALESOUTASN);
            Assert.Equal(new[] { "1|Motor " + p + "|2.0000|XL|", "2|" + p + "M2|1.0000|XL|", "3|" + p + "M3|1.0000|XL|", "1|Motor " + p + "|3.0000|XL|" }, Lines("OUTASN", "lineid"));
            Assert.Equal("OK", Log("WS_SALESOUTASN_U8", p + "M3"));
        }

        /// <summary>The lines of this test's notices: line number, name, quantity, warehouse, customer (inbound po_numbername).</summary>
        string[] Lines(string table, string lineId)
        {
            // Only inbound lines carry po_numbername. Outbound lines get an empty last field, so
            // both tables give five fields.
            string client = table == "INASN" ? "isnull(d.po_numbername, '')" : "''";
            // Rows are ordered by ERP code descending and then by line number, which is the order
            // the expected arrays list.
            return Wms("select cast(d." + lineId + " as varchar(9)) + '|' + d.cinvname + '|' + cast(d.iquantity as varchar(20)) + '|' + d.DfWHSCode + '|' + " + client
                + " from " + table + "_D d join " + table + " h on h.id = d.id where h.cerpcode like @p order by h.cerpcode desc, d." + lineId, new { p = p + "%" });
        }
    }
}
