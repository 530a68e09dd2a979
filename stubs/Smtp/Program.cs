// Stand-in for the SMTP server that SendEmail.IntoMail sends through (host and port from the table
// BASE_SENDEMAILPELON), used because the real mail server cannot be had here. It is built on the
// SmtpServer package: it accepts every message, accepts AUTH LOGIN/PLAIN with any user and password
// when the client sends it (SendEmail always sets credentials and never SSL), offers no TLS, and
// keeps each message as a file <timestamp>-<n>.eml holding the raw message as it was sent.
using System.Buffers;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Net;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using SmtpServiceProvider = SmtpServer.ComponentModel.ServiceProvider;

namespace SmtpStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 2525;
            string directory = "mail";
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
                    case "--dir":
                        if (string.IsNullOrEmpty(value))
                        {
                            return Usage("--dir needs a folder.");
                        }
                        directory = value;
                        i++;
                        break;
                    case "--help":
                    case "-h":
                        return Usage(null);
                    default:
                        return Usage("Unknown argument '" + args[i] + "'.");
                }
            }

            try
            {
                directory = Path.GetFullPath(directory);
                Directory.CreateDirectory(directory);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot prepare mail folder " + directory + ": " + e.Message);
                return 1;
            }

            ISmtpServerOptions options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(endpoint => endpoint
                    .Endpoint(new IPEndPoint(IPAddress.Loopback, port))
                    .AuthenticationRequired(false)
                    .AllowUnsecureAuthentication(true))
                .Build();

            var listeners = new EndpointListenerFactory();
            listeners.EndpointStarted += (sender, e) =>
            {
                Console.Out.WriteLine("listening on " + e.LocalEndPoint);
                Console.Out.Flush();
            };

            var services = new SmtpServiceProvider();
            services.Add(listeners);
            services.Add(new FileMessageStore(directory));
            // Any user name and password is accepted: only the mail is of interest here.
            services.Add(new DelegatingUserAuthenticator((user, password) =>
            {
                Console.Error.WriteLine("AUTH accepted for " + user);
                return true;
            }));

            var server = new SmtpServer.SmtpServer(options, services);
            server.SessionFaulted += (sender, e) => Console.Error.WriteLine("session failed: " + e.Exception.Message);

            using var stop = new CancellationTokenSource();
            void OnSignal(PosixSignalContext context)
            {
                context.Cancel = true;
                stop.Cancel();
            }
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, OnSignal);
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, OnSignal);

            try
            {
                server.StartAsync(stop.Token).GetAwaiter().GetResult();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot serve on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }
            return 0;
        }

        private static int Usage(string? error)
        {
            if (error != null)
            {
                Console.Error.WriteLine(error);
            }
            Console.Error.WriteLine(
                "usage: SmtpStandIn [--port N] [--dir DIR]\n" +
                "  --port N   TCP port on 127.0.0.1 (default 2525)\n" +
                "  --dir DIR  folder the messages are written to as <timestamp>-<n>.eml (default mail)");
            return error == null ? 0 : 2;
        }
    }

    /// <summary>
    /// Writes each accepted message, as the client sent it after DATA (dot-stuffing undone), to its
    /// own file.
    /// </summary>
    public sealed class FileMessageStore : MessageStore
    {
        private readonly string directory;
        private int count;

        public FileMessageStore(string directory)
        {
            this.directory = directory;
        }

        public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
            ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            int number = Interlocked.Increment(ref count);
            string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture);
            string path = Path.Combine(directory, stamp + "-" + number + ".eml");
            using (var file = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
            {
                foreach (ReadOnlyMemory<byte> segment in buffer)
                {
                    await file.WriteAsync(segment, cancellationToken);
                }
                // The buffer stops before the CRLF that ends the last line (the package keeps it
                // with the closing "." line), so it is written back here.
                await file.WriteAsync(new byte[] { 13, 10 }, cancellationToken);
            }
            string recipients = string.Join(", ", transaction.To.Select(to => to.User + "@" + to.Host));
            Console.Error.WriteLine("mail from " + transaction.From.User + "@" + transaction.From.Host
                + " to " + recipients + " -> " + path);
            return SmtpResponse.Ok;
        }
    }
}
