// Stand-in for PCPlatform.exe, the panel runtime that BRASANOUtility's "simulate /launchsimulation=true"
// starts from the runtime folder (another program, not rebuilt here). It takes the runtime's arguments
// (-applocation "<simulation folder>" -isSimulating -usedefaultsettings -fontpath <folder>), checks that
// the simulation folder exists and ends; it runs no panel application.
using System;
using System.IO;

namespace PCPlatform
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var index = Array.FindIndex(args, a => string.Equals(a, "-applocation", StringComparison.OrdinalIgnoreCase));
            var appLocation = index >= 0 && index + 1 < args.Length ? args[index + 1] : null;
            if (string.IsNullOrEmpty(appLocation) || !Directory.Exists(appLocation))
            {
                Console.Error.WriteLine("Application location not found: " + appLocation);
                return 1;
            }

            Console.WriteLine("Panel runtime stand-in: application at " + Path.GetFullPath(appLocation) + " is not run.");
            return 0;
        }
    }
}
