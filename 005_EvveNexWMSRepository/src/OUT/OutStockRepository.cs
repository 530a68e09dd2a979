/*
 * Data access for outbound headers (OUTASN, with OUTASN_D lines) and their outbound bills
 * (OUTBILL, with OUTBILL_D lines) in a sync pass. Headers are listed at cstatus '3'. Per header,
 * bills and bill lines are read under one shared filter, bills at cstatus '2' linked by coutasnid.
 * Marking a bill '3' or a header '7' takes it out of those sets. Details therefore have to be read
 * before the bills are marked, or they are no longer returned.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.OUT
{
    public class OutStockRepository
    {
        /// <summary>
        /// 通过ID查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OutAsnModel GetOutAsnById(string id)
        {
            string sql = @" select * from dbo.OUTASN where id = @id ";
            // FirstOrDefault yields null when no header has this id.
            OutAsnModel result = DapperHelper.Query<OutAsnModel>(sql, new { id }).FirstOrDefault<OutAsnModel>();

            return result;
        }

        /// <summary>
        /// 查询未同步的出库库单（出库任务）
        /// </summary>
        /// <returns></returns>
        public List<OutAsnModel> GetUnSyncOutAsnList()
        {
            // Oldest first by dcreatetime, so headers come back in creation order.
            string sql = string.Format(@" select * from dbo.OUTASN where cstatus = '3' order by dcreatetime asc ");
            List<OutAsnModel> result = DapperHelper.Query<OutAsnModel>(sql).ToList<OutAsnModel>();

            return result;
        }

        /// <summary>
        /// 查询未同步的出库单据
        /// </summary>
        /// <returns></returns>
        public List<OutBillModel> GetUnSyncOutBillListByAsnId(string asnid)
        {
            // Bills are tied to a header through coutasnid, and only those still at cstatus '2'
            // come back.
            string sql = @" select * from dbo.OUTBILL where cstatus = '2' and coutasnid = @asnid order by dcreatetime asc ";
            List<OutBillModel> result = DapperHelper.Query<OutBillModel>(sql, new { asnid }).ToList<OutBillModel>();

            return result;
        }

        /// <summary>
        /// 出库单据更改为已同步
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateOutBillToSynced(string id)
        {
            // Moving cstatus from '2' to '3' drops the bill from both GetUnSyncOutBillListByAsnId
            // and GetOutBillDetailsByAsnId. The return value is the affected-row count, 0 for an
            // unknown id.
            string sql = @" update dbo.OUTBILL set cstatus = '3' where id = @id ";
            return DapperHelper.Execute(sql, new { id });
        }

        /// <summary>
        /// 出库单更改为已同步
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpdateOutAsnToSynced(string id)
        {
            // Setting '7' drops the header from GetUnSyncOutAsnList, which reads cstatus '3' only.
            string sql = @" update dbo.OUTASN set cstatus = '7' where id = @id ";
            return DapperHelper.Execute(sql, new { id });
        }

        /// <summary>
        /// 查询出库单明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<OutAsn_DModel> GetOutAsnDetailsByAsnId(string id)
        {
            // Lines are matched on the same id column as the header, not a separate key, and come
            // back in LineID order.
            string sql = @" select * from dbo.OUTASN_D where id = @id order by LineID asc ";
            List<OutAsn_DModel> result = DapperHelper.Query<OutAsn_DModel>(sql, new { id }).ToList<OutAsn_DModel>();

            return result;
        }

        /// <summary>
        /// 查询出库单据明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<OutBill_DModel> GetOutBillDetailsByAsnId(string id)
        {
            // Here id is the header id. The subquery picks that header's bills still at cstatus
            // '2', and lines are matched on those bill ids, so lines of bills already marked
            // synced are left out.
            string sql = @" select * from dbo.OUTBILL_D where id in (select id from dbo.OUTBILL where cstatus = '2' and coutasnid = @id ) ";
            List<OutBill_DModel> result = DapperHelper.Query<OutBill_DModel>(sql, new { id }).ToList<OutBill_DModel>();

            return result;

        }

    }
}
