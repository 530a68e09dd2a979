/*
 * Drives AS/RS commands for stock-check and allocation details by writing rows into the CMD_MST
 * command table and copying each command's CmdSts back into asrs_status on STOCK_CHECKBILL_D or
 * ALLOCATE_D. For stock checks, ASRS_Cy_ChangeStatus acts on a detail's current status: it creates
 * a take-out (mode 2) and put-back (mode 1) command pair, cancels a pair still waiting, or resets
 * a command in status 8. ASRS_Cy_Refresh copies command statuses back onto a bill's details.
 * ASRS_AlloCancel and ASRS_AlloRefresh treat an allocation detail's asrs_num commands as
 * consecutive task ids ending at its wmstskid. Task ids and sequence numbers come from database
 * sequences, and failures return false with a message in the out parameter.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.Others
{
    public class SqlDBCommon_ASRS
    {
        public static SqlDataAdapter DBAdapter;
        /// <summary>
        /// Each read of this property builds a new DBContext with lazy loading on, so repositories
        /// created from separate reads do not share tracked entities.
        /// </summary>
        public static DBContext context
        {
            get
            {
                DBContext context = new DBContext();
                context.Configuration.LazyLoadingEnabled = true;

                return context;
            }
        }

        public static string ConnStr;

        /// <summary>
        /// One connection shared by all callers in the process; DataBaseConn opens it and
        /// DBConnClose closes and disposes it.
        /// </summary>
        public static SqlConnection DBConn = new SqlConnection();
        public static SqlCommand DBCmd = null;

        /// <summary>
        /// Doubles single quotes so values can be placed inside quoted SQL literals; null passes
        /// through.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 刷新盘点状态
        /// </summary>
        public static bool ASRS_Cy_Refresh(string checkCode, string Ids,out string errmsg)
        {
            try
            {
                errmsg = "";
                bool DBConnStatus = false;
                if (DataBaseConn(out errmsg))
                {
                    DBConnStatus = true;
                }
                else
                {
                    return false;
                }
                if (DBConnStatus)
                {
                    // Returns one row per distinct position, task id and status among the details
                    // of the bill with this ticket code.
                    DataTable dt = GetCy_CheckBill_D(checkCode);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string wmstskid = dt.Rows[i]["wmstskid"].ToString();
                            // Details that never received a task id are skipped.
                            if (!string.IsNullOrEmpty(wmstskid))
                            {
                                string cmdsts = string.Empty;
                                // A task id that is not numeric throws in Convert.ToInt32, and the
                                // catch closes the connection and returns false with the message.
                                if (GetCmd_MstStatus(Convert.ToInt32(wmstskid), out cmdsts))
                                {
                                    // Writes back only when the command status differs and is not
                                    // "0", so a waiting command never overwrites the detail. For
                                    // example, detail status 1 with command status 7 sets the
                                    // detail to 7 and keeps the same task id.
                                    if (cmdsts != dt.Rows[i]["asrs_status"].ToString() && cmdsts != "0")
                                    {
                                        // Updates every detail of the bill at that position, not a
                                        // single row.
                                        Update_Cy_Status(checkCode, dt.Rows[i]["CPOSITIONCODE"].ToString(),wmstskid,Convert.ToInt32(cmdsts));
                                    }
                                }
                            }
                        }
                    }

                    DBConnClose();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ee)
            {
                DBConnClose();
                errmsg = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行动作入库操作
        /// </summary>
        public static bool ASRS_Cy_ChangeStatus(string checkCode, string ids, string str_Space, string LineId, out string errmsg)
        {
            // One local context serves the whole call. No separate connection is opened here
            // because DBConnStatus is set to true directly.
            DBContext context = new DBContext();
            try
            {
                errmsg = "";
                bool DBConnStatus = false;

                DBConnStatus = true;
                if (DBConnStatus)
                {

                    string asrs_status = string.Empty;
                    int wmstskid = 0;
                    string pscode = string.Empty;
                    //是否启用检查中间表状态
                    string configValue = Comm_Function.GetConFig("300002");
                    // When the setting is "1", any CMD_MST row with CmdSts '0' or '1' blocks new
                    // work for every caller.
                    if (configValue == "1")
                    {
                        if (CheckStatusCmd_Mst())
                        {
                            errmsg = "有正在执行的AS/RS命令，请稍后再试！";
                            return false;
                        }
                    }
                    //检查状态
                    asrs_status = GetCy_Status(ids);

                    #region 状态0 : 出库入库都执行
                    if (asrs_status.Equals("0"))
                    {
                        // Both commands of the pair share this CmdNO, while each gets its own task
                        // id and CmdSno; the status-1 branch relies on the shared cmdno to find
                        // the take-out command.
                        wmstskid = GetWmsTskID();
                        string CmdNO = GetSEQ("ASRS_cmdno_SEQ", 0);
                        var stockbilldrepository = new GenericRepository<STOCK_CHECKBILL_D>(context);
                        STOCK_CHECKBILL_D stockbilldentity = new STOCK_CHECKBILL_D();
                        // If no detail matches, the next line dereferences null, and the catch
                        // returns false with the exception message.
                        stockbilldentity = stockbilldrepository.Get().Where(p => p.ids == ids).ToList().FirstOrDefault();

                        if (string.IsNullOrEmpty(stockbilldentity.cpositioncode))
                        {
                            errmsg = "储位[" + stockbilldentity.cpositioncode + "]为空，不能盘点";
                            return false;
                        }
                        string Loc = "";
                        Loc = GetLocXYZ(stockbilldentity.cpositioncode.Trim());
                        // GetLocXYZ returns empty on a missing row or an error, and any result
                        // shorter than seven characters is rejected here as well.
                        if (Loc == "" || Loc.Length < 7)
                        {
                            errmsg = "未配置储位[" + stockbilldentity.cpositioncode + "]的X或Y或Z";
                            return false;
                        }
                        string LocSize = "";
                        LocSize = GetLocSize(stockbilldentity.cpositioncode.Trim()).Trim();
                        if (string.IsNullOrEmpty(LocSize))
                        {
                            errmsg = "未配置储位[" + stockbilldentity.cpositioncode + "]的种类";
                            return false;
                        }
                        // Five-digit, zero-padded step number, for example sequence value 42
                        // becomes 00042.
                        string CmdSno = GetSEQ("ASRS_SNO_SEQ", 5);

                        pscode = GetPalletCode(stockbilldentity.cpositioncode);
                        // The fourth character of the pallet code is used as the format.
                        // FormatCheck returns true when no crane configuration row matches this
                        // line, station and format, which rejects the request. A code shorter than
                        // four characters throws in Substring and ends in the catch.
                        if (FormatCheck(pscode.Substring(3, 1), LineId, str_Space))
                        {
                            errmsg = "线别[" + LineId + "]，站点[" + str_Space + "]，与箱号[" + pscode + "]规格不符！";
                            return false;
                        }
                        // The take-out command (mode 2) is written first. If it fails, errmsg
                        // already holds the reason from InsertCmd_Mst.
                        if (InsertCmd_Mst(wmstskid, CmdSno, Loc, "", LocSize, 2, str_Space, LineId, CmdNO, pscode, "盘点出库", checkCode, out errmsg))
                             {
                            int outWmsTskId = wmstskid;
                            // The put-back command (mode 1) gets a fresh CmdSno and task id but
                            // reuses the location, station, line, CmdNO and pallet. After it
                            // succeeds, the detail stores this second task id, which the status-1
                            // and status-8 branches read later.
                            CmdSno = GetSEQ("ASRS_SNO_SEQ", 5);
                            wmstskid = GetWmsTskID();
                            if (!InsertCmd_Mst(wmstskid, CmdSno, Loc, "", LocSize, 1, str_Space, LineId, CmdNO, pscode, "盘点入库", checkCode, out errmsg))
                            {
                                // the take-out command of the pair goes too, so the line stays as it was
                                DeleteCmd_Mst(outWmsTskId, out string deleteMsg);
                                return false;
                            }
                            // state 0 to 1
                            Update_Cy_Status(checkCode, stockbilldentity.cpositioncode, wmstskid.ToString(),1);
                        }
                        else
                        {
                            return false;
                        }
                        #endregion

                        #region 状态1 : 出库入库都取消
                    }
                    else if (asrs_status.Equals("1"))
                        {
                        var stockbilldrepository1 = new GenericRepository<STOCK_CHECKBILL_D>(context);
                        // Loads the detail by raw SQL. The stored wmstskid is the put-back
                        // command's id written by the status-0 branch.
                        STOCK_CHECKBILL_D entity1 = context.Database.SqlQuery<STOCK_CHECKBILL_D>("SELECT * FROM STOCK_CHECKBILL_D WHERE ids = '" + SqlSafe(ids) + "'").FirstOrDefault();
                        wmstskid = Convert.ToInt32(entity1.wmstskid);
                        string cmdsts = string.Empty;
                        // errmsg serves as the out argument. On success it holds CmdSts, which is
                        // copied into cmdsts; on failure it keeps the reason returned to the
                        // caller.
                        if (GetCmd_MstStatus(wmstskid, out errmsg))
                        {
                            cmdsts = errmsg;
                        }
                        else
                        {
                            return false;
                        }
                        if (cmdsts.Equals("0"))
                        {
                            // the waiting take-out command of the same pair goes with the put-back one
                            context.Database.ExecuteSqlCommand("DELETE FROM CMD_MST WHERE CmdSts = '0' AND CmdMode = '2' AND cmdno = (SELECT cmdno FROM CMD_MST WHERE WmsTskId = {0})", wmstskid);
                            // The detail is reset only after the put-back row is deleted. Passing
                            // the text NULL puts an unquoted NULL into the SET clause, giving SET
                            // asrs_status = 0, wmstskid = NULL.
                            if (DeleteCmd_Mst(wmstskid, out errmsg))
                            {
                                Update_Cy_Status(checkCode, entity1.cpositioncode,"NULL",0);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {                            
                            // Before refusing, the detail catches up with the command's current
                            // status.
                            Update_Cy_Status(checkCode, entity1.cpositioncode,wmstskid.ToString(),Convert.ToInt32(cmdsts));
                            errmsg = "该明细状态是[执行中]，不能取消";
                            return false;
                        }
                    } // end if "1"
                    #endregion
                    #region 状态8 ：故障 通过wmstskid 查询中间表命令状态，故障时重置命令并更新asrs状态为1
                    else if (asrs_status.Equals("8"))
                    {
                        // Reads the detail through the repository, the same way as the status-0
                        // branch.
                        var stockbilldrepository2 = new GenericRepository<STOCK_CHECKBILL_D>(context);
                        STOCK_CHECKBILL_D stockbilldentity2 = new STOCK_CHECKBILL_D();
                        stockbilldentity2 = stockbilldrepository2.Get().Where(p => p.ids == ids).ToList().FirstOrDefault();
                        wmstskid = Convert.ToInt32(stockbilldentity2.wmstskid);
                        string cmdsts = string.Empty;
                        if (GetCmd_MstStatus(wmstskid, out errmsg))
                        {
                            cmdsts = errmsg;
                        }
                        else
                        {
                            return false;
                        }
                        // Only a command in status "8" is reset. UpdateCmd_mst sets CmdSts back to
                        // 0 and the detail returns to status 1 with the same task id. Any other
                        // command status leaves both unchanged, and the method still returns true.
                        if (cmdsts.Equals("8"))
                        {
                            if (UpdateCmd_mst(wmstskid, out errmsg))
                            {
                                Update_Cy_Status(checkCode, stockbilldentity2.cpositioncode, wmstskid.ToString(), 1);
                            }
                            else
                            {
                                return false;
                            }
                        }

                    }
                    #endregion
                    // Also reached when the detail status is anything other than 0, 1 or 8.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ee)
            {
                errmsg = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// Sets CmdSts to 0 on every row with this task id. Zero affected rows returns false with a
        /// message, and exceptions are turned into the message.
        /// </summary>
        public static bool UpdateCmd_mst(int wmstskid,out string msg)
        {
            try
            {
                msg = "";
                string sqlStr = "Update CMD_MST set CmdSts=0  where WmsTskId=" 
                    + wmstskid.ToString() + " ";
              
                int i = SqlDBHelp.ExecuteToInt(sqlStr);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    msg = "修改中间表CMD_MST数据失败";
                    return false;
                }
            }
            catch(Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes every row with this task id. Returns true only when at least one row was
        /// removed.
        /// </summary>
        public static bool DeleteCmd_Mst(int wmstskid, out string msg)
        {
            try
            {
                msg = "";
                string sqlStr = "Delete from CMD_MST where WmsTskId=" + wmstskid.ToString() + " ";
                
                int i = SqlDBHelp.ExecuteToInt(sqlStr);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    msg = "删除中间表CMD_MST数据失败";
                    return false;
                }
            }
            catch(Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 更新盘点明细状态
        /// </summary>
        public static void Update_Cy_Status(string checkCode, string cpositioncode, string wmstskid, int asrs_status)
        {
            // wmstskid and asrs_status go in unquoted, so wmstskid must be numeric text or NULL.
            // The update hits every detail of the bill with this ticket code at this position, and
            // the affected count is ignored.
            string strSql = string.Format(@"UPDATE  STOCK_CHECKBILL_D
                                        SET     asrs_status = {0} ,
                                                wmstskid = {1}
                                        WHERE   EXISTS ( SELECT 1
                                                         FROM   STOCK_CHECKBILL sb
                                                         WHERE  sb.id = STOCK_CHECKBILL_D.id
                                                                AND sb.cticketcode = '{2}' )
                                                AND cpositioncode = '{3}'", asrs_status, wmstskid, SqlSafe(checkCode), SqlSafe(cpositioncode));
            SqlDBHelp.ExecuteToInt(strSql);
        }

        public static string GetPalletCode(string cposion)
        {
            // LEFT JOIN with DISTINCT can yield several codes, or a null code, and only the first
            // scalar value reaches the caller.
            string strSql = string.Format(@"SELECT DISTINCT
                                                    sn.sncode
                                           FROM     dbo.STOCK_CURRENT sc
                                                    LEFT JOIN dbo.STOCK_CURRENT_SN sn ON sc.id = sn.stock_id
                                           WHERE    sc.cpositioncode = '{0}'", SqlSafe(cposion));
            return SqlDBHelp.ExecuteScalar(strSql).ToString();
        }

        public static DataTable GetCy_CheckBill_D(string checkCode)
        {
            // The comma join with scd.id=sc.id ties details to the bill header selected by ticket
            // code.
            string strSql = string.Format(@"select distinct scd.cpositioncode,scd.wmstskid,scd.asrs_status from stock_checkbill_d scd,stock_checkbill sc where scd.id=sc.id
                                            and sc.cticketcode='{0}' ", SqlSafe(checkCode));
            return SqlDBHelp.ExecuteToDataTable(strSql);
        }

        /// <summary>
        /// 获取储位坐标(XYZ)
        /// </summary>
        public static string GetLocXYZ(string cpositioncode)
        {
            try
            {
                // Returns the first row's cx+cy+cz expression as text. It returns empty when the
                // position has no row or the query throws.
                string strSql = string.Format(@"select (bc.cx+bc.cy+bc.cz) GetLocXYZ from base_cargospace bc where bc.cpositioncode='{0}'", SqlSafe(cpositioncode));
                DataTable dt = new DataTable();
                dt = SqlDBHelp.ExecuteToDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0].ToString();
                }
                return "";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 获取储位尺寸大小
        /// </summary>
        public static string GetLocSize(string cpositioncode)
        {
            try
            {
                // Returns the position's ctype, or empty when no row is found or the query throws;
                // the caller treats empty as not configured.
                string strSql = string.Format(@"select bc.ctype from base_cargospace bc where bc.cpositioncode='{0}'", SqlSafe(cpositioncode));
                DataTable dt = new DataTable();
                dt = SqlDBHelp.ExecuteToDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0].ToString();
                }
                return "";
            }
            catch(Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 获取AS/RS生产流水号
        /// 【WmsTskId】序列名：ASRS_SEQ
        /// 【周转箱号】序列名：ASRS_cmdno_SEQ
        /// 【动作序号】序列名：ASRS_SNO_SEQ
        /// </summary>
        public static string GetSEQ(string seqName, int lenght)
        {
            // The sequence name is inserted unquoted as an identifier. A nonzero length left-pads
            // the value with zeros, so 42 with length 5 gives 00042. A value already at or past
            // the length is unchanged, and length 0 skips padding.
            string strSql = string.Format(@"SELECT NEXT VALUE FOR dbo.{0}", seqName);
            //获取中间数据库的序列号
            string SEQ = SqlDBHelp.ExecuteScalar(strSql);
            if (lenght != 0)
            {
                while (SEQ.Length < lenght)
                {
                    SEQ = "0" + SEQ;
                }
            }
            return SEQ;
        }

        /// <summary>
        /// 获取命令执行状态
        /// </summary>
        public static bool GetCmd_MstStatus(int wmstskid, out string cmdsts)
        {
            // The out parameter carries either the first row's CmdSts or an error text, so callers
            // must check the return value before treating it as a status.
            try
            {
                cmdsts = "";
                string sqlStr = "SELECT  CmdSts  FROM  CMD_MST  where WmsTskId=" + wmstskid.ToString() + "";
                DataTable dt = SqlDBHelp.ExecuteToDataTable(sqlStr);
                if (dt.Rows.Count > 0)
                {
                    cmdsts = dt.Rows[0][0].ToString();
                    return true;
                }
                else
                {
                    cmdsts = "表中没有数据！";
                    return false;
                }
            }
            catch (Exception e)
            {
                cmdsts = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 根据Ids获取状态
        /// </summary>
        public static string GetAlloStatus(string ids)
        {
            // Callers compare the result with "1" to decide whether the allocation detail can be
            // cancelled.
            string strSql = string.Format(@"select bid.asrs_status from allocate_d bid where bid.ids='{0}'", SqlSafe(ids));
            return SqlDBHelp.ExecuteScalar(strSql).ToString();
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        public static void DBConnClose()
        {
            // Closes and disposes the shared static connection, including for other callers that
            // use it.
            if (DBConn != null)
            {
                DBConn.Close();
                DBConn.Dispose();
            }
        }

        /// <summary>
        /// 调拨取消
        /// </summary>
        public static bool ASRS_AlloCancel(string ids, out string errmsg)
        {
            // The repository keeps one context from a single property read for the whole call, so
            // Update and Save work on the entity loaded below.
            var repository = new GenericRepository<ALLOCATE_D>(context);
            try
            {
                errmsg = "";
                bool DBConnStatus = false;
                string asrs_status = string.Empty;
                int wmstskid = 0;
                // Any status other than "1" returns true without touching commands or the detail.
                asrs_status = GetAlloStatus(ids);
                if (asrs_status.Equals("1"))
                {
                    ALLOCATE_D entity = new ALLOCATE_D();
                    entity.ids = ids;
                    // The lookup replaces the new entity. If no row has these ids, entity is null
                    // and the next line throws into the catch.
                    entity = repository.Get().Where(p => p.ids == ids).ToList().FirstOrDefault();
                    wmstskid = Convert.ToInt32(entity.wmstskid);
                    string cmdsts = string.Empty;
                    if (GetCmd_MstStatus(wmstskid, out errmsg))
                    {
                        cmdsts = errmsg;
                    }
                    else
                    {
                        return false;
                    }
                    if (cmdsts.Equals("0"))
                    {
                        // With wmstskid 105 and asrs_num 3, the code checks 103, the earliest
                        // command. If 103 is "0", it deletes 104 and 103 and ignores those
                        // results, then deletes 105; only the 105 delete decides success. With
                        // asrs_num 1, 105 is checked and the loop does not run.
                        if (entity.asrs_num > 0)
                        {
                            string cmdsts2 = string.Empty;
                            if (GetCmd_MstStatus(wmstskid - (Convert.ToInt32(entity.asrs_num) - 1), out errmsg))
                            {
                                cmdsts2 = errmsg;
                            }
                            else
                            {
                                DBConnClose();
                                return false;
                            }
                            if (cmdsts2.Equals("0"))
                            {
                                for (int i = 1; i < entity.asrs_num; i++)
                                {
                                    DeleteCmd_Mst(wmstskid - i, out errmsg);
                                }
                                if (DeleteCmd_Mst(wmstskid, out errmsg))
                                {
                                    // Clears the task id, status and count so the detail can
                                    // receive new commands.
                                    entity.wmstskid = null;
                                    entity.asrs_status = 0;
                                    entity.asrs_num = 0;
                                    repository.Update(entity);
                                    repository.Save();
                                    DBConnClose();
                                }
                                else
                                {
                                    DBConnClose();
                                    return false;
                                }
                            }
                            else
                            {
                                // The entity is saved without changes, and the detail is reported
                                // as executing.
                                repository.Update(entity);
                                repository.Save();
                                DBConnClose();
                                errmsg = "该明细状态是[执行中]，不能取消";
                                return false;
                            }
                        }
                        else
                        {
                            // A count of zero or less means only the single command at wmstskid is
                            // removed.
                            if (DeleteCmd_Mst(wmstskid, out errmsg))
                            {
                                entity.wmstskid = null;
                                entity.asrs_status = 0;
                                entity.asrs_num = 0;
                                repository.Update(entity);
                                repository.Save();
                                DBConnClose();
                            }
                            else
                            {
                                DBConnClose();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Stores the command's current status on the detail before refusing the
                        // cancel.
                        entity.asrs_status = Convert.ToInt32(cmdsts);
                        repository.Update(entity);
                        repository.Save();
                        errmsg = "该明细状态是[执行中]，不能取消";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ee)
            {
                errmsg = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// 刷新调拨命令状态
        /// </summary>
        public static bool ASRS_AlloRefresh(string ids, out string errmsg)
        {

            try
            {
                var repository = new GenericRepository<ALLOCATE_D>(context);
                errmsg = "";
                bool DBConnStatus = false;
                string cmdsts = string.Empty;
                int wmstskid = 0;
                ALLOCATE_D entity = new ALLOCATE_D();
                entity.ids = ids;
                entity = repository.Get().Where(p => p.ids == ids).ToList().FirstOrDefault();
                // A detail without a task id has nothing to refresh and counts as success.
                if (entity.wmstskid == null || string.IsNullOrEmpty(entity.wmstskid.ToString()))
                {
                    return true;
                }
                if (DataBaseConn(out errmsg))
                {
                    DBConnStatus = true;
                }
                else
                {
                    return false;
                }
                if (DBConnStatus)
                {
                    wmstskid = Convert.ToInt32(entity.wmstskid);
                    string cmdsts2 = string.Empty;
                    //状态判断 正常刷新为实时，遇到执行结果为当前状态的停止刷新退出循环。
                    for (int i = 0; i < entity.asrs_num; i++)
                    {
                        // Walks from wmstskid downward asrs_num times, and the first command whose
                        // status is not "0" decides. Missing commands and waiting commands are
                        // skipped.
                        if (GetCmd_MstStatus(wmstskid - i, out errmsg))
                        {
                            cmdsts2 = errmsg;

                            if (cmdsts2 != "0")
                            {
                                // With wmstskid 105 and asrs_num 2: 105 at "7" sets status 7. 105
                                // at "0" and 104 at "7" sets status 1. 105 at "3" sets status 3.
                                if (cmdsts2 == "7")
                                {
                                    if (i == 0)
                                    {
                                        entity.asrs_status = Convert.ToInt32(cmdsts2);
                                        repository.Update(entity);
                                        repository.Save();
                                        DBConnClose();
                                        return true;
                                    }
                                    else
                                    {
                                        entity.asrs_status = 1;
                                        repository.Update(entity);
                                        repository.Save();
                                        DBConnClose();
                                        return true;
                                    }
                                }
                                else
                                {
                                    entity.asrs_status = Convert.ToInt32(cmdsts2);
                                    repository.Update(entity);
                                    repository.Save();
                                    DBConnClose();
                                    return true;
                                }
                            }
                        }
                    }
                    // Reached when every command is "0" or missing; the detail is left unchanged.
                    DBConnClose();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ee)
            {
                DBConnClose();
                errmsg = ee.Message;
                return false;
            }
        }

        /// <summary>
        /// 中间表数据库连接
        /// </summary>
        public static bool DataBaseConn(out string msg)
        {
            // Reads the connection string on each call and opens the shared static connection.
            // Errors come back as the message with false.
            bool bConn = false;
            msg = "";
            try
            {
                GetDBConnStr();
                DBConn.ConnectionString = ConnStr;
                DBConn.Open();
                if (DBConn.State == ConnectionState.Open)
                {
                    bConn = true;
                }
                else
                {
                    msg = "打开连接失败！";
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                bConn = false;
            }
            return bConn;
        }

        /// <summary>
        /// 检查中间表是否有传出未执行完成的指令
        /// </summary>
        public static bool CheckStatusCmd_Mst()
        {
            try
            {
                // Returns true when any command row has CmdSts '0' or '1'. A query failure returns
                // false, so it does not block callers.
                string strSql = " select count(1) from [dbo].[CMD_MST] where CmdSts in ('0','1')  ";
                DataTable dt = SqlDBHelp.ExecuteToDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (int.Parse(dt.Rows[0][0].ToString()) != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取动作状态
        /// </summary>
        public static string GetCy_Status(string ids)
        {
            // A null scalar becomes an empty string, which ASRS_Cy_ChangeStatus treats as matching
            // no status branch.
            string strSql = string.Format(@"select bid.asrs_status from stock_checkbill_d bid where bid.ids='{0}'", SqlSafe(ids));
            var obj=SqlDBHelp.ExecuteScalar(strSql);
            if (obj == null)
                return "";
            else
            return obj.ToString();
        }

        /// <summary>
        /// 获取WmsTskId
        /// </summary>
        public static int GetWmsTskID()
        {
            // Convert.ToInt32 throws if the scalar text is not an integer.
            string strSql = "SELECT NEXT VALUE FOR dbo.ASRS_SEQ";
            return Convert.ToInt32(SqlDBHelp.ExecuteScalar(strSql));
        }

        /// <summary>
        ///  获取数据库连接字符串
        /// </summary>
        public static string GetDBConnStr()
        {
            // If no "connstring" entry exists, the indexer returns null and reading
            // ConnectionString throws, which DataBaseConn catches.
            ConnStr = ConfigurationManager.ConnectionStrings["connstring"].ConnectionString;
            return ConnStr;
        }

        /// <summary>
        /// 检查是否可做
        /// </summary>
        public static bool FormatCheck(string format, string lineid, string siteid)
        {
            // The result is inverted: it returns false (allowed) when at least one configuration
            // row matches, for example count 2, and true (rejected) when count is 0.
            string strSql = string.Format(@"SELECT  COUNT(1)
                                            FROM    dbo.BASE_CRANECONFIG_DETIAL
                                            WHERE   CRANEID = '{0}'
                                                    AND SITEID = '{1}'
                                                    AND FORMAT = '{2}'", SqlSafe(lineid), SqlSafe(siteid), SqlSafe(format));
            int count = int.Parse(SqlDBHelp.ExecuteScalar(strSql));
            if(count > 0)
                return false;
            else  
            return true;
        }

        /// <summary>
        /// 插入数据到中间表CMD_MST
        /// </summary>
        public static bool InsertCmd_Mst(int wmstskid, string CmdSno, string Loc, string NewLoc, string LocSize,
                  int cmdmode, string StnNO, string LineId, string cmdno, string palletCode, string remark, string checkCode, out string msg)
        {
            try
            {
                msg = "";
                // Placeholder numbers do not follow column order: {7} fills StnNo and {2} fills
                // CmdMode. New rows start with CmdSts 0, and TrnDate holds the local time as
                // formatted text.
                string strSql = string.Format(@"insert into CMD_MST(WmsTskId,CmdSno,CmdSts,PRT,StnNo,CmdMode,Loc,NewLoc,LocSize,RodID,Trace,TrnDate,LineId,cmdno,PACKAGENO,REMARK,CTICKETCODE) 
                                              values({0},'{1}',0,'5','{7}',{2},'{3}','{4}','{5}',null,'0','{6}','{8}','{9}','{10}','{11}','{12}')",
                                              wmstskid, SqlSafe(CmdSno), cmdmode, SqlSafe(Loc), SqlSafe(NewLoc), SqlSafe(LocSize), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), SqlSafe(StnNO), SqlSafe(LineId), SqlSafe(cmdno), SqlSafe(palletCode), SqlSafe(remark), SqlSafe(checkCode));
                // Zero inserted rows returns false with a fixed message. Exceptions return their
                // message instead.
                int i = SqlDBHelp.ExecuteToInt(strSql);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    msg = "插入中间表CMD_MST数据失败";
                    return false;
                }
            }
            catch(Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
    }
}
