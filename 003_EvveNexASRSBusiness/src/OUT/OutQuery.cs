/*
 * Builds SQL text for outbound-order queries by appending filter clauses to fixed SELECT strings
 * and runs it through SqlDBHelp, returning DataTables. Every string argument placed into the SQL
 * first passes through EscapeSql, which doubles single quotes so the value stays inside its quoted
 * literal. List queries are handed to SP.PageSpliter, which gets an ORDER BY, a page index and a
 * page size before GetPageSQL produces the statement that is run. The two maintenance queries also
 * run a count over the same condition string, so the page and the total use identical filters.
 */
using System;
using System.Data;
using System.Linq;
using EvveNex.ASRS.Business.SP;
using EvveNex.ASRS.DAL;

namespace EvveNex.ASRS.Business.OUT
{
    /// <summary>
    /// Declares no fields, so an instance holds no state and each method builds and runs its own
    /// SQL independently.
    /// </summary>
    public class OutQuery
    {
        /// <summary>
        /// 根据仓位code和物料code查询续出库单信息
        /// </summary>
        public DataTable GetOutAssitListByPositionCodeAndCinvcode(string positionCode,string cinvcode,
            bool isGetRowCount, int pageIndex, int pageSize)
        {

            #region 续出库单

            // For each Outassit header in status 0 or 1, inum sums its line quantities and Qty
            // sums the temp_outbill_d quantity with cstatus '2' for the same ticket, material and
            // position, or 0 when none exists. The outer select then returns inum - Qty as Qty.
            // Both cinvcode and positionCode are trimmed here, so neither may be null. The string
            // stops inside the derived table: filters are appended below, and the group-by clause
            // closes it with ")newTable".
            string outassitSql = @"select id,(cticketcode) cticketcode,dbo.FUN_GET_MO(newTable.COUTASNID, '" + EscapeSql(cinvcode.Trim()) + @"')cerpcode,inum,(inum - Qty)Qty
                              from
                              (
                                select oa.id,(oa.cticketcode) cticketcode,oa.COUTASNID,sum(oad.inum)inum,
                                        isnull((select sum(temp.iquantity) from temp_outbill_d temp 
                                            where temp.OUTASSITCTICKETCODE=oa.cticketcode
                                            and temp.cinvcode='" + EscapeSql(cinvcode.Trim()) + @"' 
                                            and temp.cpositioncode='" + EscapeSql(positionCode.Trim()) + @"' 
                                            and temp.cstatus='2'),0)Qty
                                from Outassit_d oad inner join Outassit oa
                                    on oad.id = oa.id
                                where oa.cstatus In ('0','1')";

            // Allocation lines in statuses 1, 4, 5 and 6 put ad.iquantity in both quantity
            // columns, so nothing is subtracted for them. Their five columns line up by position
            // with id, cticketcode, cerpcode, inum and Qty for the UNION.
            string allocatSql = @"select ad.id, (a.cticketcode), a.cerpcode, ad.iquantity, ad.iquantity
                            from allocate_d ad, allocate a
                           where 1 = 1
                             and ad.id = a.id
                             and a.cstatus in ('1', '4', '5', '6')";

            // This is the same allocation query without cerpcode. Its four columns must match the
            // count-mode inner select, so adding or removing a column in one requires the same
            // change in the other.
            string allocatGroupSql = @"select ad.id, (a.cticketcode), ad.iquantity, ad.iquantity
                            from allocate_d ad, allocate a
                           where 1 = 1
                             and ad.id = a.id
                             and a.cstatus in ('1', '4', '5', '6')";

            // Count mode swaps in a "select count(*) from (" wrapper that drops cerpcode and
            // FUN_GET_MO. The wrapper stays open until ")countTable" is appended in the else
            // branch.
            if (isGetRowCount)
            {
                outassitSql = @" select count(*) from ( select id, cticketcode, inum, (inum - Qty)Qty
                            from
                            (
                            select oa.id,(oa.cticketcode) cticketcode,sum(oad.inum)inum,
                                    isnull((select sum(temp.iquantity) from temp_outbill_d temp 
                                        where temp.OUTASSITCTICKETCODE=oa.cticketcode
                                        and temp.cinvcode='" + EscapeSql(cinvcode.Trim()) + @"' 
                                        and temp.cpositioncode='" + EscapeSql(positionCode.Trim()) + @"' 
                                        and temp.cstatus='2'),0)Qty
                            from Outassit_d oad inner join Outassit oa
                                on oad.id = oa.id
                            where oa.cstatus In ('0','1')";
            }

            // Each filter is appended to all three strings before any are combined, so both halves
            // of the UNION are restricted in the same way.
            if (!string.IsNullOrEmpty(cinvcode))
            {
                outassitSql += @" and oad.cinvcode = '" + EscapeSql(cinvcode) + @"' ";
                allocatSql += @" and ad.cinvcode = '" + EscapeSql(cinvcode) + @"' ";
                allocatGroupSql += @" and ad.cinvcode  = '" + EscapeSql(cinvcode) + @"' ";

            }
            if (!string.IsNullOrEmpty(positionCode))
            {
                outassitSql += @" and oad.cpositioncode = '" + EscapeSql(positionCode) + @"' ";
                allocatSql += @" and ad.cpositioncode  = '" + EscapeSql(positionCode) + @"'";
                allocatGroupSql += @" and ad.cpositioncode  = '" + EscapeSql(positionCode) + @"'";
            }

            DataTable outassitList = new DataTable();

            if (!isGetRowCount)
            {
                // Grouping per header makes sum(oad.inum) a per-ticket total. For example, lines
                // of 6 and 4 give inum 10; with 4 already in temp, Qty is 6 and the row is kept,
                // while with 10 in temp it is 0 and the row is dropped. UNION, not UNION ALL, also
                // removes identical rows.
                outassitSql += @" group by oa.id,oa.cticketcode,oa.COUTASNID )newTable 
                    where (inum - Qty)>0 union " + allocatSql + @" ";

                SP.PageSpliter pageSp = new SP.PageSpliter(outassitSql);
                // A UNION takes its column names from its first select, so cticketcode resolves to
                // the aliased Outassit column for both halves.
                pageSp.OrderBySql = " order by cticketcode ";
                pageSp.PageIndex = pageIndex;
                pageSp.PageSize = pageSize;
                string tempSql = pageSp.GetPageSQL();
                outassitList = EvveNex.ASRS.DAL.SqlDBHelp.ExecuteToDataTable(tempSql);
            }
            else
            {
                // As in list mode the > 0 filter covers only the Outassit rows; the count comes
                // back as the one cell of the table, unpaged.
                outassitSql += @" group by oa.id,oa.cticketcode,oa.COUTASNID )newTable 
                    where (inum - Qty)>0 union " + allocatGroupSql + @")countTable";
                outassitList = EvveNex.ASRS.DAL.SqlDBHelp.ExecuteToDataTable(outassitSql);
            }

            #endregion

            // Depending on isGetRowCount, the table holds either a page of rows or a single count,
            // so callers must read it according to the mode they requested.
            return outassitList;

        }

        /// <summary>
        /// 根据id查询Stock_Current
        /// </summary>
        public DataTable GetStock_CurrentById(string stock_Current_Id)
        {
            // The id is compared as a quoted string. An unknown id yields an empty table rather
            // than an error.
            string querySql = @"select cwarehouse,cpositioncode,cposition,cinvcode,cinvname,iqty,ioccupyqty from Stock_Current sc where sc.id='" + EscapeSql(stock_Current_Id) + @"'";
            return EvveNex.ASRS.DAL.SqlDBHelp.ExecuteToDataTable(querySql);
        }

        #region 出库单维护
        /// <summary>
        /// 出库维护查询
        /// </summary>
        public DataTable OutAsnQuery(string ccreateownercode, string cinvcode, string dcreatetime_from, string dcreatetime_to,
            string cauditpersoncode, string daudittime_from, string daudittime_to, string cticketcode, string cerpcode,
                            string cstatus, string smt, string so, string itype, string is_merge, int index, int pagesize, out int count)
        {
            // count starts at 0 so it has a value when the count query returns null. TryParse also
            // leaves 0 when parsing fails.
            count = 0;
            // "where 1=1" lets every condition below begin with " and", whether or not any filter
            // precedes it.
            string strSql = @" SELECT * FROM dbo.V_OUTASNList v where 1=1 ";
            string strTotalSql = @" select count(1) from dbo.V_OUTASNList v where 1=1";

            // The condition is built once and appended to both the page query and the total query,
            // which keeps the two results consistent.
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(ccreateownercode))
            {
                // like '%x%' is a substring match: "A1" matches "XA10". Only quotes are escaped,
                // so a % or _ in the input acts as a LIKE wildcard.
                condition += string.Format(" and v.ccreateownercode like '%{0}%'", EscapeSql(ccreateownercode));
            }

            if (!string.IsNullOrEmpty(cinvcode))
            {
                // EXISTS on OUTASN_D keeps a header when any of its lines has a matching material,
                // without repeating the header once per line as a join would.
                condition += string.Format(@" and  exists ( select 1 from OUTASN_D d where v.id = d.id and d.cinvcode like '%{0}%' ) ",
                    EscapeSql(cinvcode));
            }
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                // Style 120 formats a date as yyyy-mm-dd hh:mi:ss, and varchar(10) keeps only the
                // yyyy-mm-dd part, which is compared as a string. Inputs must therefore use that
                // format, and both bounds are inclusive of the whole day.
                condition += string.Format(@" and CONVERT(varchar(10),v.dcreatetime,120) >= '{0}' ", EscapeSql(dcreatetime_from));
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dcreatetime,120) <= '{0}' ", EscapeSql(dcreatetime_to));
            }
            if (!string.IsNullOrEmpty(cauditpersoncode))
            {
                condition += string.Format(" and v.cauditpersoncode like '%{0}%'", EscapeSql(cauditpersoncode));
            }

