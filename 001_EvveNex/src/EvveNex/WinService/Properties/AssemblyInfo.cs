using System.Reflection;

[assembly: AssemblyTitle("EvveNex.WinService")]
// log4net reads its settings from the log4net section of the service's configuration file.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
