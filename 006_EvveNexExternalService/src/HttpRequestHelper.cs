using EvveNex.ExternalService.Model;
using System;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Web;
using System.Net;

namespace EvveNex.ExternalService
{
    /// <summary>
    /// Posts JSON to an outside service and turns its JSON reply into a BaseReturn.
    /// </summary>
    public class HttpRequestHelper
    {
        ///  <summary> 
        /// 读取返回信息
        ///  </summary> 
        ///  <param name="requestUrl"> 地址 </param> 
        ///  <param name="jsonStr"> json串 </param> 
        ///  <param name="methodName"> 请求接口名 </param> 
        ///  <returns></returns>

        public string DoRequest(string requestUrl, string jsonStr, string methodName)
        {
            string returnStr = string.Empty;
            // The body is UTF-8, the encoding of JSON, whatever the machine's code page.
            // ContentLength below comes from these same bytes, so the two always agree.
            byte[] postDataArray = Encoding.UTF8.GetBytes(jsonStr);//转换为二进制

            HttpWebRequest request = WebRequest.Create(requestUrl) as HttpWebRequest;
            request.Method = "post";
            request.ContentType = "application/json";
            request.ContentLength = postDataArray.Length;

            Stream stream = null;

            try
            {
                stream = request.GetRequestStream();
            }
            catch (Exception er)
            {

                // If the connection cannot be opened, the exception message is returned in place
                // of a reply body, and callers get a string either way.
                return er.Message;

            }

            //发送二进制数据作为请求体，写入失败时也关闭流
            using (stream)
            {
                stream.Write(postDataArray, 0, postDataArray.Length);
            }
            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;
            }
            catch (WebException WE)
            {
                // A WebException that carries a response, such as an HTTP 500, still yields that
                // body. Without a response this is null and an empty string is returned.
                response = WE.Response as HttpWebResponse;
            }
            catch (Exception e)
            {
                response = null;
                returnStr = e.Message;
            }



            if (response != null)
            {
                //获取响应信息
                StreamReader reader = new StreamReader(response.GetResponseStream());
                string s = reader.ReadToEnd();
                // Closing the response frees its connection for the next request to this host.
                response.Close();

                //对十六进制编码内容解码
                returnStr = System.Web.HttpUtility.UrlDecode(s);

                Console.WriteLine(returnStr);
            }
            return returnStr;

        }


        /// <summary>
        /// Never throws on bad JSON; it returns a BaseReturn whose errMsg holds the parse error.
        /// </summary>
        public static EvveNex.ExternalService.Model.BaseReturn JSONParse(string result)
        {
            EvveNex.ExternalService.Model.BaseReturn baseReturn = new BaseReturn();


            try
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(result)))
                {
                    // DataContractJsonSerializer用于把Json的流转化为C#的类型。  
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(BaseReturn));

                    //ReadObject() 从 XML 文档或流中读取对象。 
                    return (BaseReturn)serializer.ReadObject(ms);
                }

            }
            catch (Exception er)
            {

                baseReturn.errMsg = er.Message;

            }

            return baseReturn;
        }
    }
}
