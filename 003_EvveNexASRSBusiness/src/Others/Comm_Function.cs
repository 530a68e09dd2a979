/*
 * Static helpers for the warehouse business layer that run database-side checks and lookups. Most
 * methods build a SELECT of a dbo scalar function with quote-escaped string arguments, run it
 * through SqlDBHelp.ExecuteScalar, and turn the returned text into a bool plus a message out
 * parameter. The success token differs from method to method: "OK", "0", "1", a six-character
 * value, or a "qty+datecode" pair, so each check has to be read on its own.
 * Proc_Change_PoIa_Status instead runs a stored procedure through a caller-supplied DBContext with
 * output parameters. GetAppsList reads from an Oracle connection, and DESEncrypt/DESDecrypt wrap
 * DES with eight inserted filler letters.
 */
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using System;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace EvveNex.ASRS.Business.Others
{
    /// <summary>
    /// Stateless static class with no fields, so the methods do not depend on call order. The
    /// SQL-text methods share only the SqlText escaping step and the SqlDBHelp entry points.
    /// </summary>
    public class Comm_Function
    {
        /// <summary>
        /// ASN数量校验
        /// </summary>
        /// <param name="P_Asn_IDS"></param>
        /// <param name="P_Bill_IDS"></param>
        /// <param name="P_CinvCode"></param>
        /// <param name="P_Qty"></param>
        /// <param name="P_Type"></param>
        /// <param name="P_BZ"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public static bool Fun_Check_Asn_DQty(string P_Asn_IDS, string P_Bill_IDS, string P_CinvCode, decimal P_Qty, int P_Type, int P_BZ, out string errmsg)
        {
            // Returns true only when the database function answers exactly "OK". Any other answer
            // is copied into errmsg unchanged. An exception leaves flag false and puts its message
            // in errmsg; this includes the NullReferenceException raised when the scalar is null
            // and ToString is called on it.
            bool flag = false;
            errmsg = "";
            string _error = string.Empty;
            try
            {
                // The three strings are quoted and escaped, while P_Qty, P_Type and P_BZ are
                // inlined unquoted. The decimal is rendered by string.Format with the current
                // culture's number format, e.g. 12.5 becomes 12.5 where '.' is the decimal
                // separator.
                string sql = string.Format("select dbo.Fun_Check_Asn_DQty('{0}','{1}','{2}',{3},{4},{5})", SqlText(P_Asn_IDS), SqlText(P_Bill_IDS), SqlText(P_CinvCode), P_Qty, P_Type, P_BZ);
                _error = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (_error == "OK")
                {
                    flag = true;
                }
                else
                {
                    errmsg = _error;
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
            }
            return flag;
        }

        /// <summary>
        /// 获取批号，参数应为 Part,Reservedfield1；Part代表物料类型；Reservedfield1：代表用户输入的不包含批头的批号
        /// </summary>
        /// <param name="P_TableName"></param>
        /// <param name="P_Part"></param>
        /// <param name="P_Reserve1"></param>
        /// <returns></returns>
        public static string Fun_GetBatchNo(string P_TableName, string P_Part, string P_Reserve1)
        {
            // There is no try/catch, so a database error or a null scalar surfaces to the caller
            // as an exception rather than as a message.
            string sql = string.Format("select dbo.Fun_GetBatchNo('{0}','{1}','{2}')", SqlText(P_TableName), SqlText(P_Part), SqlText(P_Reserve1));
            return SqlDBHelp.ExecuteScalar(sql).ToString();
        }

        /// <summary>
        /// Calls the same database function as Fun_GetBatchNo, with the literal 'CHECK' in the
        /// first slot. Success is an answer of "0". errmsg receives whatever came back even on
        /// success, so a true result leaves errmsg holding "0".
        /// </summary>
        public static bool CheckFun_GetBatchNo(string P_Part, string P_Reserve1, out string errmsg)
        {
            bool result = false;
            errmsg = "";
            try
            {
                string sql = string.Format("select dbo.Fun_GetBatchNo('CHECK','{0}','{1}')", SqlText(P_Part), SqlText(P_Reserve1));
                errmsg = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (errmsg == "0")
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// Success is judged by length alone. A trimmed answer of exactly six characters is
        /// returned in yymmdd with true. Any answer of another length, e.g. a seven-character
        /// message, goes to errmsg and yymmdd stays empty.
        /// </summary>
        public static bool CheckDateCode(string datecode, string datecodeType, out string yymmdd, out string errmsg)
        {
            yymmdd = "";
            errmsg = "";
            string strExistDateCode_Int = "";
            bool flag = false;
            try
            {
                string sql = string.Format("select dbo.Fun_CheckDateCode('{0}','{1}')", SqlText(datecode), SqlText(datecodeType));
                // Trim is needed because the six-character test below would otherwise count
                // leading or trailing spaces in the returned text.
                strExistDateCode_Int = SqlDBHelp.ExecuteScalar(sql).ToString().Trim();
                if (strExistDateCode_Int.Length == 6)
                {
                    flag = true;
                    yymmdd = strExistDateCode_Int;
                }
                else
                {
                    flag = false;
                    errmsg = strExistDateCode_Int;
                }
            }
            catch (Exception ex)
            {
                flag = false;
                errmsg = ex.Message;
            }
            return flag;
        }

        /// <summary>
        /// True when dbo.is_date answers 0. Convert.ToInt32 maps a null object to 0, so a null
        /// scalar also compares equal here. DBNull or non-numeric text throws, and this method has
        /// no catch.
        /// </summary>
        public static bool Check_Is_Date(string strdate)
        {
            string strsql = string.Format("select dbo.is_date('{0}')", SqlText(strdate));
            return Convert.ToInt32(SqlDBHelp.ExecuteScalar(strsql)) == 0;
        }
        /// <summary>
        /// Takes the time from the database server's GETDATE() rather than the local machine clock.
        /// sFormat is a .NET DateTime format string, e.g. "yyyyMMdd" gives eight digits.
        /// </summary>
        public static string GetDBDateTime(string sFormat)
        {
            string sql = "select GETDATE()";
            return Convert.ToDateTime(SqlDBHelp.ExecuteScalar(sql)).ToString(sFormat);
        }
        /// <summary>
        /// Single-value lookup in sys_config by code. GetExpireDate reads whole rows from the same
        /// table, and Comm_Sys.GetLength reads config_value from it as well.
        /// </summary>
        public static string GetConFig(string code)
        {
            string sql = string.Format("select fi.config_value from sys_config fi where fi.code='{0}' ", SqlText(code));
            return SqlDBHelp.ExecuteScalar(sql).ToString();
        }
        /// <summary>
        /// Although the return type is nullable, Convert.ToDateTime turns a null object into
        /// DateTime.MinValue rather than null, and throws on DBNull.
        /// </summary>
        public static DateTime? GetDBDateTime()
        {
            string sql = "select GETDATE()";
            return Convert.ToDateTime(SqlDBHelp.ExecuteScalar(sql));
        }
        /// <summary>
        /// 判断字符串是否是浮点数
        /// </summary>
        /// <param name="strInput">输入值</param>
        /// <param name="Is_Negative">负数</param>
        /// <param name="Is_Zero">0为false</param>
        /// <param name="Is_Dec">是否为小数</param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool Fun_IsDecimal(string strInput, int Is_Negative, int Is_Zero, int Is_Dec, out string result)
        {
            // result starts at "0" and is overwritten by the function's answer. The method returns
            // true only when that answer is "0"; otherwise result carries the function's text, or
            // the exception message from the catch.
            result = "0";
            try
            {
                // The three int flags are inlined unquoted after the escaped input string, so the
                // database function receives them as numbers.
                string sql = string.Format("select dbo.Fun_IsDecimal('{0}',{1},{2},{3})", SqlText(strInput), Is_Negative, Is_Zero, Is_Dec);
                result = SqlDBHelp.ExecuteScalar(sql).ToString();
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
        /// 判断零件库位是否管控
        /// </summary>
        /// <param name="strcinv"></param>
        /// <param name="strcpos"></param>
        /// <param name="puser"></param>
        /// <param name="pbz"></param>
        /// <param name="pReserveField1"></param>
        /// <param name="pReserveField2"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool Fun_IsControl_Area(string strcinv, string strcpos, string puser, int pbz, string pReserveField1, string pReserveField2, out string result)
        {
            // Follows the same "0"-means-pass contract as Fun_IsDecimal. On false, result holds
            // the function's text or the exception message.
            result = "0";
            try
            {
                // pbz is the only unquoted argument; the five string arguments are quoted and
                // escaped.
                string sql = string.Format("select dbo.Fun_IsControl_Area('{0}', '{1}', '{2}',{3}, '{4}', '{5}')", SqlText(strcinv), SqlText(strcpos), SqlText(puser), pbz, SqlText(pReserveField1), SqlText(pReserveField2));
                result = SqlDBHelp.ExecuteScalar(sql).ToString();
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
        /// 从拆分字符串里面获取到相加数量
        /// </summary>
        /// <param name="strSN"></param>
        /// <returns></returns>
        public static decimal Fun_GetNum_FromSN(string strSN)
        {
            // The second argument is fixed at 0. Convert.ToDecimal turns a null object into 0 and
            // throws on DBNull or non-numeric text. Nothing is caught here.
            string sql = string.Format("select dbo.Fun_GetNum_FromSN('{0}', 0)", SqlText(strSN));
            return Convert.ToDecimal(SqlDBHelp.ExecuteScalar(sql));
        }
        /// <summary>
        /// 是否存在SN
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="sncode"></param>
        /// <param name="puser"></param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <param name="vdatecode"></param>
        /// <returns></returns>
        public static bool Fun_IsExist_SN(string cinvcode, string sncode, string puser, string pReserved1, string pReserved2, out string vdatecode)
        {
            // vdatecode doubles as the result and the error slot. It stays "0" unless the lookup
            // yields a six-character value or an exception supplies its message.
            bool flag = false;
            vdatecode = "0";
            try
            {
                string result = string.Empty;
                string sql = string.Format(" select dbo.fun_isexist_sn('{0}','{1}','{2}','{3}','{4}')", SqlText(cinvcode), SqlText(sncode), SqlText(puser), SqlText(pReserved1), SqlText(pReserved2));
                result = SqlDBHelp.ExecuteScalar(sql).ToString();
                // A positive result needs both a non-"0" answer and exactly six characters. Any
                // other answer, including a longer message, returns false and leaves vdatecode at
                // "0", so the database text is not passed back.
                if (result != "0" && result.Length == 6)
                {
                    vdatecode = result;
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                vdatecode = ex.Message;
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// SN停用检查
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
        public static bool Fun_CheckSN_PositionCode(string sncode, string cinvcode, string cpositioncode, string puser, string ptype, string pReserved1, string pReserved2, out string errmsg)
        {
            // The sense is inverted compared with the validators above: true means the function
            // answered something other than "0", and errmsg holds that answer. false means "0"
            // came back.
            bool flag = false;
            errmsg = "";
            try
            {
                string flagIsUnLable = string.Empty;
                string sql = string.Format("select dbo.Fun_CheckSN_PositionCode('{0}', '{1}', '{2}', '{3}', '{4}','{5}','{6}')", SqlText(sncode), SqlText(cinvcode), SqlText(cpositioncode), SqlText(puser), SqlText(ptype), SqlText(pReserved1), SqlText(pReserved2));
                flagIsUnLable = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (flagIsUnLable != "0")
                {
                    errmsg = flagIsUnLable;
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is reported the same way as a found problem, returning true with
                // the exception message, so callers cannot tell a failed query from a flagged SN
                // by the bool alone.
                errmsg = ex.Message;
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 盒码停用检查
        /// </summary>
        /// <param name="batch"></param>
        /// <param name="cinvcode"></param>
        /// <param name="cpositioncode"></param>
        /// <param name="pQty"></param>
        /// <param name="puser"></param>
        /// <param name="ptype"></param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public static bool Fun_CheckBatch_PositionCode(string batch, string cinvcode, string cpositioncode, decimal pQty, string puser, string ptype, string pReserved1, string pReserved2, out string errmsg)
        {
            // Uses the same inverted contract as Fun_CheckSN_PositionCode: false only on an answer
            // of "0", and true with the message otherwise or on an exception.
            bool flag = false;
            errmsg = "";
            try
            {
                string flagIsUnLable = string.Empty;
                // pQty is inlined unquoted in the fourth slot and rendered with the current
                // culture's number format. The seven string arguments are quoted and escaped.
                string sql = string.Format("select dbo.Fun_CheckBatch_PositionCode('{0}', '{1}', '{2}', {3}, '{4}','{5}','{6}','{7}')", SqlText(batch), SqlText(cinvcode), SqlText(cpositioncode), pQty, SqlText(puser), SqlText(ptype), SqlText(pReserved1), SqlText(pReserved2));
                flagIsUnLable = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (flagIsUnLable != "0")
                {
                    errmsg = flagIsUnLable;
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 出库时栈板锁定检查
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
        public static bool Fun_CheckLock_SN(string cinvcode, string cpositioncode, string sncode, int pbz, string idorcode, string puser, string pReserved1, string pReserved2, out string errmsg)
        {
            // Uses the same inverted contract as the two position checks: true with errmsg set
            // when the function answers anything but "0" or when the query throws.
            bool flag = false;
            errmsg = "";
            try
            {
                string flagIsUnLable = string.Empty;
                // pbz is the only numeric argument and is inlined unquoted in the fourth slot.
                string sql = string.Format("select dbo.Fun_CheckLock_SN('{0}', '{1}', '{2}', {3}, '{4}','{5}','{6}','{7}')", SqlText(cinvcode), SqlText(cpositioncode), SqlText(sncode), pbz, SqlText(idorcode), SqlText(puser), SqlText(pReserved1), SqlText(pReserved2));
                flagIsUnLable = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (flagIsUnLable != "0")
                {
                    errmsg = flagIsUnLable;
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                flag = true;
            }
            return flag;
        }
        public static string Fun_Check_SWR_Status(string erpcode, int pBz)
        {
            // Returns the function's raw text without interpreting it. Errors and a null scalar
            // surface as exceptions to the caller.
            string sql = string.Format("select dbo.Fun_Check_SWR_Status('{0}',{1})", SqlText(erpcode), pBz);
            return SqlDBHelp.ExecuteScalar(sql).ToString();
        }

        /// <summary>
        /// 入库时栈板是否存在检查
        /// </summary>
        /// <param name="pInBill_ID"></param>
        /// <param name="pCpositionCode"></param>
        /// <param name="pUserNo"></param>
        /// <param name="pReserved1"></param>
        /// <param name="pReserved2"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool Fun_RMA_To_WareHouse(string pInBill_ID, string pCpositionCode, string pUserNo, string pReserved1, string pReserved2, out string result)
        {
            // Follows the "0"-is-pass pattern. On false, result holds the database text or the
            // exception message.
            result = "0";
            try
            {
                string sql = string.Format("select dbo.Fun_RMA_To_WareHouse('{0}','{1}','{2}','{3}','{4}')", SqlText(pInBill_ID), SqlText(pCpositionCode), SqlText(pUserNo), SqlText(pReserved1), SqlText(pReserved2));
                result = SqlDBHelp.ExecuteScalar(sql).ToString();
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
        /// 客退移转库校验
        /// </summary>
        /// <param name="pInChangeId"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public static bool Fun_Change_InAsn(string pInChangeId, out string errmsg)
        {
            // errmsg doubles as the raw answer. It is "0" on success and holds the function's text
            // or the exception message on failure.
            errmsg = "0";
            try
            {
                string sql = string.Format("select dbo.Fun_Change_InAsn('{0}')", SqlText(pInChangeId));
                errmsg = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (errmsg == "0")
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 盒码通过储位获取生产日期及数量判断方法
        /// </summary>
        /// <param name="cbatch"></param>
        /// <param name="cinvcode"></param>
        /// <param name="cpositioncode"></param>
        /// <param name="stype"></param>
        /// <param name="snFurnaceno"></param>
        /// <param name="snDatecode"></param>
        /// <param name="Qty"></param>
        /// <param name="datecode"></param>
        /// <returns></returns>
        public static bool Fun_GetDateNum_FromBatch(string cbatch, string cinvcode, string cpositioncode, int stype, string snFurnaceno, string snDatecode, out decimal Qty, out string datecode)
        {
            // Qty and datecode are set only on success; on every false path they keep 0 and the
            // empty string.
            Qty = 0;
            datecode = "";
            bool flag = false;
            try
            {
                string sta = string.Empty;
                string sql = string.Format("select dbo.Fun_GetDateNum_FromBatch('{0}','{1}','{2}',{3},'{4}','{5}')", SqlText(cbatch), SqlText(cinvcode), SqlText(cpositioncode), stype, SqlText(snFurnaceno), SqlText(snDatecode));
                // The answer is expected in the form quantity, '+', datecode.
                sta = SqlDBHelp.ExecuteScalar(sql).ToString();
                // The answer is split at the first '+'. For "25+ABC", qtyCount is "25", Qty
                // becomes 25 and datecode becomes "ABC". An answer without '+' makes IndexOf
                // return -1 and Substring throw; that exception, like a non-numeric quantity, is
                // caught below as false.
                string qtyCount = sta.Substring(0, sta.IndexOf("+"));
                // A quantity part of "0" returns false without reading the datecode part.
                if (qtyCount == "0")
                {
                    flag = false;
                }
                else
                {
                    Qty = Convert.ToDecimal(qtyCount);
                    datecode = sta.Substring(sta.IndexOf("+") + 1);
                    flag = true;
                }
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 根据盒码,储位,零件
        /// </summary>
        /// <param name="cbatch"></param>
        /// <param name="cinvcode"></param>
        /// <param name="cpositioncode"></param>
        /// <returns></returns>
        public static string GetDateCode_FromBatch(string cbatch, string cinvcode, string cpositioncode)
        {
            // The placeholder order differs from the parameter order: {0} is cinvcode, {1} is
            // cpositioncode and {2} is cbatch, which is matched against sn.sncode.
            string sql = string.Format(@"select sn.datecode from stock_current_sn sn
                                            inner join stock_current st on st.id=sn.stock_id
                                            where st.cinvcode='{0}' and st.cpositioncode='{1}'
                                            and sn.sncode='{2}'", SqlText(cinvcode), SqlText(cpositioncode), SqlText(cbatch));
            // When the scalar comes back null, an empty string is returned instead.
            return SqlDBHelp.ExecuteScalar(sql) ?? "";
        }

        /// <summary>
        /// 检查是否超发
        /// </summary>
        /// <param name="IDSCode"></param>
        /// <param name="cinvcode"></param>
        /// <param name="userno"></param>
        /// <param name="pBZ"></param>
        /// <param name="pReservedField1"></param>
        /// <param name="pReservedField2"></param>
        /// <returns></returns>
        public static bool Fun_CheckCinvCode_ChaoFa(string IDSCode, string cinvcode, string userno, string pBZ, string pReservedField1, string pReservedField2)
        {
            // Here true means the function answered exactly "1". Any other answer, including "0",
            // returns false. There is no catch, so database errors surface to the caller.
            string sql = string.Format("select dbo.Fun_CheckCinvCode_ChaoFa('{0}','{1}','{2}','{3}','{4}','{5}')", SqlText(IDSCode), SqlText(cinvcode), SqlText(userno), SqlText(pBZ), SqlText(pReservedField1), SqlText(pReservedField2));
            return SqlDBHelp.ExecuteScalar(sql).ToString() == "1" ? true : false;
        }

        /// <summary>
        /// 检查零件上架有效期是否过期
        /// </summary>
        /// <param name="P_DateCode"></param>
        /// <param name="cinvcode"></param>
        /// <param name="P_BZ"></param>
        /// <param name="pReservedField1"></param>
        /// <param name="pReservedField2"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public static bool Fun_CheckPart_ExpDays(string P_DateCode, string cinvcode, string P_BZ, string pReservedField1, string pReservedField2, out string errmsg)
        {
            errmsg = "";
            string _result = string.Empty;
            bool flag = false;
            try
            {
                // The first three arguments are escaped strings, and the last two slots are filled
                // with empty strings.
                var sql = string.Format("select dbo.Fun_CheckPart_ExpDays('{0}','{1}','{2}','{3}','{4}')", SqlText(P_DateCode), SqlText(cinvcode), SqlText(P_BZ), "", "");
                _result = SqlDBHelp.ExecuteScalar(sql).ToString();
                // "0" means pass. Any other answer becomes errmsg, and an exception sets errmsg to
                // its message with false.
                if (_result.Equals("0"))
                {
                    flag = true;
                }
                else
                {
                    errmsg = _result;
                }
            }
            catch (Exception ex)
            {
                flag = false;
                errmsg = ex.Message;
            }
            return flag;
        }

        /// <summary>
        /// 料号保税与否检查
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool Fun_CheckTax_SameBond(string cinvcode, out string msg)
        {
            // This overload passes an empty second argument and the literal 4 in the third slot.
            // It returns true only for "OK"; otherwise msg gets the answer or the exception
            // message.
            msg = "";
            bool flag = false;
            string _result = string.Empty;
            try
            {
                var sql = string.Format("select dbo.Fun_CheckTax_SameBond('{0}','',4,'','')", SqlText(cinvcode));
                _result = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (_result == "OK")
                {
                    flag = true;
                }
                else
                {
                    msg = _result;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return flag;
        }

        /// <summary>
        /// 料号保税与否检查
        /// </summary>
        /// <param name="cinvcode"></param>
        /// <param name="positioncode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool Fun_CheckTax_SameBond(string cinvcode, string positioncode, out string msg)
        {
            // Overload that includes the position code and passes the literal 5 in the third slot.
            // Otherwise it follows the same "OK" contract as the single-argument overload.
            msg = "";
            bool flag = false;
            string _result = string.Empty;
            try
            {
                var sql = string.Format("select dbo.Fun_CheckTax_SameBond('{0}','{1}',5,'','')", SqlText(cinvcode), SqlText(positioncode));
                _result = SqlDBHelp.ExecuteScalar(sql).ToString();
                if (_result == "OK")
                {
                    flag = true;
                }
                else
                {
                    msg = _result;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return flag;
        }

        /// <summary>
        /// 获取特殊物料组合erp单号
        /// </summary>
        /// <param name="merge_erp"></param>
        /// <param name="pBz"></param>
        /// <returns></returns>
        public static string Fun_Get_Special_MergeErp(string merge_erp, int pBz)
        {
            // Failures are encoded in the returned string rather than thrown. DBNull becomes "0+",
            // an exception becomes "1+" followed by its message, and any other answer is returned
            // as is. A null scalar throws on ToString and so comes back as "1+" with the message.
            try
            {
                string sql = string.Format("select dbo.Fun_Get_Special_MergeErp('{0}',{1})", SqlText(merge_erp), pBz);
                object query = SqlDBHelp.ExecuteScalar(sql);
                if (query is DBNull)
                {
                    return "0+";
                }
                return query.ToString();
            }
            catch (Exception ex)
            {
                return "1+" + ex.Message;
            }
        }

        /// <summary>
        /// 获取特殊物料组合erp单号
        /// </summary>
        /// <param name="merge_erp"></param>
        /// <param name="pBz"></param>
        public static string Fun_Get_Merge_LineID(string merge_erp, int pBz)
        {
            // Uses the same "0+" / "1+message" encoding as Fun_Get_Special_MergeErp, against a
            // different database function.
            try
            {
                string sql = string.Format("select dbo.Fun_Get_Merge_LineID('{0}',{1})", SqlText(merge_erp), pBz);
                object query = SqlDBHelp.ExecuteScalar(sql);
                if (query is DBNull)
                {
                    return "0+";
                }
                return query.ToString();
            }
            catch (Exception ex)
            {
                return "1+" + ex.Message;
            }
        }

        /// <summary>
        /// 根据储位获取栈板，方便解锁使用
        /// </summary>
        /// <param name="PositionCode"></param>
        /// <returns></returns>
        public static string GetPalletCodeByPositionCode(string PositionCode)
        {
            // Returns the empty string when no row matches and the scalar is null.
            string _PalletCode = string.Empty;
            // WITH(NOLOCK) reads without shared locks, so uncommitted rows can be returned. The
            // WHERE test on t.cpositioncode drops unmatched rows, so the LEFT JOIN acts as an
            // inner join. TOP 1 without ORDER BY returns any one of several matching pallets.
            string sql = string.Format(@"SELECT TOP 1 sn.palletcode AS cpositioncode
                                            FROM dbo.STOCK_CURRENT_SN sn WITH(NOLOCK)
                                            LEFT JOIN dbo.STOCK_CURRENT t WITH(NOLOCK) ON sn.stock_id=t.id
                                            WHERE t.cpositioncode='{0}'", SqlText(PositionCode));
            var _obj = SqlDBHelp.ExecuteScalar(sql);
            // A DBNull palletcode also ends up as the empty string, because DBNull.ToString()
            // returns "".
            if (_obj != null)
                _PalletCode = _obj.ToString();
            return _PalletCode;
        }

        /// <summary>
        /// 更新PO单，IA单状态 用在入库删除，回库删除，回库取消
        /// </summary>
        /// <param name="modContext"></param>
        /// <param name="P_PO_IDS"></param>
        /// <param name="P_IA_ID"></param>
        /// <param name="puser"></param>
        /// <param name="P_BZ"></param>
        /// <param name="pReFi1"></param>
        /// <param name="pReFi2"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public static bool Proc_Change_PoIa_Status(DBContext modContext, string P_PO_IDS, string P_IA_ID, string puser, string P_BZ, string pReFi1, string pReFi2, out string errmsg)
        {
            // Runs the stored procedure through the caller-supplied DBContext rather than
            // SqlDBHelp. Success is read from the procedure's output parameters, not from a
            // returned row.
            bool result = false;
            errmsg = "";
            string temp_id = string.Empty;
            try
            {
                string sqltemp = string.Format("select dbo.PROC_CHANGE_POIA_STATUS('{0}','{1}','{2}',{3},{4},{5})", P_PO_IDS, P_IA_ID, P_BZ, puser, "", "");
                // Positions matter: index 6 (@errText, NVarChar 4000) and index 7
                // (@P_return_Value, NVarChar 50) are the outputs read back after execution. puser
                // binds to @P_UserNo.
                SqlParameter[] sqlParam ={
                                         new SqlParameter("@P_PO_IDS",P_PO_IDS),
                                          new SqlParameter("@P_IA_ID",P_IA_ID),
                                          new SqlParameter("@P_BZ",P_BZ),
                                         new SqlParameter("@P_UserNo",puser),
                                         new SqlParameter("@P_ReservedField1",pReFi1),
                                          new SqlParameter("@P_ReservedField2",pReFi2),
                                         new SqlParameter("@errText",SqlDbType.NVarChar, 4000),
                                         new SqlParameter("@P_return_Value",SqlDbType.NVarChar,50)
                                         };
                // The outputs must be marked as Output before execution; otherwise their values
                // are not filled in when the command returns.
                sqlParam[6].Direction = ParameterDirection.Output;
                sqlParam[7].Direction = ParameterDirection.Output;
                modContext.Database.ExecuteSqlCommand("exec PROC_CHANGE_POIA_STATUS @P_PO_IDS,@P_IA_ID,@P_BZ,@P_UserNo,@P_ReservedField1,@P_ReservedField2,@errText output,@P_return_Value output", sqlParam.ToArray());
                // "0" in @P_return_Value means success. Any other value makes errmsg take the
                // @errText text. A DBNull return value renders as "" through ToString and is
                // treated as failure.
                if (sqlParam[7].Value.ToString() == "0")
                {
                    result = true;
                }
                else
                {
                    errmsg = sqlParam[6].Value.ToString();
                }
            }
            catch (Exception ex)
            {
                result = false;
                errmsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 入库-作废IA单存储过程
        /// </summary>
        /// <param name="P_InIa_ID"></param>
        /// <param name="puser"></param>
        /// <param name="P_BZ"></param>
        /// <param name="pReFi1"></param>
        /// <param name="pReFi2"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public static bool Proc_Save_PO_InIa(string P_InIa_ID, string puser, string P_BZ, string pReFi1, string pReFi2, out string errmsg)
        {
            bool result = false;
            string temp_id = string.Empty;
            try
            {
                errmsg = string.Empty;

            }
            catch (Exception ex)
            {
                result = false;
                errmsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取保质期过期提示天数
        /// </summary>
        /// <returns></returns>
        public static DataTable GetExpireDate()
        {
            // Returns whole sys_config rows for the fixed code '999999', unlike GetConFig, which
            // returns only config_value.
            string sql = "select * from sys_config fi where fi.code='999999' ";
            DataTable dt = SqlDBHelp.ExecuteToDataTable(sql);
            return dt;
        }
        /// <summary>
        /// 从数据库中读取可用应用程序清单
        /// </summary>
        /// <param name="rightsSQL"></param>
        /// <returns></returns>
        public static DataTable GetAppsList(string rightsSQL, string currentAppNO)
        {
            // rightsSQL is used as an Oracle connection string; the query text itself is fixed.
            // currentAppNO is not referenced in the method body.
            DataTable dt = new DataTable();
            using (OracleConnection connection = new OracleConnection(rightsSQL))
            {
                connection.Open();
                // Only rows with FLAG='1' are loaded, and all of their columns are returned.
                string strSql = " select * from ZSICT1_APP where FLAG='1' ";
                OracleCommand command = connection.CreateCommand();
                command.CommandText = strSql;
                command.CommandType = CommandType.Text;
                OracleDataAdapter da = new OracleDataAdapter(command);
                da.Fill(dt);
                connection.Close();
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The match is case-insensitive because APPNAME is upper-cased before
                    // searching for "PDA".
                    if (dt.Rows[i]["APPNAME"].ToString().ToUpper().IndexOf("PDA") >= 0)
                    {
                        // After RemoveAt the next row shifts into index i. Stepping i back
                        // rechecks that index, so two adjacent PDA rows at 3 and 4 are both
                        // removed.
                        dt.Rows.RemoveAt(i);
                        i--;
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// 账号加密
        /// </summary>
        /// <param name="encryptStr"></param>
        /// <returns></returns>
        public static string DESEncrypt(string encryptStr)
        {
            string encryptKey = "KEY_HERE"; //default
            string encryptIV = "IV__HERE"; // default
            // DES takes an 8-byte key and IV. Substring(0, 8) keeps the first 8 characters, which
            // UTF-8 encodes as 8 bytes when they are ASCII, and it throws if either string is
            // shorter.
            encryptKey = encryptKey.Substring(0, 8);
            encryptIV = encryptIV.Substring(0, 8);
            System.Security.Cryptography.SymmetricAlgorithm sa = new System.Security.Cryptography.DESCryptoServiceProvider();
            sa.Key = System.Text.Encoding.UTF8.GetBytes(encryptKey);
            sa.IV = System.Text.Encoding.UTF8.GetBytes(encryptIV);
            System.Security.Cryptography.ICryptoTransform ict = sa.CreateEncryptor();

            byte[] inputValue = System.Text.Encoding.UTF8.GetBytes(encryptStr);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, ict, System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputValue, 0, inputValue.Length);
            // FlushFinalBlock writes the final padded block. Even empty input therefore yields one
            // 8-byte block, i.e. 12 Base64 characters.
            cs.FlushFinalBlock();
            cs.Close();
            string result = Convert.ToBase64String(ms.ToArray());
            //新增8位随机字符
            Random rand = new Random();
            for (int i = 0; i < 8; i++)
            {
                // Convert.ToChar(iTemp + 65) gives codes 65 through 100, which covers 'A' to 'Z'
                // and the six characters '[' through '`', plus 'a' to 'd'.
                int iTemp = rand.Next(36);
                char tempChar = Convert.ToChar(iTemp + 65);
                // Each insertion lands at index 2*i+1 of the growing string, so the fillers end up
                // at positions 1, 3, 5 … 15. For example, "abcd…" becomes "aXbYcZd…". The output
                // is always the Base64 length plus 8, at least 20 characters.
                result = result.Substring(0, 2 * i + 1) + tempChar.ToString() + result.Substring(2 * i + 1);
            }
            return result;
        }
        public static string DESDecrypt(string encryptedValue)
        {
            string tempValue = encryptedValue;
            // Inputs under 16 characters return "" without decoding. Lengths 16 to 19 pass this
            // check but fail later in decryption, which also returns "".
            if (tempValue.Length < 16)
            {
                return "";
            }
            //去掉新增的8位随机字符
            for (int i = 0; i < 8; i++)
            {
                // This reverses the encryptor's layout. Removing index i+1 on each pass deletes
                // positions 1, 2, … 8 of the shrinking string, which are original positions 1, 3,
                // … 15; for example, "aXbYcZ…" becomes "abc…".
                tempValue = tempValue.Substring(0, i + 1) + tempValue.Substring(i + 2);
            }
            encryptedValue = tempValue;

            string decryptKey = "KEY_HERE";//default
            string decryptIV = "IV__HERE";//default
            decryptKey = decryptKey.Substring(0, 8);
            decryptIV = decryptIV.Substring(0, 8);
            try
            {
                System.Security.Cryptography.SymmetricAlgorithm sa = new System.Security.Cryptography.DESCryptoServiceProvider();
                sa.Key = System.Text.Encoding.UTF8.GetBytes(decryptKey);
                sa.IV = System.Text.Encoding.UTF8.GetBytes(decryptIV);
                System.Security.Cryptography.ICryptoTransform ict = sa.CreateDecryptor();
                // Invalid Base64 throws FormatException, and a wrong key or corrupt data throws
                // from FlushFinalBlock. Both are caught and give "", the same result as a
                // too-short input.
                byte[] inputValue = Convert.FromBase64String(encryptedValue);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, ict, System.Security.Cryptography.CryptoStreamMode.Write);
                cs.Write(inputValue, 0, inputValue.Length);
                cs.FlushFinalBlock();
                cs.Close();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '…' SQL literal, e.g. it's
            // becomes it''s. A null value stays null, and string.Format renders it as nothing
            // between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
