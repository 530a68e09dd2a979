/*
 * Sends queued commands to the WCS one crane at a time. Send asks WcsRepository for the cranes,
 * loads each crane's commands and checks each one's status and blocking result. It calls
 * SendCommands only when the blocking result is 0, and marks the task sent when the call reports
 * success. SendCommands reloads the command by task id, posts it as JSON to the WCSAPI URL, writes
 * an interface log and turns the JSON reply into a bool and a message. Each method builds its own
 * WcsRepository, so the two share no state.
 */
using EvveNex.ExternalService.Model;
using EvveNex.WMS.DAL.Model.Base;
using EvveNex.WMS.Repository.Wcs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace EvveNex.ExternalService.PellaVel
{
    public class SendASRSCommand
    {

        /// <summary>
        /// 下达堆垛机命令
        /// </summary>
        public void Send()
        {
            WcsRepository wcsRepository = new WcsRepository();
            List<CmdMst> cmdList = new List<CmdMst>();
            List<String> cranelist = wcsRepository.GetCraneList();
            int result = 0;
            string resultMsg = string.Empty;
            string msg = string.Empty;
            bool sendResult = false;
            bool hasStatus = false;
            string cmdStr = string.Empty;
            #region 检查有无命令执行
            // A null or empty crane list ends the run without sending anything.
            if (cranelist != null && cranelist.Count > 0)
            {
                foreach (var crane in cranelist)
                {
                    cmdList = wcsRepository.GetCmdList(crane);//取任务表
                    if (cmdList != null && cmdList.Count > 0)
                    {
                        // The whole command list for the crane is logged once, before any command
                        // is checked.
                        cmdStr = JsonConvert.SerializeObject(cmdList);
                        LogHelper.Log("循环 cmdList：" + cmdStr);
                        foreach (var cmdMst in cmdList)
                        {
                            //成功  已发送或者已发送结束 允许继续下发    
                            hasStatus = wcsRepository.CheckStatus(cmdMst.LineId, cmdMst.WmsTskId, "");
                            // A false status check skips only this command; the loop goes on with
                            // the next one for the same crane.
                            if (hasStatus)
                            {
                                // The result code picks the branch. 0 sends the command, 1 logs
                                // and moves on to the next command, and 2 logs and stops this
                                // crane's list.
                                wcsRepository.CheckSeparate(cmdMst, out result, out resultMsg);
                                if (result == 0)//阻挡通过
                                {
                                    sendResult = SendCommands(cmdMst, out msg);
                                    LogHelper.Log(" 第" + cmdMst.LineId + "，发送命令返回：" + sendResult.ToString() + ",msg=" + msg);
                                    // Only a true return from SendCommands leads to UpdateSend, so
                                    // a failed or rejected send leaves the task without that mark.
                                    if (sendResult)
                                    {
                                        wcsRepository.UpdateSend(cmdMst.WmsTskId);
                                    }
                                }
                                else if (result == 1)//当前线阻挡
                                {
                                    LogHelper.Log(" 第" + cmdMst.LineId + "线,在判断命令TskId为:" + cmdMst.WmsTskId.ToString() + "是否存在阻挡时发生阻挡,返回结果："+resultMsg);
                                }
                                else if (result == 2)//根据排序不让继续向下给第二线发
                                {
                                    LogHelper.Log(" 第" + cmdMst.LineId + "线,在判断命令TskId为:" + cmdMst.WmsTskId.ToString() + "是否存在阻挡时发生阻挡,返回结果："+resultMsg);
                                    // This break leaves only the inner loop, so the crane's
                                    // remaining commands are skipped but the next crane is still
                                    // processed.
                                    break;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }
            #endregion
       
        }

        /// <summary>
        /// 下发作业命令接口调用
        /// </summary>
        /// <param name="action"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public bool SendCommands(CmdMst action, out string errormsg)
        {
            string cmdMstInfo = JsonConvert.SerializeObject(action);
            LogHelper.Log("传入进来的 CmdMst action：" + cmdMstInfo);
            WcsRepository wcsRepository = new WcsRepository();
            // The command is re-read by WmsTskId, so the request body is built from the stored
            // record rather than from the object passed in.
            CmdMst newAciton = wcsRepository.GetCmdMstById(action.WmsTskId);
            cmdMstInfo = JsonConvert.SerializeObject(newAciton);
            LogHelper.Log("转换后的 CmdMst newAciton：" + cmdMstInfo);
            SendCommandBO sendCommandItem = new SendCommandBO();
            sendCommandItem.lineId = newAciton.LineId;
            sendCommandItem.taskNo = newAciton.WmsTskId.ToString();
            sendCommandItem.palletNo = newAciton.PACKAGENO;
            sendCommandItem.bussinessType = newAciton.CmdMode;
            // The branch is chosen by the passed-in command's mode, and the locations come from
            // the reloaded record. Mode "2" goes from Loc to JHSite, mode "5" from Loc to NewLoc,
            // and any other mode leaves both locations unset.
            if (action.CmdMode == "2")
            {
                sendCommandItem.locationFrom = newAciton.Loc;
                sendCommandItem.locationTo = newAciton.JHSite;
            }
            else if (action.CmdMode == "5")
            {
                sendCommandItem.locationFrom = newAciton.Loc;
                sendCommandItem.locationTo = newAciton.NewLoc;
            }
            sendCommandItem.deliveryTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            string requestData = JsonConvert.SerializeObject(sendCommandItem);
            LogHelper.Log("WMS调用WCS发送命令接口,请求参数是：" + requestData);
            // The WCSAPI app setting must exist, since calling ToString on a missing key throws.
            string url = ConfigurationManager.AppSettings["WCSAPI"].ToString();
            string result = new HttpRequestHelper().DoRequest(url, requestData, "");
            LogHelper.Log("WMS调用WCS发送命令接口,返回结果是："+ result);
            // The log record is written before the reply is parsed, so every call is logged with
            // the raw reply in both ERRORMSG and REMARK.
            Base_InterFaceLog interfaceLog = new Base_InterFaceLog() {
                BO = requestData,
                CREATEDATE = DateTime.Now,
                CREATEOWNER = "WMS",
                ERPCODE = "",
                ERRORMSG = "API返回：" + result,
                ID = Guid.NewGuid().ToString(),
                METHODNAME = "SendCommands",
                REMARK = "API返回：" + result,
                TICKETCODE = "",
                TYPEID = "27",
                TYPENAME = "命令下达接口",
            };
            LogHelper.InsertInterFaceLog(interfaceLog);
            BaseReturn re = new BaseReturn();
            // A reply that fails to parse is ignored, and the check below then reads the freshly
            // constructed BaseReturn.
            try
            {
                re = HttpRequestHelper.JSONParse(result);
            }
            catch
            {
            }
            // On success the message is fixed text; otherwise the service's errMsg is passed back
            // to the caller.
            if (re.success)
            {
                errormsg = "发送成功！";
                return true;
            }
            else
            {
                errormsg = re.errMsg;
                return false;
            }
        }

    }
}
