/*
 * A property-change notification that also carries a colour element, whether colour indexing is
 * enabled, and a property value. All three are set after construction.
 */
using System.ComponentModel;

using Bellero.CommonControls;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Events
{
    public class ColorValueChangedEventArgs : PropertyChangedEventArgs
    {
        public ColorValueChangedEventArgs(string propertyName) : base(propertyName)
        {
        }

        public ColorElement ColorElement { get; set; }

        public bool ColorIndexEnabled { get; set; }

        public IPropertyValue Value { get; set; }
    }
}
