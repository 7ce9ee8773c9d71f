/*
 * Cancelable event args carrying a property name and a value, both read-only; the Cancel flag
 * comes from CancelEventArgs and starts false.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    using System.ComponentModel;

    public class PropertyChangedCancelEventArgs : CancelEventArgs
    {
        private string _name;
        private object _value;

        public PropertyChangedCancelEventArgs(string name, object value)
        {
            this._name = name;
            this._value = value;
        }

        public string Name
        {
            get { return this._name; }
        }

        public object Value
        {
            get { return this._value; }
        }
    }
}
