// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// Starts the stand-in: loads the databases' T-SQL scripts into the engine, then serves TDS on 127.0.0.1.
using System.Globalization;
using System.Runtime.InteropServices;
using SqlServerStandIn.Tds;

namespace SqlServerStandIn
{
    public static class Program
    {
        private static readonly object LogLock = new object();

        public static int Main(string[] args)
        {
            int port = 1433;
            string dataDirectory = Path.Combine(Path.GetTempPath(), "sqlserver-standin-data");
            var databases = new List<(string Name, string Path)>();

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                string? value = i + 1 < args.Length ? args[i + 1] : null;
                switch (arg)
                {
                    case "--port":
                        if (value == null || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out port)
                            || port < 0 || port > 65535)
                        {
                            return Usage("--port needs a port number.");
                        }
                        i++;
                        break;
                    case "--data":
                        if (value == null)
                        {
                            return Usage("--data needs a folder.");
                        }
                        dataDirectory = value;
                        i++;
                        break;
                    case "--db":
                        {
                            int equals = value == null ? -1 : value.IndexOf('=');
                            if (value == null || equals <= 0 || equals == value.Length - 1)
                            {
                                return Usage("--db needs NAME=PATH.");
                            }
                            databases.Add((value.Substring(0, equals), value.Substring(equals + 1)));
                            i++;
                            break;
                        }
                    case "--help":
                    case "-h":
                        return Usage(null);
                    default:
                        return Usage("Unknown argument '" + arg + "'.");
                }
            }

            try
            {
                // The data folder is made fresh at each start.
                if (Directory.Exists(dataDirectory))
                {
                    Directory.Delete(dataDirectory, true);
                }
                Directory.CreateDirectory(dataDirectory);
            }
            catch (Exception e)
            {
                Log("cannot prepare data folder " + dataDirectory + ": " + e.Message);
                return 1;
            }

            // Each database named by --db is created here and filled from its scripts at every
            // start, with its files kept in the SQLite data folder. SQL Server instead keeps its
            // databases in its own data files across restarts.
            IEngine engine = new SqliteEngine(dataDirectory);
            int failures = 0;
            foreach (var database in databases)
            {
                failures += LoadDatabase(engine, database.Name, database.Path);
            }
            if (failures > 0)
            {
                Log(failures + " script(s) failed; see above.");
            }

            var server = new TdsServer(engine, port, Log);
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                Log("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }

            using var stop = new CancellationTokenSource();
            void OnSignal(PosixSignalContext context)
            {
                context.Cancel = true;
                stop.Cancel();
            }
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, OnSignal);
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, OnSignal);

            Console.Out.WriteLine("listening on 127.0.0.1:" + server.Port);
            Console.Out.Flush();
            server.RunAsync(stop.Token).GetAwaiter().GetResult();
            (engine as IDisposable)?.Dispose();
            return 0;
        }

        /// <summary>Runs a script file, or the *.sql files of a folder in ordinal name order; returns failures.</summary>
        private static int LoadDatabase(IEngine engine, string name, string path)
        {
            var files = new List<string>();
            if (Directory.Exists(path))
            {
                files.AddRange(Directory.GetFiles(path, "*.sql"));
                files.Sort(StringComparer.Ordinal);
            }
            else if (File.Exists(path))
            {
                files.Add(path);
            }
            else
            {
                Log("--db " + name + ": no such file or folder: " + path);
                return 1;
            }

            int failures = 0;
            try
            {
                // Creates the database even when it has no scripts.
                engine.RunScript(name, "");
            }
            catch (Exception e)
            {
                Log("creating database " + name + " failed: " + Describe(e));
                failures++;
            }
            foreach (string file in files)
            {
                try
                {
                    engine.RunScript(name, File.ReadAllText(file));
                }
                catch (Exception e)
                {
                    Log(name + ": " + file + ": " + Describe(e));
                    failures++;
                }
            }
            return failures;
        }

        private static string Describe(Exception e)
        {
            if (e is SqlErrorException sql)
            {
                return "error " + sql.Number + " (line " + sql.LineNumber + "): " + sql.Message;
            }
            return e.GetType().Name + ": " + e.Message;
        }

        private static void Log(string message)
        {
            lock (LogLock)
            {
                Console.Error.WriteLine(message);
            }
        }

        private static int Usage(string? error)
        {
            if (error != null)
            {
                Console.Error.WriteLine(error);
            }
            Console.Error.WriteLine(
                "usage: SqlServerStandIn [--port N] [--data DIR] [--db NAME=PATH]...\n" +
                "  --port N       TCP port on 127.0.0.1 (default 1433)\n" +
                "  --data DIR     folder for the SQLite files, emptied at start\n" +
                "  --db NAME=PATH a database and a T-SQL script file or a folder of *.sql files (repeatable)");
            return error == null ? 0 : 2;
        }
    }
}
