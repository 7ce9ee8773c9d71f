/*
 * Entry point that hands one SutService instance to the Windows service control manager;
 * ServiceBase.Run blocks until the service stops.
 */
using System.ServiceProcess;

namespace JaldeMex.SutService
{
    internal static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        private static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new SutService() 
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
