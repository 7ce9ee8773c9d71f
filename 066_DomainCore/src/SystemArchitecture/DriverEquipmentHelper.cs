namespace Domain.Core.SystemArchitecture
{
    using Domain.Core.PropertySystem;

    /// <summary>The IP address of an equipment (the device a driver talks to over Ethernet); a driver has none.</summary>
    public static class DriverEquipmentHelper
    {
        /// <summary>The property holding the equipment's IP address; null for an object that has none.</summary>
        public static IProperty GetIpAddressProperty(this PropertyObject propertyObject) =>
            propertyObject is Equipment ? propertyObject.GetProperty(nameof(Equipment.IpAddress)) : null;

        /// <summary>The equipment's IP address as text ("192.168.0.1"); null for an object that has none.</summary>
        public static string GetIpAddressString(this PropertyObject propertyObject) =>
            propertyObject.GetIpAddressProperty()?.GetValue() as string;
    }
}
