/*
 * Explorer tree entry for one driver. It shows a localized series name, the driver name, its port,
 * and how many equipment items belong to the driver. The series name comes from a helper that uses
 * a text provider rooted in a DeviceInfo folder under the data path. The equipment count is loaded
 * on demand and is -1 until UpdateEquipmentCountAsync runs. Changing the driver, the count or the
 * looked-up name raises PropertyChanged for DisplayName.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Bellero.Core.Common;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.Localization;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Bellero.Shared;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;
    using static System.FormattableString;

    internal sealed class DriverExplorerItem : ExplorerItemBase, ISystemArchitectureExplorerItem
    {
        #region Fields

        private readonly IDriverService _service;
        private string _displayName;
        private readonly DriverCustomLocalizationTextProvider _textProvider;
        private const string DeviceInfoFolder = "DeviceInfo";
        private readonly IDeviceInfo _deviceInfo;
        /// <summary>
        /// -1 marks a count that has not been loaded yet, and it appears as (-1) in the label.
        /// </summary>
        private int _count = -1;

        #endregion Fields

        #region Constructors

        internal DriverExplorerItem(IDriverService service, Driver driver, ExplorerItemViewModelBase root, ExplorerNode parent, IAppEnvService appEnvService, IDeviceInfo deviceInfo)
            : base(root, parent)
        {
            this._service = service;
            this.SelectedDriver = driver;
            string productDataDeviceInfoPath = Path.Combine(appEnvService.BelleRoDataPath, DeviceInfoFolder);
            this._textProvider = new DriverCustomLocalizationTextProvider(productDataDeviceInfoPath);
            this._deviceInfo = deviceInfo;
            // Started without awaiting. When the lookup finishes with a different name, it raises
            // a DisplayName change.
            this.GetDriverDisplayName();
        }

        #endregion Constructors

        public PropertyObject ToModel()
        {
            return this.SelectedDriver;
        }

        public async Task UpdateEquipmentCountAsync()
        {
            // Counts the equipment whose ParentId equals this driver's id.
            this._count = await this._service.GetCountAsync<Equipment>(x => x.ParentId.Equals(this.SelectedDriver.UniqueId)).ConfigureAwait(true);
            this.OnPropertyChanged(nameof(this.DisplayName));
        }

        internal void UpdateSelectedDriver(Driver driver)
        {
            // A null driver throws. Otherwise the label is re-raised so it reflects the new
            // driver.
            this.SelectedDriver = driver ?? throw Exceptions.ArgumentNull(nameof(driver));
            this.OnPropertyChanged(nameof(this.DisplayName));
        }

        #region Properties

        public override string DisplayName
        {
            get
            {
                // Each read starts a fresh lookup without waiting for it, so the text returned
                // uses the name from an earlier lookup.
                this.GetDriverDisplayName();
                // Any port name containing "Ethernet" is shortened to just "Ethernet"; a null port
                // prints as empty. Example: localized name S, driver D1, port COM3 and count 4
                // give " S-D1[COM3](4)", including the leading space.
                string portName = this.SelectedDriver.PortName != null && this.SelectedDriver.PortName.Contains("Ethernet") ? "Ethernet" : this.SelectedDriver.PortName;
                return Invariant($" {this._displayName}-{this.SelectedDriver.Name}[{portName}]({this._count})");
            }
        }

        private async Task GetDriverDisplayName()
        {
            // Falls back to the driver's Manufacturer when the helper's first item is null.
            string displayName = (await DriverHelper.GetLocalizedSeriesAndDriverDisplayName(this._deviceInfo, this._service, this.SelectedDriver, this._textProvider).ConfigureAwait(true)).Item1
                ?? this.SelectedDriver.Manufacturer;
            // Without this check, a listener that re-reads DisplayName on change would start
            // another lookup and notify again without end.
            if (this._displayName == displayName)
            {
                return;
            }

            this._displayName = displayName;
            // The name is also written onto the driver model itself.
            this.SelectedDriver.DisplayName = displayName;
            this.OnPropertyChanged(nameof(this.DisplayName));
        }

        public ObjectType ObjectType => ObjectType.Equipment;

        public Driver SelectedDriver { get; private set; }

        public override string IconName => "DriverName";

        #endregion Properties
    }
}
