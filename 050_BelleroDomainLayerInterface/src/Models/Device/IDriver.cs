using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    ///     Represents a driver.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Device.IDataModel" />
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IPropertyObject" />
    public interface IDriver : IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets the name of the equipment internal.
        /// </summary>
        /// <value>The name of the equipment internal.</value>
        string EquipmentInternalName { get; }

        /// <summary>
        ///     Gets the equipments.
        /// </summary>
        /// <value>The equipments.</value>
        IEnumerable<IEquipment> Equipments { get; }

        /// <summary>
        ///     Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int ID { get; }

        /// <summary>
        ///     Gets the internal name.
        /// </summary>
        /// <value>The internal name.</value>
        string InternalName { get; }

        /// <summary>
        ///     Gets or sets the name of the manufacturer.
        /// </summary>
        /// <value>The name of the manufacturer.</value>
        string ManufacturerName { get; set; }

        /// <summary>
        ///     Gets the driver name.
        /// </summary>
        /// <value>The name of the driver.</value>
        string ModuleName { get; }

        /// <summary>
        ///     Gets or sets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        string PortName { get; set; }

        /// <summary>
        ///     Gets or sets the property conditions.
        /// </summary>
        /// <value>The property conditions.</value>
        IDictionary<string, string> PropertyConditions { get; set; }

        /// <summary>
        ///     Adds the equipment. If the <paramref name="equipment" /> is null, then
        ///     <see cref="System.ArgumentNullException" /> is thrown.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        void AddEquipment(IEquipment equipment);

        /// <summary>
        ///     Finds the equipment by identifier.
        /// </summary>
        /// <param name="equipmentId">The equipment identifier.</param>
        /// <returns>System.Nullable&lt;Int32&gt;.</returns>
        IEquipment FindEquipmentById(int equipmentId);

        /// <summary>
        ///     Finds the equipment by name.
        /// </summary>
        /// <param name="equipmentName">Name of the equipment.</param>
        /// <returns>IEquipment.</returns>
        IEquipment FindEquipmentByName(string equipmentName);

        /// <summary>
        ///     Removes the equipment.
        /// </summary>
        /// <param name="equipment">The equipment.</param>
        /// <returns><c>true</c> if the equipment was found and removed; otherwise, <c>false</c>.</returns>
        bool RemoveEquipment(IEquipment equipment);
    }
}
