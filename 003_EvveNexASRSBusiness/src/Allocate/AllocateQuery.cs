/*
 * Answers allocation and stock questions for the warehouse system against SQL Server, by two
 * routes. The checks on allocations, serial numbers and outbound bills run parameterized SQL
 * through the per-instance DBContext in context. The list, total and cargo-space lookups instead
 * build SQL text from values passed through EscapeSql and run it via SqlDBHelp. The list methods
 * share one shape: every non-empty filter adds an AND clause to one WHERE string, that same string
 * is appended to a row query and a count query, and PageSpliter wraps the row query with an ORDER
 * BY and page bounds. Run_Proc_SpecialAllo_Update fills a Proc_SpecialAllo_Update object and reads
 * back its return value and message.
 */
using EvveNex.ASRS.Business.SP;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.DAL;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace EvveNex.ASRS.Business.Allocate
{
    /// <summary>
    /// 数据查询类
    /// </summary>
    public class AllocateQuery
    {

        /// <summary>
        /// Created with each AllocateQuery, so every instance has its own context. Only the
        /// parameterized methods (CheckRepeat, isBD, DeleteSn, IsBillSc, AllocateFromOutBill) use
        /// it; the others go through SqlDBHelp.
        /// </summary>
        public DBContext context = new DBContext();

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside the quoted literal it is
            // formatted into, e.g. a'b becomes a''b. Null stays null, and string.Format renders a
            // null argument as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 查询方法

        /// <summary>
        /// 检查数据是否 重复
        /// </summary>
        /// <param name="id">调拨口ID</param>
        /// <param name="cinvcode">cinvcode</param>
        /// <returns></returns>
        public bool CheckRepeat(string id, string cinvcode, string ids)
        {
            bool isRepeat = false;
            try
            {
                // A row matches when it has the same id and cinvcode but a different ids, so
                // passing the ids of the row being edited keeps that row from counting against
                // itself. A null ids is sent as an empty string, so the comparison becomes ids <>
                // '' rather than the is null branch.
                string strSql = @"select count(1) from allocate_d ad where ad.id=@id and ad.cinvcode=@cinvcode and (ids <> @ids or @ids is null)";
                // count(1) always yields exactly one row, so SingleOrDefault returns the count
                // itself; null id and cinvcode are sent as empty strings.
                int count = context.Database.SqlQuery<int>(strSql,
                    new SqlParameter("@id", id ?? string.Empty),
                    new SqlParameter("@cinvcode", cinvcode ?? string.Empty),
                    new SqlParameter("@ids", ids ?? string.Empty)).SingleOrDefault();
                isRepeat = count > 0 ? true : false;
            }
            catch (Exception )
            {
                // A query failure goes on to the caller rather than reading as "not repeated".
                throw;
            }
            return isRepeat;
        }

        /// <summary>
        /// 判断调拨单据是否能被修改
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool isBD(string id)
        {
            // Counts the allocation only when no stock_allo_scan_d row refers to it through
            // allo_ids. True therefore means the allocation exists and has no scan records; an
            // unknown id also gives false.
            string strSql = "select count(1) from allocate a where a.id=@id and not exists(select 1 from stock_allo_scan_d sact where sact.allo_ids = a.id)";
            // Trim is called on id, so id must not be null, and surrounding spaces are dropped
            // before matching.
            int count = context.Database.SqlQuery<int>(strSql, new SqlParameter("@id", id.Trim())).SingleOrDefault();
            return count > 0 ? true : false;
        }

        /// <summary>
        /// 删除序列号
        /// </summary>
        /// <param name="ids"></param>
        public void DeleteSn(string ids)
        {
            // Removes every serial-number row attached to one allocation detail; ids is trimmed
            // and must not be null.
            string strSql = "delete from allocate_d_sn  where allocate_d_ids = @ids";
            // Database.ExecuteSqlCommand runs the delete at once, outside any SaveChanges on
            // context.
            context.Database.ExecuteSqlCommand(strSql, new SqlParameter("@ids", ids.Trim()));
        }

        /// <summary>
        /// 判断是否有重复的SN单据 true:存在 false:无相同
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public bool IsBillSc(string snCode)
        {
            // Adds two counts for the same serial: temp_inbill_d rows with that barcode that are
            // tied to no inbound bill or to one whose cstatus is 0, plus inbill_d_sn rows with
            // that serial whose inbound bill has cstatus 0. For example, one pending temp row and
            // no bill serial rows give 1 + 0 = 1, so the method returns true.
            string strSql = @"
                        select sum(c) from
                        (
                          select count(1) as c from temp_inbill_d t where t.cinvbarcode = @sn 
                          and (t.inbillcticketcode is null or exists(select 1 from inbill d where d.cticketcode = t.inbillcticketcode and d.cstatus = 0))
                          union all 
                          select count(1) from inbill_d_sn tds where tds.sn_code = @sn and exists(select 1 from inbill tl where tl.id = tds.inbill_id and tl.cstatus = 0)
                        ) tb
                        ";
            // Null snCode is sent as an empty string. The outer sum of two counts is never null,
            // so SingleOrDefault yields a number.
            int count = context.Database.SqlQuery<int>(strSql, new SqlParameter("@sn", snCode ?? string.Empty)).SingleOrDefault();
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 执行指定调拨明细特调的存储过程
        /// </summary>
        /// <param name="ids">调拨口ID</param>
        /// <param name="qty">审核数量</param>
        /// <param name="PositionCode">PositionCode</param>
        /// <param name="puser"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool Run_Proc_SpecialAllo_Update(string ids, decimal qty, string PositionCode, string puser,ref string errMsg)
        {
            // ret stays false unless the procedure reports a return value of 0.
            bool ret = false;
            try
            {
                int returnvalue = 0;
                String ErrorMessage = String.Empty;

                // The wrapper's input fields are set from the arguments before Execute;
                // P_return_Value and errText start empty.
                var proc = new Proc_SpecialAllo_Update();
                proc.P_Allo_IDS = ids;
                // The quantity is handed over as text made by decimal.ToString, which uses the
                // current culture's number format.
                proc.P_Qty = qty.ToString();
                proc.P_Position = PositionCode;
                proc.P_UserNo = puser;
                proc.P_return_Value = String.Empty;
                proc.errText = String.Empty;
                proc.Execute();

                ErrorMessage = proc.ErrorMessage;
                returnvalue = proc.ReturnValue;
                // A return value of 0 is success. Any other value copies the procedure's message
                // into errMsg; on success errMsg is left as the caller passed it.
                if (returnvalue == 0)
                {
                    ret = true;
                }
                else
                {
                    errMsg = ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                // An exception during setup or Execute is reported like a non-zero return: false,
                // with the exception message in errMsg.
                errMsg = ex.Message;
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 判断调拨是不是出库单产生的
        /// </summary>
        /// <param name="allocateId"></param>
        /// <returns></returns>
        public bool AllocateFromOutBill(string allocateId)
        {
            // An allocation counts as coming from an outbound bill when some outbill row's
            // cticketcode equals the allocation's cerpcode. Several matching outbill rows still
            // give true, and a null allocateId is sent as an empty string.
            string strSql = @" select count(1) from outbill t
                                        inner join allocate a on t.cticketcode = a.cerpcode
                                        where a.id = @allocateId ";
            int count = context.Database.SqlQuery<int>(strSql, new SqlParameter("@allocateId", allocateId ?? string.Empty)).SingleOrDefault();
            return count > 0 ? true : false;
        }

        /// <summary>
        /// 根据调拨申请数 分页查询
        /// <date>2016-1-5</date>
        /// </summary>
        /// <param name="ccreateownercode">填制人</param>
        /// <param name="dcreatetime_from">填制日期-起</param>
        /// <param name="dcreatetime_to">填制日期-止</param>
        /// <param name="cauditperson">审核人</param>
        /// <param name="daudittime_from">审核日期-起</param>
        /// <param name="daudittime_to">审核日期-止</param>
        /// <param name="cticketcode">调拨号</param>
        /// <param name="dindate_from">入库日期-起</param>
        /// <param name="dindate_to">入库日期-止</param>
        /// <param name="cstatus">调拨状态</param>
        /// <param name="lh">零件编码</param>
        /// <param name="allotype">调拨类别</param>
        /// <param name="cdefine1">包装</param>
        /// <param name="palletcode">包箱码</param>
        /// <param name="cerpcode">ERP单号</param>
        /// <param name="cespec"></param>
        /// <param name="index">当前页</param>
        /// <param name="pagesize">每页数量</param>
        /// <param name="count">返回总记录数</param>
        /// <returns></returns>
        public DataTable GetAllocateList(string ccreateownercode, string dcreatetime_from, string dcreatetime_to, string cauditperson, string daudittime_from, string daudittime_to, string cticketcode, string dindate_from, string dindate_to, string cstatus, string cerpcode, string lh, string allotype, string cdefine1, string palletcode,string cespec, int index, int pagesize, out int count)
        {
            // count stays 0 if the count query returns null or text that does not parse as an int.
            count = 0;

            // The 1=1 lets every optional filter start with "and", whether or not earlier filters
            // were added.
            string strSql = @" select * from dbo.V_ALLOCATE_L v where 1=1 ";
            string strSqlCount = @" select count(1) from dbo.V_ALLOCATE_L v where 1=1";
            string strWhere = string.Empty;

            if (!string.IsNullOrEmpty(ccreateownercode))
            {
                // Text filters written as like '%value%' match anywhere in the column, so a
                // partial user name is enough.
                strWhere += string.Format(" and v.username like '%{0}%' ", EscapeSql(ccreateownercode));
            }
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                // CONVERT style 120 cut to 10 characters gives the yyyy-mm-dd text of the value.
                // The from and to inputs are therefore compared as text in that form, and both
                // bounds include the whole day.
                strWhere += string.Format(" and CONVERT(varchar(10),v.dcreatetime,120) >= '{0}' ", EscapeSql(dcreatetime_from));
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                strWhere += string.Format(" and CONVERT(varchar(10),v.dcreatetime,120) <= '{0}' ", EscapeSql(dcreatetime_to));
            }
            if (!string.IsNullOrEmpty(cauditperson))
            {
                strWhere += string.Format(" and v.cauditperson like '%{0}%' ", EscapeSql(cauditperson));
            }
            if (!string.IsNullOrEmpty(daudittime_from))
            {
                strWhere += string.Format(" and CONVERT(varchar(10),v.daudittime,120) >= '{0}' ", EscapeSql(daudittime_from));
            }
            if (!string.IsNullOrEmpty(daudittime_to))
            {
                strWhere += string.Format(" and CONVERT(varchar(10),v.daudittime,120) <= '{0}' ", EscapeSql(daudittime_to));
            }
            if (!string.IsNullOrEmpty(cticketcode))
            {
                strWhere += string.Format(" and v.cticketcode like '%{0}%' ", EscapeSql(cticketcode));
            }
            if (!string.IsNullOrEmpty(dindate_from))
            {
                strWhere += string.Format(" and CONVERT(varchar(10),v.dindate,120) >= '{0}' ", EscapeSql(dindate_from));
            }
            if (!string.IsNullOrEmpty(dindate_to))
            {
                strWhere += string.Format(" and CONVERT(varchar(10),v.dindate,120)  <= '{0}' ", EscapeSql(dindate_to));
            }
            if (!string.IsNullOrEmpty(cstatus))
            {
                // Status, allocation type and cdefine1 are exact matches, unlike the like filters
                // around them.
                strWhere += string.Format(" and v.cstatus='{0}' ", EscapeSql(cstatus));
            }
            if (!string.IsNullOrEmpty(allotype))
            { 
                strWhere += string.Format(" and v.ALLOTYPE = '{0}'", EscapeSql(allotype));            
            }
            if (!string.IsNullOrEmpty(cdefine1))
            { 
                strWhere += string.Format(" and v.cdefine1 = '{0}'", EscapeSql(cdefine1));             
            }
            if (!string.IsNullOrEmpty(cerpcode))
            {
                strWhere += string.Format(" and v.cerpcode like '%{0}%' ", EscapeSql(cerpcode));
            }
            if (!string.IsNullOrEmpty(palletcode))
            {
                strWhere += string.Format(" and v.palletcode like '%{0}%' ", EscapeSql(palletcode));
            }
            if (!string.IsNullOrEmpty(lh))
            {
                // The part-number filter keeps an allocation if any of its ALLOCATE_D detail lines
                // has a matching cinvcode, so one header row comes back even when several lines
                // match.
                strWhere += string.Format(" and  exists ( select 1 from ALLOCATE_D d where v.id = d.id and d.cinvcode like '%{0}%' ) ", EscapeSql(lh));
            }
            if (!string.IsNullOrEmpty(cespec))
            {
                // The specification filter goes from each detail line to base_part by cpartnumber,
                // read with nolock, and keeps the allocation when any line's part specification
                // matches.
                strWhere += string.Format(" and  exists (select 1 from ALLOCATE_D d  join base_part p with(nolock) on d.cinvcode = p.cpartnumber where v.id = d.id and p.cspecifications like '%{0}%' ) ", EscapeSql(cespec));
            }
            // The same WHERE text goes to both queries, so count is the total over all pages under
            // the same filters.
            strSql += strWhere;
            strSqlCount += strWhere;

            // PageSpliter turns the filtered query into one page ordered newest dcreatetime first;
            // index and pagesize reach it unchanged.
            PageSpliter spliter = new PageSpliter(strSql);
            spliter.OrderBySql = " order by dcreatetime desc ";
            spliter.PageSize = pagesize;
            spliter.PageIndex = index;

            string pageSql = spliter.GetPageSQL();
            DataTable dt = SqlDBHelp.ExecuteToDataTable(pageSql);

            object result = SqlDBHelp.ExcuteScalarSQL(strSqlCount);
            if (result != null)
            {
                int.TryParse(result.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// 根据调拨申请数 分页查询
        /// <date>2016-1-5</date>
        /// </summary>
        /// <param name="index">当前页</param>
        /// <param name="pagesize">每页数量</param>
        /// <param name="count">返回总记录数</param>
        /// <returns></returns>
        public DataTable GetStockCurrentList(string cwarehousecode, string cpositioncode, string cinvcode, string ishave, string palletcode,string packgeNo,string cespec, int index, int pagesize, out int count)
        {
            count = 0;

            // Rows come from the V_STOCK_CURRENT_List view. The count and the optional paging
            // follow the same pattern as GetAllocateList.
            string strSql = @" select * from dbo.V_STOCK_CURRENT_List v where 1=1 ";
            string strSqlCount = @" select count(1) from dbo.V_STOCK_CURRENT_List v where 1=1";
            string strWhere = string.Empty;

            if (!string.IsNullOrEmpty(cwarehousecode))
            {
                // cwarehousecode is matched against the view's cwarename column, not a code
                // column.
                strWhere += string.Format(" and v.cwarename like '%{0}%' ", EscapeSql(cwarehousecode));
            }
            if (!string.IsNullOrEmpty(cpositioncode))
            {
                strWhere += string.Format(" and v.cpositioncode like '%{0}%' ", EscapeSql(cpositioncode));
            }
            if (!string.IsNullOrEmpty(cinvcode))
            {
                strWhere += string.Format(" and v.cinvcode like '%{0}%' ", EscapeSql(cinvcode));
            }
            // ishave picks rows by whether the view's id is null: "0" keeps null ids, "1" keeps
            // non-null ids, and any other text adds no filter. ishave must not be null because
            // Equals is called on it.
            if (ishave.Equals("0"))
            {
                strWhere += string.Format(" and v.id is null");
            }
            else if (ishave.Equals("1"))
            {
                strWhere += string.Format(" and v.id is not null");
            }
            if (!string.IsNullOrEmpty(palletcode))
            {
                // palletcode is matched against serial numbers in STOCK_CURRENT_SN linked by
                // stock_id. packgeNo, below, is the value matched against the view's palletcode
                // column.
                strWhere += string.Format(" and  exists ( select 1 from STOCK_CURRENT_SN d where v.id = d.stock_id and d.sncode like '%{0}%' ) ", EscapeSql(palletcode));
            }
            if (!string.IsNullOrEmpty(packgeNo))
            {
                strWhere += string.Format(" and  v.palletcode like '%{0}%' ", EscapeSql(packgeNo));
            }
            if (!string.IsNullOrEmpty(cespec))
            {
                strWhere += string.Format(" and  exists (select 1 from base_part p with(nolock) where v.cinvcode = p.cpartnumber and p.cspecifications like '%{0}%' ) ", EscapeSql(cespec));
            }
            strSql += strWhere;
            strSqlCount += strWhere;
            string pageSql = strSql;
            // An index of -1 skips paging and returns every matching row in the view's own order;
            // count is computed either way.
            if (index != -1)
            {
                PageSpliter spliter = new PageSpliter(strSql);
                spliter.OrderBySql = " order by cpositioncode desc ";
                spliter.PageSize = pagesize;
                spliter.PageIndex = index;
                pageSql = spliter.GetPageSQL();
            }

            DataTable dt = SqlDBHelp.ExecuteToDataTable(pageSql);

            object result = SqlDBHelp.ExcuteScalarSQL(strSqlCount);
            if (result != null)
            {
                int.TryParse(result.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// Same query as the overload without rank_final, plus a filter on the last two characters
        /// of cinvcode.
        /// </summary>
        public DataTable GetStockCurrentList(string cwarehousecode, string cpositioncode, string cinvcode, string rank_final, string ishave, string palletcode, string packgeNo, string cespec, int index, int pagesize, out int count)
        {
            count = 0;

            string strSql = @" select * from dbo.V_STOCK_CURRENT_List v where 1=1 ";
            string strSqlCount = @" select count(1) from dbo.V_STOCK_CURRENT_List v where 1=1";
            string strWhere = string.Empty;

            if (!string.IsNullOrEmpty(cwarehousecode))
            {
                strWhere += string.Format(" and v.cwarename like '%{0}%' ", EscapeSql(cwarehousecode));
            }
            if (!string.IsNullOrEmpty(cpositioncode))
            {
                strWhere += string.Format(" and v.cpositioncode like '%{0}%' ", EscapeSql(cpositioncode));
            }
            if (!string.IsNullOrEmpty(cinvcode))
            {
                strWhere += string.Format(" and v.cinvcode like '%{0}%' ", EscapeSql(cinvcode));
            }
            if (!string.IsNullOrEmpty(rank_final))
            {
                // SUBSTRING from LEN-1 for 2 characters takes the last two characters of cinvcode,
                // which must equal a dash followed by rank_final. For cinvcode ABC-7 (length 5) it
                // reads from position 4 and gets -7, so rank_final 7 matches; a rank_final longer
                // than one character cannot match.
                strWhere += string.Format(" and SUBSTRING(v.cinvcode,LEN(cinvcode)-1,2)='-{0}'  ", EscapeSql(rank_final));
            }
            // ishave follows the same rules as in the other overload and must not be null.
            if (ishave.Equals("0"))
            {
                strWhere += string.Format(" and v.id is null");
            }
            else if (ishave.Equals("1"))
            {
                strWhere += string.Format(" and v.id is not null");
            }
            if (!string.IsNullOrEmpty(palletcode))
            {
                strWhere += string.Format(" and  exists ( select 1 from STOCK_CURRENT_SN d where v.id = d.stock_id and d.sncode like '%{0}%' ) ", EscapeSql(palletcode));
            }
            if (!string.IsNullOrEmpty(packgeNo))
            {
                strWhere += string.Format(" and  v.palletcode like '%{0}%' ", EscapeSql(packgeNo));
            }
            if (!string.IsNullOrEmpty(cespec))
            {
                strWhere += string.Format(" and  exists (select 1 from base_part p with(nolock) where v.cinvcode = p.cpartnumber and p.cspecifications like '%{0}%' ) ", EscapeSql(cespec));
            }
            strSql += strWhere;
            strSqlCount += strWhere;
            string pageSql = strSql;
            // As in the other overload, index -1 returns all matching rows unpaged.
            if (index != -1)
            {
                PageSpliter spliter = new PageSpliter(strSql);
                spliter.OrderBySql = " order by cpositioncode desc ";
                spliter.PageSize = pagesize;
                spliter.PageIndex = index;
                pageSql = spliter.GetPageSQL();
            }

            DataTable dt = SqlDBHelp.ExecuteToDataTable(pageSql);

            object result = SqlDBHelp.ExcuteScalarSQL(strSqlCount);
            if (result != null)
            {
                int.TryParse(result.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// 根据调拨申请数 分页查询
        /// <date>2016-1-5</date>
        /// </summary> 
        /// <returns></returns>
        public float GetStockCurrentTotalQty(string cwarehousecode, string cpositioncode, string cinvcode, string ishave, string palletcode, string packgeNo, string cespec)
        {
            // The inner ISNULL counts a null iqty as 0, and the outer ISNULL turns the sum over no
            // rows into 0, so the query returns one numeric row.
            string strSql = @" select ISNULL(SUM(ISNULL(v.iqty,0)),0) from dbo.V_STOCK_CURRENT_List v where 1=1 ";
            string strWhere = string.Empty;

            if (!string.IsNullOrEmpty(cwarehousecode))
            {
                strWhere += string.Format(" and v.cwarename like '%{0}%' ", EscapeSql(cwarehousecode));
            }
            if (!string.IsNullOrEmpty(cpositioncode))
            {
                strWhere += string.Format(" and v.cpositioncode like '%{0}%' ", EscapeSql(cpositioncode));
            }
            if (!string.IsNullOrEmpty(cinvcode))
            {
                strWhere += string.Format(" and v.cinvcode like '%{0}%' ", EscapeSql(cinvcode));
            }
            // ishave follows the same rules as in GetStockCurrentList and must not be null.
            if (ishave.Equals("0"))
            {
                strWhere += string.Format(" and v.id is null");
            }
            else if (ishave.Equals("1"))
            {
                strWhere += string.Format(" and v.id is not null");
            }
            if (!string.IsNullOrEmpty(palletcode))
            {
                strWhere += string.Format(" and  exists ( select 1 from STOCK_CURRENT_SN d where v.id = d.stock_id and d.sncode like '%{0}%' ) ", EscapeSql(palletcode));
            }
            if (!string.IsNullOrEmpty(packgeNo))
            {
                strWhere += string.Format(" and  v.palletcode like '%{0}%' ", EscapeSql(packgeNo));
            }
            if (!string.IsNullOrEmpty(cespec))
            {
                strWhere += string.Format(" and  exists (select 1 from base_part p with(nolock) where v.cinvcode = p.cpartnumber and p.cspecifications like '%{0}%' ) ", EscapeSql(cespec));
            }
            // The filters repeat those of GetStockCurrentList without rank_final, so this total
            // covers the same rows that overload lists.
            strSql += strWhere;

            DataTable dt = SqlDBHelp.ExecuteToDataTable(strSql);

            float itotal = 0;
            // The aggregate yields a single row, so Rows[0][0] holds the total. If its text does
            // not parse as a float, itotal stays 0.
            if (dt != null && dt.Rows[0][0] != null)
            {
                float.TryParse(dt.Rows[0][0].ToString(), out itotal);
            }
            return itotal;
        }


        /// <summary>
        /// 获取调拨件数数量
        /// </summary>
        /// <param name="cPostionCode"></param>
        /// <param name="cinvCode"></param>
        /// <returns></returns>
        public DataTable GetList_Stock(string cPostionCode, string cinvCode)
        {
            // A null ioccupyqty is reported as 0, under the column name IOCCUPYQTY.
            string strSql = @"SELECT  cpositioncode ,
                                        cinvcode ,
                                        iqty ,
                                        ISNULL(ioccupyqty, 0) AS IOCCUPYQTY
                                FROM    dbo.STOCK_CURRENT
                                WHERE   1 = 1";

            // Both filters are exact matches; with both empty, the whole STOCK_CURRENT table comes
            // back.
            if (!string.IsNullOrEmpty(cPostionCode))
            {
                strSql += string.Format(" and cpositioncode = '{0}'", EscapeSql(cPostionCode));
            }
            if (!string.IsNullOrEmpty(cinvCode))
            {
                strSql += string.Format(" and cinvcode = '{0}'", EscapeSql(cinvCode));
            }
            DataTable dt = SqlDBHelp.ExecuteToDataTable(strSql);
            return dt;
        }



        /// <summary>
        /// 判断一个货位是不是立库货位
        /// </summary>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public bool IsLKCargospace(string cpositioncode)
        {
            // The inner select finds the warehouse of the position in BASE_CARGOSPACE. The outer
            // one reads that warehouse's cdefine2 and returns a null flag as an empty string.
            string sql = string.Format(@"SELECT  ISNULL(cdefine2, '')
                                        FROM    dbo.BASE_WAREHOUSE
                                        WHERE   id = ( SELECT   warehouseid
                                                       FROM     dbo.BASE_CARGOSPACE
                                                       WHERE    cpositioncode = '{0}'
                                                     )", EscapeSql(cpositioncode));
            string cdefine2 = SqlDBHelp.ExecuteScalar(sql);
            // Only cdefine2 "0" counts as this kind of location; an empty flag or an unknown
            // position is neither kind.
            if (cdefine2 == "0") return true;
            else return false;
        }

        /// <summary>
        /// 判断一个货位是不是平库货位
        /// </summary>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public bool IsPKCargospace(string cpositioncode)
        {
            // Same lookup as IsLKCargospace; only the flag value compared afterwards differs.
            string sql = string.Format(@"SELECT  ISNULL(cdefine2, '')
                                        FROM    dbo.BASE_WAREHOUSE
                                        WHERE   id = ( SELECT   warehouseid
                                                       FROM     dbo.BASE_CARGOSPACE
                                                       WHERE    cpositioncode = '{0}'
                                                     )", EscapeSql(cpositioncode));
            string cdefine2 = SqlDBHelp.ExecuteScalar(sql);
            // Only cdefine2 "1" counts as this kind of location, so no location satisfies both
            // this check and IsLKCargospace.
            if (cdefine2 == "1") return true;
            else return false;
        }

        /// <summary>
        /// 获取货位巷道号
        /// </summary>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public string GetCargospaceLine(string cpositioncode)
        {
            // A null lineid comes back as an empty string; the value is returned just as
            // SqlDBHelp.ExecuteScalar gives it.
            string sql = string.Format(@"SELECT  ISNULL(lineid, '')
                                        FROM    dbo.BASE_CARGOSPACE
                                        WHERE   cpositioncode = '{0}'", EscapeSql(cpositioncode));
            string result = SqlDBHelp.ExecuteScalar(sql);
            return result;
        }

        /// <summary>
        /// 获取货位属性01-1
        /// </summary>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public string GetCpositionZL(string cpositioncode)
        {
            // Reads the position's ctype, with null turned into an empty string.
            string sql = string.Format(@"SELECT  ISNULL(ctype,'')
                                        FROM    dbo.BASE_CARGOSPACE
                                        WHERE   cpositioncode = '{0}'", EscapeSql(cpositioncode));
            string result = SqlDBHelp.ExecuteScalar(sql);
            return result;
        }

        /// <summary>
        /// 判断调拨是否已经审核
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckAlloStatus(string id)
        {
            // The result starts as true and stays true when the query or the conversion throws.
            bool isAudited = true;
            try
            {
                // Counts allocations with this id whose cstatus is '0'. A count above 0 means not
                // yet audited and returns false; an unknown id counts 0 and therefore returns
                // true.
                string strSql = "select count(*) from allocate te where te.cstatus='0' and te.id='" + EscapeSql(id) + "'";
                return Convert.ToInt32(SqlDBHelp.ExecuteScalar(strSql)) > 0 ? false : true;
            }
            catch (Exception )
            {
                isAudited = true;
            }
            return isAudited;
        }

        /// <summary>
        /// 判断是否大于0的数
        /// </summary>
        /// <param name="strInput"></param>
        /// <param name="Is_Negative"></param>
        /// <param name="Is_Zero"></param>
        /// <param name="Is_Dec"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool Fun_IsDecimal(string strInput, int Is_Negative, int Is_Zero, int Is_Dec, out string result)
        {
            // result starts as "0" and ends as the SQL function's text or, after an exception, the
            // exception message.
            result = "0";
            try
            {
                // The three flags are formatted in as bare integers and only strInput is quoted.
                // The check itself runs inside the database function dbo.Fun_IsDecimal.
                string strSql = string.Format(@"SELECT dbo.Fun_IsDecimal('{0}',{1},{2},{3})", EscapeSql(strInput), Is_Negative, Is_Zero, Is_Dec);
                result = SqlDBHelp.ExecuteScalar(strSql).ToString();
                // Only a result of "0" counts as passing. Any other text from the function returns
                // false and stays in result for the caller.
                if (result == "0")
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 判断是否存在sn
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool ExistSN(string ids)
        {
            // Counts serial rows for one allocation detail. int.Parse throws if the scalar's text
            // is not an integer.
            string strSql = "select count(1) from allocate_d_sn t where t.allocate_D_IDS = '" + EscapeSql(ids) + "'";
            return int.Parse(SqlDBHelp.ExecuteScalar(strSql).ToString()) > 0 ? true : false;
        }

        /// <summary>
        /// 获取零件名称
        /// </summary>
        /// <returns></returns>
        public static string GetCinvName(string cinvcode)
        {
            // Static, so it uses neither context nor any instance state. TOP 1 returns one name
            // when several BASE_PART rows share the part number, and the read uses nolock.
            string strSql = string.Format(@"SELECT TOP 1 cpartname FROM dbo.BASE_PART with(nolock) WHERE cpartnumber = '{0}'", EscapeSql(cinvcode));
            return SqlDBHelp.ExecuteScalar(strSql);
        }


        /// <summary>
        /// <date>2016-1-5</date>
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="index">当前页</param>
        /// <param name="pagesize">每页数量</param>
        /// <param name="count">返回总记录数</param>
        /// <returns></returns>
        public DataTable GetAllocateList(string code, string name, string isAll, string wtype, string ctype, string CinvCode, string flag, int index, int pagesize, out int count)
        {
            count = 0;

            // This overload pages rows of V_BASE_CARGOSPACE_PK, filtered by position code,
            // position name, occupancy, type and part number.
            string strSql = @" SELECT  *
                            FROM    V_BASE_CARGOSPACE_PK v  where 1=1";
            string strSqlCount = @"SELECT  count(1)
                            FROM    V_BASE_CARGOSPACE_PK v  where 1=1";
            string strWhere = string.Empty;

            if (!string.IsNullOrEmpty(code))
            {
                strWhere += string.Format(" and v.cpositioncode like '%{0}%' ", EscapeSql(code));
            }

            if (!string.IsNullOrEmpty(name))
            {
                strWhere += string.Format(" and v.cposition like '%{0}%' ", EscapeSql(name));
            }

            // isAll "1" keeps positions whose IDS is null or empty, and isAll "2" keeps those
            // whose IDS is set. Any other value adds no occupancy filter.
            if (!string.IsNullOrEmpty(isAll))
            {
                if (isAll == "1")
                {
                    // When wtype and flag are both "1", each branch also requires the matching
                    // ISUSED value (0 for isAll "1", 1 for isAll "2") and no STOCK_CURRENT row at
                    // that position.
                    if (!string.IsNullOrEmpty(wtype) && wtype == "1" && flag == "1")
                    {
                        strWhere += string.Format(" and (v.IDS IS NULL OR v.IDS = '') and ISUSED=0");
                        strWhere += string.Format(" and NOT EXISTS (SELECT 1 FROM STOCK_CURRENT s WITH(NOLOCK) WHERE s.cpositioncode = v.cpositioncode) ");
                    }
                    else
                    {
                        strWhere += string.Format(" and (v.IDS IS NULL OR v.IDS = '')");
                    }
                }
                else if (isAll == "2")
                {
                    if (!string.IsNullOrEmpty(wtype) && wtype == "1" && flag == "1")
                    {
                        strWhere += string.Format(" and (v.IDS IS NOT NULL AND v.IDS != '') and ISUSED=1");
                        strWhere += string.Format(" and NOT EXISTS (SELECT 1 FROM STOCK_CURRENT s WITH(NOLOCK) WHERE s.cpositioncode = v.cpositioncode) ");
                    }
                    else
                    {
                        strWhere += string.Format(" and (v.IDS IS NOT NULL AND v.IDS != '') ");
                    }
                }
            }
            // wtype also filters by exact match, separately from the isAll branch that reads it.
            if (!string.IsNullOrEmpty(wtype))
            {
                strWhere += string.Format(" and v.wtype = '{0}' ", EscapeSql(wtype));
            }

            if (!string.IsNullOrEmpty(ctype))
            {
                strWhere += string.Format(" and v.ctype = '{0}' ", EscapeSql(ctype));
            }
            if (!string.IsNullOrEmpty(CinvCode))
            {
                strWhere += string.Format(@"and v.cinvcode='{0}' ", EscapeSql(CinvCode));
            }

            // The same WHERE text goes to the row and count queries, so count totals all matching
            // cargo spaces across pages.
            strSql += strWhere;
            strSqlCount += strWhere;

            PageSpliter spliter = new PageSpliter(strSql);
            // Pages are ordered by position code, descending.
            spliter.OrderBySql = " order by cpositioncode desc ";
            spliter.PageSize = pagesize;
            spliter.PageIndex = index;

            string pageSql = spliter.GetPageSQL();
            DataTable dt = SqlDBHelp.ExecuteToDataTable(pageSql);

            object result = SqlDBHelp.ExcuteScalarSQL(strSqlCount);
            if (result != null)
            {
                int.TryParse(result.ToString(), out count);
            }
            return dt;
        }

        #endregion   
    }
}
