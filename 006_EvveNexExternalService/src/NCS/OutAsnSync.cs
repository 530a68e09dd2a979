/*
 * Sends outbound notices to the ERP's WS_OUTASN_COMPLETE SOAP operation and marks them synced
 * locally once the ERP accepts them. The scheduled pass and the by-id entry both load a notice's
 * unsynced outbound bills, build one OutAsnCompletion request with GetSyncData, and send it
 * through CallMethod. The bills and then the notice are marked synced only after CallMethod
 * returns true. The by-id entry adds existence, status and pending-bill checks and returns its
 * reason through the out message.
 */
using EvveNex.ExternalService.NCSServiceReference;
using EvveNex.WMS.DAL.Model;
using EvveNex.WMS.Repository.Base;
using EvveNex.WMS.Repository.OUT;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.ExternalService.NCS
{
    public class OutAsnSync
    {
        #region 出库通知单自动定时抛转
        /// <summary>
        /// Each notice is sent on its own; a rejection, or an exception for that notice, leaves it
        /// and its bills unsynced for the next run, and the pass goes on with the next notice.
        /// </summary>
        public void OutAsnAotoSync()
        {
            OutStockRepository outStockRepository = new OutStockRepository();
            // A null or empty list of unsynced notices ends the pass with no ERP call.
            List<OutAsnModel> syncOutAsn = outStockRepository.GetUnSyncOutAsnList();
            if (syncOutAsn != null && syncOutAsn.Any())
            {
                foreach (OutAsnModel outAsn in syncOutAsn)
                {
                    try
                    {
                        List<OutBillModel> unSyncOutbills = outStockRepository.GetUnSyncOutBillListByAsnId(outAsn.id);
                        // A notice with no pending bills is skipped, since no bill would be marked
                        // after the send.
                        if (unSyncOutbills != null && unSyncOutbills.Any())
                        {
                            bool syncResult = false;
                            // The latest audit time among the pending bills becomes the document
                            // date; if every audit time is null, Max yields null and .Value
                            // throws, so the notice is logged and skipped.
                            DateTime lastDate = unSyncOutbills.Max(x => x.daudittime).Value;
                            OutAsnCompletion[] requestData = new OutAsnCompletion[] { GetSyncData(outAsn,lastDate) };
                            string outmsg = string.Empty;
                            // The rejection text returned in outmsg is not used here; only the
                            // boolean decides whether marking happens.
                            syncResult = CallMethod(requestData, out outmsg);
                            if (syncResult)
                            {
                                foreach (OutBillModel outbill in unSyncOutbills)
                                {
                                    // Bills are marked before the notice, so a failure partway
                                    // leaves the notice unsynced and logged by the catch.
                                    outStockRepository.UpdateOutBillToSynced(outbill.id);
                                }
                                outStockRepository.UpdateOutAsnToSynced(outAsn.id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A notice that cannot be built or marked is logged and skipped, and the
                        // pass goes on with the next notice.
                        LogHelper.Log("出库通知单" + outAsn.cticketcode + "抛转出现异常:" + ex.ToString());
                    }
                }
            }
        }
        #endregion


        #region 根据id抛转当前出库通知单
        /// <summary>
        /// Sends one outbound notice on demand and returns true only when the ERP accepted it and
        /// all marking finished; otherwise msg explains why.
        /// </summary>
        public bool OutAsnSyncById(string id, out string msg)
        {
            msg = string.Empty;
            bool result = false;

            try
            {
                OutStockRepository outStockRepository = new OutStockRepository();
                OutAsnModel outAsn = outStockRepository.GetOutAsnById(id);
                if (outAsn == null)
                {
                    msg = "出库通知单不存在！";
                    return result;
                }
                // Only status values "1", "2" and "3" are accepted; any other value, null
                // included, returns with a message.
                if (outAsn.cstatus != "1" && outAsn.cstatus != "2" && outAsn.cstatus != "3")
                {
                    msg = "当前出库通知单状态下不能执行此操作！";
                    return result;
                }
                List<OutBillModel> unSyncOutbills = outStockRepository.GetUnSyncOutBillListByAsnId(outAsn.id);
                if (unSyncOutbills == null || !unSyncOutbills.Any())
                {
                    msg = "没有需要抛转的数据！";
                    return result;
                }
                bool syncResult = false;
                // This path takes the latest dindate of the pending bills as the document date.
                DateTime lastDate = unSyncOutbills.Max(x => x.dindate);
                OutAsnCompletion requestsinData = GetSyncData(outAsn,lastDate);
                string outmsg = string.Empty;
                OutAsnCompletion[] requestData = new OutAsnCompletion[] { requestsinData };
                syncResult = CallMethod(requestData, out outmsg);
                if (syncResult)
                {
                    foreach (OutBillModel outbill in unSyncOutbills)
                    {
                        outStockRepository.UpdateOutBillToSynced(outbill.id);
                    }
                    outStockRepository.UpdateOutAsnToSynced(outAsn.id);
                    result = true;
                }
                else
                {
                    // The ERP's rejection message is passed back to the caller as is.
                    msg = outmsg;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one raised while marking after a successful send,
                // yields false with the full exception text in msg.
                msg = "抛转出现异常:" + ex.ToString();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Maps an outbound notice and its lines into the ERP request; cerpcode must parse as an
        /// integer and DocDueDate must have a value, or this throws.
        /// </summary>
        private OutAsnCompletion GetSyncData(OutAsnModel outAsn, DateTime lastDate)
        {
            OutAsnCompletion outaasnModel = new OutAsnCompletion();
            OutStockRepository repository = new OutStockRepository();
            outaasnModel.Docentry = Convert.ToInt32(outAsn.cerpcode);
            outaasnModel.DocType = "";
            // The numeric itype is turned into a string to look up the ERP type under the "OUT"
            // group; with no mapping DocType is empty.
            TypeMapping typeMapping = new Base_ResourcesRepository().GetMappingByWMSCode("OUT", outAsn.itype.ToString());
            outaasnModel.DocType = typeMapping != null ? typeMapping.ERP_TypeCode : "";
            // Formatting and re-parsing keeps only the date, so a latest time of 09:15 is sent as
            // midnight of that day.
            outaasnModel.Docdate = Convert.ToDateTime(lastDate.ToString("yyyy-MM-dd"));
            outaasnModel.DocDueDate = outAsn.DocDueDate.Value;
            outaasnModel.WmsNo = outAsn.cticketcode;
            outaasnModel.HYNum = string.IsNullOrEmpty(outAsn.HYNum) ? "" : outAsn.HYNum;
            outaasnModel.Cardcode = outAsn.cclientcode;
            outaasnModel.CardName = outAsn.cclient;
            // Outbound bill lines are loaded by notice id, separately from the unsynced bill list
            // used by the callers.
            List<OutBill_DModel> outbillDetails = repository.GetOutBillDetailsByAsnId(outAsn.id);
            List<OutAsn_DModel> outasnDetails = repository.GetOutAsnDetailsByAsnId(outAsn.id);
            // The array holds one request line per notice line, filled in repository order through
            // m.
            OutAsnCompletionLine[] details = new OutAsnCompletionLine[outasnDetails.Count];
            int m = 0;
            foreach (var item in outasnDetails)
            {
                OutAsnCompletionLine detail = new OutAsnCompletionLine();
                detail.Docentry = Convert.ToInt32(outAsn.cerpcode);
                detail.Docline = Convert.ToInt32(item.cerpcodeline);
                // The base entry comes from cso and is set only when cso is non-empty; a
                // non-numeric value throws.
                if (!string.IsNullOrEmpty(item.cso))
                {
                    detail.Baseentry = Convert.ToInt32(item.cso);
                }
                // The base line is filled only when isoline has a value.
                if (item.isoline.HasValue)
                {
                    detail.Baseline = Convert.ToInt32(item.isoline.Value);
                }
                detail.Itemcode = item.cinvcode;
                detail.Itemname = item.cinvname;
                detail.Quantity = Convert.ToDouble(item.iquantity);
                // Shipped quantity sums the bill lines that match both the item code and the ERP
                // line; lines of 2 and 5 give 7, and no match gives 0.
                decimal amount_inbound = outbillDetails.Where(x => x.cinvcode == item.cinvcode && x.cerpcodeline == item.cerpcodeline).Sum(x => x.iquantity);
                detail.Quantity_InBound = Convert.ToDouble(amount_inbound);
                detail.Whscode = "101";
                details[m] = detail;
                m++;
            }

            outaasnModel.Detaile = details;
            return outaasnModel;
        }

        /// <summary>
        /// Makes one SOAP call for the array and returns true only for reply Code "1"; any other
        /// code returns false with the ERP's Message in outmsg.
        /// </summary>
        private bool CallMethod(OutAsnCompletion[] requestData, out string outmsg)
        {
            LogHelper.Log("开始调用ERP接口WS_OUTASN_COMPLETE，请求参数是：");
            outmsg = string.Empty;
            ReMsg relsult = null;
            try
            {
                MethodSoapClient call = new MethodSoapClient();
                // The reply is stored before Close and logging so that the catch can still
                // recognise an accepted send.
                relsult = call.WS_OUTASN_COMPLETE(requestData);
                call.Close();
                LogHelper.Log("ERP接口WS_OUTASN_COMPLETE,返回参数是：");
                LogHelper.SaveInterFaceLog("", "8", "出库确认", "WS_OUTASN_COMPLETE", requestData, relsult);
                // A null reply throws here, and because relsult is null the catch then returns
                // false.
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
                outmsg = "抛转出库信息出现异常:" + ex.ToString();
                LogHelper.Log("调用ERP接口WS_OUTASN_COMPLETE出现异常,错误信息是：" + ex.ToString());
                return false;
            }
        }

    }
}
