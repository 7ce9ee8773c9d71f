namespace Domain.Core.ScreenDesign
{
    /// <summary>The address display object (sub type "AddressDisplay"): it shows an IP address, a value or a binding to one.</summary>
    public class IpAddressObject : GraphicObject
    {
        /// <summary>The address shown: a value, or a <see cref="PropertySystem.BindingValue"/> to read it from.</summary>
        public object CurrentValue { get; set; }
    }
}
