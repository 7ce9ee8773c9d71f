namespace Bellero.Tests.SystemArchitecture
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.SystemArchitecture;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Modules.SystemArchitecture.Models;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.TargetManagement;
    using Xunit;

    /// <summary>
    /// The add-driver jobs of the system architecture module on the shipped PLC catalogue (DeviceInfo/PLCs.xml, its series
    /// file and their texts), the shipped target-and-driver configuration and the driver's texts
    /// (IOManager/Drivers/&lt;module&gt;). The dialog itself does not load under Mono (its localize dictionary is WPF):
    /// what it lists and hands on is asked of the services it is given, as its code asks them.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AddDriverDialogTests
    {
        [Fact]
        public async Task TheShippedSeriesIsListedWithItsTextsAndItsModelIsAddedWithItsEquipmentToTheExplorerUnderTheNextFreeNames()
        {
            var start = await SystemArchitectureStart.StartAsync();

            var (series, models) = await ListAsync(start);

            Assert.Equal("Modbus", series.DisplayName);
            Assert.Equal(new[] { "Modbus TCP", "Modbus RTU" }, models.Select(m => m.DisplayName));
            var entry = await AddAsync(start, series, models[0]);
            Assert.Equal(" Modbus-ModbusTCP1[Ethernet](1)", entry.DisplayName);
            var equipment = Assert.Single(await start.Drivers.GetByFilterAsync<Equipment>().ToListAsync());
            Assert.Equal(new[] { "ModbusTCP", "Ethernet1", "ZallanexModbusTCPEquipment", "ZallanexModbusTCPEquipment1" }, new[] { entry.SelectedDriver.InternalName, entry.SelectedDriver.PortName, equipment.InternalName, equipment.Name });
            Assert.Equal(entry.SelectedDriver.UniqueId, equipment.ParentId);

            // A second one gets the next free names.
            await AddAsync(start, series, models[0]);
            Assert.Equal(new[] { "ModbusTCP1", "ModbusTCP2" }, (await start.Drivers.GetByFilterAsync<Driver>().ToListAsync()).Select(d => d.Name));
            Assert.Equal(new[] { "ZallanexModbusTCPEquipment1", "ZallanexModbusTCPEquipment2" }, (await start.Drivers.GetByFilterAsync<Equipment>().ToListAsync()).Select(e => e.Name));
        }

        [Fact]
        public async Task TheSelectedEquipmentsPropertiesAreNamedByTheDriversTexts()
        {
            var start = await SystemArchitectureStart.StartAsync();
            var (series, models) = await ListAsync(start);
            var entry = await AddAsync(start, series, models[0]);
            var editor = (DriverViewModel)start.Provider.Resolve<object>(nameof(DriverViewModel));
            editor.Activate(start.Project);
            await editor.InitializeViewAsync(entry, SystemArchitectureExplorerItemViewModel.GetNavigateToViewInfo(ViewKeys.DriverExplorer, entry.SelectedDriver), false);
            Assert.True(SpinWait.SpinUntil(() => editor.PageSource.Count == 1, 5000));

            editor.SelectedItemsChanged(new Bellero.ThemesShared.Controls.RangeCollection(new[] { new Bellero.ThemesShared.Controls.Range(0) }));

            Assert.True(SpinWait.SpinUntil(() => editor.SelectedObjectArgs?.SelectedObjects.Count == 1, 5000));
            Assert.IsType<Equipment>(editor.SelectedObjectArgs.SelectedObjects[0]);
            var names = editor.SelectedObjectArgs.PropertyDisplayOptions.PropertyNameLocalizationTextProvider;
            Assert.Equal(new[] { "Equipment name", "IP address" }, new[] { "Name", "IpAddress" }.Select(p => names.GetLocalizedText("Bellero.SystemArchitecture.Localization", p)));
        }

        [Fact]
        public async Task ADriverThePanelsKindDoesNotRunIsRefusedByTheDialogsCheck()
        {
            var start = await SystemArchitectureStart.StartAsync();
            var (_, models) = await ListAsync(start);

            // The dialog's OK asks this of the selected model's driver; on a refusal it shows DRIVER_NOT_SUPPORTED in a message dialog (WPF).
            var supported = await Task.WhenAll(models.Select(m => start.Drivers.IsDriverSupported(m.ModelInfo.SeriesInternalName)));

            Assert.Equal(new[] { true, false }, supported);
        }

        /// <summary>The dialog's lists: the first series, named by the catalogue's texts, and its models.</summary>
        internal static async Task<(DisplayInfo, IList<ModelDisplayInfo>)> ListAsync(SystemArchitectureStart start)
        {
            var deviceInfo = start.Provider.Resolve<IDeviceInfo>();
            var texts = new DriverCustomLocalizationTextProvider(Path.Combine(start.Provider.Resolve<IAppEnvService>().BelleRoDataPath, "DeviceInfo"));
            var series = (await deviceInfo.GetPlcSeries()).First();
            var models = deviceInfo.GetPlcModels(series.SeriesName).Select(m => new ModelDisplayInfo(m, texts.GetLocalizedStringForSeries(m.DisplayId, series.SeriesName))).ToList();
            return (new DisplayInfo(series.SeriesName, texts.GetLocalizedStringForSeries(series.DisplayId, "PLCs"), series), models);
        }

        /// <summary>What the dialog's OK hands on, through the toolbar, to the explorer; the explorer's entry of the driver (its last).</summary>
        internal static async Task<DriverExplorerItem> AddAsync(SystemArchitectureStart start, DisplayInfo series, ModelDisplayInfo model)
        {
            var target = await start.Provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>().GetCurrentTargetAsync();
            var data = new Dictionary<string, object> { { "DriverSeries", series }, { "SelectedPortList", target.TargetDeviceInfo.GetPorts(model.ModelInfo.SupportedPorts) } };
            await start.Explorer.AddDriverAsync(model.ModelInfo.SeriesInternalName, model.ModelInfo.ModelInternalName, data, series.DisplayName);
            return start.Explorer.Children[0].Children.OfType<DriverFolderExplorerItem>().Single().Children.OfType<DriverExplorerItem>().Last();
        }
    }
}
