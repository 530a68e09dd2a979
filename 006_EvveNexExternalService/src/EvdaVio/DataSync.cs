/*
 * Pulls customers, materials, stock and inbound and outbound notices from the ERP into WMS tables.
 * A job or manual method names a case, and Interface_EvdaVio reads config and type mappings and
 * takes the start time from the newest run-time record. It then has XMLHelper build and send the
 * request and hands the reply to the matching WS_ method. Each WS_ method checks rows in turn,
 * saves accepted rows one by one, collects messages for rejected ones and writes a log row through
 * InsertErrorMsg. Unless an exception stops it, it also writes a run-time record that sets the
 * next start time.
 */
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvveNex.ASRS.Business;
using System.Configuration;
using System.Xml.Linq;
using DateTime = System.DateTime;

namespace EvveNex.ExternalService.EvdaVio
{
    /// <summary>
    /// ERP数据同步接口
    /// </summary>
    public class DataSync
    {
        #region 消息应用
        /// <summary>
        /// 全部入库接口-手工执行
        /// </summary>
        /// <returns></returns>
        public string SyncINASNManual()
        {
            // Returns "0" only when both cases report status 0. Otherwise it returns the
            // description of the first case whose status is 1. Trace: finished-goods inbound
            // reports 0 and other inbound reports 1 with description D, so D is returned. If the
            // first reply has a status that is neither 0 nor 1, that text is returned as it is and
            // the second reply is never read, though the second case still runs and saves its
            // rows.
            string result = "";
            string strStatus = "0";
            string dealResult = "";
            //成品入库
            result = Interface_EvdaVio("WS_PDTINASN_U8");
            strStatus = XMLHelper.GetXMLInfo(result, "status");
            // Every failure reply built by XMLHelper.ReturnMSG in this class has status 1, and
            // success has status 0. The description replaces the status so the caller sees the
            // reason text rather than the bare code.
            if (strStatus == "1")
            {
                dealResult = XMLHelper.GetXMLInfo(result, "description");
                strStatus = dealResult;
            }

            // Each WS_ method disposes the context it is handed through its using block, so the
            // field is replaced here before the second call to Interface_EvdaVio reads from it.
            context = new ASRS.DAL.DBContext();

            //其他入库
            result = Interface_EvdaVio("WS_OTHERINASN_U8");
            // This is read only while the first case succeeded, so the first failure reason wins
            // over anything the second case reports.
            if (strStatus == "0")
            {
                strStatus = XMLHelper.GetXMLInfo(result, "status");
                if (strStatus == "1")
                {
                    dealResult = XMLHelper.GetXMLInfo(result, "description");
                    strStatus = dealResult;
                }
            }
            return strStatus;
        }

        /// <summary>
        /// 全部出库接口-手工执行
        /// </summary>
        /// <returns></returns>
        public string SyncOutManual()
        {
            // Runs sales outbound first, then other outbound, and combines them by the same rule
            // as the inbound method. The result is "0" when both succeed, otherwise the first
            // failing description, or an unexpected first status returned as is.
            string result = "";
            string strStatus = "0";
            string dealResult = "";
            //销售出库
            result = Interface_EvdaVio("WS_SALESOUTASN_U8");
            strStatus = XMLHelper.GetXMLInfo(result, "status");
            if (strStatus == "1")
            {
                dealResult = XMLHelper.GetXMLInfo(result, "description");
                strStatus = dealResult;
            }

            // Without this, the second Interface_EvdaVio call would start by querying SYS_CONFIG
            // on the context that the first call's WS_ method disposed.
            context = new ASRS.DAL.DBContext();

            //其他出库
            result = Interface_EvdaVio("WS_OTHEROUTASN_U8");
            // By this point the other-outbound case has already run and stored its rows. This
            // block only decides which message the caller receives.
            if (strStatus == "0")
            {
                strStatus = XMLHelper.GetXMLInfo(result, "status");
                if (strStatus == "1")
                {
                    dealResult = XMLHelper.GetXMLInfo(result, "description");
                    strStatus = dealResult;
                }
            }
            return strStatus;
        }


        /// <summary>
        /// Job entry point with no return value. The reply only reaches the text log, so a failure
        /// that Interface_EvdaVio returns before any WS_ method runs leaves no row in
        /// BASE_INTERFACELOG.
        /// </summary>
        public void SyncCUSTOMER()
        {
            string result = Interface_EvdaVio("WS_CUSTOMER_U8");
            LogHelper.Log("JOB_客户接口WS_CUSTOMER_U8返回结果为：----" + result);
        }



        /// <summary>
        /// For this case Interface_EvdaVio also needs an active PART_TYPE mapping for WMS code 2
        /// before it contacts the ERP. When none exists it stops with a failure reply.
        /// </summary>
        public void SyncMATERIAL()
        {
            string result = Interface_EvdaVio("WS_MATERIAL_U8");
            LogHelper.Log("JOB_物料接口WS_MATERIAL_U8返回结果为：----" + result);
        }



        /// <summary>
        /// Shares its case name with SyncINASNManual. Both read and write the run-time records
        /// keyed by that name, so a run from either one moves the start time of the other.
        /// </summary>
        public void SyncPDTINASN()
        {
            string result = Interface_EvdaVio("WS_PDTINASN_U8");
            LogHelper.Log("JOB_成品入库接口WS_PDTINASN_U8返回结果为：----" + result);
        }

        /// <summary>
        /// The ERP request for this case is limited to the ERP codes of the active inbound mappings
        /// for WMS code 1110.
        /// </summary>
        public void SyncOTHERINASN()
        {
            string result = Interface_EvdaVio("WS_OTHERINASN_U8");
            LogHelper.Log("JOB_其他入库接口WS_OTHERINASN_U8返回结果为：----" + result);
        }

        /// <summary>
        /// Sales outbound. The request lists the ERP codes of the active outbound mappings for WMS
        /// code 202.
        /// </summary>
        public void SyncSALESOUTASN()
        {
            string result = Interface_EvdaVio("WS_SALESOUTASN_U8");
            LogHelper.Log("JOB_销售出库接口WS_SALESOUTASN_U8返回结果为：----" + result);
        }

        /// <summary>
        /// Other outbound. The request lists the ERP codes of the active outbound mappings for WMS
        /// code 206.
        /// </summary>
        public void SyncOTHEROUTASN()
        {
            string result = Interface_EvdaVio("WS_OTHEROUTASN_U8");
            LogHelper.Log("JOB_其他出库接口WS_OTHEROUTASN_U8返回结果为：----" + result);
        }



        /// <summary>
        /// Stock sync. Every accepted ERP row is appended to TEMP_STOCK_CHECK as a new record, and
        /// a count above the configured page size is fetched in batches.
        /// </summary>
        public void SyncSTOCK()
        {
            string result = Interface_EvdaVio("WS_STOCK_U8");
            LogHelper.Log("JOB_库存接口WS_STOCK_U8返回结果为：----" + result);
        }
        #endregion

        /// <summary>
        /// Shared by Interface_EvdaVio and each WS_ method. Each WS_ method assigns a new instance
        /// and disposes it, so this field never outlives one WS_ call.
        /// </summary>
        private ASRS.DAL.DBContext context = new ASRS.DAL.DBContext();

