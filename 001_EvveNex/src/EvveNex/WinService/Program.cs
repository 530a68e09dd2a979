/*
 * Entry point that hands a single NCSService to ServiceBase.Run, which blocks while the service
 * runs.
 */
using System.ServiceProcess;

namespace EvveNex.WinService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
                { 
                    new NCSService()
                };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
