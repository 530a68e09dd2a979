// Stand-in for the WCS crane-control command API (AppSettings WCSAPI), used because the real WCS,
// which drives the stacker cranes, cannot be had here. It takes the SendCommandBO JSON that
// SendASRSCommand posts, records every accepted command in a JSON-lines file and answers in the
// BaseReturn shape ({"success":..,"errCode":..,"errMsg":..}) that HttpRequestHelper.JSONParse reads.
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WcsStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5081;
            string storePath = "wcs-commands.jsonl";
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
                    case "--help":
                    case "-h":
                        return Usage(null);
                    default:
                        return Usage("Unknown argument '" + args[i] + "'.");
                }
            }

            CommandStore store;
            try
            {
                store = new CommandStore(Path.GetFullPath(storePath));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot load store " + storePath + ": " + e.Message);
                return 1;
            }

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
                Task.Run(() => Handle(context, store));
            }
            listener.Close();
            return 0;
        }

        private static void Handle(HttpListenerContext context, CommandStore store)
        {
            try
            {
                Reply reply;
                // HttpRequestHelper sets the method as "post" (lower case), so the case is ignored.
                if (!string.Equals(context.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
                {
                    reply = new Reply(405, false, "E405", "only POST is accepted");
                }
                else
                {
                    byte[] body;
                    using (var buffer = new MemoryStream())
                    {
                        context.Request.InputStream.CopyTo(buffer);
                        body = buffer.ToArray();
                    }
                    // The client writes the body in UTF-8, and the JSON itself is ASCII apart from
                    // the values.
                    reply = Accept(Encoding.UTF8.GetString(body), store);
                }
                Console.Error.WriteLine(context.Request.HttpMethod + " " + context.Request.RawUrl + " -> "
                    + (reply.Success ? "success" : reply.ErrCode + " " + reply.ErrMsg));
                Send(context.Response, reply);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("request failed: " + e);
                try
                {
                    Send(context.Response, new Reply(500, false, "E500", "stand-in error: " + e.Message));
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        /// <summary>Checks one posted command and records it when it is accepted.</summary>
        private static Reply Accept(string json, CommandStore store)
        {
            JsonObject? command;
            try
            {
                command = JsonNode.Parse(json) as JsonObject;
            }
            catch (JsonException e)
            {
                return new Reply(400, false, "E001", "body is not JSON: " + e.Message);
            }
            if (command == null)
            {
                return new Reply(400, false, "E001", "body is not a JSON object");
            }

            string taskNo = ReadString(command, "taskNo");
            if (taskNo.Length == 0)
            {
                return new Reply(200, false, "E002", "command has no taskNo");
            }
            if (!store.TryAdd(taskNo, command))
            {
                return new Reply(200, false, "E003", "taskNo " + taskNo + " was already received");
            }
            return new Reply(200, true, "", "");
        }

        /// <summary>A string or number property as text; empty when it is missing or null.</summary>
        private static string ReadString(JsonObject command, string name)
        {
            JsonNode? node = command[name];
            if (node is JsonValue value)
            {
                if (value.TryGetValue(out string? text))
                {
                    return text.Trim();
                }
                return value.ToJsonString();
            }
            return "";
        }

        private static void Send(HttpListenerResponse response, Reply reply)
        {
            var body = new JsonObject
            {
                ["success"] = reply.Success,
                ["errCode"] = reply.ErrCode,
                ["errMsg"] = reply.ErrMsg,
            };
            // The client URL-decodes the reply before parsing it. The default encoder already
            // writes '+' as \u002B; '%' is written as \u0025 too, so the decoding changes nothing.
            string text = body.ToJsonString().Replace("%", "\\u0025");
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = reply.Status;
            response.ContentType = "application/json; charset=utf-8";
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
                "usage: WcsStandIn [--port N] [--store FILE]\n" +
                "  --port N      TCP port on 127.0.0.1 (default 5081)\n" +
                "  --store FILE  JSON-lines file of received commands, loaded at start (default wcs-commands.jsonl)");
            return error == null ? 0 : 2;
        }

        private sealed record Reply(int Status, bool Success, string ErrCode, string ErrMsg);
    }

    /// <summary>
    /// The commands received so far, one JSON line each in the store file. The task numbers are
    /// loaded at start, so a task number stays taken across restarts.
    /// </summary>
    public sealed class CommandStore
    {
        private readonly string path;
        private readonly HashSet<string> taskNumbers = new HashSet<string>(StringComparer.Ordinal);
        private readonly object gate = new object();

        public CommandStore(string path)
        {
            this.path = path;
            if (!File.Exists(path))
            {
                return;
            }
            int lineNumber = 0;
            foreach (string line in File.ReadLines(path))
            {
                lineNumber++;
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                JsonObject? entry = JsonNode.Parse(line) as JsonObject;
                string? taskNo = entry?["command"]?["taskNo"]?.GetValue<string>();
                if (string.IsNullOrEmpty(taskNo))
                {
                    throw new InvalidDataException("line " + lineNumber + " has no command.taskNo");
                }
                taskNumbers.Add(taskNo);
            }
        }

        /// <summary>Records the command unless its task number is already held.</summary>
        public bool TryAdd(string taskNo, JsonObject command)
        {
            lock (gate)
            {
                if (taskNumbers.Contains(taskNo))
                {
                    return false;
                }
                var copy = (JsonObject)command.DeepClone();
                copy["taskNo"] = taskNo;
                var entry = new JsonObject
                {
                    ["receivedAt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    ["command"] = copy,
                };
                var options = new JsonSerializerOptions
                {
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                };
                File.AppendAllText(path, entry.ToJsonString(options) + "\n", new UTF8Encoding(false));
                taskNumbers.Add(taskNo);
                return true;
            }
        }
    }
}
