/*
 * Offers string extension checks, JSON conversion through Json.NET, and a helper that fetches a
 * URL with HTTP GET and returns its URL-decoded body. The helpers share no state and can be called
 * in any order.
 */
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
        /// <summary>
        /// Parses with the current culture's rules; null or non-numeric text gives false, and the
        /// parsed value is discarded.
        /// </summary>
        public static bool IsDecimal(this string str)
        {
            decimal result;
            bool isDecimal = false;
            if (decimal.TryParse(str, out result))
            {
                isDecimal = true;
            }
            return isDecimal;
        }

        /// <summary>
        /// Because this is an extension method, it can be called on a null reference:
        /// s.IsNullOrEmpty() with s null returns true.
        /// </summary>
        public static bool IsNullOrEmpty(this string str)
        {
            bool isEmpty = false;
            if (string.IsNullOrEmpty(str))
            {
                isEmpty = true;
            }
            return isEmpty;
        }

        /// <summary>
        /// A null object gives an empty string rather than the JSON text null.
        /// </summary>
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
            return JsonConvert.DeserializeObject<T>(json);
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
                string responseText = sreader.ReadToEnd();

                // The whole body is URL-decoded, so "+" becomes a space and %XX sequences become
                // characters. The decoded text is also written to the console before it is
                // returned.
                string decodedText = HttpUtility.UrlDecode(responseText);
                Console.WriteLine(decodedText);
                return decodedText;
            }
        }
    }

   
}
