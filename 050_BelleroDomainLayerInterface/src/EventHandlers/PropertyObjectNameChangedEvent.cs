/*
 * PropertyObjectNameChanged wraps PropertyObjectNameChangedArgs, which holds the renamed
 * IPropertyObject and its old name as public mutable fields; the font-name args extend it.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class PropertyObjectNameChanged : EventSubscriber<PropertyObjectNameChangedArgs>
    {
        public PropertyObjectNameChanged(PropertyObjectNameChangedArgs e) : base(e)
        {
        }
    }

    public class PropertyObjectNameChangedArgs : EventArgs
    {
        public string OldName;

        public SharedInterfaces.Interfaces.IPropertyObject Source;

        public PropertyObjectNameChangedArgs(SharedInterfaces.Interfaces.IPropertyObject source, string oldName)
        {
            Source = source;
            OldName = oldName;
        }
    }
}
