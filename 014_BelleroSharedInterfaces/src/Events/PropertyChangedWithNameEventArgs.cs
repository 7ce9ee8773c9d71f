/*
 * Property-change event data that adds an optional previous value and a separately settable
 * property name to PropertyChangedEventArgs.
 */
using System.ComponentModel;

namespace Bellero.SharedInterfaces.Events
{
    public class PropertyChangedWithNameEventArgs : PropertyChangedEventArgs
    {
        public PropertyChangedWithNameEventArgs(string propertyName) : base(propertyName)
        {
            OldValue = null;
        }

        public PropertyChangedWithNameEventArgs(string propertyName, object oldValue) : base(propertyName)
        {
            OldValue = oldValue;
        }

        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public string ActualPropertyName { get; set; }

        public object OldValue { get; }
    }
}
