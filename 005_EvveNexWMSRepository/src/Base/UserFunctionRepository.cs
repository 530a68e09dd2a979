/*
 * Loads UserFunction rows from dbo.UserFunction through DapperHelper, either all rows or only
 * those whose userno equals a given account. GetUserCaseTypeNew builds on the per-account query
 * and returns just each row's Extend1 value.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.Base
{
   public class UserFunctionRepository
    {
        /// <summary>
        /// 获取权限控制大类
        /// </summary>
        /// <returns>结果集</returns>
        public List<UserFunction> GetUserFunction()
        {
            var sql = string.Format($" select * from dbo.UserFunction ");

            List<UserFunction> lst = DapperHelper.Query<UserFunction>(sql).ToList();
            return lst;
        }

        /// <summary>
        /// 获取用户权限控制大类
        /// </summary>
        /// <param name="userNo">用户账号</param>
        /// <returns>结果集</returns>
        public List<UserFunction> GetUserFunction(string userNo)
        {
            // Doubling single quotes keeps the value inside the SQL string literal, so ab'c
            // becomes ab''c. A null userNo interpolates as nothing, so the query compares userno
            // with ''.
            var safeUserNo = userNo?.Replace("'", "''");
            var sql = string.Format($" SELECT * FROM dbo.UserFunction WHERE userno='{safeUserNo}' ");

            List<UserFunction> lst = DapperHelper.Query<UserFunction>(sql).ToList();
            return lst;
        }

        /// <summary>
        ///  获取所属案种,用户权限
        /// </summary>
        /// <param name="userNo">用户账号</param>
        /// <returns>结果集</returns>
        public List<string> GetUserCaseTypeNew(string userNo)
        {
            List<UserFunction> lst = GetUserFunction(userNo);
            // Produces one string per row, in query order, keeping duplicates and null Extend1
            // values.
            List<string> strs = lst.Select(p => p.Extend1).ToList();

            return strs;
        }
    }
}
