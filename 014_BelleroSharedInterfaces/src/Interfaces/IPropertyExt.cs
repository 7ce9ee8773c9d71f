using Bellero.SharedInterfaces.Events;
using System;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// An extended property object handles internal property states more and can be used to
    /// update defaults and handle other internal operations.
    /// </summary>
    public interface IPropertyExt : ISortableProperty
    {
        event EventHandler<PropertyValueChangedEventArgs> DefaultUpdate;

        /// <summary>
        /// Raise an EventHandler on DefaultUpdate, which updates the property inspector maybe.
        /// </summary>
        /// <param name="newProperty">The new property that will be used to update the old invalid property</param>
        void RaiseDefaultUpdateEvent(IProperty newProperty);

        /// <summary>
        /// Raises the PropertyChangedForRelativeProperty notification on demand.
        /// </summary>
        void RaisePropertyChangedForRelativeProperty();
    }
}
