/*
 * Builds Oracle-style queries (nvl, rownum) that propose storage locations for a part and returns
 * the rows as DataTables through SqlDBHelp. Each method concatenates its SQL, escapes the caller's
 * text with EscapeSql and cuts the result to size rows with rownum. Where a method filters by
 * location code, isRight true means a prefix match and false a substring match. The overloads
 * taking sum filter on free capacity or group serial stock by date code, while the ones without it
 * list plain quantities ordered by location code.
 */
using System;
using System.Linq;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using System.Data;

namespace EvveNex.ASRS.Business.Base
{
    public class BASE_FrmBASE_CARGOSPACEListQuery
    {
        #region 自动分配货位                       
        
        /// <summary>
        /// Lists locations assigned to part CINVCODE in BASE_PART_CARGOSPACE with their remaining
        /// room, imaxcapacity minus the summed stock at that location. Example: capacity 100
        /// holding rows of 30 and 20 gives IQTY 50, and a location with no stock gives 100 because
        /// the null sum becomes 0. Only rows whose remaining room exceeds sum are kept, and the
        /// ascending order puts the fullest locations first.
        /// </summary>
        public DataTable GetCargoSpaceListByBaseData(string CINVCODE, string CPOSITIONCODE, bool isRight, int size, string sum)
        {
            string strSql = @"  select bc.cpositioncode , bc.cposition, nvl((select (bc.imaxcapacity- nvl((sum(sc.iqty)),0)) as qit from stock_current sc where sc.cpositioncode = bc.cpositioncode
                                            ),0)IQTY
  from BASE_PART_CARGOSPACE P inner JOIN base_cargospace bc ON P.cpositioncode=bc.cpositioncode
  AND CPARTNUMBER in '" + CINVCODE.Trim().EscapeSql() + @"' and nvl((select (bc.imaxcapacity- nvl((sum(sc.iqty)),0)) as qit from stock_current sc where sc.cpositioncode = bc.cpositioncode
                                            ),0)>'"+ sum.EscapeSql() + "'";
            strSql += @"  order by IQTY";
            // rownum is numbered before ORDER BY, so the first rows are taken after the ordering.
            strSql = "select * from (" + strSql + ") where rownum <= " + size.ToString();
            return SqlDBHelp.ExecuteToDataTable(strSql);
        }

        public DataTable GetCargo(string positionCode, bool isRight, int size)
        {
            string strSql = @"  select bc.cpositioncode , bc.cposition 
                                from base_cargospace bc
                                where 1=1 and bc.CSTATUS = '4' ";
            if (!string.IsNullOrEmpty(positionCode))
            {
                if (isRight)
                {
                    // positionCode is upper-cased before matching, so lookups find stored codes
                    // only if those are upper case.
                    strSql += " and cpositioncode like upper('" + positionCode.ToUpper().EscapeSql() + "%')";
                }
                else
                {
                    strSql += " and cpositioncode like upper('%" + positionCode.ToUpper().EscapeSql() + "%')";
                }
            }

            // rownum sits in the same WHERE with no ORDER BY, so which size rows come back is up
            // to the database.
            strSql += " and rownum <= " + size.ToString();

            return SqlDBHelp.ExecuteToDataTable(strSql);
        }

        /// <summary>
        /// Puts locations that already hold cinvCode (Vindex 0) ahead of those holding none of it
        /// (Vindex 1), each group ordered by quantity then code, and drops any location listed in
        /// base_line_info. Example: A holding 5, B holding 2 and C holding 0 come back as B, A, C.
        /// </summary>
        public DataTable GetAlloCargo(string positionCode, string cinvCode, bool isRight, int size)
        {
            string strSql = @"select * from (
                            select C.cpositioncode,C.cposition,C.Iqty from (
                            select A.cpositioncode,A.cposition,A.Vindex,A.Iqty from (
                            select  bc.cpositioncode,bc.cposition,0 Vindex,
                            nvl((select sc.iqty from stock_current sc where sc.cpositioncode=bc.cpositioncode and sc.cinvcode= '" + cinvCode.Trim().EscapeSql() + @"'),0) Iqty
                            from base_cargospace bc)A
                            where A.Iqty>0
                            union all
                            select B.cpositioncode,B.cposition,B.Vindex,B.Iqty from (
                            select  bc.cpositioncode,bc.cposition,1 Vindex,
                            nvl((select sc.iqty from stock_current sc where sc.cpositioncode=bc.cpositioncode and sc.cinvcode= '" + cinvCode.Trim().EscapeSql() + @"'),0) Iqty
                            from base_cargospace bc) B
                            where B.Iqty=0
                            ) C
                            where not exists (select 1 from base_line_info fo where fo.cpositioncode=C.cpositioncode)
                            order by Vindex,Iqty,cpositioncode asc)D
                            where 1=1";
            if (!string.IsNullOrEmpty(positionCode))
            {
                if (isRight)
                {
                    strSql += " and cpositioncode like upper('" + positionCode.ToUpper().EscapeSql() + "%')";
                }
                else
                {
                    strSql += " and cpositioncode like upper('%" + positionCode.ToUpper().EscapeSql() + "%')";
                }
            }

            // The code filter and rownum sit outside the ordered subquery D, so the first size
            // matching rows keep D's order.
            strSql += " and rownum <= " + size.ToString();

            return SqlDBHelp.ExecuteToDataTable(strSql);
        }
        #endregion

        #region 请检单第一种方法
        //安找货位sn货品attrone排序 
        public DataTable GetCargoSpaceListByStock(string CINVCODE, string CPOSITIONCODE, bool isRight, int size, string sum)
        {
            // Groups serial stock of part CINVCODE with stocktype '1' by location and sncode,
            // summing qty and keeping the earliest datecode, and skips locations in
            // BASE_LINE_INFO. Ordering by that earliest datecode puts the oldest stock first
            // before the outer rownum cuts to size rows.
            string strSql = @"select *
                            from
                            (
                                select t1.cpositioncode ,t1.cposition , sum (t1.qty) as IQTY , min(t1.datecode) as datecode ,t1.sncode 
                                from 
                                (select sc.cpositioncode ,sc.cposition , scd.qty ,scd.sncode,scd.datecode 
                                from stock_current sc left join Stock_Current_SN scd on sc.id =scd.stock_ID 
                                where scd.stocktype ='1' and sc.cinvcode =  '" + CINVCODE.Trim().EscapeSql() + @"'
                                and  sc.cpositioncode not in(select t.cpositioncode from BASE_LINE_INFO t) ) t1 
                                group by  t1.cpositioncode ,t1.cposition ,t1.sncode                               
                          ) newS   where 1=1 ";
            // CPOSITIONCODE is trimmed without a null check, so it must not be null; an empty
            // value matches every location.
            if (isRight)
            {
                strSql += " and newS.cpositioncode like '" + CPOSITIONCODE.Trim().ToUpper().EscapeSql() + "%'";
            }
            else
            {
                strSql += " and newS.cpositioncode like '%" + CPOSITIONCODE.Trim().ToUpper().EscapeSql() + "%'";
            }

            strSql += " order by newS.datecode ";
            strSql = "select * from (" + strSql + ") where rownum <= " + size.ToString();

            return SqlDBHelp.ExecuteToDataTable(strSql);

        }
        #endregion

        #region 减速线
       
        /// <summary>
        /// Lists every location mapped to part CINVCODE with the on-hand quantity of that part
        /// there (0 when none), ordered by location code and cut to size rows.
        /// </summary>
        public DataTable GetCargoSpaceListByBaseData(string CINVCODE, string CPOSITIONCODE, bool isRight, int size)
        {
            string strSql = @"select bc.cpositioncode , bc.cposition, nvl((select sc.iqty from stock_current sc where sc.cpositioncode = bc.cpositioncode
                                            and sc.cinvcode = '" + CINVCODE.Trim().EscapeSql() + @"'),0)IQTY
  from BASE_PART_CARGOSPACE P inner JOIN base_cargospace bc ON P.cpositioncode=bc.cpositioncode
  AND CPARTNUMBER in '" + CINVCODE.Trim().EscapeSql() + @"'";
            strSql += @"  order by cpositioncode";
            strSql = "select * from (" + strSql + ") where rownum <= " + size.ToString();
            return SqlDBHelp.ExecuteToDataTable(strSql);
        }

        public DataTable GetCargoSpaceListByStock(string CINVCODE, string CPOSITIONCODE, bool isRight, int size)
        {
            // Returns current stock rows of part CINVCODE outside BASE_LINE_INFO, filtered by
            // location code and ordered by code; rownum is applied in the outer query, so the
            // limit follows the ordering.
            string strSql = @"select *
                            from
                            (
                                select sc.cpositioncode ,sc.cposition , sc.iqty
                                from stock_current sc 
                                where sc.cinvcode = '" + CINVCODE.Trim().EscapeSql() + @"' and  sc.cpositioncode not in(select t.cpositioncode from BASE_LINE_INFO t)";
            if (isRight)
            {
                strSql += " and sc.cpositioncode like '" + CPOSITIONCODE.Trim().ToUpper().EscapeSql() + "%'";
            }
            else
            {
                strSql += " and sc.cpositioncode like '%" + CPOSITIONCODE.Trim().ToUpper().EscapeSql() + "%'";
            }

            strSql += @" order by sc.cpositioncode
                            )newStock_current
                            where rownum <= " + size.ToString();

            return SqlDBHelp.ExecuteToDataTable(strSql);

        }
        #endregion
    }
}
