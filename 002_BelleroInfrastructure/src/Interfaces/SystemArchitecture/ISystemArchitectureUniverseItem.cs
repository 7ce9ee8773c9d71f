#region Using Directives

using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure.Defines;

#endregion Using Directives

namespace Bellero.Infrastructure.Interfaces.SystemArchitecture
{
    /// <summary>
    /// System architecture tree item; driver, equipment and port fields describe the node according
    /// to ItemType.
    /// </summary>
    public interface ISystemArchitectureUniverseItem : IUniverseItem
    {
        #region Properties

        /// <summary>
        /// Gets the driver id.
        /// </summary>
        /// <value>The driver identifier.</value>
        int DriverId { get; }

        /// <summary>
        /// Gets the driver internal name.
        /// </summary>
        /// <value>The name of the driver internal.</value>
        string DriverInternalName { get; }

        /// <summary>
        /// Gets the internal name of the equipment.
        /// </summary>
        /// <value>The name of the equipment internal.</value>
        string EquipmentInternalName { get; }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        /// <value>The type of the item.</value>
        SystemArchitectureItemType ItemType { get; }

        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        string PortName { get; }

        #endregion Properties
    }
}
