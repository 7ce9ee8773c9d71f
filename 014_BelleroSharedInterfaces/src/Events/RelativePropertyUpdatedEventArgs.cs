/*
 * Event data for IPropertyCollectionConcrete.RelativePropertyUpdatedEvent, holding the new and old
 * IProperty, both set once by the constructor, which checks neither for null.
 */
using Bellero.SharedInterfaces.Interfaces;
using System;

namespace Bellero.SharedInterfaces.Events
{
    public class RelativePropertyUpdatedEventArgs : EventArgs
    {
        public RelativePropertyUpdatedEventArgs(IProperty newProperty, IProperty oldProperty)
        {
            NewProperty = newProperty;
            OldProperty = oldProperty;
        }

        public IProperty NewProperty { get; private set; }
        public IProperty OldProperty { get; private set; }
    }
}
