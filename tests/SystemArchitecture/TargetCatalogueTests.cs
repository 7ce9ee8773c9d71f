namespace Bellero.Tests.SystemArchitecture
{
    using System.Linq;
    using Bellero.Core;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Services.Device;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.SystemArchitecture;
    using Xunit;

    /// <summary>
    /// The panel catalogue the designer ships (DeviceInfo/HMIDeviceInfo.xml and its model file beside the program, and the
    /// same files in BelleroData/DeviceInfo for the older domain layer): the target-change dialog's series and models, and
    /// what each reader makes of the model.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class TargetCatalogueTests
    {
        [Fact]
        public void TheShippedSeriesAndItsModelAreReadWithTheirPanel()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var targets = provider.GetDomainService<ITargetProvider>();

            var series = Assert.Single(targets.GetSeries());
            var model = Assert.Single(targets.GetTargetModels(series.Name));
            var deviceInfo = targets.GetTargetDeviceInfo(series.Name, model.Name);

            Assert.Equal(new[] { "HMIST6", "HMIST6500", "HMIST6500" }, new[] { series.DisplayName, model.Name, model.DisplayName });
            Assert.Same(model, targets.GetModelDisplayInfo(series.Name, model.Name));
            Assert.Equal(new[] { "Aurora", "Linux" }, new[] { deviceInfo.TargetType, deviceInfo.TargetOS });
            Assert.Equal(new[] { "1024 x 600" }, deviceInfo.Resolutions.Select(r => r.DisplayValue));
            Assert.Equal(new[] { "COM1", "Ethernet1" }, deviceInfo.Ports);
            Assert.True(provider.GetDomainService<ISupportedTargetProvider>().CanSupportModel(series.Name, model.Name));
        }

        [Fact]
        public void TheOlderDomainLayerReadsTheSameModelWithTheDefaultTargetsKey()
        {
            var newer = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()))
                .GetDomainService<ITargetProvider>().GetTargetDeviceInfo("HMIST6", "HMIST6500");
            // As new DomainLayer() creates it; it reads BelleroData/DeviceInfo.
            var reader = new Bellero.DomainLayer.Services.Device.DeviceInfo(new DomainLayerResourceManager(), PLCDeviceInformationAccessorFactory.Create());

            var series = Assert.Single(reader.GetTargetSeries());
            var model = Assert.Single(reader.GetTargetModels(series.Name));
            // TargetFactory's default model key: series code AU, baseboard 0x14000C80.
            var older = reader.GetTargetDeviceInfo(new TargetIdentifier(series.Name, model.Name, "0x14000C80"));

            Assert.Equal(new[] { "HMIST6", "HMIST6500", "AU" }, new[] { series.DisplayName, model.DisplayName, older.SeriesCode });
            Assert.Equal(new[] { newer.TargetType, newer.TargetOS }, new[] { older.TargetType, older.TargetOS });
            Assert.Equal(newer.Resolutions.Select(r => r.DisplayValue), older.Resolutions.Select(r => r.DisplayValue));
            Assert.Equal(newer.Ports, older.SupportedPorts);
            // The model's numeric features beside its display and ports are the older layer's limits, less its fixed converters'.
            var unread = new[] { "Width", "Height", "COM1", "Ethernet1" };
            Assert.Equal(newer.Limits.Where(l => !unread.Contains(l.Key)).OrderBy(l => l.Key), older.Limits.Where(l => l.Key != "NoOfConverters").OrderBy(l => l.Key));
        }
    }
}
