using System;
using System.IO;

namespace JaldeMex.SutService
{
    /// <summary>
    /// Folders of the SUT service: its data for all users of the machine, and below it the update
    /// client's storage.
    /// </summary>
    public static class SutGlobals
    {
        public static string ServiceDataFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "JaldeMex", "SutService");
            }
        }

        public static string FncStorageFolder
        {
            get { return Path.Combine(ServiceDataFolder, "FncStorage"); }
        }
    }
}
