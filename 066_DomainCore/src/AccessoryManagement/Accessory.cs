using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.AccessoryManagement
{
    /// <summary>The kinds of accessory a panel can have connected.</summary>
    public enum AccessoryType
    {
        UsbBarCodeReader
    }

    /// <summary>A device connected to the panel besides the controllers (a USB barcode reader, for instance).</summary>
    public class Accessory : PropertyObject
    {
        public Accessory()
        {
            Type = ObjectType.Accessory;
        }

        public AccessoryType AccessoryType { get; set; }

        /// <summary>The accessory's place among the target's accessories (their order on the USB port).</summary>
        public long Order { get; set; }
    }

    /// <summary>The accessories of a project's target.</summary>
    public interface IAccessoryService : IServiceBase
    {
    }

}
