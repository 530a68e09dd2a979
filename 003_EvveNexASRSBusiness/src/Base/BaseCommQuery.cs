/*
 * Runs warehouse lookups and checks against the database for storage positions, parts, serial
 * numbers (SNs), inbound, outbound and allocation documents, and licence expiry. Most instance
 * methods send one parameterized SELECT through the shared `context` field. Each either calls a
 * scalar SQL function and maps its text result to a bool plus a message, or counts and sums rows
 * in the stock, SN and document tables. The capacity check chains calls: CheckOccpuyNum works out
 * the load to place from part data, then compares it with GetAvailableNum, and both read rows
 * through the private QueryTable helper. The static members read expiry settings through
 * CommFunction, decrypt them with DESDecrypt when they are not plain dates, and compare them with
 * the database server's date.
 */
using EvveNex.ASRS.Business;
using EvveNex.ASRS.DAL;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace EvveNex.ASRS.Business.Base
{
    /// <summary>
    /// Instance methods carry no state of their own besides the context, so one instance can serve
    /// any number of independent checks.
    /// </summary>
    public class BaseCommQuery
    {
        /// <summary>
        /// Created once per instance; every instance query goes through it, and QueryTable also
        /// borrows its underlying connection to run raw commands.
        /// </summary>
        public EvveNex.ASRS.DAL.DBContext context = new EvveNex.ASRS.DAL.DBContext();       
        /// <summary>
        ///判断该编码是否存在需要删除
        /// </summary>
        /// <param name="id"></param>
        /// <param name="baseType">如果是储位编码直接传code，如果是货架编码需要传cal、如果是储位编码+货架编码需要传all</param>
        /// <returns>如果可以删除则返回Ok，如果不可以删除则返回储位/货架编码在系统中的引用关系</returns>
        public string CheckDelCondition(string id, string baseType)
        {
            // The function's text is handed back unchanged; callers compare it themselves, and a
            // NULL function result reaches them as null.
            string result = string.Empty;
            string strSql = @" select [dbo].Fun_Check_DeleteBase(@p0,@p1)";
            result = context.Database.SqlQuery<string>(strSql, id, baseType).SingleOrDefault();
            return result;
        }
        /// <summary>
        /// 是否整数
        /// </summary>
        /// <param name="strInput"></param>
        /// <param name="Is_Negative">是否允许为负数    如果允许为负数，传入1，  否则为0</param> 
        /// <param name="Is_Zero">是否允许为0    如果允许为0，传入1，  否则为0</param> 
        /// <param name="Is_Dec">是否允许为小数    如果允许为小数，传入1，  否则为0</param> 
        /// <param name="result">0代表是小数，大于等于-1表示是整数</param>
        /// <returns></returns>
        public bool Fun_IsDecimal(string strInput, int Is_Negative, int Is_Zero, int Is_Dec, out string result)
        {
            // Preset so the out value has a defined value before the query runs.
            result = "0";
            try
            {
                string strSql = @"select dbo.Fun_IsDecimal(@p0,@p1,@p2,@p3)";
                result = context.Database.SqlQuery<string>(strSql, strInput, Is_Negative, Is_Zero, Is_Dec).SingleOrDefault();

                // Only the exact string "0" passes. Any other text, including null, returns false
                // and leaves that text in result for the caller to show.
                if (result == "0")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // On a query error the exception message replaces result and false is returned, so
                // the return value alone cannot separate a database error from a rejected value.
                result = ex.Message;
                return false;
            }
        }


        /// <summary>
        ///  检查储位绑定
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="positioncode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Fun_CheckTax_SameBond(string cinvcode, string positioncode,out string msg)
        {
            msg = "";
            bool result = false;

            string resultInfo = string.Empty;
            try
            {
                // Mode 5 and the two empty trailing arguments are fixed in the SQL text; only the
                // part and the position are bound as @p0 and @p1.
                string strSql = @"select dbo.Fun_CheckTax_SameBond(@p0,@p1,5,'','') ";
                resultInfo = context.Database.SqlQuery<string>(strSql, cinvcode, positioncode).SingleOrDefault();
                // Success is only the exact, case-sensitive text "OK"; anything else, including
                // null, is copied into msg and the method returns false.
                if (resultInfo == "OK")
                {
                    result = true;
                }
                else
                {
                    msg = resultInfo;
                }
            }
            catch (Exception ex)
            {
                // result keeps its initial false, so a database error also fails the check, with
                // the error text in msg.
                msg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 检查储位保灌
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Fun_CheckTax_SameBond(string cinvcode, out string msg)
        {
            msg = "";
            bool result = false;

            string resultInfo = string.Empty;
            try
            {
                // Mode 4 checks the part alone with no position.
                string strSql = @"select dbo.Fun_CheckTax_SameBond(@p0,'',4,'','') ";
                resultInfo = context.Database.SqlQuery<string>(strSql, cinvcode).SingleOrDefault();
                // Uses the same "OK" mapping as the two-argument overload.
                if (resultInfo == "OK")
                {
                    result = true;
                }
                else
                {
                    msg = resultInfo;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 获取实际剩余数量
        /// </summary>
        /// <param name="PositionCode"></param>
        /// <returns></returns>
        public decimal GetSurplusQtyByPartCodeAndCPositionCode(string PositionCode)
        {
            // Remaining room equals max capacity minus the summed IQTY of all STOCK_CURRENT rows
            // in the position minus the reserved IOCCUPYQTY, each defaulting to 0 through isnull.
            // Example: capacity 100, stock 60 and occupied 15 give 25; a position with no stock
            // rows has LZNum 0.
            string sql = @" SELECT BC.IMAXCAPACITY - BC.LZNum - BC.IOCCUPYQTY
                             FROM (SELECT isnull(BCS.IMAXCAPACITY, 0) AS IMAXCAPACITY,
                                            isnull((SELECT SUM(SC.IQTY)
                                                  FROM STOCK_CURRENT SC
                                                 WHERE SC.CPOSITIONCODE = BCS.CPOSITIONCODE),0) AS LZNum,
                                             isnull(BCS.IOCCUPYQTY, 0) AS IOCCUPYQTY,
                                            BCS.CPOSITIONCODE,
                                            BCS.CSTATUS
                                       FROM BASE_CARGOSPACE BCS) BC
                              WHERE BC.CPOSITIONCODE =@p0 ";

            // Only the position code filters the query. An unknown position returns no row, so
            // SingleOrDefault gives 0, and the value goes negative when stock plus reservations
            // exceed capacity.
            decimal vCount = context.Database.SqlQuery<decimal>(sql, PositionCode).SingleOrDefault();
            return vCount;
        }
        /// <summary>
        /// 检查储位绑定
        /// </summary>
        /// <param name="strcinv"></param>
        /// <param name="strcpos"></param>
        /// <param name="puser"></param>
        /// <param name="pbz"></param>
        /// <param name="pReserveField1"></param>
        /// <param name="pReserveField2"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool Fun_IsControl_Area(string strcinv, string strcpos, string puser, int pbz, string pReserveField1, string pReserveField2, out string result)
        {
            result = "0";
            try
            {
                // The six arguments are bound positionally as @p0 to @p5, with pbz sent as an int.
                string strSql = @"select dbo.Fun_IsControl_Area(@p0, @p1, @p2,@p3, @p4, @p5)";
                result = context.Database.SqlQuery<string>(strSql, strcinv, strcpos, puser, pbz, pReserveField1, pReserveField2).SingleOrDefault();

                // Uses the same convention as Fun_IsDecimal: only "0" returns true, and any other
                // text stays in result.
                if (result == "0")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 检查数量超出储位
        /// </summary>
        /// <param name="partNumber"></param>
        /// <param name="toPositonCode"></param>
        /// <param name="allocationNum"></param>
        /// <param name="inAssitType"></param>
        /// <returns>bool</returns>
        public bool CheckOccpuyNum(string partNumber, string toPositonCode, string allocationNum, string inAssitType)
        {
            bool result = false;
            // Reads the part's per-unit weight (icw) and volume, with 0 when either is NULL.
            string sqlCWV = @" select isnull(bpt.icw,0) icw,isnull(bpt.cvolume,0) volume from base_part bpt where bpt.cpartnumber=@p0  ";
            decimal placeNum = 0;
            // If the part is unknown, the table is empty and placeNum stays 0, so the check then
            // fails only when the position has negative room left.
            DataTable wvDt = QueryTable(sqlCWV, partNumber);
            if (wvDt != null && wvDt.Rows.Count > 0)
            {
                // inAssitType picks the unit: "1" weight, "2" volume, anything else a plain count.
                // Example: icw 2.5 with allocationNum "4" gives placeNum 10 for type "1". A null
                // inAssitType throws here, and a non-numeric allocationNum makes decimal.Parse
                // throw; neither is caught in this method.
                if (inAssitType.Equals("1"))
                {
                    placeNum = decimal.Parse(wvDt.Rows[0]["icw"].ToString()) * decimal.Parse(allocationNum);
                }
                else if (inAssitType.Equals("2"))
                {
                    placeNum = decimal.Parse(wvDt.Rows[0]["volume"].ToString()) * decimal.Parse(allocationNum);
                }
                else
                {
                    placeNum = decimal.Parse(allocationNum);
                }
            }
            // The available room is computed in the same unit that inAssitType chose above, so the
            // two figures are comparable.
            decimal availableNum = GetAvailableNum(toPositonCode, inAssitType);

            // True means the placement does not fit. Equality still fits: with 10 available and
            // placeNum 10 the method returns false.
            if (placeNum > availableNum)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 查询结果填入DataTable（参数依次为@p0、@p1…）
        /// </summary>
        private DataTable QueryTable(string sql, params object[] values)
        {
            // The cast ties this helper to SQL Server's SqlClient provider; any other connection
            // type would make the cast throw.
            System.Data.SqlClient.SqlCommand cmd = (System.Data.SqlClient.SqlCommand)context.Database.Connection.CreateCommand();
            cmd.CommandText = sql;
            // Parameters are named @p0, @p1 and so on in argument order, matching the placeholder
            // style that the SqlQuery calls in this class use.
            for (int i = 0; i < values.Length; i++)
            {
                // A null argument is replaced by DBNull.Value because a parameter whose value is
                // null is treated as not supplied, and the command would fail.
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            DataTable dt = new DataTable();
            // SqlDataAdapter.Fill opens the connection itself if it is closed and restores that
            // state afterwards.
            new System.Data.SqlClient.SqlDataAdapter(cmd).Fill(dt);
            return dt;
        }
        /// <summary>
        /// 获取可用重量、体积、数量
        /// </summary>
        /// <param name="positonCode"></param>
        /// <param name="inAssitType">1重量单位，2体积，非1非2数量单位</param>
        /// <returns></returns>
        public decimal GetAvailableNum(string positonCode, string inAssitType)
        {
            decimal result = 0;

            // The left joins keep one row for a position even when it holds no stock, with
            // quantity totals of 0. The weight and volume totals multiply each stock row's
            // quantity by the part's per-unit value, and grouping on the position's own columns
            // yields a single row per position.
            string sqlAva = @" select bc.cpositioncode,isnull(sum(sc.iqty),0) totalQty, sum(isnull(sc.iqty,0) * isnull(bpt.icw,0)) totalWeight,sum(isnull(sc.iqty,0) * isnull(bpt.cvolume,0)) totalVolume,
                                            isnull(bc.ioccupyqty,0) ioccupyqty,isnull(bc.occupyweight,0) occupyweight,isnull(bc.occupyvolume ,0) occupyvolume,
                                            isnull(bc.imaxcapacity,0) maxNum , isnull(bc.weight,0) maxWeight, isnull(bc.volume,0) maxVolume
                                            from BASE_CARGOSPACE bc 
                                            left join stock_current sc  on sc.cpositioncode = bc.cpositioncode
                                            left join base_part     bpt on bpt.cpartnumber = sc.cinvcode 
                                            where bc.cpositioncode = @p0
                                            group by  bc.cpositioncode,bc.ioccupyqty,bc.occupyweight,bc.occupyvolume,bc.imaxcapacity,bc.weight,bc.volume ";
            DataTable avaNumDt = QueryTable(sqlAva, positonCode);
            // An unknown position gives no rows, and the method then returns 0.
            if (avaNumDt != null && avaNumDt.Rows.Count > 0)
            {
                // Example for weight: maxWeight 500, occupyweight 100 and totalWeight 350 leave
                // 50; the volume and count branches follow the same subtraction.
                if (inAssitType.Equals("1"))             //可用重量      
                {
                    result = decimal.Parse(avaNumDt.Rows[0]["maxWeight"].ToString()) - decimal.Parse(avaNumDt.Rows[0]["occupyweight"].ToString()) - decimal.Parse(avaNumDt.Rows[0]["totalWeight"].ToString());
                }
                else if (inAssitType.Equals("2"))        //可用体积
                {
                    result = decimal.Parse(avaNumDt.Rows[0]["maxVolume"].ToString()) - decimal.Parse(avaNumDt.Rows[0]["occupyvolume"].ToString()) - decimal.Parse(avaNumDt.Rows[0]["totalVolume"].ToString());
                }
                else                                                                              //可用数量
                {
                    // None of the branches clamps the result, so it is negative when a position
                    // already holds more than its maximum.
                    result = decimal.Parse(avaNumDt.Rows[0]["maxNum"].ToString()) - decimal.Parse(avaNumDt.Rows[0]["ioccupyqty"].ToString()) - decimal.Parse(avaNumDt.Rows[0]["totalQty"].ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// 根据储位获取实际数量
        /// </summary>
        /// <param name="PartCode"></param>
        /// <param name="PositionCode"></param>
        /// <returns></returns>
        public decimal GetQtyByPartCodeAndCPositionCode(string PartCode, string PositionCode)
        {
            // Free quantity for one part in one position is the stock row's IQTY minus its
            // IOCCUPYQTY, with NULLs read as 0.
            string sql = "select isnull(c.iqty,0)-isnull(c.IOCCUPYQTY,0) from STOCK_CURRENT c where c.cinvcode=@p0 and c.cpositioncode=@p1";

            // No matching row gives 0. More than one matching stock row makes SingleOrDefault
            // throw.
            decimal vQty = context.Database.SqlQuery<decimal>(sql, PartCode, PositionCode).SingleOrDefault();
            return vQty;
        }
        /// <summary>
        /// 获取储区类型
        /// </summary>
        /// <param name="positioncode">复合移库时传的库存来源储位，其他的传需要移入的储位</param>
        /// <param name="topositioncode">复合移库时传的目标储位，其他为空</param>
        /// <returns></returns>
        public string GetWareType_Cargo(string positioncode, string topositioncode)
        {
            string strsql = @" select dbo.Fun_GetWareType_CargoSpace(@p0, @p1) ";
            // The function's numeric result is read as a double and turned into text with
            // ToString, so 2 comes back as "2".
            double data = context.Database.SqlQuery<double>(strsql, positioncode, topositioncode).SingleOrDefault();
            string result = data.ToString();
            return result;
        }

        /// <summary>
        /// 检查DateCode是否存在
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public string CheckSNFormate(string snCode)
        {
            string sql = "select dbo.Fun_GetDateCode_FromSN(@p0)";

            // snCode is trimmed before the call, so a null snCode throws before any query runs; a
            // missing result comes back as null.
            string snDC = context.Database.SqlQuery<string>(sql, snCode.Trim()).SingleOrDefault();

            return snDC;
        }
        /// <summary>
        /// 检查SN是否存在
        /// </summary>
        /// <param name="snCode"></param>
        /// <returns></returns>
        public string GetSNCode(string snCode)
        {
            // The second function argument is fixed to '1'; only the trimmed SN is bound.
            string sql = "select dbo.FUN_CHECKSNCODE(@p0,'1')";

            string snDC = context.Database.SqlQuery<string>(sql, snCode.Trim()).SingleOrDefault();

            return snDC;
        }

        /// <summary>
        /// 检查SN是否在最新库存中存在
        /// </summary>
        /// <param name="sncode"></param>
        /// <returns></returns>
        public bool CheckSN_IsNew(string sncode)
        {
            // Counts matching rows in the view; unlike the two methods above, the SN is not
            // trimmed here.
            string strsql = @"select count(1) from view_get_sn_x vi where vi.sncode=@p0";
            int num = context.Database.SqlQuery<int>(strsql, sncode).SingleOrDefault();
            if (num > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 验证SN、数量是否在储位中
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="positionCode"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public bool CheckExistsSNQuantity(string sn, string positionCode, decimal qty, out string msg)
        {
            bool result = false;
            msg = string.Empty;

            // The filter on sn.sncode drops stock rows without a matching SN row, so only
            // positions that really hold the SN produce a row.
            string sql = @" select sn.qty from stock_current st
                                  left join stock_current_sn sn on st.id = sn.stock_id
                                  where st.cpositioncode=@p0 and sn.sncode=@p1  ";
            // A missing SN gives null, which formats as an empty string.
            decimal? snQty = context.Database.SqlQuery<decimal?>(sql, positionCode, sn).SingleOrDefault();
            // A null quantity formats as an empty string, which is the "SN not in this position"
            // case; more than one matching row makes SingleOrDefault throw first.
            if (!string.IsNullOrEmpty(snQty.ToString()))                                  //1.判断输入的sn是否在储位中存在
            {
                decimal qtyDb = snQty.Value;
                // True here means a mismatch, and msg explains it. Example: 5 on record against an
                // input of 3 returns true.
                if (qtyDb != qty)                                                    //2.判断输入的sn数量是否与储位中所对应的数量符合
                {
                    msg = string.Format(@"原始储位[{0}]中的此sn[{1}]数量=[{2}],与输入的数量[{3}]不匹配！", positionCode, sn, qtyDb, qty);
                    result = true;
                }
            }
            else
            {
                // A missing SN fills msg but still returns false, so callers must read msg as well
                // as the return value before treating the SN as valid.
                msg = string.Format(@"原始储位[{0}]中找不到此sn[{1}]", positionCode, sn);
            }
            return result;
        }

        /// <summary>
        /// 检查SN是否不存在
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="positionCode"></param>
        /// <param name="toPositionCode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool CheckNotExistsSN(string sn, string positionCode, string toPositionCode, out string msg)
        {
            bool result = false;
            msg = string.Empty;
            // Counts how often the SN appears in either the source or the target position.
            string sqlSNInPosition = @" select count(1) from stock_current st
                                  left join stock_current_sn sn on st.id = sn.stock_id
                                  where st.cpositioncode in (@p0,@p1) and sn.sncode=@p2  ";

            // Counts how often the same SN appears in any other position.
            string sqlSNNotInPosition = @" select count(1) from stock_current st
                                  left join stock_current_sn sn on st.id = sn.stock_id
                                  where st.cpositioncode not in (@p0,@p1) and sn.sncode=@p2  ";

            int snCountInPosition = context.Database.SqlQuery<int>(sqlSNInPosition, positionCode, toPositionCode, sn).SingleOrDefault();
            int snCountNotInPosition = context.Database.SqlQuery<int>(sqlSNNotInPosition, positionCode, toPositionCode, sn).SingleOrDefault();

            // True only when the SN is in neither given position yet exists elsewhere. Example: an
            // SN held only in a third position gives counts 0 and 1 and returns true; an SN found
            // nowhere returns false with msg empty.
            if (snCountInPosition == 0 && snCountNotInPosition > 0)
            {
                msg = "SN存在其它的储位中！";
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 检验进仓是否存在此SN
        /// </summary>
        /// <param name="sncode"></param>
        /// <returns></returns>
        public bool CheckSN_IN(string sncode)
        {
            // UNION ALL gathers SN codes from temporary inbound lines, inbound SN records and
            // current stock SNs; any hit in any of the three returns true.
            string strsql = @"select count(1) from (
                                            select tp.cinvbarcode sn_code from temp_inbill_d tp
                                            union all
                                            select s.sn_code  from inbill_d_sn s
                                            union all
                                            select sn.sncode from stock_current_sn sn
                                            )t
                                            where t.sn_code=@p0";
            int num = context.Database.SqlQuery<int>(strsql, sncode).SingleOrDefault();
            if (num > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取SN上面数量数据
        /// </summary>
        /// <param name="strSN"></param>
        /// <returns></returns>
        public decimal Fun_GetNum_FromSN(string strSN)
        {
            string strsql = @"select dbo.Fun_GetNum_FromSN(@p0, 0)";

            string strResult = context.Database.SqlQuery<string>(strsql, strSN).SingleOrDefault();
            decimal decResult = 0;
            // TryParse leaves 0 when the text is null or not a number, so an unreadable result
            // looks the same as a quantity of zero. The function's second argument is fixed to 0.
            decimal.TryParse(strResult, out decResult);
            return decResult;
        }

        /// <summary>
        /// 栈板箱体数量
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public decimal GetPallorCarQty(string sn)
        {
            // isnull around the sum makes an unknown pallet or carton SN return 0 instead of NULL.
            string sql = @" select isnull(sum(vi.qty),0) from view_get_palorcar_qty vi where vi.SNNo=@p0 ";
            decimal qty = context.Database.SqlQuery<decimal>(sql, sn).SingleOrDefault();
            return qty;
        }

        /// <summary>
        /// 检验料号与SN内料号匹配性
        /// </summary>
        /// <param name="snCode"></param>
        /// <param name="cinvcode"></param>
        /// <returns></returns>
        public bool IsSnCinvCode(string snCode, string cinvcode)
        {
            // @p0, the SN, is used in both halves of the UNION, which also removes duplicate part
            // and SN pairs. The count covers only records whose part differs from @p1.
            string strsql = @"select count(1)
                          from (select t.cinvcode, t.cinvbarcode sn
                                  from temp_inbill_d t
                                 where t.cinvbarcode = @p0
                                union
                                select td.cinvcode, td.sn_code
                                  from inbill_d_sn td
                                 where td.sn_code = @p0) a
                         where a.cinvcode <> @p1";
            int num = context.Database.SqlQuery<int>(strsql, snCode, cinvcode).SingleOrDefault();
            // True means no conflicting inbound record exists, which includes an SN that appears
            // in neither table.
            if (num > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 调用Sql方法验证SN
        /// </summary>
        /// <param name="sncode"></param>
        /// <param name="cinvcode"></param>
        /// <param name="cpositioncode"></param>
        /// <param name="puser"></param>
        /// <param name="ptype"></param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public bool Fun_CheckSN_PositionCode(string sncode, string cinvcode, string cpositioncode, string puser, string ptype, string pReserved1, string pReserved2, out string errmsg)
        {
            bool result = false;
            errmsg = "";
            try
            {
                string resultInfo = string.Empty;
                string strsql = @"select dbo.Fun_CheckSN_PositionCode(@p0, @p1, @p2, @p3, @p4,@p5,@p6)";
                resultInfo = context.Database.SqlQuery<string>(strsql, sncode, cinvcode, cpositioncode, puser, ptype, pReserved1, pReserved2).SingleOrDefault();
                // The mapping is the reverse of Fun_IsDecimal: "0" means the SN passed and false
                // is returned, while any other text, including null, becomes errmsg and the method
                // returns true.
                if (resultInfo != "0")
                {
                    errmsg = resultInfo;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A failed query fails the check, with the error as errmsg.
                errmsg = ex.Message;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 调用Sql方法检验锁定问题
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="cpositioncode"></param>
        /// <param name="sncode"></param>
        /// <param name="pbz"></param>
        /// <param name="idorcode"></param>
        /// <param name="puser"></param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public bool Fun_CheckLock_SN(string cinvcode, string cpositioncode, string sncode, int pbz, string idorcode, string puser, string pReserved1, string pReserved2, out string errmsg)
        {
            bool result = false;
            errmsg = "";
            try
            {
                string resultInfo = string.Empty;
                // Eight arguments are bound as @p0 to @p7, with pbz sent as an int.
                string strsql = @"select dbo.Fun_CheckLock_SN(@p0, @p1, @p2, @p3, @p4,@p5,@p6,@p7) from dual";
                resultInfo = context.Database.SqlQuery<string>(strsql, cinvcode, cpositioncode, sncode, pbz, idorcode, puser, pReserved1, pReserved2).SingleOrDefault();

                // Follows the Fun_CheckSN_PositionCode convention: true means the check failed,
                // and errmsg holds the function's text.
                if (resultInfo != "0")
                {
                    errmsg = resultInfo;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A query error also counts as a failed check.
                errmsg = ex.Message;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 料号是否需要扫描SN
        /// </summary>
        /// <param name="UserNo"></param>
        /// <param name="CinvCode"></param>
        /// <returns></returns>
        public bool IsCinSNPossible(string CinvCode, string UserNo)
        {
            // FUN_SN_ITEM_CONTROL is evaluated twice: once to find the matching info_code row in
            // PROC_FUN_RETURN_INFO, and again as the fallback message when info_msg is NULL. A
            // NULL info_result reads as 'NO'.
            var sql = @" select isnull(pfri.info_result, 'NO') as 'resultInfo', 
                                isnull(pfri.info_msg, dbo.FUN_SN_ITEM_CONTROL(@p0, @p1, '', '0', '', '')) as 'resultMsg'
                        from PROC_FUN_RETURN_INFO pfri
                        where pfri.fun_proc_name  = 'FUN_SN_ITEM_CONTROL'
                        and dbo.FUN_SN_ITEM_CONTROL(@p0, @p1, '', '0', '', '') = pfri.info_code   ";
            // Arguments are bound as UserNo then CinvCode, so @p0 is the user and @p1 the part,
            // the reverse of the method's parameter order. The columns map onto FunResult through
            // the aliases resultInfo and resultMsg.
            var result = context.Database.SqlQuery<FunResult>(sql, UserNo, CinvCode).SingleOrDefault();
            if (result != null)
            {
                // Returns true only for "NO", compared after ToUpper so any letter case matches.
                // No matching row in PROC_FUN_RETURN_INFO gives a null result and false.
                if (!string.IsNullOrEmpty(result.resultInfo) && result.resultInfo.ToUpper().Equals("NO"))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取DateCode
        /// </summary>
        /// <param name="cPostionCode"></param>
        /// <param name="cinvCode"></param>
        /// <returns></returns>
        public StockObject GetDateCode(string cPostionCode, string cinvCode)
        {
            // IQTY_NEW sums the quantity held under SNs and IQTY_Old is the rest of the stock.
            // Example: iqty 100 with SN rows totalling 30 gives 70. Parts whose code starts with M
            // are excluded, and the GROUP BY list must name every column v.* returns or SQL Server
            // rejects the query.
            string sql = 
                @"
                                
                                select v.* ,isnull( sum (sn.qty),0)  IQTY_NEW ,(v.iqty - isnull( sum (sn.qty),0)  ) as IQTY_Old
                                from view_stock_current v left join stock_current_SN sn on v.id = sn.stock_id  where 1 = 1
                                and V.CPOSITIONCODE = @p0
                                and V.CINVCODE = @p1
                                and CINVCODE not like 'M%'
                                group  by id,cwarehousecode,cwarehouse,cdatecode,cinvcode,cinvname,cpositioncode,cposition,iqty,ioccupyqty,LockNum
                                
                                ";
            // Columns map onto StockObject by name. No row gives null, and more than one row for
            // the position and part makes SingleOrDefault throw.
            var result = context.Database.SqlQuery<StockObject>(sql, cPostionCode, cinvCode).SingleOrDefault();
            return result;
        }

        /// <summary>
        /// 验证SN是否已经存在于目标储位
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="toPositionCode"></param>
        /// <returns></returns>
        public bool CheckExistsSNInToPositionCode(string sn, string toPositionCode)
        {
            bool result = false;


            // Uses the same stock-to-SN join as CheckNotExistsSN, restricted to the target
            // position only.
            string sqlSNInPosition = @" select count(1) from stock_current st
                                  left join stock_current_sn sn on st.id = sn.stock_id
                                  where st.cpositioncode in (@p0) and sn.sncode=@p1  ";

            int snCountInPosition = context.Database.SqlQuery<int>(sqlSNInPosition, toPositionCode, sn).SingleOrDefault();
            if (snCountInPosition > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 获取箱或者栈板号的SN类型
        /// </summary>
        /// <param name="carton"></param>
        /// <returns></returns>
        public string GetSNType(string carton)
        {
            string sql = "select SNType from view_get_palorcar_type t where t.SNNo = @p0";
            string result = context.Database.SqlQuery<string>(sql, carton).SingleOrDefault();
            // A missing or empty type is reported as "0", so callers never receive null.
            if (string.IsNullOrEmpty(result))
            {
                return "0";
            }
            else
            {
                return result;
            }
        }
        /// <summary>
        /// Counts inasn rows whose itype equals the given code.
        /// </summary>
        public int GetINTypeCount(string inType)
        {
            string sql = @" select count(1) from inasn t where t.itype=@p0 ";
            int inTypeCount = context.Database.SqlQuery<int>(sql, inType).SingleOrDefault();
            return inTypeCount;
        }
        /// <summary>
        /// Counts INTYPE rows whose cerpcode equals the given code.
        /// </summary>
        public int GetINTypeIDCount(string erpCode)
        {
            string sql = @"  select count(1) from INTYPE t where t.cerpcode=@p0 ";
            int IDCount = context.Database.SqlQuery<int>(sql, erpCode).SingleOrDefault();
            return IDCount;
        }

        /// <summary>
        /// Outbound counterpart of GetINTypeCount, reading outasn.
        /// </summary>
        public int GetOutTypeCount(string outType)
        {
            string sql = @" select count(1) from outasn t where t.itype=@p0 ";
            int outTypeCount = context.Database.SqlQuery<int>(sql, outType).SingleOrDefault();
            return outTypeCount;
        }
        /// <summary>
        /// Outbound counterpart of GetINTypeIDCount, reading OUTTYPE.
        /// </summary>
        public int GetOutTypeIDCount(string erpCode)
        {
            string sql = @"  select count(1) from OUTTYPE t where t.cerpcode=@p0 ";
            int IDCount = context.Database.SqlQuery<int>(sql, erpCode).SingleOrDefault();
            return IDCount;
        }
        /// <summary>
        /// 验证数据库在库中ＳＮ是否存在
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="sncode"></param>
        /// <param name="puser"></param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <param name="vdatecode"></param>
        /// <returns></returns>
        public bool Fun_IsExist_SN(string cinvcode, string sncode, string puser, string pReserved1, string pReserved2, out string vdatecode)
        {
            bool result = false;
            vdatecode = "0";
            try
            {
                string resultInfo = string.Empty;
                string strsql = @" select dbo.fun_isexist_sn(@p0,@p1,@p2,@p3,@p4) ";
                resultInfo = context.Database.SqlQuery<string>(strsql, cinvcode, sncode, puser, pReserved1, pReserved2).SingleOrDefault();
                // A match needs a result other than "0" that is exactly six characters long, and
                // that text is returned as vdatecode. A null result passes the first test and then
                // throws on Length, which ends in the catch below.
                if (resultInfo != "0" && resultInfo.Length == 6)
                {
                    vdatecode = resultInfo;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A failed query returns false with the error as vdatecode instead of "0".
                vdatecode = ex.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 调用SQL看收货料号是否需要工单入库
        /// </summary>
        /// <param name="ErpCode"></param>
        /// <param name="CinvCode"></param>
        /// <param name="Type"></param>
        /// <param name="AsnId"></param>
        /// <param name="ReserveField1"></param>
        /// <param name="ReserveField2"></param>
        public string CanModDebit(string ErpCode, string CinvCode, string Type, string AsnId, string ReserveField1, string ReserveField2)
        {
            string sql;
            // The function's text is returned unchanged, or null if it yields nothing.
            sql = "select dbo.fun_check_mo_cinvcode_flag(@p0,@p1,@p2,@p3,@p4,@p5) ";
            string result = context.Database.SqlQuery<string>(sql, ErpCode, CinvCode, Type, AsnId, ReserveField1, ReserveField2).SingleOrDefault();
            return result;
        }
        /// <summary>
        /// 判断是否为在制退货
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool IsWipReturn(string ids)
        {
            // Looks for an inbound document of ITYPE '43' that owns a detail line with the given
            // ids.
            string sql = @"select count(1) from inbill bi 
                                inner join inbill_d bid on bi.id=bid.id
                                where bi.ITYPE = '43'
                                and bid.ids=@p0";
            // ids is trimmed first, so a null ids throws before the query runs.
            int count = context.Database.SqlQuery<int>(sql, ids.Trim()).SingleOrDefault();
            return count > 0 ? true : false;
        }
        /// <summary>
        /// 校验调拨数量与出入库数量的关系
        /// </summary>
        /// <param name="allocate_ids"></param>
        /// <param name="AlloQty"></param>
        /// <returns></returns>
        public string CheckAllocateNum(string allocate_ids, string AlloQty, decimal Allo_Bz)
        {
            string sql;
            // AlloQty is bound as text while Allo_Bz goes as a decimal; the function's result text
            // is returned unchanged.
            sql = "select dbo.Fun_CheckAllocate_Num(@p0,@p1,@p2) ";
            string result = context.Database.SqlQuery<string>(sql, allocate_ids, AlloQty, Allo_Bz).SingleOrDefault();
            return result;
        }
        
        /// <summary>
        /// 获取调拨单中目的储位是否为保税库
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string GetAlloCpositinBond(string ids)
        {
            try
            {
                string resultInfo = string.Empty;
                // Joins the allocation line's position to base_line_info rows whose vendor_code is
                // '0' and returns that row's type.
                string strsql = @"select fo.type from base_line_info fo
                                                inner join allocate_d ad on ad.cpositioncode=fo.cpositioncode
                                                where fo.vendor_code='0'
                                                  and ad.ids=@p0";
                resultInfo = context.Database.SqlQuery<string>(strsql, ids).SingleOrDefault();
                return resultInfo;
            }
            catch (Exception ex)
            {
                // No matching row returns null, while any exception, including several matching
                // rows, returns an empty string.
                return "";
            }
        }
        /// <summary>
        /// 获取储位是保灌或者非保灌
        /// </summary>
        /// <param name="strcpositioncode"></param>
        /// <returns></returns>
        public string GetCpositionBond(string strcpositioncode)
        {
            try
            {
                string resultInfo = string.Empty;
                // The filter on cg turns the left join into a match on the given position only;
                // the warehouse's bonded value is returned.
                string strsql = @"select ho.bonded from base_warehouse ho 
                                                left join base_cargospace cg on cg.warehouseid=ho.id
                                                where cg.cpositioncode=@p0";
                resultInfo = context.Database.SqlQuery<string>(strsql, strcpositioncode).SingleOrDefault();
                return resultInfo;
            }
            catch (Exception ex)
            {
                // As in GetAlloCpositinBond, no row gives null and an exception gives an empty
                // string.
                return "";
            }
        }
        /// <summary>
        /// 限制超发
        /// </summary>
        /// <param name="IDSCode"></param>
        /// <param name="cinvcode"></param>
        /// <param name="userno"></param>
        /// <param name="pBZ"></param>
        /// <param name="pReservedField1"></param>
        /// <param name="pReservedField2"></param>
        /// <returns></returns>
        public bool Fun_CheckCinvCode_ChaoFa(string IDSCode, string cinvcode, string userno, string pBZ, string pReservedField1, string pReservedField2)
        {
            string strSql = @"select dbo.Fun_CheckCinvCode_ChaoFa(@p0,@p1,@p2,@p3,@p4,@p5)";
            string result = context.Database.SqlQuery<string>(strSql, IDSCode, cinvcode, userno, pBZ, pReservedField1, pReservedField2).SingleOrDefault();
            // Only the exact text "1" gives true. There is no try block, so database errors reach
            // the caller.
            bool funResult = result == "1" ? true : false;
            return funResult;
        }
        /// <summary>
        /// 获取单号
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="caseType">IN,OUT,ALLOCATE</param>
        /// <returns></returns>
        public string GetCaseCode(string ids, string caseType)
        {
            string sql = string.Empty;
            string result = string.Empty;
            // caseType matches case-sensitively. Any value other than IN, OUT or ALLOCATE leaves
            // sql empty, so no query runs and an empty string is returned.
            if (caseType.Equals("IN"))
            {
                sql = @" select t.cticketcode from inbill t join inbill_d d on t.id=d.id where d.ids=@p0 ";
            }
            else if (caseType.Equals("OUT"))
            {
                sql = @" select t.cticketcode from outbill t join outbill_d d on t.id=d.id where d.ids=@p0 ";
            }
            else if (caseType.Equals("ALLOCATE"))
            {
                sql = @" select t.cticketcode from allocate t join allocate_d d on t.id=d.id where d.ids=@p0 ";
            }
            if (!string.IsNullOrEmpty(sql))
            {
                object obj = context.Database.SqlQuery<string>(sql, ids).SingleOrDefault();
                // A missing or empty ticket code also ends as an empty string.
                if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                {
                    result = obj.ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// 料号是否存在
        /// </summary>
        /// <param name="CPARTNUMBER"></param>
        /// <returns></returns>
        public bool ExistPart(string CPARTNUMBER)
        {
            string sql = @" select count(1) from base_part t where t.CPARTNUMBER=@p0 ";
            int count = context.Database.SqlQuery<int>(sql, CPARTNUMBER).SingleOrDefault();
            // Any nonzero count means the part exists.
            return count == 0 ? false : true;
        }
        /// <summary>
        /// 储位是否存在
        /// </summary>
        /// <param name="CPOSITIONCODE"></param>
        /// <returns></returns>
        public bool ExistCargospace(string CPOSITIONCODE)
        {
            string sql = @" select count(1) from base_cargospace t where t.CPOSITIONCODE=@p0 ";
            int count = context.Database.SqlQuery<int>(sql, CPOSITIONCODE).SingleOrDefault();
            // Any nonzero count means the position exists.
            return count == 0 ? false : true;
        }
        /// <summary>
        /// 获取配置值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string GetConFig(string code)
        {
            string result = string.Empty;
            string sql = @"select fi.config_value from sys_config fi where fi.code=@p0 ";
            object obj = context.Database.SqlQuery<string>(sql, code).SingleOrDefault();
            // A missing row or NULL value becomes an empty string, never null.
            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
            {
                result = obj.ToString();
            }
            return result;
        }
        /// <summary>
        /// DES算法解密
        /// </summary>
        /// <param name="encryptedValue"></param>
        /// <returns></returns>
		public static string DESDecrypt(string encryptedValue)
        {
            string value = encryptedValue;
            // Inputs shorter than 16 characters return an empty string; the length also keeps the
            // Substring calls below in range.
            if (value.Length < 16)
            {
                return "";
            }
            else
            {
                // Each pass removes the character at index i+1 of the already shortened string,
                // which drops characters 1, 3, 5 and so on up to 15 of the input. Example:
                // "aXbXcXdXeXfXgXhXrest" becomes "abcdefghrest". At i = 7 a 16-character input has
                // 9 characters left, and Substring(9) is empty.
                for (int i = 0; i < 8; i++)
                {
                    value = value.Substring(0, i + 1) + value.Substring(i + 2);
                }
                encryptedValue = value;
                string strkey = string.Empty;
                string strIV = string.Empty;
                strkey = "KEY_HERE";
                strIV = "IV_HERE_";
                // DES needs an 8-byte key and IV, so both strings are cut to 8 characters before
                // UTF-8 encoding. This step runs outside the try block.
                strkey = strkey.Substring(0, 8);
                strIV = strIV.Substring(0, 8);
                try
                {
                    SymmetricAlgorithm algorithm = new DESCryptoServiceProvider();
                    algorithm.Key = Encoding.UTF8.GetBytes(strkey);
                    algorithm.IV = Encoding.UTF8.GetBytes(strIV);
                    ICryptoTransform descrypto = algorithm.CreateDecryptor();
                    // The stripped text must be valid Base64. Bad Base64, a wrong key or bad
                    // padding all throw and end in the catch, which returns an empty string.
                    byte[] buffer = Convert.FromBase64String(encryptedValue);
                    System.IO.MemoryStream MStream = new System.IO.MemoryStream();
                    // The ciphertext is written through a decrypting stream into memory.
                    // FlushFinalBlock processes the last block and removes its padding before the
                    // bytes are read back.
                    CryptoStream CStream = new CryptoStream(MStream, descrypto, CryptoStreamMode.Write);
                    CStream.Write(buffer, 0, buffer.Length);
                    CStream.FlushFinalBlock();
                    CStream.Close();
                    return Encoding.UTF8.GetString(MStream.ToArray());
                }
                catch (Exception ex)
                {
                    return "";
                }
            }

        }
        /// <summary>
        /// 检查版本使用
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public static bool CheckLoginExpire(string modelName)
        {
            bool result = false;
            try
            {
                string strCode = string.Empty;
                // ANDROID, compared after ToUpper, reads config code 999998; every other model
                // reads 999999.
                if (modelName.ToUpper().Equals("ANDROID"))
                {
                    strCode = CommFunction.GetConFig("999998");
                }
                else
                {
                    strCode = CommFunction.GetConFig("999999");
                }
                // A setting shorter than 20 characters counts as expired right away, with no
                // parsing.
                if (strCode.Length < 20)
                {
                    return true;
                }
                DateTime exTime = System.DateTime.Now;
                // Plain date text is used as it is; otherwise the value is decrypted first. If
                // both parses fail, TryParse leaves DateTime.MinValue, which the check below
                // treats as expired.
                if (DateTime.TryParse(strCode, out exTime))
                {

                }
                else
                {
                    DateTime.TryParse(DESDecrypt(strCode), out exTime);
                }
                // The comparison uses the database server's date, cut to the day, not the local
                // clock.
                string dbTimeStr = CommFunction.GetDBDateTime("yyyy-MM-dd");
                DateTime dbTime = System.DateTime.Parse(dbTimeStr);
                // Only a date strictly before today expires, so the expiry day itself still
                // passes.
                if (exTime < dbTime)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any error, including a null modelName, is logged and treated as expired.
                EvveNex.ASRS.Repository.DBLog.Log("CheckLoginExpire Exception:" + ex.Message.ToString());
                return true;
            }
            return result;
        }
        /// <summary>
        /// 过期提醒
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public static string ShowExpireMSG(string modelName)
        {
            string result = string.Empty;
            try
            {
                string strCode = string.Empty;
                if (modelName.ToUpper().Equals("ANDROID"))
                {
                    strCode = CommFunction.GetConFig("999998");
                }
                else
                {
                    strCode = CommFunction.GetConFig("999999");
                }
                // A short setting sets the expired message but the method goes on. Such a value
                // decrypts to an empty string, TryParse then gives MinValue, the span is negative,
                // and the message stays.
                if (strCode.Length < 20)
                {
                    result = "尊敬的客户！由于您的软件授权已到期，请尽快洽原厂处理！";
                }
                // This initial value is always overwritten by the TryParse calls below.
                DateTime exTime = System.DateTime.Now;
                if (DateTime.TryParse(strCode, out exTime))
                {

                }
                else
                {
                    DateTime.TryParse(DESDecrypt(strCode), out exTime);
                }
                // Without a usable setting the warning window is 7 days.
                string strDay = CommFunction.GetConFig("999997");
                int intDay;
                if (!int.TryParse(strDay, out intDay))
                {
                    intDay = 7;
                }
                string dbTimeStr = CommFunction.GetDBDateTime("yyyy-MM-dd");
                DateTime dbTime = System.DateTime.Parse(dbTimeStr);
                // Days counts whole days from the database date to expiry. Example: expiry 5 days
                // ahead with the default 7 shows the warning. An expiry already past gives
                // negative Days and leaves the result empty; CheckLoginExpire returns true for
                // that case.
                TimeSpan span = exTime - dbTime;
                if (span.Days <= intDay && span.Days >= 0)
                {
                    // The warning includes the expiry date formatted as yyyy-MM-dd.
                    result = "尊敬的客户！由于您的软件授权即将在" + exTime.ToString("yyyy-MM-dd") + "到期，请尽快洽原厂处理！";
                }
            }
            catch (Exception ex)
            {
                // Any error, including a null modelName, shows the expired message.
                result = "尊敬的客户！由于您的软件授权已到期，请尽快洽原厂处理！";
            }
            return result;
        }
    }
}
