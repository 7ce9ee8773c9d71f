/*
 * Prism event whose payload is an IApplicationEnvService instance.
 */
using Bellero.DomainLayer.Interface.Services;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ProjectCreatedEvent : PubSubEvent<IApplicationEnvService>
    {
    }
}