        /// <summary>
        /// 基础数据接口主方法
        /// </summary>
        /// <param name="caseName">调用封装的WS名称，必须参数</param>
        public string Interface_EvdaVio(string caseName)
        {
            // Runs one case end to end and returns an XML reply from XMLHelper.ReturnMSG. That
            // reply is either a setup failure produced here or the reply of the WS_ method that
            // stored the rows. The steps run in a fixed order: page size, warehouse mapping, case
            // mapping, start time, ERP fetch, dispatch. The first query uses the context field, so
            // that field must hold a live context when the call starts.
            string result = string.Empty;
            string wareHouseType = "";
            string partType = "";
            string erpcRdCode = "";
            // Set once a batch has been handed to a WS_ method inside the paging loop. This stops
            // the dispatch switch further down from running the same case a second time.
            bool isSpecial = false;//是否数据量较大对应的分批处理

            // Used when config 010001 is absent. It is the number of rows per ERP request for
            // customers, materials and stock, and the page size passed with notice requests.
            int paramPagesize = 50;

            ASRS.DAL.SYS_CONFIG sys = context.SYS_CONFIG.Where(x => x.code == "010001").FirstOrDefault();
            if (sys != null)
            {
                // Convert.ToInt32 throws on text that is not a whole number, and nothing here
                // catches it. A null config_value converts to 0.
                paramPagesize = Convert.ToInt32(sys.config_value);
            }

            string interfacelstrundate = "";
            // The ERP warehouse code mapped from WMS code XL goes into every request built below,
            // for every case. An active WareHouse_Type mapping for XL is therefore required even
            // for customers and materials.
            BASE_TypeMapping wareHouseTypeModel = context.BASE_TypeMapping.Where(x => x.WMS_TypeCode == "XL" && x.CStatus == "0" && x.type == "WareHouse_Type").FirstOrDefault();
            if (wareHouseTypeModel != null)
            {
                wareHouseType = wareHouseTypeModel.ERP_TypeCode;
            }
            else
            {
                // Returned before the ERP is contacted. No log row and no run-time record are
                // written, so the next run keeps the same start time.
                result = XMLHelper.ReturnMSG("", "1", "WMS中没有配置仓库Mapping关系!");
                return result;
            }

            // Only the material case looks up a part type. For every other case partType stays
            // empty when it is passed to the request builders.
            if (caseName == "WS_MATERIAL_U8")
            {
                BASE_TypeMapping partTypeModel = context.BASE_TypeMapping.Where(x => x.WMS_TypeCode == "2" && x.CStatus == "0" && x.type == "PART_TYPE").FirstOrDefault();
                if (partTypeModel != null)
                {
                    // partType goes into both the count request and the data requests for
                    // materials.
                    partType = partTypeModel.ERP_TypeCode;
                }
                else
                {
                    result = XMLHelper.ReturnMSG("", "1", "WMS中没有配置成品料Mapping关系!");
                    return result;
                }
            }
            else if (caseName == "WS_PDTINASN_U8")
            {
                // Every active inbound mapping for WMS code 46 adds its ERP code, so several ERP
                // document types can feed this one WMS inbound type.
                List<BASE_TypeMapping> mappingList1 = context.BASE_TypeMapping.Where(x => x.WMS_TypeCode == "46" && x.CStatus == "0" && x.type == "IN").ToList();

                if (mappingList1 != null && mappingList1.Count() > 0)
                {
                    mappingList1.ForEach(x =>
                    {
                        // Builds a quoted, comma-separated list for the ERP filter. Mappings with
                        // ERP codes A and B give 'A','B' once TrimEnd below removes the trailing
                        // comma.
                        erpcRdCode = erpcRdCode + "'" + x.ERP_TypeCode + "',";

                    });
                    erpcRdCode = erpcRdCode.TrimEnd(new char[] { ',' });
                }
                else
                {
                    // With no mapping the list would be empty, so the case stops here with a
                    // failure reply and nothing is fetched.
                    result = XMLHelper.ReturnMSG("", "1", "WMS中没有配置成品入库Mapping关系!");
                    return result;
                }
            }
            else if (caseName == "WS_OTHERINASN_U8")
            {
                // Builds the list the same way as for finished goods, here from the active inbound
                // mappings for WMS code 1110.
                List<BASE_TypeMapping> mappingList1 = context.BASE_TypeMapping.Where(x => x.WMS_TypeCode == "1110" && x.CStatus == "0" && x.type == "IN").ToList();

                if (mappingList1 != null && mappingList1.Count() > 0)
                {
                    mappingList1.ForEach(x =>
                    {
                        erpcRdCode = erpcRdCode + "'" + x.ERP_TypeCode + "',";
                    });
                    erpcRdCode = erpcRdCode.TrimEnd(new char[] { ',' });
                }
                else
                {
                    result = XMLHelper.ReturnMSG("", "1", "WMS中没有配置其他入库Mapping关系!");
                    return result;
                }
            }
            else if (caseName == "WS_SALESOUTASN_U8")
            {
                // Outbound mappings have type OUT. WMS code 202 selects the ERP codes for the
                // sales-outbound case.
                List<BASE_TypeMapping> mappingList1 = context.BASE_TypeMapping.Where(x => x.WMS_TypeCode == "202" && x.CStatus == "0" && x.type == "OUT").ToList();

                if (mappingList1 != null && mappingList1.Count() > 0)
                {
                    mappingList1.ForEach(x =>
                    {
                        erpcRdCode = erpcRdCode + "'" + x.ERP_TypeCode + "',";

                    });
                    erpcRdCode = erpcRdCode.TrimEnd(new char[] { ',' });
                }
                else
                {
                    result = XMLHelper.ReturnMSG("", "1", "WMS中没有配置销售出库Mapping关系!");
                    return result;
                }
            }
            else if (caseName == "WS_OTHEROUTASN_U8")
            {
                // Other outbound uses WMS code 206 under type OUT and builds the list the same
                // way.
                List<BASE_TypeMapping> mappingList1 = context.BASE_TypeMapping.Where(x => x.WMS_TypeCode == "206" && x.CStatus == "0" && x.type == "OUT").ToList();

                if (mappingList1 != null && mappingList1.Count() > 0)
                {
                    mappingList1.ForEach(x =>
                    {
                        erpcRdCode = erpcRdCode + "'" + x.ERP_TypeCode + "',";

                    });

                    erpcRdCode = erpcRdCode.TrimEnd(new char[] { ',' });
                }
                else
                {
                    result = XMLHelper.ReturnMSG("", "1", "WMS中没有配置其他出库Mapping关系!");
                    return result;
                }
            }




            // The fallback value when there is no previous run record and config 900001 is
            // missing: 1900-01-01, the date SQL Server reads a blank date as, so the ERP query
            // takes every row and the WS_ methods can parse it.
            interfacelstrundate = "1900-01-01 00:00:00.000";
            // 从WMS中获取上次执行的时间
            var baseInterface_RunTime = context.Base_Interface_RunTime.Where(x => x.CDEFINE1 == caseName.Trim()).OrderByDescending(x => x.RUNTIME).FirstOrDefault();
            // The newest RUNTIME recorded under this case name starts the window for this run. WS_
            // methods write that record at the end of each run that raised no exception. When no
            // record has a RUNTIME, config 900001 supplies a start date instead.
            if (baseInterface_RunTime != null && baseInterface_RunTime.RUNTIME != null)
            {
                // 如果日期数据不为空，接口开始 --日期格式，如果是字符串的话请按此日期格式化成字符串然后传输
                interfacelstrundate = baseInterface_RunTime.RUNTIME.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                //如果为空，则从指定的日期开始，没有配置为开始之前 
                ASRS.DAL.SYS_CONFIG sys2 = context.SYS_CONFIG.Where(x => x.code == "900001").FirstOrDefault();
                // Config 900001 holds a date alone, and midnight is appended to it. The result
                // must be text that DateTime.Parse accepts, because every WS_ method parses it
                // before its try block.
                if (sys2 != null)
                {
                    interfacelstrundate = sys2.config_value + " 00:00:00.000";
                }
            }


            string xml = "";


            string xmlResult = "";

            //分批处理程序
            if (caseName == "WS_STOCK_U8" || caseName == "WS_CUSTOMER_U8" || caseName == "WS_MATERIAL_U8")
            {
                // Customers, materials and stock ask for a row count first. The count request is
                // built from the same start time, warehouse code and part type as the data
                // requests.
                string countXml = XMLHelper.processCountXML(caseName, interfacelstrundate, wareHouseType, partType);
                string qResult = XMLHelper.GetERPXML(countXml);
                int count = XMLHelper.GetCountInfo(qResult);
                // Returning here writes neither a log row nor a run-time record, so a run that
                // finds nothing leaves the start time unchanged.
                if (count == 0)
                {
                    result = XMLHelper.ReturnMSG("", "1", "请求信息格式不正确或者当前没有满足条件的数据！");
                    return result;

                }

                // The test is strictly greater. With page size 50, a count of 50 is fetched in one
                // request, while 51 is split into batches.
                if (count > paramPagesize)
                {
                    int[] startArr;
                    int[] endArr;
                    // Fills parallel arrays of first and last row numbers. Entry i of both arrays
                    // describes one request.
                    XMLHelper.GetGroupByCount(count, paramPagesize, out startArr, out endArr);

                    // Each batch goes through a WS_ method on its own, with a fresh context, its
                    // own log row and its own run-time record. result keeps only the reply of the
                    // last batch that reached a WS_ method, so a failure in an earlier batch shows
                    // only in its log rows.
                    for (int i = 0; i < startArr.Length; i++)
                    {
                        // Builds the request for the rows described by entry i of the two arrays.
                        // The start time, warehouse code and part type are the same for every
                        // batch.
                        xml = XMLHelper.processXML(caseName, startArr[i], endArr[i], true, interfacelstrundate, wareHouseType, partType);

                        try
                        {
                            // 处理时间，返回处理结果   
                            if (caseName == "WS_CUSTOMER_U8")
                            {
                                // isSpecial is set only after the fetch returns. If GetERPXML
                                // throws for every batch, the flag stays false and result stays
                                // empty, so the switch below passes the last xmlResult to the WS_
                                // method once more.
                                xmlResult = XMLHelper.GetERPXML(xml);
                                isSpecial = true;
                                result = WS_CUSTOMER_U8(xmlResult, interfacelstrundate);
                            }
                            else if (caseName == "WS_MATERIAL_U8")
                            {
                                xmlResult = XMLHelper.GetERPXML(xml);
                                isSpecial = true;
                                result = WS_MATERIAL_U8(xmlResult, interfacelstrundate);
                            }
                            else if (caseName == "WS_STOCK_U8")
                            {
                                xmlResult = XMLHelper.GetERPXML(xml);
                                isSpecial = true;
                                result = WS_STOCK_U8(xmlResult, interfacelstrundate);
                            }
                        }
                        catch (Exception ex)
                        {

                            // xmlResult is replaced by a status 1 reply. That reply, not the
                            // failed request, is what the text log and the log row store as the
                            // request XML.
                            xmlResult = XMLHelper.ReturnMSG("", "1", "保存失败！");
                            string modValue = "";
                            string modName = "";
                            // The type id and name match the ones the WS_ method uses for the same
                            // case, so batch exceptions fall into the same log category as its own
                            // rows.
                            if (caseName == "WS_CUSTOMER_U8")
                            {
                                modValue = "1";
                                modName = "客户信息";
                            }
                            else if (caseName == "WS_MATERIAL_U8")
                            {
                                modValue = "2";
                                modName = "物料信息";
                            }
                            else if (caseName == "WS_STOCK_U8")
                            {
                                modValue = "3";
                                modName = "库存信息";
                            }
                            LogHelper.Log("发生异常：分批处理数据遇到异常:" + ex.ToString() + "传入的参数位为：" + xmlResult);

                            // The context field is passed along, but InsertErrorMsg writes through
                            // SqlDBHelp, so it does not matter whether that context is still open.
                            InsertErrorMsg(context, "发生异常：分批处理数据遇到异常" + ex.ToString(), caseName, "保存" + modName + "失败", "", modValue, modName, xmlResult);
                        }
                    }
                }
                else
                {
                    // At or below the page size, one unbatched request is made. The WS_ method
                    // then runs in the switch below with isSpecial still false.
                    xml = XMLHelper.processXML(caseName, 0, 0, false, interfacelstrundate, wareHouseType, partType);
                    xmlResult = XMLHelper.GetERPXML(xml);
                }
            }
            else
            {
                // Notice cases send a single request that carries the page size and the quoted ERP
                // code list. They are never split into batches here.
                xml = XMLHelper.processXMLNew(caseName, paramPagesize, true, interfacelstrundate, wareHouseType, partType, erpcRdCode);
                xmlResult = XMLHelper.GetERPXML(xml);
            }

            // This is empty only when no batch reached a WS_ method or no batching took place. A
            // reply from a completed batch is returned unchanged.
            if (string.IsNullOrEmpty(result))
            {
                // 处理时间，返回处理结果   
                switch (caseName)
                {
                    case "WS_CUSTOMER_U8":
                        if (!isSpecial)
                        {
                            result = WS_CUSTOMER_U8(xmlResult, interfacelstrundate);
                        }
                        break;
                    case "WS_MATERIAL_U8":
                        if (!isSpecial)
                        {
                            result = WS_MATERIAL_U8(xmlResult, interfacelstrundate);
                        }
                        break;
                    // Notice cases are never batched, so they always dispatch here.
                    case "WS_PDTINASN_U8":
                        result = WS_PDTINASN_U8(xmlResult, interfacelstrundate);
                        break;
                    case "WS_OTHERINASN_U8":
                        result = WS_OTHERINASN_U8(xmlResult, interfacelstrundate);
                        break;
                    case "WS_SALESOUTASN_U8":
                        result = WS_SALESOUTASN_U8(xmlResult, interfacelstrundate);
                        break;
                    case "WS_OTHEROUTASN_U8":
                        result = WS_OTHEROUTASN_U8(xmlResult, interfacelstrundate);
                        break;
                    case "WS_STOCK_U8":
                        if (!isSpecial)
                        {
                            result = WS_STOCK_U8(xmlResult, interfacelstrundate);
                        }
                        break;
                    // An unknown case name gets here only after the warehouse mapping lookup, the
                    // start-time lookup and an ERP request have already been made with it.
                    default:
                        result = XMLHelper.ReturnMSG("", "1", "XML模版不正确");
                        break;
                }

            }



            // The value returned is whichever reply was set last: a setup failure, the last
            // batch's reply, or the reply of the dispatched WS_ method.
            return result;
        }

        /// <summary>
        /// 基础数据_新增或修改客户WebService方法
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_CUSTOMER_U8(string xml, string interfacelstrundate)
        {
            // Inserts or updates BASE_CLIENT rows keyed by the trimmed cCusCode of each ERP row.
            // The reply is status 0 when no row was rejected, status 1 listing every rejection
            // otherwise, and status 1 with a generic text after an exception. A new context
            // replaces the field, and the using block disposes it on exit.
            context = new ASRS.DAL.DBContext();
            string result = "";
            // The whole reply XML goes to the text log before any check, so rejected input can be
            // read back from there.
            LogHelper.Log("新增客户接口WS_CUSTOMER_U8收到请求,请求参数为：----" + xml);
            using (DBContext modContext = context)
            {
                int num = 0;
                // Parsed outside the try, so a start time that DateTime.Parse rejects throws out
                // of this method instead of becoming a status 1 reply.
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {

                    // Gives one element per ERP row. A null result and an empty one are handled
                    // the same way below.
                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);

                    // strCheck collects one message per rejected row, in row order, for example
                    // two messages starting with row numbers 2 and 5. Any text left in it at the
                    // end makes the whole reply status 1, even when other rows were saved.
                    string strCheck = string.Empty;
                    if (lines != null && lines.Any())
                    {
                        // strCheck is still empty at this point, so this branch always runs when
                        // rows exist.
                        if (string.IsNullOrEmpty(strCheck))
                        {
                            // The next start time becomes the current clock as soon as rows exist,
                            // not any ERP timestamp.
                            runTime = DateTime.Now;
                            foreach (var row in lines)
                            {
                                // Runs before each row. Edits that a previous rejected row made to
                                // a loaded client are discarded before this row reads the database
                                // again.
                                UndoRejectedChanges(modContext);
                                // num starts at 1 and counts every row reached, rejected or not.
                                // Messages and exception logs use it to give the row's position in
                                // the reply.
                                num++;
                                bool isAdd = true;

                                // Descendants finds the element at any depth below the row, and
                                // only its first match is used. Every field below is read the same
                                // way.
                                XElement cCusCode = row.Descendants("cCusCode").FirstOrDefault();
                                if (cCusCode != null)
                                {
                                    // Matched on cclientid equal to the trimmed code. A match
                                    // makes the row an update that keeps the stored code.
                                    BASE_CLIENT modClient = modContext.BASE_CLIENT
                                        .Where(x => x.cclientid == cCusCode.Value.Trim()).FirstOrDefault();
                                    if (modClient == null)
                                    {
                                        modClient = new BASE_CLIENT();
                                        modClient.id = System.Guid.NewGuid().ToString();
                                    }
                                    else
                                    {
                                        isAdd = false;
                                    }

                                    #region MyRegion

                                    if (cCusCode != null)
                                    {
                                        // Code checks apply only to new clients, because an
                                        // existing client's stored code is never rewritten here.
                                        if (isAdd)
                                        {
                                            if (string.IsNullOrEmpty(cCusCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据客户编码不能为空!";
                                                // continue skips saving this row and moves on to the
                                                // next one.
                                                continue;
                                            }
                                            // Lengths are counted in Encoding.Default bytes, not
                                            // characters, so text with non-ASCII characters can
                                            // reach a limit with fewer characters than the limit
                                            // number. Every length limit in this class is counted
                                            // this way.
                                            if (System.Text.Encoding.Default.GetBytes(cCusCode.Value.Trim()).Length > 30)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据客户编码长度不能超过30!";
                                                continue;
                                            }
                                            modClient.cclientid = cCusCode.Value.Trim();
                                        }
                                    }
                                    XElement cCusName = row.Descendants("cCusName").FirstOrDefault();
                                    if (cCusName != null)
                                    {
                                        // The name is required for new and existing clients alike.
                                        // The else branch below rejects a row with no name
                                        // element.
                                        if (string.IsNullOrEmpty(cCusName.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户名称不能为空!";
                                            continue;
                                        }
                                        // The name may be at most 240 bytes.
                                        if (System.Text.Encoding.Default.GetBytes(cCusName.Value.Trim()).Length > 240)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户名称长度不能超过240!";
                                            continue;
                                        }
                                        modClient.cclientname = cCusName.Value.Trim();
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据客户名称不能为空!";
                                        continue;
                                    }

                                    XElement cCusMnemCode = row.Descendants("cCusMnemCode").FirstOrDefault();
                                    if (cCusMnemCode != null)
                                    {
                                        // Optional mnemonic code of at most 50 bytes. Without the
                                        // element the alias is cleared to empty, even on an
                                        // existing client.
                                        if (System.Text.Encoding.Default.GetBytes(cCusMnemCode.Value.Trim()).Length > 50)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据助记码长度不能超过50!";
                                            continue;
                                        }
                                        modClient.calias = cCusMnemCode.Value.Trim();
                                    }
                                    else
                                    {
                                        modClient.calias = "";
                                    }
                                    // Every saved client gets status 0, which is the status the
                                    // notice methods require when they look up a customer.
                                    modClient.cstatus = "0";

                                    #endregion

                                    #region 保存数据
                                    // New clients get creation and update stamps with owner ERP
                                    // and are saved at once, with one SaveChanges per row.
                                    if (isAdd)
                                    {
                                        modClient.createtime = DateTime.Now;
                                        modClient.createowner = "ERP";
                                        // The update stamp copies the creation stamp, so both hold
                                        // the same moment.
                                        modClient.lastupdatetime = modClient.createtime;
                                        modClient.lastupdateowner = "ERP";
                                        modContext.BASE_CLIENT.Add(modClient);
                                        modContext.SaveChanges();
                                    }
                                    else
                                    {
                                        modClient.lastupdatetime = DateTime.Now;
                                        modClient.lastupdateowner = "ERP";
                                        // The client came from this same context and is already
                                        // tracked, so Attach leaves it as it is. Forcing the state
                                        // to Modified writes every column in the update.
                                        modContext.BASE_CLIENT.Attach(modClient);
                                        modContext.Entry(modClient).State = System.Data.Entity.EntityState.Modified;
                                        modContext.SaveChanges();
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // A row without cCusCode ends the loop with break. Rows after
                                    // it in the same reply are not read.
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }
                            }
                            // Discards the edits of a last rejected row before the log and
                            // run-time saves below, which use the same context.
                            UndoRejectedChanges(modContext);
                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    // Success and failure both produce a log row holding the full request XML.
                    // Only the message and the method description differ.
                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        // Customer log rows have type id 1. The other methods use 2 to 7, in the
                        // order material, stock, finished-goods inbound, other inbound, sales
                        // outbound, other outbound.
                        InsertErrorMsg(modContext, strCheck, "WS_CUSTOMER_U8", "保存客户信息失败", "", "1", "客户信息", xml);
                    }
                    else
                    {
                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_CUSTOMER_U8", "保存客户信息成功", "", "1", "客户信息", xml);
                    }
                    #region 写入运行日志

                    // Written after full success and after rejected rows alike; only an exception
                    // skips it. Interface_EvdaVio reads the newest RUNTIME under CDEFINE1
                    // WS_CUSTOMER_U8 as the next start.
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_CUSTOMER_U8_客户接口";
                    // Holds the clock time when rows arrived, otherwise the unchanged start time,
                    // so an empty reply does not move the window.
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_CUSTOMER_U8";
                    mod.REMARK = "WS_CUSTOMER_U8_客户接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {

                    // No run-time record is written on this path, so the next run reuses the same
                    // start time. Rows saved before the exception stay saved.
                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_CUSTOMER_U8", "保存客户信息失败", "", "1", "客户信息", xml);
                }

            }

            LogHelper.Log("新增客户接口WS_CUSTOMER_U8返回结果为：----" + result);
            return result;
        }

