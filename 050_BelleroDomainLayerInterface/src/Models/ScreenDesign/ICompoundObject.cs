using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents a compound object.
    /// </summary>
    public interface ICompoundObject
    {
        /// <summary>
        ///     Gets the compound property objects.
        /// </summary>
        /// <value>The compound property objects.</value>
        ObservableCollection<IPropertyObject> CompoundPropertyObjects { get; }

        /// <summary>
        ///     Gets the settings.
        /// </summary>
        /// <value>The settings.</value>
        IDictionary<string, object> Settings { get; }
    }
}
