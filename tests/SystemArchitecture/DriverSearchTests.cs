namespace Bellero.Tests.SystemArchitecture
{
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Services.Device;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.SystemArchitecture.Enums;
    using global::Domain.Core.TargetManagement;
    using Xunit;

    /// <summary>
    /// What the add-driver dialog's search asks the domain services (the dialog itself does not load under Mono: its
    /// localize dictionary is WPF): of the shipped PLC catalogue, the series with a model whose name (its text) holds the
    /// searched text, in any case, and only that model, with its driver, equipment and the panel's ports of its kind. The
    /// older domain layer reads the same catalogue (in BelleroData/DeviceInfo) with the same texts.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DriverSearchTests
    {
        [Fact]
        public async Task AModelIsFoundByItsNameWithThePanelsPortsOfItsKind()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = await SystemArchitectureStart.CreateProjectAsync(provider);
            var deviceInfo = provider.GetDomainService<IDeviceInfo>();
            var search = new SearchParams { SearchKey = "rtu", SearchType = SearchType.DisplayName };

            var found = Assert.Single(await deviceInfo.GetPlcSeries(search));
            var model = Assert.Single(deviceInfo.GetPlcModels(found.SeriesName, search));
            var target = await provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project).GetCurrentTargetAsync();

            Assert.Equal("ModbusRTU ModbusRTUEquipment COM1", $"{model.SeriesInternalName} {model.ModelInternalName} {string.Join(",", target.TargetDeviceInfo.GetPorts(model.SupportedPorts))}");
            Assert.Empty(await deviceInfo.GetPlcSeries(new SearchParams { SearchKey = "profibus", SearchType = SearchType.DisplayName }));
        }

        [Fact]
        public void TheOlderDomainLayerReadsTheSameSeriesAndModels()
        {
            // As new DomainLayer() creates it; it reads BelleroData/DeviceInfo.
            var reader = new Bellero.DomainLayer.Services.Device.DeviceInfo(new DomainLayerResourceManager(), PLCDeviceInformationAccessorFactory.Create());

            var series = Assert.Single(reader.GetPlcSeries());
            var models = reader.GetPlcModels(series.Name).Select(m => $"{m.Name} {m.DisplayName}");

            Assert.Equal("Modbus Modbus", $"{series.Name} {series.DisplayName}");
            Assert.Equal(new[] { "ModbusTCP Modbus TCP", "ModbusRTU Modbus RTU" }, models);
        }
    }
}
