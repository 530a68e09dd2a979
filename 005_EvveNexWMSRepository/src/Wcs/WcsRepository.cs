/*
 * Database access for command handling: pending commands per lineId from a stored procedure, the
 * list of cranes, a Proc_CheckSeparate check, a sent flag, a status check through
 * Fun_CheckCMDStatus and a single-command lookup by WmsTskId. CheckSeparate reports only through
 * its out parameters and never throws, because everything after the defaults runs inside its try.
 * GetCmdMstById, by contrast, throws when the id is unknown.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using EvveNex.WMS.DAL.Model.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.Wcs
{
    public class WcsRepository
    {
        public List<CmdMst> GetCmdList(string lineId)
        {
            // Rows come from Proc_LK_GetCommands for this lineId, in whatever order the procedure
            // returns them.
            string sql = @" EXEC dbo.Proc_LK_GetCommands @lineId  ";

            List<CmdMst> models = DapperHelper.Query<CmdMst>(sql, new { lineId }).ToList<CmdMst>();

            return models;
        }


        public List<string> GetCraneList()
        {
            // Lists only crane IDs with PLCType 'LK' and FLAG '0', ordered by CRANEID.
            string sql = @"SELECT t.CRANEID FROM dbo.BASE_CRANECONFIG t WHERE t.PLCType='LK' AND t.FLAG='0' ORDER BY t.CRANEID ";

            List<string> models = DapperHelper.Query<string>(sql).ToList<string>();

            return models;
        }

        /// <summary>
        /// 分盘
        /// </summary>
        /// <param name="action"></param>
        public void CheckSeparate(CmdMst action, out int returnValue, out string msg)
        {
            // These defaults stand for CmdMode "4", which skips the procedure and returns 0 with
            // an empty message.
            returnValue = 0;
            msg = "";

            try
            {
                if (action.CmdMode != "4")
                {
                    // WmsTskId is written into the SQL text, and only the first returned row
                    // supplies the outputs. A null action also ends in the catch.
                    string sql = string.Format(@" exec dbo.Proc_CheckSeparate '{0}' ", action.WmsTskId);

                    CheckSeparateBO result = DapperHelper.Query<CheckSeparateBO>(sql).ToList<CheckSeparateBO>().FirstOrDefault();

                    // When the procedure returns no row, result is null and this throws; the catch
                    // below then holds the command back (1) with the error as the message.
                    returnValue = result.ReturnValue;
                    msg = result.MSG;

                }

            }
            catch (Exception ex)
            {
                returnValue = 1;
                msg = ex.Message;
            }




        }


        /// <summary>
        /// 更新发送标记
        /// </summary>
        /// <param name="wmsTskId">编号.</param>
        public void UpdateSend(int wmsTskId)
        {


            // ISNULL treats a missing flag as '0', so only unsent rows are updated, and repeating
            // the call changes nothing.
            string sql_cmd = string.Format(@" UPDATE CMD_MST SET SendAPI='1' WHERE WmsTskId='{0}' AND ISNULL(SendAPI,'0')!='1' ", wmsTskId);

            DapperHelper.Execute(sql_cmd);

        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="lineId"></param>
        /// <param name="wmsTskId"></param>
        /// <param name="defined"></param>
        /// <returns></returns>
        public bool CheckStatus(string lineId, int wmsTskId, string defined)
        {
            bool result = false;

            // wmsTskId is written into the text, while lineId and defined are bound as parameters.
            string sql = string.Format(@" SELECT dbo.Fun_CheckCMDStatus(@lineId,'{0}',@defined) ", wmsTskId);

            string value = DapperHelper.Query<string>(sql, new { lineId, defined }).FirstOrDefault();

            // The answer is inverted: '1' from the function gives false. Any other value,
            // including null when no row comes back, gives true.
            if (value == "1")
            {
                result = false;



            }
            else
            {
                result = true;

            }

            return result;
        }




        public CmdMst GetCmdMstById(int wmsTskId)
        {
            string sql = string.Format(@" select * from cmd_mst where WmsTskId='{0}' ", wmsTskId);

            List<CmdMst> models = DapperHelper.Query<CmdMst>(sql).ToList<CmdMst>();

            // First throws InvalidOperationException when no command has this WmsTskId; when
            // several match, the first one returned is used.
            return models.First();
        }

        


    }





}
