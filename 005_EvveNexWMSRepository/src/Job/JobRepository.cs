/*
 * Reads active SYS_Job rows and stamps the start and end times of a job run on them. Both stamps
 * use the application server's clock at the moment of the call. Calling UpdateBeginRunTime before
 * a run and UpdateLastEndTime after it brackets the run. Each update targets the row whose id
 * equals bo.id and returns the affected-row count.
 */
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNex.WMS.Repository.Job
{
    public class JobRepository
    {
        public List<SYS_Job> GetAllJobList()
        {
            // Only rows with cstatus = 1 are returned, and no match gives an empty list.
            string sql = "select * from SYS_Job where cstatus = 1 ";
            List<SYS_Job> result = DapperHelper.Query<SYS_Job>(sql).ToList<SYS_Job>();

            return result;
        }

        public int UpdateLastEndTime(SYS_Job bo)
        {
            // The time is formatted on the application side as yyyy-MM-dd HH:mm:ss and written
            // into the SQL text, so the database clock plays no part; only the id is bound. The
            // result is 0 when no row has bo.id.
            string sql = string.Format(" update dbo.SYS_Job set lastendtime = '{0}' where id = @id ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            int result = DapperHelper.Execute(sql, new { id = bo.id });
            return result;
        }

        public int UpdateBeginRunTime(SYS_Job bo)
        {
            // Same pattern as UpdateLastEndTime, but it writes beginruntime.
            string sql = string.Format(" update dbo.SYS_Job set beginruntime = '{0}' where id = @id ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            int result = DapperHelper.Execute(sql, new { id = bo.id });
            return result;
        }

        public int Test()
        {
            // Each column gets the time of day as HHmmss, for example 14:05:09 gives '140509'. The
            // clock is read once for each column.
            string sql = string.Format(" insert into Tb_test (cinvcode,cpositioncode) values ('{0}','{1}') ", DateTime.Now.ToString("HHmmss"), DateTime.Now.ToString("HHmmss"));
            int result = DapperHelper.Execute(sql);
            return result;
        }
    }
}
