/*
 * Drives the ImportDate Excel imports with DataTables built by Sheet, then checks the returned
 * counts and messages and the rows written. Most imports take ok and ng by ref and return a
 * summary of the form "successes, failures: first bad row". In the first test the imports run in
 * sequence, so later sheets refer to warehouses, locations, parts, departments and lines added by
 * earlier ones. The checked imports validate the whole sheet and write nothing when any row fails.
 * The last test exports a table and reads the workbook back with NPOI.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using EvveNex.ASRS.Business.Base;
using EvveNex.ASRS.Business.Import;
using NPOI.SS.UserModel;
using Xunit;
using static EvveNex.Tests.Db;

namespace EvveNex.Tests
{
    /// <summary>Excel imports and export (J22): sheets as the web page passes them (DBNull for empty cells), keyed by a unique prefix k.</summary>
    public class ImportTests
    {
        /// <summary>
        /// 'M' plus seven upper-case hex characters. xUnit builds a new instance for each test, so
        /// each test gets its own k, and LIKE k% finds only its rows.
        /// </summary>
        readonly string k = "M" + Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();
        readonly ImportDate imp = new ImportDate();

        // A sheet with the comma-separated header; each row string gives the first cells, {k} stands for the prefix.
        DataTable Sheet(string header, params string[] rows)
        {
            var dt = new DataTable();
            foreach (string h in header.Split(','))
            {
                dt.Columns.Add(h);
            }
            foreach (string r in rows)
            {
                DataRow dr = dt.NewRow();
                // Cells are split on commas, so a value cannot contain a comma. A row shorter than
                // the header leaves the remaining cells DBNull.
                string[] v = r.Replace("{k}", k).Split(',');
                for (int i = 0; i < v.Length; i++)
                {
                    // Empty pieces are skipped so the cell stays DBNull, as the web page sends
                    // empty cells; "区{k}2,,,1" sets only the first and fourth cells.
                    if (v[i] != "")
                    {
                        dr[i] = v[i];
                    }
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Each import gets two good rows and one bad one. ok and ng are passed on to the next
        /// import without being zeroed, so checking for 2 and 1 each time also shows that each
        /// import sets the counters rather than adding to them.
        /// </summary>
        void Reported(string msg, decimal ok, decimal ng, string bad)
        {
            Assert.Equal(2, ok);
            Assert.Equal(1, ng);
            Assert.Equal("成功2笔,失败1笔:" + bad.Replace("{k}", k), msg);
        }

        [Fact]
        public void EachImportMovesItsGoodRowsAndReportsTheBadOne()
        {
            decimal ok = 0, ng = 0;
            // Department D0 and line X0 exist beforehand, so the department and line imports each
            // meet one duplicate.
            Sql("insert into BASE_DEPARTMENT (id, departmentno) values (@p0, @p0); insert into BASE_LINE_LIST (id, lineid) values (@p1, @p1)", k + "D0", k + "X0");
            string s = imp.ImportAllBASE_WAREHOUSE(Sheet("仓库编码,仓库名称,是否保税仓,是否良品仓,仓库类型,供应商编码,供应商名称,备注,电话,状态",
                "{k}W1,仓1,Y", "{k}W2,仓2,否", "{k}W3,仓3,X"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "仓库{k}W3是否保税仓不正确");
            // L3 names warehouse W9, which no import created.
            s = imp.ImportAllBASE_CARGOSPACE(Sheet("储位编码,所属仓库ID,最大量,终止日期,是否允许混放,储位名称,备注,区域,状态,种类,优先级,长,宽,高,体积,用途,X,Y,Z,助记码,ERP编码,是否允许调拨,重量,重量单位,材积,材积单位,线别",
                "{k}L1,{k}W1,10,2030-01-01,Y", "{k}L2,{k}W2", "{k}L3,{k}W9"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "储位{k}L3仓库{k}W9不存在");
            // P1 sets the expiry, bonded and serial columns. P3 puts "abc" in the numeric weight
            // column.
            s = imp.ImportAllBase_PART(Sheet("料号,品名,毛重,终止日期,是否保税,是否序列号管控,类型,类别,ERP编码,净重,重量单位,单位,参考单位,长,宽,高,材积,材积单位,状态,是否免检,是否预警,默认仓库,默认储位,默认供应商,上架规则,下架规则,条码规则,版本,用途,备注,助记码,规格",
                "{k}P1,件1,1.5,2030-1-2,是,1", "{k}P2,件2", "{k}P3,件3,abc"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "料号{k}P3数值栏位不是数字");
            // The second row has no backup location, which is accepted; the third names L9, which
            // does not exist.
            s = imp.ImportBase_Area(Sheet("区域,备用储位,备用储位名称,标识", "区{k}1,{k}L1,位1,1", "区{k}2,,,1", "区{k}3,{k}L9,,1"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "储位{k}L9不存在");
            // L2 exists, but in W2. The third row pairs it with W1 and is reported as a missing
            // location, so the location is checked together with the warehouse.
            s = imp.ImportPART_AREA_PAET_WAREHOUSE(Sheet("区域名称,物料编码,储位编码,仓库编码", "区{k}1,{k}P1,{k}L1,{k}W1", "区{k}2,{k}P2,,", "区{k}1,{k}P2,{k}L2,{k}W1"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "储位{k}L2不存在");
            s = imp.ImportBASE_STOCK(Sheet("仓库,储位,物料,数量", "{k}W1,{k}L1,{k}P1,5", "{k}W2,{k}L2,{k}P2,3", "{k}W1,{k}L1,{k}P2,0"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "第3行数量不能为0");
            // ImportStock_Current takes no counters, so fixed 2 and 1 are passed and only its
            // message is really checked; its third row fails on L2 with W1 as above.
            s = imp.ImportStock_Current(Sheet("仓库,储位,物料,数量", "{k}W1,{k}L1,{k}P2,2", "{k}W2,{k}L2,{k}P1,1", "{k}W1,{k}L2,{k}P2,2"), "u");
            Reported(s, 2, 1, "储位{k}L2不存在");
            s = imp.ImportBASE_CLIENT(Sheet("客户编码,客户名称,级别,状态,联系人,联系电话,联系地址,客户类型,助记码,备注,ERP编码", "{k}C1,客1,1", "{k}C2,客2", "{k}C3,客3,x"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "客户{k}C3级别不是数字");
            s = imp.ImportBase_VENDOR(Sheet("供应商编码,供应商名称,级别,状态,联系人,联系电话,联系地址,供应商类型,助记码,备注,ERP编码", "{k}V1,供1,1", "{k}V2,供2", "{k}V3,供3,x"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "供应商{k}V3级别不是数字");
            s = imp.ImportBASE_DEPARTMENT(Sheet("部门编码,部门名称", "{k}D1,部1", "{k}D2,部2", "{k}D0,部0"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "部门{k}D0已存在");
            s = imp.ImportBASE_LINE_LIST(Sheet("线体", "{k}X1", "{k}X2", "{k}X0"), "u", ref ok, ref ng);
            Reported(s, ok, ng, "线体{k}X0已存在");
            // ImportIN_MO_Info returns its counts as int out parameters; they convert to decimal
            // for Reported.
            int sc, nc;
            s = imp.ImportIN_MO_Info(Sheet("工单,工单量,备料日期,上线日期,线体,部门编码,班别,SIDE,特殊,计算工时,二次用料,机种",
                "{k}O1,10,2024-01-05,2024-01-06,{k}X1,{k}D1", "{k}O2,5,2024-01-05,2024-01-06", "{k}O3,5,2024-01-05,2024-01-06,{k}X9"), "u", out sc, out nc);
            Reported(s, sc, nc, "工单{k}O3线体{k}X9不存在");

            // Expected counts, in order: 2 each for warehouses, locations, parts, areas and part
            // areas; 1 part location, since only the first part-area row gave a location; 4 stock
            // rows, two from each stock import; 2 clients and 2 vendors; 3 departments and 3
            // lines, counting D0 and X0; 2 work orders.
            Assert.Equal("2,2,2,2,2,1,4,2,2,3,3,2", Val(@"select concat_ws(',', (select count(*) from BASE_WAREHOUSE where cwareid like @p0),
                (select count(*) from BASE_CARGOSPACE where cpositioncode like @p0), (select count(*) from BASE_PART where cpartnumber like @p0),
                (select count(*) from BASE_AREA where area_name like @p1), (select count(*) from BASE_PART_AREA where partnumber like @p0),
                (select count(*) from BASE_PART_CARGOSPACE where cpartnumber like @p0), (select count(*) from STOCK_CURRENT where cinvcode like @p0),
                (select count(*) from BASE_CLIENT where cclientid like @p0), (select count(*) from BASE_VENDOR where cvendorid like @p0),
                (select count(*) from BASE_DEPARTMENT where departmentno like @p0), (select count(*) from BASE_LINE_LIST where lineid like @p0),
                (select count(*) from IN_MO_INFO where WO like @p0))", k + "%", "区" + k + "%"));
            // Shows W1 stored as bonded 'Y', P1 as bonded and serial, and the expiry "2030-1-2" as
            // 2030-01-02. L1 belongs to W1, and L1 holds 5 of P1 from ImportBASE_STOCK;
            // ImportStock_Current added P2 at L1, not P1.
            Assert.Equal("Y 1 1 2030-01-02 W1 5.0000", Val(@"select concat_ws(' ', w.bonded, cast(p.bonded as int), p.NeedSerial, convert(varchar(10), p.dexpiredate, 23),
                iif(c.warehouseid = w.id, 'W1', c.warehouseid), (select iqty from STOCK_CURRENT s where s.cinvcode = p.cpartnumber and s.cpositioncode = c.cpositioncode))
                from BASE_WAREHOUSE w, BASE_PART p, BASE_CARGOSPACE c where w.cwareid = @p0 and p.cpartnumber = @p1 and c.cpositioncode = @p2", k + "W1", k + "P1", k + "L1"));
        }

        [Fact]
        public void CheckedImportsApplyACleanSheetAndRefuseOneWithAnUnknownCode()
        {
            // Seeds operator U, area "区"+k with id k+A, part P and location L, the codes that the
            // clean sheets below refer to.
            Sql(@"insert into BASE_OPERATOR (id, caccountid) values (@p0, @p0); insert into BASE_AREA (id, area_name) values (@p1, @p2);
                insert into BASE_PART (id, cpartnumber) values (@p3, @p3); insert into BASE_CARGOSPACE (id, cpositioncode) values (@p4, @p4)", k + "U", k + "A", "区" + k, k + "P", k + "L");
            Assert.Equal("验证成功！导入1笔", imp.ImportBASE_OPERATOR_AREA_NEW(Sheet("用户,区域,备注", "{k}U,区{k}"), "u"));
            // The second sheet repeats the valid row and adds an unknown user V. The count of 1
            // below shows that the failing sheet added nothing, not even its valid row.
            Assert.Equal("验证失败！<br>错误消息如下:<br>用户" + k + "V不存在\r\n", imp.ImportBASE_OPERATOR_AREA_NEW(Sheet("用户,区域,备注", "{k}U,区{k}", "{k}V,区{k}"), "u"));
            Assert.Equal("1", Val("select count(*) from BASE_OPERATOR_AREA_NEW where caccountid like @p0", k + "%"));

            // Only the location heading (third) and the part heading (fourth) carry values in
            // these sheets; the other headings only pad the column count.
            const string cols = "序號,c1,储位编码,物料编码,c4,c5,c6,c7,c8,c9,c10,c11,c12";
            var ds = new DataSet();
            // Each table in the DataSet goes with the area name at the same index in names, so
            // both grow together.
            ds.Tables.Add(Sheet(cols, "1,,{k}L,{k}P"));
            var names = new System.Collections.Generic.List<string> { "区" + k };
            Assert.Equal("验证成功！<br/>导入成功<br/>完成导入。", imp.ImportTEMP_IMPORT_SPACE_PART_AREA(ds, names, "u"));
            // The second sheet has no location and the unknown part Q. Its message is prefixed
            // with the area name and the row number.
            ds.Tables.Add(Sheet(cols, "1,,,{k}Q"));
            names.Add("区" + k);
            Assert.Equal("验证失败！<br>错误消息如下:<br>区" + k + "第1行:物料" + k + "Q不存在\r\n", imp.ImportTEMP_IMPORT_SPACE_PART_AREA(ds, names, "u"));
            // There is still one part-area and one part-location row, so the failed run wrote
            // nothing for the first sheet either.
            Assert.Equal("1,1", Val(@"select concat((select count(*) from BASE_PART_AREA where area_id = @p0), ',',
                (select count(*) from BASE_PART_CARGOSPACE where cpositioncode = @p1))", k + "A", k + "L"));

            // the other message reader gives all of a check's messages once, then removes them
            Sql("insert into CHECKERRORMSG (guid, errormsg) values (@p0, @p1), (@p0, @p2)", k + "G", "料号1不存在", "料号2不存在");
            var messages = new ErrorMsgQuery();
            string text = messages.GetErrorMsg(k + "G");
            // The messages may come back in any order, so the first two are sorted before they are
            // compared.
            Assert.Equal(new[] { "料号1不存在", "料号2不存在" }, text.Split(new[] { "\r\n" }, StringSplitOptions.None).Take(2).OrderBy(m => m));
            Assert.EndsWith("不存在\r\n", text);
            // A second read returns empty, which shows the first read deleted the messages.
            Assert.Equal("", messages.GetErrorMsg(k + "G"));
        }

        [Fact]
        public void PartImportRefusesKnownRepeatedAndMalformedRows()
        {
            decimal ok = 0, ng = 0;
            Sql("insert into BASE_PART (id, cpartnumber) values (@p0, @p0)", k + "P0");
            // P0 already exists, P1 appears twice, P2's expiry does not parse and P3's bonded
            // value is invalid, so only P4 passes. The summary names just the first failure,
            // though five rows fail.
            string s = imp.ImportAllBase_PART(Sheet("料号,终止日期,是否保税,品名,毛重,是否序列号管控,类型,类别,ERP编码,净重,重量单位,单位,参考单位,长,宽,高,材积,材积单位,状态,是否免检,是否预警,默认仓库,默认储位,默认供应商,上架规则,下架规则,条码规则,版本,用途,备注,助记码,规格",
                "{k}P0", "{k}P1", "{k}P1", "{k}P2,someday", "{k}P3,,maybe", "{k}P4"), "u", ref ok, ref ng);
            Assert.Equal(1, ok);
            Assert.Equal(5, ng);
            Assert.Equal("成功1笔,失败5笔:料号" + k + "P0已存在", s);
            // P4 is the only new part, so a repeated code refuses both of its rows, not just the
            // second.
            Assert.Equal(k + "P4", Val("select cpartnumber from BASE_PART where cpartnumber like @p0 and id <> @p1", k + "%", k + "P0"));
        }

        [Fact]
        public void ExportWritesAWorkbookThatReadsBackWithTheSameCells()
        {
            DataTable data = Sheet("料号,数量,备注", "{k}P1,5,甲", "{k}P2,,");
            string path = Path.Combine(Path.GetTempPath(), k + ".xlsx");
            imp.DataTableExport(data, path);
            using (FileStream fs = File.OpenRead(path))
            {
                ISheet sheet = WorkbookFactory.Create(fs).GetSheetAt(0);
                // i runs one past the row count because sheet row 0 holds the headers.
                for (int i = 0; i <= data.Rows.Count; i++)
                {
                    for (int j = 0; j < data.Columns.Count; j++)
                    {
                        // Every cell is compared as text, so the export must write numbers such as
                        // 5 as text cells and DBNull as an empty string.
                        string want = i == 0 ? data.Columns[j].ColumnName : data.Rows[i - 1][j].ToString();
                        Assert.Equal(want, sheet.GetRow(i).GetCell(j).StringCellValue);
                    }
                }
            }
            // The file is deleted only if every assert passed.
            File.Delete(path);
        }
    }
}
