/*
 * Checks and updates outbound bill details. The quantity and over-issue checks call database
 * functions through the shared context and return their result. The update methods build an UPDATE
 * only from the values given, with the row ids as the last placeholder. The change-quantity update
 * runs a stored procedure model and turns its ReturnValue into a message.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using EvveNex.ASRS.Business.Base;
using EvveNex.ASRS.Business.SP.ProcedureModel;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Business.SP;

namespace EvveNex.ASRS.Business.RD
{
    public class OutQuery
    {
        /// <summary>
        /// Used by every context-based method of one instance.
        /// </summary>
        public DBContext context = new DBContext();

        /// <summary>
        /// 校验任务单数量
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="qty"></param>
        /// <returns></returns>

        public bool CheckOutBillQty_Ajax(string ids, string qty)
        {
            string strSql = @"select dbo.Fun_CheckOutBillQty_Ajax({0},{1}) ";
            // ids is trimmed first, so null throws; the function returns an int.
            int count = context.Database.SqlQuery<int>(strSql, ids.Trim(), qty).SingleOrDefault();

            // Only 0 counts as passing; any other value gives false.
            bool result = count == 0 ? true : false;
            return result;
        }

        /// <summary>
        /// 检验是否有SN信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool ExistSN(string ids)
        {
            // Counts serial-number rows linked to this outbound detail; any count above zero means
            // true.
            string strSql = @"select count(1) from outbill_d_sn t where t.OUTBILL_D_IDS = {0}";
            int count = context.Database.SqlQuery<int>(strSql, ids).SingleOrDefault();

            bool rtn = count > 0 ? true : false;
            return rtn;
        }

        /// <summary>
        /// 校验出库领料量
        /// </summary>
        /// <param name="Erpcode"></param>
        /// <param name="strcinv"></param>
        /// <param name="LineQty"></param>
        /// <param name="puserno"></param>
        /// <param name="bz"></param>
        /// <returns></returns>
        public string CheckOverCollar(string Erpcode, string strcinv, decimal LineQty, string puserno, string bz)
        {
            try
            {
                string strSql = "select dbo.Fun_CheckOverCollar({0},{1},{2},{3},{4}) ";
                // The five arguments go to the function in this order, and its text is returned as
                // is.
                string resultStr = context.Database.SqlQuery<string>(strSql, Erpcode, strcinv, LineQty, puserno, bz).SingleOrDefault();
                return resultStr;
            }
            catch (Exception ex)
            {
                // A database error comes back as its message, in the same string a check result
                // would use.
                return ex.Message;
            }
        }

        /// <summary>
        /// 查询明订单明细库位
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string GetPositioncodeByOutBillIds(string ids)
        {
            try
            {
                string strSql = @"select obd.cpositioncode from Outbill_d obd where obd.ids={0}";
                // Trimming makes a null ids throw; more than one row with these ids makes
                // SingleOrDefault throw.
                string resultStr = context.Database.SqlQuery<string>(strSql, ids.Trim()).SingleOrDefault();
                return resultStr;
            }
            catch (Exception)
            {
                // Any error goes on to the caller, while a missing row returns null.
                throw;
            }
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
            // Same steps as INQuery.UpdateInBill_DByIds, and it also updates InBill_D: qty above
            // zero and any non-null position code add SET clauses, and the ids placeholder index
            // equals the number of position values added before it.
            List<object> parameters = new List<object>();
            string strSql = @"update InBill_D set ";
            if (qty > 0)
            {
                strSql += @" iquantity = " + qty.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            }
            if (PositionCode != null)
            {
                BASE_CARGOSPACE_Query bCQuery = new Base.BASE_CARGOSPACE_Query();
                BASE_CARGOSPACE bC = bCQuery.GetBaseCargoByCode(PositionCode);
                string cPosition = string.Empty;
                if (bC != null && bC.cposition != null)
                {
                    cPosition = bC.cposition;
                }
                strSql += @" cpositioncode = {0}, cposition = {1},";
                parameters.Add(PositionCode);
                parameters.Add(cPosition);
            }
            // Nothing to set: no row is updated.
            if (strSql.EndsWith("set "))
            {
                return false;
            }
            strSql = strSql.Substring(0, strSql.Length - 1);
            strSql += @" where ids={" + parameters.Count + "}";
            parameters.Add(ids);
            int count = context.Database.ExecuteSqlCommand(strSql, parameters.ToArray());
            return count > 0 ? true : false;
        }



        /// <summary>
        /// 修改出库单行信息
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public bool UpdateOutBill_DByIds(string ids, decimal qty, string Line_Qty, string PositionCode)
        {
            List<object> parameters = new List<object>();
            // Uses T-SQL's "update alias set ... from table alias" form, so each SET clause names
            // obd and the FROM clause is added at the end.
            string strSql = @"update  obd set";
            if (qty > 0)
            {
                strSql += @" obd.iquantity = " + qty.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            }
            // "" sets LINE_QTY to NULL. A value of zero or below leaves it unchanged. Non-numeric
            // text throws FormatException. Null converts to 0 and so leaves it unchanged.
            // Quantities go into the SQL text as parsed numbers in invariant form (the user's
            // culture may write 1,5).
            if (Line_Qty != "")
            {
                decimal dline_qty = Convert.ToDecimal(Line_Qty);
                if (dline_qty > 0)
                {
                    strSql += @" obd.LINE_QTY = " + dline_qty.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
                }
            }
            else
            {
                strSql += @" obd.LINE_QTY = null,";
            }
            // A blank or whitespace code is skipped. cpositioncode is written as given, while
            // cposition is looked up by the trimmed, upper-cased code; when no cargo space
            // matches, the subquery writes NULL.
            if (PositionCode != null && PositionCode.Trim().Length > 0)
            {
                strSql += @" obd.cpositioncode = {0}, obd.cposition = (select bcs.cposition from base_cargospace bcs where bcs.cpositioncode={1}),";
                parameters.Add(PositionCode);
                parameters.Add(PositionCode.Trim().ToUpper());
            }
            // Nothing to set: no row is updated.
            if (strSql.EndsWith("set"))
            {
                return false;
            }
            // Example: qty 0, Line_Qty "" and no position give "update  obd set obd.LINE_QTY =
            // null from OutBill_D obd where obd.ids={0}" once the trailing comma is dropped.
            strSql = strSql.Substring(0, strSql.Length - 1);
            strSql += @" from OutBill_D obd where obd.ids={" + parameters.Count + "}";
            parameters.Add(ids);
            int count = context.Database.ExecuteSqlCommand(strSql, parameters.ToArray());
            // True when at least one OutBill_D row with this ids was changed.
            return count > 0 ? true : false;
        }


        /// <summary>
        /// 修改出库领料变更量
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="Qty"></param>
        /// <param name="UserNo"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public string UpdateAsnChange_DByIds(string ids, decimal Qty, string UserNo, string Type)
        {
            // The quantity goes to the procedure as text from decimal.ToString; UserNo and Type
            // fill pUserNo and pReserveField1, and the other fields start empty.
            Proc_Update_ChangeQty _proc = new Proc_Update_ChangeQty()
            {
                pIds = ids,
                pQty = Qty.ToString(),
                pUserNo = UserNo,
                pReserveField1 = Type,
                pReserveField2 = string.Empty,
                pRetCode = string.Empty,
                pRetMsg = string.Empty
            };
            _proc.Execute();

            // Only a ReturnValue of exactly 1 counts as failure and returns ErrorMessage, which is
            // null if the procedure gave no text; any other value returns "OK".
            if (_proc.ReturnValue == 1)
            {
                return _proc.ErrorMessage;
            }
            return "OK";
        }
    }
}
