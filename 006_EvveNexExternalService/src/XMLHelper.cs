/*
 * Builds XML request envelopes that carry SQL text, posts them to the configured ERP address, and
 * pulls values out of XML replies. The count alias in processCountXML's statements is the element
 * GetCountInfo reads, and the 1-based inclusive ranges from GetGroupByCount match the RowId bounds
 * processXML pages by; processXMLNew instead selects the next batch of lines changed after a given
 * time. Every envelope takes its sender from a static field read once from configuration, and text
 * spliced into SQL literals passes through EscapeSql or EscapeSqlList first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Configuration;
using System.Net;
using System.IO;
using System.Web;

namespace EvveNex.ExternalService
{
    public class XMLHelper
    {
        /// <summary>
        /// Read once when the class is first used; a missing sender or ERPURL key throws during
        /// type initialization, and then no member of the class can be used.
        /// </summary>
        public static string sender = System.Configuration.ConfigurationManager.AppSettings["sender"].ToString();
        public static string ERPURL = System.Configuration.ConfigurationManager.AppSettings["ERPURL"].ToString();
        
        /// <summary>
        /// srvver and srvcode are fixed whatever status says; GetXMLInfo on the status or
        /// description element strips the added quotes again.
        /// </summary>
        public static string ReturnMSG(string requestId, string status, string msg)
        {
            // requestId is not used. status and msg end up wrapped in literal quote characters
            // inside the elements; both are XML-escaped, so a message holding < or & still parses.
            string returnXML = string.Format("<response><srvver>2.0</srvver><srvcode>000</srvcode><payload><param key=\"std_data\" type=\"xml\"><data_response><execution><status>\"{0}\"</status>  <description>\"{1}\"</description>= /></execution></data_response></param></payload></response>", System.Security.SecurityElement.Escape(status), System.Security.SecurityElement.Escape(msg));
            return returnXML;
        }

        /// <summary>
        /// Returns every element named Query at any depth, in document order. Text that is not XML
        /// gives null rather than an empty sequence, so callers must check for null before
        /// enumerating.
        /// </summary>
        public static IEnumerable<XElement> GetMainRows_U8(string xml)
        {
            IEnumerable<XElement> mainrows;
            try
            {
                XElement xmlParse = XElement.Parse(xml);
                mainrows = from mainrow in xmlParse.Descendants("Query")
                           select mainrow;
                return mainrows;

            }
            catch
            {
                mainrows = null;
                return mainrows;
            }
        }

        /// <summary>
        /// Reads the first count element anywhere in the reply. A missing element, text that is not
        /// an integer, or text that is not XML all give 0, so 0 cannot be told apart from a
        /// failure.
        /// </summary>
        public static int GetCountInfo(string xml)
        {
            int count = 0;
            try
            {
                XElement xmlParse = XElement.Parse(xml);
                count = int.Parse((from item in xmlParse.Descendants("count")
                                   select item).FirstOrDefault().Value);
                return count;

            }
            catch
            {
                count = 0;
                return count;
            }
        }

        /// <summary>
        /// Takes the text of the first element with the given name, including the text of its
        /// children, and removes every double-quote character, so a status that ReturnMSG wrote as
        /// "ok" reads back as ok.
        /// </summary>
        public static string GetXMLInfo(string xml, string name)
        {
            string value = "";
            try
            {
                XElement xmlParse = XElement.Parse(xml);
                string strvalue = (from item in xmlParse.Descendants(name)
                                   select item).FirstOrDefault().Value;
                value = strvalue.Replace("\"", "");
                return value;

            }
            catch
            {
                // On any failure (no such element, or text that is not XML) the value is empty.
                value = "";
                return value;
            }
        }

        /// <summary>
        /// Posts xml as UTF-8 to ERPURL and returns the reply; the body is the XML text itself,
        /// sent under the form-urlencoded content type. If the request stream cannot be opened the
        /// result is null, while an error from GetResponse is not caught here and reaches the
        /// caller.
        /// </summary>
        public static string GetERPXML(string xml)
        {
            string url = ERPURL;

            // ContentLength comes from these same bytes, so it counts UTF-8 bytes, not characters.
            var bs = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(xml);

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "post";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength =  bs.Length;

            Stream stream = null;

            try
            {
                stream = request.GetRequestStream();
            }
            catch 
            {
                return null;
            }

            //发送二进制数据作为请求体，写入失败时也关闭流
            using (stream)
            {
                stream.Write(bs, 0, bs.Length);
            }


            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                //获取响应信息
                StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.GetEncoding("UTF-8"));
                // The reply is read as UTF-8 and then URL-decoded, so percent sequences become
                // characters and each plus sign becomes a space, even in replies that were never
                // encoded.
                string s = reader.ReadToEnd();

                //对十六进制编码内容解码
                 string returnStr = HttpUtility.UrlDecode(s);

                 return returnStr;
            }
     

        }

        /// <summary>
        /// Splits rows 1..count into 1-based inclusive ranges of rptcount. Example: count 25 and
        /// rptcount 10 give 1-10, 11-20, 21-25; an exact multiple such as count 20 gives 1-10, 11-20.
        /// rptcount 0 throws DivideByZeroException.
        /// </summary>
        public static void GetGroupByCount(int count, int rptcount, out int[] start, out int[] end)
         {
            int gcount = (count + rptcount - 1) / rptcount;
            List<int> startlist = new List<int>();
            List<int> endlist = new List<int>();
            // Every group but the last is full: group i runs from rptcount*i+1 to rptcount*(i+1).
            for (int i = 0; i < gcount-1; i++)
            {
                startlist.Add(rptcount*i+1);
                endlist.Add(rptcount*(i+1));
            }
            // The last group is added after the loop and always ends at count, so the arrays are
            // never empty; count 0 yields the single pair 1 - rptcount and 0.
            startlist.Add(rptcount * (gcount - 1) + 1);
            endlist.Add(count);

            start = startlist.ToArray();
            end = endlist.ToArray();
        }

        /// <summary>
        /// Puts the child elements of both roots under a new root element, grouped by name in order
        /// of first appearance; the two original root names are dropped. Union compares XElement by
        /// reference and the trees are parsed separately, so no element is removed as a duplicate.
        /// For children Query, count and Query the result holds Query, Query, count. Input that is
        /// not XML throws.
        /// </summary>
        public static string UnionXML(string xml1, string xml2)
        {
            var xml_union = from e in XElement.Parse(xml1).Elements().Union(XElement.Parse(xml2).Elements())
                            group e by e.Name into g
                            select g;
            // Each group is a sequence of elements, and the XElement constructor adds a sequence's
            // items one by one, so the groups are flattened rather than nested.
            XDocument doc_union = new XDocument(new XElement("root", xml_union));
            return doc_union.ToString();
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its surrounding quoted SQL literal:
        /// a'b becomes a''b. Null stays null, which concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma list into the quoted items of an SQL IN list. Each item is trimmed of
        /// spaces, then of surrounding single quotes, then escaped and quoted: 101, '102' becomes
        /// '101','102'. An empty string gives '' and null stays null.
        /// </summary>
        private static string EscapeSqlList(string value)
        {
            if (value == null)
            {
                return null;
            }
            return string.Join(",", value.Split(',').Select(v => "'" + EscapeSql(v.Trim().Trim('\'')) + "'"));
        }

        /// <summary>
        /// Wraps one SQL statement chosen by caseName in the request envelope. With needpage the
        /// rows are numbered by code and only RowId start to end, both inclusive, are selected;
        /// without it the full set is returned. cinvType is not used, and an unknown caseName gives
        /// an sql element with a blank value.
        /// </summary>
        public static string processXML(string caseName,int start,int end,bool needpage,string ddate,string cWhCode,string cinvType)
        {
            // Only ddate and cWhCode are spliced into quoted literals, so they are escaped first;
            // start and end are integers.
            ddate = EscapeSql(ddate);
            cWhCode = EscapeSql(cWhCode);
            string str = "";
            string xml = " <?xml version=\"1.0\" encoding=\"utf-8\"?> <ufinterface sender=\""+sender+ "\" receiver=\"u8\" roottag=\"sqlexe\" docid=\"\" proc=\"Query\" codeexchanged=\"N\" exportneedexch=\"N\" paginate=\"0\" display=\"\" family=\"\" timestamp=\"\" version=\"2.0\">";
            if (needpage)
            {
                switch (caseName)
                {
                    case "WS_CUSTOMER_U8":
                        // A customer counts as changed when either its modify date or its creation
                        // time is at or after ddate.
                        str = "<sql value=\"SELECT * from (select ROW_NUMBER() OVER(order BY cCusCode ) AS RowId,cCusCode,cCusName,cCusMnemCode,bCusState from customer where (dModifyDate >= '" + ddate + "' or dCusCreateDatetime > = '" + ddate + "')) t where t.RowId between " + start.ToString() + " and " + end.ToString() + " \"></sql>";
                        break;
                    case "WS_MATERIAL_U8":
                        str = "<sql value=\"SELECT * from (select ROW_NUMBER() OVER(order BY cInvCode ) AS RowId,cInvCode,cInvName,cInvStd,cInvCCode,fLength,fWidth,fHeight,fGrossW,iVolume,cInvMnemCode,cVUnit,cInvDefine4,cInvDefine13 from inventory where dModifyDate >= '" + ddate + "') t where t.RowId between " + start.ToString() + " and " + end.ToString() + " \"></sql>";
                        break;
                    case "WS_STOCK_U8":
                        // Quantities are summed per warehouse and item with null counted as 0, so
                        // each item appears once for the given warehouse.
                        str = "<sql value=\"SELECT * from (select ROW_NUMBER() OVER(order BY cInvCode ) AS RowId,cWhCode,cInvCode,SUM(ISNULL(iQuantity,0)) AS iQuantity from CurrentStock where cWhCode = '" + cWhCode + "' GROUP BY cWhCode,cInvCode) t where t.RowId between " + start.ToString() + " and " + end.ToString() + " \"></sql>";
                        break;
                    default:
                        str = "<sql value=\" \"></sql>";
                        break;
                }
            }
            else
            {
                switch (caseName)
                {
                    case "WS_CUSTOMER_U8":
                        str = "<sql value=\"SELECT cCusCode,cCusName,cCusMnemCode,bCusState from customer where (dModifyDate >= '" + ddate + "' or dCusCreateDatetime > = '" + ddate + "') \"></sql>";
                        break;
                    case "WS_MATERIAL_U8":
                        str = "<sql value=\"SELECT cInvCode,cInvName,cInvStd,cInvCCode,fLength,fWidth,fHeight,fGrossW,iVolume,cInvMnemCode,cVUnit,cInvDefine4,cInvDefine13 from inventory where  dModifyDate >= '" + ddate + "' \"></sql>";
                        break;
                    case "WS_STOCK_U8":
                        str = "<sql value=\"SELECT cWhCode,cInvCode,SUM(ISNULL(iQuantity,0)) AS iQuantity from CurrentStock where cWhCode = '" + cWhCode + "' GROUP BY cWhCode,cInvCode \"></sql>";
                        break;
                    default:
                        str = "<sql value=\" \"></sql>";
                        break;
                }
            }
            xml += str;
            xml += "</ufinterface> ";
            return xml;
        }

        /// <summary>
        /// Builds the count request that pairs with processXML: same case names and filters, but
        /// each statement returns one row with a column named count. cinvType is not used.
        /// </summary>
        public static string processCountXML(string caseName,  string ddate, string cWhCode, string cinvType)
        {
            ddate = EscapeSql(ddate);
            cWhCode = EscapeSql(cWhCode);
            string str = "";
            string xml = " <?xml version=\"1.0\" encoding=\"utf-8\"?> <ufinterface sender=\"" + sender + "\" receiver=\"u8\" roottag=\"sqlexe\" docid=\"\" proc=\"Query\" codeexchanged=\"N\" exportneedexch=\"N\" paginate=\"0\" display=\"\" family=\"\" timestamp=\"\" version=\"2.0\">";
            switch (caseName)
            {
                case "WS_CUSTOMER_U8":
                    str = "<sql value=\"SELECT COUNT(1) AS count from customer where (dModifyDate >= '" + ddate + "' or dCusCreateDatetime > = '" + ddate + "') \"></sql>";
                            break;
                case "WS_MATERIAL_U8":
                    str = "<sql value=\"SELECT COUNT(1) AS count from inventory where dModifyDate >= '" + ddate + "' \"></sql>";
                    break;
                case "WS_STOCK_U8":
                    // Counts warehouse and item pairs, the rows the grouped stock query returns.
                    str = "<sql value=\"SELECT COUNT(1) AS count from (select cInvCode from CurrentStock where cWhCode = '" + cWhCode + "' GROUP BY cWhCode,cInvCode) t \"></sql>";
                    break;
                default:
                    str = "<sql value=\" \"></sql>";
                    break;
            }
            xml += str;
            xml += "</ufinterface> ";
            return xml;
        }

        /// <summary>
        /// Returns the first maxno lines changed after ddate, oldest first, and any further lines
        /// with the same time as the last of them, so the last row carries the latest time in the
        /// batch.
        /// </summary>
        public static string processXMLNew(string caseName, int maxno, bool needpage, string ddate, string cWhCode, string cinvType, string cRdCode)
        {
            // needpage and cinvType are not used; cRdCode may hold several codes separated by
            // commas, which EscapeSqlList turns into the quoted items of the IN list.
            ddate = EscapeSql(ddate);
            cWhCode = EscapeSql(cWhCode);
            cRdCode = EscapeSqlList(cRdCode);
            string str = "";
            string xml = " <?xml version=\"1.0\" encoding=\"utf-8\"?> <ufinterface sender=\"" + sender + "\" receiver=\"u8\" roottag=\"sqlexe\" docid=\"\" proc=\"Query\" codeexchanged=\"N\" exportneedexch=\"N\" paginate=\"0\" display=\"\" family=\"\" timestamp=\"\" version=\"2.0\">";
            switch (caseName)
            {
                case "WS_PDTINASN_U8":
                    // Lastupdatetime is the modify time when it is not earlier than the verify
                    // time, otherwise the verify time; a null modify time also falls back to the
                    // verify time. The test is strict, so a row stamped exactly at ddate is
                    // skipped; WITH TIES returns every line that shares the last row's time, so
                    // a batch never ends inside one time and the strict test loses no line.
                    str = "<sql value=\"SELECT TOP " + maxno + " WITH TIES ROW_NUMBER() over (order by t.Lastupdatetime asc ) AS row,* FROM (select  a.cRdCode,a.dnverifytime,a.dnmodifytime,a.ID,a.cWhCode,a.cCode,a.cVouchType,a.cCusCode,b.cInvCode,b.iQuantity,b.cBVencode,b.csocode,b.irowno,  case when a.dnmodifytime is null then a.dnverifytime        when DATEDIFF(SECOND,a.dnverifytime,a.dnmodifytime)>=0 then a.dnmodifytime       else a.dnverifytime END AS 'Lastupdatetime'   from RdRecord10 a JOIN rdRecords10 b ON a.ID = b.ID where a.cWhCode = '" + cWhCode + "' and a.cRdCode in (" + cRdCode + ") ) t where t.Lastupdatetime > '" + ddate + "' order by t.Lastupdatetime asc\"></sql>";
                    break;
                // Same statement as the case above, run against the RdRecord08 and rdRecords08
                // header and line tables; the cases below differ only in the table number, 32 and
                // 09.
                case "WS_OTHERINASN_U8":
                    str = "<sql value=\"SELECT TOP " + maxno + " WITH TIES ROW_NUMBER() over (order by t.Lastupdatetime asc ) AS row,* FROM (select  a.cRdCode,a.dnverifytime,a.dnmodifytime,a.ID,a.cWhCode,a.cCode,a.cVouchType,a.cCusCode,b.cInvCode,b.iQuantity,b.cBVencode,b.csocode,b.irowno,  case when a.dnmodifytime is null then a.dnverifytime        when DATEDIFF(SECOND,a.dnverifytime,a.dnmodifytime)>=0 then a.dnmodifytime       else a.dnverifytime END AS 'Lastupdatetime'   from RdRecord08 a JOIN rdRecords08 b ON a.ID = b.ID where a.cWhCode = '" + cWhCode + "' and a.cRdCode in (" + cRdCode + ") ) t where t.Lastupdatetime > '" + ddate + "'  order by t.Lastupdatetime asc\"></sql>";
                    break;
                case "WS_SALESOUTASN_U8":
                    str = "<sql value=\"SELECT TOP " + maxno + " WITH TIES ROW_NUMBER() over (order by t.Lastupdatetime asc ) AS row,* FROM (select  a.cRdCode,a.dnverifytime,a.dnmodifytime,a.ID,a.cWhCode,a.cCode,a.cVouchType,a.cCusCode,b.cInvCode,b.iQuantity,b.cBVencode,b.csocode,b.irowno,  case when a.dnmodifytime is null then a.dnverifytime        when DATEDIFF(SECOND,a.dnverifytime,a.dnmodifytime)>=0 then a.dnmodifytime       else a.dnverifytime END AS 'Lastupdatetime'   from RdRecord32 a JOIN rdRecords32 b ON a.ID = b.ID where a.cWhCode = '" + cWhCode + "' and a.cRdCode in (" + cRdCode + ") ) t where t.Lastupdatetime > '" + ddate + "' order by t.Lastupdatetime asc\"></sql>";
                    break;
                case "WS_OTHEROUTASN_U8":
                    str = "<sql value=\"SELECT TOP " + maxno + " WITH TIES ROW_NUMBER() over (order by t.Lastupdatetime asc ) AS row,* FROM (select  a.cRdCode,a.dnverifytime,a.dnmodifytime,a.ID,a.cWhCode,a.cCode,a.cVouchType,a.cCusCode,b.cInvCode,b.iQuantity,b.cBVencode,b.csocode,b.irowno,  case when a.dnmodifytime is null then a.dnverifytime        when DATEDIFF(SECOND,a.dnverifytime,a.dnmodifytime)>=0 then a.dnmodifytime       else a.dnverifytime END AS 'Lastupdatetime'   from RdRecord09 a JOIN rdRecords09 b ON a.ID = b.ID where a.cWhCode = '" + cWhCode + "' and a.cRdCode in (" + cRdCode + ") ) t where t.Lastupdatetime > '" + ddate + "' order by t.Lastupdatetime asc\"></sql>";
                    break;
                default:
                    str = "<sql value=\" \"></sql>";
                    break;
            }
            xml += str;
            xml += "</ufinterface> ";
            return xml;
        }

        /// <summary>
        /// Picks a format from the length of strdate alone: 25 characters fit a date, T, a time and
        /// a +hh:mm offset, and 27, 28 and 29 add a dot with one, two or three fraction digits. Any
        /// other length gives an empty format, and a null strdate throws.
        /// </summary>
        public static void GetDateFormat(string strdate, out string strdateformat)
        {
            strdateformat = "";
            int datelenght = 0;
            datelenght = strdate.Length;
            switch (datelenght)
            {
                case 25:
                    strdateformat = "yyyy-MM-ddTHH:mm:sszzz";
                    break;
                case 27:
                    strdateformat = "yyyy-MM-ddTHH:mm:ss.fzzz";
                    break;
                case 28:
                    strdateformat = "yyyy-MM-ddTHH:mm:ss.ffzzz";
                    break;
                case 29:
                    strdateformat = "yyyy-MM-ddTHH:mm:ss.fffzzz";
                    break;
                default:
                    strdateformat = "";
                    break;
            }
        }

        /// <summary>
        /// Keeps the text before the first space with every T turned into a space, so a value
        /// shaped as date, T, time, space, offset becomes date and time separated by a space. Text
        /// with no space gives an empty result.
        /// </summary>
        public static void GetDateFormat1(string strdate, out string strdateformat)
        {
            strdateformat = "";
            if(strdate.Contains(" "))
            {
                strdateformat = strdate.Split(' ')[0].Replace("T", " ");
            }
        }
    }
}
