/*
 * Loads spreadsheet rows, handed in as DataTables, into per-import staging tables and then runs a
 * stored-procedure wrapper that checks or merges the staged rows and reports back. Each import
 * method follows the same order on the shared context: clear its staging table, insert one row per
 * sheet row through SQL text built by FormatSql, and run the procedure only when the insert loop
 * ended without an exception. Most loops stop at the first row whose key cell is empty; the
 * procedure's text becomes the return value, and ok and failed counts flow back through ref or out
 * parameters. DataTableExport goes the other way, writing a DataTable to an Excel file with
 * Aspose.Cells.
 */
using Aspose.Cells;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvveNex.ASRS.Business.Import
{
    /// <summary>
    /// 导入操作时对数据的处理
    /// </summary>
    public class ImportDate
    {
        /// <summary>
        /// One database context for the whole instance: every import method runs its delete, its
        /// inserts and, through it, reaches the same database the procedure wrappers then work on,
        /// so the staging rows written here are what those procedures read.
        /// </summary>
        public DBContext context = new DBContext();

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Doubles each single quote so that a value stays inside the quoted literal it is
            // placed in, e.g. a part name 5' cable becomes 5'' cable. A null value stays null
            // rather than becoming text.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 格式化SQL语句，参数值转义后再填入
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string FormatSql(string format, params object[] args)
        {
            // Every argument is escaped into a new array before formatting, so the templates can
            // wrap each placeholder in quotes. string.Format renders a null entry as an empty
            // string, so a null argument ends up as '' in the SQL text.
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = EscapeSql(args[i]);
            }
            // The template itself is not escaped, only the values, so any quote in the format
            // string is kept as written.
            return string.Format(format, values);
        }

        /// <summary>
        /// ASN入库单导入
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="type"></param>
        /// <param name="AsnId"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportAsnDetail(DataTable dt, string type, string AsnId, string usreNo)
        {
            string s = string.Empty;
            int num = 0;
            bool flag = false;
            // A fresh identifier tags every staging row written by this call; the same value goes
            // to the check procedure and to ErrorMsg, which ties the check and its messages to
            // this upload only.
            string guid = Guid.NewGuid().ToString();
            string sql = FormatSql("delete from TEMP_IMPORTOUTASNDETAIL where asnid='{0}' and guid='{1}'", AsnId, guid);
            // Clears staging rows for this ASN id and the identifier just made, before any insert
            // for this call.
            context.Database.ExecuteSqlCommand(sql);
            try
            {

                // num counts each row visited, including the empty-key row that ends the loop.
                foreach (DataRow dr in dt.Rows)
                {
                    num++;
                    // Column 0 is the key; the first row where it is DBNull ends the import, so
                    // rows after a blank line are never staged. With rows 1 to 4 filled, row 5
                    // blank and row 6 filled, only four rows are inserted.
                    if (!(dr[0] is DBNull))
                    {
                        // Column 1 defaults to the text 0 when the cell is empty, so the staging
                        // row always gets a value in that slot.
                        string exData = "0";
                        if (!(dr[1] is DBNull))
                        {
                            exData = dr[1].ToString().Trim();
                        }
                        // The insert has no column list, so the four values must match the staging
                        // table's column order: ASN id, sheet column 0, the column 1 value, then
                        // the upload identifier.
                        string sql1 = FormatSql("Insert into TEMP_IMPORTOUTASNDETAIL values('{0}','{1}','{2}','{3}')", AsnId.Trim(), dr[0].ToString().Trim(), exData, guid);
                        context.Database.ExecuteSqlCommand(sql1);
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only when every insert succeeded; an exception jumps to the catch and
                // skips the procedure entirely.
                flag = true;

                if (flag)
                {
                    Proc_CheckImportAsnDetail proc = new Proc_CheckImportAsnDetail();
                    proc.P_AsnId = AsnId;
                    proc.P_Type = type;
                    proc.P_Guid = guid;
                    proc.P_UserNo = usreNo;
                    // The check procedure receives the ASN id, type, identifier and user; its
                    // ReturnValue decides which message is built below.
                    proc.Execute();

                    // A ReturnValue above zero is treated as a failed check, and the detail text
                    // is fetched by the same identifier; zero or below gives the success message.
                    if (proc.ReturnValue > 0)
                    {
                        s = "验证失败！<br>错误消息如下:<br>";

                        ErrorMsg msg = new ErrorMsg();
                        // The messages are appended after the fixed failure heading, separated by
                        // the HTML line breaks the heading ends with.
                        s += msg.GetErrorMsg(guid);
                    }
                    else
                    {
                        s += "验证成功！<br>导入成功<br>完成导入。";
                    }
                }
                else
                {
                    s = "验证失败！<br>";
                }
            }
            catch (Exception ex)
            {
                // Any exception from the inserts or the procedure lands here, and the returned
                // text is the fixed format message followed by the exception's own message.
                s = "文件格式不正确！" + ex.Message;
            }

            return s;
        }

        /// <summary>
        /// 库存数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportStock_Current(DataTable dt, string usreNo)
        {
            string s = string.Empty;
            bool flag = false;
            // Neither identifier made here is passed on; each staged row gets its own new Guid as
            // GUID_ID instead.
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();

            // string.Format with no placeholders returns the text unchanged; the whole staging
            // table is emptied, not just rows from this user.
            string sql = string.Format("delete from temp_stock_current");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Stops at the first row whose column 0 is empty, so trailing rows after a
                    // blank line are ignored.
                    if (!(dr[0] is System.DBNull))
                    {
                        // The format names nine columns. The argument list maps: sheet column 0 to
                        // both the warehouse code and name, column 1 to both the position code and
                        // name, column 2 to both the part code and part name, column 3 to the
                        // quantity, and the user number to CMEMO. Only the part code, part name and
                        // quantity are upper-cased.
                        string sql2 = FormatSql(@"insert into temp_stock_current(GUID_ID,CWAREHOUSECODE,Cwarehouse,CPOSITIONCODE,Cposition,cinvcode,Cinvname,iqty,CMEMO)
                                       values
                                              ('{0}',
                                               '{1}',
                                               '{2}',
                                               '{3}',
                                               '{4}',
                                               '{5}',
                                               '{6}',
                                               '{7}',
                                               '{8}')", Guid.NewGuid().ToString(),
                                                dr[0].ToString().Trim(),
                                                dr[0].ToString().Trim(),
                                                dr[1].ToString().Trim(),
                                                dr[1].ToString().Trim(),
                                                dr[2].ToString().Trim().ToUpper(),
                                                dr[2].ToString().Trim().ToUpper(),
                                                dr[3].ToString().Trim().ToUpper(),
                                                usreNo);

                        // Each row is a separate command; rows inserted before a failing one stay
                        // in the staging table.
                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        break;
                    }
                }
                // Set only after the loop finished without an exception, which is what gates the
                // procedure below.
                flag = true;
            }
            catch (Exception ex)
            {
                // This message is overwritten in both branches below: on an exception flag is
                // still false, so the fixed upload-failure text replaces it.
                s = ex.Message;
            }

            if (flag)
            {
                Proc_ImportStock_Current proc = new Proc_ImportStock_Current();
                proc.P_UserNo = usreNo;
                proc.Execute();
                // The procedure's ErrorMessage is the full return value on this path, whether it
                // reports success or not.
                s = proc.ErrorMessage;
            }
            else
            {
                // Reached only after an insert threw; the procedure is not run and the partially
                // filled staging table is left as is.
                s = "上传数据失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 出入口
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportBase_Area(DataTable dt, string usreNo, ref decimal okCount, ref decimal ngCount)
        {
            // okCount and ngCount are ref parameters and are only written on the success path, so
            // after a failed upload the caller still holds whatever values it passed in.
            string s = string.Empty;
            bool flag = false;
            string id = Guid.NewGuid().ToString();

            // Empties the whole TEMP_BASE_AREA table before staging this upload.
            string sql = string.Format("delete from TEMP_BASE_AREA");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (!(dr[0] is System.DBNull))
                    {
                        // Sheet columns 0 to 3 fill areaname, backupcpositioncode, backupcposition
                        // and flag in that order, and each row gets a new Guid as ID.
                        string sql2 = FormatSql(@"Insert into TEMP_BASE_AREA(areaname,backupcpositioncode,backupcposition,flag,ID)
                                        values('{0}','{1}', '{2}', '{3}','{4}' ) ",
                                        dr[0].ToString().Trim(),
                                        dr[1].ToString().Trim(),
                                        dr[2].ToString().Trim(),
                                        dr[3].ToString().Trim(),
                                        Guid.NewGuid().ToString());
                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        // A blank key in column 0 ends reading; rows below it are skipped.
                        break;
                    }
                }

                // Only reached when all inserts ran, which allows the procedure below to run.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                Proc_ImportBase_Area proc = new Proc_ImportBase_Area();
                proc.P_UserNo = usreNo;
                // INFOTEXT is cleared before Execute and read back afterwards as the text returned
                // to the caller.
                proc.INFOTEXT = "";
                proc.Execute();

                s = proc.INFOTEXT;
                // The procedure reports how many staged rows it accepted and rejected; both counts
                // go back through the ref parameters.
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // An exception during staging ends up here; its own message is replaced by this
                // fixed text.
                s = "上传数据失败！<br>";

            }

            return s;
        }

        /// <summary>
        /// 登录用户与区域
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportBASE_OPERATOR_AREA_NEW(DataTable dt, string usreNo)
        {
            string s = string.Empty;
            bool flag = false;
            // The identifier is given to the check procedure and to ErrorMsg, but the staged rows
            // themselves do not carry it.
            string guid = Guid.NewGuid().ToString();

            // Empties the whole TEMP_USER_AREA table before staging.
            string sql = string.Format("delete from TEMP_USER_AREA");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (!(dr[0] is System.DBNull))
                    {
                        // No column list, so sheet columns 0, 1 and 2 must line up with the
                        // table's own column order.
                        string sql2 = FormatSql(@"Insert into TEMP_USER_AREA
                                        values(
                                               '{0}', 
                                                '{1}', 
                                              '{2}'
                                               )", 
                                              dr[0].ToString().Trim(), dr[1].ToString().Trim(), dr[2].ToString().Trim());
                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        // The first row with an empty column 0 ends the import.
                        break;
                    }
                }
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                Proc_CheckImportOperatorArea proc = new Proc_CheckImportOperatorArea();
                proc.P_Guid = guid;
                proc.P_UserNo = usreNo;
                proc.P_ReturnValue = "";
                // The check procedure runs first; the import procedure further down only runs when
                // this check returns zero or less.
                proc.Execute();

                // A ReturnValue above zero means the staged rows failed the check, and the error
                // text is looked up by the identifier passed in above.
                if (proc.ReturnValue > 0)
                {
                    s = "验证失败！<br>错误消息如下:<br>";

                    ErrorMsg msg = new ErrorMsg();
                    s += msg.GetErrorMsg(guid);
                }
                else
                {
                    // Since s is empty on this path, the result starts with the success heading
                    // and then carries whatever ErrorMessage the import procedure sets.
                    s += "验证成功！";
                    // Second stage: only reached after a passing check, so a failed check leaves
                    // the real tables untouched by this call.
                    Proc_ImportBaseOperatorAreaNew proc_1 = new Proc_ImportBaseOperatorAreaNew();
                    proc_1.P_UserNo = usreNo;
                    proc_1.INFOTEXT = "";
                    proc_1.Execute();
                    s += proc_1.ErrorMessage;
                }
            }
            else
            {
                // On an exception during staging neither procedure runs, and the exception text is
                // replaced by this fixed message.
                s = "验证失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 储位存放货品区域
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="tableNames"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportTEMP_IMPORT_SPACE_PART_AREA(DataSet ds, List<string> tableNames, string usreNo)
        {
            string s = string.Empty;
            bool flag = false;
            // This identifier goes only to the check procedure and ErrorMsg; the staged rows are
            // tagged with sheet names instead.
            string guid = Guid.NewGuid().ToString();

            // Clears the whole staging table once, before all sheets of the DataSet are staged.
            string sql = string.Format("delete from TEMP_IMPORT_SPACE_PART_AREA");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                // tableIndex walks ds.Tables in order and picks the matching entry from
                // tableNames, so tableNames must hold at least one name per table in the same
                // order; a shorter list throws and ends staging.
                int tableIndex = 0;
                foreach (DataTable dt in ds.Tables)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The key is the column headed 序號, looked up by name; a sheet without that
                        // header throws, which is caught below.
                        if (!(dr["序號"] is System.DBNull))
                        {
                            // Sheet column 1 is skipped. Columns 0 and 2 to 12 fill the first
                            // twelve values, and the sheet's name fills the thirteenth.
                            string sql2 = FormatSql(@"Insert into TEMP_IMPORT_SPACE_PART_AREA 
                                            values( '{0}', 
                                                    '{1}', 
                                                    '{2}', 
                                                    '{3}', 
                                                    '{4}', 
                                                    '{5}', 
                                                    '{6}', 
                                                    '{7}', 
                                                    '{8}', 
                                                    '{9}', 
                                                    '{10}', 
                                                    '{11}',
                                                    '{12}'
                                                    )",
                                           dr[0].ToString().Trim(), dr[2].ToString().Trim(), dr[3].ToString().Trim(),
                                           dr[4].ToString().Trim(), dr[5].ToString().Trim(), dr[6].ToString().Trim(), dr[7].ToString().Trim(), dr[8].ToString().Trim(),
                                           dr[9].ToString().Trim(), dr[10].ToString().Trim(), dr[11].ToString().Trim(), dr[12].ToString().Trim(), tableNames[tableIndex]);

                            // The insert has no column list, so the thirteen values must match the
                            // table's column order exactly.
                            context.Database.ExecuteSqlCommand(sql2);
                        }
                        else
                        {
                            // This break leaves only the current sheet; the outer loop goes on
                            // with the next table and its name.
                            break;
                        }
                    }
                    // Advanced after each sheet, including one cut short by a blank key, so names
                    // stay paired with their tables.
                    tableIndex++;
                }

                flag = true;
            }
            catch (Exception ex)
            {
                // Unlike most methods here, this exception text survives: the failure branch below
                // appends to s instead of replacing it.
                s = ex.Message;
            }

            if (flag)
            {
                // Check procedure first, import procedure second, the same two-stage order as the
                // operator-area import.
                Proc_CheckImportBaseDate proc = new Proc_CheckImportBaseDate();
                proc.P_Guid = guid;
                proc.P_UserNo = usreNo;
                proc.Execute();

                // A ReturnValue above zero means the staged sheets failed the check; the errors
                // are read back by the identifier.
                if (proc.ReturnValue > 0)
                {
                    s = "验证失败！<br>错误消息如下:<br>";

                    ErrorMsg msg = new ErrorMsg();
                    s += msg.GetErrorMsg(guid);
                }
                else
                {
                    s += "验证成功！";
                    Proc_ImportBaseDate proc_1 = new Proc_ImportBaseDate();
                    proc_1.P_UserNo = usreNo;
                    proc_1.Execute();
                    // The import procedure's ReturnValue of exactly zero counts as success; any
                    // other value appends its ErrorMessage after the failure heading.
                    if (proc_1.ReturnValue == 0)
                    {
                        s += "<br/>导入成功<br/>完成导入。";
                    }
                    else
                    {
                        s += "<br/>导入失败<br/>" + proc_1.ErrorMessage;
                    }
                }
            }
            else
            {
                // Appends, so after an exception the result reads as the exception message
                // followed by this heading.
                s += "验证失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 储位存放货品区域
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportPART_AREA_PAET_WAREHOUSE(DataTable dt, string usreNo, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();
            // Empties the whole staging table for area, part and warehouse links.
            string sql = string.Format("delete from TEMP_AREA_PAET_WAREHOUSE");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The key check uses column 0 by position, while the values below are read by
                    // header name, so the first column must be one that is filled on every real
                    // row.
                    if (!(dr[0] is System.DBNull))
                    {
                        // Each row gets a new Guid ID; the area name, part code, position code and
                        // warehouse code come from the columns headed 区域名称, 物料编码, 储位编码 and 仓库编码.
                        string sql2 = FormatSql(@" insert into TEMP_AREA_PAET_WAREHOUSE
                                        (ID,AREA_NAME,CPARTNUMBER,CPOSITIONCODE,CWAREID)
                                        values('{0}',
                                               '{1}',
                                               '{2}',
                                               '{3}',
                                               '{4}')", Guid.NewGuid().ToString(),
                                                       dr["区域名称"].ToString().Trim(),
                                                       dr["物料编码"].ToString().Trim(),
                                                       dr["储位编码"].ToString().Trim(),
                                                       dr["仓库编码"].ToString().Trim());
                        context.Database.ExecuteSqlCommand(sql2);

                    }
                    else
                    {
                        break;
                    }
                }
                // Only set when every row was staged, which gates the procedure.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                // The procedure runs with only the user number; it works on whatever is in the
                // staging table after the loop above.
                IMPORT_SPACE_PART_AREA proc = new IMPORT_SPACE_PART_AREA();
                proc.P_UserNo = usreNo;
                proc.Execute();

                // The procedure's INFOTEXT is the returned text, and its success and failure
                // counts go out through the ref parameters.
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // On an exception the counts are left untouched and the exception message is
                // replaced.
                s = "上传数据失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 客户对象
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportBASE_CLIENT(DataTable dt, string usreNo, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();
            // Empties the whole client staging table.
            string sql = string.Format("delete from TEMP_BASE_CLIENT");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A blank column 0 ends reading, so a blank line in the sheet cuts off every
                    // row after it.
                    if (!(dr[0] is System.DBNull))
                    {
                        // Twenty-one values for twenty-one columns: a new Guid, ten sheet values,
                        // five empty strings for CDEFINE1 to IDEFINE5, the remark and ERP code,
                        // then create and update stamps. Every sheet value is trimmed and
                        // upper-cased, names and addresses included.
                        string sql2 = FormatSql(@"INSERT INTO TEMP_BASE_CLIENT
  (ID,CSTATUS,CCLIENTID,CCLIENTNAME,CCONTACTPERSON,CPHONE,CADDRESS,CTYPE,CALIAS,ILEVER,CDEFINE1,CDEFINE2,
    DDEFINE3,DDEFINE4,IDEFINE5,CMEMO,CERPCODE,CREATETIME,CREATEOWNER,LASTUPDATETIME,LASTUPDATEOWNER)
  VALUES
  ( '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}','{20}')",
                                            Guid.NewGuid().ToString(),
                                          dr["状态"].ToString().Trim().ToUpper(),
                                          dr["客户编码"].ToString().Trim().ToUpper(),
                                          dr["客户名称"].ToString().Trim().ToUpper(),
                                          dr["联系人"].ToString().Trim().ToUpper(),
                                          dr["联系电话"].ToString().Trim().ToUpper(),
                                          dr["联系地址"].ToString().Trim().ToUpper(),
                                          dr["客户类型"].ToString().Trim().ToUpper(),
                                          dr["助记码"].ToString().Trim().ToUpper(),
                                          dr["级别"].ToString().Trim().ToUpper(),
                                          "", "", "", "", "",
                                          dr["备注"].ToString().Trim().ToUpper(),
                                          dr["ERP编码"].ToString().Trim().ToUpper(),
                                          DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                          usreNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), usreNo);

                        context.Database.ExecuteSqlCommand(sql2);

                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only when no insert threw.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                PROC_IMPORTBASE_CLIENT proc = new PROC_IMPORTBASE_CLIENT();
                proc.P_UserNo = usreNo;
                proc.Execute();
                // The returned text and both counts come from the procedure after it has processed
                // the staged clients.
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // After an exception the procedure is skipped and the fixed failure text replaces
                // the exception message.
                s = "上传数据失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 供应商对象
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportBase_VENDOR(DataTable dt, string usreNo, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();
            // Empties the whole vendor staging table.
            string sql = string.Format("delete from TEMP_BASE_VENDOR");
            context.Database.ExecuteSqlCommand(sql);
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The first row whose column 0 is empty stops the import.
                    if (!(dr[0] is System.DBNull))
                    {
                        // Same layout as the client import with vendor headers: a new Guid in IDS,
                        // ten trimmed, upper-cased sheet values, five empty custom fields, remark,
                        // ERP code and the stamps.
                        string sql2 = FormatSql(@"INSERT INTO TEMP_BASE_VENDOR
  (IDS,CSTATUS,CVENDORID,CVENDOR,CCONTACTPERSON,CPHONE,CADDRESS,CTNPE,CALIAS,ILEVEL,CDEFINE1,CDEFINE2,
    DDEFINE3,DDEFINE4,IDEFINE5,CMEMO,CERPCODE,CREATETIME,CREATEOWNER,LASTUPDATETIME,LASTUPDATEOWNER)
  VALUES
  ( '{0}',
    '{1}',
    '{2}',
    '{3}',
    '{4}',
    '{5}',
    '{6}',
    '{7}',
    '{8}',
    '{9}',
    '{10}',
    '{11}',
    '{12}',
    '{13}',
    '{14}',
    '{15}',
    '{16}',
    '{17}',
    '{18}',
    '{19}',
    '{20}')", Guid.NewGuid().ToString(),
                                            dr["状态"].ToString().Trim().ToUpper(),
                                            dr["供应商编码"].ToString().Trim().ToUpper(),
                                            dr["供应商名称"].ToString().Trim().ToUpper(),
                                            dr["联系人"].ToString().Trim().ToUpper(),
                                            dr["联系电话"].ToString().Trim().ToUpper(),
                                            dr["联系地址"].ToString().Trim().ToUpper(),
                                            dr["供应商类型"].ToString().Trim().ToUpper(),
                                            dr["助记码"].ToString().Trim().ToUpper(),
                                            dr["级别"].ToString().Trim().ToUpper(),
                                            "", "", "", "", "",
                                            dr["备注"].ToString().Trim().ToUpper(),
                                            dr["ERP编码"].ToString().Trim().ToUpper(),
                                            DateTime.Now.ToString("yyyy-MM-dd"),
                                            usreNo, DateTime.Now.ToString("yyyy-MM-dd"), usreNo);

                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        break;
                    }
                }
                // Only set when every row was staged without an exception.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                PROC_IMPORTBASE_VENDOR proc = new PROC_IMPORTBASE_VENDOR();
                proc.P_UserNo = usreNo;
                proc.Execute();
                // The procedure's INFOTEXT becomes the result and its counts are copied to the ref
                // parameters.
                s = proc.INFOTEXT;

                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // A staging exception ends here, with the procedure not run and the counts
                // unchanged.
                s = "上传数据失败！<br>";
            }

            return s;

        }

        /// <summary>
        /// 库存信息表  
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="userNO"></param>
        /// <returns></returns>
        public string ImportBASE_STOCK(DataTable dt, string userNO, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();

            // Empties the whole stock staging table.
            string sql = string.Format("delete from TEMP_BASE_STOCK_CURRENT");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                // Counts staged rows and doubles as the ID: the first staged row gets 1, the
                // second 2, and so on, so IDs are only unique within this upload.
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {

                    // The counter only advances for rows that pass this check, and the first empty
                    // column 0 ends the loop.
                    if (!(dr[0] is System.DBNull))
                    {
                        i++;
                        // Sheet columns 0 to 3 fill warehouse code, position code, part code and
                        // quantity; the quantity goes in as quoted text.
                        string sql2 = FormatSql(@"Insert into TEMP_BASE_STOCK_CURRENT(ID,cwarehousecode,cpositioncode,cinvcode,iqty)
                                        values( 
                                               '{0}',
                                               '{1}',
                                               '{2}',
                                               '{3}',
                                               '{4}'
                                               ) ",
                                               i.ToString().Trim(), dr[0].ToString().Trim(), dr[1].ToString().Trim(), dr[2].ToString().Trim(), dr[3].ToString().Trim());
                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only when no insert threw.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                PROC_IMPORTBASE_STOCK proc = new PROC_IMPORTBASE_STOCK();
                proc.P_UserNo = userNO;
                // INFOTEXT is emptied before the call and read back after it as the returned text.
                proc.INFOTEXT = "";
                proc.Execute();
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // After an exception the counts keep the caller's values and the exception text is
                // replaced.
                s = "上传数据失败！<br>";
            }

            return s;

        }

        /// <summary>
        /// 物料主档
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usreNo"></param>
        /// <returns></returns>
        public string ImportAllBase_PART(DataTable dt, string usreNo, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();
            // Empties the whole part staging table.
            string sql = string.Format("delete from BASE_PART_TEMP");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                // Declared outside the loop but reassigned from each row before use, so no date
                // carries over from one row to the next.
                string forwarD = string.Empty;
                DateTime forwarD_dt = DateTime.Now;
                foreach (DataRow dr in dt.Rows)
                {

                    if (!(dr[0] is System.DBNull))
                    {
                        // An empty cell gives an empty string here, since DBNull converts to empty
                        // text.
                        forwarD = dr["终止日期"].ToString();
                        // A value that parses is rewritten with the pattern yyyy/MM/dd, where the
                        // slash is the current culture's date separator; a value that does not
                        // parse, including an empty one, is staged exactly as read.
                        if (DateTime.TryParse(forwarD, out forwarD_dt))
                        {
                            forwarD = forwarD_dt.ToString("yyyy/MM/dd");
                        }
                        // Thirty-two columns and thirty-two values in the same order. The first
                        // seven sheet values (料号 through 净重) keep their case; the rest are
                        // upper-cased, except the end date, which is used as prepared above.
                        string sql2 = FormatSql(@" 
                                        insert into BASE_PART_TEMP
                                        (
                                        CPARTNUMBER,CPARTNAME,CTYPE,MTYPE,CERPCODE,ICW,INW,CUNITS,BASEUNIT,REFERUNIT,
                                        ILENGTH,IWIDTH,IHEIGHT,CVOLUME,VOLUMEUNITS,DEXPIREDATE,CSTATUS,BONDED,INEEDCHECK,INEEDWARN,
                                        CDEFAULTWARE,CDEFAULTCARGO,CDEFAULTVENDOR,CINRULE,COUTRULE,CBARRULE,CVERSION,
                                        CUSETYPE,CMEMO,CALIAS,CSPECIFICATIONS,needserial
                                        )
                                        values(
                                        '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}',
                                        '{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}',
                                        '{20}','{21}','{22}','{23}','{24}','{25}','{26}','{27}','{28}','{29}','{30}','{31}')",
                                           dr["料号"].ToString().Trim(),
                                         dr["品名"].ToString().Trim(),
                                         dr["类型"].ToString().Trim(),
                                         dr["类别"].ToString().Trim(),
                                         dr["ERP编码"].ToString().Trim(),
                                         dr["毛重"].ToString().Trim(),
                                         dr["净重"].ToString().Trim(),
                                         dr["重量单位"].ToString().Trim().ToUpper(),
                                         dr["单位"].ToString().Trim().ToUpper(),
                                         dr["参考单位"].ToString().Trim().ToUpper(),
                                         dr["长"].ToString().Trim().ToUpper(),
                                         dr["宽"].ToString().Trim().ToUpper(),
                                         dr["高"].ToString().Trim().ToUpper(),
                                         dr["材积"].ToString().Trim().ToUpper(),
                                         dr["材积单位"].ToString().Trim().ToUpper(),
                                         forwarD,
                                         dr["状态"].ToString().Trim().ToUpper(),
                                         dr["是否保税"].ToString().Trim().ToUpper(),
                                         dr["是否免检"].ToString().Trim().ToUpper(),
                                         dr["是否预警"].ToString().Trim().ToUpper(),
                                         dr["默认仓库"].ToString().Trim().ToUpper(),
                                         dr["默认储位"].ToString().Trim().ToUpper(),
                                         dr["默认供应商"].ToString().Trim().ToUpper(),
                                         dr["上架规则"].ToString().Trim().ToUpper(),
                                         dr["下架规则"].ToString().Trim().ToUpper(),
                                         dr["条码规则"].ToString().Trim().ToUpper(),
                                         dr["版本"].ToString().Trim().ToUpper(),
                                         dr["用途"].ToString().Trim().ToUpper(),
                                         dr["备注"].ToString().Trim().ToUpper(),
                                         dr["助记码"].ToString().Trim().ToUpper(),
                                         dr["规格"].ToString().Trim().ToUpper(),
                                         dr["是否序列号管控"].ToString().Trim().ToUpper()
                                           );
                        context.Database.ExecuteSqlCommand(sql2);

                    }
                    else
                    {
                        break;
                    }
                }
                // Only set after the loop finished without an exception.
                flag = true;
            }
            catch (Exception ex)
            {
                // Different from the other imports: the exception message is returned at once, so
                // the caller sees it and the counts stay as passed in.
                s = ex.Message;
                return s;
            }

            if (flag)
            {
                // A log line is written before the procedure call, tagged with the import name.
                DBLog.LogV2("IMPORT BASE PART 调用存储过程");
                PROC_IMPORTALLBASE_PART proc = new PROC_IMPORTALLBASE_PART();
                proc.P_UserNo = usreNo;
                proc.Execute();
                // The returned text and the two counts come from the procedure.
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // Only reachable if flag stayed false without an exception, since the catch above
                // already returned.
                DBLog.LogV2("IMPORT BASE PART 上传数据失败");
                s = "上传数据失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 仓库主档
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="userNO"></param>
        /// <returns></returns>
        public string ImportAllBASE_WAREHOUSE(DataTable dt, string userNO, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();
            // Empties the whole warehouse staging table.
            string sql = string.Format("delete from BASE_WAREHOUSE_TEMP");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The first row with an empty column 0 stops the import.
                    if (!(dr[0] is System.DBNull))
                    {
                        // Eleven columns, eleven values: the first four sheet values keep their
                        // case, the next six are upper-cased, and the importing user fills
                        // CREATEOWNER. The columns headed 供应商编码 and 供应商名称 fill LEADERCODE and
                        // LEADER.
                        string sql2 = FormatSql(@"
                                        INSERT INTO BASE_WAREHOUSE_TEMP
                                        (
                                         CWARENAME,
                                          CWAREID,
                                          CDEFINE1,
                                          CDEFINE2,
                                          LEADERCODE,
                                          LEADER,
                                          CMEMO,
                                          LEADERPHONE,
                                          CSTATUS,
                                          BONDED ,
                                          CREATEOWNER
                                        )
                                        VALUES(
                                          '{0}',
                                          '{1}',
                                          '{2}',
                                          '{3}',
                                          '{4}',
                                          '{5}',
                                          '{6}',
                                          '{7}',
                                          '{8}',
                                          '{9}' ,
                                          '{10}'
                                        )
                                     ", dr["仓库名称"].ToString().Trim(),
                                            dr["仓库编码"].ToString().Trim(),
                                            dr["是否良品仓"].ToString().Trim(),
                                            dr["仓库类型"].ToString().Trim(),
                                            dr["供应商编码"].ToString().Trim(),
                                            dr["供应商名称"].ToString().Trim(),
                                            dr["备注"].ToString().Trim().ToUpper(),
                                            dr["电话"].ToString().Trim().ToUpper(),
                                            dr["状态"].ToString().Trim().ToUpper(),
                                            dr["是否保税仓"].ToString().Trim().ToUpper(), userNO);
                        context.Database.ExecuteSqlCommand(sql2);

                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only when no insert threw.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                PROC_IMPORTALLBASE_WAREHOUSE proc = new PROC_IMPORTALLBASE_WAREHOUSE();
                proc.P_UserNo = userNO;
                proc.Execute();
                // The returned text and both counts are taken from the procedure.
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // After an exception the fixed failure text replaces the exception message and the
                // counts are unchanged.
                s = "上传数据失败！<br>";
            }

            return s;
        }

        /// <summary>
        /// 储位主档
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="userNO"></param>
        /// <returns></returns>
        public string ImportAllBASE_CARGOSPACE(DataTable dt, string userNO, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();
            string id = Guid.NewGuid().ToString();
            // Empties the whole storage-position staging table.
            string sql = string.Format("delete from BASE_CARGOSPACE_TEMP");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                // Reassigned per row before use, so a date from one row never fills another.
                string forwarD = string.Empty;
                DateTime forwarD_dt = DateTime.Now;
                foreach (DataRow dr in dt.Rows)
                {
                    if (!(dr[0] is System.DBNull))
                    {
                        forwarD = dr["终止日期"].ToString();
                        // A parseable end date is rewritten as yyyy/MM/dd with the culture's date
                        // separator; anything else, an empty cell included, is staged as read.
                        if (DateTime.TryParse(forwarD, out forwarD_dt))
                        {
                            forwarD = forwarD_dt.ToString("yyyy/MM/dd");
                        }
                        // Twenty-nine columns and values in matching order. The first nine sheet
                        // values keep their case, the next sixteen are upper-cased, then a new
                        // Guid for id, an empty lastcstatus and the line taken from the column
                        // headed 线别 as typed.
                        string sql2 = FormatSql(@"INSERT INTO BASE_CARGOSPACE_TEMP
                                            (
                                             CPOSITIONCODE,
                                              CPOSITION,
                                              IMAXCAPACITY,
                                              CMEMO,
                                              CDEFINE1,
                                              CSTATUS,
                                              CTYPE,
                                              WAREHOUSEID,
                                              IPRIORITY,
                                              ILENGTH,
                                              IWIDTH ,
                                              IHEIGHT,
                                              IVOLUME,
                                              CUSETYPE,
                                              CX,
                                              CY,
                                              CZ,
                                              DEXPIREDATE,
                                              CALIAS,
                                              CERPCODE,
                                              IPERMITMIX,
                                              IS_ALLO ,
                                              WEIGHT,
                                              WEIGHTUNIT,
                                              VOLUME ,
                                              VOLUMEUNIT,
                                              id,
                                              lastcstatus,
                                              LINEID
                                            )
                                            VALUES
                                            (
                                              '{0}',
                                              '{1}',
                                              '{2}',
                                              '{3}',
                                              '{4}',
                                              '{5}',
                                              '{6}',
                                              '{7}',
                                              '{8}',
                                              '{9}',
                                              '{10}' ,
                                              '{11}',
                                              '{12}',
                                              '{13}',
                                              '{14}',
                                              '{15}',
                                              '{16}',
                                              '{17}',
                                              '{18}',
                                              '{19}',
                                              '{20}',
                                              '{21}' ,
                                              '{22}' ,
                                              '{23}',
                                              '{24}',
                                              '{25}',
                                              '{26}',
                                              '{27}',
                                              '{28}'
                                            )
                                            ",
                                                  dr["储位编码"].ToString().Trim(),
                                                  dr["储位名称"].ToString().Trim(),
                                                  dr["最大量"].ToString().Trim(),
                                                  dr["备注"].ToString().Trim(),
                                                  dr["区域"].ToString().Trim(),
                                                  dr["状态"].ToString().Trim(),
                                                  dr["种类"].ToString().Trim(),
                                                  dr["所属仓库ID"].ToString().Trim(),
                                                  dr["优先级"].ToString().Trim(),
                                                  dr["长"].ToString().Trim().ToUpper(),
                                                  dr["宽"].ToString().Trim().ToUpper(),
                                                  dr["高"].ToString().Trim().ToUpper(),
                                                  dr["体积"].ToString().Trim().ToUpper(),
                                                  dr["用途"].ToString().Trim().ToUpper(),
                                                  dr["X"].ToString().Trim().ToUpper(),
                                                  dr["Y"].ToString().Trim().ToUpper(),
                                                  dr["Z"].ToString().Trim().ToUpper(),
                                                  forwarD,
                                                  dr["助记码"].ToString().Trim().ToUpper(),
                                                  dr["ERP编码"].ToString().Trim().ToUpper(),
                                                  dr["是否允许混放"].ToString().Trim().ToUpper(),
                                                  dr["是否允许调拨"].ToString().Trim().ToUpper(),
                                                  dr["重量"].ToString().Trim().ToUpper(),
                                                  dr["重量单位"].ToString().Trim().ToUpper(),
                                                  dr["材积"].ToString().Trim().ToUpper(),
                                                  dr["材积单位"].ToString().Trim().ToUpper(),
                                                  Guid.NewGuid().ToString(),
                                                  "",
                                                  dr["线别"].ToString().Trim()
                                                  );
                        context.Database.ExecuteSqlCommand(sql2);

                    }
                    else
                    {
                        break;
                    }
                }
                // Only set after every row was staged.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                PROC_IMPORTALLBASE_CARGOSPACE proc = new PROC_IMPORTALLBASE_CARGOSPACE();
                proc.P_UserNo = userNO;
                proc.Execute();
                // The procedure's INFOTEXT and counts become the result.
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;

            }
            else
            {
                // After an exception the procedure is skipped and the counts keep the caller's
                // values.
                s = "上传数据失败！<br>";
            }

            return s;
        }

        #region 导出EXCEL
        /// <summary>
        /// 导出为Excel 文件
        /// </summary>
        /// <param name="data"></param>
        /// <param name="filepath"></param>
        public void DataTableExport(DataTable data, string filepath)
        {
            // Any exception during building or saving the workbook goes on to the caller, so a file
            // that was not written does not pass unnoticed.
            try
            {
                // Only the workbook's first sheet is written to.
                Workbook wb = new Workbook();
                Worksheet ws = wb.Worksheets[0];
                Cells cells = ws.Cells;
                int columnCount = data.Columns.Count;
                int rowCount = data.Rows.Count;
                for (int i = 0; i < columnCount; i++)
                {
                    // Row 0 of the sheet holds the column names, so data starts one row lower.
                    cells[0, i].PutValue(data.Columns[i].ColumnName);
                }
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        // Data row i goes to sheet row i + 1. Every cell is written as the value's
                        // text, so numbers and dates land as strings and DBNull becomes an empty
                        // cell.
                        cells[1 + i, j].PutValue(data.Rows[i][j].ToString());
                    }
                }
                // The file format follows from the path given to Save.
                wb.Save(filepath);
                // Forces a full garbage collection once the workbook has been saved.
                GC.Collect();
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion        

        /// <summary>
        /// 上线单
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public string ImportIN_MO_Info(DataTable dt, string userNo, out int SucCount, out int NGCount)
        {
            string s = string.Empty;
            bool flag = false;
            // Out parameters must be assigned before any return, so both counts start at zero and
            // stay zero if staging fails.
            SucCount = 0;
            NGCount = 0;
            string guid = Guid.NewGuid().ToString();
            // Empties the whole work-order staging table.
            string sql = string.Format("delete from temp_In_Mo_Info");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Unlike the other imports, a row with an empty 工单 cell is skipped rather than
                    // ending the loop, so rows after a blank line are still staged.
                    if (!(dr["工单"] is System.DBNull))
                    {
                        // Seventeen values: a new Guid, then sheet values and stamps. The
                        // stock-prep and online dates go through Convert.ToDateTime, so an empty
                        // or unparsable date cell throws, which ends staging at that row.
                        string sql2 = FormatSql(@"INSERT INTO TEMP_IN_MO_INFO
  (ID,WO,WO_QTY,START_DATE,CREATE_TIME,CREATE_OWNER,LAST_UPD_TIME,LAST_UPD_OWNER,SHIFT,
LINEBODY,SIDE,SPECIAL,DEPARTMENTNO,ISCOUNTJOBTIME,ONLINETIME,SEC_CINVCODE,MODELS)
VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}')",
                                                Guid.NewGuid().ToString(), dr["工单"].ToString().Trim(),
                                               dr["工单量"].ToString().Trim(),
                                               Convert.ToDateTime(dr["备料日期"]).ToString("yyyy-MM-dd").Trim(),
                                               DateTime.Now.ToString("yyyy-MM-dd").Trim(), userNo,
                                               DateTime.Now.ToString("yyyy-MM-dd").Trim(), userNo,
                                               dr["班别"].ToString().Trim(),
                                               dr["线体"].ToString().Trim(),
                                               dr["SIDE"].ToString().Trim(),
                                               dr["特殊"].ToString().Trim(), dr["部门编码"].ToString(), dr["计算工时"].ToString().Trim(),
        System.Convert.ToDateTime(dr["上线日期"]).ToString("yyyy-MM-dd").Trim(),
                                               dr["二次用料"].ToString().Trim(), dr["机种"].ToString().Trim());
                        context.Database.ExecuteSqlCommand(sql2);

                    }
                }

                // Reached only when every row was staged or skipped without an exception.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                PROC_IMPORTIN_MO_INfO proc = new PROC_IMPORTIN_MO_INfO();
                proc.P_UserNo = userNo;
                proc.Execute();

                // The procedure's INFOTEXT is the result, and its integer counts go to the out
                // parameters.
                s = proc.INFOTEXT;
                SucCount = proc.SuccessCnt;
                NGCount = proc.NGCnt;
            }
            else
            {
                // On an exception the procedure does not run, the counts stay zero and the fixed
                // text replaces the message.
                s = "上传数据失败！<br>";

            }

            return s;

        }

        /// <summary>
        /// 部门编码对应
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="userNO"></param>
        /// <returns></returns>
        public string ImportBASE_DEPARTMENT(DataTable dt, string userNO, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();

            // Empties the whole department staging table.
            string sql = string.Format("delete from TEMP_BASE_DEPARTMENT");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {

                    // The first row with an empty column 0 stops reading; the counter i only
                    // tracks staged rows, while ID gets a new Guid.
                    if (!(dr[0] is System.DBNull))
                    {
                        i++;
                        // Department code and name are read by the headers 部门编码 and 部门名称, trimmed
                        // but not upper-cased.
                        string sql2 = FormatSql(@"Insert into TEMP_BASE_DEPARTMENT(ID,departmentno,departmentname)
                                        values( 
                                               '{0}',
                                              '{1}',
                                              '{2}'
                                               )
                                            ", Guid.NewGuid().ToString(), dr["部门编码"].ToString().Trim(), dr["部门名称"].ToString().Trim());
                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        break;
                    }
                }
                // Only set after every row was staged.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                Proc_ImportBase_Department proc = new Proc_ImportBase_Department();
                proc.P_UserNo = userNO;
                proc.Execute();
                // This procedure's ErrorMessage, not INFOTEXT, becomes the returned text, while
                // the counts come from SuccessCnt and NGCnt.
                s = proc.ErrorMessage;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // After an exception the counts keep the caller's values and the fixed text
                // replaces the exception message.
                s = "上传数据失败！<br>";
            }

            return s;

        }

        /// <summary>
        /// 线别对应
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="userNO"></param>
        /// <returns></returns>
        public string ImportBASE_LINE_LIST(DataTable dt, string userNO, ref decimal okCount, ref decimal ngCount)
        {
            string s = string.Empty;
            bool flag = false;
            string guid = Guid.NewGuid().ToString();

            // Empties the whole line staging table.
            string sql = string.Format("delete from TEMP_BASE_LINE_LIST ");
            context.Database.ExecuteSqlCommand(sql);

            try
            {
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {

                    // The first row with an empty column 0 ends the import; only the column headed
                    // 线体 is staged, with a new Guid per row.
                    if (!(dr[0] is System.DBNull))
                    {
                        i++;
                        string sql2 = FormatSql(@"Insert into TEMP_BASE_LINE_LIST(ID,LINEID)
                                        values( 
                                               '{0}',
                                              '{1}'
                                               )
                                            ", Guid.NewGuid().ToString(), dr["线体"].ToString().Trim());
                        context.Database.ExecuteSqlCommand(sql2);
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only when every insert succeeded.
                flag = true;
            }
            catch (Exception ex)
            {
                s = ex.Message;
            }

            if (flag)
            {
                Proc_ImportBase_Line proc = new Proc_ImportBase_Line();
                proc.P_UserNo = userNO;
                proc.Execute();
                // The procedure's INFOTEXT is returned and its counts go out through the ref
                // parameters.
                s = proc.INFOTEXT;
                okCount = proc.SuccessCnt;
                ngCount = proc.NGCnt;
            }
            else
            {
                // After an exception the procedure is skipped and the exception message is
                // replaced by this fixed text.
                s = "上传数据失败！<br>";
            }

            return s;

        }
    }

}
