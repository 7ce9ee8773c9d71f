using System.ComponentModel;
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Data model name changed event arguments.
    /// Note: This class exists only for the purposes of naming the ProperyChangedExtendedEventArgs<T> class into a sensible name when consumed
    /// </summary>
    public class DataModelNameChangedEventArgs : PropertyChangedExtendedEventArgs<string>
    {
        /// <summary>
        /// The property name is fixed to "Name", so handlers can filter on PropertyName.
        /// </summary>
        public DataModelNameChangedEventArgs(string oldValue, string newValue): base("Name", oldValue, newValue)
        {
        }
    }

    /// <summary>
    /// Group Id changed event arguments.
    /// Note: This class exists only for the purposes of naming the ProperyChangedExtendedEventArgs<T> class into a sensible name when consumed
    /// </summary>
    public class GroupIdChangedEventArgs : PropertyChangedExtendedEventArgs<int>
    {
        /// <summary>
        /// The property name is fixed to "GroupId".
        /// </summary>
        public GroupIdChangedEventArgs(int oldValue, int newValue) : base("GroupId", oldValue, newValue)
        {}
    }

    /// <summary>
    /// Property changed extended event arguments.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PropertyChangedExtendedEventArgs<T> : PropertyChangedEventArgs
    {
        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>
        /// The new value.
        /// </value>
        public virtual T NewValue { get; }
        /// <summary>
        /// Gets the old value.
        /// </summary>
        /// <value>
        /// The old value.
        /// </value>
        public virtual T OldValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedExtendedEventArgs{T}"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public PropertyChangedExtendedEventArgs(string propertyName, T oldValue, T newValue) : 
            base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public class VariableModifiedBindingEvent : IEventSubscribeBase
    {
        /// <summary>
        /// Only the new name is carried; the old name is not part of this event.
        /// </summary>
        public VariableModifiedBindingEvent(string newName, int id)
        {
            NewName = newName;
            Id = id;
        }

        public int Id { get; }

        public string NewName { get; }
    }    
}
