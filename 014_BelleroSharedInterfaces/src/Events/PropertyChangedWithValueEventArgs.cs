/*
 * Property-change event data carrying the previous value, the new value and an impact flag, all
 * fixed at construction because their setters are private.
 */
using System.ComponentModel;

namespace Bellero.SharedInterfaces.Events
{
    public class PropertyChangedWithValueEventArgs : PropertyChangedEventArgs
    {
        public PropertyChangedWithValueEventArgs(string propertyName, object oldValue, object newValue, bool isImpacted = false) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
            IsImpacted = isImpacted;
        }

        /// <summary>
        /// False unless the raiser passes true explicitly.
        /// </summary>
        public bool IsImpacted { get; private set; }

        public object NewValue { get; private set; }

        public object OldValue { get; private set; }
    }
}
