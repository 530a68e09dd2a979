/*
 * Collects the error messages stored in CHECKERRORMSG under one guid and then deletes them. Each
 * message is therefore returned once, and a second call with the same guid yields an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using EvveNex.ASRS.DAL;
using EvveNex.ASRS.Repository;

namespace EvveNex.ASRS.Business.Base
{
    public class ErrorMsgQuery
    {
        public EvveNex.ASRS.DAL.DBContext db = new EvveNex.ASRS.DAL.DBContext();

        public string GetErrorMsg(string guid)
        {
            IGenericRepository<CHECKERRORMSG> checkerrorRepository = new GenericRepository<CHECKERRORMSG>(db);
            StringBuilder sbErrorMsg = new StringBuilder();
            var errorMsgList = checkerrorRepository.Get().Where(p => p.guid == guid);
            if (errorMsgList != null && errorMsgList.Count() > 0)
            {
                foreach (var u in errorMsgList)
                {
                    // Each message ends with "\r\n", so a non-empty result has a trailing line
                    // break.
                    sbErrorMsg.Append(u.errormsg + "\r\n");
                }
            }

            //删除数据
            string strDeletSql = string.Format(@" delete m from CHECKERRORMSG m where m.guid='{0}' ",guid.EscapeSql());
            // Runs only after the messages are read; deleting first would leave nothing to return.
            db.Database.ExecuteSqlCommand(strDeletSql);

            string retErrorMessage = sbErrorMsg.ToString() ;

            return retErrorMessage;
        }
    }
}
