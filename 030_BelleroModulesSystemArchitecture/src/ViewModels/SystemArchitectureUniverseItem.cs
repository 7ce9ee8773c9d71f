namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.SystemArchitecture;
    using Bellero.Modules.SystemArchitecture.Constants;
    using Bellero.SharedInterfaces;
    using Microsoft.Practices.Unity;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Tree node for the system layout view: a root, a Directory folder or a Driver entry, with
    /// parent link, children, search match flag and selection flag.
    /// </summary>
    public sealed class SystemArchitectureUniverseItem : NotifiableDependencyObject, ISystemArchitectureUniverseItem, IUniverseItem, IDisposable
    {
        #region Fields
        /// <summary>
        /// Dependency property so WPF bindings follow DisplayLabel; UpdateDisplayLabel also raises
        /// property change for it.
        /// </summary>
        public static readonly DependencyProperty DisplayLabelProperty = DependencyProperty.Register(
            "DisplayLabel", typeof(string), typeof(SystemArchitectureUniverseItem), new UIPropertyMetadata(null));

        /// <summary>
        ///   The is search match.
        /// </summary>
        private bool isSearchMatch;

        /// <summary>
        /// The is selected.
        /// </summary>
        private bool isSelected;

        private ObservableCollection<IUniverseItem> mChildren;

        /// <summary>
        ///   The driver internal name.
        /// </summary>
        private string mDriverInternalName;

        /// <summary>
        ///   The equipment internal name.
        /// </summary>
        private string mEquipmentInternalName;

        /// <summary>
        ///   The item type.
        /// </summary>
        private SystemArchitectureItemType mItemType;

        /// <summary>
        ///   The universe parent.
        /// </summary>
        private IUniverseItem mUniverseParent;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemArchitectureUniverseItem"/> class.
        /// </summary>
        /// <param name="displayLabel">
        /// The display label.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="driverInternalName">
        /// The driver internal name.
        /// </param>
        /// <param name="equipmentInternalName">
        /// The equipment internal name.
        /// </param>
        /// <param name="children">
        /// The children.
        /// </param>
        /// <param name="portName">
        /// The port Name.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        public SystemArchitectureUniverseItem(
            string displayLabel, 
            SystemArchitectureItemType type, 
            string driverInternalName = null, 
            string equipmentInternalName = null, 
            ObservableCollection<IUniverseItem> children = null,
            string portName = null,
            int id = 0)
        {
            // Set basic properties first
            this.DisplayLabel = displayLabel;
            // The caller's collection is kept as it is, not copied, so later changes to it show up
            // in this item's Children.
            this.mChildren = children;
            this.ItemType = type;
            this.EquipmentInternalName = equipmentInternalName;
            this.DriverInternalName = driverInternalName;
            this.PortName = portName;
            this.DriverId = id;
            // Every child passed in is linked back to this item, so the parent chain can be walked
            // upward from any node; children assigned later through Children are not relinked.
            if (mChildren != null)
            {
                foreach (var child in mChildren)
                {
                    // Set parent of all underlying items as this.                    
                    child.UniverseParent = this;
                }                
            }
            // New items start out matching the search, so the whole tree shows until a filter
            // clears the flag.
            this.isSearchMatch = true;
        }

        #endregion

        #region Public Properties
        public int DriverId { get; set; }

        public ObservableCollection<IUniverseItem> Children
        {
            get
            {
                return this.mChildren;
            }

            set
            {
                this.mChildren = value;
            }
        }

        /// <summary>
        /// Gets or sets driver internal name
        /// </summary>
        public string DriverInternalName
        {
            get
            {
                return this.mDriverInternalName;
            }

            private set
            {
                this.mDriverInternalName = value;
            }
        }

        /// <summary>
        /// Gets or sets driver model
        /// </summary>
        public IDisplayInfo DriverModel { get; set; }

        /// <summary>
        /// Gets or sets driver series
        /// </summary>
        public IDisplayInfo DriverSeries { get; set; }

        /// <summary>
        /// Gets or sets the equipment internal name.
        /// </summary>
        public string EquipmentInternalName
        {
            get
            {
                return this.mEquipmentInternalName;
            }

            private set
            {
                this.mEquipmentInternalName = value;
            }
        }

        /// <summary>
        ///   Gets or sets the display name.
        /// </summary>
        public string DisplayLabel
        {
            get
            {
                return (string)this.GetValue(DisplayLabelProperty);
            }

            set
            {
                this.SetValue(DisplayLabelProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the IsSearchMatch.
        /// </summary>
        /// <value>The IsSearchMatch.</value>
        public bool IsSearchMatch
        {
            get
            {
                return this.isSearchMatch;
            }

            set
            {
                this.isSearchMatch = value;
                // Change is raised on every set, even when the value is the same.
                this.OnPropertyChanged("IsSearchMatch");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is selected.
        /// </summary>
        /// <value>
        /// The is selected.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                this.OnPropertyChanged(() => this.IsSelected);
            }
        }

        /// <summary>
        /// Gets the item image source.
        /// </summary>
        public string ItemImageSource
        {
            get
            {
                // An item with no parent is treated as the tree root and gets the Target icon
                // whatever its ItemType is.
                if (this.UniverseParent == null)
                {
                    return PackUri.Target;
                }

                // Only items that have a parent reach this check; the root is handled above.
                if (this.ItemType.Equals(SystemArchitectureItemType.Directory))
                {
                    return PackUri.GenericDirectoryIcon;
                }

                return PackUri.DriverName;
            }
        }

        /// <summary>
        ///   Gets or sets the item type.
        /// </summary>
        public SystemArchitectureItemType ItemType
        {
            get
            {
                return this.mItemType;
            }

            private set
            {
                this.mItemType = value;
            }
        }

        /// <summary>
        ///   Gets or sets universe parent.
        /// </summary>
        public IUniverseItem UniverseParent
        {
            get
            {
                return this.mUniverseParent;
            }

            set
            {
                this.mUniverseParent = value;
                this.OnPropertyChanged(() => this.UniverseParent);
            }
        }

        /// <summary>
        /// Gets or sets the PortName.
        /// </summary>
        /// <value>
        /// The PortName.
        /// </value>
        public string PortName { get; set; }

        #endregion

        #region Public Methods and Operators
        public void Dispose()
        {
            // The parent link is dropped first so this item no longer points up into a tree being
            // torn down.
            UniverseParent = null;
            if (Children != null)
            {
                // Disposal runs down the tree: each child that is IDisposable disposes its own
                // children, and children that do not implement it are skipped.
                foreach (var child in Children)
                {
                    var iniverseItem = child as IDisposable;
                    if (iniverseItem != null)
                    {
                        iniverseItem.Dispose();
                    }
                }

                // Children is null after disposal; code that reads it afterwards must handle null.
                Children = null;
            }
        }

        public void UpdateDisplayLabel()
        {
            // Item types other than Directory and Driver keep whatever label they already have.
            switch (ItemType)
            {
                case SystemArchitectureItemType.Directory:
                    {
                        // Folder nodes always show the localized "DRIVERS" text, whatever label
                        // they were built with.
                        DisplayLabel = LocExtension.GetLocalizedValue<string>(
                            Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly +
                            "DRIVERS");
                        break;
                    }

                case SystemArchitectureItemType.Driver:
                    {
                        // The Unity container is fetched from application resources under
                        // "IocContainer"; if it is absent, the label is left unchanged.
                        var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                        if (container != null)
                        {
                            var driverService = container.Resolve<DomainLayer.Interface.Services.Device.IDriverService>();

                            var deviceInfo = container.Resolve<DomainLayer.Interface.Services.Device.IDeviceInfo>();

                            // Drivers are matched on DriverId, so an item built with the default
                            // id of 0 takes its label only from a driver whose ID is 0; a null
                            // Drivers list or no match leaves the label as it was.
                            var driver = driverService.Drivers?.FirstOrDefault(x => x.ID == DriverId);

                            if (driver != null)
                            {
                                // get plc device info
                                var plcDevice = driverService.GetPlcDeviceInfo(driver.InternalName, driver.EquipmentInternalName);

                                // get plc series
                                var plcSeries = deviceInfo.GetPlcSeries(null)
                                                                .FirstOrDefault(x => x.Name == plcDevice.SeriesName);


                                // The label joins the series display name, the driver name and the
                                // port text through DriversDisplayName with invariant culture; a
                                // series name with no match in GetPlcSeries gives null, which
                                // string.Format writes as empty text rather than throwing.
                                DisplayLabel = string.Format(
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    Constants.Defines.DriversDisplayName,
                                    plcSeries?.DisplayName,
                                    driver.Name,
                                    GetPortName(driver));
                            }
                        }

                        break;
                    }
            }

            // Change is raised even when no branch set a new label, so bindings refresh on every
            // call.
            this.OnPropertyChanged(() => this.DisplayLabel);
        }

        #endregion

        #region Private Methods
        private string GetPortName(IDriver driver)
        {
            // Any driver whose port name starts with "Ethernet", in any letter case, shows as plain
            // "Ethernet", so "ETHERNET_2" and "ethernet1" both give "Ethernet"; other port names
            // are returned as they are.
            return driver.PortName.StartsWith("Ethernet", StringComparison.OrdinalIgnoreCase) ? "Ethernet" : driver.PortName;
        }

        #endregion
    }
}
