/*
 * Fetches an updated property by name, takes a script on theme change and signals that a relative
 * property was replaced.
 */
using Bellero.SharedInterfaces.Events;
using System;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IPropertyCollectionConcrete
    {
        IProperty GetUpdatedProperty(string propertyName);

        void SetScriptOnThemeChange(object script);

        event EventHandler<RelativePropertyUpdatedEventArgs> RelativePropertyUpdatedEvent;
    }
}
