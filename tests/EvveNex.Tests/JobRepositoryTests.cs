/*
 * Runs the job scheduler end to end: each test inserts one SYS_Job row after disabling every
 * other, builds a started service, and fires timer ticks by invoking the non-public doProcess
 * through reflection. The tests then read the row back to check that run times were stored. For
 * the due job they also check that its method added exactly one Tb_test row. Both tests rewrite
 * the shared SYS_Job table, so they sit in the SYS_Job collection, which xUnit runs one test at a
 * time.
 */
using System;
using System.Linq;
using System.Reflection;
using EvveNex.WinService;
using EvveNex.WMS.DAL.Common;
using EvveNex.WMS.DAL.Model.Base;
using EvveNex.WMS.Repository.Job;
using Xunit;

namespace EvveNex.Tests
{
    /// <summary>The scheduler against the database (the SQL Server stand-in that test.sh starts).</summary>
    [Collection("SYS_Job")]
    public class JobRepositoryTests
    {
        /// <summary>
        /// Calling OnStart with an empty argument array in the constructor means every instance is
        /// already started before a test ticks it.
        /// </summary>
        class StartedService : NCSService
        {
            public StartedService()
            {
                OnStart(new string[0]);
            }

            /// <summary>One timer tick, as the timer's Elapsed handler runs it.</summary>
            public void Tick()
            {
                // doProcess is looked up by name, so renaming it makes GetMethod return null and
                // the Invoke call throw.
                typeof(NCSService).GetMethod("doProcess", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            }
        }

        /// <summary>
        /// The new id is a 32-character hex GUID that also serves as the job name, and onceDay
        /// stays null unless a caller passes it.
        /// </summary>
        static string AddJob(string dll, string className, string method, int type, int splitTime, string onceDay = null)
        {
            // only this test's jobs are enabled while it runs
            DapperHelper.Execute("update SYS_Job set cstatus = 0");
            string id = Guid.NewGuid().ToString("N");
            DapperHelper.Execute("insert into SYS_Job (id, jobname, dllname, classname, functionname, dayfretype, oncedayfre, splittime, cstatus) values (@id, @id, @dll, @className, @method, @type, @onceDay, @splitTime, 1)",
                new { id, dll, className, method, type, onceDay, splitTime });
            return id;
        }

        static SYS_Job Row(string id)
        {
            return DapperHelper.Query<SYS_Job>("select * from SYS_Job where id = @id", new { id }).Single();
        }

        [Fact]
        public void ServiceRunsADueJobAndRecordsItsTimes()
        {
            // With type 2 and splitTime 3600, the job is due on the first tick but not again on a
            // second tick made right after it.
            string id = AddJob("EvveNex.WMS.Repository.dll", "EvveNex.WMS.Repository.Job.JobRepository", "Test", 2, 3600);
            int before = DapperHelper.Query<int>("select count(*) from Tb_test").Single();

            var service = new StartedService();
            service.Tick();
            SYS_Job ran = Row(id);
            Assert.Equal(before + 1, DapperHelper.Query<int>("select count(*) from Tb_test").Single());
            Assert.NotNull(ran.beginruntime);
            Assert.NotNull(ran.lastendtime);

            // not due again before its interval
            service.Tick();
            Assert.Equal(before + 1, DapperHelper.Query<int>("select count(*) from Tb_test").Single());
            // After two ticks, GetAllJobList must still list this job exactly once.
            Assert.Single(new JobRepository().GetAllJobList(), j => j.id == id);
        }

        [Fact]
        public void FailingJobStillRecordsItsEnd()
        {
            // The class has no NoSuchMethod, so the job cannot run, yet lastendtime must still be
            // written.
            string id = AddJob("EvveNex.WMS.Repository.dll", "EvveNex.WMS.Repository.Job.JobRepository", "NoSuchMethod", 1, 0, "00:00");
            new StartedService().Tick();
            Assert.NotNull(Row(id).lastendtime);
        }
    }
}
