/*
 * Compares ERP stock for warehouse code "101", fetched through the WS_STOCK SOAP call, with WMS
 * current stock summed per warehouse and item code. Both compare methods get ERP data from
 * GetStockInfoByAPI, which returns null when the call gives no array, so each replaces null with
 * an empty list. CompareAllFromErp clears through the repository and then inserts one discrepancy
 * row per mismatched, WMS-only or ERP-only key. CompareStockByCeriaFromErp returns an unsaved list
 * driven by the ERP side for one code filter. Every discrepancy is ERP quantity minus WMS
 * quantity.
 */
using EvveNex.ExternalService.NCSServiceReference;
using EvveNex.WMS.DAL.Model;
using EvveNex.WMS.Repository.Stock;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.ExternalService.NCS
{
    public class StockCompare
    {
        /// <summary>
        /// 从ERP获取库存数据对比
        /// </summary>
        public void CompareAllFromErp()
        {
            // Called with no code, so the ERP call gets an empty item code; a null result becomes
            // an empty list on the next line, so the second loop then runs zero times.
            List<Repertory> sapList = GetStockInfoByAPI();
            sapList = sapList ?? new List<Repertory>();

            // Loads every WMS current stock row with no filter; the grouping below happens in
            // memory.
            List<Stock_Current> stockCurrents = new StockRepository().GetAllStockCurrent();
            // WMS rows are summed per warehouse and item code. For example, rows of 5, 2 and 1 for
            // one item give iqty 8. The same code under two names gives one group, named after its
            // first row, as the ERP holds one quantity for it.
            var stockGroup = stockCurrents.GroupBy(x => new { x.cwarehousecode, x.cinvcode })
                                    .Select(t=>new {cwarehousecode=t.Key.cwarehousecode,cinvcode=t.Key.cinvcode,cinvname=t.First().cinvname,iqty=t.Sum(x=>x.iqty) }).ToList();

            // Runs once, before any insert, so the rows this run writes come after it.
            new StockRepository().DeleteStockDiscrepencyToday();
            // Pass one walks the WMS groups: a matched ERP row with an equal quantity writes
            // nothing, a different quantity writes ERP minus WMS, and a missing ERP row writes ERP
            // quantity 0.
            foreach (var current in stockGroup)
            {
                // Linear search for each group; if the ERP list holds the same warehouse and code
                // twice, only the first is compared.
                Repertory sap = sapList != null ? sapList.Where(x => x.Whscode == current.cwarehousecode && x.ItemCode == current.cinvcode).FirstOrDefault() : null;

                if (sap != null)
                {
                    // Example: ERP 10 and WMS 8 give a row with discrepancy 2; ERP 8 and WMS 10
                    // give -2.
                    if (sap.SAPQty != current.iqty)
                    {
                        Rrt_Stock_Discrepency rrt_Stock_Discrepency = new Rrt_Stock_Discrepency();
                        rrt_Stock_Discrepency.id = Guid.NewGuid().ToString();
                        rrt_Stock_Discrepency.warehouseid = current.cwarehousecode;
                        rrt_Stock_Discrepency.cpartnumber = current.cinvcode;
                        rrt_Stock_Discrepency.cpartname = current.cinvname;
                        rrt_Stock_Discrepency.ebs_stock_qty = sap.SAPQty;
                        rrt_Stock_Discrepency.wms_stock_qty = current.iqty;
                        rrt_Stock_Discrepency.discrepency_qty = sap.SAPQty - current.iqty;
                        rrt_Stock_Discrepency.create_time = DateTime.Now;
                        rrt_Stock_Discrepency.create_owner = "WMS";

                        // Each mismatch is its own insert call on a new repository instance.
                        new StockRepository().InsertStockDiscrepency(rrt_Stock_Discrepency);
                    }

                }
                else
                {
                    // WMS-only key: for WMS 8 the row holds ERP 0, WMS 8 and discrepancy -8.
                    Rrt_Stock_Discrepency rrt_Stock_Discrepency = new Rrt_Stock_Discrepency();
                    rrt_Stock_Discrepency.id = Guid.NewGuid().ToString();
                    rrt_Stock_Discrepency.warehouseid = current.cwarehousecode;
                    rrt_Stock_Discrepency.cpartnumber = current.cinvcode;
                    rrt_Stock_Discrepency.cpartname = current.cinvname;
                    rrt_Stock_Discrepency.ebs_stock_qty = 0;
                    rrt_Stock_Discrepency.wms_stock_qty = current.iqty;
                    rrt_Stock_Discrepency.discrepency_qty = 0 - current.iqty;
                    rrt_Stock_Discrepency.create_time = DateTime.Now;
                    rrt_Stock_Discrepency.create_owner = "WMS";

                    new StockRepository().InsertStockDiscrepency(rrt_Stock_Discrepency);
                }

            }


            // Pass two adds keys found only in the ERP list; keys with a WMS group were handled in
            // pass one and are skipped. An ERP-only key listed twice is written once per ERP row.
            foreach (var item in sapList)
            {
                var current = stockGroup != null ? stockGroup.Where(x => x.cwarehousecode == item.Whscode && x.cinvcode == item.ItemCode).FirstOrDefault() : null;
                if (current == null)
                {
                    Rrt_Stock_Discrepency rrt_Stock_Discrepency = new Rrt_Stock_Discrepency();
                    rrt_Stock_Discrepency.id = Guid.NewGuid().ToString();
                    rrt_Stock_Discrepency.warehouseid = item.Whscode;
                    rrt_Stock_Discrepency.cpartnumber = item.ItemCode;
                    rrt_Stock_Discrepency.cpartname = item.ItemName;
                    rrt_Stock_Discrepency.ebs_stock_qty = item.SAPQty;
                    rrt_Stock_Discrepency.wms_stock_qty = 0;
                    // Example: ERP 5 with no WMS stock gives discrepancy 5.
                    rrt_Stock_Discrepency.discrepency_qty = item.SAPQty - 0;
                    rrt_Stock_Discrepency.create_time = DateTime.Now;
                    rrt_Stock_Discrepency.create_owner = "WMS";

                    new StockRepository().InsertStockDiscrepency(rrt_Stock_Discrepency);
                }
            }

        }


        /// <summary>
        /// 对比指定型号库存
        /// </summary>
        public IEnumerable<Rrt_Stock_Discrepency> CompareStockByCeriaFromErp(string cinvcode)
        {
            // The code filter goes both to the ERP call and to the repository query.
            List<Repertory> sapList = GetStockInfoByAPI(cinvcode);

            sapList = sapList ?? new List<Repertory>();

            StockRepository stockRepository = new StockRepository();

            List<Stock_Current> stockCurrents = stockRepository.GetAllStockCurrent(cinvcode);

            List<WMS_Group_Stock> stockGroup = new List<WMS_Group_Stock>();

            // With no WMS rows, stockGroup stays an empty list, and every ERP row later shows WMS
            // quantity 0.
            if (stockCurrents != null && stockCurrents.Any())
            {
                if (!string.IsNullOrEmpty(cinvcode))
                {
                    // Contains is a case-sensitive substring match, so a filter of "AB1" also
                    // keeps "XAB12"; it is applied in memory on top of whatever the repository
                    // query returned.
                    stockGroup = stockCurrents.Where(x => x.cinvcode.Contains(cinvcode)).GroupBy(x => new { x.cwarehousecode, x.cinvcode })
                                   .Select(t => new WMS_Group_Stock
                                   {
                                       cwarehousecode = t.Key.cwarehousecode,
                                       cinvcode = t.Key.cinvcode,
                                       cinvname = t.First().cinvname,
                                       iqty = t.Sum(x => x.iqty)
                                   }).ToList();
                }
                else
                {
                    // With a null or empty filter, the same grouping runs with no extra in-memory
                    // filter.
                    stockGroup = stockCurrents.GroupBy(x => new { x.cwarehousecode, x.cinvcode })
                                   .Select(t => new WMS_Group_Stock
                                   {
                                       cwarehousecode = t.Key.cwarehousecode,
                                       cinvcode = t.Key.cinvcode,
                                       cinvname = t.First().cinvname,
                                       iqty = t.Sum(x => x.iqty)
                                   }).ToList();
                }                          
                                      
            }

            stockGroup = stockGroup == null ? new List<WMS_Group_Stock>() : stockGroup;

            // This is a left join from the ERP side on warehouse and item code, so WMS-only items
            // never appear. The query is deferred and runs on each enumeration, and nothing is
            // saved.
            var differences = from e in sapList
                              join o in stockGroup
                              on new { w = e.Whscode, c = e.ItemCode } equals new { w = o.cwarehousecode, c = o.cinvcode } into j_join
                              from x in j_join.DefaultIfEmpty()
                              orderby e.ItemCode
                              select new Rrt_Stock_Discrepency
                              {
                                  // These rows get no id, create time or owner, since they are
                                  // only returned and not saved. Example: ERP 10 with a WMS group
                                  // of 7 gives discrepancy 3 and the WMS name; with no WMS group
                                  // it gives WMS 0, discrepancy 10 and the ERP name.
                                  warehouseid=e.Whscode,
                                  cpartnumber=e.ItemCode,
                                  cpartname = x==null? e.ItemName:x.cinvname,
                                  ebs_stock_qty=e.SAPQty,
                                  wms_stock_qty= x==null?0:x.iqty,
                                  discrepency_qty = e.SAPQty - (x == null ? 0 : x.iqty)
                              };

            // An empty ERP list yields an empty sequence, never null.
            return differences;
        }


        /// <summary>
        /// 根据接口获取库存
        /// </summary>
        public List<Repertory> GetStockInfoByAPI(string cinvcode = "")
        {
            // Logs before the call; if WS_STOCK throws, the exception leaves the method and
            // neither later log is written.
            LogHelper.Log("开始调用ERP接口WS_STOCK获取库存数据");

            MethodSoapClient soapClient = new MethodSoapClient();
            // Warehouse code "101" is fixed; the item code is passed through unchanged, empty
            // string by default.
            Repertory[] repertories = soapClient.WS_STOCK("101", cinvcode);
            soapClient.Close();

            LogHelper.Log("ERP接口WS_STOCK,返回结果是：" + LogHelper.GetSerializeString(repertories));

            WS_STOCK_Request wS_STOCK_Request = new WS_STOCK_Request();
            wS_STOCK_Request.Whscode = "101";
            wS_STOCK_Request.ItemCode = cinvcode;
            // Saves the request and the raw response, even a null one, to the interface log.
            LogHelper.SaveInterFaceLog("", "3", "库存存货", "WS_STOCK", wS_STOCK_Request, repertories);


            // A null array gives null, not an empty list, so callers must check; both methods in
            // this class do.
            List<Repertory> sapList = repertories != null ? repertories.ToList() : null;

            return sapList;
        }
    }

    /// <summary>
    /// Mirrors the two WS_STOCK arguments so they can be serialized into the interface log.
    /// </summary>
    public class WS_STOCK_Request
    {
        public string Whscode { get; set; }

        public string ItemCode { get; set; }
    }

    /// <summary>
    /// Holds WMS stock summed per warehouse and item code, used for the filtered compare.
    /// </summary>
    public class WMS_Group_Stock
    {
        public string cwarehousecode { get; set; }

        public string cinvcode { get; set; }

        public string cinvname { get; set; }

        public decimal iqty { get; set; }
    }
}
