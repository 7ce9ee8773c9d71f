namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.TargetManagement;
    using Xunit;

    /// <summary>
    /// A driver's explorer entry names the PLC series that the driver folder (DeviceInfo in the data folder) gives the
    /// driver and its equipment, in the series list's texts; the driver's ports are the panel's ports of the kinds its
    /// models' module offers, the Ethernet ports as one.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DriverFolderTests
    {
        [Fact]
        public async Task TheDriverEntryShowsItsSeriesFromTheDriverFolderAndItsPorts()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceInfo");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "PLCs.xml"),
                    "<PLCDevices><PLCSeries><Identity><DisplayName>STR_MODBUS</DisplayName></Identity><Models Name=\"Modbus\" /></PLCSeries></PLCDevices>");
                File.WriteAllText(Path.Combine(folder, "PLCs.en-US"), "<StringResource><String ID=\"STR_MODBUS\">Modbus PLCs</String></StringResource>");
                File.WriteAllText(Path.Combine(folder, "Modbus.xml"),
                    "<PLCInfo><Series Name=\"TCP\"><Identity><DisplayName>STR_TCP</DisplayName></Identity>" +
                    "<IOManager><Property ID=\"Driver\">ModbusDrv</Property><Property ID=\"Equipment1\">ModbusTcp</Property></IOManager>" +
                    "<Modules><Module><Ports><Ethernet /><USBPort /></Ports></Module></Modules></Series></PLCInfo>");
                var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
                var project = DomainServicesTests.OpenProject(provider);
                var services = provider.Resolve<IServiceClientFactory>();
                var drivers = services.GetInstance<IDriverService>(project);
                var targets = services.GetInstance<ITargetService>(project);
                var driver = new Driver { UniqueId = Guid.NewGuid(), Name = "Driver1", InternalName = "ModbusDrv", PortName = "Ethernet1" };
                await drivers.AddRangeAsync(new List<Driver> { driver }, new AddOperationOptions());
                await drivers.AddRangeAsync(new List<Equipment> { new Equipment { UniqueId = Guid.NewGuid(), InternalName = "ModbusTcp", ParentId = driver.UniqueId } }, new AddOperationOptions());
                await ((IServiceBase)targets).AddRangeAsync(new List<Target> { new Target { TargetDeviceInfo = new TargetDeviceInfo { Ports = { "COM1", "Ethernet1", "Ethernet2", "USB1" } } } }, new AddOperationOptions());
                var deviceInfo = provider.GetDomainService<IDeviceInfo>();

                var entry = new DriverExplorerItem(drivers, driver, null, null, provider.Resolve<IAppEnvService>(), deviceInfo);
                await entry.UpdateEquipmentCountAsync();

                Assert.Equal(" Modbus PLCs-Driver1[Ethernet](1)", entry.DisplayName);
                Assert.Equal(new[] { "USB1", "Ethernet" }, await DriverHelper.GetSupportedPorts(driver, targets, deviceInfo));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
