/*
 * Wraps a SelectionType value as the EventSubscriber payload; the constructor adds nothing.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class UserGroupsUniverseItemRefreshEvent : EventSubscriber<SelectionType>
    {

        public UserGroupsUniverseItemRefreshEvent(SelectionType type) : base(type)
        {

        }
    }
}
