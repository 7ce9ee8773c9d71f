/*
 * Tests the application environment service over a brand provider. OpenProject builds the
 * provider's settings from an optional brand name and opens Project1 under the test's base
 * directory. Each test then reads either transfer paths or the project file extension from that
 * service.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class ApplicationEnvServiceTests
    {
        /// <summary>
        /// A null brand leaves the BrandName key out of the settings entirely, rather than storing
        /// an empty value, so the provider sees no brand at all.
        /// </summary>
        private static ApplicationEnvService OpenProject(string brandName)
        {
            var settings = new NameValueCollection();
            if (brandName != null)
            {
                settings["BrandName"] = brandName;
            }

            return new ApplicationEnvService(AppDomain.CurrentDomain.BaseDirectory, new BrandProvider(settings)) { CurrentProjectPath = "Project1" };
        }

        [Fact]
        public void TransferDataGoesToTheFolderOfTheStorageItsDataLocationNames()
        {
            var env = OpenProject("Zallanex");
            var transfer = env.CurrentTransferPath;

            // Internal storage sits directly under the transfer path, while SD card and USB
            // storage insert external/sd or external/usb before the application folder.
            Assert.Equal(Path.Combine(transfer, "application"), env.ExternalTransferPath(DataLocation.Internal));
            Assert.Equal(Path.Combine(transfer, "external", "sd", "application"), env.ExternalTransferPath(DataLocation.SDCard));
            Assert.Equal(Path.Combine(transfer, "external", "usb", "application"), env.ExternalTransferPath(DataLocation.USBStorage));
        }

        [Fact]
        public void TheBrandSettingChoosesTheProjectFileExtension()
        {
            Assert.Equal(".vxdz", OpenProject(null).GetProjectExtension());
            Assert.Equal(".blu", OpenProject("Peltetro").GetProjectExtension());
        }
    }
}
