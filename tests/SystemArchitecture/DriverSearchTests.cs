namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.SystemArchitecture.Enums;
    using global::Domain.Core.TargetManagement;
    using Xunit;

    /// <summary>
    /// What the add-driver dialog asks the domain services (the dialog itself needs WPF's localize dictionary, which Mono
    /// lacks): the driver folder's PLC series, those whose name or a model's name holds the searched text, the model with
    /// its driver, equipment and port kind, the panel's ports of that kind; and whether the panel runs a driver, which the
    /// data folder's target-and-driver configuration decides.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DriverSearchTests
    {
        [Fact]
        public async Task AModelIsFoundByItsNameWithThePanelsPortsOfItsKindAndADriverThePanelDoesNotRunIsRefused()
        {
            var data = AppDomain.CurrentDomain.BaseDirectory;
            var folder = Directory.CreateDirectory(Path.Combine(data, "DeviceInfo")).FullName;
            var config = Directory.CreateDirectory(Path.Combine(data, "Configs", "TargetAndDriver")).FullName;
            try
            {
                File.WriteAllText(Path.Combine(folder, "PLCs.xml"), "<PLCDevices>" +
                    "<PLCSeries><Identity><DisplayName>STR_MODBUS</DisplayName></Identity><Models Name=\"Modbus\" /></PLCSeries>" +
                    "<PLCSeries><Identity><DisplayName>STR_MELSEC</DisplayName></Identity><Models Name=\"Melsec\" /></PLCSeries></PLCDevices>");
                File.WriteAllText(Path.Combine(folder, "PLCs.en-US"),
                    "<StringResource><String ID=\"STR_MODBUS\">Modbus PLCs</String><String ID=\"STR_MELSEC\">Melsec PLCs</String></StringResource>");
                File.WriteAllText(Path.Combine(folder, "Modbus.xml"), Model("TCP", "STR_TCP", "ModbusDrv", "ModbusTcp", "Ethernet"));
                File.WriteAllText(Path.Combine(folder, "Modbus.en-US"), "<StringResource><String ID=\"STR_TCP\">Modbus TCP</String></StringResource>");
                File.WriteAllText(Path.Combine(folder, "Melsec.xml"), Model("Q", "STR_Q", "MelsecDrv", "MelsecQ", "COMPort"));
                File.WriteAllText(Path.Combine(config, "Config.dat"), "{\"TargetDriverDetails\":[{\"TargetType\":\"HMIWINCE\",\"DriverNotSupported\":[\"melsecdrv\"]}]}");
                var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
                var project = DomainServicesTests.OpenProject(provider);
                await ((IServiceBase)provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project)).AddRangeAsync(new List<Target>
                {
                    new Target { TargetDeviceInfo = new TargetDeviceInfo { TargetType = "HMI", TargetOS = "WinCE", Ports = { "COM1", "Ethernet1", "Ethernet2" } } },
                }, new AddOperationOptions());

                var deviceInfo = provider.GetDomainService<IDeviceInfo>();
                var search = new SearchParams { SearchKey = "tcp", SearchType = SearchType.DisplayName };
                Assert.Equal(new[] { "Modbus", "Melsec" }, (await deviceInfo.GetPlcSeries()).Select(series => series.SeriesName));

                var found = Assert.Single(await deviceInfo.GetPlcSeries(search));
                var model = Assert.Single(deviceInfo.GetPlcModels(found.SeriesName, search));
                var target = await provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project).GetCurrentTargetAsync();
                Assert.Equal("ModbusDrv ModbusTcp Ethernet1,Ethernet2", $"{model.SeriesInternalName} {model.ModelInternalName} {string.Join(",", target.TargetDeviceInfo.GetPorts(model.SupportedPorts))}");

                var drivers = provider.Resolve<IServiceClientFactory>().GetInstance<IDriverService>(project);
                Assert.False(await drivers.IsDriverSupported("MelsecDrv"));
                Assert.True(await drivers.IsDriverSupported("ModbusDrv"));
            }
            finally
            {
                Directory.Delete(folder, true);
                Directory.Delete(config, true);
                Directory.Delete(Path.GetDirectoryName(config));
            }
        }

        private static string Model(string name, string displayId, string driver, string equipment, string port) =>
            $"<PLCInfo><Series Name=\"{name}\"><Identity><DisplayName>{displayId}</DisplayName></Identity>" +
            $"<IOManager><Property ID=\"Driver\">{driver}</Property><Property ID=\"Equipment1\">{equipment}</Property></IOManager>" +
            $"<Modules><Module><Ports><{port} /></Ports></Module></Modules></Series></PLCInfo>";
    }
}
