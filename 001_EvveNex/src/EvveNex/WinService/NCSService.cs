/*
 * A Windows service that, on each timer tick, reloads job definitions from JobRepository and
 * brings an in-memory job dictionary in line with them. For each job it asks CheckExectute whether
 * the job is due; if so, it loads the job's assembly by file name and invokes the named
 * parameterless method through reflection. Start and end times are recorded both in the repository
 * and on the cached job. An Interlocked flag drops ticks that arrive while an earlier tick is
 * still working. _RunJoblist holds the ids of jobs that are currently running. Jobs run one after
 * another on the tick's thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Configuration;
using System.Threading;
using EvveNex.WMS.DAL.Model.Base;
using EvveNex.WMS.Repository.Job;

namespace EvveNex.WinService
{
    public class NCSService : ServiceBase
    {

        /// <summary>
        /// Its interval comes from the frequency setting, in seconds.
        /// </summary>
        private System.Timers.Timer _NCSTimer;

        /// <summary>
        /// Keyed by job id; rebuilt from the repository's list on every tick.
        /// </summary>
        Dictionary<string, SYS_Job> _Joblist;//总的任务队列 

        /// <summary>
        /// Ids are added just before invocation and removed once it ends or fails; CheckExectute
        /// and the run loop both skip any id found here.
        /// </summary>
        Dictionary<string, SYS_Job> _RunJoblist;//正在运行的任务队列
        /// <summary>
        /// 0 means idle and 1 means a tick is in progress; it is changed only through
        /// Interlocked.Exchange.
        /// </summary>
        public int _inTimer = 0;

        private IContainer components = null;

        public NCSService()
        {
            InitializeComponent();
        }

        //开始方法
        protected override void OnStart(string[] args)
        {
            _Joblist = new Dictionary<string, SYS_Job>();
            _RunJoblist = new Dictionary<string, SYS_Job>();
            try
            {
                _NCSTimer = new System.Timers.Timer();
                // For example, a frequency of "30" gives 30,000 ms. A value that is not an integer
                // throws here, is logged, and is rethrown so the service fails to start.
                int ispan = int.Parse(GetFrequency()) * 1000;
                _NCSTimer.Interval = ispan;
                _NCSTimer.Enabled = true;
                _NCSTimer.Elapsed += new System.Timers.ElapsedEventHandler(_NCSTimer_Elapsed);
                _NCSTimer.Start();
            }
            catch (Exception eT)
            {
                NCSLog.Log("WinService启动异常:" + eT.ToString());
                throw eT;
            }
        }

        //主方法
        private void _NCSTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads, so a new tick can fire
            // while a long job from the last tick is still running.
            doProcess();
        }

        //获取job，互斥运行
        private void doProcess()
        {
            // Exchange sets the flag to 1 and returns its previous value; a previous value of 1
            // means another tick is busy, so this tick is skipped rather than queued.
            if (Interlocked.Exchange(ref _inTimer, 1) != 0) 
            {
                return;
            }
            try
            {
                //获取Job
                List<SYS_Job> joblist = new JobRepository().GetAllJobList();
                
                // Returning from inside try still runs the finally block, which resets the flag.
                if (joblist == null) 
                { return; }
                else
                {
                    //遍历joblist
                    for (int i = 0; i < joblist.Count; i++)
                    {
                        if (!_Joblist.ContainsKey(joblist[i].id))
                        {
                            _Joblist.Add(joblist[i].id, joblist[i]);
                        }
                        else
                        {
                            // The freshly loaded object replaces the cached one, so lastendtime
                            // and beginruntime come from the repository again on every tick.
                            _Joblist[joblist[i].id] = joblist[i];
                        }
                    }

                    bool exist = false;
                    // Keys are copied to a list first, because removing from a dictionary while
                    // enumerating its Keys throws InvalidOperationException.
                    foreach (string jobKey in _Joblist.Keys.ToList())   //总的任务队列中的
                    {
                        exist = false;
                        int j = 0;
                        for (; j < joblist.Count; j++)
                        {
                            // This match ignores case, while the dictionary's own key lookups
                            // above are case-sensitive.
                            if (joblist[j].id.ToUpper() == jobKey.ToUpper()) //需要执行的任务中存在在总任务队列中的，不移除，保留
                            {
                                exist = true;
                            }
                        }

                        if (!exist)
                        {
                            // Drops jobs the repository no longer returns.
                            _Joblist.Remove(jobKey);  //将已经存在_Joblist中但是‘需要执行的任务中’中不存在的移除
                        }
                    }
                    
                    //遍历_Joblist，依次执行
                    for (int k = 0; k < _Joblist.Keys.Count; k++)
                    {
                        // ElementAt walks the key collection from the start each time; the
                        // dictionary is not changed during this loop.
                        string key = _Joblist.Keys.ElementAt(k);
                        SYS_Job jobinfo = _Joblist[key];
                        try
                        {
                            if (_RunJoblist.ContainsKey(jobinfo.id))
                            {
                                continue;
                            }
                            //判断这个任务job的状态
                            if (CheckExectute(jobinfo))
                            {
                                NCSLog.Log("【10/07】顯示要調用對方的 API URL:");
                                NCSLog.Log("开始执行jobDLL 名称 " + jobinfo.dllname + "   " + jobinfo.jobname + " 类名称:" + jobinfo.classname + "  方法名称:" + jobinfo.functionname);

                                // The repository records the start before the job is invoked.
                                new JobRepository().UpdateBeginRunTime(jobinfo);  //执行的状态为执行中      // 源数据中执行状态更新为1
                                if (_Joblist[jobinfo.id] != null)
                                {
                                    // Formatting to a string and parsing back drops any fraction
                                    // of a second.
                                    _Joblist[jobinfo.id].beginruntime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                                try
                                {
                                    lock (((ICollection)_RunJoblist).SyncRoot)
                                    {
                                        _RunJoblist.Add(jobinfo.id, jobinfo);
                                    }
                                    //执行
                                    Assembly assembly = Assembly.LoadFile(AppDomain.CurrentDomain.BaseDirectory + "/" + jobinfo.dllname);
                                    Type type = assembly.GetType(jobinfo.classname);
                                    MethodInfo method = type.GetMethod(jobinfo.functionname);
                                    object objectClass = assembly.CreateInstance(jobinfo.classname);
                                    // The call runs synchronously, so every later job in this tick
                                    // waits for it. Exceptions thrown by the job arrive wrapped in
                                    // TargetInvocationException.
                                    method.Invoke(objectClass, null);

                                    //执行完成后 

                                    new JobRepository().UpdateLastEndTime(jobinfo); // 源数据中执行状态更新为0，且最后执行时间存入
                                    if (_Joblist[jobinfo.id] != null)
                                    {
                                        _Joblist[jobinfo.id].lastendtime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                    }
                                    lock (((ICollection)_RunJoblist).SyncRoot)
                                    {
                                        _RunJoblist.Remove(jobinfo.id);
                                    }

                                }
                                catch (Exception ex)    // 执行异常的情况下
                                {
                                    // A failed run is also stamped with an end time, so it waits
                                    // for its next schedule instead of being retried on every
                                    // tick.
                                    new JobRepository().UpdateLastEndTime(jobinfo);
                                    jobinfo.lastendtime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                    _Joblist[jobinfo.id] = jobinfo;
                                    lock (((ICollection)_RunJoblist).SyncRoot)
                                    {
                                        _RunJoblist.Remove(jobinfo.id);
                                    }

                                    NCSLog.Log("执行失败jobDLL 名称 " + jobinfo.dllname + "     " + jobinfo.jobname + " 类名称:" + jobinfo.classname + "  方法名称:" + jobinfo.functionname);
                                    NCSLog.Log(ex.ToString());
                                }
                                
                            }
                            else
                            {
                                NCSLog.Log("DLL 名称 " + jobinfo.dllname + "   " + jobinfo.jobname + " 类名称:" + jobinfo.classname + "  方法名称:" + jobinfo.functionname + "未达到运行的条件");
                            }
                        }
                        catch (Exception e)
                        {
                            // Catches failures from CheckExectute or UpdateBeginRunTime; Remove
                            // does nothing if the id was never added.
                            _RunJoblist.Remove(jobinfo.id);
                            NCSLog.Log(e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NCSLog.Log(e.ToString());
            }

            finally
            {
                Interlocked.Exchange(ref _inTimer, 0);//互斥
            }
        }

        /// <summary>
        /// Checks run in this order: running → false; never finished → true; then by dayfretype.
        /// Type 1 runs once a day after the oncedayfre time of day; type 2 runs again splittime
        /// seconds after the last end. Any other type → false.
        /// </summary>
        public bool CheckExectute(SYS_Job jobInfo)
        {         
            DateTime? lastruntime = jobInfo.lastendtime;
            DateTime nowrutime = DateTime.Now;
            if (_RunJoblist.ContainsKey(jobInfo.id))   //执行状态：_RunJoblist
            {
                return false;
            }
            else if (!lastruntime.HasValue) // 初始状态（最后执行时间为空）
            {
                return true;
            }
            else
            if (jobInfo.dayfretype == 1)  //  指定时间运行
            {
                // oncedayfre is inserted into the format pattern; for example, "08:30" produces
                // today's date at 08:30:00. With that setting, a job last finished yesterday is
                // due at 10:00 today but not at 08:00.
                string beginruntime = nowrutime.ToString("yyyy-MM-dd " + jobInfo.oncedayfre + ":00");

                if (Convert.ToDateTime(beginruntime) > nowrutime)//还未到执行时间点
                {
                    return false;
                }
                else
                {
                    DateTime lastrun = lastruntime.Value;
                    if (lastrun.ToString("yyyy-MM-dd") == nowrutime.ToString("yyyy-MM-dd")) //今日已经执行过
                    {
                        return false;
                    }
                    else return true;
                }
            }
            else if (jobInfo.dayfretype == 2) //间隔一定时间反复执行
            {
                DateTime lastrun = lastruntime.Value;
                // For example, a last end of 10:00:00 with splittime 300 makes the job due from
                // 10:05:00 onward.
                lastrun = lastrun.AddSeconds(jobInfo.splittime);
                // The string round trip uses the current culture and drops fractional seconds.
                string nextrun = lastrun.ToString();
                if (nowrutime < Convert.ToDateTime(nextrun))
                {
                    return false;
                }
                else return true;
            }
            else return false;

        }
        protected override void OnStop()
        {
        }

        /// <summary>
        /// Returns the raw setting text, which OnStart parses as seconds; a missing key throws
        /// here.
        /// </summary>
        public string GetFrequency()
        {
            return ConfigurationManager.AppSettings["frequency"].ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the name this ServiceBase reports when run.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.ServiceName = "Service1";
        }
    }
}
