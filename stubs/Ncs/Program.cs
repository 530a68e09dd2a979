// Stand-in for the NCS SOAP 1.1 web service (namespace "WebService") that InAsnSync, OutAsnSync and
// StockCompare call through the WCF client MethodSoapClient, used because the real NCS cannot be
// had here. It answers WS_INASN_COMPLETE, WS_OUTASN_COMPLETE and WS_STOCK only, document/literal
// wrapped as basicHttpBinding with XmlSerializer sends and reads them. Completion reports are
// checked and kept in a JSON-lines store; stock rows come from a JSON file that a run writes.
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml;
using System.Xml.Linq;

namespace NcsStandIn
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ws = "WebService";
        private static readonly object StoreLock = new object();
        private static readonly JsonSerializerOptions StoreJson = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        private static string storePath = "ncs-store.jsonl";
        private static string stockPath = "ncs-stock.json";

        public static int Main(string[] args)
        {
            int port = 5082;
            for (int i = 0; i < args.Length; i++)
            {
                string? value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port":
                        if (value == null || !int.TryParse(value, out port) || port <= 0 || port > 65535)
                        {
                            return Usage("--port needs a port number.");
                        }
                        i++;
                        break;
                    case "--store":
                        if (string.IsNullOrEmpty(value))
                        {
                            return Usage("--store needs a file.");
                        }
                        storePath = value;
                        i++;
                        break;
                    case "--stock":
                        if (string.IsNullOrEmpty(value))
                        {
                            return Usage("--stock needs a file.");
                        }
                        stockPath = value;
                        i++;
                        break;
                    case "--help":
                    case "-h":
                        return Usage(null);
                    default:
                        return Usage("Unknown argument '" + args[i] + "'.");
                }
            }
            storePath = Path.GetFullPath(storePath);
            stockPath = Path.GetFullPath(stockPath);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                listener.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }

            using var stop = new CancellationTokenSource();
            void OnSignal(PosixSignalContext context)
            {
                context.Cancel = true;
                stop.Cancel();
                listener.Stop();
            }
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, OnSignal);
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, OnSignal);

            Console.Out.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();

            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (stop.IsCancellationRequested)
                {
                    break;
                }
                catch (HttpListenerException e)
                {
                    Console.Error.WriteLine("accept failed: " + e.Message);
                    continue;
                }
                Task.Run(() => Handle(context));
            }
            listener.Close();
            return 0;
        }

        private static void Handle(HttpListenerContext context)
        {
            string operation = "?";
            try
            {
                if (!string.Equals(context.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
                {
                    throw new SoapFault("Client", "only POST is accepted");
                }

                XDocument request;
                try
                {
                    request = XDocument.Load(context.Request.InputStream);
                }
                catch (XmlException e)
                {
                    throw new SoapFault("Client", "request is not XML: " + e.Message);
                }
                XElement operationElement = FindOperation(request, context.Request.Headers["SOAPAction"]);
                operation = operationElement.Name.LocalName;

                XElement result;
                switch (operation)
                {
                    case "WS_INASN_COMPLETE":
                        result = Complete(operationElement, "INASN", "INASN_DF");
                        break;
                    case "WS_OUTASN_COMPLETE":
                        result = Complete(operationElement, "CKQR", "CKQR_DF");
                        break;
                    case "WS_STOCK":
                        result = Stock(operationElement);
                        break;
                    default:
                        throw new SoapFault("Client", "operation " + operation + " is not served");
                }

                var response = new XElement(Ws + (operation + "Response"), result);
                Send(context.Response, 200, Envelope(response));
            }
            catch (SoapFault fault)
            {
                Console.Error.WriteLine(operation + ": fault " + fault.Code + ": " + fault.Message);
                SendFault(context, fault.Code, fault.Message);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(operation + ": failed: " + e);
                SendFault(context, "Server", e.Message);
            }
        }

        /// <summary>
        /// The operation element of a SOAP 1.1 request. The SOAPAction header, when it is set, must
        /// name the same operation as the body.
        /// </summary>
        private static XElement FindOperation(XDocument request, string? soapAction)
        {
            XElement? envelope = request.Root;
            if (envelope == null || envelope.Name != Soap + "Envelope")
            {
                throw new SoapFault("Client", "the root element is not a SOAP 1.1 Envelope");
            }
            XElement? body = envelope.Element(Soap + "Body");
            XElement? operation = body?.Elements().FirstOrDefault();
            if (operation == null)
            {
                throw new SoapFault("Client", "the SOAP Body is empty");
            }
            if (operation.Name.Namespace != Ws)
            {
                throw new SoapFault("Client", "the body element " + operation.Name + " is not in namespace WebService");
            }
            string action = (soapAction ?? "").Trim().Trim('"');
            if (action.Length > 0 && action != "WebService/" + operation.Name.LocalName)
            {
                throw new SoapFault("Client", "SOAPAction " + action + " does not match the body element " + operation.Name.LocalName);
            }
            return operation;
        }

        /// <summary>
        /// WS_INASN_COMPLETE / WS_OUTASN_COMPLETE: checks every document of the list and, when all
        /// pass, keeps them in the store. Answers a ReMsg (Code "1" accepted, "0" refused).
        /// </summary>
        private static XElement Complete(XElement operation, string documentName, string lineName)
        {
            string resultName = operation.Name.LocalName + "Result";
            XElement? list = operation.Element(Ws + "list");
            List<XElement> documents = list == null ? new List<XElement>() : list.Elements().ToList();
            var problems = new List<string>();
            var numbers = new List<string>();
            if (documents.Count == 0)
            {
                problems.Add("the list holds no " + documentName);
            }
            for (int i = 0; i < documents.Count; i++)
            {
                XElement document = documents[i];
                string label = documentName + " " + (i + 1);
                if (document.Name != Ws + documentName)
                {
                    problems.Add(label + ": unexpected element " + document.Name.LocalName);
                    continue;
                }
                string number = ((string?)document.Element(Ws + "WMSNO") ?? "").Trim();
                if (number.Length == 0)
                {
                    problems.Add(label + ": WMSNO is missing");
                }
                else
                {
                    label += " (" + number + ")";
                    numbers.Add(number);
                }
                List<XElement> lines = document.Element(Ws + "Detaile")?.Elements(Ws + lineName).ToList() ?? new List<XElement>();
                if (lines.Count == 0)
                {
                    problems.Add(label + ": Detaile holds no " + lineName);
                }
            }

            if (problems.Count > 0)
            {
                string refusal = string.Join("; ", problems);
                Console.Error.WriteLine(operation.Name.LocalName + ": refused: " + refusal);
                return ReMsg(resultName, "0", refusal);
            }

            lock (StoreLock)
            {
                var text = new StringBuilder();
                string receivedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                foreach (XElement document in documents)
                {
                    var entry = new JsonObject
                    {
                        ["receivedAt"] = receivedAt,
                        ["operation"] = operation.Name.LocalName,
                        ["document"] = ToJson(document),
                    };
                    text.Append(entry.ToJsonString(StoreJson)).Append('\n');
                }
                File.AppendAllText(storePath, text.ToString(), new UTF8Encoding(false));
            }
            string message = "received " + documents.Count + " " + documentName + ": " + string.Join(", ", numbers);
            Console.Error.WriteLine(operation.Name.LocalName + ": " + message);
            return ReMsg(resultName, "1", message);
        }

        /// <summary>A document as JSON: its fields as strings, as sent; Detaile as an array of lines.</summary>
        private static JsonObject ToJson(XElement element)
        {
            var json = new JsonObject();
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name == "Detaile")
                {
                    var lines = new JsonArray();
                    foreach (XElement line in child.Elements())
                    {
                        lines.Add(ToJson(line));
                    }
                    json[name] = lines;
                }
                else
                {
                    json[name] = child.Value;
                }
            }
            return json;
        }

        private static XElement ReMsg(string resultName, string code, string message)
        {
            return new XElement(Ws + resultName,
                new XElement(Ws + "Code", code),
                new XElement(Ws + "Message", message));
        }

        /// <summary>
        /// WS_STOCK(Whscode, ItemCode): the rows of the stock file for that warehouse and item, or
        /// for every item of the warehouse when ItemCode is empty or absent.
        /// </summary>
        private static XElement Stock(XElement operation)
        {
            string warehouse = ((string?)operation.Element(Ws + "Whscode") ?? "").Trim();
            string item = ((string?)operation.Element(Ws + "ItemCode") ?? "").Trim();
            if (warehouse.Length == 0)
            {
                throw new SoapFault("Client", "Whscode is required");
            }

            var result = new XElement(Ws + "WS_STOCKResult");
            int count = 0;
            foreach (StockRow row in ReadStock())
            {
                if (row.Whscode != warehouse || (item.Length > 0 && row.ItemCode != item))
                {
                    continue;
                }
                result.Add(new XElement(Ws + "Repertory",
                    new XElement(Ws + "ItemCode", row.ItemCode),
                    new XElement(Ws + "ItemName", row.ItemName),
                    new XElement(Ws + "Whscode", row.Whscode),
                    new XElement(Ws + "SAPQty", row.SAPQty.ToString(CultureInfo.InvariantCulture)),
                    new XElement(Ws + "Msg", row.Msg ?? "")));
                count++;
            }
            Console.Error.WriteLine("WS_STOCK(" + warehouse + ", " + (item.Length > 0 ? item : "all items") + "): " + count + " row(s)");
            return result;
        }

        /// <summary>The stock file, read anew at each request; no file means no rows.</summary>
        private static List<StockRow> ReadStock()
        {
            if (!File.Exists(stockPath))
            {
                return new List<StockRow>();
            }
            try
            {
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
                };
                return JsonSerializer.Deserialize<List<StockRow>>(File.ReadAllText(stockPath), options) ?? new List<StockRow>();
            }
            catch (JsonException e)
            {
                throw new SoapFault("Server", "stock file " + stockPath + " is not a JSON array of rows: " + e.Message);
            }
        }

        private static XDocument Envelope(XElement content)
        {
            return new XDocument(
                new XElement(Soap + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                    new XElement(Soap + "Body", content)));
        }

        private static void SendFault(HttpListenerContext context, string code, string message)
        {
            try
            {
                var fault = new XElement(Soap + "Fault",
                    new XElement("faultcode", "soap:" + code),
                    new XElement("faultstring", message));
                Send(context.Response, 500, Envelope(fault));
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        private static void Send(HttpListenerResponse response, int status, XDocument document)
        {
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
                using (XmlWriter writer = XmlWriter.Create(buffer, settings))
                {
                    document.Save(writer);
                }
                bytes = buffer.ToArray();
            }
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static int Usage(string? error)
        {
            if (error != null)
            {
                Console.Error.WriteLine(error);
            }
            Console.Error.WriteLine(
                "usage: NcsStandIn [--port N] [--store FILE] [--stock FILE]\n" +
                "  --port N      TCP port on 127.0.0.1 (default 5082)\n" +
                "  --store FILE  JSON-lines file the accepted completion reports are added to (default ncs-store.jsonl)\n" +
                "  --stock FILE  JSON array of {Whscode, ItemCode, ItemName, SAPQty} read at each WS_STOCK (default ncs-stock.json)");
            return error == null ? 0 : 2;
        }

        private sealed class StockRow
        {
            public string? Whscode { get; set; }

            public string? ItemCode { get; set; }

            public string? ItemName { get; set; }

            public decimal SAPQty { get; set; }

            public string? Msg { get; set; }
        }

        private sealed class SoapFault : Exception
        {
            public SoapFault(string code, string message)
                : base(message)
            {
                Code = code;
            }

            public string Code { get; }
        }
    }
}
