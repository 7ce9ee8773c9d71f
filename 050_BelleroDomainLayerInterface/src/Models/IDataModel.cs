/*
 * Base for persisted data models: a property object with a read-only ModelId, dictionary
 * serialization and disposal, raising NameChanged and PropertyChangedCancelEvent.
 */
using System;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDataModel : IPropertyObject, IDisposable, IDictionarySerializer
    {
        #region Events
        event EventHandler<DataModelNameChangedEventArgs> NameChanged;

        event EventHandler<PropertyChangedCancelEventArgs> PropertyChangedCancelEvent;
        #endregion

        #region Public Property
        int ModelId { get; }
        #endregion
    }
}
