/*
 * PropertyObjectTypeChanged wraps PropertyObjectTypeChangedArgs, which holds the affected
 * IPropertyObject and its old type string as public mutable fields.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class PropertyObjectTypeChanged : EventSubscriber<PropertyObjectTypeChangedArgs>
    {
        public PropertyObjectTypeChanged(PropertyObjectTypeChangedArgs e) : base(e)
        {
        }
    }

    public class PropertyObjectTypeChangedArgs : EventArgs
    {
        public string OldType;

        public SharedInterfaces.Interfaces.IPropertyObject Source;

        public PropertyObjectTypeChangedArgs(SharedInterfaces.Interfaces.IPropertyObject source, string oldType)
        {
            Source = source;
            OldType = oldType;
        }
    }
}
