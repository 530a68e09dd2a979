/*
 * Writes timestamped lines to dated log files and to a log4net logger, and builds records of
 * interface calls for a database table. Log and NewLog both read the Path app setting. Log takes a
 * static lock and asks GetFileName for today's file, which moves to a numbered file once the
 * current one grows past 10 MiB. SaveInterFaceLog turns the request and response objects into JSON
 * through GetSerializeString before handing the record to a repository.
 */
using System;
using System.Linq;
using System.Configuration;
using System.IO;
using log4net.Config;
using log4net;
using log4net.Appender;
using EvveNex.WMS.Repository.Base;
using EvveNex.WMS.DAL.Model.Base;

namespace EvveNex.ExternalService
{
    public class LogHelper
    {

        /// <summary>
        /// log4net logger named INFO; Log passes it each stamped line after writing the file, so
        /// the line also reaches whatever appenders the log4net configuration gives that name.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger("INFO");
        /// <summary>
        /// Shared by all calls to Log, so within this process one thread at a time picks a file
        /// name and writes to it; NewLog does not take it.
        /// </summary>
        private static readonly object objLock = new object();
        public static void NewLog(string str)
        {
            // Path is used as given and joined to the date with no separator, so it names a folder
            // only if it ends in one; a missing Path key makes ToString throw.
            string path = ConfigurationManager.AppSettings["Path"].ToString() + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";

            using (StreamWriter sw = File.AppendText(path))
            {
                String line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + str;
                sw.WriteLine(line);
            }

        }

        //log4net 写日志
        public static void Log(string info)
        {
            info = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":  " + info;
            lock (objLock)//线程锁确保唯一线程
            {
                // Unlike NewLog, Path here is taken relative to the application base directory,
                // and the file name is joined with a slash.
                string logPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["Path"].ToString();
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                //增加区分
                string FileName = GetFileName();
                // Both branches write the same line; an existing file is opened for append, a
                // missing one is created.
                if (File.Exists(logPath + "/" + FileName))
                {
                    FileStream fs = new FileStream(logPath + "/" + FileName, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(info);
                    sw.Close();
                    fs.Close();

                }
                else
                {
                    FileStream fs = new FileStream(logPath + "/" + FileName, FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(info);
                    sw.Close();
                    fs.Close();
                }
                    logger.Info(info);
              
                
            }
        }

        /// <summary>
        /// Starts from today's date plus .log and, while that file exists and is over 10485760
        /// bytes, tries the date with a counter appended and no separator, such as date1.log, then
        /// date2.log. It stops at the first name that is missing or small enough.
        /// </summary>
        public static string GetFileName()
        {
            string fName = string.Empty;

            string filePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["Path"].ToString();
            string fileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";

            FileInfo fileInfo;


            for (int i = 1; i < 9999; i++)
            {
                if (File.Exists(filePath + "/" + fileName))
                {
                    fileInfo = new FileInfo(filePath + "/" + fileName);

                    // A file of exactly 10485760 bytes is still used; one byte more moves on to
                    // the next counter.
                    if (fileInfo.Length > 10485760)
                    {
                        fileName = DateTime.Now.ToString("yyyy-MM-dd") + i.ToString() + ".log";
                    }
                    else
                    {
                        fName = fileName;
                        break;
                    }
                }
                else
                {
                    fName = fileName;
                    break;
                }
            }

            // If the plain name and counters 1 through 9997 are all full, the loop ends with fName
            // empty and the plain dated name is returned, however large that file is.
            if (string.IsNullOrEmpty(fName))
            {
                fName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            }

            return fName;

        }

        /// <summary>
        /// 【写日志表】
        /// </summary>
        /// <param name="erpcode">returncode</param>
        /// <param name="type">MA,PO,FI</param>
        /// <param name="typename">物料、采购单、费用</param>
        /// <param name="methodname">接口名</param>
        /// <param name="request">WMS to ERP的Request内容</param>
        /// <param name="response">ERP to WMS的Response内容</param>
        public static void SaveInterFaceLog(string erpcode, string type, string typename, string methodname, object request, object response)
        {
            // Each call builds a new record with a fresh GUID as its ID, so repeated calls with
            // the same data add separate rows.
            Base_InterFaceLog record = new Base_InterFaceLog();
            record.ID = Guid.NewGuid().ToString();
            record.ERPCODE = erpcode;
            record.TYPEID = type;
            record.TYPENAME = typename;
            record.METHODNAME = methodname;
            // The response JSON is cut to its first 1000 characters for ERRORMSG, while the
            // request JSON in BO is stored whole.
            string msg = GetSerializeString(response);
            if (msg.Length > 1000)
                msg = msg.Substring(0, 1000);
            record.ERRORMSG = msg;
            record.CREATEDATE = DateTime.Now;
            record.CREATEOWNER = "WMS";
            record.BO = GetSerializeString(request);
            // The record goes through the repository's insert, not the InsertInterFaceLog method
            // below; fields not set here keep their defaults.
            new Base_ResourcesRepository().InsertInterFaceLog(record);
        }

        /// <summary>
        ///【日志表新增】
        /// </summary>
        /// <param name="bo">日志表实体</param>
        /// <returns></returns>
        public static int InsertInterFaceLog(Base_InterFaceLog bo)
        {

            // string.Format gets no arguments here, so the text is used as written; the values
            // travel as the @ parameters rather than being pasted into the SQL.
            string strSQL = string.Format(@" insert into dbo.BASE_INTERFACELOG (
                                                      ID,
                                                      TICKETCODE,
                                                      ERPCODE,
                                                      TYPEID,
                                                      METHODNAME,
                                                      ERRORMSG,
                                                      CREATEDATE,
                                                      CREATEOWNER,
                                                      REMARK,
                                                      BO,
                                                      TYPENAME
                                                  ) 
                                                  values (
                                                      @ID,
                                                      @TICKETCODE,
                                                      @ERPCODE,
                                                      @TYPEID,
                                                      @METHODNAME,
                                                      @ERRORMSG,
                                                      @CREATEDATE,
                                                      @CREATEOWNER,
                                                      @REMARK,
                                                      @BO,
                                                      @TYPENAME
                                                  )  ");


            return EvveNex.WMS.DAL.Common.DapperHelper.Execute(strSQL, bo);
        }

        /// <summary>
        /// Serializes any object with Json.NET. Null gives an empty string and a serialization
        /// error gives Log error: plus the message, so callers always get a string back.
        /// </summary>
        public static string GetSerializeString(object bo)
        {
            try
            {
                string jsonStr = string.Empty;
                if (bo != null)
                {
                    jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(bo);
                }
                return jsonStr;
            }
            catch (Exception ex)
            {
                return "Log error: " + ex.Message;
            }
        }
    }
}
