using System;
using System.IO;
using System.Management;
using System.Net;
using FlxDotNetClient;

namespace JaldeMex.SesuDataCollectorBrick
{
    /// <summary>
    /// Collects profile data of one product and version in its own client storage folder; the
    /// data itself is kept and uploaded by Profile.
    /// </summary>
    public class SesuDataCollector
    {
        public SesuDataCollector(DirectoryInfo storagePath, Guid productCode, string productVersion,
            string proxyAddress = null, NetworkCredential proxyCredential = null)
        {
            if (!storagePath.Exists)
            {
                Directory.CreateDirectory(storagePath.FullName);
            }
            var connect = ConnectFactory.GetConnect(IdentityClient.IdentityData, storagePath.FullName);
            Profile = new SesuDataCollectorProfile(connect, productCode, productVersion, proxyAddress, proxyCredential);
        }

        public SesuDataCollectorProfile Profile { get; private set; }

        /// <summary>
        /// True when the computer's maker or model names a virtual machine; false also when the
        /// machine cannot be asked.
        /// </summary>
        public bool IsVirtualMachine
        {
            get
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher("SELECT Manufacturer, Model FROM Win32_ComputerSystem"))
                    {
                        foreach (var item in searcher.Get())
                        {
                            var manufacturer = (Convert.ToString(item["Manufacturer"]) ?? string.Empty).ToLowerInvariant();
                            var model = (Convert.ToString(item["Model"]) ?? string.Empty).ToUpperInvariant();
                            if ((manufacturer == "microsoft corporation" && model.Contains("VIRTUAL")) ||
                                manufacturer.Contains("vmware") || model.Contains("VIRTUALBOX") || model == "KVM")
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // no WMI here
                }
                return false;
            }
        }
    }
}
