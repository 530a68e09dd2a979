using System.Reflection;

[assembly: AssemblyTitle("EvveNex.ExternalService")]
// log4net reads its settings from the log4net section of the host's configuration file (the service's
// EvveNex.WinService.exe.config), whichever assembly asks for a logger first.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
