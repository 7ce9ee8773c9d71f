/*
 * Exposes one event, NameChangedCancelEvent, using PropertyChangedCancelEventArgs.
 */
using System;
using Bellero.DomainLayer.Interface.EventHandlers;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IPropertyCancelEvents
    {
        event EventHandler<PropertyChangedCancelEventArgs> NameChangedCancelEvent;
    }
}
