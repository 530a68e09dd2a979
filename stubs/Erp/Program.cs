// Part of the stand-in for the ERP's (U8) EAI interface, used because the ERP can't be had here.
// Starts the stand-in: reads the command line, serves HTTP on 127.0.0.1 and stops on SIGTERM or Ctrl+C.
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace ErpStandIn
{
    public static class Program
    {
        private const string DefaultConnection =
            "Data Source=127.0.0.1,1433;Initial Catalog=UFDATA;User ID=sa;Password=sa;Encrypt=false";

        private static readonly object LogLock = new object();

        public static int Main(string[] args)
        {
            int port = 8090;
            string connection = DefaultConnection;

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                string? value = i + 1 < args.Length ? args[i + 1] : null;
                switch (arg)
                {
                    case "--port":
                        if (value == null
                            || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out port)
                            || port < 1 || port > 65535)
                        {
                            return Usage("--port needs a port number (1-65535).");
                        }
                        i++;
                        break;
                    case "--connection":
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            return Usage("--connection needs a connection string.");
                        }
                        connection = value;
                        i++;
                        break;
                    case "--help":
                    case "-h":
                        return Usage(null);
                    default:
                        return Usage("Unknown argument '" + arg + "'.");
                }
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            try
            {
                listener.Start();
            }
            catch (Exception e)
            {
                Log("cannot listen on 127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + ": " + e.Message);
                return 1;
            }

            var stopping = new CancellationTokenSource();
            using PosixSignalRegistration onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
            {
                context.Cancel = true;
                stopping.Cancel();
            });
            using PosixSignalRegistration onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, context =>
            {
                context.Cancel = true;
                stopping.Cancel();
            });

            var handler = new EaiHandler(connection);
            Console.WriteLine("listening on 127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture));
            Console.Out.Flush();

            ServeAsync(listener, handler, stopping.Token).GetAwaiter().GetResult();

            Log("stopped");
            return 0;
        }

        private static async Task ServeAsync(HttpListener listener, EaiHandler handler, CancellationToken stopping)
        {
            var running = new List<Task>();
            while (!stopping.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().WaitAsync(stopping);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (HttpListenerException e)
                {
                    Log("listener error: " + e.Message);
                    continue;
                }

                running.RemoveAll(task => task.IsCompleted);
                running.Add(Task.Run(() => HandleAsync(context, handler)));
            }

            // Lets answers under way finish for a moment before the listener closes.
            await Task.WhenAny(Task.WhenAll(running), Task.Delay(TimeSpan.FromSeconds(5)));
            listener.Stop();
            listener.Close();
        }

        private static async Task HandleAsync(HttpListenerContext context, EaiHandler handler)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                // The project's client writes the method in lower case ("post"); any case is taken.
                if (!string.Equals(request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
                {
                    response.StatusCode = 405;
                    response.AddHeader("Allow", "POST");
                    await WriteAsync(response, "text/plain; charset=utf-8", "only POST is answered\n");
                    return;
                }

                string body;
                using (var reader = new StreamReader(request.InputStream, new UTF8Encoding(false)))
                {
                    body = await reader.ReadToEndAsync();
                }

                string answer = await handler.AnswerAsync(body);
                await WriteAsync(response, "text/xml; charset=utf-8", answer);
            }
            catch (Exception e)
            {
                Log("request failed: " + e.Message);
                try
                {
                    response.StatusCode = 500;
                    response.Close();
                }
                catch (Exception)
                {
                    // The client has gone; nothing more to do.
                }
            }
        }

        private static async Task WriteAsync(HttpListenerResponse response, string contentType, string text)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(text);
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            await response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            response.Close();
        }

        public static void Log(string message)
        {
            lock (LogLock)
            {
                Console.Error.WriteLine("[erp] " + message);
            }
        }

        private static int Usage(string? error)
        {
            if (error != null)
            {
                Console.Error.WriteLine(error);
            }
            Console.Error.WriteLine("usage: ErpStandIn [--port N] [--connection \"connection string\"]");
            Console.Error.WriteLine("  --port        port on 127.0.0.1 to answer on (default 8090)");
            Console.Error.WriteLine("  --connection  the ERP database on the SQL Server stand-in (default: " + DefaultConnection + ")");
            return error == null ? 0 : 2;
        }
    }
}
