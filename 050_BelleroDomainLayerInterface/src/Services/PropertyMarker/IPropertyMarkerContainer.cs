/*
 * Declares a container where property marker menu items are registered one at a time and read back
 * as a sequence through Registers.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.PropertyMarker
{
    public interface IPropertyMarkerContainer
    {
        IEnumerable<IPropertyMarkerMenuItem> Registers { get; }

        void Register(IPropertyMarkerMenuItem menuItem);
    }
}
