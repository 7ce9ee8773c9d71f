/*
 * Collects property-marker menu items in the order they are registered and exposes them as a
 * sequence; Register adds each item unchecked, so nulls and duplicates are kept as given.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyMarker
{
    public class PropertyMarkerContainer : IPropertyMarkerContainer
    {
        public IEnumerable<IPropertyMarkerMenuItem> Registers
        {
            // Returns the live list rather than a copy, so calling Register while a caller is
            // still enumerating this makes the List enumerator throw InvalidOperationException.
            get { return registers; }
        }

        public void Register(IPropertyMarkerMenuItem menuItem)
        {
            registers.Add(menuItem);
        }

        private IList<IPropertyMarkerMenuItem> registers = new List<IPropertyMarkerMenuItem>();
    }
}
