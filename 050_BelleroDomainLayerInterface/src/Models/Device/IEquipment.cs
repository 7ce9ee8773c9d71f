using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    ///     Represents equipment
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Device.IDataModel" />
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IPropertyObject" />
    public interface IEquipment : IDataModel, IPropertyObject, INotifyPropertyChanged
    {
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
        ///     Gets or sets the property conditions.
        /// </summary>
        /// <value>The property conditions.</value>
        IDictionary<string, string> PropertyConditions { get; set; }

        /// <summary>
        ///     Gets the checksum values.
        /// </summary>
        Checksum ChecksumValues { get; }
    }
}
