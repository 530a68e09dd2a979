using System;
using System.Text;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using System.Web;


namespace EvveNex.ASRS.Business.Tools
{
    public static class WebPageExtension
    {
        public static bool IsDecimal(this string str)
        {
            decimal result;
            bool flag = false;
            if (decimal.TryParse(str, out result))
            {
                flag = true;
            }
            return flag;
        }

        public static bool IsNullOrEmpty(this string str)
        {
            bool flag = false;
            if (string.IsNullOrEmpty(str))
            {
                flag = true;
            }
            return flag;
        }

        public static string SerializeObject(object obj)
        {
            string jsonContact = string.Empty;
            if (obj != null)
            {
                jsonContact = JsonConvert.SerializeObject(obj);
            }
            return jsonContact;
        }

        public static T DeserializeObject<T>(string json)
        {
            T dtReturn = JsonConvert.DeserializeObject<T>(json);
            return dtReturn;
        }

        public static string ExecuteGetUrl(string postUrl)
        {

            var request = (HttpWebRequest)WebRequest.Create(postUrl);
            request.ContentType = "application/x-www-form-urlencoded";

            Encoding encoding = Encoding.UTF8;

            request.Method = "get";

            using (var response = request.GetResponse() as HttpWebResponse)
            {
                StreamReader sreader = new StreamReader(response.GetResponseStream());
                string str = sreader.ReadToEnd();

                string str1 = HttpUtility.UrlDecode(str);
                Console.WriteLine(str1);
                return str1;
            }
        }
    }

   
}
