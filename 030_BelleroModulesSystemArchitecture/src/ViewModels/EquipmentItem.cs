using Bellero.Core.TabManagement;
using Bellero.Modules.SystemArchitecture.Helpers;

using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    internal sealed class EquipmentItem : GridViewItem<Equipment>
    {
        private string _ipAddressPropertyName;

        public EquipmentItem(Equipment equipment)
            : base(equipment)
        {
        }

        public string IpAddress
        {
            get
            {
                return GetValueOrDefault<string>(null);
            }
            set
            {
                // Without an IP address property on the model, the assigned value is dropped
                // silently; otherwise it is written under that property's full name rather than
                // the view name.
                if (PropertyObject.GetIpAddressProperty() is not IProperty ipAddressProperty)
                {
                    return;
                } // if

                SetValue(value, ipAddressProperty.FullName);
            } // set
        } // IpAddress

        protected override object GetValueOverride(string propertyFullName)
        {
            if (propertyFullName == GetIpAddressProperty())
            {
                return GetIpAddress();
            } // if

            return base.GetValueOverride(propertyFullName);
        } // GetValueOverride

        private string GetIpAddressProperty()
        {
            // Cached after the first call; string.Empty marks a model with no IP address property.
            return _ipAddressPropertyName ?? (_ipAddressPropertyName = Model.GetIpAddressProperty()?.FullName ?? string.Empty);
        } // GetIpAddressProperty

        private string GetIpAddress()
        {
            if (PropertyObject is not Equipment equipment)
            {
                return null;
            } // if

            string ipAddress = PropertyObject.GetIpAddressString();
            string internalName = PrimitiveValueConverter.ConvertToString(PropertyObject.GetValue("InternalName"));
            // Null addresses and those the helper hides for this InternalName both display as
            // 0.0.0.0.
            if (ipAddress == null || EquipmentHelper.ShouldHideEquipmentIpAddress(internalName))
            {
                return "0.0.0.0";
            } // if

            return ipAddress;
        } // GetIpAddress

        protected override string MapToViewProperty(string propertyFullName)
        {
            // Maps the model property's change name to IpAddress; MapToObjectProperty below does
            // the reverse for edits.
            if (propertyFullName == GetIpAddressProperty())
            {
                return nameof(IpAddress);
            } // if

            return base.MapToViewProperty(propertyFullName);
        } // MapToViewProperty

        protected override string MapToObjectProperty(string propertyFullName)
        {
            if (propertyFullName == nameof(IpAddress))
            {
                return GetIpAddressProperty();
            } // if

            return base.MapToObjectProperty(propertyFullName);
        } // MapToObjectProperty

        protected override void UpdateModelOverride(Equipment model)
        {
            // IpAddress is computed from the model, so its change is announced on every model
            // update.
            OnPropertyChanged(nameof(IpAddress));

            base.UpdateModelOverride(model);
        } // UpdateModelOverride

        protected override bool CanEditProperty(string propertyName)
        {
            return propertyName switch
            {
                nameof(IpAddress) => HasIpAddress(),
                _ => true
            };
        } // CanEditProperty

        private bool HasIpAddress()
        {
            if (string.IsNullOrEmpty(GetIpAddressProperty()))
            {
                return false;
            } // if

            // -1 is the fallback when ConnectMode is absent, so an unset mode allows editing; a
            // mode of 0 returns true, and 1 returns false.
            int ethernetMode = PropertyObject.GetValueOrDefault("EquipmentConfig.ConnectMode", -1);
            return ethernetMode is -1 or 0 ? true : false;
        } // HasIpAddress
    } // EquipmentItem
} // Bellero.Modules.SystemArchitecture.ViewModels
