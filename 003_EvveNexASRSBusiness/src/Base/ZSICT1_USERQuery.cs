/*
 * Lists users from ZSICT1_USER and removes an operator's area and delivery-department rows, all
 * through SqlDBHelp with quote-escaped, concatenated SQL.
 */
using System;
using System.Linq;
 
using System.Data;
using System.Data.SqlClient;
using EvveNex.ASRS.DAL;

namespace EvveNex.ASRS.Business.Base
{
    public class ZSICT1_USERQuery
    {
        #region 查询等
        public DataTable GetAllUserName()
        {
            string strSql = "select USERNO,USERNAME from dbo.ZSICT1_USER";
            return  SqlDBHelp.ExecuteToDataTable(strSql);
        }

        public DataTable GetList(string userno, string username, bool isGetRowCount)
        {
            // Only users whose USERNO does not yet appear as a BASE_OPERATOR account are listed.
            string strSql = @"select A.USERNO,A.USERNAME from dbo.ZSICT1_USER A where 1 = 1 AND NOT EXISTS (SELECT  CACCOUNTID FROM BASE_OPERATOR B WHERE B.caccountid=A.USERNO)";
            
            // With isGetRowCount the select becomes count(1), and the filters below are appended
            // to either form, so the single-row count matches the filtered list.
            if (isGetRowCount)
            {
                strSql = @" SELECT count(1) from dbo.ZSICT1_USER A where 1 = 1 AND NOT EXISTS (SELECT  CACCOUNTID FROM BASE_OPERATOR B WHERE B.caccountid=A.USERNO)";
            }

            if (!string.IsNullOrEmpty(userno))
            {
                strSql += " and A.USERNO like '%" + userno.EscapeSql() + "%'";
            }
            if (!string.IsNullOrEmpty(username))
            {
                strSql += " and A.USERNAME like '%" + username.EscapeSql() + "%'";
            }
          
            DataTable dt = SqlDBHelp.ExecuteToDataTable(strSql);
            return dt;
        }


          /// <summary>
        /// 根据操作员Id，删除所有明细数据
        /// </summary>
        /// <param name="accountID"></param>
        /// <returns></returns>
        public bool DeleteInfoByOperationID(string accountID)
        {
            bool bln = true;
            try
            {
                string strSql = " DELETE FROM dbo.BASE_OPERATOR_AREA_NEW WHERE caccountid='" + accountID.EscapeSql() + "' ";
                SqlDBHelp.ExecuteNonQuery(strSql);
                // This delete finds rows through the BASE_OPERATOR join, so it removes them only
                // while that operator row still exists.
                strSql = @"DELETE d FROM base_deliver_department d
                       JOIN dbo.BASE_OPERATOR o ON d.operatorno=o.caccountid
                       WHERE o.caccountid='" + accountID.EscapeSql() + "'";
                SqlDBHelp.ExecuteNonQuery(strSql);
            }
            catch (Exception e)
            {
                 // Any exception from either delete returns false; the deletes run as separate
                 // statements, so the first may already have taken effect.
                 bln= false;
            }

            return bln;
        }
        #endregion
    }
}
