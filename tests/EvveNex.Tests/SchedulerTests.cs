/*
 * Checks how NCSService.CheckExectute decides whether a job is due, on jobs built in memory by
 * Job. Every test constructs StartedService, which calls OnStart first. With type 2 and a split
 * time of 60, a job that last ended 90 seconds ago runs and one that ended 30 seconds ago does
 * not. Type 1 with "00:00" runs after a last end yesterday but not after one a second past today's
 * midnight. Type 3 does not run.
 */
using System;
using EvveNex.WinService;
using EvveNex.WMS.DAL.Model.Base;
using Xunit;

// The tests share one database, and the service and the jobs write the same log files: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvveNex.Tests
{
    public class SchedulerTests
    {
        /// <summary>The service as the service host starts it (OnStart sets up its queues).</summary>
        class StartedService : NCSService
        {
            public StartedService()
            {
                OnStart(new string[0]);
            }
        }

        /// <summary>
        /// lastEnd null stands for a job that has never ended; splitTime is in seconds, as the 30
        /// and 90 second cases show.
        /// </summary>
        static SYS_Job Job(int type, DateTime? lastEnd, string onceDay = null, int splitTime = 0)
        {
            return new SYS_Job { id = Guid.NewGuid().ToString(), dayfretype = type, lastendtime = lastEnd, oncedayfre = onceDay, splittime = splitTime };
        }

        [Fact]
        public void JobThatNeverEndedRunsAtOnce()
        {
            Assert.True(new StartedService().CheckExectute(Job(2, null, splitTime: 600)));
        }

        [Fact]
        public void IntervalJobRunsOnlyAfterItsSplitTime()
        {
            var service = new StartedService();
            Assert.False(service.CheckExectute(Job(2, DateTime.Now.AddSeconds(-30), splitTime: 60)));
            Assert.True(service.CheckExectute(Job(2, DateTime.Now.AddSeconds(-90), splitTime: 60)));
        }

        [Fact]
        public void DailyJobRunsOnceAfterItsTime()
        {
            var service = new StartedService();
            Assert.True(service.CheckExectute(Job(1, DateTime.Now.AddDays(-1), "00:00")));
            Assert.False(service.CheckExectute(Job(1, DateTime.Today.AddSeconds(1), "00:00")));
        }

        [Fact]
        public void UnknownTypeNeverRuns()
        {
            Assert.False(new StartedService().CheckExectute(Job(3, DateTime.Now.AddDays(-1))));
        }
    }
}
