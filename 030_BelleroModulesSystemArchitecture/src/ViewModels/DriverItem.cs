/*
 * Presents a driver or equipment model as a row of a hierarchical grid, adding an IP address
 * column and, for drivers, a port name column. Reads go through GetValueOverride, which swaps in
 * display values for those two columns. MapToViewProperty and MapToObjectProperty translate
 * between the model's IP address property full name and the view name IpAddress, so both
 * directions rely on the same cached name from GetIpAddressProperty. CanEditProperty locks the IP
 * address unless the model has such a property and a connect mode of -1 or 0, and locks the port
 * name on anything that is not a Driver.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Bellero.Core.TabManagement;
using Bellero.Modules.SystemArchitecture.Helpers;

using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class DriverItem : HierarchicalGridViewItem<DriverEquipmentBase>
    {
        /// <summary>
        /// Full name of the model's IP address property, filled on first use by
        /// GetIpAddressProperty; an empty string means the model has none.
        /// </summary>
        private string _ipAddressPropertyName;

        public IList<string> PortTypeCollection { get; } = new ObservableCollection<string>();

        public DriverItem(DriverEquipmentBase driverEquipmentBase)
            : base(driverEquipmentBase)
        {
        }

        public string IpAddress
        {
            get => GetValueOrDefault<string>(null);
            set => SetValue(value);
        } // IpAddress

        public string PortName
        {
            get => GetValueOrDefault<string>(null);
            set => SetValue(value);
        } // PortName

        public bool IsDriver
        {
            get
            {
                // True only when the wrapped object is a Driver instance; CanEditProperty uses
                // this to allow editing of PortName.
                return PropertyObject is not Driver driver ? false : true;
            }
        } // IsDriver

        public override Guid? ParentId
        {
            get
            {
                // Equipment objects report their own ParentId; any other wrapped object returns
                // null.
                return PropertyObject is not Equipment equipment ? null : equipment.ParentId;
            }
        } // ParentId

        public override bool HasItems
        {
            get
            {
                // Driver rows are the ones that can be expanded (their equipments below them).
                return PropertyObject.Type is ObjectType.Driver ? true : false;
            }
        } // HasItems

        protected override object GetValueOverride(string propertyFullName)
        {
            // Compared by full name, so the IP column reads the display value built by
            // GetIpAddress instead of the raw property value.
            if (propertyFullName == GetIpAddressProperty())
            {
                return GetIpAddress();
            } // if
            else if (propertyFullName == nameof(PortName))
            {
                return GetPortName();
            } // else if

            return base.GetValueOverride(propertyFullName);
        } // GetValueOverride

        private string GetIpAddressProperty()
        {
            // Resolved once and kept; a model without an IP address property caches string.Empty,
            // so later calls skip the lookup and HasIpAddress sees an empty name.
            return _ipAddressPropertyName ?? (_ipAddressPropertyName = Model.GetIpAddressProperty()?.FullName ?? string.Empty);
        } // GetIpAddressProperty

        protected override bool CanEditProperty(string propertyName)
        {
            return propertyName switch
            {
                nameof(IpAddress) => HasIpAddress(),
                nameof(PortName) => IsDriver,
                _ => true
            };
        } // CanEditProperty

        private bool HasIpAddress()
        {
            if (string.IsNullOrEmpty(GetIpAddressProperty()))
            {
                return false;
            } // if

            // A missing ConnectMode yields -1, which counts as editable: ConnectMode 0 or no value
            // allows editing, while ConnectMode 2 returns false.
            int ethernetMode = PropertyObject.GetValueOrDefault("EquipmentConfig.ConnectMode", -1);
            return ethernetMode is -1 or 0 ? true : false;
        } // HasIpAddress

        private string GetIpAddress()
        {
            if (PropertyObject is not Equipment equipment)
            {
                return null;
            } // if

            string ipAddress = PropertyObject.GetIpAddressString();
            string internalName = PrimitiveValueConverter.ConvertToString(PropertyObject.GetValue("InternalName"));
            if (ipAddress == null || EquipmentHelper.ShouldHideEquipmentIpAddress(internalName))
            {
                return "0.0.0.0";
            } // if

            return ipAddress;
        } // GetIpAddress

        private string GetPortName()
        {
            if (PropertyObject is not Driver driver ||
                driver.PortName == null)
            {
                return null;
            } // if

            // Any port name containing Ethernet (case-sensitive) collapses to the single label
            // Ethernet, so "Ethernet 2" shows as Ethernet; other names pass through unchanged.
            return driver.PortName.Contains("Ethernet") ? "Ethernet" : driver.PortName;
        } // GetPortName

        protected override string MapToViewProperty(string propertyFullName)
        {
            // Change names for the model's IP address property are renamed to IpAddress so the
            // bound column is the one told to refresh.
            if (propertyFullName == GetIpAddressProperty())
            {
                return nameof(IpAddress);
            } // if

            return base.MapToViewProperty(propertyFullName);
        } // MapToViewProperty

        protected override string MapToObjectProperty(string propertyFullName)
        {
            // The reverse mapping, so an edit of IpAddress is written to the model's own IP
            // address property.
            if (propertyFullName == nameof(IpAddress))
            {
                return GetIpAddressProperty();
            } // if

            return base.MapToObjectProperty(propertyFullName);
        } // MapToObjectProperty

        protected override void UpdateModelOverride(DriverEquipmentBase model)
        {
            // IpAddress is computed from the model by GetIpAddress, so its change is announced on
            // every model update.
            OnPropertyChanged(nameof(IpAddress));

            base.UpdateModelOverride(model);
        } // UpdateModelOverride
    } // DriverItem
} // Bellero.Modules.SystemArchitecture.ViewModels
