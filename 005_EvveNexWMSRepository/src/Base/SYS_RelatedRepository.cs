/*
 * Reads every row of dbo.SYS_LANGUAGE through DapperHelper and returns them as a list of
 * Sys_Language, ordered by lang_type ascending.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model.Base;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.Base
{
   public class SYS_RelatedRepository
    {
        /// <summary>
        /// 获取系统语言列表
        /// </summary>
        /// <returns>系统语言列表</returns>
        public List<Sys_Language> GetSysLanguages()
        {
            var sql = string.Format($" select * from dbo.SYS_LANGUAGE order by lang_type asc ");

            // ToList turns the query result into a list, so callers receive a List rather than a
            // sequence.
            List<Sys_Language> lst = DapperHelper.Query<Sys_Language>(sql).ToList();
            return lst;
        }
    }
}
