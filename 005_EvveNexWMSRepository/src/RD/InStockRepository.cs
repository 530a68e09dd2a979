/*
 * Data access for inbound headers (INASN, with INASN_D lines) and their inbound bills (INBILL,
 * with INBILL_D lines) in a sync pass. Headers are listed at cstatus '3'. Per header, bills and
 * bill lines are read under one filter, bills at cstatus '1' linked by casnid. Marking a bill '2'
 * or a header '7' removes it from those sets. Details have to be read before the bills are marked,
 * or they are no longer found.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.RD
{
    public class InStockRepository
    {
        /// <summary>
        /// 通过ID查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public InAsnModel GetInAsnById(string id)
        {
            string sql = @" select * from dbo.INASN where id = @id ";
            // FirstOrDefault yields null when no header has this id.
            InAsnModel result = DapperHelper.Query<InAsnModel>(sql, new { id }).FirstOrDefault<InAsnModel>();

            return result;
        }

        /// <summary>
        /// 查询未同步的入库单（入库任务）
        /// </summary>
        /// <returns></returns>
        public List<InAsnModel> GetUnSyncInAsnList()
        {
            // Oldest first by dcreatetime, so headers come back in creation order.
            string sql = string.Format(@" select * from dbo.INASN where cstatus = '3' order by dcreatetime asc ");
            List<InAsnModel> result = DapperHelper.Query<InAsnModel>(sql).ToList<InAsnModel>();

            return result;
        }

        /// <summary>
        /// 查询未同步的入库单据
        /// </summary>
        /// <returns></returns>
        public List<InbillModel> GetUnSyncInBillListByAsnId(string asnid)
        {
            // Inbound bills link to their header through casnid, unlike outbound bills, and only
            // those at cstatus '1' count as unsynced.
            string sql = @" select * from dbo.INBILL where cstatus = '1' and casnid = @asnid order by dcreatetime asc ";
            List<InbillModel> result = DapperHelper.Query<InbillModel>(sql, new { asnid }).ToList<InbillModel>();

            return result;
        }

        /// <summary>
        /// 入库单据更改为已同步
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateInBillToSynced(string id)
        {
            // Moving cstatus from '1' to '2' drops the bill from GetUnSyncInBillListByAsnId and
            // GetInBillDetailsByAsnId. The return value is the affected-row count.
            string sql = @" update dbo.INBILL set cstatus = '2' where id = @id ";
            return DapperHelper.Execute(sql, new { id });
        }

        /// <summary>
        /// 入库单更改为已同步
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateInAsnToSynced(string id)
        {
            // Setting '7' drops the header from GetUnSyncInAsnList, which reads cstatus '3' only.
            string sql = @" update dbo.INASN set cstatus = '7' where id = @id ";
            return DapperHelper.Execute(sql, new { id });
        }

        /// <summary>
        /// 查询入库单明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<InAsn_DModel> GetInAsnDetailsByAsnId(string id)
        {
            // Lines are matched on the header's id column and come back in LineID order.
            string sql = @" select * from dbo.INASN_D where id = @id order by LineID asc ";
            List<InAsn_DModel> result = DapperHelper.Query<InAsn_DModel>(sql, new { id }).ToList<InAsn_DModel>();

            return result;
        }

        /// <summary>
        /// 查询入库单据明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<InBill_DModel> GetInBillDetailsByAsnId(string id)
        {
            // Here id is the header id. The subquery picks that header's bills still at cstatus
            // '1', and lines are matched on those bill ids, so lines of bills already marked
            // synced are skipped.
            string sql = @" select * from dbo.INBILL_D where id in (select id from dbo.INBILL where cstatus = '1' and casnid = @id ) ";
            List<InBill_DModel> result = DapperHelper.Query<InBill_DModel>(sql, new { id }).ToList<InBill_DModel>();

            return result;

        }

    }
}
