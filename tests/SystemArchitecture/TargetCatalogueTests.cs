namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.IO;
    using System.Linq;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.SystemArchitecture;
    using Xunit;

    /// <summary>
    /// The target-change dialog offers the panel series of the data folder's DeviceInfo/HMIDeviceInfo.xml and, for a
    /// series, the models of the model files it names, each with its kind of panel and a resolution per display.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class TargetCatalogueTests
    {
        [Fact]
        public void TheSeriesAndTheirModelsComeFromTheDeviceInfoFiles()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceInfo");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "HMIDeviceInfo.xml"),
                    "<RuntimeDevices><RuntimeSeries Name=\"SP5000\"><Identity><DisplayName>SP5000 Series</DisplayName></Identity>" +
                    "<Models Name=\"SP5000Models\" /></RuntimeSeries></RuntimeDevices>");
                File.WriteAllText(Path.Combine(folder, "SP5000Models.xml"),
                    "<Models><Model Name=\"SP5400WA\" TargetType=\"Zenzai\"><Identity><DisplayName>SP-5400WA</DisplayName></Identity>" +
                    "<Modules><Module Name=\"Display\"><Feature Name=\"Width\" Limit=\"800\" /><Feature Name=\"Height\" Limit=\"480\" /></Module></Modules></Model></Models>");
                var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
                var targets = provider.GetDomainService<ITargetProvider>();

                var series = Assert.Single(targets.GetSeries());
                var model = Assert.Single(targets.GetTargetModels(series.Name));
                var deviceInfo = targets.GetTargetDeviceInfo("SP5000", "SP5400WA");

                Assert.Equal("SP5000 Series", series.DisplayName);
                Assert.Same(model, targets.GetModelDisplayInfo("SP5000", "SP5400WA"));
                Assert.Equal("SP-5400WA", model.DisplayName);
                Assert.Equal("Zenzai", deviceInfo.TargetType);
                Assert.Equal(new[] { "800 x 480" }, deviceInfo.Resolutions.Select(r => r.DisplayValue));
                Assert.True(provider.GetDomainService<ISupportedTargetProvider>().CanSupportModel("SP5000", "SP5400WA"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
