using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event for raising a request to create a graphical object.  
    /// </summary>
    public class RequestToCreateObjectEvent : PubSubEvent<IPropertyObject> { }
}