        /// <summary>
        /// 基础数据_新增或修改物料WebService方法
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_MATERIAL_U8(string xml, string interfacelstrundate)
        {
            // Inserts or updates BASE_PART rows keyed by the trimmed cInvCode, through a
            // GenericRepository built on this method's own context. For each new part it also
            // requests a zero-quantity area record through CommonHelp. The rules for the reply,
            // the log row and the run time are the same as in the customer method, with type id 2.
            context = new ASRS.DAL.DBContext();
            string result = "";
            LogHelper.Log("新增物料接口WS_MATERIAL_U8收到请求,请求参数为：----" + xml);

            using (DBContext modContext = context)
            {
                int num = 0;
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {

                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);

                    // Built on modContext, the same context that UndoRejectedChanges checks and
                    // that writes the run-time record.
                    IGenericRepository<BASE_PART> resp = new GenericRepository<BASE_PART>(modContext);

                    string strCheck = string.Empty;

                    // AREA must exist in appSettings. A missing key makes ToString throw inside
                    // the try, so the call ends as a status 1 reply before any row is read.
                    string FACTORY_AREA = System.Configuration.ConfigurationManager.AppSettings["AREA"].ToString();
                    // Looked up once per call. Every new part's zero-quantity record uses this
                    // area id.
                    string cnodeid = CommonHelp.GetAreaId(FACTORY_AREA);

                    if (lines != null && lines.Any())
                    {
                        if (string.IsNullOrEmpty(strCheck))
                        {
                            // Set before the loop. As with customers, the next start time is this
                            // moment rather than any ERP timestamp.
                            runTime = DateTime.Now;
                            foreach (var row in lines)
                            {
                                // As with customers, a part that a rejected row changed in memory
                                // is reloaded here before this row is handled.
                                UndoRejectedChanges(modContext);
                                num++;
                                bool isAdd = true;

                                XElement cInvCode = row.Descendants("cInvCode").FirstOrDefault();
                                if (cInvCode != null)
                                {
                                    // Matched on cpartnumber equal to the trimmed code. A match
                                    // turns the row into an update that keeps the stored part
                                    // number.
                                    BASE_PART modPart = modContext.BASE_PART
                                        .Where(x => x.cpartnumber == cInvCode.Value.Trim()).FirstOrDefault();
                                    if (modPart == null)
                                    {
                                        modPart = new BASE_PART();
                                        modPart.id = System.Guid.NewGuid().ToString();
                                    }
                                    else
                                    {
                                        isAdd = false;
                                    }

                                    #region MyRegion

                                    if (cInvCode != null)
                                    {
                                        if (isAdd)
                                        {
                                            if (string.IsNullOrEmpty(cInvCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                                continue;
                                            }
                                            // New codes are limited to 50 bytes.
                                            if (System.Text.Encoding.Default.GetBytes(cInvCode.Value.Trim()).Length > 50)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据物料编码长度不能超过50!";
                                                continue;
                                            }
                                            modPart.cpartnumber = cInvCode.Value.Trim();

                                        }
                                    }

                                    XElement cInvName = row.Descendants("cInvName").FirstOrDefault();
                                    if (cInvName != null)
                                    {
                                        // A name element that is present but blank rejects the
                                        // row. A missing name element is accepted and leaves
                                        // cpartname as it was, which for a new part means unset.
                                        if (string.IsNullOrEmpty(cInvName.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料名称不能为空!";
                                            continue;
                                        }
                                        if (System.Text.Encoding.Default.GetBytes(cInvName.Value.Trim()).Length > 150)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料名称长度不能超过150!";
                                            continue;
                                        }
                                        modPart.cpartname = cInvName.Value.Trim();
                                    }

                                    XElement cInvStd = row.Descendants("cInvStd").FirstOrDefault();
                                    if (cInvStd != null)
                                    {
                                        // A blank specification passes and overwrites the stored
                                        // text with an empty string. More than 300 bytes rejects
                                        // the row.
                                        if (!string.IsNullOrEmpty(cInvStd.Value.Trim()) && System.Text.Encoding.Default.GetBytes(cInvStd.Value.Trim()).Length > 300)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料规格长度不能超过300!";
                                            continue;
                                        }
                                        modPart.cspecifications = cInvStd.Value.Trim();
                                    }

                                    XElement cInvCCode = row.Descendants("cInvCCode").FirstOrDefault();
                                    if (cInvCCode != null)
                                    {
                                        // Prefix match: a class code 0201 matches a mapping whose
                                        // ERP code is 02. When several mappings match,
                                        // FirstOrDefault takes whichever the database returns
                                        // first, since no order is given.
                                        BASE_TypeMapping partTypeModel = modContext.BASE_TypeMapping.Where(x => cInvCCode.Value.Trim().StartsWith(x.ERP_TypeCode) && x.CStatus == "0" && x.type == "PART_TYPE").FirstOrDefault();
                                        if (partTypeModel == null)
                                        {
                                            // Classes without a matching mapping get WMS type 3.
                                            modPart.ctype = "3";
                                        }
                                        else
                                        {
                                            modPart.ctype = partTypeModel.WMS_TypeCode;
                                        }
                                    }

                                    XElement cInvDefine4 = row.Descendants("cInvDefine4").FirstOrDefault();//启用状态
                                    // Only the presence of cInvDefine4 counts, not its value:
                                    // present gives status 1, absent gives status 0. The notice
                                    // methods look up item names only for parts with status 0, so
                                    // notice lines for a status 1 part use the item code as the
                                    // name.
                                    if (cInvDefine4 != null)
                                    {
                                        modPart.cstatus = "1";
                                    }
                                    else
                                    {
                                        modPart.cstatus = "0";
                                    }




                                    XElement fLength = row.Descendants("fLength").FirstOrDefault();
                                    if (fLength != null)
                                    {
                                        // A blank value leaves the stored dimension unchanged, and
                                        // text that fails Decimal.TryParse rejects the row.
                                        // TryParse reads with the current culture, so the decimal
                                        // separator follows the machine's settings.
                                        if (!string.IsNullOrEmpty(fLength.Value.Trim()))
                                        {
                                            decimal doFLength = 0;
                                            if (Decimal.TryParse(fLength.Value.Trim(), out doFLength))
                                            {
                                                modPart.ilength = doFLength;
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据长不是有效的数值!";
                                                continue;
                                            }
                                        }
                                    }

                                    XElement fWidth = row.Descendants("fWidth").FirstOrDefault();
                                    if (fWidth != null)
                                    {
                                        if (!string.IsNullOrEmpty(fWidth.Value.Trim()))
                                        {
                                            decimal doFWidth = 0;
                                            if (Decimal.TryParse(fWidth.Value.Trim(), out doFWidth))
                                            {
                                                modPart.iwidth = doFWidth;
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据宽不是有效的数值!";
                                                continue;
                                            }
                                        }
                                    }

                                    XElement fHeight = row.Descendants("fHeight").FirstOrDefault();
                                    if (fHeight != null)
                                    {
                                        if (!string.IsNullOrEmpty(fHeight.Value.Trim()))
                                        {
                                            decimal doFHeight = 0;
                                            if (Decimal.TryParse(fHeight.Value.Trim(), out doFHeight))
                                            {
                                                modPart.iheight = doFHeight;
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据高不是有效的数值!";
                                                continue;
                                            }
                                        }
                                    }

                                    // Gross weight is stored in icw under the same blank and parse
                                    // rules as the dimensions.
                                    XElement fGrossW = row.Descendants("fGrossW").FirstOrDefault();
                                    if (fGrossW != null)
                                    {
                                        if (!string.IsNullOrEmpty(fGrossW.Value.Trim()))
                                        {
                                            decimal doFGrossW = 0;
                                            if (Decimal.TryParse(fGrossW.Value.Trim(), out doFGrossW))
                                            {
                                                modPart.icw = doFGrossW;
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据毛重不是有效的数值!";
                                                continue;
                                            }
                                        }
                                    }

                                    // Volume is stored in cvolume under the same rules.
                                    XElement iVolume = row.Descendants("iVolume").FirstOrDefault();
                                    if (iVolume != null)
                                    {
                                        if (!string.IsNullOrEmpty(iVolume.Value.Trim()))
                                        {
                                            decimal doIVolume = 0;
                                            if (Decimal.TryParse(iVolume.Value.Trim(), out doIVolume))
                                            {
                                                modPart.cvolume = doIVolume;
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据体积不是有效的数值!";
                                                continue;
                                            }
                                        }
                                    }

                                    XElement cInvMnemCode = row.Descendants("cInvMnemCode").FirstOrDefault();
                                    if (cInvMnemCode != null)
                                    {
                                        // A mnemonic code over 200 bytes rejects the row. A blank
                                        // one passes and clears the alias.
                                        if (!string.IsNullOrEmpty(cInvMnemCode.Value.Trim()) && System.Text.Encoding.Default.GetBytes(cInvMnemCode.Value.Trim()).Length > 200)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据助记码长度不能超过100!";
                                            continue;
                                        }
                                        modPart.calias = cInvMnemCode.Value.Trim();
                                    }

                                    XElement rowcVUnit = row.Descendants("cVUnit").FirstOrDefault();
                                    if (rowcVUnit != null)
                                    {
                                        // The unit may be up to 20 bytes, and a blank value clears
                                        // it.
                                        if (!string.IsNullOrEmpty(rowcVUnit.Value.Trim()) && System.Text.Encoding.Default.GetBytes(rowcVUnit.Value.Trim()).Length > 20)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据单位长度不能超过20!";
                                            continue;
                                        }
                                        modPart.cunits = rowcVUnit.Value.Trim();
                                    }


                                    #endregion

                                    #region 保存数据
                                    if (isAdd)
                                    {
                                        modPart.createtime = DateTime.Now;
                                        modPart.createowner = "ERP";
                                        modPart.lastupdatetime = modPart.createtime;
                                        modPart.lastupdateowner = "ERP";
                                        // New parts start with NeedSerial 0 and bonded 1. Updates
                                        // leave both fields as stored.
                                        modPart.NeedSerial = 0;
                                        modPart.bonded = 1;
                                        // The part goes in through the repository, and the
                                        // zero-quantity area record is requested right after it.
                                        // That call uses the part number and the area id from
                                        // AREA, and comes before resp.Save at the end of the
                                        // iteration.
                                        resp.Insert(modPart);

                                        //生成一条库存为0的记录
                                        CommonHelp.Insert_PartArea(cnodeid, modPart.cpartnumber, "WMS", 0);
                                    }
                                    else
                                    {
                                        // Beyond the fields set above, only the update stamps
                                        // change here. The part is already tracked by modContext.
                                        modPart.lastupdatetime = DateTime.Now;
                                        modPart.lastupdateowner = "ERP";
                                        resp.Update(modPart);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // A row without cInvCode ends the loop, and the save at the
                                    // end of the iteration is never reached for it.
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }
                                // Saves after every accepted row. A row that failed validation
                                // after the part was changed in memory never reaches this save,
                                // and UndoRejectedChanges drops its changes.
                                resp.Save();
                            }
                            UndoRejectedChanges(modContext);
                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        InsertErrorMsg(modContext, strCheck, "WS_MATERIAL_U8", "保存物料信息失败", "", "2", "物料信息", xml);
                    }
                    else
                    {
                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_MATERIAL_U8", "保存物料信息成功", "", "2", "物料信息", xml);
                    }
                    #region 写入运行日志
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_MATERIAL_U8_物料接口";
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_MATERIAL_U8";
                    mod.REMARK = "WS_MATERIAL_U8_物料接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {

                    // Exceptions, including a missing AREA setting, end here without a run-time
                    // record.
                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_MATERIAL_U8", "新增物料失败", "", "2", "物料信息", xml);
                }

            }
            LogHelper.Log("新增物料接口WS_MATERIAL_U8返回结果为：----" + result);
            return result;
        }

        /// <summary>
        /// 基础数据_新增或修改库存WebService方法
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_STOCK_U8(string xml, string interfacelstrundate)
        {
            // Appends one TEMP_STOCK_CHECK row for each accepted ERP stock row. Nothing is matched
            // or updated, so each call adds a fresh set. No row here loads an existing entity, so
            // there are no tracked changes to undo between rows. Log rows use type id 3.
            context = new ASRS.DAL.DBContext();
            string result = "";
            LogHelper.Log("新增库存接口WS_STOCK_U8收到请求,请求参数为：----" + xml);
            using (DBContext modContext = context)
            {
                int num = 0;
                // This run time stays at the start time until the loop is finished.
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {
                    // A reply with no rows takes the else branch, which gives one message, no
                    // saves and a run-time record with the old start time.
                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);

                    string strCheck = string.Empty;

                    if (lines != null && lines.Any())
                    {
                        if (string.IsNullOrEmpty(strCheck))
                        {
                            // Rows are checked in order and saved one at a time. A rejected row
                            // saves nothing, and the loop continues.
                            foreach (var row in lines)
                            {
                                num++;
                                bool isAdd = true;

                                XElement cWhCode = row.Descendants("cWhCode").FirstOrDefault();
                                XElement cInvCode = row.Descendants("cInvCode").FirstOrDefault();
                                // Both the warehouse and the item elements must exist. A row
                                // missing either one ends the loop with a format message.
                                if (cWhCode != null && cInvCode != null)
                                {
                                    string syncdate = DateTime.Now.ToString("yyyy-MM-dd");

                                    TEMP_STOCK_CHECK modStock = new TEMP_STOCK_CHECK();
                                    modStock.id = System.Guid.NewGuid().ToString();

                                    #region MyRegion

                                    if (cWhCode != null)
                                    {
                                        // isAdd is never set to false in this method, so the
                                        // warehouse checks always apply.
                                        if (isAdd)
                                        {
                                            if (string.IsNullOrEmpty(cWhCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码不能为空!";
                                                continue;
                                            }
                                            if (System.Text.Encoding.Default.GetBytes(cWhCode.Value.Trim()).Length > 30)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码长度不能超过30!";
                                                continue;
                                            }
                                            // The ERP warehouse code is stored as it comes. Unlike
                                            // in the notice methods, it is not mapped to a WMS
                                            // warehouse.
                                            modStock.whid = cWhCode.Value.Trim();

                                        }
                                    }

                                    if (cInvCode != null)
                                    {
                                        if (string.IsNullOrEmpty(cInvCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                            continue;
                                        }
                                        if (System.Text.Encoding.Default.GetBytes(cInvCode.Value.Trim()).Length > 240)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码长度不能超过240!";
                                            continue;
                                        }
                                        // Item codes of up to 240 bytes are stored without
                                        // checking that the part exists in BASE_PART.
                                        modStock.cinvcode = cInvCode.Value.Trim();

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                        continue;
                                    }

                                    // A missing quantity element rejects the row rather than
                                    // defaulting to zero.
                                    XElement iQuantity = row.Descendants("iQuantity").FirstOrDefault();
                                    if (iQuantity != null)
                                    {
                                        decimal doiQuantity;

                                        // The quantity must parse as a decimal. Unlike in the
                                        // notice methods, negative values are accepted.
                                        bool Flag = decimal.TryParse(iQuantity.Value.Trim(), out doiQuantity);
                                        if (!Flag)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量格式不正确!";
                                            continue;
                                        }
                                        modStock.iquantity = doiQuantity;
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据数量不能为空!";
                                        continue;
                                    }
                                    #endregion

                                    // Every new stock row gets the same moment for its creation
                                    // and update stamps.
                                    modStock.createtime = DateTime.Now;

                                    #region 保存数据
                                    modStock.updatetime = modStock.createtime;
                                    modContext.TEMP_STOCK_CHECK.Add(modStock);
                                    // One SaveChanges per row, so rows saved before a later
                                    // failure stay stored.
                                    modContext.SaveChanges();
                                    #endregion
                                }
                                else
                                {
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }
                            }

                            // Set after the loop, even when the loop ended early with break. With
                            // no rows the start time is kept.
                            runTime = DateTime.Now;
                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    // Any rejection makes the reply status 1, even though the accepted rows were
                    // already added.
                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        InsertErrorMsg(modContext, strCheck, "WS_STOCK_U8", "保存库存信息失败", "", "3", "库存信息", xml);
                    }
                    else
                    {
                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_STOCK_U8", "保存库存信息成功", "", "3", "库存信息", xml);
                    }
                    #region 写入运行日志
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_STOCK_U8_库存接口";
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_STOCK_U8";
                    mod.REMARK = "WS_STOCK_U8_库存接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {

                    // As in the other methods, rows saved earlier stay, and no run-time record is
                    // written.
                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_STOCK_U8", "保存库存信息失败", "", "3", "库存信息", xml);
                }
            }
            LogHelper.Log("新增库存接口WS_STOCK_U8返回结果为：----" + result);

            return result;
        }


        /// <summary>
        /// 入库单_成品入库USMInterface.WSGoodReceipt
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_PDTINASN_U8(string xml, string interfacelstrundate)
        {

            // Turns ERP finished-goods inbound rows into INASN headers and INASN_D lines, one row
            // per line. A header is matched by ERP document code, owner ERP, a status other than 6
            // and the mapped WMS type. A line is matched by header id, item code and ERP row
            // number. An existing header is changed only while its status is 0, and the next start
            // time comes from the last row's Lastupdatetime, not the clock. Log rows use type id
            // 4.
            context = new ASRS.DAL.DBContext();
            string result = "";
            LogHelper.Log("新增成品入库接口WS_PDTINASN_U8收到请求,请求参数为：----" + xml);
            using (DBContext modContext = context)
            {
                int num = 0;
                // Fallback run time, used when the last row's Lastupdatetime cannot be used.
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {

                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);



                    string strCheck = string.Empty;
                    // Holds the line number being assigned. Every new line sets it again, so no
                    // value carries over from one row to the next.
                    int lineid = 1;

                    if (lines != null && lines.Any())
                    {


                        if (string.IsNullOrEmpty(strCheck))
                        {


                            foreach (var row in lines)
                            {
                                // Discards edits that a previous rejected row made to a loaded
                                // header or line, such as a vendor or an ERP code, before this row
                                // loads the same records again.
                                UndoRejectedChanges(modContext);
                                num++;
                                bool isAdd = true;
                                bool isAddDetail = true;

                                string iType = "";


                                XElement IDRow = row.Descendants("ID").FirstOrDefault();


                                XElement rowcCode = row.Descendants("cCode").FirstOrDefault();
                                XElement rowcInvCode = row.Descendants("cInvCode").FirstOrDefault();

                                XElement rowirowno = row.Descendants("irowno").FirstOrDefault();

                                // Here a missing irowno rejects only this row, and the loop goes
                                // on. The other notice methods treat it as a format error that
                                // stops the loop.
                                if (rowirowno == null)
                                {
                                    strCheck = strCheck + "第" + num.ToString() + "条数据ERPCodeLine不能为空";
                                    continue;
                                }
                                // A row missing ID, cCode or cInvCode stops the loop with a format
                                // message.
                                if (IDRow != null && rowcCode != null && rowcInvCode != null && rowirowno != null)
                                {
                                    XElement cRdCode = row.Descendants("cRdCode").FirstOrDefault();
                                    // cRdCode is needed twice. It selects the WMS inbound type
                                    // through an active IN mapping, and further down it must match
                                    // an ERP-sourced reason code.
                                    if (cRdCode != null)
                                    {
                                        if (string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                            continue;
                                        }
                                        // string.Equals here is translated to SQL, so the match
                                        // follows the database's string comparison rules.
                                        BASE_TypeMapping rdCode = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(cRdCode.Value.Trim()) && x.CStatus == "0" && x.type == "IN").FirstOrDefault();
                                        if (rdCode != null)
                                        {
                                            iType = rdCode.WMS_TypeCode.Trim();
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据入库类别在WMS中没有匹配值!";
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                        continue;
                                    }


                                    // AsEnumerable pulls the INASN rows into memory and filters
                                    // them there, so these comparisons are exact, case-sensitive
                                    // string tests. Headers with status 6 are skipped, so an ERP
                                    // code whose only header has status 6 gets a new header.
                                    INASN modInAsn = modContext.INASN.AsEnumerable()
                                        .Where(x => x.cerpcode == rowcCode.Value.Trim()
                                             && x.ccreateownercode == "ERP"
                                             && x.cstatus != "6"
                                             && x.itype == iType)
                                            .FirstOrDefault();

                                    if (modInAsn == null)
                                    {
                                        modInAsn = new INASN();
                                        modInAsn.id = System.Guid.NewGuid().ToString();
                                        // A new header takes a ticket number from Fun_CreateNo
                                        // with the key INASN, and takes the mapped WMS type.
                                        modInAsn.cticketcode = new ASRS.Business.Base.Fun_CreateNo().CreateNo("INASN");
                                        modInAsn.itype = iType;
                                    }
                                    else
                                    {
                                        // A matched header is updated only while its status is 0.
                                        // Any other status rejects the row with a message that
                                        // work on the document has started.
                                        if (modInAsn.cstatus == "0")
                                        {
                                            isAdd = false;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据" + modInAsn.cerpcode + "已经开始作业!";
                                            continue;
                                        }
                                    }


                                    if (cRdCode != null && !string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                    {
                                        // This lookup also runs in memory. The reason code and
                                        // text copied to the header come from the BASE_DOCUREASON
                                        // row whose code equals the ERP cRdCode and whose
                                        // isfromerp is 1.
                                        BASE_DOCUREASON doReason = modContext.BASE_DOCUREASON.AsEnumerable()
                                           .Where(x => x.reasoncode == cRdCode.Value.Trim() && x.isfromerp == "1")
                                           .FirstOrDefault();

                                        if (doReason != null)
                                        {
                                            modInAsn.reasoncode = doReason.reasoncode;
                                            modInAsn.reasoncontent = doReason.reasoncontent;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据理由码在WMS中没有匹配值!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                        continue;
                                    }



                                    // A new header has no stored lines, so this finds nothing for
                                    // it and the line is new. For an existing header, a match
                                    // means the ERP line is updated in place.
                                    INASN_D modInAsn_D = modContext.INASN_D.AsEnumerable()
                                        .Where(x => x.id == modInAsn.id && x.cinvcode == rowcInvCode.Value.Trim() && x.cerpcodeline == rowirowno.Value)
                                        .FirstOrDefault();

                                    // A line match leaves isAddDetail false. That skips the
                                    // warehouse block below and turns the save into an update.
                                    if (modInAsn_D == null)
                                    {
                                        modInAsn_D = new INASN_D();
                                        modInAsn_D.id = modInAsn.id;
                                        modInAsn_D.ids = System.Guid.NewGuid().ToString();
                                        if (isAdd)
                                        {
                                            lineid = 1;
                                        }
                                        else
                                        {
                                            if (modContext.INASN_D.AsEnumerable().Where(x => x.id == modInAsn.id).Count() > 0)
                                            {
                                                lineid = (int)modContext.INASN_D.AsEnumerable().Where(x => x.id == modInAsn.id).Select(n => n.LineID).ToList().Max() + 1;
                                            }
                                            else
                                            {
                                                lineid = 1;
                                            }
                                        }
                                        modInAsn_D.LineID = lineid;
                                        lineid++;
                                    }
                                    else
                                    {
                                        isAddDetail = false;
                                    }


                                    #region 单据主表
                                    #region MyRegion

                                    if (rowcCode != null)
                                    {                                      
                                        // The 30-byte limit on cCode is checked after the header
                                        // match. The code is written back onto the header on every
                                        // accepted row.
                                        if (System.Text.Encoding.Default.GetBytes(rowcCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据ERPCOED长度不能超过30!";
                                            continue;
                                        }
                                        modInAsn.cerpcode = rowcCode.Value.Trim();

                                    }

                                    XElement rowcWhCode = row.Descendants("cWhCode").FirstOrDefault();
                                    if (rowcWhCode != null)
                                    {
                                        // Warehouse data is applied only to new lines: an existing
                                        // line keeps its DfWHSCode, and the header keeps its
                                        // WORKTYPE. A missing cWhCode element is not an error.
                                        if (isAddDetail)
                                        {
                                            if (string.IsNullOrEmpty(rowcWhCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码不能为空!";
                                                continue;
                                            }
                                            if (System.Text.Encoding.Default.GetBytes(rowcWhCode.Value.Trim()).Length > 30)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码长度不能超过30!";
                                                continue;
                                            }

                                            // The ERP warehouse code must map through an active
                                            // WareHouse_Type row. The mapped WMS code goes on the
                                            // line, and CommonHelp derives the header's WORKTYPE
                                            // from the ERP code. When lines are in several
                                            // warehouses, the last new line decides WORKTYPE.
                                            BASE_TypeMapping wareHouseTypeModel = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(rowcWhCode.Value.Trim()) && x.CStatus == "0" && x.type == "WareHouse_Type").FirstOrDefault();
                                            if (wareHouseTypeModel != null)
                                            {
                                                modInAsn_D.DfWHSCode = wareHouseTypeModel.WMS_TypeCode.Trim();
                                                modInAsn.WORKTYPE = ASRS.Business.CommonHelp.GetWorkTypeByWareHouse(rowcWhCode.Value.Trim());
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码在WMS中没有匹配值!";
                                                continue;
                                            }
                                        }
                                    }

                                    #endregion

                                    #region 详细

                                    if (rowcInvCode != null)
                                    {
                                        if (string.IsNullOrEmpty(rowcInvCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                            continue;
                                        }
                                        if (System.Text.Encoding.Default.GetBytes(rowcInvCode.Value.Trim()).Length > 240)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码长度不能超过240!";
                                            continue;
                                        }

                                        // A part with status 0 supplies the item name. An unknown
                                        // or inactive item is still accepted, with the code used
                                        // as its name.
                                        BASE_PART modPart = modContext.BASE_PART.Where(x => x.cpartnumber.Equals(rowcInvCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modPart != null)
                                        {
                                            modInAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modInAsn_D.cinvname = modPart.cpartname;
                                        }
                                        else
                                        {
                                            modInAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modInAsn_D.cinvname = rowcInvCode.Value.Trim();
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                        continue;
                                    }



                                    if (rowirowno != null)
                                    {
                                        modInAsn_D.cerpcodeline = rowirowno.Value.Trim();
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据ERPCodeLine不能为空";
                                        continue;

                                    }


                                    // The quantity must be present and must parse as a decimal in
                                    // the current culture.
                                    XElement iQuantity = row.Descendants("iQuantity").FirstOrDefault();
                                    if (iQuantity != null)
                                    {
                                        decimal doiQuantity;

                                        bool Flag = decimal.TryParse(iQuantity.Value.Trim(), out doiQuantity);
                                        if (!Flag)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量格式不正确!";
                                            continue;
                                        }
                                        // Zero passes; only negative quantities reject the row.
                                        if (doiQuantity < 0)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量不能小于0!";
                                            continue;
                                        }
                                        modInAsn_D.iquantity = doiQuantity;
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据数量不能为空!";
                                        continue;
                                    }

                                    // An optional customer must exist with status 0, and it fills
                                    // the header's vendor fields. Without the element those fields
                                    // are cleared, on an existing header too.
                                    XElement cCusCode = row.Descendants("cCusCode").FirstOrDefault();
                                    if (cCusCode != null)
                                    {
                                        if (System.Text.Encoding.Default.GetBytes(cCusCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码长度不能超过30!";
                                            continue;
                                        }

                                        BASE_CLIENT modClient = modContext.BASE_CLIENT.Where(x => x.cclientid.Equals(cCusCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modClient != null)
                                        {
                                            modInAsn.cvendercode = modClient.cclientid;
                                            modInAsn.cvender = modClient.cclientname;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码在WMS中不存在!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        modInAsn.cvendercode = "";
                                        modInAsn.cvender = "";
                                    }



                                    #endregion



                                    #endregion
                                    #region 保存数据
                                    // A new header is added but not saved here. The SaveChanges
                                    // for its first line writes the header and the line together.
                                    if (isAdd)
                                    {
                                        DateTime dCreate = DateTime.Now;
                                        modInAsn.dcreatetime = dCreate;
                                        // New headers get ddefine4 1, owner ERP and status 0.
                                        // Status 0 is what lets later rows and later runs update
                                        // them.
                                        modInAsn.ddefine4 = "1";
                                        modInAsn.ccreateownercode = "ERP";
                                        modInAsn.cstatus = "0";
                                        modContext.INASN.Add(modInAsn);
                                    }
                                    // New lines start with status 0 and manual 0.
                                    if (isAddDetail)
                                    {
                                        modInAsn_D.cstatus = "0";
                                        modInAsn_D.manual = 0;
                                        modContext.INASN_D.Add(modInAsn_D);
                                        modContext.SaveChanges();
                                    }
                                    else
                                    {
                                        // An existing line is already tracked, so Attach changes
                                        // nothing, and Modified writes every column. Header edits
                                        // tracked by this context are saved in the same call.
                                        modContext.INASN_D.Attach(modInAsn_D);
                                        modContext.Entry(modInAsn_D).State = System.Data.Entity.EntityState.Modified;
                                        modContext.SaveChanges();
                                    }

                                    #endregion
                                }
                                else
                                {
                                    // A row lacking ID, cCode, cInvCode or irowno ends the loop,
                                    // and rows after it are not read.
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }
                            }
                            UndoRejectedChanges(modContext);
                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        InsertErrorMsg(modContext, strCheck, "WS_PDTINASN_U8", "保存成品入库信息失败", "", "4", "成品入库信息", xml);
                    }
                    else
                    {

                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_PDTINASN_U8", "保存成品入库信息成功", "", "4", "成品入库信息", xml);
                    }
                    #region 写入运行日志
                    // The next start is the Lastupdatetime of the last row as returned, whether
                    // that row was accepted or not. With no rows, LastOrDefault gives null,
                    // calling Descendants on it throws, and the catch keeps the old start time.
                    try
                    {
                        //获取最后一行的时间
                        XElement rowModifiedTime = lines.LastOrDefault().Descendants("Lastupdatetime").FirstOrDefault();
                        if (rowModifiedTime != null)
                        {
                            string strModifiedTime = rowModifiedTime.Value;
                            string strForatDate = "";
                            // GetDateFormat1 returns the text to parse through strForatDate. An
                            // empty result leaves runTime at the old start time.
                            XMLHelper.GetDateFormat1(strModifiedTime, out strForatDate);
                            try
                            {
                                if (strForatDate != "")
                                {
                                    runTime = DateTime.Parse(strForatDate);
                                }
                            }
                            catch (Exception)
                            {
                                runTime = DateTime.Parse(interfacelstrundate);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        runTime = DateTime.Parse(interfacelstrundate);
                    }

                    // Written after success and after rejected rows alike; only the outer catch
                    // skips it.
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_PDTINASN_U8_成品入库接口";
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_PDTINASN_U8";
                    mod.REMARK = "WS_PDTINASN_U8_成品入库接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {

                    // Headers and lines saved before the failing row stay saved. num in the log
                    // names the row that was being handled.
                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_PDTINASN_U8", "保存成品入库信息失败", "", "4", "成品入库信息", xml);
                }

            }
            LogHelper.Log("新增成品入库接口WS_PDTINASN_U8返回结果为：----" + result);
            return result;
        }


        /// <summary>
        /// 入库单_其他入库USMInterface.WSGoodReceipt
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_OTHERINASN_U8(string xml, string interfacelstrundate)
        {

            // Handles other inbound with the same header and line rules as finished-goods inbound,
            // with three differences. A missing irowno is a format error that ends the loop. The
            // customer is stored on the line's po_numbername and po_linenumbername rather than on
            // the header. An exception also writes the inner exception to the text log. Log rows
            // use type id 5.
            context = new ASRS.DAL.DBContext();
            string result = "";
            LogHelper.Log("新增其他入库接口WS_OTHERINASN_U8收到请求,请求参数为：----" + xml);
            using (DBContext modContext = context)
            {
                int num = 0;
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {

                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);



                    string strCheck = string.Empty;

                    int lineid = 1;

                    if (lines != null && lines.Any())
                    {


                        if (string.IsNullOrEmpty(strCheck))
                        {


                            foreach (var row in lines)
                            {
                                UndoRejectedChanges(modContext);

                                num++;
                                bool isAdd = true;
                                bool isAddDetail = true;

                                string iType = "";


                                XElement IDRow = row.Descendants("ID").FirstOrDefault();


                                XElement rowcCode = row.Descendants("cCode").FirstOrDefault();
                                XElement rowcInvCode = row.Descendants("cInvCode").FirstOrDefault();
                                XElement rowirowno = row.Descendants("irowno").FirstOrDefault();
                                // All four elements are required together here, and a row missing
                                // any of them stops the loop.
                                if (IDRow != null && rowcCode != null && rowcInvCode != null && rowirowno != null )
                                {
                                   
                                    // As in finished-goods inbound, both the inbound type and the
                                    // reason code come from cRdCode.
                                    XElement cRdCode = row.Descendants("cRdCode").FirstOrDefault();
                                    if (cRdCode != null)
                                    {
                                        if (string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                            continue;
                                        }
                                        BASE_TypeMapping rdCode = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(cRdCode.Value.Trim()) && x.CStatus == "0" && x.type == "IN").FirstOrDefault();
                                        if (rdCode != null)
                                        {
                                            iType = rdCode.WMS_TypeCode.Trim();
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据入库类别在WMS中没有匹配值!";
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                        continue;
                                    }

                                    // Headers are shared only when itype matches, so one ERP code
                                    // under two mapped inbound types gives two separate headers.
                                    INASN modInAsn = modContext.INASN.AsEnumerable()
                                        .Where(x => x.cerpcode == rowcCode.Value.Trim()
                                             && x.ccreateownercode == "ERP"
                                             && x.cstatus != "6"
                                             && x.itype == iType)
                                            .FirstOrDefault();

                                    if (modInAsn == null)
                                    {
                                        modInAsn = new INASN();
                                        modInAsn.id = System.Guid.NewGuid().ToString();
                                        modInAsn.cticketcode = new ASRS.Business.Base.Fun_CreateNo().CreateNo("INASN");
                                        modInAsn.itype = iType;
                                    }
                                    else
                                    {
                                        if (modInAsn.cstatus == "0")
                                        {
                                            isAdd = false;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据" + modInAsn.cerpcode + "已经开始作业!";
                                            continue;
                                        }
                                    }


                                    if (cRdCode != null && !string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                    {
                                        BASE_DOCUREASON doReason = modContext.BASE_DOCUREASON.AsEnumerable()
                                           .Where(x => x.reasoncode == cRdCode.Value.Trim() && x.isfromerp == "1")
                                           .FirstOrDefault();

                                        if (doReason != null)
                                        {
                                            modInAsn.reasoncode = doReason.reasoncode;
                                            modInAsn.reasoncontent = doReason.reasoncontent;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据理由码在WMS中没有匹配值!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                        continue;
                                    }



                                    INASN_D modInAsn_D = modContext.INASN_D.AsEnumerable()
                                        .Where(x => x.id == modInAsn.id && x.cinvcode == rowcInvCode.Value.Trim() && x.cerpcodeline == rowirowno.Value)
                                        .FirstOrDefault();

                                    if (modInAsn_D == null)
                                    {
                                        modInAsn_D = new INASN_D();
                                        modInAsn_D.id = modInAsn.id;
                                        modInAsn_D.ids = System.Guid.NewGuid().ToString();
                                        if (isAdd)
                                        {
                                            lineid = 1;
                                        }
                                        else
                                        {
                                            // For an existing header, the next LineID follows the
                                            // highest stored one, so lines numbered 1, 2 and 4
                                            // give 5 to the new line.
                                            if (modContext.INASN_D.AsEnumerable().Where(x => x.id == modInAsn.id).Count() > 0)
                                            {
                                                lineid = (int)modContext.INASN_D.AsEnumerable().Where(x => x.id == modInAsn.id).Select(n => n.LineID).ToList().Max() + 1;
                                            }
                                            else
                                            {
                                                lineid = 1;
                                            }
                                        }
                                        modInAsn_D.LineID = lineid;
                                        lineid++;
                                    }
                                    else
                                    {
                                        isAddDetail = false;
                                    }


                                    #region 单据主表
                                    #region MyRegion

                                    if (rowcCode != null)
                                    {
                                       
                                        if (System.Text.Encoding.Default.GetBytes(rowcCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据ERPCOED长度不能超过30!";
                                            continue;
                                        }
                                        modInAsn.cerpcode = rowcCode.Value.Trim();

                                    }

                                    XElement rowcWhCode = row.Descendants("cWhCode").FirstOrDefault();
                                    if (rowcWhCode != null)
                                    {
                                        if (isAddDetail)
                                        {
                                            if (string.IsNullOrEmpty(rowcWhCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码不能为空!";
                                                continue;
                                            }
                                            if (System.Text.Encoding.Default.GetBytes(rowcWhCode.Value.Trim()).Length > 30)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码长度不能超过30!";
                                                continue;
                                            }

                                            BASE_TypeMapping wareHouseTypeModel = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(rowcWhCode.Value.Trim()) && x.CStatus == "0" && x.type == "WareHouse_Type").FirstOrDefault();
                                            if (wareHouseTypeModel != null)
                                            {
                                                modInAsn_D.DfWHSCode = wareHouseTypeModel.WMS_TypeCode.Trim();
                                                modInAsn.WORKTYPE = ASRS.Business.CommonHelp.GetWorkTypeByWareHouse(rowcWhCode.Value.Trim());
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码在WMS中没有匹配值!";
                                                continue;
                                            }
                                        }
                                    }

                                    #endregion

                                    #region 详细

                                    if (rowcInvCode != null)
                                    {
                                        if (string.IsNullOrEmpty(rowcInvCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                            continue;
                                        }
                                        if (System.Text.Encoding.Default.GetBytes(rowcInvCode.Value.Trim()).Length > 240)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码长度不能超过240!";
                                            continue;
                                        }

                                        BASE_PART modPart = modContext.BASE_PART.Where(x => x.cpartnumber.Equals(rowcInvCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modPart != null)
                                        {

                                            modInAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modInAsn_D.cinvname = modPart.cpartname;
                                        }
                                        else
                                        {
                                            modInAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modInAsn_D.cinvname = rowcInvCode.Value.Trim();
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                        continue;
                                    }



                                    // Here the quantity is checked before the ERP row number, the
                                    // reverse of finished-goods inbound; both are required.
                                    XElement iQuantity = row.Descendants("iQuantity").FirstOrDefault();
                                    if (iQuantity != null)
                                    {
                                        decimal doiQuantity;

                                        bool Flag = decimal.TryParse(iQuantity.Value.Trim(), out doiQuantity);
                                        if (!Flag)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量格式不正确!";
                                            continue;
                                        }
                                        if (doiQuantity < 0)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量不能小于0!";
                                            continue;
                                        }
                                        modInAsn_D.iquantity = doiQuantity;
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据数量不能为空!";
                                        continue;
                                    }


                                    if (rowirowno != null)
                                    {
                                        modInAsn_D.cerpcodeline = rowirowno.Value.Trim();
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据ERPCodeLine不能为空";
                                        continue;

                                    }

                                    // The customer goes on this line, so lines of one header can
                                    // have different customers.
                                    XElement cCusCode = row.Descendants("cCusCode").FirstOrDefault();
                                    if (cCusCode != null)
                                    {
                                        if (System.Text.Encoding.Default.GetBytes(cCusCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码长度不能超过30!";
                                            continue;
                                        }

                                        BASE_CLIENT modClient = modContext.BASE_CLIENT.Where(x => x.cclientid.Equals(cCusCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modClient != null)
                                        {
                                            modInAsn_D.po_numbername = modClient.cclientid;
                                            modInAsn_D.po_linenumbername = modClient.cclientname;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码在WMS中不存在!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Without a customer element both line fields are cleared,
                                        // on an existing line too.
                                        modInAsn_D.po_linenumbername = "";
                                        modInAsn_D.po_numbername = "";
                                    }
                                    #endregion


                                    #endregion
                                    #region 保存数据
                                    if (isAdd)
                                    {
                                        DateTime dCreate = DateTime.Now;
                                        modInAsn.dcreatetime = dCreate;
                                        modInAsn.ddefine4 = "1";
                                        modInAsn.ccreateownercode = "ERP";
                                        modInAsn.cstatus = "0";
                                        modContext.INASN.Add(modInAsn);
                                    }
                                    // A new line is added with status 0 and manual 0, and it is
                                    // saved together with any new header in one call.
                                    if (isAddDetail)
                                    {
                                        modInAsn_D.cstatus = "0";
                                        modInAsn_D.manual = 0;
                                        modContext.INASN_D.Add(modInAsn_D);
                                        modContext.SaveChanges();
                                    }
                                    else
                                    {
                                        modContext.INASN_D.Attach(modInAsn_D);
                                        modContext.Entry(modInAsn_D).State = System.Data.Entity.EntityState.Modified;
                                        modContext.SaveChanges();
                                    }

                                    #endregion



                                }
                                else
                                {
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }
                            }
                            UndoRejectedChanges(modContext);

                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        InsertErrorMsg(modContext, strCheck, "WS_OTHERINASN_U8", "保存其他入库信息失败", "", "5", "其他入库信息", xml);
                    }
                    else
                    {

                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_OTHERINASN_U8", "保存其他入库信息成功", "", "5", "其他入库信息", xml);
                    }
                    #region 写入运行日志
                    try
                    {
                        //获取最后一行的时间
                        XElement rowModifiedTime = lines.LastOrDefault().Descendants("Lastupdatetime").FirstOrDefault();
                        if (rowModifiedTime != null)
                        {
                            string strModifiedTime = rowModifiedTime.Value;
                            string strForatDate = "";
                            XMLHelper.GetDateFormat1(strModifiedTime, out strForatDate);
                            try
                            {
                                if (strForatDate != "")
                                {
                                    runTime = DateTime.Parse(strForatDate);
                                }
                            }
                            catch (Exception)
                            {
                                runTime = DateTime.Parse(interfacelstrundate);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        runTime = DateTime.Parse(interfacelstrundate);
                    }

                    // Keyed by WS_OTHERINASN_U8, so other inbound keeps its own start time,
                    // separate from finished goods.
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_OTHERINASN_U8_其他入库接口";
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_OTHERINASN_U8";
                    mod.REMARK = "WS_OTHERINASN_U8_其他入库接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {
                    // Logs the inner exception when there is one, otherwise the exception itself.
                    // The log row below keeps the outer exception's full text, which includes any
                    // inner ones.
                    LogHelper.Log("第" + num + "条数据新增其他入库接口WS_OTHERINASN_U8 查找NULL值log 异常信息" + (ex.InnerException != null ? ex.InnerException : ex).ToString());
                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_OTHERINASN_U8", "保存其他入库信息失败", "", "5", "其他入库信息", xml);
                }

            }
            LogHelper.Log("新增其他入库接口WS_OTHERINASN_U8返回结果为：----" + result);
            return result;
        }

        /// <summary>
        /// 出库单_销售出库USMInterface.WSDeliveryNote
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_SALESOUTASN_U8(string xml, string interfacelstrundate)
        {

            // Turns ERP sales-outbound rows into OUTASN headers and OUTASN_D lines, with the same
            // matching and update rules as the inbound methods. The mapped WMS type must parse as
            // a decimal and is compared to itype as a number. The customer fills the header's
            // client fields, only the reason code is copied, and new headers get fixed defaults.
            // Log rows use type id 6.
            context = new ASRS.DAL.DBContext();
            string result = "";
            LogHelper.Log("新增销售出库接口WS_SALESOUTASN_U8收到请求,请求参数为：----" + xml);
            using (DBContext modContext = context)
            {
                int num = 0;
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {

                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);



                    string strCheck = string.Empty;

                    int lineid = 1;

                    if (lines != null && lines.Any())
                    {


                        if (string.IsNullOrEmpty(strCheck))
                        {


                            foreach (var row in lines)
                            {
                                UndoRejectedChanges(modContext);

                                num++;
                                bool isAdd = true;
                                bool isAddDetail = true;
                                // itype is numeric on outbound headers, so the mapping's WMS code
                                // is parsed below; 0 is only a starting value.
                                Decimal iType = 0;


                                XElement IDRow = row.Descendants("ID").FirstOrDefault();

                              
                                XElement rowcCode= row.Descendants("cCode").FirstOrDefault();
                                XElement rowcInvCode = row.Descendants("cInvCode").FirstOrDefault();
                                XElement rowirowno = row.Descendants("irowno").FirstOrDefault();
                                if (IDRow != null && rowcCode != null && rowcInvCode != null && rowirowno != null)
                                {
                                  
                                    XElement cRdCode = row.Descendants("cRdCode").FirstOrDefault();
                                    // The outbound type comes from an active OUT mapping of
                                    // cRdCode.
                                    if (cRdCode != null)
                                    {
                                        if (string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据出库类别不能为空!";
                                            continue;
                                        }
                                        var modMapping = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(cRdCode.Value.Trim()) && x.CStatus == "0" && x.type == "OUT").FirstOrDefault();
                                        if (modMapping != null)
                                        {
                                            // Decimal.TryParse reads with the current culture. A
                                            // code of 202 parses to 202, while a non-numeric code
                                            // rejects the row.
                                            bool blt = Decimal.TryParse(modMapping.WMS_TypeCode.Trim(), out iType);
                                            if (!blt)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据出库类别在WMS中值不可以转换成Decimal型!";
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据出库类别在WMS中没有匹配值!";
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据出库类别不能为空!";
                                        continue;
                                    }



                                    // Compared in memory as decimals, so a stored 202.0 and a
                                    // parsed 202 are equal.
                                    OUTASN modOutAsn = modContext.OUTASN.AsEnumerable()
                                        .Where(x => x.cerpcode == rowcCode.Value.Trim() && x.ccreateownercode == "ERP" && x.cstatus != "6" && x.itype == iType)
                                            .FirstOrDefault();

                                    // A new header takes a ticket number from Fun_CreateNo with
                                    // the key OUTASN.
                                    if (modOutAsn == null)
                                    {
                                        modOutAsn = new OUTASN();
                                        modOutAsn.id = System.Guid.NewGuid().ToString();
                                        modOutAsn.cticketcode = new ASRS.Business.Base.Fun_CreateNo().CreateNo("OUTASN");
                                        modOutAsn.itype = iType;
                                    }
                                    else
                                    {
                                        if (modOutAsn.cstatus == "0")
                                        {
                                            isAdd = false;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据" + modOutAsn.cerpcode + "已经开始作业!";
                                            continue;
                                        }
                                    }


                                    if (cRdCode != null && !string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                    {
                                        BASE_DOCUREASON doReason = modContext.BASE_DOCUREASON.AsEnumerable()
                                           .Where(x => x.reasoncode == cRdCode.Value.Trim() && x.isfromerp == "1")
                                           .FirstOrDefault();

                                        if (doReason != null)
                                        {
                                            // Only the reason code goes onto outbound headers; no
                                            // reason text is copied.
                                            modOutAsn.reasoncode = doReason.reasoncode;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据理由码在WMS中没有匹配值!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                        continue;
                                    }



                                    // The line is matched in memory on header id, item code and
                                    // ERP row number.
                                    OUTASN_D modOutAsn_D = modContext.OUTASN_D.AsEnumerable()
                                        .Where(x => x.id == modOutAsn.id && x.cinvcode == rowcInvCode.Value.Trim()&&x.cerpcodeline==rowirowno.Value)
                                        .FirstOrDefault();

                                    if (modOutAsn_D == null)
                                    {
                                        modOutAsn_D = new OUTASN_D();
                                        modOutAsn_D.id = modOutAsn.id;
                                        modOutAsn_D.ids = System.Guid.NewGuid().ToString();
                                        if (isAdd)
                                        {
                                            lineid = 1;
                                        }
                                        else
                                        {
                                            // modOutAsn_D.id was just set to the header id, so
                                            // this counts the header's stored lines.
                                            if (modContext.OUTASN_D.AsEnumerable().Where(x => x.id == modOutAsn_D.id).Count() > 0)
                                            {
                                                lineid = (int)modContext.OUTASN_D.AsEnumerable().Where(x => x.id == modOutAsn_D.id).Select(n => n.lineid).ToList().Max() + 1;
                                            }
                                            else
                                            {
                                                lineid = 1;
                                            }
                                        }
                                        modOutAsn_D.lineid = lineid;
                                        lineid++;
                                    }
                                    else
                                    {
                                        isAddDetail = false;
                                    }


                                    #region 单据主表
                                    #region MyRegion

                                    if (rowcCode != null)
                                    {
                                        
                                        if (System.Text.Encoding.Default.GetBytes(rowcCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据ERPCOED长度不能超过30!";
                                            continue;
                                        }
                                        modOutAsn.cerpcode = rowcCode.Value.Trim();

                                    }

                                    XElement rowcWhCode = row.Descendants("cWhCode").FirstOrDefault();
                                    if (rowcWhCode != null)
                                    {
                                        if (isAddDetail)
                                        {
                                            if (string.IsNullOrEmpty(rowcWhCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码不能为空!";
                                                continue;
                                            }
                                            if (System.Text.Encoding.Default.GetBytes(rowcWhCode.Value.Trim()).Length > 30)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码长度不能超过30!";
                                                continue;
                                            }

                                            BASE_TypeMapping wareHouseTypeModel = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(rowcWhCode.Value.Trim()) && x.CStatus == "0" && x.type == "WareHouse_Type").FirstOrDefault();
                                            if (wareHouseTypeModel != null)
                                            {
                                                modOutAsn_D.DfWHSCode = wareHouseTypeModel.WMS_TypeCode.Trim();
                                                // Outbound headers use the field worktype, which is
                                                // set only when a new line brings a mapped
                                                // warehouse.
                                                modOutAsn.worktype = ASRS.Business.CommonHelp.GetWorkTypeByWareHouse(rowcWhCode.Value.Trim());
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码在WMS中没有匹配值!";
                                                continue;
                                            }
                                        }
                                    }

                                    #endregion

                                    #region 详细

                                    if (rowcInvCode != null)
                                    {
                                        if (string.IsNullOrEmpty(rowcInvCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                            continue;
                                        }
                                        if (System.Text.Encoding.Default.GetBytes(rowcInvCode.Value.Trim()).Length > 240)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码长度不能超过240!";
                                            continue;
                                        }

                                        // The item name comes from a part with status 0; otherwise
                                        // the code is used.
                                        BASE_PART modPart = modContext.BASE_PART.Where(x => x.cpartnumber.Equals(rowcInvCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modPart != null)
                                        {
                                            modOutAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modOutAsn_D.cinvname = modPart.cpartname;
                                        }
                                        else
                                        {
                                            modOutAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modOutAsn_D.cinvname = rowcInvCode.Value.Trim();
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                        continue;
                                    }


                                    XElement iQuantity = row.Descendants("iQuantity").FirstOrDefault();
                                    if (iQuantity != null)
                                    {
                                        decimal doiQuantity;

                                        bool Flag = Decimal.TryParse(iQuantity.Value.Trim(), out doiQuantity);
                                        if (!Flag)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量格式不正确!";
                                            continue;
                                        }
                                        if (doiQuantity < 0)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量不能小于0!";
                                            continue;
                                        }
                                        modOutAsn_D.iquantity = doiQuantity;
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据数量不能为空!";
                                        continue;
                                    }

                                    if (rowirowno != null)
                                    {
                                        modOutAsn_D.cerpcodeline = rowirowno.Value.Trim();
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据ERPCodeLine不能为空";
                                        continue;

                                    }

                                    XElement cCusCode = row.Descendants("cCusCode").FirstOrDefault();
                                    if (cCusCode != null)
                                    {
                                        if (System.Text.Encoding.Default.GetBytes(cCusCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码长度不能超过30!";
                                            continue;
                                        }

                                        BASE_CLIENT modClient = modContext.BASE_CLIENT.Where(x => x.cclientid.Equals(cCusCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modClient != null)
                                        {
                                            // The header's client fields are cclientcode and
                                            // cclient. Without a customer element they are
                                            // cleared.
                                            modOutAsn.cclientcode = modClient.cclientid;
                                            modOutAsn.cclient = modClient.cclientname;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码在WMS中不存在!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        modOutAsn.cclientcode = "";
                                        modOutAsn.cclient = "";
                                    }



                                    #endregion


                                    #endregion
                                    #region 保存数据
                                    if (isAdd)
                                    {
                                        DateTime dCreate = DateTime.Now;
                                        // New outbound headers start with is_merge 0, cdefine2 1,
                                        // idefine5 0, no fg_qty, an empty billno and special_out
                                        // 0. An existing header keeps its stored values for these.
                                        modOutAsn.is_merge = 0;
                                        modOutAsn.cdefine2 = "1";
                                        modOutAsn.idefine5 = 0;
                                        modOutAsn.ccreateownercode = "ERP";
                                        modOutAsn.cstatus = "0";
                                        modOutAsn.fg_qty = null;
                                        modOutAsn.billno = "";
                                        modOutAsn.special_out = 0;
                                        modOutAsn.dcreatetime = dCreate;
                                        modContext.OUTASN.Add(modOutAsn);
                                    }
                                    // New lines get status 0 and manual 0. Saving them also writes
                                    // a new header added just above.
                                    if (isAddDetail)
                                    {
                                        modOutAsn_D.cstatus = "0";
                                        modOutAsn_D.manual = 0;
                                        modContext.OUTASN_D.Add(modOutAsn_D);
                                        modContext.SaveChanges();
                                    }
                                    else
                                    {
                                        modContext.OUTASN_D.Attach(modOutAsn_D);
                                        modContext.Entry(modOutAsn_D).State = System.Data.Entity.EntityState.Modified;
                                        modContext.SaveChanges();
                                    }

                                    #endregion

              

                                }
                                else
                                {
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }
                            }
                            UndoRejectedChanges(modContext);

                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        InsertErrorMsg(modContext, strCheck, "WS_SALESOUTASN_U8", "保存销售出库信息失败", "", "6", "销售出库信息", xml);
                    }
                    else
                    {

                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_SALESOUTASN_U8", "保存销售出库信息成功", "", "6", "销售出库信息", xml);
                    }
                    #region 写入运行日志
                    // The next start time comes from the last row's Lastupdatetime, with the same
                    // fallbacks as in the inbound methods.
                    try
                    {
                        //获取最后一行的时间
                        XElement rowModifiedTime = lines.LastOrDefault().Descendants("Lastupdatetime").FirstOrDefault();
                        if (rowModifiedTime != null)
                        {
                            string strModifiedTime = rowModifiedTime.Value;
                            string strForatDate = "";
                            XMLHelper.GetDateFormat1(strModifiedTime, out strForatDate);
                            try
                            {
                                if (strForatDate != "")
                                {
                                    runTime = DateTime.Parse(strForatDate);
                                }
                            }
                            catch (Exception)
                            {
                                runTime = DateTime.Parse(interfacelstrundate);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        runTime = DateTime.Parse(interfacelstrundate);
                    }

                    // Keyed by WS_SALESOUTASN_U8, which gives sales outbound its own start time.
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_SALESOUTASN_U8_销售出库接口";
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_SALESOUTASN_U8";
                    mod.REMARK = "WS_SALESOUTASN_U8_销售出库接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {

                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_SALESOUTASN_U8", "保存销售出库信息失败", "", "6", "销售出库信息", xml);
                }
            }
            LogHelper.Log("新增销售出库接口WS_SALESOUTASN_U8返回结果为：----" + result);
            return result;
        }

        /// <summary>
        /// 出库单_其他出库USMInterface.WSDeliveryNote
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public string WS_OTHEROUTASN_U8(string xml, string interfacelstrundate)
        {

            // Handles other outbound with the same steps as sales outbound. Only the case name,
            // the log type id 7 and the log texts differ, and its ERP request came from the
            // mappings for WMS code 206.
            context = new ASRS.DAL.DBContext();
            string result = "";
            LogHelper.Log("新增其他出库接口WS_OTHEROUTASN_U8收到请求,请求参数为：----" + xml);
            using (DBContext modContext = context)
            {
                int num = 0;
                DateTime runTime = DateTime.Parse(interfacelstrundate);
                try
                {

                    IEnumerable<XElement> lines = XMLHelper.GetMainRows_U8(xml);

                    string strCheck = string.Empty;

                    int lineid = 1;

                    if (lines != null && lines.Any())
                    {


                        if (string.IsNullOrEmpty(strCheck))
                        {


                            foreach (var row in lines)
                            {
                                UndoRejectedChanges(modContext);
                                num++;

                                bool isAdd = true;
                                bool isAddDetail = true;
                                Decimal iType = 0;


                                XElement IDRow = row.Descendants("ID").FirstOrDefault();


                                XElement rowcCode = row.Descendants("cCode").FirstOrDefault();
                                XElement rowcInvCode = row.Descendants("cInvCode").FirstOrDefault();
                                XElement rowirowno = row.Descendants("irowno").FirstOrDefault();
                                if (IDRow != null && rowcCode != null && rowcInvCode != null && rowirowno != null)
                                {
                                    XElement cRdCode = row.Descendants("cRdCode").FirstOrDefault();
                                    if (cRdCode != null)
                                    {
                                        if (string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据出库类别不能为空!";
                                            continue;
                                        }
                                        var modMapping = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(cRdCode.Value.Trim()) && x.CStatus == "0" && x.type == "OUT").FirstOrDefault();
                                        if (modMapping != null)
                                        {
                                            bool blt = Decimal.TryParse(modMapping.WMS_TypeCode.Trim(), out iType);
                                            if (!blt)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据出库类别在WMS中值不可以转换成Decimal型!";
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据出库类别在WMS中没有匹配值!";
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据出库类别不能为空!";
                                        continue;
                                    }



                                    // The decimal itype match works as in sales outbound, so the
                                    // same ERP code under two mapped outbound types gives two
                                    // headers.
                                    OUTASN modOutAsn = modContext.OUTASN.AsEnumerable()
                                        .Where(x => x.cerpcode == rowcCode.Value.Trim() && x.ccreateownercode == "ERP" && x.cstatus != "6" && x.itype == iType)
                                            .FirstOrDefault();

                                    if (modOutAsn == null)
                                    {
                                        modOutAsn = new OUTASN();
                                        modOutAsn.id = System.Guid.NewGuid().ToString();
                                        modOutAsn.cticketcode = new ASRS.Business.Base.Fun_CreateNo().CreateNo("OUTASN");
                                        modOutAsn.itype = iType;
                                    }
                                    else
                                    {
                                        if (modOutAsn.cstatus == "0")
                                        {
                                            isAdd = false;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据" + modOutAsn.cerpcode + "已经开始作业!";
                                            continue;
                                        }
                                    }


                                    if (cRdCode != null && !string.IsNullOrEmpty(cRdCode.Value.Trim()))
                                    {
                                        BASE_DOCUREASON doReason = modContext.BASE_DOCUREASON.AsEnumerable()
                                           .Where(x => x.reasoncode == cRdCode.Value.Trim() && x.isfromerp == "1")
                                           .FirstOrDefault();

                                        if (doReason != null)
                                        {
                                            modOutAsn.reasoncode = doReason.reasoncode;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据理由码在WMS中没有匹配值!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据入库类别不能为空!";
                                        continue;
                                    }


                                    OUTASN_D modOutAsn_D = modContext.OUTASN_D.AsEnumerable()
                                        .Where(x => x.id == modOutAsn.id && x.cinvcode == rowcInvCode.Value.Trim() && x.cerpcodeline == rowirowno.Value)
                                        .FirstOrDefault();

                                    if (modOutAsn_D == null)
                                    {
                                        modOutAsn_D = new OUTASN_D();
                                        modOutAsn_D.id = modOutAsn.id;
                                        modOutAsn_D.ids = System.Guid.NewGuid().ToString();
                                        // Line numbering follows the inbound rule: 1 on a new
                                        // header, otherwise the highest stored lineid plus one.
                                        if (isAdd)
                                        {
                                            lineid = 1;
                                        }
                                        else
                                        {
                                            if (modContext.OUTASN_D.AsEnumerable().Where(x => x.id == modOutAsn_D.id).Count() > 0)
                                            {
                                                lineid = (int)modContext.OUTASN_D.AsEnumerable().Where(x => x.id == modOutAsn_D.id).Select(n => n.lineid).ToList().Max() + 1;
                                            }
                                            else
                                            {
                                                lineid = 1;
                                            }
                                        }
                                        modOutAsn_D.lineid = lineid;
                                        lineid++;
                                    }
                                    else
                                    {
                                        isAddDetail = false;
                                    }


                                    #region 单据主表
                                    #region MyRegion

                                    if (rowcCode != null)
                                    {
                                       
                                        if (System.Text.Encoding.Default.GetBytes(rowcCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据ERPCOED长度不能超过30!";
                                            continue;
                                        }
                                        modOutAsn.cerpcode = rowcCode.Value.Trim();

                                    }

                                    XElement rowcWhCode = row.Descendants("cWhCode").FirstOrDefault();
                                    if (rowcWhCode != null)
                                    {
                                        if (isAddDetail)
                                        {
                                            if (string.IsNullOrEmpty(rowcWhCode.Value.Trim()))
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码不能为空!";
                                                continue;
                                            }
                                            if (System.Text.Encoding.Default.GetBytes(rowcWhCode.Value.Trim()).Length > 30)
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码长度不能超过30!";
                                                continue;
                                            }

                                            BASE_TypeMapping wareHouseTypeModel = modContext.BASE_TypeMapping.Where(x => x.ERP_TypeCode.Equals(rowcWhCode.Value.Trim()) && x.CStatus == "0" && x.type == "WareHouse_Type").FirstOrDefault();
                                            if (wareHouseTypeModel != null)
                                            {
                                                modOutAsn_D.DfWHSCode = wareHouseTypeModel.WMS_TypeCode.Trim();
                                                modOutAsn.worktype = ASRS.Business.CommonHelp.GetWorkTypeByWareHouse(rowcWhCode.Value.Trim());
                                            }
                                            else
                                            {
                                                strCheck = strCheck + "第" + num.ToString() + "条数据仓库编码在WMS中没有匹配值!";
                                                continue;
                                            }
                                        }
                                    }

                                    #endregion

                                    #region 详细

                                    if (rowcInvCode != null)
                                    {
                                        if (string.IsNullOrEmpty(rowcInvCode.Value.Trim()))
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                            continue;
                                        }
                                        if (System.Text.Encoding.Default.GetBytes(rowcInvCode.Value.Trim()).Length > 240)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据物料编码长度不能超过240!";
                                            continue;
                                        }

                                        BASE_PART modPart = modContext.BASE_PART.Where(x => x.cpartnumber.Equals(rowcInvCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modPart != null)
                                        {
                                            modOutAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modOutAsn_D.cinvname = modPart.cpartname;
                                        }
                                        else
                                        {
                                            modOutAsn_D.cinvcode = rowcInvCode.Value.Trim();
                                            modOutAsn_D.cinvname = rowcInvCode.Value.Trim();
                                        }

                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据物料编码不能为空!";
                                        continue;
                                    }


                                    XElement iQuantity = row.Descendants("iQuantity").FirstOrDefault();
                                    if (iQuantity != null)
                                    {
                                        decimal doiQuantity;

                                        bool Flag = Decimal.TryParse(iQuantity.Value.Trim(), out doiQuantity);
                                        if (!Flag)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量格式不正确!";
                                            continue;
                                        }
                                        if (doiQuantity < 0)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据数量不能小于0!";
                                            continue;
                                        }
                                        modOutAsn_D.iquantity = doiQuantity;
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据数量不能为空!";
                                        continue;
                                    }


                                    if (rowirowno != null)
                                    {
                                        modOutAsn_D.cerpcodeline = rowirowno.Value.Trim();
                                    }
                                    else
                                    {
                                        strCheck = strCheck + "第" + num.ToString() + "条数据ERPCodeLine不能为空";
                                        continue;
                                    }

                                    XElement cCusCode = row.Descendants("cCusCode").FirstOrDefault();
                                    if (cCusCode != null)
                                    {
                                        if (System.Text.Encoding.Default.GetBytes(cCusCode.Value.Trim()).Length > 30)
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码长度不能超过30!";
                                            continue;
                                        }

                                        BASE_CLIENT modClient = modContext.BASE_CLIENT.Where(x => x.cclientid.Equals(cCusCode.Value.Trim()) && x.cstatus == "0").FirstOrDefault();
                                        if (modClient != null)
                                        {
                                            modOutAsn.cclientcode = modClient.cclientid;
                                            modOutAsn.cclient = modClient.cclientname;
                                        }
                                        else
                                        {
                                            strCheck = strCheck + "第" + num.ToString() + "条数据客户编码在WMS中不存在!";
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        modOutAsn.cclientcode = "";
                                        modOutAsn.cclient = "";
                                    }



                                    #endregion


                                    #endregion
                                    #region 保存数据
                                    if (isAdd)
                                    {
                                        DateTime dCreate = DateTime.Now;
                                        modOutAsn.is_merge = 0;
                                        modOutAsn.cdefine2 = "1";
                                        modOutAsn.idefine5 = 0;
                                        modOutAsn.ccreateownercode = "ERP";
                                        modOutAsn.cstatus = "0";
                                        modOutAsn.fg_qty = null;
                                        modOutAsn.billno = "";
                                        modOutAsn.special_out = 0;
                                        modOutAsn.dcreatetime = dCreate;
                                        modContext.OUTASN.Add(modOutAsn);
                                    }
                                    if (isAddDetail)
                                    {
                                        modOutAsn_D.cstatus = "0";
                                        modOutAsn_D.manual = 0;
                                        modContext.OUTASN_D.Add(modOutAsn_D);
                                        modContext.SaveChanges();
                                    }
                                    else
                                    {
                                        modContext.OUTASN_D.Attach(modOutAsn_D);
                                        modContext.Entry(modOutAsn_D).State = System.Data.Entity.EntityState.Modified;
                                        modContext.SaveChanges();
                                    }

                                    #endregion



                                }
                                else
                                {
                                    strCheck = strCheck + "第" + num.ToString() + "条数据格式不正确！";
                                    break;
                                }


                            }
                            // Final cleanup of a last rejected row, before the log and run-time
                            // saves on this context.
                            UndoRejectedChanges(modContext);

                        }
                    }
                    else
                    {
                        strCheck = "请求信息格式不正确或者当前没有满足条件的数据！";
                    }

                    if (!string.IsNullOrEmpty(strCheck))
                    {
                        result = XMLHelper.ReturnMSG("", "1", strCheck);

                        InsertErrorMsg(modContext, strCheck, "WS_OTHEROUTASN_U8", "保存其他出库信息失败", "", "7", "其他出库信息", xml);
                    }
                    else
                    {

                        result = XMLHelper.ReturnMSG("", "0", "保存成功！");
                        //成功消息入库
                        InsertErrorMsg(modContext, strSuccessValue, "WS_OTHEROUTASN_U8", "保存其他出库信息成功", "", "7", "其他出库信息", xml);
                    }
                    #region 写入运行日志
                    try
                    {
                        //获取最后一行的时间
                        XElement rowModifiedTime = lines.LastOrDefault().Descendants("Lastupdatetime").FirstOrDefault();
                        if (rowModifiedTime != null)
                        {
                            string strModifiedTime = rowModifiedTime.Value;
                            string strForatDate = "";
                            XMLHelper.GetDateFormat1(strModifiedTime, out strForatDate);
                            try
                            {
                                if (strForatDate != "")
                                {
                                    runTime = DateTime.Parse(strForatDate);
                                }
                            }
                            catch (Exception)
                            {
                                runTime = DateTime.Parse(interfacelstrundate);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        runTime = DateTime.Parse(interfacelstrundate);
                    }

                    // Keyed by WS_OTHEROUTASN_U8, separate from sales outbound even though both
                    // write OUTASN.
                    Base_Interface_RunTime mod = new Base_Interface_RunTime();
                    mod.ID = System.Guid.NewGuid().ToString();
                    mod.JOBNAME = "INTERFACE_U8";
                    mod.JOBDESC = "WS_OTHEROUTASN_U8_其他出库接口";
                    mod.RUNTIME = runTime;
                    mod.CDEFINE1 = "WS_OTHEROUTASN_U8";
                    mod.REMARK = "WS_OTHEROUTASN_U8_其他出库接口";
                    mod.CREATEUSER = "ERP";
                    mod.CREATETIME = DateTime.Now;
                    modContext.Base_Interface_RunTime.Add(mod);
                    modContext.SaveChanges();
                    #endregion
                }
                catch (Exception ex)
                {

                    result = XMLHelper.ReturnMSG("", "1", "保存失败！");
                    InsertErrorMsg(modContext, "发生异常：当前数据行" + num.ToString() + ex.ToString(), "WS_OTHEROUTASN_U8", "保存其他出库信息失败", "", "7", "其他出库信息", xml);
                }
            }
            LogHelper.Log("新增其他出库接口WS_OTHEROUTASN_U8返回结果为：----" + result);
            return result;
        }




        /// <summary>
        /// 通用的插入ERRORLOG的方法，简化代码
        /// </summary>
        /// <param name="modContext"></param>
        /// <param name="Msg">错误信息</param>
        /// <param name="MethodNameInfo">接口名称英文（必须调用的方法名）</param>
        /// <param name="MethodNameCH">接口的中文解释</param>
        /// <param name="erpCode">ERPCODE</param>
        /// <param name="type">类型ID,来自代码里面的域</param>
        /// <param name="typeName">类型名称</param>
        /// <param name="requestXml">接收的XML</param>
        public void InsertErrorMsg(DBContext modContext, string Msg, string MethodNameInfo, string MethodNameCH, string erpCode, string type, string typeName, string requestXml)
        {



            // The limit is tested in Encoding.Default bytes but applied in characters: an ASCII
            // message of 2500 characters becomes its first 2000.
            if (System.Text.Encoding.Default.GetBytes(Msg).Length > 2000)
            {
                Msg = Msg.Substring(0, Math.Min(Msg.Length, 2000));
            }

            // Every value except the generated ID and the timestamp goes through EscapeSql, which
            // keeps quotes inside their string literals. CREATEDATE is DateTime.Now in the current
            // culture's default text, so the database has to read that format. BO receives the
            // request XML.
            string SQL = "INSERT INTO dbo.BASE_INTERFACELOG\r\n                            ( ID ,                             \r\n                              ERPCODE ,\r\n                              TYPEID ,\r\n                              METHODNAME ,\r\n                              ERRORMSG ,\r\n                              CREATEDATE ,\r\n                              CREATEOWNER ,                           \r\n                              BO ,\r\n                              TYPENAME\r\n                            )\r\n                    VALUES  ( '" + System.Guid.NewGuid().ToString() + "' , '" + EscapeSql(erpCode) + "',  '" + EscapeSql(type) + "',  '" + EscapeSql(MethodNameInfo) + "',  '" + EscapeSql(Msg) + "',  '" + DateTime.Now.ToString() + "',  'WMS',  '" + EscapeSql(requestXml) + "',  '" + EscapeSql(typeName) + "'  )";
            try
            {
                // The row is written outside every EF context, so no later SaveChanges or
                // UndoRejectedChanges touches it. A failed write is logged and caught here, so it
                // does not end the sync.
                SqlDBHelp.ExecuteNonQuery(SQL);
            }
            catch (Exception ex)
            {
                LogHelper.Log("插入BASE_INTERFACELOG表失败:" + (ex.InnerException != null ? ex.InnerException : ex).ToString());
            }
        }

        /// <summary>
        /// A rejected row may already have changed the tracked rows it loaded (an existing client,
        /// part, notice header or line) before its check failed. Those changes are read back from
        /// the database here, so that no later SaveChanges of the same context writes them. Every
        /// accepted row is saved at once, so any row still modified belongs to a rejected one.
        /// </summary>
        private static void UndoRejectedChanges(DBContext modContext)
        {
            // The list is taken first because Reload sets each entry back to Unchanged while the
            // loop runs. Only Modified entries are touched. A new client or part that was never
            // added is not tracked, so a rejected one just goes out of scope.
            foreach (var entry in modContext.ChangeTracker.Entries().Where(x => x.State == System.Data.Entity.EntityState.Modified).ToList())
            {
                entry.Reload();
            }
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so a'b becomes a''b. Null stays null, and the string
            // concatenation in InsertErrorMsg turns it into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }



        #region Service+Path
        /// <summary>
        /// Stored as the message of the log row after every successful WS_ call.
        /// </summary>
        private static readonly String strSuccessValue = "OK";

        #endregion
    }

}
