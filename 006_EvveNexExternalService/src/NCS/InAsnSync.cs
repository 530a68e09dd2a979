/*
 * Sends inbound notices to the ERP's WS_INASN_COMPLETE SOAP operation and marks them synced
 * locally once the ERP accepts them. The scheduled pass and the by-id entry both load a notice's
 * unsynced inbound bills, build one INASN request with GetSyncData, and send it through
 * CallMethod. The bills and then the notice are marked synced only when CallMethod returns true,
 * so a rejected or failed call leaves them for a later pass. The by-id entry also checks that the
 * notice exists, that its status allows sending and that bills are pending, and reports why it
 * stopped through its out message.
 */
using EvveNex.ExternalService.NCSServiceReference;
using EvveNex.WMS.DAL.Model;
using EvveNex.WMS.Repository.Base;
using EvveNex.WMS.Repository.RD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.ExternalService.NCS
{
    public class InAsnSync
    {
        #region 入库通知单自动定时抛转
        /// <summary>
        /// Scheduled pass: each notice is sent on its own, so one rejected notice does not block
        /// the others. An exception for one notice is logged, and the pass goes on with the next.
        /// </summary>
        public void InAsnAotoSync()
        {
            InStockRepository inStockRepository = new InStockRepository();
            // The repository decides which notices count as unsynced; a null or empty list ends
            // the pass without any ERP call.
            List<InAsnModel> syncInAsn = inStockRepository.GetUnSyncInAsnList();
            if (syncInAsn != null && syncInAsn.Any())
            {
                foreach (InAsnModel inAsn in syncInAsn)
                {
                    try
                    {
                        // A notice with no pending bills is skipped without a call, since there
                        // would be nothing to mark afterwards.
                        List<InbillModel> unSyncInbills = inStockRepository.GetUnSyncInBillListByAsnId(inAsn.id);
                        if (unSyncInbills != null && unSyncInbills.Any())
                        {
                            bool syncResult = false;
                            // The latest inbound date among the pending bills becomes the document
                            // date; bills dated the 3rd and the 7th send the 7th.
                            DateTime lastDate = unSyncInbills.Max(x => x.dindate);
                            INASN[] requestData = new INASN[] { GetSyncData(inAsn, lastDate) };
                            string outmsg = string.Empty;
                            // The rejection text returned in outmsg is not used here; only the
                            // boolean decides whether marking happens.
                            syncResult = CallMethod(requestData, out outmsg);
                            if (syncResult)
                            {
                                foreach (InbillModel inbill in unSyncInbills)
                                {
                                    // Bills are marked before the notice; if marking throws
                                    // partway, the catch logs it and the notice itself stays
                                    // unsynced.
                                    inStockRepository.UpdateInBillToSynced(inbill.id);
                                }
                                inStockRepository.UpdateInAsnToSynced(inAsn.id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A notice that cannot be built or marked is logged and skipped, and the
                        // pass goes on with the next notice.
                        LogHelper.Log("入库通知单" + inAsn.cticketcode + "抛转出现异常:" + ex.ToString());
                    }
                }
            }
        }
        #endregion

        #region 根据id抛转当前入库通知单
        /// <summary>
        /// Sends one notice on demand and returns true only when the ERP accepted it and all
        /// marking finished; otherwise msg holds the reason.
        /// </summary>
        public bool InAsnSyncById(string id, out string msg)
        {
            msg = string.Empty;
            bool result = false;

            try
            {
                InStockRepository inStockRepository = new InStockRepository();
                InAsnModel inAsn = inStockRepository.GetInAsnById(id);
                if (inAsn == null)
                {
                    msg = "入库通知单不存在！";
                    return result;
                }
                // Only status values "1", "2" and "3" may be sent; any other value, null included,
                // stops here with a message.
                if (inAsn.cstatus != "1" && inAsn.cstatus != "2" && inAsn.cstatus != "3")
                {
                    msg = "当前入库通知单状态下不能执行此操作！";
                    return result;
                }
                List<InbillModel> unSyncInbills = inStockRepository.GetUnSyncInBillListByAsnId(inAsn.id);
                if (unSyncInbills == null || !unSyncInbills.Any())
                {
                    msg = "没有需要抛转的数据！";
                    return result;
                }
                bool syncResult = false;
                DateTime lastDate = unSyncInbills.Max(x => x.dindate);
                INASN requestInData = GetSyncData(inAsn, lastDate);
                string outmsg = string.Empty;
                var requestData = new INASN[] { requestInData };
                syncResult = CallMethod(requestData, out outmsg);
                if (syncResult)
                {
                    foreach (InbillModel inbill in unSyncInbills)
                    {
                        inStockRepository.UpdateInBillToSynced(inbill.id);
                    }
                    inStockRepository.UpdateInAsnToSynced(inAsn.id);
                    result = true;
                }
                else
                {
                    // On rejection the ERP's own message is handed back to the caller unchanged.
                    msg = outmsg;
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, building or marking ends with result false and the
                // full exception text in msg, even after a successful send.
                msg = "抛转出现异常:" + ex.ToString();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Maps a notice and its lines into the ERP request; cerpcode must parse as an integer and
        /// DocDueDate must be set, or this throws to the caller's catch.
        /// </summary>
        private INASN GetSyncData(InAsnModel inAsn, DateTime lastDate)
        {
            INASN inasnModel = new INASN();
            inasnModel.Docentry = Convert.ToInt32(inAsn.cerpcode);
            inasnModel.DocType = "";
            // DocType is the ERP code mapped from the WMS type under the "IN" group; when no
            // mapping exists it stays an empty string.
            TypeMapping typeMapping = new Base_ResourcesRepository().GetMappingByWMSCode("IN", inAsn.itype);
            inasnModel.DocType = typeMapping != null ? typeMapping.ERP_TypeCode : "";
            // Formatting and re-parsing drops the time of day, so a latest bill at 14:30 is sent
            // as 00:00 of the same day.
            inasnModel.DocDate = Convert.ToDateTime(lastDate.ToString("yyyy-MM-dd"));
            inasnModel.DocDueDate = inAsn.DocDueDate.Value;
            inasnModel.WmsNo = inAsn.cticketcode;
            inasnModel.HYNum = string.IsNullOrEmpty(inAsn.HYNum) ? "" : inAsn.HYNum;
            inasnModel.Cardcode = inAsn.cvendercode;
            inasnModel.CardName = inAsn.cvender;
            inasnModel.Slpname = inAsn.Slpname;

            InStockRepository repository = new InStockRepository();
            // Bill lines are loaded by notice id, separately from the unsynced bill list used by
            // the callers.
            List<InBill_DModel> inbillDetails = repository.GetInBillDetailsByAsnId(inAsn.id);
            List<InAsn_DModel> inasnDetails = repository.GetInAsnDetailsByAsnId(inAsn.id);
            // One request line per notice line, in repository order; m is the next free slot.
            INASN_DF[] details = new INASN_DF[inasnDetails.Count];
            int m = 0;
            foreach (var item in inasnDetails)
            {
                INASN_DF detail = new INASN_DF();
                detail.Docentry = Convert.ToInt32(inAsn.cerpcode);
                detail.Docline = Convert.ToInt32(item.cerpcodeline);
                // The base entry and base line are filled only when the line carries those
                // reference values, and each must parse as an integer.
                if (!string.IsNullOrEmpty(item.po_numbername))
                {
                    detail.Baseentry = Convert.ToInt32(item.po_numbername);
                }
                if (!string.IsNullOrEmpty(item.po_linenumbername))
                {
                    detail.Baseline = Convert.ToInt32(item.po_linenumbername);
                }
                detail.Itemcode = item.cinvcode;
                detail.Itemname = item.cinvname;
                detail.Quantity = Convert.ToDouble(item.iquantity.Value);
                // Received quantity sums the bill lines that match both the item code and the ERP
                // line; two lines of 4 and 6 give 10, null quantities are skipped, and no match
                // gives 0.
                var amount_inbound = inbillDetails.Where(x => x.cinvcode == item.cinvcode && x.cerpcodeline == item.cerpcodeline).Sum(x => x.iquantity);
                detail.Quantity_InBound = amount_inbound.HasValue ? Convert.ToDouble(amount_inbound.Value) : 0;
                detail.Whscode = "101";
                details[m] = detail;
                m++;
            }

            inasnModel.Detaile = details;
            return inasnModel;
        }

        /// <summary>
        /// Sends the whole array in one call and turns the reply into a bool: Code "1" means
        /// accepted, and any other code returns false with the ERP's Message in outmsg.
        /// </summary>
        private bool CallMethod(INASN[] requestData, out string outmsg)
        {
            LogHelper.Log("开始调用ERP接口WS_INASN_COMPLETE，请求参数是：" );
            outmsg = string.Empty;
            ReMsg relsult = null;
            try
            {
                MethodSoapClient call = new MethodSoapClient();
                // The reply is stored before Close and logging so that the catch can tell an
                // accepted send from a failed one.
                relsult = call.WS_INASN_COMPLETE(requestData);
                call.Close();
                LogHelper.Log("ERP接口WS_INASN_COMPLETE,返回参数是：" );
                LogHelper.SaveInterFaceLog("","5", "入库确认", "WS_INASN_COMPLETE", requestData, relsult);
                // A null reply makes this check throw, and because relsult is null the catch then
                // reports failure.
                if (relsult.Code == "1")
                {
                    return true;
                }
                else
                {
                    outmsg = relsult.Message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Once the ERP has accepted the notice, a failure in closing or logging afterwards
                // must not report it as unsent, or the next pass would send it again.
                if (relsult != null && relsult.Code == "1")
                {
                    return true;
                }
                outmsg = "抛转入库信息出现异常:" + ex.ToString();
                LogHelper.Log("调用ERP接口WS_INASN_COMPLETE出现异常,错误信息是：" + ex.ToString());
                return false;
            }
        }

    }
}
