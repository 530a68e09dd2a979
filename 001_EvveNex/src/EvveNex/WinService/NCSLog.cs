/*
 * Appends timestamped lines to daily log files in a configured folder under the application base
 * directory, and mirrors each line to a log4net logger. A day's file rolls over to a numbered file
 * once it passes 10 MB. Log takes the shared lock, builds the folder path, asks GetFileName for
 * the target file and writes the line. NewLog writes straight to a configured path prefix, with no
 * lock and no size rollover.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime;


namespace EvveNex.WinService
{
    public class NCSLog
    {
        /// <summary>
        /// Static, so every Log call in the process waits on the same monitor; within this file
        /// GetFileName is only called from inside this lock.
        /// </summary>
        private static readonly Object lockobj = new object();

        /// <summary>
        /// 写入数据  文件日志
        /// </summary>
        /// <param name="info"></param>
        public static void Log(string info)
        {
            info = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":  " + info;
            // One process-wide lock serializes writes to the file.
            lock (lockobj)
            {
                // If the Path setting is missing, AppSettings returns null and ToString throws
                // before anything is written.
                string LogPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["Path"].ToString();
                if (!Directory.Exists(LogPath))
                {
                    Directory.CreateDirectory(LogPath);
                }
                string logName = GetFileName();
                if (File.Exists(LogPath + "/" + logName))
                {
                    FileStream fileStre = new FileStream(LogPath + "/" + logName, FileMode.Append);
                    StreamWriter streamWr = new StreamWriter(fileStre);
                    streamWr.WriteLine(info);
                    streamWr.Close();
                    fileStre.Close();
                }
                else
                {
                    FileStream fileStre = new FileStream(LogPath + "/" + logName, FileMode.Create);
                    StreamWriter streamWr = new StreamWriter(fileStre);
                    streamWr.WriteLine(info);
                    streamWr.Close();
                    fileStre.Close();
                }
                logger.Info(info);
            }
        }

        /// <summary>
        /// 获取日志文件名-每个日志大小为10M
        /// </summary>
        /// <returns></returns>
        public static string GetFileName()
        {

            string returnName = string.Empty;
            string LogPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["Path"].ToString();
            string LogName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            // Tries the plain date name first, then the date with 1, 2, 3… appended. For example,
            // if the plain file and the suffix-1 file are both over the limit, the suffix-2 name
            // is returned. The first name that is missing or not over the limit is used.
            for (int i = 1; i < 9999; i++)
            {
                if (File.Exists(LogPath + "/" + LogName))
                {
                    FileInfo fileInfo = new FileInfo(LogPath + "/" + LogName);
                    // The limit is 10,485,760 bytes, and only a file strictly larger than that is
                    // skipped.
                    if (fileInfo.Length > 1024 * 1024 * 10)
                    {
                        LogName = DateTime.Now.ToString("yyyy-MM-dd") + i.ToString() + ".log";
                    }
                    else
                    {
                        returnName = LogName;
                        break;
                    }
                }
                else
                {
                    returnName = LogName;
                    break;
                }
            }
            // Reached only when every candidate tried was oversized; the plain date file is then
            // reused.
            if (string.IsNullOrEmpty(returnName))
            {
                returnName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            }
            return returnName;
        }

        #region 记录日志到文本 备用
        public static void NewLog(string str)
        {
            // The Path setting is joined directly to the date with no separator, so it works as a
            // filename prefix and is not placed under the base directory.
            string returnName = ConfigurationManager.AppSettings["Path"].ToString() + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            using (StreamWriter sw = File.AppendText(returnName))
            {
                string logInfomation = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + str;
                sw.WriteLine(logInfomation);
            }
        }
        #endregion
        private static log4net.ILog logger = log4net.LogManager.GetLogger("INFO");

    }
}
