/*
 * Writes diagnostic text to daily log files in a dblog folder under the application base
 * directory, and provides JSON and reflection helpers that turn objects into loggable text. Every
 * write goes through Log(String) or LogV2, which share one lock so concurrent callers append whole
 * lines in turn. Both ask GetFileName for the current file, which moves on to a numbered name once
 * a day's file passes 10 MiB. The object overloads build a block of text with SerializeObject or
 * reflection and then pass it to the string overload.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Web;

namespace EvveNex.ASRS.Repository
{
    public class DBLog
    {
        /// <summary>
        /// Shared by Log(String) and LogV2 so that, within this process, directory creation, the
        /// size check in GetFileName and the write happen as one step per caller.
        /// </summary>
        private static readonly object logLock = new object();

        public static void Log(String info)
        {
            lock (logLock)
            {
                String dir = AppDomain.CurrentDomain.BaseDirectory + "/dblog";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The name is chosen inside the lock on every call, so a write that pushes a file
                // past 10 MiB makes the next call move to the next numbered file.
                String filename = GetFileName();
                if (File.Exists(dir + "/" + filename))
                {
                    FileStream fs = new FileStream(dir + "/" + filename, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(info.ToString());
                    sw.Close();
                    fs.Close();
                }
                else
                {
                    FileStream fs = new FileStream(dir + "/" + filename, FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(info.ToString());
                    sw.Close();
                    fs.Close();
                }
            }
        }

        public static void LogV2(String info)
        {
            lock (logLock)
            {
                String dir = AppDomain.CurrentDomain.BaseDirectory + "/dblog";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                String filename = GetFileName();
                // Prefixes the UTC time in the sortable yyyy-MM-ddTHH:mm:ss pattern, while the
                // file name itself still comes from local time in GetFileName.
                info = DateTime.UtcNow.ToString("s") + " xxx " + info;
                if (File.Exists(dir + "/" + filename))
                {
                    FileStream fs = new FileStream(dir + "/" + filename, FileMode.Append);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(info);
                    sw.Close();
                    fs.Close();
                }
                else
                {
                    FileStream fs = new FileStream(dir + "/" + filename, FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(info);
                    sw.Close();
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// 获取文件名，当日日志尺寸大于10M时，重生成文件
        /// </summary>
        /// <returns></returns>
        public static string GetFileName()
        {
            // 当日日志文件，如果不超过10M，返回日志名称：yyyyMMdd.log,超过：yyyyMMdd加序号.log
            string filename = string.Empty;
            string dir = AppDomain.CurrentDomain.BaseDirectory + "/dblog";
            string strfilename = DateTime.Now.ToString("yyyyMMdd") + ".log";
            // Tries the base name first, then yyyyMMdd1.log, yyyyMMdd2.log and so on, and stops at
            // the first name that is missing or at most 10485760 bytes (10 MiB); if today's base
            // file and yyyyMMdd1.log are both full, the third pass picks yyyyMMdd2.log.
            for (int i = 1; i < 9999; i++)
            {
                if (File.Exists(dir + "/" + strfilename))
                {
                    FileInfo fi = new System.IO.FileInfo(dir + "/" + strfilename);
                    if (fi.Length > 10485760)
                    {
                        strfilename = DateTime.Now.ToString("yyyyMMdd") + i.ToString() + ".log";
                        continue;
                    }
                    else
                    {
                        filename = strfilename;
                        break;
                    }
                }
                else
                {
                    filename = strfilename;
                    break;
                }
            }
            // 以防极端情况
            if (string.IsNullOrEmpty(filename))
            {
                filename = DateTime.Now.ToString("yyyyMMdd") + ".log";
            }
            return filename;
        }

        /// <summary>
        /// 获取对象属性值，如果属性不存在或值为空，返回空字符串.
        /// </summary>
        /// <returns></returns>
        public static string GetObjectPropertyValue<T>(T t, string propertyname)
        {
            // Looks the property up on the compile-time type T, not the runtime type, so a
            // property that exists only on a subclass passed as its base type yields an empty
            // string.
            Type type = typeof(T);
            PropertyInfo property = type.GetProperty(propertyname);
            if (property == null)
                return string.Empty;

            object o = property.GetValue(t, null);
            if (o == null)
                return string.Empty;

            return o.ToString();
        }

        /// <summary>
        /// 生成日志
        /// </summary>
        /// <param name="bo">要记录的对象</param>
        public static void Log(Object bo)
        {
            // Opens the block with a start marker stamped with local time in the current culture's
            // default format.
            StringBuilder sbInofos = new StringBuilder(@"--------------------------------开始["+DateTime.Now.ToString()+ "]--------------------------------" + "\r\n");

            try
            {
                if (bo != null)
                {
                    Type boType = bo.GetType();
                    sbInofos.Append("新增" + boType.Name + "\r\n");
                }

                // A null object skips the type line and serializes to an empty string, so the
                // block holds only its two markers.
                String json = SerializeObject(bo);
                sbInofos.Append(json);
            }
            catch (Exception e)
            {
                // A serialization failure keeps the block and records only the exception message
                // in place of the JSON.
                sbInofos.Append("Log error: " + e.Message);
            }

            sbInofos.Append("\r\n--------------------------------结束[" + DateTime.Now.ToString() + "]--------------------------------" + "\r\n");
            // The argument is a string, so this call resolves to the Log(String) overload and is
            // written under the lock.
            DBLog.Log(sbInofos.ToString());
        }

        /// <summary>
        /// 生成日志
        /// </summary>
        /// <param name="bo">要记录的对象</param>
        public static void LogErrorBO(Object bo)
        {
            // Follows the same steps as Log(Object) but without start and end markers, and labels
            // the type with the prefix below.
            StringBuilder sbInofos = new StringBuilder(@"");

            try
            {
                if (bo != null)
                {
                    Type boType = bo.GetType();
                    sbInofos.Append("传入的XML: " + boType.Name + "\r\n");
                }

                String json = SerializeObject(bo);
                sbInofos.Append(json);
            }
            catch (Exception e)
            {
                sbInofos.Append("Log error: " + e.Message);
            }

            sbInofos.Append("\r\n");
            DBLog.Log(sbInofos.ToString());
        }

        public static string RetureStringToBo(Object bo)
        {
            try
            {
                // Any serialization exception becomes an empty string, which is also what null
                // produces, so callers cannot tell the two cases apart.
                return SerializeObject(bo);
            }
            catch (Exception)
            {
                return "";
            }
        }


        /// <summary>
        /// 获取对象属性值，如果是集合循环对象
        /// </summary>
        public static string GetBOPropertiesValue(Object bo)
        {
            StringBuilder stbPro = new StringBuilder("");

            if (bo != null)
            {
                Type boType = bo.GetType();

                // Each object adds a line that starts with Name=TypeName and continues with
                // Prop=value, pairs; an Order with Id 5 and a null Note string could give
                // \r\nName=Order,Id=5,Note=, before the closing line break.
                stbPro.Append("\r\nName=" + boType.Name + ",");

                //获取对象属性列表，然后循环，对列表的属性，一个一个打印，对集合的属性，递归调用
                PropertyInfo[] propertyInfos = boType.GetProperties();

                object tmpObject = null;
                string strPropertyType = string.Empty;
                foreach (PropertyInfo prop in propertyInfos)
                {
                    strPropertyType = prop.PropertyType.FullName;

                    //索引器（如 string 的 Chars）无法不带索引读取，跳过
                    if (prop.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }

                    //先找寻文本对象
                    tmpObject = prop.GetValue(bo, null);
                    // GetValue runs before the type test, so every public getter but an indexer is
                    // invoked, including on skipped properties.
                    if (prop.PropertyType == typeof(string) || prop.PropertyType == typeof(decimal) || prop.PropertyType == typeof(int) || prop.PropertyType == typeof(double) || prop.PropertyType == typeof(DateTime))
                    {
                        // Only string, decimal, int, double and DateTime values are printed, and
                        // an empty string prints the same as null, as Name=,.
                        if (tmpObject != null && tmpObject.ToString().Length > 0)
                        {
                            stbPro.Append(prop.Name + "=" + tmpObject.ToString() + ",");
                        }
                        else
                        {
                            stbPro.Append(prop.Name + "=,");
                        }
                        continue;
                    }

                    //如果是集合，循环调用
                    if (strPropertyType.IndexOf("System.Collections.Generic") >= 0)
                    {
                        //列表、集合、字典都按枚举顺序取每一项
                        if (tmpObject is System.Collections.IEnumerable)
                        {
                            // Each element is described by a recursive call, so its own Name= line
                            // and any nested collections are appended in enumeration order;
                            // properties of other types, such as bool or a single nested object,
                            // are left out.
                            foreach (Object item in (System.Collections.IEnumerable)tmpObject)
                            {
                                stbPro.Append(GetBOPropertiesValue(item));
                            }
                        }
                    }
                }
            }
            // This is also the whole result when bo is null, so a null collection element adds
            // just a line break.
            stbPro.Append("\r\n");

            return stbPro.ToString();
        }

        /// <summary>
        /// 序列化对象为json文本
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeObject(Object obj)
        {
            var data = string.Empty;
            // Null becomes an empty string rather than the JSON text null.
            if (obj != null)
            {
                data = (JsonConvert.SerializeObject(obj));            
            }
            return data;
        }
        /// <summary>
        /// 将json文本 反序列化成对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string json)
        {
            // Deserialization errors are not caught here and reach the caller.
            return JsonConvert.DeserializeObject<T>(json);            
        }
    }
}
