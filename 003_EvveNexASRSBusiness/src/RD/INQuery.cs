/*
 * Reads and updates inbound bills and inbound notices, and runs the checks that go with them. The
 * small checks send SQL text with {n} placeholders through the shared context, then read back
 * either one count or a database function's text result. The two list queries build a filtered
 * WHERE clause with named parameters and page it with PageSpliter. They run the page, and a count
 * query with the same clause and parameters, on their own connections from the "connstring"
 * setting. A notice change runs a stored procedure model and reads the outcome from its
 * ErrorMessage and ReturnValue.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EvveNex.ASRS.Business.Base;
using EvveNex.ASRS.Business.SP;
using EvveNex.ASRS.DAL;

namespace EvveNex.ASRS.Business.RD
{
    public class INQuery
    {


        /// <summary>
        /// Used by every context-based method of one instance; the list queries and the procedure
        /// call do not go through it.
        /// </summary>
        public DBContext context = new DBContext();

        /// <summary>
        /// 检验任务单状态
        /// </summary>
        /// <param name="type">单据类型</param>
        /// <param name="ids">单据明细ids</param>
        /// <returns></returns>
        public bool CheckStatus(string type, string ids)
        {
            bool result = false;
            try
            {
                string strSql = string.Empty;
                // Only the exact, case-sensitive text "IN" checks inbound bills, where status '0'
                // passes; any other type, "in" and null included, checks outbound bills, where
                // status '0' or '1' passes.
                if (type == "IN")
                {
                    strSql = @"select count(1) from inbill bi 
                                inner join inbill_d bid on bi.id=bid.id
                                where bi.cstatus='0'
                                and bid.ids={0}";
                }
                else
                {
                    strSql = @"select count(1) from outbill bi 
                                inner join outbill_d bid on bi.id=bid.id
                                where bi.cstatus in ('0','1')
                                and bid.ids={0}";
                }

                // ids is trimmed first, so a null ids throws here and the catch turns it into
                // false; a count query always returns one row, so SingleOrDefault reads that
                // single value.
                int count = context.Database.SqlQuery<int>(strSql, ids.Trim()).SingleOrDefault();

                // True when at least one detail row with these ids belongs to a bill in an allowed
                // status.
                result = count > 0 ? true : false;
            }
            catch (Exception)
            {
                // A database error also comes back as false, so callers cannot tell it apart from
                // a bill in the wrong status.
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 校验 与ASN数量校验
        /// </summary>
        /// <param name="inBill_ids"></param>
        /// <param name="InQty"></param>
        /// <returns></returns>

        public string ValidateInQty_Ajax(string inBill_ids, string InQty)
        {
            // The database function does the comparison; its text is returned unchanged, and a
            // database error is not caught here.
            string strSql = @"select dbo.Fun_CheckInBillQty_Ajax({0},{1}) ";
            string checkResult = context.Database.SqlQuery<string>(strSql, inBill_ids, InQty).SingleOrDefault();

            return checkResult;
        }

        /// <summary>
        /// 检验是否有SN信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool ExistSN(string ids)
        {
            // Counts serial-number rows linked to this inbound detail; any count above zero means
            // it has serials.
            string strSql = @"select count(1) from inbill_d_sn t where t.INBILL_D_IDS = {0}";
            int count = context.Database.SqlQuery<int>(strSql, ids).SingleOrDefault();

            bool rtn = count > 0 ? true : false;
            return rtn;
        }

        /// <summary>
        /// 保税、非保税相似库位校验
        /// </summary>
        /// <param name="positionCode">库位</param>
        /// <param name="cmemo">保税标识</param>
        /// <returns></returns>
        public bool IsSimilarPositionCode(string positionCode, string cmemo)
        {
            // cmemo equal to the bonded marker text maps to flag 'Y', and anything else maps to
            // 'N'; the code counts only if that cargo space is in a warehouse with that flag.
            // Example: the marker with a code found only in a warehouse flagged 'N' gives 0, so
            // false.
            string strSql = @"select count(1) from base_cargospace bc, base_warehouse bw where bw.id = bc.warehouseid and bw.bonded = (case when {0}=N'保税' then 'Y' else 'N' end) and bc.cpositioncode = {1}";
            // Placeholder {0} takes cmemo and {1} takes positionCode, the reverse of the method's
            // parameter order.
            int count = context.Database.SqlQuery<int>(strSql, cmemo, positionCode).SingleOrDefault();

            bool rtn = count > 0 ? true : false;
            return rtn;
        }


        /// <summary>
        /// 检验盘点是否该明细是否可编辑
        /// </summary>
        /// <param name="InBill_Ids"></param>
        /// <param name="PositionCode"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public string CheckSelectCARGOSPACE(string InBill_Ids, string PositionCode, decimal qty)
        {
            string strSql = @"select dbo.Fun_CheckSelectCARGOSPACE({0},{1},{2}) ";
            // Both text arguments are trimmed, so a null InBill_Ids or PositionCode throws here
            // uncaught; qty goes as a decimal argument, and the function's text is returned as is.
            string rtnStr = context.Database.SqlQuery<string>(strSql, InBill_Ids.Trim(), PositionCode.Trim(), qty).SingleOrDefault();

            return rtnStr;
        }


        /// <summary>
        /// 修改子单数量和库位
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="qty"></param>
        /// <param name="PositionCode"></param>
        /// <returns></returns>
        public bool UpdateInBill_DByIds(string ids, decimal qty, string PositionCode)
        {
            // Values for the {n} placeholders in order; its count when the where clause is added
            // decides the index of the ids placeholder.
            List<object> parameters = new List<object>();
            string strSql = @"update InBill_D set ";
            // A qty of zero or below leaves iquantity unchanged.
            if (qty > 0)
            {
                // Written in invariant form, as a culture may write 1,5 for 1.5.
                strSql += @" iquantity = " + qty.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            }
            // Any non-null code, empty text included, updates both position columns.
            if (PositionCode != null)
            {
                BASE_CARGOSPACE_Query bCQuery = new Base.BASE_CARGOSPACE_Query();
                BASE_CARGOSPACE bC = bCQuery.GetBaseCargoByCode(PositionCode);
                // When the lookup gives null, or its cposition is null, an empty string is written
                // rather than NULL.
                string cPosition = string.Empty;
                if (bC != null && bC.cposition != null)
                {
                    cPosition = bC.cposition;
                }
                // The position values must be the first two entries of parameters, since the text
                // names them {0} and {1}.
                strSql += @" cpositioncode = {0}, cposition = {1},";
                parameters.Add(PositionCode);
                parameters.Add(cPosition);
            }
            // Nothing to set: no row is updated.
            if (strSql.EndsWith("set "))
            {
                return false;
            }
            // Drops the trailing comma left by the last SET clause.
            strSql = strSql.Substring(0, strSql.Length - 1);
            // Example: qty 5 with a position code gives "iquantity = 5, cpositioncode = {0},
            // cposition = {1} where ids={2}", and qty 5 alone gives "iquantity = 5 where ids={0}".
            strSql += @" where ids={" + parameters.Count + "}";
            parameters.Add(ids);
            int count = context.Database.ExecuteSqlCommand(strSql, parameters.ToArray());
            // True when at least one InBill_D row with this ids was changed.
            return count > 0 ? true : false;
        }


        /// <summary>
        /// 入库通知单变更审核
        /// </summary>
        /// <param name="pInChangeId"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public bool Fun_Change_InAsn(string pInChangeId, out string errmsg)
        {
            // errmsg keeps "0" when the procedure succeeds.
            errmsg = "0";
            try
            {
                // The change record id goes in P_ID; Message starts empty.
                EvveNex.ASRS.Business.SP.ProcedureModel.Proc_Change_InAsn _proc =
                new EvveNex.ASRS.Business.SP.ProcedureModel.Proc_Change_InAsn()
                {
                    P_ID = pInChangeId,
                    Message = string.Empty
                };
                _proc.Execute();
                // The "0" comes back in ReturnValue; any text is returned as the error.
                if (_proc.ErrorMessage == null && _proc.ReturnValue == 0)
                {
                    return true;
                }
                else
                {
                    // A nonzero ReturnValue that came with no text output leaves errmsg null.
                    errmsg = _proc.ErrorMessage;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception raised while building or running the model is returned as its
                // message, with false.
                errmsg = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Function(检验入库通知单变更次数)
        /// </summary>
        /// <param name="cticketCode"></param>
        /// <returns></returns>
        public string Fun_CheckINChange(string cticketCode)
        {
            string strSql = "select dbo.Fun_CheckINChange({0}) ";
            // The code is trimmed, so null throws uncaught; the function's text is returned as is.
            string checkChangeStr = context.Database.SqlQuery<string>(strSql, cticketCode.Trim()).SingleOrDefault();
            return checkChangeStr;
        }

        /// <summary>
        /// 入库通知单查询
        /// </summary>
        /// <returns></returns>
        public DataTable InAsnQuery(string id, string cticketcode, string cstatus, string ccreateownercode, string cpo, string cerpcode, string itype, string dcreatetime_from, string dcreatetime_to,
                                            string dauditdate_from, string dauditdate_to, string reasoncode, string cinvcode, string workType, int index, int pagesize, out int count)
        {
            // count stays 0 unless the count query returns a number that parses.
            count = 0;
            // "where 1=1" lets each filter add its own " and ..." clause; with no filters, every
            // row of V_INASN is paged.
            string strSql = " select * from V_INASN v where 1=1 ";
            string strSqlCount = " select count(1) from V_INASN v where 1=1 ";
            string strWhere = string.Empty;
            // Named parameters used by both the page query and the count query, which share the
            // same strWhere text.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // A filter applies only when its argument is non-empty; null and "" both skip it.
            if (!string.IsNullOrEmpty(id))
            {
                strWhere += " and v.id=@id ";
                parameters.Add("@id", id);
            }

            if (!string.IsNullOrEmpty(workType))
            {
                strWhere += " and v.worktype=@workType ";
                parameters.Add("@workType", workType);
            }

            if (!string.IsNullOrEmpty(cticketcode))
            {
                // LIKE filters wrap the value in %, so it matches anywhere in the column.
                strWhere += " and v.cticketcode like '%' + @cticketcode + '%' ";
                parameters.Add("@cticketcode", cticketcode);
            }

            if (!string.IsNullOrEmpty(cstatus))
            {
                strWhere += " and v.cstatus=@cstatus ";
                parameters.Add("@cstatus", cstatus);
            }

            if (!string.IsNullOrEmpty(ccreateownercode))
            {
                strWhere += " and v.ccreateownercode like '%' + @ccreateownercode + '%' ";
                parameters.Add("@ccreateownercode", ccreateownercode);
            }

            if (!string.IsNullOrEmpty(cpo))
            {
                strWhere += " and v.cpo like '%' + @cpo + '%' ";
                parameters.Add("@cpo", cpo);
            }


            if (!string.IsNullOrEmpty(cerpcode))
            {
                strWhere += " and v.cerpcode like '%' + @cerpcode + '%' ";
                parameters.Add("@cerpcode", cerpcode);
            }

            if (!string.IsNullOrEmpty(itype))
            {
                strWhere += " and v.itype = @itype ";
                parameters.Add("@itype", itype);
            }

            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                // Dates compare as text, since style 120 cut to 10 characters keeps yyyy-mm-dd
                // only, so the from and to strings must be in that form. Both bounds are
                // inclusive, so a row created at any time on the to-date still passes.
                strWhere += " and CONVERT(varchar(10),v.dcreatetime,120) >= @dcreatetime_from ";
                parameters.Add("@dcreatetime_from", dcreatetime_from);
            }

            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                strWhere += " and CONVERT(varchar(10),v.dcreatetime,120) <= @dcreatetime_to ";
                parameters.Add("@dcreatetime_to", dcreatetime_to);
            }

            if (!string.IsNullOrEmpty(dauditdate_from))
            {
                strWhere += " and  CONVERT(varchar(10),v.dauditdate,120) >= @dauditdate_from ";
                parameters.Add("@dauditdate_from", dauditdate_from);
            }

            if (!string.IsNullOrEmpty(dauditdate_to))
            {
                strWhere += " and CONVERT(varchar(10),v.dauditdate,120) <= @dauditdate_to ";
                parameters.Add("@dauditdate_to", dauditdate_to);
            }

            if (!string.IsNullOrEmpty(reasoncode))
            {
                strWhere += " and v.reasoncode=@reasoncode ";
                parameters.Add("@reasoncode", reasoncode);
            }

            if (!string.IsNullOrEmpty(cinvcode))
            {
                // Matches notices with at least one detail line whose part code contains the text.
                strWhere += " and  exists ( select 1 from inasn_d d where v.id = d.id and d.cinvcode like '%' + @cinvcode + '%' ) ";
                parameters.Add("@cinvcode", cinvcode);
            }
            //插入查询条件信息
            strSql = strSql + strWhere;
            strSqlCount = strSqlCount + strWhere;
            // The page is ordered newest-created first; the count query runs the same filters with
            // no paging or ordering.
            PageSpliter pageSpliter = new PageSpliter(strSql);
            pageSpliter.PageSize = pagesize;
            pageSpliter.PageIndex = index;
            pageSpliter.OrderBySql = " order by dcreatetime desc ";
            string sqlPage = pageSpliter.GetPageSQL();
            // QueryDataTable and QueryScalar each open their own connection, so the page and the
            // total are read in two separate round trips.
            DataTable query_result = QueryDataTable(sqlPage, parameters);//当前显示结果
            object objTotalDt = QueryScalar(strSqlCount, parameters);
            if (null != objTotalDt)
            {
                // A value that does not parse also leaves count at 0.
                int.TryParse(objTotalDt.ToString(), out count);
            }
            return query_result;
        }

        /// <summary>
        /// Adds every dictionary entry as a named parameter, with its SQL type inferred by
        /// AddWithValue from the value, and fills a new table; Fill opens and closes the connection
        /// by itself.
        /// </summary>
        private static DataTable QueryDataTable(string sql, Dictionary<string, object> parameters)
        {
            DataTable table = new DataTable();
            // A missing "connstring" entry gives a null settings object here, so reading
            // ConnectionString throws NullReferenceException.
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    cmd.Parameters.AddWithValue(p.Key, p.Value);
                }
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    adapter.Fill(table);
                }
            }
            return table;
        }

        /// <summary>
        /// Returns the first column of the first row: null when there are no rows, DBNull for a SQL
        /// NULL.
        /// </summary>
        private static object QueryScalar(string sql, Dictionary<string, object> parameters)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connstring"].ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    cmd.Parameters.AddWithValue(p.Key, p.Value);
                }
                // ExecuteScalar needs an open connection, unlike Fill above; the using blocks
                // dispose it afterwards.
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }




        /// <summary>
        /// 入库单查询
        /// </summary>
        /// <returns></returns>
        public DataTable InBillQuery(string cticketcode, string cinvcode, string rank_final, string ccreateownercode, string cauditperson, string asncode, string cerpcode, string dcreatetime_from,
                                     string dcreatetime_to, string dindate_from, string dindate_to, string daudittime_from, string daudittime_to, string cstatus,
                                     string itype, string palletcode, string workType, string operType, string cespec, string userNo, int index, int pagesize, out int count)
        {
            count = 0;
            // Each V_SYS_PARAMETER join turns a code (status, work type, in type) into its display
            // name for the current thread culture, such as "en-US". Being inner joins, they leave
            // out bills that have no name in that culture.
            string strSql = @" select v.*,s.FLAG_NAME AS cstatusname1,w.FLAG_NAME AS worktypename1,a.FLAG_NAME AS tyeName1  from V_INBILL v "
                            + @" INNER JOIN dbo.V_SYS_PARAMETER s WITH(NOLOCK) ON s.FLAG_ID= v.cstatus AND s.FLAG_TYPE='INBILL' AND s.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + "'"
                            + @" INNER JOIN dbo.V_SYS_PARAMETER w WITH(NOLOCK) ON w.FLAG_ID= v.WORKTYPE AND w.FLAG_TYPE='WorkType' AND w.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + "'"
                            + @" INNER JOIN dbo.V_SYS_PARAMETER a WITH(NOLOCK) ON a.FLAG_ID= v.itype AND a.FLAG_TYPE='INTYPE' AND a.LANGUAGEID='" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + "'"
                            + "where 1=1 ";
            // The count query reads V_INBILL alone, without the joins above.
            string strSqlCount = " select count(1) from V_INBILL v where 1=1  ";
            string strWhere = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cticketcode))
            {
                strWhere += " and v.cticketcode like '%' + @cticketcode + '%' ";
                parameters.Add("@cticketcode", cticketcode);
            }


            if (!string.IsNullOrEmpty(cinvcode))
            {
                // Matches bills with at least one line whose part code contains the text.
                strWhere += " and  exists ( select 1 from inbill_d d where v.id = d.id and d.cinvcode like '%' + @cinvcode + '%' ) ";
                parameters.Add("@cinvcode", cinvcode);
            }
            //增加查询物料规格
            if (!string.IsNullOrEmpty(rank_final))
            {
                // Compares the last two characters of a line's part code with "-" plus rank_final,
                // so only a one-character rank can match. Example: part code ABC-3 and rank_final
                // 3 give "-3" = "-3".
                strWhere += " and  exists ( select 1 from inbill_d d where v.id = d.id and SUBSTRING(cinvcode,LEN(cinvcode)-1,2)='-' + @rank_final )";
                parameters.Add("@rank_final", rank_final);
            }

            if (!string.IsNullOrEmpty(cespec))
            {
                // Matches bills with a line whose part, found in base_part by part number, has
                // specifications containing the text.
                strWhere += " and  exists (select 1 from inbill_d d  join base_part p with(nolock) on d.cinvcode = p.cpartnumber where v.id = d.id and p.cspecifications like '%' + @cespec + '%' ) ";
                parameters.Add("@cespec", cespec);
            }

            if (!string.IsNullOrEmpty(ccreateownercode))
            {
                strWhere += " and v.ccreateownercode like '%' + @ccreateownercode + '%' ";
                parameters.Add("@ccreateownercode", ccreateownercode);
            }
            if (!string.IsNullOrEmpty(cauditperson))
            {
                strWhere += " and v.cauditperson like '%' + @cauditperson + '%' ";
                parameters.Add("@cauditperson", cauditperson);
            }

            if (!string.IsNullOrEmpty(asncode))
            {
                strWhere += " and v.asncode like '%' + @asncode + '%' ";
                parameters.Add("@asncode", asncode);
            }
            if (!string.IsNullOrEmpty(cerpcode))
            {
                strWhere += " and v.cerpcode like '%' + @cerpcode + '%' ";
                parameters.Add("@cerpcode", cerpcode);
            }
            if (!string.IsNullOrEmpty(dcreatetime_from))
            {
                strWhere += " and CONVERT(varchar(10),v.dcreatetime,120) >= @dcreatetime_from ";
                parameters.Add("@dcreatetime_from", dcreatetime_from);
            }
            if (!string.IsNullOrEmpty(dcreatetime_to))
            {
                strWhere += " and CONVERT(varchar(10),v.dcreatetime,120) <= @dcreatetime_to ";
                parameters.Add("@dcreatetime_to", dcreatetime_to);
            }
            if (!string.IsNullOrEmpty(dindate_from))
            {
                strWhere += " and CONVERT(varchar(10),v.dindate,120) >= @dindate_from ";
                parameters.Add("@dindate_from", dindate_from);
            }
            if (!string.IsNullOrEmpty(dindate_to))
            {
                strWhere += " and CONVERT(varchar(10),v.dindate,120)  <= @dindate_to ";
                parameters.Add("@dindate_to", dindate_to);
            }
            if (!string.IsNullOrEmpty(daudittime_from))
            {
                strWhere += " and CONVERT(varchar(10),v.daudittime,120) >= @daudittime_from ";
                parameters.Add("@daudittime_from", daudittime_from);
            }
            if (!string.IsNullOrEmpty(daudittime_to))
            {
                strWhere += " and CONVERT(varchar(10),v.daudittime,120) <= @daudittime_to ";
                parameters.Add("@daudittime_to", daudittime_to);
            }
            if (!string.IsNullOrEmpty(cstatus))
            {
                strWhere += " and v.cstatus=@cstatus ";
                parameters.Add("@cstatus", cstatus);
            }
            if (!string.IsNullOrEmpty(itype))
            {
                strWhere += " and v.itype=@itype ";
                parameters.Add("@itype", itype);
            }
            else
            {
                // 用户权限控制
                strWhere += " and CONVERT(varchar(30),v.itype) in ( SELECT extend1 FROM dbo.UserFunction WHERE userno=@userNo )  ";
                // With no itype filter, only types listed in extend1 for this user are shown;
                // itype is cast to varchar(30) to compare with that text. A null userNo is sent as
                // DBNull, which matches no user, so no rows come back.
                parameters.Add("@userNo", (object)userNo ?? DBNull.Value);
            }
            if (!string.IsNullOrEmpty(palletcode))
            {
                strWhere += " and v.palletcode like '%' + @palletcode + '%' ";
                parameters.Add("@palletcode", palletcode);
            }
            if (!string.IsNullOrEmpty(operType))
            {
                // operType must be numeric, or Convert.ToInt32 throws FormatException; the parsed
                // number goes into the SQL text in quotes rather than as a parameter.
                int int_operType = Convert.ToInt32(operType);
                strWhere += string.Format(" and v.operationtype = '{0}' ", int_operType);
            }
            if (!string.IsNullOrEmpty(workType))
            {
                strWhere += " and v.WORKTYPE = @workType ";
                parameters.Add("@workType", workType);
            }


            strSql = strSql + strWhere;
            strSqlCount = strSqlCount + strWhere;
            PageSpliter pageSpliter = new PageSpliter(strSql);
            // Paged as in InAsnQuery, newest created first, with the total taken from the unjoined
            // count query.
            pageSpliter.OrderBySql = " order by dcreatetime desc ";
            pageSpliter.PageSize = pagesize;
            pageSpliter.PageIndex = index;
            string sqlPage = pageSpliter.GetPageSQL();
            DataTable query_result = QueryDataTable(sqlPage, parameters);  //当前显示结果
            object objTotalDt = QueryScalar(strSqlCount, parameters);
            if (null != objTotalDt)
            {
                int.TryParse(objTotalDt.ToString(), out count);
            }
            return query_result;
        }
    }
}