            if (!string.IsNullOrEmpty(daudittime_from))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dauditdate,120) >= '{0}' ", EscapeSql(daudittime_from));
            }
            if (!string.IsNullOrEmpty(daudittime_to))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dauditdate,120) <= '{0}' ", EscapeSql(daudittime_to));
            }
            if (!string.IsNullOrEmpty(cticketcode))
            {
                condition += string.Format(" and v.cticketcode like '%{0}%'", EscapeSql(cticketcode));
            }
            if (!string.IsNullOrEmpty(cerpcode))
            {
                condition += string.Format(" and v.cerpcode like '%{0}%' ", EscapeSql(cerpcode));
            }
            if (!string.IsNullOrEmpty(cstatus))
            {
                // Status, smttypeint, itype and is_merge use exact equality, unlike the substring
                // filters.
                condition += string.Format(" and v.cstatus='{0}' ", EscapeSql(cstatus));
            }
            if (!string.IsNullOrEmpty(smt))
            {
                condition += string.Format(" and v.smttypeint='{0}' ", EscapeSql(smt));
            }
            if (!string.IsNullOrEmpty(so))
            {
                condition += string.Format(" and v.cso like '%{0}%' ", EscapeSql(so));
            }
            if (!string.IsNullOrEmpty(itype))
            {
                condition += string.Format(" and v.itype='{0}' ", EscapeSql(itype));
            }
            if (!string.IsNullOrEmpty(is_merge))
            {
                condition += string.Format(" and v.is_merge='{0}' ", EscapeSql(is_merge));
            }
            strSql += condition;
            strTotalSql += condition;
            SP.PageSpliter page = new SP.PageSpliter(strSql);
            page.OrderBySql = " order by dcreatetime desc ";
            page.PageSize = pagesize;
            page.PageIndex = index;
            string realSql = page.GetPageSQL();
            DataTable dt = SqlDBHelp.ExecuteToDataTable(realSql);
            // The total runs as a second, unpaged statement over the same view and condition.
            object oCount = SqlDBHelp.ExcuteScalarSQL(strTotalSql);
            if (oCount != null)
            {
                int.TryParse(oCount.ToString(), out count);
            }
            return dt;
        }

        /// <summary>
        /// Follows the same pattern as OutAsnQuery against V_OUTBILL and OUTBILL_D. Some parameters
        /// map to differently named columns: coutasnid filters bccode and itype filters otype.
        /// </summary>
        public DataTable GetOutAsn_DList(string id, string snCode, string cinvcode, string cticketcode, string cstatus, string ccreateownercode,
            string dcreatetime_from, string dcreatetime_to,
            string cauditperson, string dindate_from, string dindate_to, string daudittime_from, string daudittime_to,
            string cclientcode, string cerpcode, string coutasnid, string cclient, string so, string itype, int index, int pagesize, out int count)
        {
            count = 0;
            string strSql = @" select * from dbo.V_OUTBILL v where 1=1 ";
            string strTotalSql = @" select count(1) from dbo.V_OUTBILL v where 1=1";

            string condition = string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                // id is matched as a substring, so "12" also matches 112 and 120.
                condition += string.Format(" and v.id like '%{0}%' ", EscapeSql(id));
            }
            if (!string.IsNullOrEmpty(cinvcode))
            {
                condition += string.Format(@" and  exists ( select 1 from OUTBILL_D d where v.id = d.id and d.cinvcode like '%{0}%' ) ",
                    EscapeSql(cinvcode));
            }
            if (!string.IsNullOrEmpty(cticketcode))
            {
                condition += string.Format(" and v.cticketcode like '%{0}%' ", EscapeSql(cticketcode));
            }
            if (!string.IsNullOrEmpty(snCode))
            {
                condition += string.Format(" and v.sn_code like '%{0}%'", EscapeSql(snCode));
            }
            if (!string.IsNullOrEmpty(cstatus))
            {
                condition += string.Format(" and v.cstatus='{0}' ", EscapeSql(cstatus));
            }
            if (!string.IsNullOrEmpty(ccreateownercode))
            {
                condition += string.Format(" and v.ccreateownercode like '%{0}%' ", EscapeSql(ccreateownercode));
            }
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dcreatetime,120) >= '{0}' ", EscapeSql(dcreatetime_from));
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dcreatetime,120) <= '{0}' ", EscapeSql(dcreatetime_to));
            }

            if (!string.IsNullOrEmpty(cauditperson))
            {
                condition += string.Format(" and v.cauditperson like '%{0}%' ", EscapeSql(cauditperson));
            }

            if (!string.IsNullOrEmpty(dindate_from))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dindate,120) >= '{0}' ", EscapeSql(dindate_from));
            }
            if (!string.IsNullOrEmpty(dindate_to))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.dindate,120)  <= '{0}' ", EscapeSql(dindate_to));
            }

            if (!string.IsNullOrEmpty(daudittime_from))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.daudittime,120) >= '{0}' ", EscapeSql(daudittime_from));
            }
            if (!string.IsNullOrEmpty(daudittime_to))
            {
                condition += string.Format(@" and CONVERT(varchar(10),v.daudittime,120) <= '{0}' ", EscapeSql(daudittime_to));
            }
            if (!string.IsNullOrEmpty(cclientcode))
            {
                condition += string.Format(" and v.cclientcode like '%{0}%' ", EscapeSql(cclientcode));
            }
            if (!string.IsNullOrEmpty(cerpcode))
            {
                condition += string.Format(" and v.cerpcode like '%{0}%' ", EscapeSql(cerpcode));
            }
            if (!string.IsNullOrEmpty(coutasnid))
            {
                // coutasnid is compared against the view's bccode column.
                condition += string.Format(" and v.bccode like '%{0}%' ", EscapeSql(coutasnid));
            }
            if (!string.IsNullOrEmpty(cclient))
            {
                condition += string.Format(" and v.cclient like '%{0}%' ", EscapeSql(cclient));
            }
            if (!string.IsNullOrEmpty(so))
            {
                condition += string.Format(" and v.cso like '%{0}%'  ", EscapeSql(so));
            }
            if (!string.IsNullOrEmpty(itype))
            {
                // itype is compared exactly against otype, not itype.
                condition += string.Format(" and v.otype='{0}' ", EscapeSql(itype));
            }
            strSql += condition;
            strTotalSql += condition;
            SP.PageSpliter page = new SP.PageSpliter(strSql);
            page.OrderBySql = " order by dcreatetime desc ";
            page.PageSize = pagesize;
            page.PageIndex = index;
            string realSql = page.GetPageSQL();
            DataTable dt = SqlDBHelp.ExecuteToDataTable(realSql);
            object oCount = SqlDBHelp.ExcuteScalarSQL(strTotalSql);
            if (oCount != null)
            {
                int.TryParse(oCount.ToString(), out count);
            }

            return dt;
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Null is returned unchanged. Otherwise each quote is doubled, so "A'B" becomes
            // "A''B", which SQL reads back as A'B inside the literal.
            return value == null ? value : value.Replace("'", "''");
        }

    }
}
