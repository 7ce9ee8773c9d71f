using System;
using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>What drivers and the equipments (devices) under them share in the system architecture.</summary>
    public abstract partial class DriverEquipmentBase : PropertyObject
    {
        /// <summary>The name the runtime knows the object by; it does not change when the user renames it.</summary>
        public string InternalName { get; set; }
    }

    /// <summary>A communication driver of the panel.</summary>
    public partial class Driver : DriverEquipmentBase
    {
        public Driver()
        {
            Type = ObjectType.Driver;
        }

        /// <summary>The ports the driver talks through, comma-separated ("COM1,COM2").</summary>
        public string PortName { get; set; }

        /// <summary>The maker of the PLCs the driver talks to.</summary>
        public string Manufacturer { get; set; }

        /// <summary>The name of the driver's PLC series as the explorer shows it.</summary>
        public string DisplayName { get; set; }

        /// <summary>The driver's module: the name of its folder under IOManager/Drivers.</summary>
        public string ModuleName { get; set; }

        /// <summary>The kind of equipment the driver was added with.</summary>
        public string EquipmentInternalName { get; set; }

        /// <summary>The equipment added with the driver; the driver service keeps each as an object of its own below the driver.</summary>
        public IList<Equipment> Equipments { get; } = new List<Equipment>();
    }

    /// <summary>A device (a controller) the panel talks to through a driver.</summary>
    public partial class Equipment : DriverEquipmentBase
    {
        public Equipment()
        {
            Type = ObjectType.Equipment;
        }

        /// <summary>The driver the equipment is connected through: its parent, as its changes name it (<see cref="PropertyObject.ParentIds"/>).</summary>
        public Guid? ParentId
        {
            get => ParentIds.Count > 0 ? ParentIds[0] : null;
            set => ParentIds = value.HasValue ? new List<Guid> { value.Value } : new List<Guid>();
        }

        /// <summary>The address the panel reaches the equipment at over Ethernet ("192.168.0.1").</summary>
        public string IpAddress { get; set; }
    }
}
