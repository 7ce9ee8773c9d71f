using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    /// Exposes a settable list of enum value items for a property.
    /// </summary>
    public interface IEnumProperty
    {
        /// <summary>
        ///     Gets or sets the comment items.
        /// </summary>
        /// <value>The comment items.</value>
        IEnumerable<IEnumValueItem> EnumItems { get; set; }
    }
}
