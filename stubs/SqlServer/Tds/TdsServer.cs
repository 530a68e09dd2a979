// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Accepts TDS connections on 127.0.0.1 and runs each on a thread of its own.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn.Tds
{
    public sealed class TdsServer
    {
        private readonly IEngine engine;
        private readonly TcpListener listener;
        private readonly Action<string> log;
        private readonly string serverName;

        public TdsServer(IEngine engine, int port, Action<string> log)
        {
            this.engine = engine;
            this.log = log;
            // Only loopback connections can reach this listener. SQL Server can listen on every
            // address it is configured for.
            listener = new TcpListener(IPAddress.Loopback, port);
            serverName = Environment.MachineName;
        }

        /// <summary>Starts listening; connections are taken once RunAsync runs.</summary>
        public void Start()
        {
            listener.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public async Task RunAsync(CancellationToken cancellation)
        {
            using (cancellation.Register(() => listener.Stop()))
            {
                while (!cancellation.IsCancellationRequested)
                {
                    TcpClient client;
                    try
                    {
                        client = await listener.AcceptTcpClientAsync(cancellation).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    catch (ObjectDisposedException)
                    {
                        break;
                    }
                    catch (SocketException e)
                    {
                        if (cancellation.IsCancellationRequested)
                        {
                            break;
                        }
                        log("accept failed: " + e.Message);
                        continue;
                    }
                    var connection = new TdsConnection(client, engine, serverName, log);
                    var thread = new Thread(connection.Run)
                    {
                        IsBackground = true,
                        Name = "tds-connection",
                    };
                    thread.Start();
                }
            }
        }
    }
}
