/*
 * Prism pub/sub event that carries an IUniverseItem payload to subscribers through the event
 * aggregator.
 */
using Bellero.DomainLayer.Interface.Models.Universe;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.SystemArchitecture.Events
{
    public class SyncSystemArchitectureUniverseAndEditorEvent : PubSubEvent<IUniverseItem>
    {
        #region Constructors

        public SyncSystemArchitectureUniverseAndEditorEvent()
        {
        }

        #endregion
    }
}
