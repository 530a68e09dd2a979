/*
 * Returns the stored error text for a guid and then deletes every row with that guid, so a second
 * call for the same guid returns an empty string.
 */
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvveNex.ASRS.Business
{
    public class ErrorMsg
    {
        //查询guid的错误信息
        public string GetErrorMsg(string guid)
        {
            DBContext db = new DBContext();
            System.Text.StringBuilder ErrorMsg = new System.Text.StringBuilder();

            IGenericRepository<CHECKERRORMSG> repositoryErrorMsg = new GenericRepository<CHECKERRORMSG>(db);
            IQueryable<CHECKERRORMSG> Query = repositoryErrorMsg.Get().Where(p => p.guid == guid);
            List<CHECKERRORMSG> errorMsgs = Query.ToList();
            // Only the first matching row is used and its text ends with CRLF; any other rows with
            // the same guid are deleted unread.
            CHECKERRORMSG errorMsg = errorMsgs.FirstOrDefault();
            if (errorMsg != null)
            {
                ErrorMsg.Append(errorMsg.errormsg + "\r\n");
            }

            // Single quotes are doubled and a null guid becomes an empty string; the delete runs
            // even when no message was found.
            string sql = "delete from CHECKERRORMSG where guid='" + (guid ?? "").Replace("'", "''") + "'";
            db.Database.ExecuteSqlCommand(sql);


            return ErrorMsg.ToString();
        }


    }
}
